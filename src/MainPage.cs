/*
 * Drives the main menu page. On Open it sets up the crate widgets, fills the header from
 * UserManager, poses the camera, builds the menu character and subscribes to currency changes
 * until close. Update spins the character with horizontal input. A match crate goes from
 * OpenMatchCrate through the crate dialog to an ad or a 10-gold payment, then to GetLoot, which
 * requests the crate and hands the result to LootPage before opening it.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using PlayFab.ClientModels;
using UnityEngine.UI;
using PlayFab;
using ControlFreak2;

public class MainPage : Page
{

    [Space(3)]
    public CharacterMenuViewer characterMenuViewer;

    [Header("User"), Space(3)]
    public TextMeshProUGUI usernameText;
    public TextMeshProUGUI userLevelText;
    public Image userXPSlider;

    [Header("IAP")]
    public TextMeshProUGUI cashAmountText;
    public TextMeshProUGUI goldAmountText;

    [Header("User Display")]
    public GameObject userDisplayParent;
    public UserDisplay userDisplay;
    public CrateDialogBox crateDialogBox;

    public GameObject userpanelGo;
    public GameObject cratePanelGO;

    [Space(5)] 
    public StaticsticListComponent staticsticList;

    [Space(5)]
    public Transform lootBoxHolder;
    public List<Sprite> lootBoxIcons;

    private Transform character;
    private float newX;

    private int lootType;
    /// <summary>
    /// Set in OpenMatchCrate. The ad and gold callbacks read it later, after the dialog has closed.
    /// </summary>
    int cachedCrateIndex;

    public override void Initialize()
    {
        base.Initialize();
        // The crate panel is hidden for guests, and OpenMatchCrate repeats the guest check.
        cratePanelGO.SetActive(!UserManager.isGuestAccount);
    }

    void InitLootCrate()
    {
        for(int i = 0; i < lootBoxHolder.childCount; i++)
        {
            lootBoxHolder.GetChild(i).GetComponent<CrateWidget>().Initialize(this, i);
        }
    }

    #region Public_Methods
    public override void Open(int index = 0)
    {
        base.Open(index);
        InitLootCrate();
        InitializeHeader();
        characterMenuViewer.SetCameraPosition();
        character = characterMenuViewer.CreateCharacter();
        // Resets the spin target that Update eases toward, so the character turns back to yaw 0 on
        // each open.
        newX = 0;
        OpenUserDisplay(0);
        crateDialogBox.HardClose();
        // Each Open adds one handler and close removes it. Without the removal, reopening the page
        // would run onUpdateCurrency twice per change.
        UserManager.GetInstance().onUpdateCurrency += onUpdateCurrency;
        CharacterMenuViewer.GetInstance().EnableScene(true);
    }

    public override void close()
    {
        base.close();
        UserManager.GetInstance().onUpdateCurrency -= onUpdateCurrency;
    }

    public void OpenWeaponPage(int index)
    {
        PageManager.GetInstance().Open_Page(MainMenuPageManager.PrimaryWeaponPage, index);
    }
    
    #endregion

    #region Private_Methods

    public void onUpdateCurrency(string currency, int amount)
    {
        // CA updates the cash label and GO the gold label; other currency codes are ignored.
        switch(currency)
        {
            case "CA":
                cashAmountText.text = amount.ToString();
            break;
            case "GO":
                goldAmountText.text = amount.ToString();
            break;
            default:
            break;
        }
    }

    void UpdateXP()
    {
    }
    void UpdateLevel()
    {
    }
    #endregion

    #region Public_Methods

    public void InitializeHeader()
    {
        // Any exception is swallowed, so labels set before the failing call keep their new values
        // and the rest keep their old ones.
        try
        {
            usernameText.text = UserManager.GetInstance().username;
            userLevelText.text = UserManager.GetInstance().Level.ToString();
            goldAmountText.text = UserManager.GetInstance().Gold.ToString();
            cashAmountText.text = UserManager.GetInstance().Cash.ToString();
            userXPSlider.fillAmount = UserManager.GetInstance().GetXpRequiredForNextLevelPercent();    
        }
        catch{}       
    }
    #endregion

    public void Update()
    {
        if(character != null)
        {
            float x = CF2Input.GetAxis("Mouse X");
            // The angle moves opposite the axis, 2.5 degrees per unit, and Mathf.Repeat wraps it
            // into 0–360. For example, from 1 with an axis of 1, newX becomes -1.5 and then 358.5.
            newX -= x * 2.5f;
            newX = Mathf.Repeat(newX,360f);

            Vector3 newRoatation = new Vector3(0, newX, 0);
            Quaternion quat = Quaternion.Slerp(character.localRotation, Quaternion.Euler(newRoatation), Time.deltaTime * 20);
            // Slerp with t = deltaTime * 20 eases toward the target. Only its yaw is kept,
            // preserving the character's own pitch and roll.
            character.localRotation = Quaternion.Euler(character.localEulerAngles.x, quat.eulerAngles.y, character.localEulerAngles.z);
        }
    }

    public void OpenUserDisplay(int open)
    {
        // open 1 shows the user details and hides the user panel, and any other value does the
        // reverse. Guests get a message box instead of the details.
        if(open == 1)
        {
            if (UserManager.isGuestAccount) 
            {
                PageManager.GetInstance().OpenMessageBox("Cannot see User details on a guest account", false, true);
                return;
            }
            if(!userDisplayParent.activeInHierarchy)
            {
                userDisplayParent.SetActive(true);
            }
            staticsticList.DisplayLeaderBoard();
            userDisplay.Show();
            userDisplayParent.GetComponent<EMOpenCloseMotion>().Open(true);
            userpanelGo.GetComponent<EMOpenCloseMotion>().Close(true);
        }
        else
        {
            userDisplayParent.GetComponent<EMOpenCloseMotion>().Close(true);
            userpanelGo.GetComponent<EMOpenCloseMotion>().Open(true);
        }
    }

    public void OpenTwitter()
    {
        RougeGameManager.OpenTwitter();
    }

    public void OpenFacebook()
    {
        RougeGameManager.OpenFacebook();
    }

    public void OpenYoutube()
    {
        RougeGameManager.OpenYoutube();
    }

    public void OpenInstagram()
    {
        RougeGameManager.OpenInstagram();
    }

    public void OpenMatchCrate(int crateIndex)
    {
        if (UserManager.isGuestAccount) 
        {
            PageManager.GetInstance().OpenMessageBox("Cannot open MatchCrate on guest account", false, true);
            return;
        }
        cachedCrateIndex = crateIndex;
        // Unlocking with gold costs 10 GO. The dialog hides its gold option when canBuy reports
        // that the user cannot afford it.
        bool hasGold = UserManager.GetInstance().canBuy("GO", 10);
        crateDialogBox.ShowCrateDialog(hasGold, OpenCrateChoice);
    }

    void OpenCrateChoice(int choice)
    {
        // Choice 0 is the ad button. Any other index pays 10 gold through NetworkConnector, and
        // GetLoot runs from its success callback.
        if(choice == 0)
        { 
            UserManager.GetInstance().ShowRewardedAd(
            ()=>
            {
               GetLoot(cachedCrateIndex);
            },
            ()=>
            {
                // When the ad fails, any open dialog and message box are closed before the error
                // message is shown.
                PageManager.GetInstance().CloseDialogBox();
                PageManager.GetInstance().CloseMessageBox();
                PageManager.GetInstance().OpenMessageBox("Ad not available", false, true);
            },
            true);
        }
        else
        {
            //go for gold;
            PageManager.GetInstance().OpenMessageBox("Unlocking with gold", true, false);
            NetworkConnector.GetInstance().removeVirtualCurrency(()=>
            {
                GetLoot(cachedCrateIndex);
            }, "GO", 10, new UserDataType[]{});
        }
    }

    private void GetLoot(int index)
    {
        // lootType is 1 for a crate marked WINNER and 0 otherwise; LootPage.SetLootType later uses
        // it as a material index.
        lootType = UserManager.GetInstance().matchCrates[index] == "WINNER" ? 1 : 0;
        PageManager.GetInstance().OpenMessageBox("Getting Crate", true, false);
        // Passing GetLoot as the success callback binds to the LootBoxItem overload below, because
        // the method group is resolved against the callback's parameter type.
        UserManager.GetInstance().OpenMatchCrate(index, GetLoot, error=>{
            PageManager.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
        });
    }

    private void GetLoot(LootBoxItem lootBoxItem)
    {
        PageManager.GetInstance().CloseMessageBox();
        LootPage lootBoxPage = (PageManager.GetInstance() as MainMenuPageManager).GetPage(MainMenuPageManager.Pages.Loot_Page) as LootPage;

        // The type and items must be set before OpenPage so that LootPage.Open starts with the
        // cards already dealt. The main page is set as the page to return to afterwards.
        lootBoxPage.SetLootType(lootType);
        lootBoxPage.SetLootItem(lootBoxItem, MainMenuPageManager.Pages.MainMenuPage);
        (PageManager.GetInstance() as MainMenuPageManager).OpenPage(MainMenuPageManager.Pages.Loot_Page); 
    }
}
