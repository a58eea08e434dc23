/*
 * Shows the choices for one part slot of the current weapon, together with the action button that
 * fits the chosen option: equipped marker, equip, buy with cash or gold price. Show rebuilds the
 * choice buttons from the part component's options, marks the one WeaponManager reports as
 * selected and keeps its position in currentIndex. Click moves currentIndex, and UpdateButton then
 * decides which action button to show. Purchases go through confirmation boxes into
 * WeaponManager.UnlockPart, whose success callback unlocks the option in place, and SelectPart
 * equips it. Initialize must be called by the part list first, since most paths read
 * weaponPartList.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;

public class WeaponPartOptionComponent : MonoBehaviour, IListComponent {

	public GameObject buttonPrefab;
    public GameObject panelGameObject;
    public Transform parent;
    [Space(3.0f)]
    [Header("Text")]
    public TextMeshProUGUI partCostText;
    public TextMeshProUGUI partGoldCostText;
    public TextMeshProUGUI partLevelText;
    [Space(3.0f)]
    public List<GameObject> buttons;

    public float selectionOffset = 200.0f;

    private RectTransform selectedTransform;

    private WeaponPartListComponent weaponPartList;
    private WeaponPartComponent allWeaponPartsCache;
    private WeaponSelectionPage weaponSelectionpage;
    /// <summary>
    /// Parallel to allChoiceButtons: button key i, option i and button i all refer to the same
    /// choice.
    /// </summary>
    private List<PartOption> currentPartOptions;
    private List<IconButton> allChoiceButtons;
    private WeaponPartType currentPartType;
    /// <summary>
    /// Position of the chosen option in currentPartOptions, read by every buy, select and
    /// UpdateButton call.
    /// </summary>
    private int currentIndex;
    
    public void Initialize (WeaponPartListComponent weaponPartListComponent, WeaponSelectionPage _weaponSelectionPage) {
        weaponPartList = weaponPartListComponent;
        weaponSelectionpage = _weaponSelectionPage;
        allChoiceButtons = new List<IconButton>();
    }

    public void Open () {
        // Creates the list if Open is reached before Initialize.
        if (allChoiceButtons == null) {
            allChoiceButtons = new List<IconButton>();
        }
        panelGameObject.SetActive(true);
    }

    public void Click (string value) {  }

    public void Click (int value) {
        for (int i = 0; i < allChoiceButtons.Count; i++) {
            allChoiceButtons[i].Active(allChoiceButtons[i].key == value);
            if (allChoiceButtons[i].key == value) {
                // The option name is read from the button's label text. AddWeaponPart runs on
                // every click, whether or not the option is owned.
                weaponPartList.AddWeaponPart(currentPartType, allChoiceButtons[i].iconName.text);
            }
        }
        currentIndex = value;
        UpdateButton();
    }

    public void Close () {
        // Also clears the highlight on every slot button in the part list.
        panelGameObject.SetActive(false);
        weaponPartList.UnSelect();
    }

    public void Show (WeaponPartComponent allWeaponParts) {
        // Falls back to the first option when none is reported as selected.
        currentIndex = 0;
        currentPartType = allWeaponParts.partType;
        Open();
        for (int i = 0; i < allChoiceButtons.Count; i++) {
            Destroy(allChoiceButtons[i].gameObject);
        }

        allChoiceButtons.Clear();
        if (currentPartOptions == null) {
            currentPartOptions = new List<PartOption>();
        }
        if (currentPartOptions != null) {
            currentPartOptions.Clear();
        }
        allWeaponPartsCache = allWeaponParts;
        currentPartOptions = allWeaponPartsCache.ToPartOption();
        for (int i = 0; i < currentPartOptions.Count; i++) {
            bool isSelected = Singleton<WeaponManager>.GetInstance().isPartSelected(weaponPartList.currentWeapon.weaponID, currentPartType, currentPartOptions[i].Name);
            // If more than one option is reported as selected, the last one wins. Example: with
            // four options and option 2 selected, currentIndex ends at 2.
            currentIndex = isSelected ? i : currentIndex;
            IconButtonData data = new IconButtonData() {
                key = i,
                text = currentPartOptions[i].Name,
                locked = !currentPartOptions[i].Unlocked,
                icon = Singleton<WeaponPartViewHolderManager>.GetInstance().GetPartIcon(currentPartType, currentPartOptions[i].Name),
                selected = isSelected
            };
            // Selected is copied onto the option, so UpdateButton and SelectPart read it without
            // asking WeaponManager again.
            currentPartOptions[i].Selected = isSelected;
            CreateButton(data);
        }
        UpdateButton();
        // Longer delay than the weapon list; the scroll position is read after layout settles and
        // is left as it is if no option is selected.
        Invoke("testSet", 0.2f);
        
    }

    private void testSet () {
        if (selectedTransform == null) {
            return;
        }
        // Same formula as the weapon list. Example: a selected button at y = -600 with an offset
        // of 200 moves the content to y = 400.
        parent.rectTransform().anchoredPosition = new Vector2(parent.rectTransform().anchoredPosition.x, -selectedTransform.anchoredPosition.y - selectionOffset);
    }

    private void CreateButton (IconButtonData _data) {
        GameObject buttonGO = Instantiate(buttonPrefab);
        allChoiceButtons.Add(buttonGO.GetComponent<IconButton>());
        buttonGO.transform.SetParent(parent, false);
        buttonGO.GetComponent<IconButton>().Initialize(_data, this);

        if (_data.selected) {
            selectedTransform = buttonGO.GetComponent<RectTransform>();
        }
    }

    private void UpdateButton () {
        // All action buttons are hidden first, so at most one of them is visible at the end.
        for(int i = 0; i < buttons.Count; i ++) {
            buttons[i].SetActive(false);
        }

        // Guest accounts get at most the equipped marker, never equip or buy buttons.
        if (UserManager.isGuestAccount) {
            if (currentPartOptions[currentIndex].Selected) {
                buttons[0].SetActive(true);
                buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            } else {
            }
            return;
        }
        // Nothing is offered for the parts of a weapon that is itself locked.
        if (!weaponPartList.currentWeapon.unlocked) {
            return;
        }
        if (currentPartOptions[currentIndex].Unlocked) {
            if (currentPartOptions[currentIndex].Selected) {
                buttons[0].SetActive(true);
                buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            } else {
                buttons[1].SetActive(true);
                buttons[1].GetComponent<EMOpenCloseMotion>().Open(true);
            }
        } else {
            WeaponViewPart viewpart = Singleton<WeaponPartViewHolderManager>.GetInstance().GetPartWeaponViewPart(currentPartOptions[currentIndex].partType, currentPartOptions[currentIndex].Name);
            // Example: a level 5 weapon with a part needing level 3 shows the cash price, while a
            // level 2 weapon shows the gold price and the required level instead.
            if (weaponPartList.currentWeapon.Level >= viewpart.WeaponLevel) {
                partCostText.text = viewpart.Cost.ToString();
                buttons[2].SetActive(true);
                buttons[2].GetComponent<EMOpenCloseMotion>().Open(true);
            } else {
                // The gold price is derived from the cash cost through VirtualCurrency.CashToGold.
                partGoldCostText.text = VirtualCurrency.CashToGold(viewpart.Cost).ToString();
                partLevelText.text = viewpart.WeaponLevel.ToString();
                buttons[3].SetActive(true);
                buttons[3].GetComponent<EMOpenCloseMotion>().Open(true);

                if(Singleton<RougeGameManager>.GetInstance().gameTitleData.useGoldUnlock) {

                }
            }
        }
    }

    private WeaponViewPart GetSelectedViewPart () {
        return Singleton<WeaponPartViewHolderManager>.GetInstance().GetPartWeaponViewPart(currentPartOptions[currentIndex].partType, currentPartOptions[currentIndex].Name);
    }

	public void BuyPart_WithCash () {
        WeaponViewPart viewpart = GetSelectedViewPart();
        // Rechecks the level, so a weapon below the part's level gets a message instead of a
        // purchase box.
        if (weaponPartList.currentWeapon.Level >= viewpart.WeaponLevel) {
            // When funds are short, the box offers the store instead and shows 0 as the price.
            if (Singleton<UserManager>.GetInstance().canBuy("CA", viewpart.Cost)) {
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Buy " + currentPartOptions[currentIndex].Name, viewpart.Cost, () => BuyWithCash(), null, false, "CA");
            } else {
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough cash\n Go to store", 0, () => GoToStore_Cash(), null, true, "CA");
            }
        } else {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Cannot unlock " + currentPartOptions[currentIndex].Name, false, true); 
        }
    }

    /// <summary>
    /// Unlike the cash path, this checks no weapon level before offering the purchase.
    /// </summary>
    public void BuyPart_WithGold () {
        WeaponViewPart viewpart = GetSelectedViewPart();
        int goldCost = VirtualCurrency.CashToGold(viewpart.Cost);
        if (Singleton<UserManager>.GetInstance().canBuy("GO", goldCost)) {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Buy " + currentPartOptions[currentIndex].Name, goldCost, () => BuyWithGold(), null, false, "GO");
        } else {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 0, () => GoToStore_Gold(), null, true, "GO");
        }
    }

    private void GoToStore_Cash () {
        MainMenuPageManager page = Singleton<PageManager>.GetInstance() as MainMenuPageManager;
        // Opens the store page with 1 here; the gold path passes 2.
        page.OpenPage(MainMenuPageManager.Pages.IAP_Page, 1, false);
    }

    private void GoToStore_Gold () {
        MainMenuPageManager page = Singleton<PageManager>.GetInstance() as MainMenuPageManager;
        page.OpenPage(MainMenuPageManager.Pages.IAP_Page, 2, false);
    }

    public void BuyWithCash () {
        // The waiting box opens only when UnlockPart returns true. Bought or the failure handler
        // later closes or replaces it.
        if (Singleton<WeaponManager>.GetInstance().UnlockPart(weaponPartList.currentWeapon.weaponID, currentPartType, currentPartOptions[currentIndex].Name, "CA", () => Bought(), (errorType, playfabError) => CashPurchaseFailed(errorType, playfabError))) {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Buying " + currentPartOptions[currentIndex].Name, true);
        }
    }

    /// <summary>
    /// Maps the purchase error code to a message. Every failure, including None, plays the fail
    /// sound.
    /// </summary>
    private void CashPurchaseFailed (int _errorType, bool playfabError) {
        switch ((PurchaseObject.ErrorType)_errorType) {
            case PurchaseObject.ErrorType.None:
                break;
            case PurchaseObject.ErrorType.NotFound:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Part is currently LOCKED, Try again later", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientLevel:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Weapon level is too low", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientFunds:
                // The waiting box is closed before the store offer opens.
                Singleton<PageManager>.GetInstance().CloseMessageBox();
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough cash\n Go to store", 0, () => GoToStore_Cash(), null, true, "CA");
                break;
            case PurchaseObject.ErrorType.WrongParameter:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Input value is wrong, contact developer", false, true);
                break;
            default:
                break;
        }
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    public void BuyWithGold () {
        // Same flow as BuyWithCash, with currency "GO" and the gold failure handler.
        if (Singleton<WeaponManager>.GetInstance().UnlockPart(weaponPartList.currentWeapon.weaponID, currentPartType, currentPartOptions[currentIndex].Name, "GO", () => Bought(), (errorType, playfabError) => GoldPurchaseFailed(errorType, playfabError))) {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Buying " + currentPartOptions[currentIndex].Name, true);
        }
    }

    private void GoldPurchaseFailed (int _errorType, bool playfabError) {
        switch ((PurchaseObject.ErrorType)_errorType) {
            case PurchaseObject.ErrorType.None:
                break;
            case PurchaseObject.ErrorType.NotFound:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Part is currently LOCKED, Try again later", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientLevel:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Weapon level is too low", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientFunds:
                Singleton<PageManager>.GetInstance().CloseMessageBox();
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 0, () => GoToStore_Cash(), null, true, "CA");
                break;
            case PurchaseObject.ErrorType.WrongParameter:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Input value is wrong, contact developer", false, true);
                break;
            default:
                break;
        }
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    /// <summary>
    /// currentIndex is read when the callback runs, so it refers to the option chosen at the moment
    /// the purchase completes. The option and its button are unlocked in place, so the panel can
    /// show the equip button without a rebuild.
    /// </summary>
    private void Bought () {
        Singleton<PageManager>.GetInstance().CloseMessageBox();
        currentPartOptions[currentIndex].Unlocked = true;
        allChoiceButtons[currentIndex].GetComponent<IconButton>().Lock(false);

        UpdateButton();
    }

    public void SelectPart () {
        Singleton<WeaponManager>.GetInstance().SelectPart(weaponPartList.currentWeapon.weaponID, currentPartType, currentPartOptions[currentIndex].Name);
        for (int i = 0; i < allChoiceButtons.Count; i++) {
            // Only the chosen option stays marked as selected. The loop runs over the buttons,
            // which match the options one for one.
            currentPartOptions[i].Selected = (i == currentIndex);
            allChoiceButtons[i].GetComponent<IconButton>().Select(i == currentIndex);
        }
        // Stats are refreshed because the equipped part has changed.
        weaponSelectionpage.UpdateWeaponStat();
        UpdateButton();
    }

    public void Update () {
        // While this component is active, the Space key closes the panel through ControlFreak2
        // input.
        if(ControlFreak2.CF2Input.GetKeyDown(KeyCode.Space)) {
            Close();
        }
    }
}
