using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: gold packs bought with real money through Unity Purchasing, cash packs and crates
/// paid in gold. A paid gold pack is credited to the player's balance through NetworkConnector.
/// The data below is the inspector's; a sale (onSales) switches the gold packs to their sale
/// amounts and shows the old cash and crate prices.
/// </summary>
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    /// <summary>
    /// Gold packs; each name is the store's product id, in the order of the store page's gold
    /// cells.
    /// </summary>
    public enum StoreProduct
    {
        gold_100,
        gold_550,
        gold_1200,
        gold_2500
    }

    /// <summary>
    /// Cash packs; each value is the key of its entry in cashProductData.
    /// </summary>
    public enum CashProduct
    {
        cash_500 = 1,
        cash_1500 = 2,
        cash_3500 = 3,
        cash_8000 = 4
    }

    [Serializable]
    public class StoreProductData
    {
        public int goldValue;
        public int salesGoldValue;
    }

    [Serializable]
    public class CashProductData
    {
        public int goldCost;
        public int cashValue;
        public int oldCost;
    }

    [Serializable]
    public class CrateProductData
    {
        public int currentCost;
        public int oldCost;
        public string crateName;
    }

    [Header("Sales")]
    public bool onSales = false;
    public string salesName = string.Empty;

    [Space(5f)]
    [Header("Products")]
    public Dictionary<string, StoreProductData> storeProductData = new Dictionary<string, StoreProductData>()
    {
        { StoreProduct.gold_100.ToString(), new StoreProductData { goldValue = 100, salesGoldValue = 150 } },
        { StoreProduct.gold_550.ToString(), new StoreProductData { goldValue = 550, salesGoldValue = 800 } },
        { StoreProduct.gold_1200.ToString(), new StoreProductData { goldValue = 1200, salesGoldValue = 1800 } },
        { StoreProduct.gold_2500.ToString(), new StoreProductData { goldValue = 2500, salesGoldValue = 3750 } }
    };

    /// <summary>
    /// Keyed by the CashProduct values, from 1; key 1 is the store page's first cash cell.
    /// </summary>
    public Dictionary<int, CashProductData> cashProductData = new Dictionary<int, CashProductData>()
    {
        { (int)CashProduct.cash_500, new CashProductData { goldCost = 25, cashValue = 500, oldCost = 25 } },
        { (int)CashProduct.cash_1500, new CashProductData { goldCost = 70, cashValue = 1500, oldCost = 70 } },
        { (int)CashProduct.cash_3500, new CashProductData { goldCost = 160, cashValue = 3500, oldCost = 160 } },
        { (int)CashProduct.cash_8000, new CashProductData { goldCost = 350, cashValue = 8000, oldCost = 350 } }
    };

    /// <summary>
    /// Keyed by crate id, the UserManager.LootBox names.
    /// </summary>
    public Dictionary<string, CrateProductData> crateProductData = new Dictionary<string, CrateProductData>()
    {
        { UserManager.LootBox.massive_box.ToString(), new CrateProductData { currentCost = 20, oldCost = 20, crateName = "Massive Crate" } },
        { UserManager.LootBox.epic_box.ToString(), new CrateProductData { currentCost = 50, oldCost = 50, crateName = "Epic Crate" } },
        { UserManager.LootBox.legendary_box.ToString(), new CrateProductData { currentCost = 100, oldCost = 100, crateName = "Legendary Crate" } }
    };

    private IStoreController storeController;
    private Action<string> purchaseResultMethod;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (StoreProduct product in Enum.GetValues(typeof(StoreProduct)))
        {
            builder.AddProduct(product.ToString(), ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The store's products in StoreProduct order.
    /// </summary>
    public Product[] GetAllProducts()
    {
        return storeController.products.all;
    }

    /// <summary>
    /// The gold a pack gives: with sales, the sale amount while a sale runs; without, the regular
    /// amount.
    /// </summary>
    public int GetProductValue(string id, bool withSales)
    {
        StoreProductData data = storeProductData[id];
        return withSales && onSales ? data.salesGoldValue : data.goldValue;
    }

    /// <summary>
    /// Buys a gold pack with real money. purchaseStartMethod runs when the store takes the
    /// request; purchaseResultMethod gets the message to show when it answers.
    /// </summary>
    public void BuyProduct(StoreProduct product, Action<string> purchaseResultMethod, Action purchaseStartMethod)
    {
        if (storeController == null)
        {
            purchaseResultMethod("Store is not available, try again later");
            return;
        }

        this.purchaseResultMethod = purchaseResultMethod;

        if (purchaseStartMethod != null)
        {
            purchaseStartMethod();
        }

        storeController.InitiatePurchase(product.ToString());
    }

    /// <summary>
    /// Buys a cash pack with gold: the gold is taken, then the cash is given; methodWhenDone runs
    /// after each of the two. errorMethod runs when the player has not enough gold.
    /// </summary>
    public void BuyCashProduct(CashProduct product, Action methodWhenDone, Action errorMethod)
    {
        CashProductData data = cashProductData[(int)product];

        if (!Singleton<UserManager>.GetInstance().canBuy(VirtualCurrency.Gold, data.goldCost))
        {
            if (errorMethod != null)
            {
                errorMethod();
            }
            return;
        }

        Singleton<NetworkConnector>.GetInstance().removeVirtualCurrency(() =>
        {
            if (methodWhenDone != null)
            {
                methodWhenDone();
            }

            Singleton<NetworkConnector>.GetInstance().addVirtualCurrency(methodWhenDone, VirtualCurrency.Cash, data.cashValue);
        }, VirtualCurrency.Gold, data.goldCost);
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        Debug.Log("Store initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    /// <summary>
    /// A paid gold pack: its gold is added to the player's balance.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        int goldValue = GetProductValue(e.purchasedProduct.definition.id, true);

        Singleton<NetworkConnector>.GetInstance().addVirtualCurrency(() =>
        {
            if (purchaseResultMethod != null)
            {
                purchaseResultMethod("Purchase complete: " + goldValue + " gold");
            }
        }, VirtualCurrency.Gold, goldValue);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(product.definition.id + " purchase failed: " + failureReason);

        if (purchaseResultMethod != null)
        {
            purchaseResultMethod("Purchase failed: " + failureReason);
        }
    }
    #endregion
}
