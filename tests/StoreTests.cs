/*
 * Exercises the store, free-gold ads, match crates and the loot page against the account's gold
 * and cash, which the assertions show start at 100 and 1000. The helpers reach the main menu's
 * page manager, the user's balances and the labels. ServerCash reads the server's cash, so local
 * and server totals can be compared. Purchases, ads and refusals are driven through Flows clicks,
 * or through Press when the message shown before a reply must be caught. FlipAll turns the four
 * loot cards and sums the cash they reveal. Test hooks decide whether ads are ready and whether
 * the next real-money purchase succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Flows;

public class StoreTests
{
    static MainMenuPageManager Pages => (MainMenuPageManager)PageManager.GetInstance();
    static UserManager User => UserManager.GetInstance();
    static string Label(string name) => GameHost.Find<Text>(name)?.text;
    /// <summary>
    /// Index of the selected store tab; the tests see the crates panel at 0 and the gold panel at
    /// 2.
    /// </summary>
    static int StoreTab => GameHost.Find<ChoiceSelector>("Store Tabs").Value;

    /// <summary>Presses a button without playing a frame: the answers come with the next one.</summary>
    static void Press(string name) => GameHost.Find<Button>(name).onClick.Invoke();

    static void InStore()
    {
        Flows.NewAccountInMainMenu();
        Tab("Store");
    }

    [Fact]
    public void StoreOpensOnEachTabWithPricesAndSalePrices()
    {
        Flows.ToConnectionScene();
        IAPManager store = IAPManager.GetInstance(); // a sale, as the inspector sets one
        store.onSales = true;
        store.salesName = "Summer Sale";
        // The sale's edits: cash_500 drops to 20 gold with 25 as its old value, and the epic crate
        // drops to 40 with 50 beside it.
        store.cashProductData[1].goldCost = 20;
        store.crateProductData["epic_box"].currentCost = 40;
        Flows.Register("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("Summer Sale", Text("salesText"));

        Tab("Store");
        Assert.False(Shown("Sales"));
        Assert.Equal(("IAP Page", 0), (Pages.currentPage.name, StoreTab));
        Assert.True(Shown("Crates Panel") && !Shown("Cash Panel") && !Shown("Gold Panel"));
        Assert.Equal(("20", "40", "50", "100"), (Label("massive_box/costLabel"), Label("epic_box/costLabel"), Label("epic_box/Old Value/oldValueLabel"), Label("legendary_box/costLabel")));
        // Items whose price is unchanged hide their old-value box.
        Assert.False(Shown("massive_box/Old Value") || Shown("legendary_box/Old Value"));
        Flows.Do("click epic_box/ShowLootStat");
        Assert.Equal("Epic Crate\n4 cards of cash or character points", Text("crateStatText"));
        // The stats panel is gone only after a short delay, hence the wait before checking that it
        // is hidden.
        Flows.Do("click CloseLootStat", "wait 0.7");
        Assert.False(Shown("Crate Stats"));

        Flows.Do("click Cash/Select");
        Assert.True(Shown("Cash Panel") && !Shown("Crates Panel"));
        Assert.Equal(("20", "500", "25"), (Label("cash_500/costLabel"), Text("cash_500/valueLabel"), Label("cash_500/Old Value/oldValueLabel")));
        Assert.Equal(("350", "8000"), (Label("cash_8000/costLabel"), Text("cash_8000/valueLabel")));
        Assert.False(Shown("cash_8000/Old Value"));

        Flows.Do("click Gold/Select");
        Assert.True(Shown("Gold Panel") && !Shown("Cash Panel"));
        // In the sale, gold packs give half again: 100 becomes 150 and 2500 becomes 3750, with the
        // old amounts shown beside them.
        Assert.Equal(("$0.01", "150", "100"), (Label("gold_100/costLabel"), Text("gold_100/valueLabel"), Label("gold_100/Old Value/oldValueLabel")));
        Assert.Equal(("3750", "2500"), (Text("gold_2500/valueLabel"), Label("gold_2500/Old Value/oldValueLabel")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GoldForRealMoneyIsRefusedUnpaidAndAddedOnlyWhenATestPays()
    {
        InStore();
        Flows.Do("click Gold/Select");
        // Press runs no frame, so the waiting message can be read before the declined reply
        // arrives on the next frame.
        Press("gold_100/BuyGold");
        Assert.Equal("Getting Purchase", Text("messageText"));
        EngineLoop.Frame();
        Assert.Equal("Purchase failed: PaymentDeclined", Text("messageText"));
        // A declined payment leaves gold at the starting 100.
        Assert.Equal(100, User.Gold);

        Flows.Do("click Okay", "wait 0.2");
        // The hook makes only the next purchase succeed: 100 + 550 = 650 gold, and the purchase
        // after it is declined again.
        PurchasingTestHook.SucceedNextPurchase();
        Flows.Do("click gold_550/BuyGold", "wait 0.2");
        Assert.Equal("Purchase complete: 550 gold", Text("messageText"));
        Assert.Equal(650, User.Gold);
        Flows.Do("click Okay", "wait 0.2", "click gold_100/BuyGold");
        Assert.Equal("Purchase failed: PaymentDeclined", Text("messageText"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CashIsBoughtWithGoldElseTheNotEnoughGoldBoxLeadsToTheGoldTab()
    {
        InStore();
        Flows.Do("click Cash/Select", "click cash_1500/BuyCash");
        // The 1500 cash pack costs 70 gold.
        Assert.Equal(("Get Cash: $1500", "70"), (Text("messageText"), Text("costText")));
        Assert.True(Shown("Cost/Gold"));
        Press("Yes");
        Assert.Equal("Getting cash:  1500", Text("messageText"));
        EngineLoop.Run(0.3f);
        Assert.False(Shown("Message Box/Panel"));
        // 100 - 70 = 30 gold is left, and 1000 + 1500 = 2500 cash.
        Assert.Equal((30, 2500), (User.Gold, User.Cash));

        // 30 gold is short of 70, so Yes on the refusal opens the store page on its gold tab.
        Flows.Do("click cash_1500/BuyCash");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Flows.Do("click Yes", "wait 0.3");
        Assert.Equal(("IAP Page", 2), (Pages.currentPage.name, StoreTab));
        Assert.True(Shown("Gold Panel"));

        Tab("Home");
        // The home page header shows the new balances.
        Assert.Equal(("2500", "30"), (Text("cashAmountText"), Text("goldAmountText")));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>Flips the loot page's four cards; their texts, and the cash they hold.</summary>
    static (string[] texts, int cash) FlipAll()
    {
        Flows.Do("click Card1/Flip", "click Card2/Flip", "click Card3/Flip", "click Card4/Flip", "wait 1");
        LootCardComponent[] cards = Object.FindObjectsOfType<LootCardComponent>();
        // Each card shows either cash or character points. Cash texts carry one leading character
        // before the number, as in "x250", which Substring(1) drops before summing.
        return (cards.Select(c => c.cashGO.activeSelf ? c.cashAmount.text : c.characterAmount.text).ToArray(),
            cards.Where(c => c.cashGO.activeSelf).Sum(c => int.Parse(c.cashAmount.text.Substring(1))));
    }

    static int ServerCash()
    {
        int cash = -1;
        // cash stays -1 if the reply does not arrive within the frame; the "CA" balance from the
        // reply is returned otherwise.
        PlayFab.PlayFabClientAPI.GetUserInventory(new PlayFab.ClientModels.GetUserInventoryRequest(), r => cash = r.VirtualCurrency["CA"], null);
        EngineLoop.Frame();
        return cash;
    }

    [Fact]
    public void ALootBoxIsPaidInGoldToTheServerAndItsCardsFlipElseTheStoreWhenGoldIsShort()
    {
        InStore();
        Flows.Do("click epic_box/BuyLootBox");
        Assert.Equal(("Open Epic Crate", "50"), (Text("messageText"), Text("costText")));
        // With no sale set, the epic crate costs 50 gold.
        Press("Yes");
        Assert.Equal("Getting Crate", Text("messageText"));
        EngineLoop.Run(1.5f);
        // After 1.5 s the crate's reply has opened the loot page, and 100 - 50 = 50 gold remains.
        Assert.Equal(("Loot Page", 50), (Pages.currentPage.name, User.Gold));
        var (texts, cash) = FlipAll();
        Assert.Equal(new[] { "x250", "x250", "x250", "x250" }, texts); // a quarter of 50 gold's worth in cash
        // Four cards of 250 add 1000 cash, and the local and server totals must both rise from
        // 1000 by that sum.
        Assert.Equal((1000 + cash, 1000 + cash), (User.Cash, ServerCash()));

        // The wait lets the loot page close; 50 gold is then short of the legendary crate, so its
        // refusal leads to the gold tab.
        Flows.Do("wait 1.6", "click legendary_box/BuyLootBox");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Flows.Do("click Yes", "wait 0.3");
        Assert.Equal(("IAP Page", 2), (Pages.currentPage.name, StoreTab));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FreeGoldNeedsAReadyAdAndStopsAtTheSessionLimit()
    {
        InStore();
        // Without a ready ad, the button does nothing: no box and no gold.
        Flows.Do("click Gold/Select", "click GetFreeGold", "wait 0.2");
        Assert.False(Shown("Message Box/Panel"));
        Assert.Equal(100, User.Gold);

        AdvertisementTestHook.SetAds(true, ShowResult.Finished);
        // Each watched ad adds 10 gold: 100, then 110, then 120, and a third click reports that no
        // ad is available.
        Flows.Do("click GetFreeGold");
        Assert.Equal("Updating...", Text("messageText"));
        Flows.Do("wait 0.3");
        Assert.False(Shown("Message Box/Panel"));
        Assert.Equal(110, User.Gold);

        Flows.Do("click GetFreeGold", "wait 0.3", "click GetFreeGold");
        Assert.Equal(120, User.Gold);
        Assert.Equal("Ad Unavailable", Text("messageText"));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A match's results as the results scene sends them to the server.</summary>
    static void MatchResults(bool won)
    {
        User.playerMatchStatData.WinFlag = won ? 1 : 0;
        // Sends the match stats the way the results scene does, then plays long enough for the
        // server reply.
        User.UpdatePlayerStatistics((update, match) => { }, null);
        EngineLoop.Run(0.2f);
    }

    [Fact]
    public void MatchCratesFromMatchesOpenForAnAdOrTenGoldThroughTheServer()
    {
        Flows.NewAccountInMainMenu();
        Flows.Do("click Crate1/OpenCrate");
        Assert.Equal("Play matches to get more Match crates!", Text("messageText"));

        MatchResults(won: true);
        MatchResults(won: false);
        // A win adds a WINNER crate and a loss a DEFAULT one, filling the four slots from the
        // front.
        Assert.Equal(new[] { MatchCrateType.WINNER, MatchCrateType.DEFAULT, "", "" }, User.matchCrates);
        Flows.Do("click Okay");
        Tab("Characters");
        Tab("Home");
        Flows.Do("click Crate1/OpenCrate");
        Assert.True(Shown("Crate Dialog/Panel/Ad") && Shown("Crate Dialog/Panel/Gold"));
        Flows.Do("click Ad/UnlockCrate", "wait 0.1");
        // No ad is ready, so the ad unlock only shows a message.
        Assert.Equal("Ad not available", Text("messageText"));

        Flows.Do("click Okay");
        Press("Gold/UnlockCrate");
        Assert.Equal("Unlocking with gold", Text("messageText"));
        EngineLoop.Frame();
        // Unlocking with gold costs 10: 100 - 10 = 90 gold.
        Assert.Equal(("Getting Crate", "90"), (Text("messageText"), Text("goldAmountText")));
        EngineLoop.Run(1.5f);
        int before = User.Cash;
        var (texts, cash) = FlipAll();
        Assert.Equal(new[] { "x50", "x50", "x50", "x50" }, texts); // a quarter of the 10 gold's worth in cash
        Assert.Equal((before + cash, before + cash), (User.Cash, ServerCash()));
        Flows.Do("wait 1.6");
        // The opened crate leaves its slot and the rest move up: the DEFAULT crate is now first
        // and the second slot is empty.
        Assert.Equal(("Main Page", MatchCrateType.DEFAULT, ""), (Pages.currentPage.name, User.matchCrates[0], User.matchCrates[1]));

        // Dropping gold to 90 - 85 = 5, below the 10-gold price, hides the gold option and leaves
        // only the ad.
        NetworkConnector.GetInstance().removeVirtualCurrency(null, "GO", 85);
        AdvertisementTestHook.SetAds(true, ShowResult.Finished);
        Flows.Do("wait 0.2", "click Crate1/OpenCrate");
        Assert.True(Shown("Crate Dialog/Panel/Ad") && !Shown("Crate Dialog/Panel/Gold"));
        Flows.Do("click Ad/UnlockCrate", "wait 1.5");
        // An ad unlock costs no gold, so 5 remains, and the last crate's slot is now empty.
        Assert.Equal(("Loot Page", "", 5), (Pages.currentPage.name, User.matchCrates[0], User.Gold));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LootCardsFlipToCashOrCharacterPointsThenTheNextPageOpens()
    {
        InStore();
        // The loot a crate's answer brings, handed to the loot page as the store's success does.
        LootBoxItem loot = new LootBoxItem { Result = new List<LootItem>
        {
            new LootItem { ID = "CASH", Amount = 500 }, new LootItem { ID = "Delta_1", Amount = 300 },
            new LootItem { ID = "CASH", Amount = 200 }, new LootItem { ID = "Ghost_1", Amount = 150 },
        } };
        LootPage page = (LootPage)Pages.GetPage(MainMenuPageManager.Pages.Loot_Page);
        // Loot type 2 gives the legendary crate material checked below.
        page.SetLootType(2);
        // Each opening shuffles the cards: every item comes first in some opening, none is lost.
        HashSet<string> first = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            // SetLootItem reorders loot.Result in place, which is why reading its first item after
            // each call shows the shuffle.
            page.SetLootItem(loot, MainMenuPageManager.Pages.IAP_Page);
            first.Add(loot.Result[0].ID + loot.Result[0].Amount);
        }
        // Over 40 openings, all four items came first at least once, and the list still holds
        // four.
        Assert.Equal((4, 4), (first.Count, loot.Result.Count));
        CharacterManager.GetInstance().GetCharacterSet("Ghost_1").characterPoint = 900; // as earlier cards left it
        Pages.OpenPage(MainMenuPageManager.Pages.Loot_Page);
        EngineLoop.Run(0.5f);
        Assert.Equal("Loot Page", Pages.currentPage.name);
        Assert.False(Shown("Footer"));
        // The crate shows and the camera shakes once before the cards appear.
        Assert.True(Shown("Loot Box") && Shown("Open Loot") && !Shown("Card1/Flip"));
        Assert.Equal("Crate Legendary", GameHost.Find<MeshRenderer>("Loot Box").material.name);
        Assert.Equal(1, GameHost.Find<CameraShaker>("Main Camera").ShakeCount);

        EngineLoop.Run(0.6f);
        // By 1.1 s the cards have replaced the opening animation's object.
        Assert.True(!Shown("Open Loot") && Shown("Card1/Flip") && Shown("Card4/Flip"));
        Flows.Do("click Card1/Flip", "click Card2/Flip", "click Card3/Flip", "click Card4/Flip", "wait 1");
        // The cards come in shuffled order, so their texts are sorted by length, then by text,
        // before comparing.
        Assert.Equal(new[] { "x150", "x200", "x300", "x500" }, Object.FindObjectsOfType<LootCardComponent>()
            .Select(c => c.cashGO.activeSelf ? c.cashAmount.text : c.characterAmount.text).OrderBy(t => t.Length).ThenBy(t => t));
        // 1000 + 500 + 200 = 1700 cash.
        Assert.Equal(1700, User.Cash);
        // Points add to what the character had: Delta_1 ends at 300, and Ghost_1 at 900 + 150 =
        // 1050, which is still shown over 1000 even past the maximum.
        Assert.Equal((300, 1050), (CharacterManager.GetInstance().GetCharacterSet("Delta_1").characterPoint, CharacterManager.GetInstance().GetCharacterSet("Ghost_1").characterPoint));
        LootCardComponent delta = Object.FindObjectsOfType<LootCardComponent>().Single(c => c.characterGO.activeSelf && c.characterName.text == "Delta_1");
        Assert.Equal(("300/1000", "Rank2"), (delta.characterPointMinMax.text, delta.tagLabel.text));
        Assert.Equal("1050/1000", Object.FindObjectsOfType<LootCardComponent>().Single(c => c.characterGO.activeSelf && c.characterName.text == "Ghost_1").characterPointMinMax.text);

        EngineLoop.Run(1.6f);
        // After the wait, the loot page returns to the page passed to SetLootItem, the store, with
        // the footer tab set to match.
        Assert.Equal(("IAP Page", 5), (Pages.currentPage.name, GameHost.Find<ChoiceSelector>("Footer/Tabs").Value));
        Assert.True(Shown("Footer") && !Shown("Loot Box"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GuestsAreBlockedFromEveryPurchase()
    {
        Flows.GuestInMainMenu();
        ((MainPage)Pages.GetPage(MainMenuPageManager.Pages.MainMenuPage)).OpenMatchCrate(0); // its panel is hidden from guests
        Assert.Equal("Cannot open MatchCrate on guest account", Text("messageText"));
        Flows.Do("click Okay");
        Tab("Store");
        // Clicks, reads the refusal, then closes it so the next click starts with no box open.
        string Blocked(string click)
        {
            Flows.Do(click);
            string message = Text("messageText");
            Flows.Do("click Okay", "wait 0.2");
            return message;
        }
        Assert.Equal("Cannot buy crate on a guest account", Blocked("click massive_box/BuyLootBox"));
        Flows.Do("click Cash/Select");
        Assert.Equal("Cannot buy cash on a guest account", Blocked("click cash_500/BuyCash"));
        Flows.Do("click Gold/Select");
        Assert.Equal("Cannot buy gold on a guest account", Blocked("click gold_100/BuyGold"));
        Assert.Equal("Cannot get free gold on a guest account", Blocked("click GetFreeGold"));
        Assert.Empty(EngineLoop.Errors);
    }
}
