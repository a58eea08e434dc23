/*
 * Builds the splash screen and one GameManagers object that carries every long-lived manager as a
 * component. On the splash, GameLoadSceneControl and LoadNextScene show a loading message.
 * RougeGameManager shares GameManagers with the other managers, so they all outlive the splash
 * together. Each manager's settings are written in its Add callback, and some refer to each other:
 * RougeGameManager holds the GameSettingsManager added on the same object, and AudioManager loads
 * the audio prefabs by path. The menu and match managers come last, through two partial methods.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The splash: GameLoadSceneControl, a loading message, and the managers that live for the whole
    /// game on one object beside RougeGameManager, which keeps it on load.
    /// </summary>
    static void GameLoad()
    {
        GameObject splash = Build.UI("Splash", null);
        // Waits 1.5 seconds, half a second longer than the 1 second that LoadNextScene is given
        // below.
        Build.Add<GameLoadSceneControl>(splash, c => c.waitTime = 1.5f);
        Build.Add<LoadNextScene>(splash, l =>
        {
            l.textMessage = Build.Tmp(splash.transform, "Message");
            l.message = "Loading...";
            l.WAItTime = 1f;
        });

        GameObject managers = Build.Obj("GameManagers");
        Build.Add<RougeGameManager>(managers, m =>
        {
            m.fromMenu = false;
            m.isTesting = false;
            m.loadPlayFab = true;
            // The settings manager is added inside this callback, so it lands on GameManagers and
            // RougeGameManager keeps the reference.
            m.gameSettings = Build.Add<GameSettingsManager>(managers, s =>
            {
                // Both match modes start enabled; Enabled is set as the number 1.
                s.gameModeSettings.freeForAllMatchSettings = new BaseModeSettings { Enabled = 1 };
                s.gameModeSettings.teamDeathMatchSettings = new BaseModeSettings { Enabled = 1 };
            });
        });
        Build.Add<NetworkConnector>(managers);
        Build.Add<UserManager>(managers, u =>
        {
            // The three graphics profiles: the second and third share resolution index 1 and
            // texture quality 0 and differ only in gameQuality (1 against 2).
            u.allProfile = Build.List(
                new GraphicProfile { resolutionIndex = 0, TextureQuality = 1, gameQuality = 0 },
                new GraphicProfile { resolutionIndex = 1, TextureQuality = 0, gameQuality = 1 },
                new GraphicProfile { resolutionIndex = 1, TextureQuality = 0, gameQuality = 2 });
        });
        Build.Add<WeaponManager>(managers);
        Build.Add<CharacterManager>(managers, c =>
        {
            // The default selection names the Bravo set and its Bravo_1 id, both of which the
            // first set below lists.
            c.selectedCharacter = new CharacterIndexer { baseSetName = "Bravo", characterID = "Bravo_1" };
            c.allCharacters = Build.List(
                Characters.Set("Bravo", CharacterSet.CharacterTag.Rank1, 0, "Bravo_1", "Bravo_2"),
                Characters.Set("Delta", CharacterSet.CharacterTag.Rank2, 1000, "Delta_1", "Delta_2"),
                Characters.Set("Ghost", CharacterSet.CharacterTag.Rank3, 2500, "Ghost_1"));
        });
        Build.Add<SocialManager>(managers);
        Build.Add<PrivaRex.PhotonNetworkManager>(managers);
        Build.Add<SoundManager>(managers, s =>
        {
            // SoundManager's source is on GameManagers itself; ButtonAudio is a child object with
            // a separate AudioSource that is not assigned to any SoundManager field here.
            s.audioSource = Build.Add<AudioSource>(managers);
            Build.Add<AudioSource>(Build.Obj("ButtonAudio", managers.transform));
            s.BgMusic = new[] { Build.Clip("Menu Theme") };
            s.loadMusic = new[] { Build.Clip("Loading Theme") };
            // gameMusic holds two clips, while each of the other music arrays holds one.
            s.gameMusic = new[] { Build.Clip("Battle Theme 1"), Build.Clip("Battle Theme 2") };
            s.IntenseGameMusic = new[] { Build.Clip("Intense Theme") };
        });
        Build.Add<UISoundFx>(managers, u =>
        {
            // Each UISoundFx list holds one Default entry with its own clip.
            u.allButtonSound = Build.List(new UISoundFx.ButtonSound { soundType = UISoundFx.ButtonSoundType.Default, audioClip = Build.Clip("Click") });
            u.allTabButtonSound = Build.List(new UISoundFx.TabButtonSound { soundType = UISoundFx.TabButtonSoundType.Default, audioClip = Build.Clip("Tab") });
            u.allActivitySound = Build.List(new UISoundFx.ActivitySound { soundType = UISoundFx.ActivitySoundType.Default, audioClip = Build.Clip("Activity") });
        });
        Build.Add<AudioManager>(managers, a =>
        {
            // These three paths resolve through Resources to the audio objects Prefabs.Register
            // registers under the same keys.
            a.audioSourcePrefab = Prefabs.Load("Audio/PlayerAudioSource");
            a.gameAudioSourcePrefab = Prefabs.Load("Audio/GameAudioSource");
            a.gunAudioSourcePrefab = Prefabs.Load("Audio/GunAudioSource");
        });
        Build.Add<IAPManager>(managers);
        MenuManagers(managers);
        MatchManagers(managers);
    }

    /// <summary>The managers the menus reach across scenes (MainMenu.cs).</summary>
    static partial void MenuManagers(GameObject managers);

    /// <summary>The managers the matches reach across scenes (Maps.cs).</summary>
    static partial void MatchManagers(GameObject managers);
}
