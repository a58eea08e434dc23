using System.Collections.Generic;
using OneClickLocalization;
using RogueAgents.Tutorial;
using SensorToolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The first-run tutorial: a short course (a low cover wall ahead of the spawn point, then a
    /// wall with a ledge on its top edge and the end on top), the game camera, the match HUD with
    /// its controls hidden until a step shows them, the match's managers (MatchInitializer does not
    /// spawn: the tutorial spawns a copy of its playerGO itself), the page manager with the language, graphics, gameplay and done pages, and
    /// NewUserSceneControl with a panel per step, the "Got it" button, the HUD marker on the ledge
    /// and the trigger sensor at the end. Texts are localized by id (OneClickLocalization.xml).
    /// </summary>
    static void TutorialScene()
    {
        Transform level = Build.Obj("Level").transform;
        Block(level, "Ground", Prefabs.GroundLayer, new Vector3(0, -0.5f, 10), new Vector3(30, 1, 40), "Sand");
        Block(level, "Cover Wall", Prefabs.WallLayer, new Vector3(0, 0.55f, 1.75f), new Vector3(4, 1.1f, 0.5f), "Concrete");
        Block(level, "Climb Wall", Prefabs.WallLayer, new Vector3(0, 1.15f, 11), new Vector3(6, 2.3f, 6), "Concrete");
        LedgeObject ledge = Ledge(level, "Ledge", new Vector3(0, 2.3f, 8), 0, 2, l => l.isTopLedge = true);
        ledge.FindLedge();
        ledge.FindConers();
        Transform spawn = Build.Obj("Spawn Point", null, Vector3.zero).transform;

        MapCamera(spawn);
        GameObject hud = MapHud();
        hud.GetComponentInChildren<ControlRigController>().disableOnStart = true;
        MapHudManagers();
        MapEffects();

        Transform canvas = Build.UI("Tutorial Canvas", null).transform;
        TutorialPageManager pages = Build.Add<TutorialPageManager>(canvas.gameObject);
        pages.pageHolder = Build.UI("Pages", canvas).transform;
        pages.screenFadeComponent = Build.Add<ScreenFadeComponent>(Build.UI("Screen Fade", canvas).gameObject, f => f.animator = Build.Add<Animator>(f.gameObject));
        MapMatch(Build.List(spawn), hud, pages);
        MatchInitializer initializer = GameObject.Find("Match Initializer").GetComponent<MatchInitializer>();
        initializer.doSpawn = false;
        initializer.playerGO = Prefabs.Load(Prefabs.PlayerPath);

        LanguagePage language = Page<LanguagePage>(pages.pageHolder, TutorialPageManager.LanguageSelection, out Transform panel);
        Localized(panel, "Title", 20, "Choose your language");
        language.dropdown = Build.Add<TMP_Dropdown>(Build.UI("dropdown", panel).gameObject);
        Localized(Build.Button(panel, "SetLanguage", language.SetLanguage).transform, "Label", 21, "Continue");
        GraphicPage graphics = Page<GraphicPage>(pages.pageHolder, TutorialPageManager.GraphicSelection, out panel);
        Localized(panel, "Title", 16, "Choose your graphics");
        string[] profiles = { "Low", "Medium", "High" };
        for (int i = 0; i < profiles.Length; i++)
        {
            int profile = i;
            Transform holder = Build.UI(profiles[i], panel).transform;
            Localized(Build.Button(holder, "SetGrahicProfile", () => graphics.SetGrahicProfile(profile)).transform, "Label", 17 + i, profiles[i]);
        }
        Page<GameplayPage>(pages.pageHolder, TutorialPageManager.GameplayPage, out _);
        Page<DonePage>(pages.pageHolder, TutorialPageManager.DonePage, out _);

        TutorialSteps(canvas, ledge.transform);
    }

    /// <summary>
    /// NewUserSceneControl: a panel with its text for each step from aim to done, the "Got it"
    /// button (GotIt), the HUD marker and the end: a trigger sensor (with a kinematic body, so that
    /// the player's trigger is detected) on the climb wall's top, behind where the climb lands.
    /// </summary>
    static void TutorialSteps(Transform canvas, Transform marker)
    {
        GameObject go = Build.UI("Tutorial", canvas);
        NewUserSceneControl control = Build.Add<NewUserSceneControl>(go);
        control.spawnPosition = GameObject.Find("Spawn Point").transform;
        var steps = new (NewUserSceneControl.GameState state, string text)[]
        {
            (NewUserSceneControl.GameState.Tutorial_Aim, "Tap AIM to aim your weapon."),
            (NewUserSceneControl.GameState.Tutorial_Toggle, "While aiming, tap the screen to switch shoulders."),
            (NewUserSceneControl.GameState.Tutorial_ExitAim, "Tap AIM again to stop aiming."),
            (NewUserSceneControl.GameState.Tutorial_GotoCover, "Tap COVER next to the wall to take cover."),
            (NewUserSceneControl.GameState.Tutorial_CoverAim, "Tap AIM to aim over the cover."),
            (NewUserSceneControl.GameState.Tutorial_Fire, "Tap FIRE to shoot."),
            (NewUserSceneControl.GameState.Tutorial_Reload, "Tap your weapon to reload."),
            (NewUserSceneControl.GameState.Tutorial_SwitchWeapon, "Swipe your weapon to switch to the other one."),
            (NewUserSceneControl.GameState.Tutorial_CoverExitAim, "Tap AIM to get back into cover."),
            (NewUserSceneControl.GameState.Tutorial_Cover_Vault, "Tap JUMP to vault over the cover."),
            (NewUserSceneControl.GameState.Tutorial_FreeLook, "Drag on the screen to look around."),
            (NewUserSceneControl.GameState.Tutorial_Move, "Move to the marker."),
            (NewUserSceneControl.GameState.Tutorial_Climb, "Tap JUMP at the wall to grab the ledge, then climb up to the end."),
            (NewUserSceneControl.GameState.Tutorial_Done, "Well done! You are ready for battle."),
        };
        for (int i = 0; i < steps.Length; i++)
        {
            GameObject panel = Build.UI(steps[i].state + " Panel", go.transform, false);
            Localized(panel.transform, "Text", 1 + i, steps[i].text);
            control.allPanels.Add(new NewUserSceneControl.ScenePanel { gameState = steps[i].state, panel = panel, motion = Build.Add<EMOpenCloseMotion>(panel) });
        }
        control.gotItGO = Build.Button(go.transform, "GotIt", control.GotIt, false).gameObject;
        Localized(control.gotItGO.transform, "Label", 15, "Got it");

        control.bl_HudInfo = new bl_HudInfo { m_Target = marker, m_Icon = new Texture2D { name = "Marker" }, m_Color = Color.yellow };
        GameObject end = Build.Obj("End", null, new Vector3(0, 3.3f, 12));
        Build.Add<BoxCollider>(end, c => { c.isTrigger = true; c.size = new Vector3(6, 2, 4); });
        Build.Add<Rigidbody>(end, r => r.isKinematic = true);
        control.triggerSensor = Build.Add<TriggerSensor>(end, s => s.OnDetected.AddListener(control.TriggerSensorUpdate));
    }

    /// <summary>A text that OneClickLocalization_TextLocalization shows in the device's language.</summary>
    static Text Localized(Transform parent, string name, int textId, string text)
    {
        Text label = Build.Text(parent, name, text);
        Build.Add<OneClickLocalization_TextLocalization>(label.gameObject, l => l.textId = textId);
        return label;
    }
}
