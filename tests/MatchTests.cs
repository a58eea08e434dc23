/*
 * Tests matchmaking from the battle page and the networked match played on it. In most tests the
 * local client is the master, and a second player's client is imitated:
 * PhotonNetwork.AddRemotePlayer adds the player, and RPCs are sent as that client would send them.
 * Join leads from the menu to a running match and returns the remote player; Body instantiates his
 * networked body; Kill and KilledBy deal two 75-point chest hits one way or the other. Settings
 * reaches the shared mode settings, which tests change before matchmaking. Every test ends by
 * asserting that EngineLoop logged no errors.
 */
using System.Linq;
using TMPro;
using Unbounded;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using static Flows;

/// <summary>
/// Matchmaking from the battle page, the networked match (a second player's client is played by
/// the test's calls: its joining, its requests to the master and its hits), the modes, game over,
/// chat and the results scene.
/// </summary>
public class MatchTests
{
    /// <summary>
    /// The manager exists only once a map is loaded, which is why Join reads it with ?. while it
    /// waits.
    /// </summary>
    static MatchNetworkManager Match => MatchNetworkManager.GetInstance();
    /// <summary>
    /// Player properties hold their counts as bytes, so the tests cast each value to byte before
    /// comparing.
    /// </summary>
    static Hashtable Props(PhotonPlayer p) => p.CustomProperties;

    static void ChooseMode(RougeGameManager.GameMode mode)
    {
        // The battle page's fade is given 0.5 seconds before the mode is tapped. Free-for-all is
        // already chosen, so its first tap starts matchmaking, while any other mode needs the
        // second tap below.
        Flows.Do("click Battle/Change", "wait 0.5", $"click {mode}/Select");
        if (mode != RougeGameManager.GameMode.FreeForAll) Flows.Do($"click {mode}/Select");
    }

    /// <summary>
    /// Logged in, the mode chosen on the battle page (tapping the chosen one starts matchmaking;
    /// free-for-all is chosen at first): the room's map loads and the master
    /// waits for a second player. Bob joins, and his client registers with the master: the match
    /// starts and the local player spawns. Bob's client then asks for his team.
    /// </summary>
    public static PhotonPlayer Join(RougeGameManager.GameMode mode, bool guest = true, System.Action<BaseModeSettings> settings = null)
    {
        if (guest) Flows.GuestInMainMenu(); else Flows.NewAccountInMainMenu();
        // The settings are changed before matchmaking so the match that starts next reads them.
        settings?.Invoke(Settings(mode));
        ChooseMode(mode);
        EngineLoop.RunUntil(() => Match?.matchState == MatchNetworkManager.MatchState.WaitingForPlayers, 5f);
        // The remote player's properties are bytes, as the match reads them. His 150 HP is exactly
        // the two 75-point hits of Kill.
        PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob", new Hashtable { { "Team", (byte)Team.None }, { "PlayerHP", (byte)150 }, { "Kills", (byte)0 }, { "Deaths", (byte)0 }, { "Score", (byte)0 } });
        // The remote player's registration with the master is what starts the match. The wait that
        // follows lasts until the local player has spawned and stands still.
        Match.myView.RPC("RegisterPlayer", PhotonTargets.MasterClient, bob.ID);
        EngineLoop.RunUntil(() => Match.GetNetworkPlayer()?.locomotiveAbility?.movementState == LocomotiveAbility.MovementState.Stationary, 5f);
        // The team request comes after the spawn, and 0.3 seconds lets the master's team
        // assignment arrive.
        Match.myView.RPC("TeamRequest", PhotonTargets.MasterClient, bob.ID);
        EngineLoop.Run(0.3f);
        return bob;
    }

    /// <summary>A remote player's body: the copy of the player prefab his client instantiates, and
    /// his client's answers to the data request it sends.</summary>
    public static NetworkPlayer Body(PhotonPlayer owner, Vector3 position)
    {
        // The body is owned by the given player. The RPCs below go to the local player as that
        // owner's answers: character data first, a second of play, then the weapon and ability
        // data, then one frame before the component is returned.
        GameObject go = PhotonNetwork.InstantiateAs(owner, Prefabs.PlayerPath, position, Quaternion.identity);
        PhotonView view = go.GetComponent<PhotonView>();
        view.RPC("SetCharacterData", PhotonNetwork.player, "Delta_1", position);
        EngineLoop.Run(1f);
        view.RPC("SetWeaponData", PhotonNetwork.player, "uzi", "Makarych");
        view.RPC("SetInitilizationData", PhotonNetwork.player, (byte)NetworkPlayer.InitializationType.Ability, (byte)0);
        EngineLoop.Frame();
        return go.GetComponent<NetworkPlayer>();
    }

    /// <summary>Two chest hits from the local player's gun.</summary>
    static void Kill(NetworkPlayer victim)
    {
        // Two 75-point hits take 150 HP, the value Join gives the remote player, to zero. The
        // frame lets the death be handled.
        DamageReceiver receiver = victim.GetComponent<DamageReceiver>();
        receiver.Damage(victim.myTransform.position, 75, HumanBodyBones.Chest);
        receiver.Damage(victim.myTransform.position, 75, HumanBodyBones.Chest);
        EngineLoop.Frame();
    }

    /// <summary>Two chest hits on the local player, as the shooter's client sends them.</summary>
    public static void KilledBy(PhotonPlayer shooter)
    {
        // Each hit is sent twice: to the master as the shooter's report, and to the local owner as
        // the hit on its own body. 2 × 75 takes the local player's health to zero.
        PhotonView view = Match.GetNetworkPlayer().photonView;
        for (int i = 0; i < 2; i++)
        {
            view.RPC("playerHit_Master", PhotonTargets.MasterClient, shooter.ID, (byte)75, (byte)HumanBodyBones.Chest, (byte)DamageReceiver.DamageType.Bullet);
            view.RPC("playerHit_Onwer", PhotonNetwork.player, (byte)shooter.ID, (byte)75, Vector3.zero);
        }
        EngineLoop.Frame();
    }

    /// <summary>
    /// Any mode other than FreeForAll, CapturePoint included, uses the team deathmatch settings.
    /// </summary>
    static BaseModeSettings Settings(RougeGameManager.GameMode mode) => mode == RougeGameManager.GameMode.FreeForAll
        ? GameSettingsManager.GetInstance().gameModeSettings.freeForAllMatchSettings
        : GameSettingsManager.GetInstance().gameModeSettings.teamDeathMatchSettings;

    [Fact]
    public void ChoosingAModeTwiceCreatesARoomForItTheMapLoadsAndThePlayerSpawnsOnceASecondPlayerIsReady()
    {
        Flows.GuestInMainMenu();
        // The first tap only chooses the mode and no room exists yet; the second tap creates the
        // room.
        Flows.Do("click Battle/Change", "wait 0.5", "click TeamDeathMatch/Select");
        Assert.Null(PhotonNetwork.room);
        Flows.Do("click TeamDeathMatch/Select");
        Assert.Equal("Creating new match...", Text("messageText"));
        EngineLoop.RunUntil(() => Flows.Scene.EndsWith("Map"), 3f);
        Room room = PhotonNetwork.room;
        Assert.StartsWith(PhotonNetwork.playerName + "'s Game", room.Name);
        // The room records the mode as 1 for TeamDeathMatch and the name of the scene it loaded.
        Assert.Equal(((byte)1, Flows.Scene), ((byte)room.CustomProperties["GameMode"], (string)room.CustomProperties["LevelName"]));
        EngineLoop.Run(1f);
        Assert.Equal(MatchNetworkManager.MatchState.WaitingForPlayers, Match.matchState);
        Assert.Equal("Waiting...", Text("Waiting Page/Panel/Label"));
        // No local player exists until a second player registers.
        Assert.Null(Match.GetNetworkPlayer());
        // The header, hidden and shown again while waiting, still hears the join.
        GameObject header = GameHost.Find<MatchHeader>("Match Header").gameObject;
        header.SetActive(false);
        header.SetActive(true);

        PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob", new Hashtable { { "Team", (byte)Team.None } });
        Match.myView.RPC("RegisterPlayer", PhotonTargets.MasterClient, bob.ID);
        EngineLoop.Run(1.5f);
        Transform model = Match.GetNetworkPlayer().myTransform;
        // The spawn position must equal one of the spawn manager's points exactly, and a team mode
        // puts the player on Red or Blue.
        Assert.Contains(Object.FindObjectOfType<SpawnManager>().spawnPoints, p => p.position == model.position);
        Assert.Contains((Team)(byte)Props(PhotonNetwork.player)["Team"], new[] { Team.Red, Team.Blue });
        Assert.True(Shown("Main Page/Panel/Open_Page"));
        Assert.Equal(("09", "20"), (Text("minuteText"), Text("goalText")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ChangingTheRegionShowsTheServerAndReconnectsThereAndBackReturnsWithTheFooter()
    {
        Flows.GuestInMainMenu();
        Flows.Do("click Battle/Change", "wait 0.5");
        // The battle page hides the footer.
        Assert.False(Shown("Footer"));
        Assert.Equal("USA", GameHost.Find<Dropdown>("Region").options[0].text);
        // The pick shows a message while switching. After 0.5 seconds the client is connected in
        // the new region and the message box is gone, so its text reads null.
        Flows.Do("pick Region Europe");
        Assert.Equal("Changing server to: Europe", Text("messageText"));
        EngineLoop.Run(0.5f);
        Assert.Equal((true, CloudRegionCode.eu), (PhotonNetwork.connected, PhotonNetwork.CloudRegion));
        Assert.Null(Text("messageText"));

        Flows.Do("click Back", "wait 0.5");
        Assert.Equal(MainMenuPageManager.MainMenuPage, PageManager.Instance.currentPage.name);
        Assert.True(Shown("Footer"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheRoomListShowsPlayersOfMaxWithJoinOrFullAndJoinJoinsTheRoomWhoseMasterAnswers()
    {
        Flows.GuestInMainMenu();
        Flows.Do("click Battle/Change", "wait 0.5", "click Rooms/OpenPanels");
        Assert.Equal("No matches found", Text("NoRoomText"));
        // The player names given after the properties fill the room, so the list shows 1 of 10 for
        // one room and 2 of 2 for the other. A GameMode of 0 is listed as FreeForAll and 1 as
        // TeamDeathMatch.
        PhotonNetwork.AddLobbyRoom("Ann's Game", 10, new Hashtable { { "GameMode", (byte)0 }, { "LevelName", "SnowMap" }, { "LevelID", (byte)7 } }, "Ann");
        PhotonNetwork.AddLobbyRoom("Full Game", 2, new Hashtable { { "GameMode", (byte)1 }, { "LevelName", "DesertMap" }, { "LevelID", (byte)6 } }, "Cid", "Dan");
        // The list is filled only when it is refreshed with ServerList. A full room hides its Join
        // button and shows Full instead.
        Flows.Do("click ServerList");
        MatchRoomInfo[] rows = GameHost.Find<Transform>("Room List/Content").GetComponentsInChildren<MatchRoomInfo>();
        Assert.Equal(new[] { ("Ann's Game", "SnowMap", "FreeForAll", "1/10", true), ("Full Game", "DesertMap", "TeamDeathMatch", "2/2", false) },
            rows.Select(r => (r.RoomNameText.text, r.MapNameText.text, r.GameModeText.text, r.PlayersText.text, r.JoinButton.activeSelf)));
        Assert.True(rows[1].FullText.activeSelf);

        // Joining loads the scene named by the room's LevelName.
        Flows.Do("click Ann's Game");
        EngineLoop.RunUntil(() => Flows.Scene == "SnowMap", 3f);
        EngineLoop.Run(0.5f);
        // Not the master: the client waits for the master's answer to its registration.
        Assert.Equal((false, MatchNetworkManager.MatchState.Waiting), (PhotonNetwork.isMasterClient, Match.matchState));
        // The master's WaitForMatch answer moves this client from Waiting to WaitingForMaster.
        Match.myView.RPC("WaitForMatch", PhotonNetwork.player);
        Assert.Equal(MatchNetworkManager.MatchState.WaitingForMaster, Match.matchState);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>Rooms already listed when the room list first opens: its recycled rows show each
    /// room's players of max, and Join or Full.</summary>
    [Fact]
    public void TheRoomListOpenedWithRoomsShowsPlayersOfMaxWithJoinOrFullInItsOwnRows()
    {
        Flows.GuestInMainMenu();
        PhotonNetwork.AddLobbyRoom("Ann's Game", 10, new Hashtable { { "GameMode", (byte)0 }, { "LevelName", "SnowMap" } }, "Ann");
        PhotonNetwork.AddLobbyRoom("Full Game", 2, new Hashtable { { "GameMode", (byte)1 }, { "LevelName", "DesertMap" } }, "Cid", "Dan");
        Flows.Do("click Battle/Change", "wait 0.5", "click Rooms/OpenPanels");
        // These rows are the Room List's direct children, read in place rather than under Content.
        // Children without a MatchRoomInfo are skipped.
        MatchRoomInfo[] rows = GameHost.Find<Transform>("Room List").Cast<Transform>().Select(t => t.GetComponent<MatchRoomInfo>()).Where(r => r != null).ToArray();
        Assert.Equal(new[] { ("Ann's Game", "1/10", true, false), ("Full Game", "2/2", false, true) },
            rows.Select(r => (r.RoomNameText.text, r.PlayersText.text, r.JoinButton.activeSelf, r.FullText.activeSelf)));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheTestMatchCreatesMyRoomAndSpawnsThePlayerAtASpawnPoint()
    {
        World.Fresh();
        GameHost.Start();
        Flows.Do("load DesertMap");
        // The wait ends when the player's locomotion exists, not when it stands still as in
        // StartMatch.
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>()?.locomotiveAbility != null, 3f);
        Assert.Equal(("myRoom", (byte)0, "thisMap"), (PhotonNetwork.room.Name, PhotonNetwork.room.CustomProperties["GameMode"], PhotonNetwork.room.CustomProperties["LevelName"]));
        // Each client name is localPlayer followed by a number from 100 to 799.
        Assert.Matches("^localPlayer[1-7][0-9]{2}$", PhotonNetwork.playerName);
        Vector3 at = Object.FindObjectOfType<NetworkPlayer>().myTransform.position;
        Assert.Contains(Object.FindObjectOfType<MatchInitializer>().spawnPoints, p => p.position == at);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The test match on a map whose pages have no screen fade starts all the same.</summary>
    [Fact]
    public void TheTestMatchStartsOnAMapWithNoScreenFade()
    {
        World.Fresh();
        GameHost.Start();
        Flows.Do("load DesertMap");
        // Both fade references are cleared right after the load, before the match starts, so the
        // start must run without a fade.
        Object.FindObjectOfType<MatchInitializer>().fadeComponentGo = null;
        PageManager.GetInstance().screenFadeComponent = null;
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>()?.locomotiveAbility != null, 3f);
        Assert.Equal("myRoom", PhotonNetwork.room?.Name);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A map played outside the test mode while no connection is ready runs the test game:
    /// its room names no scene, so joining it loads none and the message queue keeps running.</summary>
    [Fact]
    public void AMapPlayedWithNoConnectionRunsTheTestGameInItsOwnRoom()
    {
        Flows.ToConnectionScene();
        // The map is loaded directly from the connection scene, outside the test mode. 0.5 seconds
        // of play then checks that the scene stays, the room is myRoom and the message queue is
        // still running.
        UnityEngine.SceneManagement.SceneManager.LoadScene("DesertMap");
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>()?.locomotiveAbility != null, 3f);
        EngineLoop.Run(0.5f);
        Assert.Equal(("DesertMap", "myRoom", true), (Flows.Scene, PhotonNetwork.room.Name, PhotonNetwork.isMessageQueueRunning));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The mode's restart of a match (it clears the match and starts it again): once Bob's
    /// client registers again, the local player spawns again.</summary>
    [Fact]
    public void AMatchClearedAndStartedAgainSpawnsThePlayerAgain()
    {
        PhotonPlayer bob = Join(RougeGameManager.GameMode.FreeForAll);
        // Clearing and starting again sends the match back to waiting. It returns to InGame with a
        // spawned player only after the remote player registers again.
        Match.ClearLastMatch();
        Match.StartGame();
        EngineLoop.Run(0.5f);
        Match.myView.RPC("RegisterPlayer", PhotonTargets.MasterClient, bob.ID);
        EngineLoop.Run(2f);
        Assert.Equal(MatchNetworkManager.MatchState.InGame, Match.matchState);
        Assert.True(Match.GetNetworkPlayer() != null);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AFreeForAllKillCountsForBothShowsInTheFeedAndTheMaxScoreWinsThenContinueGoesThroughTheResults()
    {
        // A MaxScore of 2 makes the second kill end the match.
        PhotonPlayer bob = Join(RougeGameManager.GameMode.FreeForAll, settings: s => s.MaxScore = 2);
        NetworkPlayer bobBody = Body(bob, new Vector3(5, 0, 25));
        Kill(bobBody);
        // One kill gives the local player one kill and one point and the remote player one death.
        // The header shows 1 to 0 with the goal of 2.
        Assert.Equal(((byte)1, (byte)1, (byte)1), ((byte)Props(PhotonNetwork.player)["Kills"], (byte)Props(PhotonNetwork.player)["Score"], (byte)Props(bob)["Deaths"]));
        Assert.Equal(("1", "0", "2"), (Text("ownerScore"), Text("otherScore"), Text("goalText")));
        TMP_Text killer = GameHost.Find<TMP_Text>("Kill 1/firstText"), victim = GameHost.Find<TMP_Text>("Kill 1/secondText");
        // In the feed the local player's name is blue and the other player's is red.
        Assert.Equal((PhotonNetwork.playerName, Color.blue, "Bob", Color.red), (killer.text, killer.color, victim.text, victim.color));

        // Bob's client revives him; the second kill reaches the mode's max score.
        bobBody.photonView.RPC("ReviveRemotePlayer", PhotonNetwork.player, bobBody.myTransform.position);
        EngineLoop.Run(0.2f);
        Kill(bobBody);
        EngineLoop.Run(0.5f);
        Assert.Equal("You Won!", Text("Game Over Page/Panel/message"));
        // The game over table lists each row's name, score, kills and deaths, with the winner
        // first.
        Assert.Equal(new[] { PhotonNetwork.playerName, "200", "2", "0", "Bob", "0", "0", "2" },
            new[] { "Row 1", "Row 2" }.SelectMany(r => new[] { "nameText", "scoreText", "killsText", "deathsText" }.Select(t => Text("Players/" + r + "/" + t))));
        // The winner's row is yellow, and the local body is removed at game over.
        Assert.Equal(Color.yellow, GameHost.Find<Image>("Players/Row 1").color);
        Assert.True(Match.GetNetworkPlayer() == null);
        Assert.Equal((2, 1), (UserManager.GetInstance().playerMatchStatData.killCount, UserManager.GetInstance().playerMatchStatData.WinFlag));

        // A guest is offered the ad (none is ready) and goes on to the menu.
        Flows.Do("click Continue");
        // Continue takes a guest back to the menu: the room is left and the match stats are reset
        // to zero.
        Flows.RunUntilScene("MainMenu");
        Assert.Equal("MainMenu", Flows.Scene);
        Assert.Null(PhotonNetwork.room);
        Assert.Equal(0, UserManager.GetInstance().playerMatchStatData.killCount);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>Five kills in a row: the four widgets show the newest four and the oldest is
    /// dropped.</summary>
    [Fact]
    public void OnceTheFeedIsFullANewKillDropsTheOldestMessage()
    {
        PhotonPlayer bob = Join(RougeGameManager.GameMode.FreeForAll);
        NetworkPlayer bobBody = Body(bob, new Vector3(5, 0, 25));
        // Each kill is followed by a revive and 0.2 seconds of play, so all five kills land on a
        // living body.
        for (int i = 0; i < 5; i++)
        {
            Kill(bobBody);
            bobBody.photonView.RPC("ReviveRemotePlayer", PhotonNetwork.player, bobBody.myTransform.position);
            EngineLoop.Run(0.2f);
        }
        Assert.Equal(new[] { "Bob", "Bob", "Bob", "Bob" }, new[] { 1, 2, 3, 4 }.Select(i => Text("Kill " + i + "/secondText")));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The generic feed with as many widgets as messages it keeps: a fourth message drops
    /// the oldest.</summary>
    [Fact]
    public void OnceTheGenericFeedIsFullANewMessageDropsTheOldest()
    {
        // The feed is built by hand in an empty world: three null icons and three widgets, each
        // with the CanvasGroup, text and image the feed uses.
        World.Fresh();
        GenericMessageFeed feed = new GameObject("Feed").AddComponent<GenericMessageFeed>();
        feed.icons = new System.Collections.Generic.List<Sprite> { null, null, null };
        feed.feedWidgets = Enumerable.Range(0, 3).Select(i =>
        {
            PlayerKillFeedWidget w = new GameObject("Widget").AddComponent<PlayerKillFeedWidget>();
            w.gameObject.AddComponent<CanvasGroup>();
            w.messagetext = w.gameObject.AddComponent<TextMeshProUGUI>();
            w.wepImage = w.gameObject.AddComponent<Image>();
            return w;
        }).ToList();
        // The newest message goes to the first widget, so after four messages the widgets read
        // four, three, two and "one" has been dropped. One frame lets the feed apply them.
        foreach (string m in new[] { "one", "two", "three", "four" }) feed.AddKillFeed(m, GenericMessageFeed.PlayerKillFeedType.Generic);
        EngineLoop.Frame();
        Assert.Equal(new[] { "four", "three", "two" }, feed.feedWidgets.Select(w => w.messagetext.text));
    }

    [Fact]
    public void ATeamKillCountsForTheKillersTeamAndWhenTheTimeRunsOutTheLeadingTeamWins()
    {
        // A MatchLength of 30 lets the time run out within the 30-second wait at 663.
        PhotonPlayer bob = Join(RougeGameManager.GameMode.TeamDeathMatch, settings: s => s.MatchLength = 30);
        Team mine = Match.OwnerPlayersTeam, bobs = (Team)(byte)Props(bob)["Team"];
        // The two players are put on different teams, in either order.
        Assert.Equal(new[] { Team.Blue, Team.Red }, new[] { mine, bobs }.OrderBy(t => t.ToString()));
        Body(bob, new Vector3(5, 0, 25));
        KilledBy(bob);
        // The remote player's kill raises his team's room property, named by his team followed by
        // Score, to 1. The header then reads 0 for the local team and 1 for his.
        Assert.Equal(((byte)1, (byte)1, (byte)1), ((byte)Props(PhotonNetwork.player)["Deaths"], (byte)Props(bob)["Kills"], (byte)PhotonNetwork.room.CustomProperties[bobs + "Score"]));
        Assert.Equal(("0", "1"), (Text("ownerScore"), Text("otherScore")));
        TMP_Text killer = GameHost.Find<TMP_Text>("Kill 1/firstText"), victim = GameHost.Find<TMP_Text>("Kill 1/secondText");
        Assert.Equal(("Bob", Color.red, PhotonNetwork.playerName, Color.blue), (killer.text, killer.color, victim.text, victim.color));

        Assert.True(EngineLoop.RunUntil(() => Text("Game Over Page/Panel/message") != null, 30f));
        Assert.Equal("You Lost!", Text("Game Over Page/Panel/message"));
        Assert.Equal((PhotonNetwork.playerName, "1", "Bob", "100"), (Text("Your Team/Row 1/nameText"), Text("Your Team/Row 1/deathsText"), Text("Enemy Team/Row 1/nameText"), Text("Enemy Team/Row 1/scoreText")));
        // The team result shows Your Team and Enemy Team tables and hides All Scores.
        Assert.False(Shown("All Scores"));
        Assert.Equal((false, 1), (Match.didWin, UserManager.GetInstance().playerMatchStatData.deathCount));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AFreeForAllThatRunsOutOfTimeWithNoScoreIsADrawAndItsChatHasNoTeamTab()
    {
        // A MatchLength of 20 shows 00 in the minute field. The wait at 680 is allowed the same 20
        // seconds.
        Join(RougeGameManager.GameMode.FreeForAll, settings: s => s.MatchLength = 20);
        Assert.Equal("00", Text("minuteText"));
        // The free-for-all chat offers a Global tab and no Team tab.
        Flows.Do("click Open_Page", "wait 0.5");
        Assert.True(Shown("Global/ChangeTab"));
        Assert.False(Shown("Team/ChangeTab"));
        Flows.Do("click ClosePage", "wait 0.5");
        Assert.True(EngineLoop.RunUntil(() => Text("Game Over Page/Panel/message") != null, 20f));
        Assert.Equal("Draw!", Text("Game Over Page/Panel/message"));
        // With no score at all the winner id is -1.
        Assert.Equal(-1, Match.ffa_WinnderID);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A kill each: the local player, first to score, tops the room at the time's end, but
    /// the tie at the top makes it a draw.</summary>
    [Fact]
    public void AFreeForAllThatRunsOutOfTimeWithTheTopScoreTiedIsADraw()
    {
        PhotonPlayer bob = Join(RougeGameManager.GameMode.FreeForAll, settings: s => s.MatchLength = 20);
        NetworkPlayer bobBody = Body(bob, new Vector3(5, 0, 25));
        Kill(bobBody);
        bobBody.photonView.RPC("ReviveRemotePlayer", PhotonNetwork.player, bobBody.myTransform.position);
        EngineLoop.Run(0.2f);
        KilledBy(bob);
        // In the feed, Bob's name in the other players' colour and the local player's in its own.
        Assert.Equal((Color.red, Color.blue), (GameHost.Find<TMP_Text>("Kill 1/firstText").color, GameHost.Find<TMP_Text>("Kill 1/secondText").color));
        Assert.True(EngineLoop.RunUntil(() => Text("Game Over Page/Panel/message") != null, 20f));
        // The winner id holds the local player, who scored first, yet the tied top score makes the
        // result a draw.
        Assert.Equal((PhotonNetwork.player.ID, "Draw!"), (Match.ffa_WinnderID, Text("Game Over Page/Panel/message")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PlayersInAZoneMoveItTowardsTheirTeamAndAHeldZoneScoresEachPeriod()
    {
        PhotonPlayer bob = Join(RougeGameManager.GameMode.CapturePoint);
        Team bobs = (Team)(byte)Props(bob)["Team"];
        // Zones start at 100. The remote player's zone moves up when his team is Red and down when
        // it is Blue, so a held zone reads 200 for Red and 0 for Blue.
        int towards = bobs == Team.Red ? 1 : -1, held = bobs == Team.Red ? 200 : 0;
        Assert.True(Shown("Capture Bars/Zone A"));
        Transform me = Match.GetNetworkPlayer().transform;
        // This position is inside zone C, so the current-zone panel names C; the position at 715
        // is outside every zone and hides it.
        me.position = new Vector3(15, 0, -2);
        EngineLoop.Run(0.2f);
        Assert.Equal("C", Text("Current Zone/captureName"));
        me.position = new Vector3(5, 0, 5);
        EngineLoop.Run(0.2f);
        Assert.False(Shown("Current Zone"));
        // The remote player's body is placed inside zone A, with no one else there.
        Body(bob, new Vector3(0, 0, 14));
        int Zone(string name) => (byte)PhotonNetwork.room.CustomProperties[name];
        int start = Zone("A");
        EngineLoop.Run(3.1f);
        // 3.1 seconds moves zone A by 15 toward his team: for Red, 100 becomes 115. Zones B and C
        // stay at 100.
        Assert.Equal(start + towards * 15, Zone("A"));
        Assert.Equal((100, 100), (Zone("B"), Zone("C")));

        Assert.True(EngineLoop.RunUntil(() => Zone("A") == held, 25f));
        EngineLoop.Frame();
        int Score() => (byte)PhotonNetwork.room.CustomProperties[bobs + "Score"];
        // The capture gives his team 4 points, and holding the zone adds 4 more within 10.1
        // seconds, making 8.
        Assert.Equal(4, Score());
        float capturedAt = Time.time;
        Assert.True(EngineLoop.RunUntil(() => Score() == 8, 11f));
        Assert.InRange(Time.time - capturedAt, 0f, 10.1f);
        EngineLoop.Run(0.5f);
        Assert.Equal(("0", "8"), (Text("ownerScore"), Text("otherScore")));
        Image bar = GameHost.Find<Image>("Zone A/fillImage");
        // The fill is rounded to two decimals before it is compared with 1.
        Assert.Equal((Color.red, 1f), (bar.color, Mathf.Round(bar.fillAmount * 100) / 100));

        // Hidden, the bars no longer hear the zones.
        me.position = new Vector3(15, 0, -2);
        EngineLoop.Run(0.2f);
        me.position = new Vector3(5, 0, 5);
        EngineLoop.Run(0.2f);
        // Once the bars object is inactive, entering zone C at 743 leaves the main point closed.
        GameHost.Find<Transform>("Capture Bars").gameObject.SetActive(false);
        me.position = new Vector3(15, 0, -2);
        EngineLoop.Run(0.2f);
        Assert.False(CapturePointUIHandler.GetInstance().mainPointOpen);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A teammate's name tag faces the way the camera looks, so its text reads the right
    /// way round.</summary>
    [Fact]
    public void ATeammatesNameTagFacesTheWayTheCameraLooks()
    {
        Join(RougeGameManager.GameMode.TeamDeathMatch);
        // The added player shares the local player's team, so her body shows a name tag.
        PhotonPlayer ann = PhotonNetwork.AddRemotePlayer("Ann", new Hashtable { { "Team", (byte)Match.OwnerPlayersTeam }, { "PlayerHP", (byte)150 } });
        Player_UI_Object tag = Body(ann, new Vector3(5, 0, 25)).GetComponentInChildren<Player_UI_Object>();
        Assert.Equal("[Ann]", tag.playerName.text);
        // The tag counts as facing the camera's way when its forward axis is within 1 degree of
        // the camera's.
        Assert.InRange(Vector3.Angle(Camera.main.transform.forward, tag.transform.forward), 0f, 1f);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>In Ann's capture point room (Ann is the master): her client starts the match, puts
    /// the local player on Red and captures zone A; the zone reads as held by the local team.</summary>
    [Fact]
    public void OnAClientThatIsNotTheMasterAZoneTheMasterCapturedForItsTeamReadsAsOwned()
    {
        Flows.GuestInMainMenu();
        Flows.Do("click Battle/Change", "wait 0.5", "click Rooms/OpenPanels");
        // The room already carries the mode, both team scores and the three zones at 100, as a
        // master that created it would have set them.
        PhotonNetwork.AddLobbyRoom("Ann's Game", 10, new Hashtable { { "GameMode", (byte)RougeGameManager.GameMode.CapturePoint }, { "LevelName", "DesertMap" },
            { "LevelID", (byte)6 }, { "RedScore", (byte)0 }, { "BlueScore", (byte)0 }, { "A", (byte)100 }, { "B", (byte)100 }, { "C", (byte)100 } }, "Ann");
        Flows.Do("click ServerList", "click Ann's Game");
        EngineLoop.RunUntil(() => Flows.Scene == "DesertMap", 3f);
        EngineLoop.Run(0.5f);
        // The master's Start_Or_Join_Game answer carries the network time cast to an int.
        Match.myView.RPC("Start_Or_Join_Game", PhotonNetwork.player, (int)PhotonNetwork.time);
        EngineLoop.Run(0.3f);
        // The master's team assignment and capture are imitated by setting the properties
        // directly, one frame apart, so each change is handled before the next.
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Team", (byte)Team.Red } });
        EngineLoop.Frame();
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "A", (byte)200 } });
        EngineLoop.Frame();
        CapturePointData zone = Object.FindObjectOfType<CapturePoint_Mode>().getCapturePointData(CapturePoint_Mode.CapturePointLocation.A);
        Assert.Equal((false, Team.Red, true), (PhotonNetwork.isMasterClient, zone.owner, zone.owned));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// Only active widgets are read, so recycled widgets that are hidden do not count.
    /// </summary>
    static (string, string, Color)[] ChatLines() => GameHost.Find<Transform>("Chat Page/Panel/Messages").GetComponentsInChildren<MessageFeedWidget>()
        .Where(w => w.gameObject.activeSelf).Select(w => (w.firstText.text, w.secondText.text, w.firstText.color)).ToArray();

    [Fact]
    public void AChatMessageGoesToAllOrToTheTeamTabInItsColourAndAnEmptyOneIsNotSent()
    {
        PhotonPlayer bob = Join(RougeGameManager.GameMode.TeamDeathMatch);
        PhotonPlayer ann = PhotonNetwork.AddRemotePlayer("Ann", new Hashtable { { "Team", (byte)Match.OwnerPlayersTeam } });
        Flows.Do("click Open_Page", "wait 0.5");
        Assert.True(Shown("No Messages"));
        // The local message goes to all, and the remote RPCs below carry true for all and false
        // for the team.
        Flows.Do("type inputField hello", "click SendChat");
        // What the other players' clients send: Bob to all and to his team, Ann to hers.
        Match.myView.RPC("Chat", PhotonTargets.All, bob.ID, "gg", true);
        Match.myView.RPC("Chat", PhotonTargets.All, bob.ID, "push", false);
        Match.myView.RPC("Chat", PhotonTargets.All, ann.ID, "cover me", false);
        // This send has an empty input field, so it adds no line.
        Flows.Do("click SendChat");
        string me = PhotonNetwork.playerName;
        // The All tab shows the local player's line in yellow and the other player's in white. The
        // other player's team message does not reach a player on the opposing team.
        Assert.Equal(new[] { (me, "hello", Color.yellow), ("Bob", "gg", Color.white) }, ChatLines());
        Assert.False(Shown("No Messages"));

        Flows.Do("click Team/ChangeTab", "type inputField on my way", "click SendChat");
        // The Team tab shows the teammate's message in green and the local player's own in yellow.
        // The input field is cleared after each send.
        Assert.Equal(new[] { ("Ann", "cover me", Color.green), (me, "on my way", Color.yellow) }, ChatLines());
        Assert.Equal("", GameHost.Find<InputField>("inputField").text);
        Flows.Do("click ClosePage", "wait 0.5");
        Assert.True(Shown("Main Page/Panel/Open_Page"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheResultsSaveTheMatchOnTheServerAndShowItsRewardsAndCrateThenTheMenuHasThem()
    {
        // A registered account is used so the results are saved on the server, and a MaxScore of 1
        // ends the match with one kill.
        PhotonPlayer bob = Join(RougeGameManager.GameMode.FreeForAll, guest: false, settings: s => s.MaxScore = 1);
        Kill(Body(bob, new Vector3(5, 0, 25)));
        EngineLoop.Run(0.5f);
        PlayerMatchStatData stats = UserManager.GetInstance().playerMatchStatData;
        Assert.Equal((1, 0, 0, 1), (stats.killCount, stats.deathCount, stats.assist, stats.WinFlag));
        Flows.Do("click Continue");
        EngineLoop.RunUntil(() => Flows.Scene == "StatsMenu", 3f);
        Assert.Equal("Saving match results...", Text("Waiting Panel/Label"));
        EngineLoop.Run(0.5f);
        // A won match's kill: 50 XP, 25 cash and the game's 100, 25 XP for the ACR; a WINNER crate.
        Assert.True(Shown("Crate Panel") && !Shown("Waiting Panel"));
        Assert.Equal("Crate_Winner", GameHost.Find<Image>("crateImage").sprite.name);
        Flows.Do("click OpenMainStat");
        // The earned resource of +125 is the kill's 25 cash plus the game's 100.
        Assert.Equal(new[] { "+1", "+0", "+0", "+125", "1", "ACR", "+1", "1" }, new[] { "killAmountText", "deathAmountText", "assistAmountText",
            "resourceEarnedText", "levelAmountText", "pWeaponName", "pKillAmountText", "pLevelAmountText" }.Select(Text));
        Assert.Equal(0.05f, GameHost.Find<Slider>("xpSlider").value, 3);
        Flows.Do("click TryContinue");
        Flows.RunUntilScene("MainMenu");
        UserManager user = UserManager.GetInstance();
        // Back in the menu, cash is 1000 + 125 = 1125, XP is 50 and the first crate slot holds the
        // WINNER crate.
        Assert.Equal((50, 1, 1125, MatchCrateType.WINNER), (user.XP, user.KillCount, user.Cash, user.matchCrates[0]));
        Assert.Equal(25, WeaponManager.GetInstance().GetWeapon("ACR").weaponXP);
        Assert.Empty(EngineLoop.Errors);
    }
}
