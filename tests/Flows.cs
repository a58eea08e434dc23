using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The user's ways in: starting the program past the tutorial, and logging in from the connection
/// screen with the host's typed input.
/// </summary>
public static class Flows
{
    public static string Scene => SceneManager.GetActiveScene().name;

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) GameHost.Execute(line, TextWriter.Null);
    }

    public static string Text(string name) => GameHost.Find<TMP_Text>(name)?.text;
    public static bool Shown(string name) => GameHost.Find<Transform>(name) != null;

    /// <summary>A footer tab of the main menu, and the page's fade.</summary>
    public static void Tab(string tab)
    {
        Do("click " + tab + "/Change");
        EngineLoop.Run(0.2f);
    }

    public static void Hold(string axis, float seconds, float value = 1)
    {
        Input.SetAxis(axis, value);
        EngineLoop.Run(seconds);
        Input.SetAxis(axis, 0);
    }

    /// <summary>The test match, as `load DesertMap` plays it: the player lands where it spawns and then
    /// stands still.</summary>
    public static NetworkPlayer StartMatch()
    {
        World.Fresh();
        GameHost.Start();
        Do("load DesertMap");
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>()?.locomotiveAbility?.movementState == LocomotiveAbility.MovementState.Stationary, 3f);
        return Object.FindObjectOfType<NetworkPlayer>();
    }

    /// <summary>A start with the tutorial done: the splash leads to the connection screen.</summary>
    public static void ToConnectionScene(bool fresh = true)
    {
        if (fresh) World.Fresh(); else World.Restart();
        PlayerPrefs.SetInt("TutorialComplete", 1);
        GameHost.Start();
        EngineLoop.RunUntil(() => Scene == "ConnectionScene", 3f);
        EngineLoop.Frame();
    }

    /// <summary>Plays frames until the scene is reached, collecting the connection messages as each
    /// frame ends (a probe reads the message box after the game's updates).</summary>
    public static List<string> RunUntilScene(string scene, float maxSeconds = 5f)
    {
        GameObject go = new GameObject("probe");
        Object.DontDestroyOnLoad(go);
        MessageProbe probe = go.AddComponent<MessageProbe>();
        EngineLoop.RunUntil(() => Scene == scene, maxSeconds);
        EngineLoop.Frame();
        Object.Destroy(go);
        return probe.messages;
    }

    public class MessageProbe : MonoBehaviour
    {
        public List<string> messages = new List<string>();

        void LateUpdate()
        {
            TextMeshProUGUI box = GameHost.Find<TextMeshProUGUI>("messageText");
            if (box != null && box.text != "" && (messages.Count == 0 || messages[messages.Count - 1] != box.text)) messages.Add(box.text);
        }
    }

    public static void Register(string user, string password)
    {
        Do("click Connect", "click ShowPanel", "type registerUsernameField " + user, "type registerPasswordField " + password, "click RegisterNewUser");
    }

    public static void Login(string user, string password)
    {
        Do("click Connect", "type loginUsernameField " + user, "type loginPasswordField " + password, "click ConnectWithUsername");
    }

    /// <summary>A new account, registered and connected: the main menu.</summary>
    public static void NewAccountInMainMenu(string user = "tester", string password = "secret1")
    {
        ToConnectionScene();
        Register(user, password);
        RunUntilScene("MainMenu");
    }

    public static void GuestInMainMenu()
    {
        ToConnectionScene();
        Do("click PlayAsGuest");
        RunUntilScene("MainMenu");
    }
}
