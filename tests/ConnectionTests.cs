/*
 * Walks the connection scene through registering, logging in, guest play, a lost connection, a
 * refused game version and logging out. Each test then checks the scene reached, the user fields
 * and the text of infoMessage. Flows sets up each starting point and presses buttons by name.
 * RunUntilScene runs the loop until the named scene loads and returns the status messages shown on
 * the way. Deleting the PlayerPrefsUser key removes the saved login that Connect otherwise uses.
 */
using System.Linq;
using PlayFab.Internal;
using TMPro;
using UnityEngine;
using Xunit;
using static Flows;

public class ConnectionTests
{
    /// <summary>
    /// Null when no infoMessage text object is found.
    /// </summary>
    static string Info => GameHost.Find<TextMeshProUGUI>("infoMessage")?.text;

    [Fact]
    public void RegisterCreatesTheAccountAndConnectsThroughTheStateMessages()
    {
        Flows.ToConnectionScene();
        Flows.Register("alice", "secret1");
        var messages = Flows.RunUntilScene("MainMenu");
        // The status messages must appear in exactly this order, ending in Connected.
        Assert.Equal(new[] { "Initializing...", "Getting data...", "Connecting to Lobby...", "Loading User Profile", "Connected" }, messages);
        Assert.Equal("alice", UserManager.GetInstance().username);
        // A new account starts with 1000 cash and is not a guest.
        Assert.Equal(1000, UserManager.GetInstance().Cash);
        Assert.False(RougeGameManager.isGuest);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LoginChecksLengthsThenTheServerAnswers()
    {
        Flows.NewAccountInMainMenu("alice", "secret1");
        RougeGameManager.GetInstance().Logout();
        Flows.RunUntilScene("ConnectionScene");
        PlayerPrefs.DeleteKey("PlayerPrefsUser");

        // With both fields too short, bob and 12345 give the combined message. Once the username
        // is long enough, only the password message is left.
        Flows.Login("bob", "12345");
        Assert.Equal("Username and password : is too short", Info);
        Flows.Do("type loginUsernameField alice", "click ConnectWithUsername");
        Assert.Equal("password : is too short", Info);
        Flows.Do("type loginPasswordField wrong12", "click ConnectWithUsername");
        // The wrong-password answer comes back from the server, so time is run before the message
        // is read.
        EngineLoop.Run(0.3f);
        Assert.Equal("Invalid username or password", Info);
        Assert.Equal("ConnectionScene", Flows.Scene);

        Flows.Do("type loginPasswordField secret1", "click ConnectWithUsername");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("alice", UserManager.GetInstance().username);
    }

    [Fact]
    public void RegisterChecksLengthsAndRefusesATakenName()
    {
        Flows.NewAccountInMainMenu("alice", "secret1");
        Flows.ToConnectionScene(fresh: false);
        PlayerPrefs.DeleteKey("PlayerPrefsUser");
        Flows.Register("al", "secret1");
        // With only the username too short, only its message is shown. A taken name is refused by
        // the server, and the player stays on the connection scene.
        Assert.Equal("Username : is too short", Info);
        Flows.Do("type registerUsernameField alice", "click RegisterNewUser");
        EngineLoop.Run(0.3f);
        Assert.Equal("Username not available", Info);
        Assert.Equal("ConnectionScene", Flows.Scene);
    }

    [Fact]
    public void ConnectLogsInWithTheSavedLoginAfterARestart()
    {
        Flows.NewAccountInMainMenu("alice", "secret1");
        Assert.True(PlayerPrefs.HasKey("PlayerPrefsUser"));
        Flows.ToConnectionScene(fresh: false);
        Flows.Do("click Connect");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("alice", UserManager.GetInstance().username);
    }

    [Fact]
    public void GuestPlayGetsAGuestNameAndConnects()
    {
        Flows.GuestInMainMenu();
        Assert.Equal("MainMenu", Flows.Scene);
        Assert.True(RougeGameManager.isGuest);
        Assert.True(UserManager.isGuestAccount);
        // A guest name is player_ followed by exactly four digits.
        Assert.Matches("^player_[0-9]{4}$", UserManager.GetInstance().username);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LostConnectionShowsRetryAndRetryRepeatsTheAttempt()
    {
        Flows.NewAccountInMainMenu("alice", "secret1");
        Flows.ToConnectionScene(fresh: false);
        // While ConnectionLost is set, the login attempt fails and shows RetryPanel. Clearing it
        // lets Retry complete the login.
        PlayFabLocalServer.ConnectionLost = true;
        Flows.Login("alice", "secret1");
        EngineLoop.Run(0.3f);
        Assert.True(Shown("RetryPanel"));
        PlayFabLocalServer.ConnectionLost = false;
        Flows.Do("click RetryConnection");
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("alice", UserManager.GetInstance().username);
    }

    [Fact]
    public void AVersionNotAcceptedOpensTheInvalidVersionPanel()
    {
        Flows.ToConnectionScene();
        // With this version string, guest play opens InvalidPanel and never leaves the connection
        // scene.
        RougeGameManager.GetInstance().GameVersion = "Alpha_V0";
        Flows.Do("click PlayAsGuest");
        EngineLoop.Run(0.5f);
        Assert.True(Shown("InvalidPanel"));
        Assert.Equal("ConnectionScene", Flows.Scene);
    }

    /// <summary>What the menu shows locked: the character sets, the primary and the secondary weapons.</summary>
    static string[] LockedInMenu()
    {
        // Locked joins, with commas, the names of the icon buttons whose lock object is active. It
        // is read after each panel has had 0.3 seconds to open.
        string Locked() => string.Join(",", Object.FindObjectsOfType<IconButton>().Where(b => b.lockGO.activeSelf).Select(b => b.iconName.text));
        Flows.Do("click Characters/Change", "wait 0.3");
        string characters = Locked();
        Flows.Do("click Weapons/Change", "wait 0.3");
        string primary = Locked();
        Flows.Do("click Secondary/OpenPanel", "wait 0.3");
        return new[] { characters, primary, Locked() };
    }

    [Fact]
    public void LogoutClearsTheManagersAndTheNextLoginShowsWhatTheAccountOwnsAsAfterARestart()
    {
        Flows.NewAccountInMainMenu("alice", "secret1");
        Flows.Do("click Settings/Change", "wait 0.3", "click Logout", "click Yes");
        Flows.RunUntilScene("ConnectionScene");
        // Logging out zeroes cash and gold and shows the default panel.
        Assert.Equal((0, 0), (UserManager.GetInstance().Cash, UserManager.GetInstance().Gold));
        Assert.True(Shown("defaultPanel"));
        Flows.Do("click Connect");
        Flows.RunUntilScene("MainMenu");
        string[] afterLogout = LockedInMenu();

        Flows.ToConnectionScene(fresh: false);
        Flows.Do("click Connect");
        Flows.RunUntilScene("MainMenu");
        // The locks seen after logout and login must equal those seen after reloading the
        // connection scene, which stands for a restart.
        Assert.Equal(LockedInMenu(), afterLogout);
        Assert.Empty(EngineLoop.Errors);
    }
}
