/*
 * Runs the store page with switchable panels. It covers real-money products bought through
 * IAPManager, gold-for-cash exchanges, gold-priced crates that lead to the loot page, and a
 * rewarded ad that grants gold. Initialize builds the crate ID lookup and fills the price labels
 * once; Open picks a panel and subscribes to the choice selector, and close unsubscribes. Each
 * gold-priced purchase checks funds first, opens a confirm box whose action starts the request,
 * and keeps the chosen product in a field (cashProductId, lootBoxId) that the confirm and result
 * callbacks read. Guest accounts are refused every purchase and the ad.
 */
using PlayFab;
using RotaryHeart.Lib.SerializableDictionary;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPPage : Page {
    [Space(Constants.constants.spaceAmount)]
    public ChoiceSelector choiceSelector;
    [Space(Constants.constants.spaceAmount)]
    public List<GameObject> panels;
    public List<IAPCell> cashCell;
    public List<IAPCell> goldCell;
    public List<CrateCell> allCrateCells;
    /// <summary>
    /// Maps a crate ID to its price cell; it is built in Initialize from allCrateCells and read by
    /// UpdateCrateCell.
    /// </summary>
    public Dictionary<string, IAPCell> crateCell;

    [Space(Constants.constants.spaceAmount)]
    public TMPro.TextMeshProUGUI salesText;
    public GameObject salesPanlGO;


    [Space(Constants.constants.spaceAmount)]
    public GameObject crateStatGO;
    public TMPro.TextMeshProUGUI crateStatText;

    /// <summary>
    /// Product chosen in BuyCash, read later by GetCash and used as the key into cashProductData.
    /// </summary>
    int cashProductId;
    /// <summary>
    /// Index into allCrateCells chosen in BuyLootBox; GetLoot also casts it to UserManager.LootBox.
    /// </summary>
    int lootBoxId;
    /// <summary>
    /// Counts success callbacks of the current cash exchange; BuyCash resets it to 0.
    /// </summary>
    int cashPurchaseState;
    /// <summary>
    /// Set to 0, 1 or 2 by GetLoot from the box type and handed to the loot page.
    /// </summary>
    int lootType;

    [System.Serializable]
    public class IAPCell
    {
        public Text costLabel;
        public TMPro.TextMeshProUGUI valueLabel;
        public GameObject oldValueHolderGO;
        public Text oldValueLabel;
    }

    [System.Serializable]
    public class CrateCell
    {
        public string crateID;
        public string crateStats;
        public IAPCell cell;
    }

    public override void Initialize()
    {
        base.Initialize();


        // Dictionary.Add throws on a repeated key, so every crate cell needs a distinct crateID.
        crateCell = new Dictionary<string, IAPCell>();
        for (int i = 0; i < allCrateCells.Count; i++)
        {
            crateCell.Add(allCrateCells[i].crateID, allCrateCells[i].cell);
        }

        UpdateGoldCell();
        UpdateCashCell();
        UpdateCrateCell();

        // The sales panel shows only during a sale and never for guest accounts.
        salesPanlGO.SetActive(Singleton<IAPManager>.GetInstance().onSales && !UserManager.isGuestAccount);

    }

    public override void Open(int index = 0)
    {
        // Negative indices are clamped to 0.
        index = index < 0 ? 0 : index;

        // Cancels any delayed hide left over from CloseLootStat and hides the stat panel now, so
        // the page opens without it and no later invoke fires after reopening.
        CancelInvoke("DisableLootStat");
        DisableLootStat();

        Singleton<CharacterMenuViewer>.GetInstance().SetCameraPosition(false);

        base.Open(index);

        choiceSelector.LocalSelect(index);
        // Subscribed here and removed in close, so each open-close pair leaves no extra handler
        // behind.
        choiceSelector.onChoiceChange += ChoiceChange;

        OpenPanels(index);

        Singleton<CharacterMenuViewer>.GetInstance().EnableScene(false);
        // The sales panel is hidden while the page is open; close shows it again under the same
        // rule as Initialize.
        salesPanlGO.SetActive(false);
    }

    public override void close()
    {
        salesPanlGO.SetActive(Singleton<IAPManager>.GetInstance().onSales && !UserManager.isGuestAccount);

        choiceSelector.onChoiceChange -= ChoiceChange;
        base.close();
    }

    void ChoiceChange(int index)
    {
        OpenPanels(index);
    }

    /// <summary>
    /// Activates only panels[index]; an index outside the list hides all panels.
    /// </summary>
    public void OpenPanels(int index)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            panels[i].SetActive(i == index);
        }
    }

    public void BuyGold(int storeProduct)
    {
        if(UserManager.isGuestAccount)
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Cannot buy gold on a guest account", false, true);
            return;
        }

        // storeProduct is cast to IAPManager.StoreProduct. OnGoldPurchase shows the result
        // message, and OnGoldPurchase_Inprogress shows a "Getting Purchase" box while the purchase
        // is pending.
        Singleton<IAPManager>.GetInstance().BuyProduct((IAPManager.StoreProduct)storeProduct, OnGoldPurchase, OnGoldPurchase_Inprogress);

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
    }

    void OnGoldPurchase(string message)
    {
        Singleton<PageManager>.GetInstance().OpenMessageBox(message, false, false);
    }

    void OnGoldPurchase_Inprogress()
    {
        Singleton<PageManager>.GetInstance().OpenMessageBox("Getting Purchase", true, false);
    }

    #region Cash Store
    public void BuyCash(int storeProduct)
    {
        if (UserManager.isGuestAccount)
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Cannot buy cash on a guest account", false, true);
            return;
        }

        // Stored for GetCash, and the success counter starts again at 0 for this exchange.
        cashProductId = storeProduct;
        cashPurchaseState = 0;

        // cashProductData is keyed by this int, so an unknown product throws here.
        int goldCostProduct = Singleton<IAPManager>.GetInstance().cashProductData[cashProductId].goldCost;
        int cashValueProduct = Singleton<IAPManager>.GetInstance().cashProductData[cashProductId].cashValue;

        if (Singleton<UserManager>.GetInstance().canBuy("GO", goldCostProduct)) {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Get Cash: $" + cashValueProduct, goldCostProduct, GetCash, null, false, "GO");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        } else {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 2, GoToStore_Gold, null, true, "CA");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
        }
    }

    /// <summary>
    /// Confirm action of the box from BuyCash: it shows a progress box and starts the exchange for
    /// the stored product, cast to IAPManager.CashProduct.
    /// </summary>
    void GetCash() {
        Singleton<PageManager>.GetInstance().OpenMessageBox("Getting cash:  " + Singleton<IAPManager>.GetInstance().cashProductData[cashProductId].cashValue, true, false);

        Singleton<IAPManager>.GetInstance().BuyCashProduct((IAPManager.CashProduct)cashProductId, OnBuyCashSuccess, OnBuyCashFailure);
    }
    /// <summary>
    /// The progress box closes only on the second success callback after BuyCash. The first call
    /// moves the counter from 0 to 1; the second closes the box, plays the sound and resets the
    /// counter to 0.
    /// </summary>
    void OnBuyCashSuccess() {
        if (cashPurchaseState > 0) {
            Singleton<PageManager>.GetInstance().CloseMessageBox();
            cashPurchaseState = 0;

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.DefaultBought);
        } else {
            cashPurchaseState++;
        }
    }

    /// <summary>
    /// Every failure is presented as a lack of gold, with a route to the gold store.
    /// </summary>
    void OnBuyCashFailure() {
        Singleton<PageManager>.GetInstance().CloseMessageBox();
        Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 0, GoToStore_Gold, null, true, "GO");

        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
    }

    /// <summary>
    /// Reopens this page on panel index 2 through the page manager.
    /// </summary>
    void GoToStore_Gold()
    {
        MainMenuPageManager mmpm = Singleton<PageManager>.GetInstance() as MainMenuPageManager;
        mmpm.OpenPage(MainMenuPageManager.Pages.IAP_Page, 2, true);
    }
    #endregion
    #region Crate Store
    /// <summary>
    /// i picks both the cell whose crateID prices the crate and, through lootBoxId, the
    /// UserManager.LootBox value bought in GetLoot. So allCrateCells must follow that enum's order.
    /// </summary>
    public void BuyLootBox(int i)
    {
        if (UserManager.isGuestAccount)
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Cannot buy crate on a guest account", false, true);
            return;
        }

        int goldCostCrate = Singleton<IAPManager>.GetInstance().crateProductData[allCrateCells[i].crateID].currentCost;
        string crateName = Singleton<IAPManager>.GetInstance().crateProductData[allCrateCells[i].crateID].crateName;

        if (Singleton<UserManager>.GetInstance().canBuy("GO", goldCostCrate))
        {
            lootBoxId = i;
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Open " + crateName, goldCostCrate, GetLoot, null, false, "GO");

            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.TryBuy);
        }
        else
        {
            Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 2, GoToStore_Gold, null, true, "CA");
            SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
        }
    }

    public void ShowLootStat(int i)
    {
        // Cancels a pending hide so that closing and quickly reopening does not leave the panel
        // hidden; the panel is then filled with that cell's stats text.
        CancelInvoke("DisableLootStat");

        crateStatGO.SetActive(true);
        crateStatGO.GetComponent<EMOpenCloseMotion>().Open(true);
        crateStatText.text = allCrateCells[i].crateStats;
    }

    public void CloseLootStat()
    {
        crateStatGO.GetComponent<EMOpenCloseMotion>().Close(true);
        // The object is deactivated 0.65 s later, after the close motion has had that long to
        // play.
        Invoke("DisableLootStat", .65f);
    }

    void DisableLootStat()
    {
        crateStatGO.SetActive(false);
    }

    /// <summary>
    /// Confirm action from BuyLootBox; it shows a progress box, then requests the box chosen there.
    /// </summary>
    void GetLoot() {
        Singleton<PageManager>.GetInstance().OpenMessageBox("Getting Crate", true, false);

        // Maps the box to lootType 0, 1 or 2 for massive, epic or legendary; any other value keeps
        // the lootType from the previous purchase.
        switch((UserManager.LootBox)lootBoxId)
        {
            case UserManager.LootBox.massive_box:
                lootType = 0;
                break;
            case UserManager.LootBox.epic_box:
                lootType = 1;
                break;
            case UserManager.LootBox.legendary_box:
                lootType = 2;
                break;
        }

        // Success goes to the GetLoot overload that takes a LootBoxItem. An InsufficientFunds
        // error swaps the progress box for a route to the store, and any other error shows its
        // message.
        Singleton<UserManager>.GetInstance().PurchaseLootBox((UserManager.LootBox)lootBoxId, GetLoot, delegate (PlayFabError error) {
            if (error.Error == PlayFabErrorCode.InsufficientFunds) {
                Singleton<PageManager>.GetInstance().CloseMessageBox();
                Singleton<PageManager>.GetInstance().OpenPurchaseBox("Not enough Gold\n Go to store", 0, GoToStore_Gold, null, true, "CA");

                SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.BuyFail);
            } else {
                Singleton<PageManager>.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
            }
        });
    }

    /// <summary>
    /// Closes the progress box, gives the loot page the lootType, the item and this page as the
    /// page to return to, then opens the loot page.
    /// </summary>
    void GetLoot(LootBoxItem lootBoxItem) {
        Singleton<PageManager>.GetInstance().CloseMessageBox();

        LootPage lootPage = (Singleton<PageManager>.GetInstance() as MainMenuPageManager).GetPage(MainMenuPageManager.Pages.Loot_Page) as LootPage;
        lootPage.SetLootType(lootType);
        lootPage.SetLootItem(lootBoxItem, MainMenuPageManager.Pages.IAP_Page);
        (Singleton<PageManager>.GetInstance() as MainMenuPageManager).OpenPage(MainMenuPageManager.Pages.Loot_Page);
    }
    #endregion

    public void GetFreeGold() {
        if (UserManager.isGuestAccount)
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Cannot get free gold on a guest account", false, true);
            return;
        }

        // The ad is offered only while availableAd is above 0; AdSuccess is the success callback
        // of the rewarded ad.
        if (Singleton<UserManager>.GetInstance().availableAd > 0)
        {
            Singleton<UserManager>.GetInstance().ShowRewardedAd(AdSuccess, null, false);
        }
        else
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox("Ad Unavailable", false, true);
        }
    }

    void AdSuccess() {
        Singleton<PageManager>.GetInstance().OpenMessageBox("Updating...", true, false);
        // Grants 10 "GO" through the network connector; RewardRecieved closes the "Updating..."
        // box when that call completes.
        Singleton<NetworkConnector>.GetInstance().addVirtualCurrency(RewardRecieved, "GO", 10);
    }

    void RewardRecieved()
    {
        Singleton<PageManager>.GetInstance().CloseMessageBox();
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.DefaultBought);
    }

    void UpdateGoldCell()
    {
        // Fills goldCell[i] from the i-th product, so the product order must match the cell order
        // and there must be at least as many products as cells. Any exception ends the loop, is
        // only logged, and leaves the later cells unchanged.
        try
        { 
            Product[] productArray =  Singleton<IAPManager>.GetInstance().GetAllProducts();
            bool isOnSales = Singleton<IAPManager>.GetInstance().onSales;

            salesText.text = isOnSales ? Singleton<IAPManager>.GetInstance().salesName : string.Empty;
            
            for (int i = 0; i < goldCell.Count; i++)
            {
                int value = Singleton<IAPManager>.GetInstance().GetProductValue(productArray[i].definition.id, true);
                int newValue = Singleton<IAPManager>.GetInstance().GetProductValue(productArray[i].definition.id, false);

                goldCell[i].costLabel.text = productArray[i].metadata.localizedPriceString;
                goldCell[i].valueLabel.text = value.ToString();

                // The true and false GetProductValue results give the shown value and the compared
                // one. During a sale, a larger shown value reveals the smaller one in the
                // old-value holder, e.g. 120 shown with 100 as the old value.
                if(value > newValue && isOnSales)
                {
                    goldCell[i].oldValueLabel.text = newValue.ToString();
                    goldCell[i].oldValueHolderGO.SetActive(true);
                }
                else
                {
                    goldCell[i].oldValueHolderGO.SetActive(false);
                }
            }
        }
        catch
        {
            Debug.Log("Not initialzed properly");
        }
    }

    void UpdateCashCell()
    {
        try
        {
            bool isOnSales = Singleton<IAPManager>.GetInstance().onSales;

            foreach (KeyValuePair<int, IAPManager.CashProductData> keyVal in Singleton<IAPManager>.GetInstance().cashProductData)
            {

                int value = keyVal.Value.goldCost;
                int newValue = keyVal.Value.oldCost;

                // Cash keys start at 1: key 1 fills cashCell[0] and key 3 fills cashCell[2].
                int i = keyVal.Key - 1;
                
                cashCell[i].costLabel.text = value.ToString();
                cashCell[i].valueLabel.text = keyVal.Value.cashValue.ToString();

                // The old cost shows only during a sale and only when the current gold cost is
                // lower, e.g. 80 against 100.
                if (value < newValue && isOnSales)
                {
                    cashCell[i].oldValueLabel.text = newValue.ToString();
                    cashCell[i].oldValueHolderGO.SetActive(true);
                }
                else
                {
                    cashCell[i].oldValueHolderGO.SetActive(false);
                }
            }
        }
        catch
        {
            Debug.Log("Not initialzed properly");
        }
    }

    void UpdateCrateCell()
    {
        try
        {
            bool isOnSales = Singleton<IAPManager>.GetInstance().onSales;

            // Every key of crateProductData must exist in crateCell. A missing one throws, which
            // the catch only logs, and the remaining crates are skipped.
            foreach (KeyValuePair<string, IAPManager.CrateProductData> keyVal in Singleton<IAPManager>.GetInstance().crateProductData)
            {
                int value = keyVal.Value.currentCost;
                int newValue = keyVal.Value.oldCost;

                crateCell[keyVal.Key].costLabel.text = value.ToString();
                
                if (value < newValue && isOnSales)
                {
                    crateCell[keyVal.Key].oldValueLabel.text = newValue.ToString();
                    crateCell[keyVal.Key].oldValueHolderGO.SetActive(true);
                }
                else
                {
                    crateCell[keyVal.Key].oldValueHolderGO.SetActive(false);
                }
            }
        }
        catch
        {
            Debug.Log("Not initialzed properly");
        }
    }
}
