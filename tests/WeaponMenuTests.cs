using System.Collections.Generic;
using System.Linq;
using PlayFab.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponMenuTests
{
    static WeaponSelectionPage Page => GameHost.Find<WeaponSelectionPage>("Weapon Selection Page");
    static string Text(string name) => GameHost.Find<TMP_Text>(name)?.text;
    static bool Shown(string name) => GameHost.Find<Transform>(name) != null;
    static IconButton[] Rows(string list) => Object.FindObjectsOfType<IconButton>().Where(b => b.transform.parent.parent.name == list).ToArray();
    static string[] Names(string list) => Rows(list).Select(b => b.iconName.text).ToArray();
    static string Marked(string list, System.Func<IconButton, GameObject> mark) => string.Join(",", Rows(list).Where(b => mark(b).activeSelf).Select(b => b.iconName.text));
    static string Model => Page.weaponHolder.childCount == 0 ? null : Page.weaponHolder.GetChild(0).name;
    static float Bar(StatsSlider s) => s.valueImage.fillAmount;

    /// <summary>Which of the page's (or the part panel's) state buttons shows.</summary>
    static string State(string panel = "Weapon Selection Page/Panel/") =>
        new[] { "Equipped", "Select", "TryBuy", "TryBuy_Gold", "SelectPart", "BuyPart_WithCash", "BuyPart_WithGold" }.SingleOrDefault(b => Shown(panel + b));
    const string Parts = "Part Options/Panel/";

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Flows.Do(line);
            EngineLoop.Run(0.3f);
        }
    }

    /// <summary>The weapon as the game's purchase script leaves it in the inventory, then a
    /// restart and login that load it.</summary>
    static void OwnAndLogBackIn(string weaponID, params (string key, string value)[] data)
    {
        Dictionary<string, string> custom = new Dictionary<string, string> { { "WeaponXP", "0" }, { "Camo", "None" }, { "Grip", "None" }, { "Muzzle", "None" }, { "Sight", "None" } };
        foreach (var (key, value) in data) custom[key] = value;
        PlayFabLocalServer.GrantItem(NetworkConnector.PlayFabId, weaponID, custom);
        EngineLoop.Run(0.6f);
        Flows.ToConnectionScene(fresh: false);
        Flows.Login("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
    }

    [Fact]
    public void WeaponPageListsTheEnabledWeaponsWithTheEquippedOneItsModelAndStats()
    {
        Flows.NewAccountInMainMenu();
        Do("click Weapons/Change");
        Assert.Equal(new[] { "ACR", "Uzi", "AK-47" }, Names("Weapon List")); // M4 is disabled in the catalog
        Assert.Equal(("ACR", "ACR", "ACR,Uzi,AK-47"), (Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.selectedGO), Marked("Weapon List", b => b.lockGO)));
        Assert.Equal(new[] { "1", "1", "3" }, Rows("Weapon List").Select(b => b.unlockLevelText.text));
        Assert.Equal(("ACR(Clone)", 0.8f), (Model, Page.weaponHolder.localScale.x));
        Assert.False(Shown("Weapon Selection Page/Panel/Loading"));
        Assert.Equal(("ACR", "1", 0f), (Text("weaponNameText"), Text("weaponLevelText"), GameHost.Find<Image>("weaponXPSlider").fillAmount));
        Assert.Equal(33.33f, Bar(Page.powerStats) * 100, 2);
        Assert.Equal(57.5f, Bar(Page.fireSpeedStats) * 100, 2); // 600 rounds a minute in the catalog
        Assert.Equal((90f, 64f), (Bar(Page.accuracyStats) * 100, Bar(Page.rangeStats) * 100), new Near());
        Assert.Empty(Rows("Part List")); // a new account owns no weapon yet
        Assert.Equal(("TryBuy", "0"), (State(), GameHost.Find<Text>("weaponCostText").text));
        Assert.Equal(("1000", "100"), (Text("cashAmountText"), Text("goldAmountText")));

        Do("click Secondary/OpenPanel");
        Assert.Equal(new[] { "Makarych" }, Names("Weapon List"));
        Assert.Equal(("Makarych", "Makarych(Clone)", 1.35f), (Marked("Weapon List", b => b.activeGO), Model, Page.weaponHolder.localScale.x));
        Assert.Equal(25f, Bar(Page.powerStats) * 100, 2);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GuestGetsTheUziAndMakarychSelectsOthersToPreviewAndBuysNothing()
    {
        Flows.GuestInMainMenu();
        Do("click Weapons/Change");
        Assert.Equal(("Uzi", "ACR,AK-47", "uzi(Clone)"), (Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.lockGO), Model));
        Assert.Equal(("Equipped", 20f), (State(), Bar(Page.powerStats) * 100));
        Assert.Equal(new[] { "Camo", "Muzzle", "Sight", "Grip" }, Names("Part List"));

        Do("click ACR");
        Assert.Equal(("ACR", "ACR(Clone)", "ACR"), (Marked("Weapon List", b => b.activeGO), Model, Text("weaponNameText")));
        Assert.Equal(33.33f, Bar(Page.powerStats) * 100, 2);
        Assert.Empty(Rows("Part List")); // locked: no part slots
        Assert.False(Page.weaponPartListComponent.bgImages[0].enabled);
        Assert.Null(State()); // no buy buttons for guests

        Do("click Secondary/OpenPanel");
        Assert.Equal(("Makarych", "", "Equipped"), (Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.lockGO), State()));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PreviewingAPartFitsItAndShowsItsStatNoneClearsItAndGuestsOnlyLook()
    {
        Flows.GuestInMainMenu();
        Do("click Weapons/Change", "click Sight");
        Assert.Equal(new[] { "None", "Kobra", "Red Dot Sight" }, Names("Panel"));
        Assert.Equal(("None", "Kobra,Red Dot Sight", "Equipped"), (Marked("Panel", b => b.selectedGO), Marked("Panel", b => b.lockGO), State(Parts)));
        Transform sightPoint = Page.weaponHolder.GetChild(0).GetComponent<WeaponObject>().partLocation[WeaponPartType.Sight];

        Do("click Kobra");
        Assert.Equal("Kobra(Clone)", sightPoint.GetChild(0).name);
        Assert.True(Page.accuracyStats.geaterValueImage.gameObject.activeSelf);
        Assert.Equal((70f, 75f), (Bar(Page.accuracyStats) * 100, Page.accuracyStats.geaterValueImage.fillAmount * 100), new Near());
        Assert.Null(State(Parts)); // a guest sees no buy or equip button

        Do("click None");
        Assert.Equal(0, sightPoint.childCount);
        Assert.Equal(70f, Page.accuracyStats.geaterValueImage.fillAmount * 100, 2);
        Assert.Equal("Equipped", State(Parts));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EquippingAnOwnedWeaponSavesItAndARestartKeepsItEquipped()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        OwnAndLogBackIn("uzi", ("WeaponXP", "500"));
        Do("click Weapons/Change", "click Uzi");
        Assert.Equal(("Select", "Uzi", "ACR"), (State(), Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.selectedGO)));
        Assert.Equal(0.5f, GameHost.Find<Image>("weaponXPSlider").fillAmount);
        Do("click Select");
        Assert.Equal(("Equipped", "Uzi"), (State(), Marked("Weapon List", b => b.selectedGO)));
        EngineLoop.Run(0.6f);

        Flows.ToConnectionScene(fresh: false);
        Flows.Login("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        Do("click Weapons/Change");
        Assert.Equal(("Uzi", "uzi(Clone)", "Equipped"), (Marked("Weapon List", b => b.selectedGO), Model, State()));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EquippingAPartChangesTheStatsAndTheSavedChoiceComesBackWithTheWeapon()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        OwnAndLogBackIn("uzi", ("Kobra", "Sight"), ("Muzzle", "Compensator"), ("Compensator", "Muzzle"));
        Do("click Weapons/Change", "click Uzi");
        Assert.Equal("Compensator(Clone)", Page.weaponHolder.GetChild(0).GetComponent<WeaponObject>().partLocation[WeaponPartType.Muzzle].GetChild(0).name);
        Assert.Equal(76.92f, Bar(Page.recoilStats) * 100, 2); // kick 0.2 less the compensator's 0.1

        Do("click Sight", "click Kobra");
        Assert.Equal("SelectPart", State(Parts));
        Do("click SelectPart"); // sent to the server stand-in, which has no such script; the choice holds here
        Assert.Equal(("Equipped", "Kobra"), (State(Parts), Marked("Panel", b => b.selectedGO)));
        Assert.Equal(75f, Bar(Page.accuracyStats) * 100, 2);
        Assert.True(WeaponManager.GetInstance().isPartSelected("uzi", WeaponPartType.Sight, "Kobra"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BuyingAWeaponChecksMoneyAndLevelThenAsksTheServer()
    {
        Flows.NewAccountInMainMenu();
        MainMenuPageManager pages = (MainMenuPageManager)PageManager.GetInstance();
        Do("click Weapons/Change", "click Uzi", "click TryBuy");
        Assert.Equal(("Buy Uzi", "500"), (Text("messageText"), Text("costText")));
        GameHost.Find<Button>("Yes").onClick.Invoke();
        Assert.Equal("Buying Uzi", Text("messageText"));
        EngineLoop.Run(0.3f);
        Assert.Equal("Weapon is currently LOCKED, Try again later", Text("messageText"));
        Assert.Equal(("ACR,Uzi,AK-47", "TryBuy"), (Marked("Weapon List", b => b.lockGO), State()));

        Do("click Okay", "click AK-47");
        Assert.Equal(("TryBuy_Gold", "125", "3"), (State(), GameHost.Find<Text>("weaponGoldCostText").text, Text("weaponLockText")));
        Do("click TryBuy_Gold");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Do("click Yes");
        Assert.Equal(("IAP Page", 2), (pages.currentPage.name, GameHost.Find<ChoiceSelector>("Store Tabs").Value));

        UserManager.GetInstance().updateCash(100); // the currency labels follow onUpdateCurrency
        Do("click Weapons/Change");
        UserManager.GetInstance().AddCurrency("GO", 25);
        Assert.Equal(("100", "125"), (Text("cashAmountText"), Text("goldAmountText")));
        Do("click Uzi", "click TryBuy");
        Assert.Equal("Not enough cash\n Go to store", Text("messageText"));
        Do("click Yes");
        Assert.Equal(("IAP Page", 1), (pages.currentPage.name, GameHost.Find<ChoiceSelector>("Store Tabs").Value));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BuyingAPartWithCashNeedsTheWeaponLevelElseGoldAndAsksTheServer()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        OwnAndLogBackIn("uzi");
        Do("click Weapons/Change", "click Uzi", "click Muzzle", "click Compensator");
        Assert.Equal(("BuyPart_WithCash", "200"), (State(Parts), Text("partCostText")));
        Do("click BuyPart_WithCash");
        Assert.Equal(("Buy Compensator", "200"), (Text("messageText"), Text("costText")));
        Do("click Yes");
        Assert.Equal("Part is currently LOCKED, Try again later", Text("messageText"));

        Do("click Okay", "click Camo", "click UZI-Silver");
        Assert.Equal(("BuyPart_WithGold", "50", "2"), (State(Parts), Text("partGoldCostText"), Text("partLevelText")));
        Do("click BuyPart_WithGold");
        Assert.Equal(("Buy UZI-Silver", "50"), (Text("messageText"), Text("costText")));
        Assert.True(Shown("Cost/Gold"));
        Do("click Yes");
        Assert.Equal("Part is currently LOCKED, Try again later", Text("messageText"));

        Do("click Okay", "click UZI-Gold", "click BuyPart_WithGold");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Do("click Yes");
        Assert.Equal(2, GameHost.Find<ChoiceSelector>("Store Tabs").Value);
        Assert.Empty(EngineLoop.Errors);
    }

    class Near : IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 0.01f && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;
        public int GetHashCode((float, float) a) => 0;
    }
}
