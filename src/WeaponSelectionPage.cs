/*
 * Drives the weapon-selection screen for one of two slots: primary when primaryOpen is true,
 * secondary otherwise. Open and OpenPanel pick the slot and force SelectWeapon on the weapon
 * WeaponManager has saved for it. SelectWeapon records weaponIndex, weaponID and currentWeapon,
 * fills the part list, starts an asynchronous model load through WeaponViewManager, and refreshes
 * buttons and stats. LoadWeapon finishes the load by placing the model under weaponHolder, where
 * Update turns it with horizontal input. The buy and select buttons go through PageManager's
 * purchase and message boxes and WeaponManager, whose callbacks refresh the lists, buttons and
 * sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;
using Unbounded;

public class WeaponSelectionPage : Page
{
    public GameObject selectorView;
    public GameObject weaponDisplayGO;
    public Transform weaponHolder;
    public WeaponListComponent weaponListComponent;
    public WeaponPartListComponent weaponPartListComponent;

    /// <summary>
    /// UpdateButton reads this list by index. 0 shows when the weapon is the slot's selected one, 1
    /// selects an unlocked weapon, 2 buys a locked weapon the user's level allows, and 3 shows when
    /// the level is too low. Each entry it reaches must have an EMOpenCloseMotion component.
    /// </summary>
    [Space(5f)]
    public List<GameObject> buttons;

    [Header("IAP")]
    [Space(2f)]
    public TextMeshProUGUI cashAmountText;
    public TextMeshProUGUI goldAmountText;

    [FoldoutGroup("Stats", false)]
    [Space(2f)]
    public StatsSlider powerStats;
    [FoldoutGroup("Stats")]
    public StatsSlider recoilStats;
    [FoldoutGroup("Stats")]
    public StatsSlider rangeStats;
    [FoldoutGroup("Stats")]
    public StatsSlider fireSpeedStats;
    [FoldoutGroup("Stats")]
    public StatsSlider accuracyStats;
    [FoldoutGroup("Stats")]
    public StatsSlider capacityStats;
    [FoldoutGroup("Stats")]
    public TextMeshProUGUI weaponLevelText;
    [FoldoutGroup("Stats")]
    public TextMeshProUGUI weaponNameText;
    [FoldoutGroup("Stats")]
    public Image weaponXPSlider;


    [Header("Game Object")]
    [Space(5f)]
    public GameObject LoadingGo;
    [Space(5f)]
    [Space(2f)]
    public Text weaponCostText;
    /// <summary>
    /// Gold price shown with button 3, converted from the cash cost by VirtualCurrency.CashToGold.
    /// weaponCostText shows the plain cash cost with button 2.
    /// </summary>
    public Text weaponGoldCostText;
    public TextMeshProUGUI weaponLockText;

    /// <summary>
    /// The instantiated model on display. It is destroyed whenever another weapon is selected or a
    /// newer model arrives in LoadWeapon.
    /// </summary>
    private GameObject currentWeaponGO;

    public Weapon currentWeapon;
    /// <summary>
    /// Position of currentWeapon in the current slot's list, or -1 before the first selection.
    /// SelectWeapon(int) skips all work when asked for this index again without force.
    /// </summary>
    public int weaponIndex = -1;
    public string weaponID = string.Empty;
    /// <summary>
    /// Child transform that Update turns, set in LoadWeapon. Once its model is destroyed, Unity's
    /// equality makes it compare equal to null, so rotation pauses until the next model loads.
    /// </summary>
    private Transform weaponModelGO;

    private int lastIndex = -1;

    //the opened parameter lets us know if it is the primary weapon or secondary
    //true -> primary
    private bool primaryOpen = false;

    /// <summary>
    /// Hides pageParent through the base, hands both list components this page, and keeps the
    /// selector and model display hidden until Open or OpenPanel shows them.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        this.weaponListComponent.InitializeList(this);
        this.weaponPartListComponent.InitializeList(this);
        this.selectorView.SetActive(false);
        this.weaponDisplayGO.SetActive(false);
    }

    /// <summary>
    /// The base open sets isActive, fades and plays the open animations. The balances are then
    /// shown and kept current through onUpdateCurrency; close removes that handler again.
    /// </summary>
    public override void Open(int index = -1)
    {
        base.Open(index);
        UpdateCurrency();

        UserManager.Instance.onUpdateCurrency += onUpdateCurrency;

        CharacterMenuViewer.Instance.SetCameraPosition(true);

        //Open Primary Weapon page if no index is specified(-1)
        if (index == -1)
        {
            // Any index other than 1 means the secondary slot: -1 becomes 1 (primary), while 0 or
            // 2 give primaryOpen false.
            index = 1;
        }

        this.primaryOpen = index == 1;

        this.weaponListComponent.InitializeList(this.primaryOpen, 0);

        // Primary models are shown at 0.8 scale and secondary ones at 1.35. At the same prefab
        // size, a secondary model therefore appears 1.35 / 0.8 ≈ 1.7 times as large.
        this.weaponHolder.localScale = this.primaryOpen ? Vector3.one * 0.8f : Vector3.one * 1.35f;

        // force is true because weaponIndex keeps its value from the last opening, possibly for
        // the other slot. An equal index would otherwise skip the model load, the part list and
        // the stats.
        this.SelectWeapon(WeaponManager.Instance.GetSelectedWeaponIndex(primaryOpen), true);

        this.selectorView.SetActive(true);
        this.weaponDisplayGO.SetActive(true);
        this.lastIndex = index;

        CharacterMenuViewer.Instance.EnableScene(true);
    }

    /// <summary>
    /// Switches slot while the page stays open. It starts a fade at normalized time 0, sets
    /// primaryOpen at once, and has Invoke run the parameterless OpenPanel 0.25 s later to rebuild
    /// the list and model. The -1-to-1 rule is the same as in Open.
    /// </summary>
    public void OpenPanel(int panelIndex)
    {
        PageManager.Instance.Fade(ScreenFadeComponent.FadeType.Fade, 0.0f);

        if (panelIndex == -1)
        {
            panelIndex = 1;
        }

        // From here until the delayed rebuild runs, any SelectWeapon call already uses the new
        // slot.
        this.primaryOpen = panelIndex == 1;

        Invoke("OpenPanel", 0.25f);
    }

    /// <summary>
    /// Repeats Open's slot setup without the currency subscription or the camera and scene calls.
    /// primaryOpen was already set by the public overload.
    /// </summary>
    private void OpenPanel()
    {
        this.weaponListComponent.InitializeList(this.primaryOpen, 0);

        this.SelectWeapon(WeaponManager.Instance.GetSelectedWeaponIndex(primaryOpen), true);

        this.selectorView.SetActive(true);
        this.weaponDisplayGO.SetActive(true);

        this.weaponHolder.localScale = this.primaryOpen ? Vector3.one * 0.8f : Vector3.one * 1.35f;
    }

    /// <summary>
    /// Unsubscribes first, then schedules disableObjects 0.05 s before the base close hides
    /// pageParent. With the default closeWaitTime of 0.1, the model and selector go at 0.05 s and
    /// the page at 0.1 s.
    /// </summary>
    public override void close()
    {
        UserManager.Instance.onUpdateCurrency -= onUpdateCurrency;

        Invoke("disableObjects", this.closeWaitTime - 0.05f);
        base.close();
    }

    private void disableObjects()
    {
        this.weaponDisplayGO.SetActive(false);
        this.selectorView.SetActive(false);
    }

    /// <summary>
    /// Reads both balances from UserManager. Any exception is swallowed, leaving the texts as they
    /// were.
    /// </summary>
    public void UpdateCurrency()
    {

        try
        {
            this.goldAmountText.text = UserManager.Instance.Gold.ToString("");
            this.cashAmountText.text = UserManager.Instance.Cash.ToString("");
        }
        catch { }
    }

    /// <summary>
    /// Handler for UserManager's balance event. "CA" writes the cash text, "GO" writes the gold
    /// text, and any other code is ignored. The amount passed in is shown directly instead of being
    /// read again from UserManager.
    /// </summary>
    public void onUpdateCurrency(string currency, int amount)
    {
        switch (currency)
        {
            case "CA":
                this.cashAmountText.text = amount.ToString();
                break;
            case "GO":
                this.goldAmountText.text = amount.ToString();
                break;
        }
    }

    /// <summary>
    /// Shows the weapon at this index in the current slot. weaponIndex and currentWeapon are set
    /// first because the lock check, model load, XP bar, buttons and stats all read them. A locked
    /// weapon gets an empty part list instead of its parts.
    /// </summary>
    public void SelectWeapon(int index, bool force = false)
    {
        if (index == this.weaponIndex && force == false)
        {
            return;
        }

        this.weaponIndex = index;
        this.currentWeapon = WeaponManager.Instance.GetWeapon(index, primaryOpen);
        this.weaponID = this.currentWeapon.weaponID;

        if (WeaponManager.Instance.isLocked(this.weaponIndex, primaryOpen))
        {
            this.weaponPartListComponent.ClearList();
        }
        else
        {
            this.weaponPartListComponent.InitializeList(currentWeapon);
        }


        // The old model is destroyed before the new one is requested. LoadingGo stays visible
        // until LoadWeapon receives the prefab.
        if (this.currentWeaponGO)
        {
            Destroy(this.currentWeaponGO.gameObject);
        }

        LoadingGo.gameObject.SetActive(true);
        WeaponViewManager.Instance.GetWeapon(this.currentWeapon.weaponID, LoadWeapon);

        weaponXPSlider.fillAmount = UserManager.Instance.GetXpRequiredForNextWeaponLevelPercent(currentWeapon.weaponXP, currentWeapon.Level);
        

        // Resets the target yaw so each newly chosen weapon turns back to rotation 0.
        newX = 0;

        this.UpdateButton();
        this.UpdateWeaponStat();
    }

    /// <summary>
    /// Works like the index overload but is keyed by weapon ID. The index is looked up from the ID,
    /// so the lock check and UpdateButton, which use weaponIndex, stay in step with the shown
    /// weapon.
    /// </summary>
    public void SelectWeapon(string wepID, bool force = false)
    {
        if (wepID == this.weaponID && force == false)
        {
            return;
        }

        this.weaponID = wepID;
        this.currentWeapon = WeaponManager.Instance.GetWeapon(weaponID, primaryOpen);
        this.weaponIndex = WeaponManager.Instance.GetWeaponIndex(weaponID, primaryOpen);

        if (WeaponManager.Instance.isLocked(this.weaponIndex, primaryOpen))
        {
            this.weaponPartListComponent.ClearList();
        }
        else
        {
            this.weaponPartListComponent.InitializeList(currentWeapon);
        }


        if (this.currentWeaponGO)
        {
            Destroy(this.currentWeaponGO.gameObject);
        }

        LoadingGo.gameObject.SetActive(true);
        WeaponViewManager.Instance.GetWeapon(this.currentWeapon.weaponID, LoadWeapon);

        weaponXPSlider.fillAmount = UserManager.Instance.GetXpRequiredForNextWeaponLevelPercent(currentWeapon.weaponXP, currentWeapon.Level);

        newX = 0;

        this.UpdateButton();
        this.UpdateWeaponStat();
    }

    //load weaponModel and initialize the data to weapon model
    private void LoadWeapon(GameObject weaponPrefab)
    {
        // A model load can finish after the page has closed; the prefab is then dropped instead of
        // being instantiated.
        if (isActive == false)
        {
            return;
        }

        // Each arriving model replaces whatever is on display, so at most one model held in
        // currentWeaponGO stays alive.
        if (this.currentWeaponGO)
        {
            Destroy(this.currentWeaponGO.gameObject);
        }

        this.currentWeaponGO = Instantiate(weaponPrefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to
        // weaponHolder, so the slot scale set in Open applies to it.
        this.currentWeaponGO.transform.SetParent(this.weaponHolder, false);
        // The prefab must carry a WeaponObject whose weaponModel is the transform that Update
        // rotates.
        this.weaponModelGO = currentWeaponGO.GetComponent<WeaponObject>().weaponModel.transform;

        InitializeParts();

        LoadingGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the attachments on the model from each part component's selected option, but only
    /// for unlocked weapons or guest play. Stats are not changed here (updateStats is false);
    /// SetPartStats applies them through UpdateWeaponStat. currentWeaponGO must already be loaded.
    /// </summary>
    public void InitializeParts()
    {
        if (this.currentWeapon.unlocked|| RougeGameManager.isGuest)
        {
            this.currentWeaponGO.GetComponent<WeaponObject>().ClearParts();
            this.currentWeaponGO.GetComponent<WeaponObject>().LocalPartsInit(currentWeapon.weaponID);

            for (int i = 0; i < this.currentWeapon.weaponPartsComponents.Count; i++)
            {
                PartOption partOpt = this.currentWeapon.weaponPartsComponents[i].GetSelectedPart();
                this.AddWeaponPart(partOpt.partType, partOpt.Name, false);
            }
        }
    }

    /// <summary>
    /// Hides every button, then turns on at most one and plays its open animation. Example: a
    /// locked weapon with requiredUserLevel 10, seen by a level-7 user, shows button 3 with the
    /// gold price and required level. At level 10 or more, button 2 shows with the cash cost.
    /// </summary>
    private void UpdateButton()
    {
        // Close current buttons
        for (var i = 0; i < this.buttons.Count; i++)
        {
            this.buttons[i].SetActive(false);
        }

        //prevent guests from buying weapons
        if (UserManager.isGuestAccount)
        {

            // Guests see only button 0, and only for the weapon already selected. No select or buy
            // button appears for them.
            if (WeaponManager.Instance.isSelected(this.weaponIndex, primaryOpen))
            {
                this.buttons[0].SetActive(true);
                this.buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            }

            return;
        }


        // Check which one to turn on
        if (this.currentWeapon.unlocked)
        {
            if (WeaponManager.Instance.isSelected(this.weaponIndex, primaryOpen))
            {
                this.buttons[0].SetActive(true);
                this.buttons[0].GetComponent<EMOpenCloseMotion>().Open(true);
            }
            else
            {
                this.buttons[1].SetActive(true);
                this.buttons[1].GetComponent<EMOpenCloseMotion>().Open(true);
            }
        }
        else
        {
            if (UserManager.Instance.Level < currentWeapon.requiredUserLevel)
            {
                this.weaponGoldCostText.text = VirtualCurrency.CashToGold(currentWeapon.cost).ToString();
                weaponLockText.text = currentWeapon.requiredUserLevel.ToString();
                this.buttons[3].SetActive(true);
                this.buttons[3].GetComponent<EMOpenCloseMotion>().Open(true);
            }
            else
            {
                this.weaponCostText.text = this.currentWeapon.cost.ToString();
                this.buttons[2].SetActive(true);
                this.buttons[2].GetComponent<EMOpenCloseMotion>().Open(true);
            }
        }
    }

    //try to buy weapon using cash
    public void TryBuy()
    {
        // canBuy checks the cash balance up front. On success, yes in the purchase box runs
        // BuyWithCash; no only closes the box, since its callback is null. On failure, the box
        // shows cost 0 as a warning, and yes leads to the store.
        if (UserManager.Instance.canBuy("CA", this.currentWeapon.cost) == true)
        {
            PageManager.Instance.OpenPurchaseBox("Buy " + this.currentWeapon.weaponName, this.currentWeapon.cost, BuyWithCash, null, false, "CA");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        }
        else
        {
            PageManager.Instance.OpenPurchaseBox("Not enough cash\n Go to store", 0, GoToStore_Cash, null, true, "CA");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
        }
    }

    //try to buy weapon using gold
    public void TryBuy_Gold()
    {
        // The gold price comes from the same conversion UpdateButton displays, so the checked
        // price matches the shown one.
        int cost = VirtualCurrency.CashToGold(this.currentWeapon.cost);

        if (UserManager.Instance.canBuy("GO", cost) == true)
        {
            PageManager.Instance.OpenPurchaseBox("Buy " + this.currentWeapon.weaponName, cost, BuyWithGold, null, false, "GO");
        }
        else
        {
            PageManager.Instance.OpenPurchaseBox("Not enough Gold\n Go to store", 0, GoToStore_Gold, null, true, "GO");
        }
    }

    //redirect user to store page, cash tab
    private void GoToStore_Cash()
    {
        // Needs the active PageManager to be a MainMenuPageManager. Tab index 1 here and 2 in
        // GoToStore_Gold choose which store tab opens.
        MainMenuPageManager mainMenuPageMgr = PageManager.Instance as MainMenuPageManager;
        mainMenuPageMgr.OpenPage(MainMenuPageManager.Pages.IAP_Page, 1, false);
    }

    //redirect user to store page, gold tab
    private void GoToStore_Gold()
    {
        MainMenuPageManager mainMenuPageMgr = PageManager.Instance as MainMenuPageManager;
        mainMenuPageMgr.OpenPage(MainMenuPageManager.Pages.IAP_Page, 2, false);
    }

    //buy weapon using cash
    private void BuyWithCash()
    {
        // UnlockWeapon returns whether the request was started; the outcome comes later through
        // Bought or CashPurchaseFailed. Meanwhile a waiting "Buying" message box is shown, which
        // Bought closes.
        bool isSuccessful = WeaponManager.Instance.UnlockWeapon(this.weaponIndex, Bought, CashPurchaseFailed, primaryOpen, "CA");

        if (isSuccessful == true)
        {
            PageManager.Instance.OpenMessageBox("Buying " + this.currentWeapon.weaponName, true);

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        }
    }

    //called when buying weapon using cash fails
    private void CashPurchaseFailed(int _errorType, bool playfabError)
    {
        // The error arrives as an int and is cast to PurchaseObject.ErrorType. A value with no
        // case here shows nothing, but the fail sound below still plays for every value.
        PurchaseObject.ErrorType errorType = (PurchaseObject.ErrorType)_errorType;

        switch (errorType)
        {
            case PurchaseObject.ErrorType.None:
                break;
            case PurchaseObject.ErrorType.NotFound:
                PageManager.Instance.OpenMessageBox("Weapon is currently LOCKED, Try again later", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientLevel:
                PageManager.Instance.OpenMessageBox("Level is too lower to buy weapon", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientFunds:
                // The "Buying" message box is closed before the purchase box offering the store
                // opens.
                PageManager.Instance.CloseMessageBox();
                PageManager.Instance.OpenPurchaseBox("Not enough cash\n Go to store", 0, GoToStore_Cash, null, true, "CA");

                break;
            case PurchaseObject.ErrorType.WrongParameter:
                PageManager.Instance.OpenMessageBox("Input value is wrong, contact developer", false, true);
                break;
        }

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    //buy weapon using gold
    private void BuyWithGold()
    {
        // Mirrors BuyWithCash with currency "GO". Failures go to GoldPurchaseFailed, which differs
        // only in that its insufficient-funds offer leads to the gold store tab.
        bool isSuccessful = WeaponManager.Instance.UnlockWeapon(this.weaponIndex, Bought, GoldPurchaseFailed, primaryOpen, "GO");

        if (isSuccessful == true)
        {
            PageManager.Instance.OpenMessageBox("Buying " + this.currentWeapon.weaponName, true);

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        }
    }

    //called when buying weapon using gold fails
    private void GoldPurchaseFailed(int _errorType, bool playfabError)
    {
        PurchaseObject.ErrorType errorType = (PurchaseObject.ErrorType)_errorType;

        switch (errorType)
        {
            case PurchaseObject.ErrorType.None:
                break;
            case PurchaseObject.ErrorType.NotFound:
                PageManager.Instance.OpenMessageBox("Weapon is currently LOCKED, Try again later", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientLevel:
                PageManager.Instance.OpenMessageBox("Level is too lower to buy weapon", false, true);
                break;
            case PurchaseObject.ErrorType.InsufficientFunds:
                PageManager.Instance.CloseMessageBox();
                PageManager.Instance.OpenPurchaseBox("Not enough Gold\n Go to store", 0, GoToStore_Gold, null, true, "GO");

                break;
            case PurchaseObject.ErrorType.WrongParameter:
                PageManager.Instance.OpenMessageBox("Input value is wrong, contact developer", false, true);
                break;
        }

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    //callback when weapon is bought
    private void Bought()
    {
        // Runs after a successful unlock. It closes the "Buying" box, rebuilds the part list and
        // list selection, then runs UpdateButton, which reads currentWeapon again to choose the
        // button.
        PageManager.Instance.CloseMessageBox();
        //refreshing the list will ensure correct ordering of parts
        this.weaponPartListComponent.InitializeList(currentWeapon);
        this.weaponListComponent.InitializeListSelection();

        this.UpdateButton();

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.WeaponBought);

    }

    //select button is pressed
    public void Select()
    {
        // Stores this weapon as the slot's choice in WeaponManager, then refreshes the list
        // highlight and the buttons from that state.
        WeaponManager.Instance.SelectWeapon(this.weaponIndex, primaryOpen);
        this.weaponListComponent.InitializeListSelection();

        this.UpdateButton();

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.SelectWeapon);
    }

    /// <summary>
    /// Attaches a part to the preview model. When updateStats is true and the part has a stat, the
    /// change is previewed on the matching slider through setStatUpdateValue, while SetPartStats
    /// uses setStatValue for applied values. The key "None" forces the modifier to 0, the same
    /// value UpdateStats starts from. currentWeaponGO must already be loaded.
    /// </summary>
    public void AddWeaponPart(WeaponPartType partType, string key, bool updateStats = true)
    {
        //part preview attachment
        this.currentWeaponGO.GetComponent<WeaponObject>().AddPart(partType, key, currentWeapon.weaponID);

        //code for updating weapon stats
        WeaponStat stat = MainUtilities.DeepCopy(WeaponPartViewHolderManager.Instance.GetWeaponStat(partType,key));

        if (stat != null && updateStats)
        {
            Debug.Log(key);

            if(key.Equals("None"))
            {
                Debug.Log("Here");
                stat.value = 0f;
            }

            Debug.Log(stat.statsToUpdate);

            switch (stat.statsToUpdate)
            {
                case WeaponStatList.None:
                    //do nothing
                    break;

                case WeaponStatList.Damage:
                    this.powerStats.setStatUpdateValue(currentWeapon.gunData.getDamageStats(stat.value));
                    break;

                case WeaponStatList.FireRate:
                    this.fireSpeedStats.setStatUpdateValue(currentWeapon.gunData.getFireRateStats(stat.value));
                    break;

                case WeaponStatList.Recoil:
                    this.recoilStats.setStatUpdateValue(currentWeapon.gunData.getRecoilStats(stat.value));
                    break;

                case WeaponStatList.Range:
                    this.rangeStats.setStatUpdateValue(currentWeapon.gunData.getRangeStats(stat.value));
                    break;

                case WeaponStatList.Accuracy:
                    this.accuracyStats.setStatUpdateValue(currentWeapon.gunData.getAccuracyStats(stat.value));
                    break;

                case WeaponStatList.Capacity:
                    this.capacityStats.setStatUpdateValue(currentWeapon.gunData.getCapacityStats(stat.value));
                    break;
            }
        }
    }

    private void EnableWeaponDisplay()
    {
        this.weaponDisplayGO.SetActive(true);
    }

    public void Update()
    {
        // newX collects horizontal input at 2.5 degrees per unit, inverted, and Mathf.Repeat wraps
        // it into 0 to 360. Example: from 10 with input 6, 10 - 15 = -5 becomes 355. Each frame
        // the model turns part way toward that yaw, with a Slerp factor of deltaTime * 20 (about
        // 0.33 at 60 fps). Only the yaw is taken from the Slerp; the model's own x and z angles
        // are kept.
        if (this.weaponModelGO != null)
        {
            float mouseX = ControlFreak2.CF2Input.GetAxis("Mouse X");
            newX -= mouseX * 2.5f;
            newX = Mathf.Repeat(newX, 360);
            Vector3 next = new Vector3(0, newX, 0);

            Quaternion q = Quaternion.Slerp(weaponModelGO.localRotation, Quaternion.Euler(next), Time.deltaTime * 20f);

            weaponModelGO.localRotation = Quaternion.Euler(weaponModelGO.localEulerAngles.x, q.eulerAngles.y, weaponModelGO.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Fills each slider from gunData with modifier 0 as the starting value, then writes the
    /// weapon's name and level.
    /// </summary>
    private void UpdateStats()
    {
        powerStats.setValue(currentWeapon.gunData.getDamageStats(0));
        recoilStats.setValue(currentWeapon.gunData.getRecoilStats(0));
        rangeStats.setValue(currentWeapon.gunData.getRangeStats(0));
        fireSpeedStats.setValue(currentWeapon.gunData.getFireRateStats(0));
        accuracyStats.setValue(currentWeapon.gunData.getAccuracyStats(0));
        capacityStats.setValue(currentWeapon.gunData.getCapacityStats(0));

        this.weaponNameText.text = currentWeapon.weaponName;
        this.weaponLevelText.text = currentWeapon.Level.ToString();
    }

    /// <summary>
    /// For unlocked weapons, applies the stat of each component's selected part to its slider.
    /// Parts without a stat are skipped, and "None" counts as 0. Locked weapons keep the values
    /// from UpdateStats.
    /// </summary>
    private void SetPartStats()
    {
        if (this.currentWeapon.unlocked)
        {
            for (int i = 0; i < this.currentWeapon.weaponPartsComponents.Count; i++)
            {
                PartOption partOpt = this.currentWeapon.weaponPartsComponents[i].GetSelectedPart();
                WeaponStat stat = MainUtilities.DeepCopy(WeaponPartViewHolderManager.Instance.GetWeaponStat(partOpt.partType, partOpt.Name));

                if (stat == null)
                {
                    continue;
                }

                if(partOpt.Name.Equals("None"))
                {
                    stat.value = 0f;
                }

                switch (stat.statsToUpdate)
                {
                    case WeaponStatList.None:
                        //do nothing
                        break;

                    case WeaponStatList.Damage:
                        this.powerStats.setStatValue(currentWeapon.gunData.getDamageStats(stat.value));
                        break;

                    case WeaponStatList.FireRate:
                        this.fireSpeedStats.setStatValue(currentWeapon.gunData.getFireRateStats(stat.value));
                        break;

                    case WeaponStatList.Recoil:
                        this.recoilStats.setStatValue(currentWeapon.gunData.getRecoilStats(stat.value));
                        break;

                    case WeaponStatList.Range:
                        this.rangeStats.setStatValue(currentWeapon.gunData.getRangeStats(stat.value));
                        break;

                    case WeaponStatList.Accuracy:
                        this.accuracyStats.setStatValue(currentWeapon.gunData.getAccuracyStats(stat.value));
                        break;

                    case WeaponStatList.Capacity:
                        this.capacityStats.setStatValue(currentWeapon.gunData.getCapacityStats(stat.value));
                        break;
                }
            }
        }
    }   

    /// <summary>
    /// Order matters: UpdateStats sets the starting values first, then SetPartStats applies the
    /// part modifiers to the same sliders.
    /// </summary>
    public void UpdateWeaponStat()
    {
        this.UpdateStats();
        this.SetPartStats();
    }

    /// <summary>
    /// Target yaw in degrees. Update keeps it within 0 to 360, and both SelectWeapon overloads
    /// reset it to 0.
    /// </summary>
    float newX = 0;
}
