/*
 * Runs the first-run tutorial from a fresh start through the host's input commands, checking
 * states, panel texts, shown controls and the player's position at each step. FirstStart and the
 * Step helper fix the timing: how long to run the engine loop before checking and after acting.
 * The localization tests look up text IDs directly, through a Text component under a chosen UI
 * culture, and through the CSV export. A final test checks that completing the tutorial saves a
 * flag that sends the next start straight to ConnectionScene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OneClickLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = NewUserSceneControl.GameState;
using Rig = ControlRigController.RigElement;
using static Flows;

/// <summary>
/// The first-run tutorial (host/Scenes/Tutorial.cs) from a first start, driven by input as the host
/// reads it, and the localization of its texts (src/Resources/OneClickLocalization.xml).
/// </summary>
public class TutorialTests
{
    static NewUserSceneControl Control => NewUserSceneControl.GetInstance();

    /// <summary>
    /// GameHost.Show writes the visible UI as lines of an object path and its quoted text, which
    /// the tests search with Contains.
    /// </summary>
    static string Screen()
    {
        StringWriter screen = new StringWriter();
        GameHost.Show(screen);
        return screen.ToString();
    }

    /// <summary>The on-screen controls shown now.</summary>
    static Rig[] Controls() => Enum.GetValues<Rig>().Where(e => ControlRigController.GetInstance().getUIElement(e).activeSelf).ToArray();

    /// <summary>
    /// On failure, the message lists every recorded engine error.
    /// </summary>
    static void NoErrors() => Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));

    /// <summary>A first start to the graphics step; a profile chosen; the player spawned and the first step open.</summary>
    static void FirstStart(string profile = "Medium")
    {
        World.Fresh();
        GameHost.Start();
        // Two seconds reach the graphics step, and 1.5 seconds after the click reach the aim step,
        // as the first test checks.
        EngineLoop.Run(2f);
        Do("click " + profile);
        EngineLoop.Run(1.5f);
    }

    [Fact]
    public void AFirstStartOpensTheGraphicsStepAndTheChosenProfileIsSavedBeforeTheTutorialMovesOn()
    {
        World.Fresh();
        GameHost.Start();
        EngineLoop.Run(2f);
        Assert.Equal((State.Selection_Graphics, "TutorialScene"), (Control.currentState, SceneManager.GetActiveScene().name));
        Assert.Contains("Graphic Page/Panel/Title \"Choose your graphics\"", Screen());
        Assert.Contains("Graphic Page/Panel/High/SetGrahicProfile/Label \"High\"", Screen());
        Assert.Empty(Controls());

        Do("click High");
        // The state moves on at once on the click, but the aim step only opens after the engine
        // has run.
        Assert.Equal(State.Tutotial_Start, Control.currentState);
        EngineLoop.Run(1.5f);
        // Choosing High must have saved GraphicProfile 2, Resolution 1, TextureSampler 0 and
        // Quality 2 by the time the aim step opens.
        Assert.Equal((2, 1, 0, 2), (PlayerPrefs.GetInt("GraphicProfile"), PlayerPrefs.GetInt("Resolution"), PlayerPrefs.GetInt("TextureSampler"), PlayerPrefs.GetInt("Quality")));
        Assert.DoesNotContain("Graphic Page", Screen());
        Assert.Equal(State.Tutorial_Aim, Control.currentState);
        Assert.Equal(PlayerController.AbilityType.Locomotive, Control.playerController.currentAbilityType);
        Assert.Equal(Vector3.zero, Control.playerController.myTransform.position);
        NoErrors();
    }

    /// <summary>
    /// Each step shows its panel, then "Got it" (which hides it), shows its control, stays until its
    /// action and then moves on. The fire and jump buttons stay shown once their steps are done.
    /// </summary>
    [Fact]
    public void EachStepShowsItsPanelAndControlAndWaitsForItsAction()
    {
        FirstStart();
        void Step(State state, string text, Rig[] controls, Action act, float settle = 1.5f)
        {
            // Controls are compared in enum order, because Controls filters Enum.GetValues, so the
            // expected arrays must list them in that order.
            EngineLoop.Run(1f);
            Assert.Equal(state, Control.currentState);
            Assert.Contains(state + " Panel/Text \"" + text + "\"", Screen());
            Assert.Contains("Tutorial/GotIt/Label \"Got it\"", Screen());
            Assert.Equal(controls, Controls());
            act();
            EngineLoop.Run(settle);
        }
        Step(State.Tutorial_Aim, "Tap AIM to aim your weapon.", new[] { Rig.AimButton }, () =>
        {
            Do("click GotIt");
            Assert.DoesNotContain("Panel/Text", Screen());
            Assert.DoesNotContain("GotIt", Screen());
            EngineLoop.Run(1f);
            // Dismissing the panel alone does not advance the step; only the aim button does.
            Assert.Equal(State.Tutorial_Aim, Control.currentState);
            Do("button Fire2");
        });
        Step(State.Tutorial_Toggle, "While aiming, tap the screen to switch shoulders.", new[] { Rig.TouchZone }, () => Do("button Mouse2"));
        Step(State.Tutorial_ExitAim, "Tap AIM again to stop aiming.", new[] { Rig.AimButton }, () => Do("button Fire2"));
        Step(State.Tutorial_GotoCover, "Tap COVER next to the wall to take cover.", new[] { Rig.DogeButton }, () => Do("button Roll"));
        Assert.Equal(PlayerController.AbilityType.Cover, Control.playerController.currentAbilityType);
        Step(State.Tutorial_CoverAim, "Tap AIM to aim over the cover.", new[] { Rig.AimButton }, () => Do("button Fire2"));
        Step(State.Tutorial_Fire, "Tap FIRE to shoot.", new[] { Rig.FireZone }, () => Do("button Fire1"));
        Step(State.Tutorial_Reload, "Tap your weapon to reload.", new[] { Rig.FireZone, Rig.SlideComponent }, () => Do("click Tap"), 3f);
        Step(State.Tutorial_SwitchWeapon, "Swipe your weapon to switch to the other one.", new[] { Rig.FireZone, Rig.SlideComponent }, () =>
        {
            // A 50-unit drag is expected not to switch weapons, and a 120-unit drag is.
            Do("drag Selector 50 0");
            Assert.Equal(State.Tutorial_SwitchWeapon, Control.currentState);
            Do("drag Selector 120 0");
        });
        Assert.Equal("Makarych(Clone)", Control.playerController.GetComponent<PlayerInventory>().currentWeaponObject.name);
        Step(State.Tutorial_CoverExitAim, "Tap AIM to get back into cover.", new[] { Rig.FireZone, Rig.AimButton }, () => Do("button Fire2"));
        Step(State.Tutorial_Cover_Vault, "Tap JUMP to vault over the cover.", new[] { Rig.FireZone, Rig.JumpButton }, () => Do("button Jump"), 2.5f);
        // The vault must carry the player past the far Z face of the cover wall's collider.
        Assert.True(Control.playerController.myTransform.position.z > GameObject.Find("Cover Wall").GetComponent<BoxCollider>().bounds.max.z);
        Step(State.Tutorial_FreeLook, "Drag on the screen to look around.", new[] { Rig.TouchZone, Rig.FireZone, Rig.JumpButton }, () =>
        {
            // Mouse X is set for a single frame and then zeroed, so one look input is enough to
            // finish the step.
            Input.SetAxis("Mouse X", 0.5f);
            EngineLoop.Frame();
            Input.SetAxis("Mouse X", 0);
        }, 0.5f);
        Step(State.Tutorial_Move, "Move to the marker.", Enum.GetValues<Rig>(), () => Hold("Vertical", 0.6f), 0.5f);
        // During the move step the only HUD marker points at the ledge.
        Assert.Same(GameObject.Find("Ledge").transform, bl_HudManager.instance.Huds.Single().m_Target);
        Assert.Equal(State.Tutorial_Move, Control.currentState);
        // Walking alone does not finish the move step; the jump press advances it to the climb
        // step.
        Do("button Jump");
        Step(State.Tutorial_Climb, "Tap JUMP at the wall to grab the ledge, then climb up to the end.", Enum.GetValues<Rig>(), () => Do("button Jump"));
        Assert.Equal(State.Tutorial_Climb, Control.currentState);
        // The Jump press inside the Step hangs the player on the ledge at a height of 2.3, checked
        // to two decimals.
        Assert.Equal(2.3f, Control.playerController.myTransform.position.y, 2);
        Hold("Vertical", 0.5f);
        // Climbing to the end sets playerAtEnd, and the step only turns to Tutorial_Done after a
        // further second.
        Assert.True(Control.playerAtEnd);
        EngineLoop.Run(1.1f);
        Assert.Equal(State.Tutorial_Done, Control.currentState);
        Assert.Contains("Tutorial_Done Panel/Text \"Well done! You are ready for battle.\"", Screen());
        Assert.Empty(Controls());
        NoErrors();
    }

    [Fact]
    public void GotItAtTheEndSavesTheTutorialGoesBackOnlineToLoginWhichReachesTheMenuAndTheNextStartGoesThereStraight()
    {
        FirstStart();
        Do("click GotIt");
        Assert.Equal(State.Tutorial_Aim, Control.currentState);
        // Dismissing an earlier step's panel must not save completion.
        Assert.False(PlayerPrefs.HasKey("TutorialComplete"));

        // Jumping straight to the done state skips the steps, and 0.6 seconds is enough for its
        // panel to show.
        Control.SetState(State.Tutorial_Done);
        EngineLoop.Run(0.6f);
        Do("click Got it");
        EngineLoop.Run(1f);
        // Dismissing the done panel saves the flag, leaves offline mode and testing, and loads
        // ConnectionScene.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
        Assert.False(PhotonNetwork.offlineMode);
        Assert.False(RougeGameManager.GetInstance().isTesting);
        Assert.Equal("ConnectionScene", SceneManager.GetActiveScene().name);
        Do("wait 0.5", "click PlayAsGuest");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal((true, "MainMenu"), (PhotonNetwork.connected, SceneManager.GetActiveScene().name));
        NoErrors();

        // Unlike Fresh, this restart must keep the saved flag, since the next start goes to
        // ConnectionScene instead of the tutorial.
        World.Restart();
        GameHost.Start();
        EngineLoop.Run(1.7f);
        Assert.Equal("ConnectionScene", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void ATextIdGivesItsTranslationElseTheOriginalLanguageElseTheOriginalText()
    {
        World.Fresh();
        GameObject go = new GameObject("Label");
        // Id 15 has a French entry. Id 6 has no Japanese entry, so it falls back to English. Id 99
        // has no entry at all, so the given original text and language come back.
        Assert.Equal(("Compris", SystemLanguage.French), Find(15, SystemLanguage.French, go));
        Assert.Equal(("Tap FIRE to shoot.", SystemLanguage.English), Find(6, SystemLanguage.Japanese, go));
        Assert.Equal(("Original", SystemLanguage.German), Find(99, SystemLanguage.French, go));

        // Loading a file that does not exist gives an empty dictionary, after which even id 15
        // falls back to the original.
        OneClickLocalization_Tools.LocalizationDictionary = OneClickLocalization_Tools.LoadDictionaryXML("Missing");
        Assert.Empty(OneClickLocalization_Tools.LocalizationDictionary);
        Assert.Equal(("Original", SystemLanguage.German), Find(15, SystemLanguage.French, go));
    }

    static (string, SystemLanguage) Find(int id, SystemLanguage language, GameObject go)
        => (OneClickLocalization_Tools.FindTextTranslationById(id, language, go, "Original", SystemLanguage.German, out SystemLanguage found), found);

    /// <summary>A text shows its translation in the device's language, laid out in that language's
    /// direction: right to left reversed, top to bottom in columns; Hungarian reads left to right.</summary>
    [Fact]
    public void ATextComponentShowsItsTranslationInTheDeviceLanguageAndItsDirection()
    {
        World.Fresh();
        // The UI culture is set before the host starts, so it acts as the device language.
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        GameHost.Start();
        EngineLoop.Run(2f);
        Assert.Contains("Graphic Page/Panel/Title \"Choisissez vos graphismes\"", Screen());
        Assert.Contains("High/SetGrahicProfile/Label \"Élevé\"", Screen());

        // Korean shows "Got it", which is both the component's own text and the English entry, so
        // either fallback passes.
        foreach ((string language, string shown) in new[] { ("ar-EG", "تمهف"), ("hu-HU", "Értem"), ("ja-JP", "了\n解"), ("ko-KR", "Got it") })
        {
            CultureInfo.CurrentUICulture = new CultureInfo(language);
            GameObject go = new GameObject("Label");
            go.AddComponent<Text>().text = "Got it";
            go.AddComponent<OneClickLocalization_TextLocalization>().textId = 15;
            // One frame lets the localization component apply its translation to the Text.
            EngineLoop.Frame();
            Assert.Equal(shown, go.GetComponent<Text>().text);
        }
    }

    [Fact]
    public void TheDictionarySavesToAUtf8CsvWithAColumnPerLanguage()
    {
        World.Fresh();
        string path = Path.Combine(World.DataPath, "Localization.csv");
        Directory.CreateDirectory(World.DataPath);
        // The text holds both quotes and a comma, so the CSV must quote the cell and double the
        // inner quotes.
        OneClickLocalization_Tools.LocalizationDictionary[99] = new Dictionary<SystemLanguage, string> { { SystemLanguage.English, "Say \"hi\", then go" } };
        OneClickLocalization_Excel.SaveExcelLocalizationDictionary(path);

        byte[] bytes = File.ReadAllBytes(path);
        // The file must start with the UTF-8 preamble.
        Assert.Equal(Encoding.UTF8.GetPreamble(), bytes.Take(3));
        string[] lines = File.ReadAllText(path, Encoding.UTF8).Split('\n');
        Assert.StartsWith("ID,Afrikaans,Arabic,Basque,", lines[0]);
        Assert.EndsWith(",Vietnamese,ChineseSimplified", lines[0]);
        string[] header = lines[0].Split(',');
        // Splitting on commas only works for cells without commas. That is why id 99 is checked by
        // prefix below instead.
        string Cell(int id, SystemLanguage language) => lines.First(l => l.StartsWith(id + ",")).Split(',')[Array.IndexOf(header, language.ToString())];
        // Cells with text are quoted, and a language with no entry is left empty and unquoted.
        Assert.Equal(("\"فهمت\"", "\"Értem\"", "\"Got it\"", ""), (Cell(15, SystemLanguage.Arabic), Cell(15, SystemLanguage.Hungarian), Cell(15, SystemLanguage.English), Cell(15, SystemLanguage.German)));
        Assert.Equal("\"Élevé\"", Cell(19, SystemLanguage.French));
        // English is the eleventh language column after ID, so the row is "99", eleven commas,
        // then the quoted English cell with each quote doubled.
        Assert.StartsWith("99" + new string(',', 11) + "\"Say \"\"hi\"\", then go\",,", lines.First(l => l.StartsWith("99,")));
    }
}
