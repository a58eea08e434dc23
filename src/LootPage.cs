/*
 * Runs the loot-box reveal. SetLootType and SetLootItem must be called first to pick the box
 * material and deal the results onto the cards; Open then starts a timed sequence of camera zoom,
 * shake, box animation and card panel. Update eases the field of view toward targetFOV, FlipCard
 * counts revealed cards, and once that count reaches the number of results, Done opens nextPage.
 * close hides the scene objects and restores the footer and the field of view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ControlFreak2;
using TMPro;
using EZCameraShake;
using Unbounded;

public class LootPage : Page
{
    public float animationTime = 1f;
    public float openBoxTime = .35f;
    public float shakeTime = 0.35f;

    public GameObject footerObject;
    public GameObject selectorView;
    public GameObject LootDisplayGO;

    [Space(10)] public List<GameObject> allPanels;

    public Transform lootHolder;
    public Transform cameraTransformHolder;
    
    [Space(5)] public Camera mainCamera;
    [Space(5)] public Loot_Box_FX loot_Box_FX;
    
    [Header("Zoom"), Space(10)] public float zoomInSpeed = -5f;
    public float zoomOutSpeed = 10f;
    public int zoomTargetFOV = 50;
    public int baseFOV = 60;

    [Header("Shaker")] public CameraShaker shaker;
    public float magnitude = 2f;
    public float roughness = 2;
    public float fadeinTime = 0.1f;
    public float fadeOutTime = 20.45f;

    public MainMenuPageManager.Pages nextPage;

    [Header("Loot Object")]
    public List<Material> lootMat;
    public List<MeshRenderer> lootObject;

    private LootBoxItem lootBoxItem;
    private List<LootCardComponent> lootCardComponents;
    /// <summary>
    /// Counts the cards flipped since Open. It is compared with maxCount, the number of results in
    /// the current box.
    /// </summary>
    private int openCount;
    
    private int maxCount;
    private int targetFOV = 60;
    private float zoomSpeed;
    private bool shouldZoom;


    public override void Initialize()
    {
        base.Initialize();
        lootCardComponents = new List<LootCardComponent>();
        for(int i = 0; i < lootHolder.childCount; i++)
        {
            lootCardComponents.Add(lootHolder.GetChild(i).GetComponent<LootCardComponent>());
        }
    }

    public override void Open(int index = -1)
    {
        base.Open(index);
        openCount = 0;
        targetFOV = zoomTargetFOV;
        zoomSpeed = zoomInSpeed;
        shouldZoom = true;
        OpenPanel((int)LootPanels.OpenLoot); //display open box ui,

        PageManager.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeOut, 0.0f);
        CharacterMenuViewer.GetInstance().SetCameraPosition(cameraTransformHolder,true);
        selectorView.SetActive(true);
        LootDisplayGO.SetActive(true);
        CharacterMenuViewer.GetInstance().EnableScene(true);
        
        //PlayOpeningLootBoxAnimation
        Invoke("OpenCardPanel", animationTime);
        // With the default times, Shake and OpenBoxAnimation fire at 0.35 s and OpenCardPanel
        // fires at 1 s. Invoke finds these methods by name, so renaming a method stops it from
        // firing.
        Invoke("Shake", shakeTime);
        Invoke("OpenBoxAnimation", openBoxTime);
        footerObject.SetActive(false);
        loot_Box_FX.OpenLootBox();
    }

    public override void close()
    {
        loot_Box_FX.DisableBox();
        // Runs 0.05 s before closeWaitTime elapses.
        Invoke("disableObjects",closeWaitTime - 0.05f);
        footerObject.SetActive(true);
        if(nextPage == MainMenuPageManager.Pages.IAP_Page)
        {
            footerObject.transform.GetChild(2).GetComponent<ChoiceSelector>().LocalSelect(5);
        }
        mainCamera.fieldOfView = baseFOV;
        base.close();
    }

    public void Update()
    {
        // Moves the field of view by zoomSpeed per second until it is within 0.1 of targetFOV,
        // clamped to 45–60. With the defaults, starting at 60 and heading for 50 at -5 per second,
        // it reaches about 58.25 by the 0.35 s Shake. Shake then retargets 60 at +10 per second,
        // which takes about 0.175 s more.
        if(Mathf.Abs(mainCamera.fieldOfView - targetFOV) > 0.1f)
        {
            mainCamera.fieldOfView += Time.deltaTime * zoomSpeed;
            mainCamera.fieldOfView = Mathf.Clamp(mainCamera.fieldOfView, 45, 60);
        }
    }

    void disableObjects()
    {
        selectorView.SetActive(false);
        LootDisplayGO.SetActive(false);
    }

    void OpenCardPanel()
    {
        OpenPanel((int) LootPanels.LootPanel);
    }

    public void OpenPanel(int panelIndex)
    {
        // Every panel is switched off first so that only the one at panelIndex shows. LootPanels
        // values double as indices into allPanels.
        allPanels.ForEach(m => m.SetActive(false));
        allPanels[panelIndex].SetActive(true);

        switch ((LootPanels) panelIndex)
        {
            case LootPanels.OpenLoot:
               break;
            case LootPanels.LootPanel:
                lootCardComponents.ForEach( c => c.EnableMotion());
                break;
            default:
                break;
        }
    }

    public enum LootPanels
    {
        OpenLoot = 0,
        LootPanel = 1,
    }

    public void Shake()
    {
        targetFOV = baseFOV;
        zoomSpeed = zoomOutSpeed;
        shaker.ShakeOnce(magnitude,roughness,fadeinTime, fadeOutTime);
    }

    public void OpenBoxAnimation()
    {
        loot_Box_FX.OpenBoxAnimation();
    }

    public void FlipCard()
    {
        openCount++;

        // Done is scheduled 1.5 s after the flip that brings the count to maxCount.
        if(openCount == maxCount)
        {
            Invoke("Done", 1.5f);
        }
    }

    void Done()
    {
        (PageManager.GetInstance() as MainMenuPageManager).OpenPage(nextPage);
    }

    public void SetLootType(int index)
    {
        for(int i = 0; i < lootObject.Count; i ++)
        {
            // index selects one material for all box meshes; MainPage passes 0 or 1 depending on
            // the crate type.
            lootObject[i].material = lootMat[index];
        }
    }

    public void SetLootItem(LootBoxItem _lootBoxItem, MainMenuPageManager.Pages _nextpage = MainMenuPageManager.Pages.IAP_Page)
    {
        lootBoxItem = _lootBoxItem;
        maxCount = lootBoxItem.Result.Count;
        // Cards from a previous box are disabled first. Result is then passed to
        // MainUtilities.Shuffle, and its first four entries are dealt to the first four cards in
        // lootHolder child order.
        lootCardComponents.ForEach(w => w.DisableCard());

        MainUtilities.Shuffle(lootBoxItem.Result);
        for(int i = 0; i < 4; i++)
        {
            lootCardComponents[i].InitializeCard(this, _lootBoxItem.Result[i]);
        }
        nextPage = _nextpage;
    }
}
