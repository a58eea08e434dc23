/*
 * Drives the game through its settings, player-details and social screens, and checks what they
 * show and what they write to the PlayFab backend. Most tests start from TesterWithFriends. It
 * uses Player and Stats to register five other accounts with their XP, then registers tester, sets
 * friend links on the server and logs in again so the login reads them. Each test then clicks
 * through Flows and reads labels, and reads list rows through Rows. Most tests end by checking
 * that the engine loop logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Flows;

public class SettingsSocialTests
{
    /// <summary>The texts of the shown rows of a list, each row's labels joined.</summary>
    static string[] Rows(string list) => GameHost.Find<Transform>(list + "/Content").Cast<Transform>()
        .Where(r => r.gameObject.activeSelf)
        .Select(r => string.Join(" ", r.GetComponentsInChildren<TMP_Text>().Select(t => t.text))).ToArray();

    /// <summary>Sets the statistics of the player logged in to the PlayFab stand-in.</summary>
    static void Stats(params (string name, int value)[] stats)
    {
        // The stats go to whichever account is logged in at the time, so a player must be
        // registered before this runs for them.
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = stats.Select(s => new StatisticUpdate { StatisticName = s.name, Value = s.value }).ToList()
        }, null, null);
        // The reply is handled on a frame; without it, the next call could run before the stats
        // are stored.
        EngineLoop.Frame();
    }

    /// <summary>Another player, registered from a game of their own, with their XP.</summary>
    static string Player(string name, int xp)
    {
        string id = null;
        // Registering leaves the new account logged in, which is why the Stats call right after
        // applies to it. id stays null if registration fails.
        PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest { Username = name, Password = "secret1", DisplayName = name, RequireBothUsernameAndEmail = false }, r => id = r.PlayFabId, null);
        EngineLoop.Frame();
        // Every other player gets 9 kills and 0 deaths; the friend test reads these back as
        // alice's kills and a KD of 0.
        Stats(("XP", xp), ("KILLS", 9), ("DEATH", 0));
        return id;
    }

    /// <summary>
    /// tester with stats, two friends (bob and alice), a request from carol, one sent to dave and a
    /// stranger, erin; logged in again after a restart, so the login loads it all. Photon finds bob
    /// online.
    /// </summary>
    static void TesterWithFriends()
    {
        // The five players are registered before tester, so tester is the account logged in when
        // its own stats are set.
        Flows.ToConnectionScene();
        var ids = new Dictionary<string, string>
        {
            ["alice"] = Player("alice", 500), ["bob"] = Player("bob", 3000), ["carol"] = Player("carol", 200),
            ["dave"] = Player("dave", 100), ["erin"] = Player("erin", 50),
        };
        Flows.Register("tester", "secret1");
        Flows.RunUntilScene("MainMenu");
        Stats(("XP", 2500), ("KILLS", 7), ("DEATH", 3), ("GAMES", 4), ("HEADSHOTS", 2), ("ASSIST", 5));
        string me = NetworkConnector.AccountInfo.PlayFabId;
        // The tags are set straight on the server. The request rows confirm that "Requested" shows
        // carol as having asked tester and "Pending" shows dave as asked by tester.
        PlayFabLocalServer.SetFriendTags(me, ids["alice"], "Friend");
        PlayFabLocalServer.SetFriendTags(me, ids["bob"], "Friend");
        PlayFabLocalServer.SetFriendTags(me, ids["carol"], "Requested");
        PlayFabLocalServer.SetFriendTags(me, ids["dave"], "Pending");

        // Restarting without a fresh world keeps the server data. The next connect therefore loads
        // the friends and tags just set. bob is marked online before connecting so the friend list
        // reads him as online.
        Flows.ToConnectionScene(fresh: false);
        PhotonNetwork.SetFriendOnline(ids["bob"], "");
        Flows.Do("click Connect");
        Flows.RunUntilScene("MainMenu");
    }

    [Fact]
    public void SettingsShowsTheAccountAndLogoutAsksThenReturnsToLogin()
    {
        Flows.NewAccountInMainMenu("tester", "secret1");
        Tab("Settings");
        // The settings panel shows the account's PlayFab id and its username.
        Assert.Equal((NetworkConnector.AccountInfo.PlayFabId, "tester"), (Text("playfabAccountText"), Text("usernameText")));
        Assert.False(Shown("Guest Account"));

        Flows.Do("click Logout");
        Assert.Equal("Are you sure you want to logout?", Text("messageText"));
        // No closes the box and stays in the main menu. Only Yes logs out, which may take up to a
        // second to reach the login scene.
        Flows.Do("click No", "wait 0.2");
        Assert.Equal("MainMenu", Flows.Scene);
        Flows.Do("click Logout", "click Yes");
        EngineLoop.RunUntil(() => Flows.Scene == "ConnectionScene", 1f);
        Assert.Equal("ConnectionScene", Flows.Scene);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AGuestGetsTheGuestPanelAndNoPlayerDetails()
    {
        Flows.GuestInMainMenu();
        Flows.Do("click OpenUserDisplay");
        // A guest is stopped at the button with a message, and the details panel stays hidden.
        Assert.Equal("Cannot see User details on a guest account", Text("messageText"));
        Assert.False(Shown("User Display"));
        Flows.Do("click Okay");
        Tab("Settings");
        Assert.True(Shown("Guest Account") && !Shown("PlayFab Account"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ClearingPlayerPrefsRunsTheTutorialOnTheNextStart()
    {
        Flows.NewAccountInMainMenu();
        Tab("Settings");
        Flows.Do("click clearPlayerPrefs");
        // Neither the tutorial flag nor the user key may remain; without the first, the next start
        // goes to the tutorial.
        Assert.False(PlayerPrefs.HasKey("TutorialComplete") || PlayerPrefs.HasKey("PlayerPrefsUser"));

        World.Restart();
        GameHost.Start();
        EngineLoop.RunUntil(() => Flows.Scene == "TutorialScene", 3f);
        Assert.Equal("TutorialScene", Flows.Scene);
    }

    [Fact]
    public void AGraphicProfileIsSavedAppliedAndKeptOverARestart()
    {
        World.Fresh();
        GameHost.Start();
        EngineLoop.RunUntil(() => Flows.Scene == "TutorialScene", 3f);
        // Profile 0 writes these four prefs and, by the next frame, applies a 1280x720 screen,
        // texture limit 1, quality level 0, 30 fps and a vSync count of 2.
        UserManager.GetInstance().SetGraphicProfile(0);
        EngineLoop.Frame();
        Assert.Equal((0, 0, 1, 0), (PlayerPrefs.GetInt("GraphicProfile", -1), PlayerPrefs.GetInt("Resolution", -1), PlayerPrefs.GetInt("TextureSampler"), PlayerPrefs.GetInt("Quality", -1)));
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal((1, 0, 30, 2), (QualitySettings.masterTextureLimit, QualitySettings.GetQualityLevel(), Application.targetFrameRate, QualitySettings.vSyncCount));

        UserManager.GetInstance().SetGraphicProfile(2);
        EngineLoop.Frame();
        World.Restart();
        // The prefs that profile 2 wrote survive the restart; a default of -1 would reveal a
        // missing key.
        Assert.Equal((2, 1, 0, 2), (PlayerPrefs.GetInt("GraphicProfile"), PlayerPrefs.GetInt("Resolution"), PlayerPrefs.GetInt("TextureSampler", -1), PlayerPrefs.GetInt("Quality")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PlayerDetailsShowTheStatsAndRatios()
    {
        TesterWithFriends();
        Flows.Do("click OpenUserDisplay");
        Assert.Equal(("tester", NetworkConnector.AccountInfo.PlayFabId, "2"), (Text("username_Text"), Text("playfabID_Text"), Text("userLevel_Text")));
        Assert.Equal(0.75f, GameHost.Find<Image>("xp_slider").fillAmount, 3);
        Assert.Equal(new[] { "7", "3", "4", "2", "5" }, new[] { "kills_Text", "deaths_Text", "games_Text", "headShots_Text", "assits_Text" }.Select(Text));
        // Ratios to two places from tester's stats: KD is 7 kills over 3 deaths = 2.33, AM is 5
        // assists over 3 deaths = 1.67, and KM is 7 kills over 4 games = 1.75.
        Assert.Equal(new[] { "2.33", "1.67", "1.75" }, new[] { "KD_Text", "AM_Text", "KM_Text" }.Select(Text));
        Assert.False(Shown("User Panel"));
        // The same button toggles: a second click closes the details and brings back the user
        // panel.
        Flows.Do("click OpenUserDisplay");
        Assert.True(Shown("User Panel") && !Shown("User Display"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheLeaderboardShowsThePlayersAroundTheLocalOne()
    {
        TesterWithFriends();
        Flows.Do("click OpenUserDisplay");
        // All six accounts, ranked by XP from high to low; each row joins rank, name and XP.
        Assert.Equal(new[] { "1 bob 3000", "2 tester 2500", "3 alice 500", "4 carol 200", "5 dave 100", "6 erin 50" }, Rows("Leaderboard"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheFriendListShowsFriendsByXpWithOnlineStatusAndTheRequests()
    {
        TesterWithFriends();
        Tab("Social");
        // Friends are ordered by XP, so bob's 3000 comes before alice's 500. Only bob, who was
        // marked online, counts in onlineText.
        Assert.Equal(new[] { "bob (Online)", "alice (Offline)" }, Rows("Friend List"));
        Assert.Equal("1", Text("onlineText"));
        Assert.Equal(new[] { "carol requested", "dave request pending..." }, Rows("Request List"));
        // The first friend is selected on opening, so bob's details show with only the remove
        // button.
        Assert.Equal("bob", Text("username_Text"));
        Assert.True(Shown("RemoveFriend") && !Shown("SendFriendRequest") && !Shown("AcceptFriendRequest"));

        Flows.Do("click alice");
        // alice's 9 kills over 0 deaths show a KD of "0", not an error.
        Assert.Equal(("alice", "9", "0"), (Text("username_Text"), Text("kills_Text"), Text("KD_Text")));
        Image[] rows = GameHost.Find<Transform>("Friend List/Content").GetComponentsInChildren<FriendComponent>().Select(f => f.GetComponent<Image>()).ToArray();
        // The selected row turns yellow and the other stays white, in list order.
        Assert.Equal(new[] { Color.white, Color.yellow }, rows.Select(r => r.color));
        Flows.Do("click carol");
        Assert.Equal("carol", Text("username_Text"));
        // For a received request, both accepting and removing are offered.
        Assert.True(Shown("AcceptFriendRequest") && Shown("RemoveFriend"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData("alice", "You are already friends with alice")]
    [InlineData("dave", "You already sent a friend request to dave")]
    [InlineData("carol", "carol already sent you a friend request")]
    [InlineData("nobody", "User not found")]
    public void ARequestToAKnownOrUnknownNameShowsWhyNot(string name, string message)
    {
        TesterWithFriends();
        Tab("Social");
        // Each name's relation to tester picks the message; a name that no account has gives "User
        // not found".
        Flows.Do("type searchInputField " + name, "click SearchUser", "wait 0.1");
        Assert.Equal(message, Text("messageText"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AddingAFriendByUsernameFindsThatPlayer()
    {
        TesterWithFriends();
        string answer = null;
        // Called directly rather than through the UI; the answer must arrive within one frame.
        NetworkConnector.GetInstance().AddFriend("erin", r => answer = "added", e => answer = e.ErrorMessage);
        EngineLoop.Frame();
        Assert.Equal("added", answer);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SendingAcceptingAndRemovingChangeBothPlayersListsOnTheServer()
    {
        TesterWithFriends();
        Tab("Social");
        Flows.Do("type searchInputField erin", "click SearchUser");
        // The searching message shows at once; the found player's details appear only after the
        // reply.
        Assert.Equal("Searching for erin", Text("messageText"));
        Flows.Do("wait 0.1");
        Assert.Equal("erin", Text("username_Text"));
        Flows.Do("click SendFriendRequest", "wait 0.1");
        // A sent request joins the list after the existing ones, with the pending wording.
        Assert.Equal(new[] { "carol requested", "dave request pending...", "erin request pending..." }, Rows("Request List"));

        Flows.Do("click carol", "click AcceptFriendRequest", "wait 0.1");
        // Accepting carol moves her into the friends list, placed after alice by her 200 XP.
        Assert.Equal(new[] { "bob (Online)", "alice (Offline)", "carol (Offline)" }, Rows("Friend List"));
        // RemoveFriend acts on the selection, which is still carol after accepting, so she is
        // dropped again.
        Flows.Do("click RemoveFriend", "wait 0.1");
        Assert.Equal(new[] { "bob (Online)", "alice (Offline)" }, Rows("Friend List"));

        // erin, logged in on this device (the saved login cleared first), finds the request and accepts it
        Tab("Home");
        Tab("Settings");
        Flows.Do("click clearPlayerPrefs", "click Logout", "click Yes", "wait 0.5");
        Flows.Login("erin", "secret1");
        Flows.RunUntilScene("MainMenu");
        Tab("Social");
        // The request tester sent is stored on erin's side too, so she sees it as received from
        // tester.
        Assert.Equal(new[] { "tester requested" }, Rows("Request List"));
        Flows.Do("click tester", "click AcceptFriendRequest", "wait 0.1");
        // tester has no Photon online mark, so shows as offline.
        Assert.Equal(new[] { "tester (Offline)" }, Rows("Friend List"));
        Assert.Empty(EngineLoop.Errors);
    }
}
