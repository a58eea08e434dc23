/*
 * Drives the main menu as a player would and checks what it shows. Each test starts in the menu
 * through Flows, as a newly registered account or as a guest. It then clicks by object name
 * through GameHost commands, or calls the page manager directly, and advances EngineLoop so fades,
 * page switches and server answers can finish. Pages, Fading and Set are shortcuts to the page
 * manager, its fade animator and one character set, and Row and StateButton read the character
 * page. Every test ends by asserting that EngineLoop logged no errors.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Flows;

public class MainMenuTests
{
    /// <summary>
    /// The cast throws if the page manager instance is not a MainMenuPageManager, so this helper
    /// works only while the main menu scene is loaded.
    /// </summary>
    static MainMenuPageManager Pages => (MainMenuPageManager)PageManager.GetInstance();
    /// <summary>
    /// Reads the state of animator layer 0. While a switch is under way the state is FadeIn and the
    /// old page is still current; once it settles the state is FadeOut.
    /// </summary>
    static bool Fading(string state) => Pages.screenFadeComponent.animator.GetCurrentAnimatorStateInfo(0).IsName(state);
    static CharacterSet Set(string id) => CharacterManager.GetInstance().GetCharacterSet(id);

    /// <summary>A click on the character list's row of that set.</summary>
    static void Row(string set)
    {
        // First throws if no row matches. Rows are matched on their label, so callers pass set
        // names such as "Delta" rather than ids such as "Delta_1".
        IconButton row = UnityEngine.Object.FindObjectsOfType<IconButton>().First(b => b.iconName.text == set);
        // The row's inner Click button is invoked directly, with no GameHost command, and 0.1
        // seconds is then played so the page can show the set.
        row.transform.Find("Click").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.1f);
    }

    /// <summary>Which of the character page's state buttons shows.</summary>
    static string StateButton => new[] { "Selected", "Select", "TryBuy" }.SingleOrDefault(b => Shown("Character Selection Page/Panel/" + b));

    /// <summary>
    /// A tab switch happens in two phases: the click starts the fade while the current page stays
    /// the same, and 0.2 seconds later the new page is current and the old page's panel is hidden.
    /// </summary>
    [Fact]
    public void MenuOpensOnHomeAndTabsSwitchPagesThroughTheFade()
    {
        Flows.NewAccountInMainMenu();
        Assert.Equal("Main Page", Pages.currentPage.name);
        Assert.True(Shown("Main Page/Panel") && Fading("FadeOut"));

        Flows.Do("click Characters/Change");
        Assert.True(Fading("FadeIn"));
        Assert.Equal("Main Page", Pages.currentPage.name);
        EngineLoop.Run(0.2f);
        Assert.Equal("Character Selection Page", Pages.currentPage.name);
        Assert.False(Shown("Main Page/Panel"));
        Assert.True(Shown("Character Selection Page/Panel") && Fading("FadeOut"));

        // Clicking the tab of the page already open starts no fade, but OpenPage with its last
        // argument true fades even into that same page.
        Flows.Do("click Characters/Change");
        Assert.True(Fading("FadeOut"));
        Pages.OpenPage(MainMenuPageManager.Pages.CharacterPage, 0, true);
        Assert.True(Fading("FadeIn"));
        EngineLoop.Run(0.2f);
        Assert.True(Shown("Character Selection Page/Panel") && Fading("FadeOut"));

        // The Events tab opens a message box and leaves the current page in place; the 0.2 seconds
        // of wait lets the box finish closing before its panel is checked.
        Flows.Do("click Events/Change");
        Assert.Equal("Events are coming soon!", Text("messageText"));
        Assert.Equal("Character Selection Page", Pages.currentPage.name);
        Flows.Do("click Okay", "wait 0.2");
        Assert.False(Shown("Message Box/Panel"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BoxesShowTheirTextAndRunTheCallbackOfTheButtonPressed()
    {
        Flows.NewAccountInMainMenu();
        // Each callback appends to this one string, so the order of the calls shows up: "no" after
        // the dialog, then "no,yes" proves the purchase box ran only the Yes callback.
        string result = "";
        Pages.OpenDialogBox("Leave the match?", () => result += "yes", () => result += "no");
        Assert.Equal("Leave the match?", Text("messageText"));
        Assert.False(Shown("Dialog Box/Panel/Warning"));
        Flows.Do("click No", "wait 0.2");
        Assert.Equal("no", result);
        Assert.False(Shown("Dialog Box/Panel"));

        // A currency of "GO" with no warning shows the Gold cost icon and hides Cash. The call at
        // 183, with its warning flag set, hides the cost and shows the warning, and pressing No
        // with null callbacks must log no error.
        Pages.OpenPurchaseBox("Get Cash: $100", 250, () => result += ",yes", () => result += ",no", false, "GO");
        Assert.Equal(("Get Cash: $100", "250"), (Text("messageText"), Text("costText")));
        Assert.True(Shown("Cost/Gold") && !Shown("Cost/Cash") && !Shown("Purchase Box/Panel/Warning"));
        Flows.Do("click Yes", "wait 0.2");
        Assert.Equal("no,yes", result);
        Assert.False(Shown("Purchase Box/Panel"));
        Pages.OpenPurchaseBox("Not enough cash", 0, null, null, true);
        Assert.True(!Shown("Purchase Box/Panel/Cost") && Shown("Purchase Box/Panel/Warning"));
        Flows.Do("click No", "wait 0.2");

        // A message box with its waiting flag shows the spinner instead of Okay. Opening one again
        // over it replaces the text, and the warning flag shows the Warning.
        Pages.OpenMessageBox("Getting Crate", true, false);
        Assert.True(Shown("Waiting") && !Shown("Okay"));
        Pages.OpenMessageBox("Ad not available", false, true);
        Assert.Equal("Ad not available", Text("messageText"));
        Assert.True(Shown("Message Box/Panel/Warning") && !Shown("Waiting"));
        Flows.Do("click Okay", "wait 0.2");
        Assert.False(Shown("Message Box/Panel"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void HomeShowsThePlayerTheCratesAndFollowsTheCurrency()
    {
        Flows.NewAccountInMainMenu("tester");
        UserManager user = UserManager.GetInstance();
        // A new account starts at level 1 with 1000 cash and 100 gold.
        Assert.Equal(("tester", "1", "1000", "100"), (Text("usernameText"), Text("userLevelText"), Text("cashAmountText"), Text("goldAmountText")));
        Assert.Equal(user.GetXpRequiredForNextLevelPercent(), GameHost.Find<Image>("userXPSlider").fillAmount);
        Assert.Equal("Bravo_1(Clone)", CharacterMenuViewer.GetInstance().character.name);
        Assert.True(Shown("Crate1/Empty") && Shown("Crate4/Empty"));

        // "CA" adds to cash and "GO" adds to gold: 1000+50 shows 1050 and 100+5 shows 105, with no
        // reopening of the page.
        user.AddCurrency("CA", 50);
        user.AddCurrency("GO", 5);
        Assert.Equal(("1050", "105"), (Text("cashAmountText"), Text("goldAmountText")));

        // Changing the crate list is not reflected on screen until Home is left and opened again.
        // The rebuilt slots then show a crate in slot 1 while slot 2 stays empty.
        user.matchCrates[0] = MatchCrateType.WINNER; // as a match win leaves it
        Tab("Characters");
        Tab("Home");
        Assert.True(Shown("Crate1/Crate") && !Shown("Crate1/Empty") && Shown("Crate2/Empty"));
        Assert.Equal("Crate_Winner", GameHost.Find<Image>("Crate1/Crate/crateImage").sprite.name);

        // The social buttons' link openings are seen as "OpenURL:" lines on the console. Console
        // output is redirected for the clicks, and the finally block restores it even if a click
        // throws.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { Flows.Do("click OpenTwitter", "click OpenFacebook", "click OpenYoutube", "click OpenInstagram"); }
        finally { Console.SetOut(console); }
        // Carriage returns are stripped so the comparison holds with either line ending.
        Assert.Equal("OpenURL: https://twitter.com/ExampleStudio\nOpenURL: https://www.facebook.com/ExampleStudio/\n" +
            "OpenURL: https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID\nOpenURL: https://www.instagram.com/examplestudio/\n",
            printed.ToString().Replace("\r", ""));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CharacterPageShowsEachSetsRankCostAndStateButton()
    {
        Flows.NewAccountInMainMenu();
        Tab("Characters");
        // The three asserts rely on FindObjectsOfType returning the rows in list order. Only Bravo
        // is selected and unlocked.
        Assert.Equal(new[] { "Bravo", "Delta", "Ghost" }, UnityEngine.Object.FindObjectsOfType<IconButton>().Select(b => b.iconName.text));
        Assert.Equal(new[] { true, false, false }, UnityEngine.Object.FindObjectsOfType<IconButton>().Select(b => b.selectedGO.activeSelf));
        Assert.Equal(new[] { false, true, true }, UnityEngine.Object.FindObjectsOfType<IconButton>().Select(b => b.lockGO.activeSelf));
        Assert.Equal(("Rank 1", "0", "Selected"), (Text("tagText"), GameHost.Find<Text>("characterCost").text, StateButton));
        Assert.Equal("Bravo_1(Clone)", GameHost.Find<CharacterSelectionPage>("Character Selection Page").characterHolder.GetChild(0).name);

        // Delta with no points shows rank 2 and cost 1000, and no state button, so StateButton's
        // SingleOrDefault returns null.
        Row("Delta");
        Assert.Equal(("Rank 2", "1000", null), (Text("tagText"), GameHost.Find<Text>("characterCost").text, StateButton));
        Assert.Equal("0", Text("currentPointLabel"));

        Set("Ghost_1").characterPoint = 1000; // as loot cards give them
        Row("Ghost");
        Assert.Equal(("Rank 3", "2500", "TryBuy"), (Text("tagText"), GameHost.Find<Text>("characterCost").text, StateButton));
        Assert.Equal("Rank3", GameHost.Find<Image>("tagImage").sprite.name);

        // Clicking a skin previews it: the rank stays Bravo's, the button becomes Select because
        // Bravo_2 is not the selected skin, and the holder's model is swapped.
        Flows.Do("click Bravo_2");
        EngineLoop.Run(0.1f);
        Assert.Equal(("Rank 1", "Select"), (Text("tagText"), StateButton));
        Assert.Equal("Bravo_2(Clone)", GameHost.Find<CharacterSelectionPage>("Character Selection Page").characterHolder.GetChild(0).name);

        // Left while the selected model loads, then opened again: the model is loaded once more.
        Tab("Home");
        Flows.Do("click Characters/Change");
        // The wait ends as soon as the page has switched, while the model may still be loading,
        // and the page is left at once. On return the preview is back to the selected Bravo_1 and
        // the Loading overlay is hidden.
        EngineLoop.RunUntil(() => Pages.currentPage.name == "Character Selection Page", 1f);
        Tab("Home");
        Tab("Characters");
        Assert.Equal("Bravo_1(Clone)", GameHost.Find<CharacterSelectionPage>("Character Selection Page").characterHolder.GetChild(0).name);
        Assert.False(Shown("Character Selection Page/Panel/Loading"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SelectSavesTheChoiceAndARestartShowsItSelected()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        Tab("Characters");
        string selected = null;
        // The handler records the id the manager passes when a selection is made.
        CharacterManager.GetInstance().onCharacterSelect += id => selected = id;
        Flows.Do("click Bravo_2", "click Select");
        Assert.Equal(("Bravo_2", "Selected"), (selected, StateButton));
        // 0.6 seconds lets the server save finish before the restart.
        EngineLoop.Run(0.6f);

        // With fresh false the world is restarted but the account survives, so the login finds the
        // saved choice.
        Flows.ToConnectionScene(fresh: false);
        Flows.Login("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("Bravo_2", CharacterManager.GetInstance().selectedCharacter.characterID);
        Assert.Equal("Bravo_2(Clone)", CharacterMenuViewer.GetInstance().character.name);
        Tab("Characters");
        Assert.Equal("Selected", StateButton);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A quick select of Bravo_2 is saved at once; Bravo_1, chosen before the server
    /// answers, is saved after it, and a restart shows Bravo_1.</summary>
    [Fact]
    public void AChoiceMadeWhileTheLastSaveIsOnItsWayIsSavedToo()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        Tab("Characters");
        CharacterSelectionPage page = GameHost.Find<CharacterSelectionPage>("Character Selection Page");
        Flows.Do("click Bravo_2");
        // QuickSelect starts a save of the previewed Bravo_2. The Bravo_1 selection follows with
        // no frame in between, so it is made while that save is still waiting for the server.
        page.QuickSelect();
        page.SelectCharacter("Bravo_1");
        page.Select();
        EngineLoop.Run(0.6f);

        Flows.ToConnectionScene(fresh: false);
        Flows.Login("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("Bravo_1", CharacterManager.GetInstance().selectedCharacter.characterID);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void BuyingACharacterGoesToTheStoreWithoutCashElseTheServerSellsIt()
    {
        Flows.NewAccountInMainMenu();
        Tab("Characters");
        Set("Ghost_1").characterPoint = 1000;
        Set("Delta_1").characterPoint = 1000;
        Row("Ghost");
        Flows.Do("click TryBuy");
        // Ghost's 2500 exceeds the 1000 cash, so the box shows no cost and its Yes button opens
        // the store on tab 1.
        Assert.Equal("Not enough cash\n Go to store", Text("messageText"));
        Assert.False(Shown("Purchase Box/Panel/Cost"));
        Flows.Do("click Yes");
        EngineLoop.Run(0.2f);
        Assert.Equal("IAP Page", Pages.currentPage.name);
        Assert.Equal(1, GameHost.Find<ChoiceSelector>("Store Tabs").Value);

        Tab("Characters");
        Row("Delta");
        Flows.Do("click TryBuy");
        Assert.Equal(("Buy Delta_1", "1000"), (Text("messageText"), Text("costText")));
        Assert.True(Shown("Cost/Cash"));
        // Invoking the button directly lets no frame pass, so the waiting text can be read before
        // the server's answer.
        GameHost.Find<Button>("Yes").onClick.Invoke(); // the answer comes with the next frame
        Assert.Equal("Buying Delta", Text("messageText"));
        EngineLoop.Run(0.2f);
        Assert.True(Set("Delta_1").unlocked);
        // 1000 cash minus Delta's 1000 cost leaves 0. The set is unlocked but not selected, so it
        // shows Select.
        Assert.Equal(("Select", 0), (StateButton, UserManager.GetInstance().Cash));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GuestsSeeOnlyTheirSelectionAndNoCrates()
    {
        Flows.GuestInMainMenu();
        // Guests get no crates, and at 344 an affordable set offers them no state button at all.
        Assert.False(Shown("Main Page/Panel/Crates"));
        Tab("Characters");
        Assert.Equal("Selected", StateButton);
        Set("Delta_1").characterPoint = 1000;
        Row("Delta");
        Assert.Null(StateButton);
        Assert.Empty(EngineLoop.Errors);
    }
}
