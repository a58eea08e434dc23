/*
 * Drives the character selection menu. It shows a 3D preview of the chosen character, lets the
 * player spin the preview by dragging, and offers select, quick-select or buy actions depending on
 * the set's unlock state. Open hooks the currency labels to the user manager's update event and
 * selects the manager's current character; close unhooks that event and hides the preview objects
 * after a delay. SelectCharacter asks for the model through a callback, and LoadCharacter accepts
 * it only if it matches currentIndexer. That field is the shared state tying together selection,
 * loading, buttons and purchases, which run TryBuy, then Buy, then Bought or PurchaseFailed.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;
using Unbounded;

public class CharacterSelectionPage : Page {

    public GameObject selectorView;
    public GameObject characterDisplayGO;
    public Transform characterHolder;
    public Transform cameraTransformHolder;
    public CharacterSetList characterSetListComponent;
    public CharacterProgressionUI progressionUI;


    [Space(Constants.constants.spaceAmount)]
    public List<GameObject> buttons;

    [Space(Constants.constants.spaceAmount)]
    public Text characterCost;

    [Space(Constants.constants.spaceAmount - 3)]
    [Header("IAP")]

    public TMPro.TextMeshProUGUI cashAmountText;
    public TMPro.TextMeshProUGUI goldAmountText;
    public TMPro.TextMeshProUGUI tagText;
    public Image tagImage;

    [Space(Constants.constants.spaceAmount)]
    [Header("Game Object")]
    public GameObject LoadingGo;

    [Space(Constants.constants.spaceAmount - 3)]

    public CharacterSet currentCharacterSet;
    /// <summary>
    /// Deep copy of the shown selection; its characterID is what LoadCharacter checks a loaded
    /// model against and what Buy, Select and QuickSelect pass on.
    /// </summary>
    CharacterIndexer currentIndexer; // Just check if selected is already loaded

    /// <summary>
    /// Instance of the preview model under characterHolder, or null while none is placed; Update
    /// spins it only when set.
    /// </summary>
    Transform character;
    /// <summary>
    /// Target yaw in degrees for the preview; every selection resets it to -180, and Update moves
    /// it with the mouse and wraps it into 0–360.
    /// </summary>
    float newX;
    /// <summary>
    /// Passes this page to the list, then hides the selector and display so nothing shows until
    /// Open.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        characterSetListComponent.InitializeList(this);

        selectorView.SetActive(false);
        characterDisplayGO.SetActive(false);
    }

    public override void Open(int index = 0)
    {
        base.Open(index);

        characterHolder.gameObject.SetActive(true);

        // Seeds both labels from the current totals; the event hooked next keeps them in step
        // afterwards, and close removes the handler again.
        UpdateCurrency();
        Singleton<UserManager>.GetInstance().onUpdateCurrency += onUpdateCurrency;

        Singleton<PageManager>.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeOut, 0f);

        Singleton<CharacterMenuViewer>.GetInstance().SetCameraPosition(cameraTransformHolder, true);

        selectorView.SetActive(true);

        characterSetListComponent.InitializeList();

        // Selecting the manager's current character sets currentIndexer, the buttons and the tag
        // before the scene is enabled; if that character's model is still under characterHolder it
        // is kept.
        SelectCharacter(Singleton<CharacterManager>.GetInstance().selectedCharacter);

        Singleton<CharacterMenuViewer>.GetInstance().EnableScene(true);
    }

    public override void close()
    {
        Singleton<UserManager>.GetInstance().onUpdateCurrency -= onUpdateCurrency;

        // Hiding is scheduled for 0.05 s before closeWaitTime ends, so the preview stays visible
        // while the page closes.
        Invoke("disableObjects", closeWaitTime - .05f);

        base.close();
    }

    public void UpdateCurrency()
    {
        // Any exception while reading the totals is swallowed, and the labels keep their old text.
        try
        {
            goldAmountText.text = Singleton<UserManager>.GetInstance().Gold.ToString();
            cashAmountText.text = Singleton<UserManager>.GetInstance().Cash.ToString();
        }
        catch
        {

        }
    }

    /// <summary>
    /// Handler for the user manager's currency event: "CA" amounts go to the cash label and "GO"
    /// amounts to the gold label, while any other code is ignored.
    /// </summary>
    public void onUpdateCurrency(string currency, int amount)
    {
        switch(currency)
        {
            case "CA":
                cashAmountText.text = amount.ToString();
                break;
            case "GO":
                goldAmountText.text = amount.ToString();
                break;
        }
    }

    void disableObjects()
    {
        characterHolder.gameObject.SetActive(false);
        selectorView.SetActive(false);
        characterDisplayGO.SetActive(false);
    }

   /// <summary>
   /// Re-selecting the character already shown is a no-op, so the model is not destroyed and
   /// reloaded; one whose load was dropped while the page was closed is loaded again.
   /// </summary>
   public void SelectCharacter(CharacterIndexer indexer)
    {
        if(currentIndexer != null)
        {
            if(indexer.characterID == currentIndexer.characterID && character)
            {
                return;
            }
        }

        if(character)
        {
            Destroy(character.gameObject);
        }

        // A deep copy, so the in-place edits made by the string overload never reach the caller's
        // indexer.
        currentIndexer = MainUtilities.DeepCopy(indexer);

        // An empty ID means no variation was chosen, so the first variation of the base set is
        // used.
        if (currentIndexer.characterID == string.Empty)
        {
            currentIndexer.characterID = Singleton<CharacterManager>.GetInstance().GetCharacterVariation(currentIndexer.baseSetName).variations[0].ID;
        }

        // LoadCharacter receives the model and turns off the loading indicator, which is switched
        // on next, once it places a matching model.
        Singleton<CharacterViewManager>.GetInstance().GetCharacter(currentIndexer.characterID, LoadCharacter, false);

        LoadingGo.SetActive(true);

        currentCharacterSet = Singleton<CharacterManager>.GetInstance().GetCharacterSet(currentIndexer);

        characterCost.text = currentCharacterSet.cost.ToString();
        UpdateButton(currentCharacterSet);

        // ratingsSprite is indexed by the tag's enum value, so it needs one sprite per tag, in
        // enum order.
        tagImage.sprite = characterSetListComponent.ratingsSprite[(int)currentCharacterSet.characterTag];

        // Resets the target yaw; Update wraps -180 with Mathf.Repeat to 180, so the new model
        // turns toward a local yaw of 180°.
        newX = -180;
    }

    /// <summary>
    /// Switches the variation within the set already held in currentIndexer. It overwrites only
    /// characterID and keeps baseSetName, so an indexer selection must come first. Unlike the other
    /// overload, an equal ID returns even when no model is loaded.
    /// </summary>
    public void SelectCharacter(string characterID)
    {
        if (currentIndexer != null)
        {
            if (characterID == currentIndexer.characterID)
            {
                return;
            }
        }

        if (character)
        {
            Destroy(character.gameObject);
        }

        currentIndexer.characterID = characterID;

        if (characterID == string.Empty)
        {
            currentIndexer.characterID = Singleton<CharacterManager>.GetInstance().GetCharacterVariation(currentIndexer.baseSetName).variations[0].ID;
        }

        Singleton<CharacterViewManager>.GetInstance().GetCharacter(currentIndexer.characterID, LoadCharacter, false);

        LoadingGo.SetActive(true);

        currentCharacterSet = Singleton<CharacterManager>.GetInstance().GetCharacterSet(characterID);
        UpdateButton(currentCharacterSet);
        tagImage.sprite = characterSetListComponent.ratingsSprite[(int)currentCharacterSet.characterTag];

        newX = -180;
    }

    /// <summary>
    /// Load callback; if the page closed while loading, or the model is not the current
    /// selection's (an earlier load finishing late), the result is dropped.
    /// </summary>
    private void LoadCharacter(GameObject loadCharacter)
    {
        if (!isActive || loadCharacter.name != Singleton<CharacterViewManager>.GetInstance().GetSet(currentIndexer.characterID).baseGameObjectName)
        {
            return;
        }
        
        // Clears any model still present, so only one preview exists under the holder.
        if (character)
        {
            Destroy(character.gameObject);
        }
        
        // A new instance is parented to the holder and placed at its local origin; the object
        // passed to the callback is not moved.
        character = GameObject.Instantiate(loadCharacter).transform;
        character.parent = characterHolder;

        character.localPosition = Vector3.zero;
        LoadingGo.SetActive(false);
    }

    /// <summary>
    /// Hides every button, then shows at most one: buttons[0] when the set is the selected one,
    /// buttons[1] when it is unlocked but not selected, and buttons[2] when it is locked with at
    /// least 1000 character points.
    /// </summary>
    void UpdateButton(CharacterSet _characterSet)
    {
        for(int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetActive(false);
        }

        // Only the three rank tags set text; any other tag leaves the previous label in place.
        switch(_characterSet.characterTag)
        {
            case CharacterSet.CharacterTag.Rank1:
                tagText.text = "Rank 1";
                break;
            case CharacterSet.CharacterTag.Rank2:
                tagText.text = "Rank 2";
                break;
            case CharacterSet.CharacterTag.Rank3:
                tagText.text = "Rank 3";
                break;
        }

        // Guest accounts only ever see buttons[0], and only for the selected set; this path
        // returns before the progression UI is touched.
        if(UserManager.isGuestAccount)
        {
            if (Singleton<CharacterManager>.GetInstance().isSelected(_characterSet.ID))
            {
                buttons[0].SetActive(true);
                buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            }
            else
            {
            }

            return;
        }

        if (_characterSet.unlocked)
        {
            progressionUI.DisableUI();
            if (Singleton<CharacterManager>.GetInstance().isSelected(_characterSet.ID))
            {
                buttons[0].SetActive(true);
                buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            }
            else
            {
                buttons[1].SetActive(true);
                buttons[1].GetComponent<EMOpenCloseMotion>().Open(true);
            }
        }
        else
        {
            // 1000 points is the threshold for buttons[2]: for example, 999 shows no button and
            // only the progression, while 1000 shows the button as well.
            if(_characterSet.characterPoint >= 1000)
            {
                buttons[2].SetActive(true);
                buttons[2].GetComponent<EMOpenCloseMotion>().Open(true);
            }

            // Every caller passes currentCharacterSet, so this reads the same set as the
            // parameter.
            progressionUI.SetProgression(currentCharacterSet.characterPoint);
        }
    }

    /// <summary>
    /// Confirm action of the box opened by TryBuy. Funds are checked again here, and if
    /// UnlockCharacter returns false no box or sound follows.
    /// </summary>
    void Buy()
    {
        if (Singleton<UserManager>.GetInstance().canBuy("CA", currentCharacterSet.cost))
        {
            if (Singleton<CharacterManager>.GetInstance().UnlockCharacter(currentIndexer, Bought, PurchaseFailed))
            {
                Singleton<PageManager>.GetInstance().OpenMessageBox("Buying " + currentIndexer.baseSetName, true, false);

                SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
            }
        }
    }

    /// <summary>
    /// errorCode is cast to ErrorType. None opens no box, but the fail sound plays for every code.
    /// </summary>
    void PurchaseFailed(int errorCode, bool playfabError)
    {
        switch ((PurchaseObject.ErrorType)errorCode)
        {
            case PurchaseObject.ErrorType.None:
                break;
            case PurchaseObject.ErrorType.NotFound:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Character is currently LOCKED, Try again later", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientLevel:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Player level is too low", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientFunds:
                // Closes the "Buying" box before offering the store; the store box's action opens
                // the IAP page.
                Singleton<PageManager>.GetInstance().CloseMessageBox();
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough cash\n Go to store", 0, GoToStore_Cash, null, true, "CA");
                break;
            case PurchaseObject.ErrorType.WrongParameter:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Input value is wrong, contact developer", false, true);
                break;
        }

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    /// <summary>
    /// Success callback of UnlockCharacter: it closes the "Buying" box and refreshes the buttons
    /// and the list selection so they show the set's new state.
    /// </summary>
    void Bought()
    {
        Singleton<PageManager>.GetInstance().CloseMessageBox();
        UpdateButton(currentCharacterSet);
        characterSetListComponent.InitializeListSelection();

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.CharacterBought);
    }
    /// <summary>
    /// First step of a purchase: with enough "CA" currency it opens a box whose action is Buy, and
    /// otherwise a box whose action leads to the store.
    /// </summary>
    public void TryBuy()
    {
        if (Singleton<UserManager>.GetInstance().canBuy("CA", currentCharacterSet.cost))
        {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Buy " + currentIndexer.characterID ,currentCharacterSet.cost, Buy, null, false, "CA");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        }
        else
        {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough cash\n Go to store", 0, GoToStore_Cash, null, true, "CA");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
        }
    }

    /// <summary>
    /// Opens the IAP page at index 1, which IAPPage.Open passes on to choiceSelector and
    /// OpenPanels.
    /// </summary>
    void GoToStore_Cash()
    {
        (Singleton<PageManager>.GetInstance() as MainMenuPageManager).OpenPage(MainMenuPageManager.Pages.IAP_Page, 1, false);
    }

    public void Select()
    {
        // Sends a deep copy, so the manager's indexer stays independent of currentIndexer, which
        // the string SelectCharacter edits in place.
        CharacterIndexer sendIndexer = MainUtilities.DeepCopy(currentIndexer);

        Singleton<CharacterManager>.GetInstance().SelectCharacter(sendIndexer, false);
        UpdateButton(currentCharacterSet);
        characterSetListComponent.InitializeListSelection();


        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.SelectCharacter);

    }

    public void QuickSelect()
    {
        CharacterIndexer sendIndexer = MainUtilities.DeepCopy(currentIndexer);

        // Same steps as Select, but passes true as the manager's second argument.
        Singleton<CharacterManager>.GetInstance().SelectCharacter(sendIndexer, true);
        UpdateButton(currentCharacterSet);
        characterSetListComponent.InitializeListSelection();


        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.SelectCharacter);
    }

    public void Update()
    {
        if (character != null)
        {
            // The Mouse X axis is scaled by 2.5 and subtracted from the target, then wrapped into
            // 0–360. For example, 180 with an axis of 1 gives 177.5, and 359 with an axis of -1
            // gives 361.5, which wraps to 1.5.
            float rot_x = CF2Input.GetAxis("Mouse X") * 2.5f;
                                                            
            newX -= rot_x;
            newX = Mathf.Repeat(newX, 360);

            Vector3 targetAngles = new Vector3(0.0f, newX, 0.0f);
            // Each frame the rotation moves a fraction deltaTime × characterPreviewRotationSpeed
            // of the way to the target.
            Quaternion slerpingQuaternion = Quaternion.Slerp(character.localRotation, Quaternion.Euler(targetAngles), Time.deltaTime * Constants.constants.characterPreviewRotationSpeed);

            // Only the slerp's Y angle is kept and the model's current X and Z are restored, so
            // the spin stays about the vertical axis.
            character.localRotation = Quaternion.Euler(character.localEulerAngles.x, slerpingQuaternion.eulerAngles.y, character.localEulerAngles.z);
        }
    }
}
