/*
 * End-to-end tests of the main menu's weapon and part selection page, driven by scripted clicks
 * through Flows.Do. After each click the engine loop runs 0.3 s so local-server replies and UI
 * refreshes land before the next assertion. Rows are found by their list's name two levels up, and
 * marker objects on each row (active, selected, lock) are read back as comma-joined names.
 * OwnAndLogBackIn puts a weapon into the local server's inventory, then restarts and logs in so
 * the page loads it as a returning player would. Each test ends by requiring an empty engine error
 * log.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Flows;

public class WeaponMenuTests
{
    /// <summary>
    /// Looked up by name on every access, so each use sees the page of the current scene after a
    /// restart.
    /// </summary>
    static WeaponSelectionPage Page => GameHost.Find<WeaponSelectionPage>("Weapon Selection Page");
    /// <summary>
    /// Grouped by grandparent name: "Weapon List", "Part List" and the part options "Panel" each
    /// hold their buttons under one container.
    /// </summary>
    static IconButton[] Rows(string list) => Object.FindObjectsOfType<IconButton>().Where(b => b.transform.parent.parent.name == list).ToArray();
    static string[] Names(string list) => Rows(list).Select(b => b.iconName.text).ToArray();
    /// <summary>
    /// Gives "" when no row in that list shows the marker, which the tests compare against
    /// directly.
    /// </summary>
    static string Marked(string list, System.Func<IconButton, GameObject> mark) => string.Join(",", Rows(list).Where(b => mark(b).activeSelf).Select(b => b.iconName.text));
    /// <summary>
    /// Null when no model is loaded; otherwise the name of the first spawned child, such as
    /// "ACR(Clone)".
    /// </summary>
    static string Model => Page.weaponHolder.childCount == 0 ? null : Page.weaponHolder.GetChild(0).name;
    static float Bar(StatsSlider s) => s.valueImage.fillAmount;

    /// <summary>Which of the page's (or the part panel's) state buttons shows.</summary>
    static string State(string panel = "Weapon Selection Page/Panel/") =>
        new[] { "Equipped", "Select", "TryBuy", "TryBuy_Gold", "SelectPart", "BuyPart_WithCash", "BuyPart_WithGold" }.SingleOrDefault(b => Shown(panel + b));
    /// <summary>
    /// Prefix passed to State to read the part options panel's buttons instead of the page's;
    /// SingleOrDefault gives null when none shows and throws if two do.
    /// </summary>
    const string Parts = "Part Options/Panel/";

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Flows.Do(line);
            // 0.3 s after each step gives asynchronous work time to finish before the next line
            // acts on the page.
            EngineLoop.Run(0.3f);
        }
    }

    /// <summary>The weapon as the game's purchase script leaves it in the inventory, then a
    /// restart and login that load it.</summary>
    static void OwnAndLogBackIn(string weaponID, params (string key, string value)[] data)
    {
        // Every custom-data key is filled with a default so the weapon loads as a fresh purchase;
        // the pairs in data override single keys.
        Dictionary<string, string> custom = new Dictionary<string, string> { { "WeaponXP", "0" }, { "Camo", "None" }, { "Grip", "None" }, { "Muzzle", "None" }, { "Sight", "None" } };
        foreach (var (key, value) in data) custom[key] = value;
        PlayFabLocalServer.GrantItem(NetworkConnector.PlayFabId, weaponID, custom);
        // Lets the grant settle before the restart; fresh: false keeps the saved login data.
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
        // Tuple order: active row, equipped row, locked rows.
        Assert.Equal(("ACR", "ACR", "Uzi,AK-47"), (Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.selectedGO), Marked("Weapon List", b => b.lockGO)));
        Assert.Equal(new[] { "1", "1", "3" }, Rows("Weapon List").Select(b => b.unlockLevelText.text));
        Assert.Equal(("ACR(Clone)", 0.8f), (Model, Page.weaponHolder.localScale.x));
        Assert.False(Shown("Weapon Selection Page/Panel/Loading"));
        Assert.Equal(("ACR", "1", 0f), (Text("weaponNameText"), Text("weaponLevelText"), GameHost.Find<Image>("weaponXPSlider").fillAmount));
        Assert.Equal(33.33f, Bar(Page.powerStats) * 100, 2);
        Assert.Equal(57.5f, Bar(Page.fireSpeedStats) * 100, 2); // 600 rounds a minute in the catalog
        // Near allows 0.01 on each bar, since these fill amounts come from float division.
        Assert.Equal((90f, 64f), (Bar(Page.accuracyStats) * 100, Bar(Page.rangeStats) * 100), new Near());
        Assert.Equal(new[] { "Camo", "Muzzle", "Sight", "Grip" }, Names("Part List")); // a new account owns the free ACR
        Assert.Equal("Equipped", State());
        Assert.Equal(("1000", "100"), (Text("cashAmountText"), Text("goldAmountText")));

        Do("click Secondary/OpenPanel");
        Assert.Equal(new[] { "Makarych" }, Names("Weapon List"));
        // The secondary list shows the sidearm's own scale, 1.35, and no locked rows.
        Assert.Equal(("Makarych", "Makarych(Clone)", 1.35f, ""), (Marked("Weapon List", b => b.activeGO), Model, Page.weaponHolder.localScale.x, Marked("Weapon List", b => b.lockGO)));
        Assert.Equal(25f, Bar(Page.powerStats) * 100, 2);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GuestGetsTheUziAndMakarychSelectsOthersToPreviewAndBuysNothing()
    {
        Flows.GuestInMainMenu();
        Do("click Weapons/Change");
        // A guest starts with the Uzi equipped, so ACR and AK-47 are locked.
        Assert.Equal(("Uzi", "ACR,AK-47", "uzi(Clone)"), (Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.lockGO), Model));
        Assert.Equal(("Equipped", 20f), (State(), Bar(Page.powerStats) * 100));
        Assert.Equal(new[] { "Camo", "Muzzle", "Sight", "Grip" }, Names("Part List"));

        Do("click ACR");
        // Clicking a locked weapon still loads its model and stats for preview.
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
        // The plain bar stays at the weapon's 70 % accuracy while the greater-value image shows 75
        // % with the Kobra fitted.
        Assert.Equal((70f, 75f), (Bar(Page.accuracyStats) * 100, Page.accuracyStats.geaterValueImage.fillAmount * 100), new Near());
        Assert.Null(State(Parts)); // a guest sees no buy or equip button

        Do("click None");
        Assert.Equal(0, sightPoint.childCount);
        // Choosing None removes the part model and drops the preview back to the base 70 %.
        Assert.Equal(70f, Page.accuracyStats.geaterValueImage.fillAmount * 100, 2);
        Assert.Equal("Equipped", State(Parts));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EquippingAnOwnedWeaponSavesItAndARestartKeepsItEquipped()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        // The seeded XP of 500 later shows as a half-full XP slider.
        OwnAndLogBackIn("uzi", ("WeaponXP", "500"));
        Do("click Weapons/Change", "click Uzi");
        // Clicking only previews: the Uzi is active but the equipped marker stays on the ACR until
        // Select is pressed.
        Assert.Equal(("Select", "Uzi", "ACR"), (State(), Marked("Weapon List", b => b.activeGO), Marked("Weapon List", b => b.selectedGO)));
        Assert.Equal(0.5f, GameHost.Find<Image>("weaponXPSlider").fillAmount);
        Do("click Select");
        Assert.Equal(("Equipped", "Uzi"), (State(), Marked("Weapon List", b => b.selectedGO)));
        // Gives the save time to reach the server before the restart.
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
        // Keys named after parts mark them owned, so the Kobra offers SelectPart rather than a buy
        // button; the Muzzle key names the fitted part, so the compensator loads on the model.
        OwnAndLogBackIn("uzi", ("Kobra", "Sight"), ("Muzzle", "Compensator"), ("Compensator", "Muzzle"));
        Do("click Weapons/Change", "click Uzi");
        Assert.Equal("Compensator(Clone)", Page.weaponHolder.GetChild(0).GetComponent<WeaponObject>().partLocation[WeaponPartType.Muzzle].GetChild(0).name);
        Assert.Equal(76.92f, Bar(Page.recoilStats) * 100, 2); // kick 0.2 less the compensator's 0.1

        Do("click Sight", "click Kobra");
        Assert.Equal("SelectPart", State(Parts));
        Do("click SelectPart");
        Assert.Equal(("Equipped", "Kobra"), (State(Parts), Marked("Panel", b => b.selectedGO)));
        // Equipping the Kobra lifts the accuracy bar itself to 75 %, not just the preview image.
        Assert.Equal(75f, Bar(Page.accuracyStats) * 100, 2);

        Flows.ToConnectionScene(fresh: false); // the server keeps the choice on the weapon
        Flows.Login("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        // Checked after a fresh login, so it reads the choice back from the server rather than
        // page state.
        Assert.True(WeaponManager.GetInstance().isPartSelected("uzi", WeaponPartType.Sight, "Kobra"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BuyingAWeaponChecksMoneyAndLevelThenTheServerChargesAndGrantsIt()
    {
        Flows.NewAccountInMainMenu();
        MainMenuPageManager pages = (MainMenuPageManager)PageManager.GetInstance();
        Do("click Weapons/Change", "click Uzi", "click TryBuy");
        Assert.Equal(("Buy Uzi", "500"), (Text("messageText"), Text("costText")));
        // Yes is invoked directly so the interim "Buying Uzi" message is read before any loop time
        // passes.
        GameHost.Find<Button>("Yes").onClick.Invoke();
        Assert.Equal("Buying Uzi", Text("messageText"));
        EngineLoop.Run(0.3f);
        Assert.False(Shown("Message Box/Panel"));
        // The 500 price leaves 1000 − 500 = 500 cash.
        Assert.Equal(("AK-47", "Select", "500"), (Marked("Weapon List", b => b.lockGO), State(), Text("cashAmountText")));

        Do("click AK-47");
        // The AK-47 needs level 3 at weapon level 1, so it is offered for 125 gold, more than the
        // 100 held.
        Assert.Equal(("TryBuy_Gold", "125", "3"), (State(), GameHost.Find<Text>("weaponGoldCostText").text, Text("weaponLockText")));
        Do("click TryBuy_Gold");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Do("click Yes");
        // Accepting the shortage prompt opens the store page on tab 2.
        Assert.Equal(("IAP Page", 2), (pages.currentPage.name, GameHost.Find<ChoiceSelector>("Store Tabs").Value));

        // Only the local copy is raised, so the page allows the purchase but the server still
        // rejects it and the shortage prompt returns.
        UserManager.GetInstance().AddCurrency("GO", 25); // the page counts 125 gold, the server holds 100
        Do("click Weapons/Change", "click AK-47", "click TryBuy_Gold", "click Yes");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Do("click No");
        NetworkConnector.GetInstance().addVirtualCurrency(null, "GO", 25); // as a paid gold pack is credited
        // With the server also at 125, the purchase succeeds and gold falls to 125 − 125 = 0.
        Do("click TryBuy_Gold", "click Yes");
        Assert.Equal(("", "Select", "0"), (Marked("Weapon List", b => b.lockGO), State(), Text("goldAmountText")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BuyingAPartWithCashNeedsTheWeaponLevelElseGoldAndTheServerChargesAndUnlocksIt()
    {
        Flows.NewAccountInMainMenu();
        Do("click Weapons/Change", "click Muzzle", "click Compensator"); // on the ACR a new account owns
        // The compensator is within the owned ACR's level, so it is sold for 200 cash.
        Assert.Equal(("BuyPart_WithCash", "200"), (State(Parts), Text("partCostText")));
        Do("click BuyPart_WithCash");
        Assert.Equal(("Buy Compensator", "200"), (Text("messageText"), Text("costText")));
        Do("click Yes");
        // 1000 − 200 = 800 cash, and the part moves to the equip button.
        Assert.Equal(("SelectPart", "800"), (State(Parts), Text("cashAmountText")));

        Do("click Camo", "click ACR-Silver");
        // ACR-Silver needs weapon level 2, so only the gold price of 50 is offered.
        Assert.Equal(("BuyPart_WithGold", "50", "2"), (State(Parts), Text("partGoldCostText"), Text("partLevelText")));
        Do("click BuyPart_WithGold");
        Assert.Equal(("Buy ACR-Silver", "50"), (Text("messageText"), Text("costText")));
        Assert.True(Shown("Cost/Gold"));
        Do("click Yes");
        // 100 − 50 = 50 gold remain, too little for ACR-Gold next.
        Assert.Equal(("SelectPart", "50"), (State(Parts), Text("goldAmountText")));

        Do("click ACR-Gold", "click BuyPart_WithGold");
        Assert.Equal("Not enough Gold\n Go to store", Text("messageText"));
        Do("click Yes");
        Assert.Equal(2, GameHost.Find<ChoiceSelector>("Store Tabs").Value);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// Tolerance comparer for pairs of bar percentages; each item may differ by under 0.01.
    /// </summary>
    class Near : IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 0.01f && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;
        /// <summary>
        /// A constant hash leaves the decision to Equals.
        /// </summary>
        public int GetHashCode((float, float) a) => 0;
    }
}
