/*
 * Checks the start-up path and the timed loaders. It covers the splash scene and its choice
 * between tutorial and login by a saved flag, the loading screen with its slider, music and
 * optional Go button, and the LoadNextScene component. Each test plays fixed spans of engine time,
 * so the asserted scenes depend on the delays built into those scenes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void SplashGoesToTheTutorialThenToLoginOnceItIsDone()
    {
        World.Fresh();
        GameHost.Start();
        // At 1.3 s the splash is still showing; by 1.7 s it has moved on to the tutorial, since no
        // completion flag is saved.
        EngineLoop.Run(1.3f);
        Assert.Equal("GameLoad", Scene);
        EngineLoop.Run(0.4f);
        Assert.Equal("TutorialScene", Scene);

        // With the flag set and kept over a restart, the splash goes to the login scene instead.
        PlayerPrefs.SetInt("TutorialComplete", 1);
        World.Restart();
        GameHost.Start();
        EngineLoop.Run(1.7f);
        Assert.Equal("ConnectionScene", Scene);

        World.Restart();
        GameHost.Start();
        // ClearKey removes the flag again, so the next start goes back to the tutorial.
        Object.FindObjectOfType<GameLoadSceneControl>().ClearKey();
        World.Restart();
        GameHost.Start();
        EngineLoop.Run(1.7f);
        Assert.Equal("TutorialScene", Scene);
    }

    [Fact]
    public void LoadingScreenActivatesTheSceneOrWaitsForGo()
    {
        World.Fresh();
        GameHost.Start();
        RougeGameManager.GetInstance().LoadLevel_Async(RougeGameManager.GameScenes.ConnectionScene);
        EngineLoop.Frame();
        Assert.Equal("SceneLoader", Scene);
        Slider slider = Object.FindObjectOfType<Slider>();
        EngineLoop.Frame();
        EngineLoop.Frame();
        // Two frames into the async load, the bar has moved but not finished. The loading theme
        // plays only until the target scene is active.
        Assert.InRange(slider.value, 0.01f, 0.9f);
        Assert.Equal("Loading Theme", SoundManager.GetInstance().audioSource.clip.name);
        Assert.True(SoundManager.GetInstance().audioSource.isPlaying);
        EngineLoop.Run(0.5f);
        Assert.Equal("ConnectionScene", Scene);
        Assert.False(SoundManager.GetInstance().audioSource.isPlaying);

        // The true argument makes the loader stop at a full bar and wait for Go instead of
        // switching scenes by itself.
        RougeGameManager.GetInstance().LoadLevel((int)RougeGameManager.GameScenes.MainMenu, true);
        EngineLoop.Run(0.5f);
        Assert.Equal("SceneLoader", Scene);
        Assert.Equal(1f, Object.FindObjectOfType<Slider>().value);
        Assert.True(GameHost.Execute("click Go", TextWriter.Null));
        EngineLoop.Frame();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LoadNextSceneShowsItsMessageAtHalfTheWaitAndLoadsAtTheEnd()
    {
        World.Fresh();
        GameHost.Boot();
        GameObject go = new GameObject("loader");
        // The object is inactive while its fields are set, so Unity runs the component's Awake,
        // OnEnable and Start only once they are filled in.
        go.SetActive(false);
        LoadNextScene loader = go.AddComponent<LoadNextScene>();
        loader.textMessage = new GameObject("text").AddComponent<TMPro.TextMeshProUGUI>();
        loader.message = "Next";
        loader.WAItTime = 2f;
        loader.loadNexLevel = true;
        loader.nextlevelIndex = (int)RougeGameManager.GameScenes.ConnectionScene;
        go.SetActive(true);
        // With a 2 s wait, the message appears at the halfway point, between 0.9 s and 1.1 s, and
        // the scene loads between 1.9 s and 2.1 s.
        EngineLoop.Run(0.9f);
        Assert.Equal("", loader.textMessage.text);
        EngineLoop.Run(0.2f);
        Assert.Equal("Next", loader.textMessage.text);
        EngineLoop.Run(0.8f);
        Assert.NotEqual("ConnectionScene", Scene);
        EngineLoop.Run(0.2f);
        Assert.Equal("ConnectionScene", Scene);
    }
}
