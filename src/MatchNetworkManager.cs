/*
 * Runs one networked Photon match with a state machine of MatchNetworkStates, moving through
 * waiting, setup, team joining, play, match end and level load, while the master client mirrors
 * the current state into the room's RoomState property. Clients register with the master and ask
 * it for a team through RPCs, and the master answers with the next step or the shared start time.
 * Room and player custom properties carry teams, kills, scores and the next level. Their change
 * callbacks feed the one game mode module kept after InitializeMatch. Kills, deaths, assists, chat
 * and spawns are passed on to static events and to the user manager.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;

using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

using Newtonsoft.Json;
using ExitGames.Client.Photon;
using RogueAgents.States.MatchNetworkStates;
using UnityEngine.Events;
using RogueAgents.States;
using UnityEngine.SceneManagement;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Each match state object is built with a reference to this manager in SingletonAwake.
/// </summary>
public class MatchNetworkManager : NetworkSingleton<MatchNetworkManager>
{
    public PhotonView myView { get; private set; }

    //Gameplay Variables
    public RougeGameManager.GameMode gameMode;
    /// <summary>
    /// Match length in seconds, measured against PhotonNetwork.time in GameTime.
    /// </summary>
    public int MatchLength = 500; 
    public int amountOfPlayersToStart = 2;

    public float deathWaitTime = 5f;

    //Events
    public event MatchEvent matchEvents;
    public event GameModeEvent modeEvents;
    public delegate void MatchEvent(MatchEventCode matchEvent, object[] content = null);
    public delegate void GameModeEvent(GameModeEventCode modeEvent, object[] content = null);

    public delegate void KillFeed(string killerPlayer, string deadPlayer, Unbounded.Team killerTeam, int wep);
    public delegate void chatFeed(string playerName, string message, bool sameTeam, bool localPlayer);
    public delegate void deadEvent(int killerPlayer);
    public delegate void voidEvent();
    public delegate void void_int_Event(int x);

    public event voidEvent UpdateRoomScore;
    public event voidEvent UpdateScoreBoard;
    public static event voidEvent PlayerPropertyChange;

    public static event voidEvent KillEvent;
    public static event void_int_Event AssistEvent;
    public static event void_int_Event Kill_int_Event;

    public static event voidEvent OnPlayerSpawn;
    public static event deadEvent OnPlayerDead;
    public static event KillFeed OnKillFeed;
    public static event chatFeed OnGlobalChat;
    public static event chatFeed OnTeamChat;

    public enum MatchEventCode { EnterGame, Waiting, JoinMatch, UpdateScoreBoard, KillEvent, GameOver }
    public enum GameModeEventCode { JoinMatch, EndMatch, RegisterKill }
    public enum MatchState
    {
        InitMatch, Waiting, WaitingForPlayers, WaitingForMaster, SettingUpMatch, GameModeSetup, JoinTeam, InGame, MatchEnd, LoadLevel
    }
    private static MatchNetworkManager Instance = null;
    private string newLevelToLoad = string.Empty;

    //State Machine
    public MatchState matchState;
    /// <summary>
    /// Runs whichever MatchNetworkStates entry EnterState last selected, and is ticked once per
    /// frame from Update.
    /// </summary>
    private StateMachine matchStateMachine;
    /// <summary>
    /// Indexed by the integer value of MatchState, so EnterState can look a state up with
    /// (int)newState.
    /// </summary>
    private List<MatchNetworkStates> allNetworkStates = null;

    //Checker
    public bool matchSetupCompleted { get; set; }
    /// <summary>
    /// Room property changes that arrive before WaitingForMaster are merged here, because no game
    /// mode is chosen yet; InitializeMatch replays them to the chosen mode.
    /// </summary>
    private Hashtable cachePropertiesThatChanged;

    public bool didWin = false;

    //Game Info
    public Transform gameModeHolder;
    public Transform gameOverCameraHolder;

    //Local Player Local
    public Unbounded.Team OwnerPlayersTeam;
    private NetworkPlayer netPlayer;
    public string playerPrefab;


    //Record
    private HashSet<int> playerReady;
    /// <summary>
    /// NetworkPlayers registered through RegisterRemoteNetworkPlayer, keyed by Photon player ID; an
    /// entry is removed when that player disconnects.
    /// </summary>
    private Dictionary<int, NetworkPlayer> allNetworkPlayers;    
    /// <summary>
    /// Per-opponent tallies keyed by the other player's ID: AddKill counts how often the local
    /// player killed them, and AddDeath counts how often they killed the local player.
    /// </summary>
    public Dictionary<int, PlayerKillStats> killStats;

    //Spawing Prefab
    GameObject OwnerGamePlayer;

    //Time and Score
    public float matchStartTime { get; private set; }
    /// <summary>
    /// Local copies of the room score properties, refreshed by UpdateTeamScore.
    /// </summary>
    private int _maxScore, _redScore, _blueScore, _topPlayerScore, _topPlayer;
    /// <summary>
    /// Shared start time in PhotonNetwork.time seconds, set by Start_Or_Join_Game.
    /// </summary>
    private int _gameTime;

    //Variable for leads to the end
    private int currentGameTime, NextMatchTime;
    public int ffa_WinnderID { get; private set; }
    public Unbounded.Team winningTeam { get; private set; }
    private int lastGameWon = 0;
    private bool hasCreatedPlayer = false;
    private bool isGameOver;

    public PlayerController playerController {get; private set;}
    public Transform myPlayerTransform {get; private set;}
    

    /// <summary>
    /// Filled with every mode found under gameModeHolder, then cut down to the active mode in
    /// InitializeMatch.
    /// </summary>
    private Dictionary<RougeGameManager.GameMode, BaseGameMode> gameModeModules;


    /// <summary>
    /// Time.time when StartGame resumed the message queue; RegisterRemoteNetworkPlayer uses it to
    /// hold back join notices for the first ten seconds.
    /// </summary>
    float EnterTime = 0f;
    [HideInInspector]
    public bool fullyJoinMatch;
    //Getters & Setters
    public List<PhotonPlayer> GetPlayerList => new List<PhotonPlayer>(PhotonNetwork.playerList);
    /// <summary>
    /// Counts players whose "Team" player property holds the Red value; players with no "Team"
    /// property are not counted.
    /// </summary>
    public int GetPlayerInRedCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                object val;
                if (PhotonNetwork.playerList[i].CustomProperties.TryGetValue("Team", out val) && (byte)val == (int)Unbounded.Team.Red)
                {
                    count++;
                }
            }
            return count;
        }
    }
    public List<PhotonPlayer> GetPlayerInRed
    {
        get
        {
            List<PhotonPlayer> list = new List<PhotonPlayer>();

            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                object val;
                if (PhotonNetwork.playerList[i].CustomProperties.TryGetValue("Team", out val) && (byte)val == (int)Unbounded.Team.Red)
                {
                    list.Add(PhotonNetwork.playerList[i]);
                }
            }
            return list;
        }
    }
    public int GetPlayerInBlueCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                object val;
                if (PhotonNetwork.playerList[i].CustomProperties.TryGetValue("Team", out val) && (byte)val == (int)Unbounded.Team.Blue)
                {
                    count++;
                }
            }
            return count;
        }
    }
    public int GetMaxPlayers => PhotonNetwork.room.MaxPlayers;
    public List<PhotonPlayer> GetPlayerInBlue
    {
        get
        {
            List<PhotonPlayer> list = new List<PhotonPlayer>();

            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                object val;
                if (PhotonNetwork.playerList[i].CustomProperties.TryGetValue("Team", out val) && (byte)val == (int)Unbounded.Team.Blue)
                {
                    list.Add(PhotonNetwork.playerList[i]);
                }
            }
            return list;
        }
    }
    public int matchMaxScore => _maxScore;
    public int RedScore => _redScore;
    public int BlueScore => _blueScore;
    public int TopPlayerScore => _topPlayerScore;

    /// <summary>
    /// Seconds left in the match, clamped at zero. For example, with MatchLength 500 and a start
    /// time of 1000, a network time of 1120 gives 380, and a network time of 1600 gives 0 instead
    /// of -100.
    /// </summary>
    public int GameTime => Mathf.Max(0, MatchLength - ((int)PhotonNetwork.time - _gameTime));

    /// <summary>
    /// Collects the game mode modules and builds the state list. It must run before any EnterState
    /// call, because both are used there.
    /// </summary>
    protected override void SingletonAwake()
    {
        matchSetupCompleted = false;
        didWin = false;
        //Initialize Game Modes
        gameModeModules = new Dictionary<RougeGameManager.GameMode, BaseGameMode>();
        // Children without a BaseGameMode are logged and skipped. Two children with the same
        // gameMode would make Dictionary.Add throw.
        for (int i = 0; i < gameModeHolder.childCount; i++)
        {
            BaseGameMode m = gameModeHolder.GetChild(i).GetComponent<BaseGameMode>();
            if (m == null)
            {
                Debug.LogError("No Game Mode on Object: " + gameModeHolder.GetChild(i).name);
                continue;
            }
            gameModeModules.Add(m.gameMode, m);
        }
        //Initialize State Machine
        matchStateMachine = new StateMachine();
        // Each Insert index equals the list's current count, so these calls must stay in
        // MatchState order or the later indices would be out of range.
        allNetworkStates = new List<MatchNetworkStates>();
        allNetworkStates.Insert((int)MatchState.InitMatch, new InitMatch(this));
        allNetworkStates.Insert((int)MatchState.Waiting, new Waiting(this));
        allNetworkStates.Insert((int)MatchState.WaitingForPlayers, new WaitingForPlayers(this));
        allNetworkStates.Insert((int)MatchState.WaitingForMaster, new WaitingForMaster(this));
        allNetworkStates.Insert((int)MatchState.SettingUpMatch, new SettingUpMatch(this));
        allNetworkStates.Insert((int)MatchState.GameModeSetup, new GameModeSetup(this));
        allNetworkStates.Insert((int)MatchState.JoinTeam, new JoinTeam(this));
        allNetworkStates.Insert((int)MatchState.InGame, new InGame(this));
        allNetworkStates.Insert((int)MatchState.MatchEnd, new MatchEnd(this));
        allNetworkStates.Insert((int)MatchState.LoadLevel, new LoadLevel(this));
        myView = GetComponent<PhotonView>();
        allNetworkPlayers = new Dictionary<int, NetworkPlayer>();
        killStats = new Dictionary<int, PlayerKillStats>();
        cachePropertiesThatChanged = new Hashtable();

        isGameOver = false;
    }
    void Start()
    {
    }
    /// <summary>
    /// Resumes the Photon message queue if a scene load had paused it, then starts the state
    /// machine from InitMatch. EnterTime is updated only when the queue was paused.
    /// </summary>
    public void StartGame()
    {
        if(!PhotonNetwork.isMessageQueueRunning)
        {
            PhotonNetwork.isMessageQueueRunning = true;
            EnterTime = Time.time;
        }

        UserManager.GetInstance().MatchStarted();
        EnterState(MatchState.InitMatch);
    }
    /// <summary>
    /// Removes the local player's networked object, if one exists, so the next SpawnPlayer creates
    /// a new player rather than respawning, then restarts from InitMatch.
    /// </summary>
    public void ClearLastMatch()
    {
        if(playerController != null)
        {
            DestroyPlayer();
            hasCreatedPlayer = false;
            Debug.Log("Player was already Spawned!");
        }
        EnterState(MatchState.InitMatch);
    }
    private void OnApplicationFocus(bool focus)
    {
        if (!focus && !Application.isEditor)
        {
        }
    }
    /// <summary>
    /// Going into the background on a device drops the Photon connection; the editor is left
    /// connected.
    /// </summary>
    private void OnApplicationPause(bool pauseState)
    {
        if (pauseState && !Application.isEditor)
        {
            PhotonNetwork.Disconnect();
        }
    }
    void Update()
    {
        matchStateMachine.Update();
    }
    /// <summary>
    /// Switches the local state machine first, then, on the master only, publishes the state as a
    /// byte in RoomState. OnMasterClientSwitched and OnPhotonPlayerDisconnected read that property
    /// back.
    /// </summary>
    public void EnterState(MatchState newState)
    {
        matchStateMachine.EnterState(allNetworkStates[(int)newState], true);
        matchState = newState;

        if (PhotonNetwork.isMasterClient)
        {
            Hashtable h = new Hashtable();
            h.Add("RoomState", (byte)newState);
            PhotonNetwork.room.SetCustomProperties(h);
        }

        Debug.Log(newState.ToString());
    }

    //Register Ready Players
    public void InitReady()
    {
        playerReady = new HashSet<int>();
        playerReady.Add(PhotonNetwork.player.ID);
    }
    /// <summary>
    /// Creates the ready set on first use, so the result is never below 1.
    /// </summary>
    public int amountOfPlayerReady()
    {
        if (playerReady == null)
        {
            InitReady();
        }

        return playerReady.Count;
    }

    /// <summary>
    /// Runs on the master when a client calls RequestValidation, and replies to that client with an
    /// RPC chosen by the current match state.
    /// </summary>
    [PunRPC]
    public void RegisterPlayer(int playerID)
    {
        bool value = false;
        PhotonPlayer reciever = PhotonPlayer.Find(playerID);

        // Before GameModeSetup the player is recorded as ready and told to wait. From MatchEnd
        // onward the player is sent the next level. In between, the match is running, so the
        // player joins with the shared start time.
        if (matchState < MatchState.GameModeSetup)
        {
            // While no ready set exists, the request is dropped and the client gets no reply.
            if (playerReady == null)
            {
                return;
            }
            
            // The set ignores duplicates, so repeated requests from one player count once.
            value = playerReady.Contains(playerID);
            if (!value)
            {
                playerReady.Add(playerID);
            }
            myView.RPC("WaitForMatch", reciever);            
        }
        else if(matchState >= MatchState.MatchEnd)
        {
            myView.RPC("MatchEnded", reciever, newLevelToLoad);
        }
        else
        {
            // GameStart is stored as a double network time and sent to clients as whole seconds.
            int gameStartTime = (int)(double)PhotonNetwork.room.CustomProperties["GameStart"];
            
            myView.RPC("Start_Or_Join_Game", reciever, gameStartTime);
        }

    }

    //RPC Functions
    public void CreateMatch()
    {
        // Only the master builds the match, through the active mode, and then starts it on every
        // client with the stored GameStart time.
        if (PhotonNetwork.isMasterClient)
        {
            gameModeModules[gameMode].InitializeMatch();

            int gameStartTime = (int)(double)PhotonNetwork.room.CustomProperties["GameStart"];

            myView.RPC("Start_Or_Join_Game", PhotonTargets.All, gameStartTime);
        }
    }

    //Send Request to MasterC lient for a Match Start
    public void RequestValidation()
    {
        // Asks the master to register this client; the reply is WaitForMatch, MatchEnded or
        // Start_Or_Join_Game.
        myView.RPC("RegisterPlayer", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
    }
    
    //Wait Function
    [PunRPC]
    public void WaitForMatch()
    {
        // Moves the client into WaitingForMaster only if it has not already gone past that state,
        // so a late reply cannot pull a client back.
        if(matchState <= MatchState.WaitingForMaster)
            EnterState(MatchState.WaitingForMaster);
    }
    /// <summary>
    /// Called by RegisterPlayer when a client joins after the match has ended; stores the level
    /// name the client should load next.
    /// </summary>
    [PunRPC]
    public void MatchEnded(string levelToLoad)
    {
        EnterState(MatchState.MatchEnd);
        newLevelToLoad = levelToLoad;
    }

    //Initalizing Match
    public void InitializeMatch()
    {
        // Cleared here and set again by OnPhotonCustomRoomPropertiesChanged when the master sees
        // the SetupMatch flag.
        matchSetupCompleted = false;

        object gameModeID;
        // The room's GameMode property picks the mode. Without it, the client leaves the room and
        // returns to the stats menu.
        if (PhotonNetwork.room.CustomProperties.TryGetValue("GameMode", out gameModeID))
        {
            // Resets the local player's kill, death, score and team properties, with the team set
            // to None so TeamRequest will assign one.
            Hashtable tmpPlayerHash = new Hashtable();
            tmpPlayerHash.Add("Kills", (byte)0);
            tmpPlayerHash.Add("Deaths", (byte)0);
            tmpPlayerHash.Add("Score", (byte)0);
            tmpPlayerHash.Add(150, (byte)100);
            tmpPlayerHash.Add("Team", (byte)Unbounded.Team.None);
            PhotonNetwork.player.SetCustomProperties(tmpPlayerHash);

            gameMode = (RougeGameManager.GameMode)(byte)gameModeID;

            // Unused mode keys are collected first and removed after the loop, because a
            // dictionary cannot be changed while it is being enumerated.
            List<RougeGameManager.GameMode> removeGameMode = new List<RougeGameManager.GameMode>();
            foreach (var game in gameModeModules)
            {
                if (game.Key == gameMode)
                    continue;
                removeGameMode.Add(game.Key);
                game.Value.DestroyMode();
            }

            for (int i = 0; i < removeGameMode.Count; i++)
            {
                gameModeModules.Remove(removeGameMode[i]);
            }
            gameModeModules[gameMode].Initialize(this);

            // Replays any room changes that arrived before the mode existed.
            if (cachePropertiesThatChanged.Count > 0)
            {
                gameModeModules[gameMode].RoomPropertiesChanged(cachePropertiesThatChanged);
            }
        }
        else
        {
            LeaveMatch();
            RougeGameManager.GetInstance().LoadLevel_Async(RougeGameManager.GameScenes.StatsMenu);
        }
    }
    public void GameModeSetup()
    {
        gameModeModules[gameMode].SetupGame(matchStartTime);
    }

    //Send Team Requests to master client
    public void RequestTeam()
    {
        // Asks the master for a team; the answer comes back as a change to this player's "Team"
        // property.
        myView.RPC("TeamRequest", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
    }

    //MasterClient joins the team and syncs its up
    [PunRPC]
    void TeamRequest(int playerID)
    {
        // Runs on the master. A team is chosen by the active mode only while the requester's team
        // is still None, so repeated requests do not move a player.
        PhotonPlayer requester = PhotonPlayer.Find(playerID);
        object teamObj;
        if (requester.CustomProperties.TryGetValue("Team", out teamObj))
        {
            Unbounded.Team requestedTeam = (Unbounded.Team)(byte)teamObj;
            if (requestedTeam == Unbounded.Team.None)
            {
                Unbounded.Team choosenTeam = gameModeModules[gameMode].SelectTeam(playerID);
                Hashtable h = new Hashtable() { };
                h.Add("Team", (byte)choosenTeam);
                // Writing the requester's property makes OnPhotonPlayerPropertiesChanged fire on
                // that client, where it is used during JoinTeam.
                requester.SetCustomProperties(h);
            }
        }
    }
    /// <summary>
    /// Enters InGame before spawning, because SpawnPlayer does nothing once the game is over and
    /// relies on the match being live.
    /// </summary>
    public void SetupComplete()
    {
        EnterState(MatchState.InGame);

        SpawnPlayer();
    }

    #region PublicFunctions
    public Transform GetPlayerTransform(int playerID)
    {
        if (allNetworkPlayers.ContainsKey(playerID))
        {
            return allNetworkPlayers[playerID].myTransform;
        }
        return null;
    }
    /// <summary>
    /// Passing -1 returns the local player's NetworkPlayer; any other ID is looked up among
    /// registered players, giving null if it is not found.
    /// </summary>
    public NetworkPlayer GetNetworkPlayer(int playerID = -1)
    {
        if (playerID == -1)
            return netPlayer;

        if (allNetworkPlayers.ContainsKey(playerID))
        {
            return allNetworkPlayers[playerID];
        }
        return null;
    }
    public Transform GetPlayerCameraTarget(int ID)
    {
        if (allNetworkPlayers.ContainsKey(ID))
            return allNetworkPlayers[ID].transform.GetComponent<PlayerController>().GetCameraTarget();
        else
            return null;
    }
    public Unbounded.Team getPlayerTeam(int playerID)
    {
        PhotonPlayer requester = PhotonPlayer.Find(playerID);
        return (Unbounded.Team)(byte)requester.CustomProperties["Team"];
    }
    /// <summary>
    /// An unknown ID returns a new zeroed PlayerKillStats that is not stored in killStats.
    /// </summary>
    public PlayerKillStats getKillStats(int ID)
    {
        if (killStats.ContainsKey(ID))
        {
            return killStats[ID];
        }
        return new PlayerKillStats();
    }
    public Transform getOwnerObject() => myPlayerTransform;
    #endregion

    //Spawn Info
    public void RegisterRemoteNetworkPlayer(int _ID, NetworkPlayer _player, bool isOwner)
    {
        // Reads the player's "Team" property, so the player must already have been given a team
        // when it registers.
        PhotonPlayer requester = PhotonPlayer.Find(_ID);
        Unbounded.Team reqTeam = (Unbounded.Team)(byte)requester.CustomProperties["Team"];

        if (!allNetworkPlayers.ContainsKey(_ID))
        {
            allNetworkPlayers.Add(_ID, _player);

            // Remote players are set up with their team and kept from colliding with the local
            // player. This is skipped if the local player has not spawned yet.
            if (!isOwner)
            {
                _player.InitializeRemoteNetworkPlayer(reqTeam);

                if (myPlayerTransform != null)
                {
                    Physics.IgnoreCollision(_player.myTransform.GetComponent<CharacterController>(), myPlayerTransform.GetComponent<CharacterController>());
                }

                // Join notices fire only after the first ten seconds, so players already in the
                // room when this client enters are not announced.
                if (Time.time > EnterTime + 10f)
                {
                    OnJoinedMatch?.Invoke(requester.NickName, true);
                }
            }
        }
        else
        {
            Debug.LogError("Bro, figure it out..Player was already added");
        }
    }
    /// <summary>
    /// The first call fetches a start point from the master and creates the player asynchronously.
    /// Later calls revive the existing player. Nothing happens after GameEnded.
    /// </summary>
    public void SpawnPlayer()
    {
        if (isGameOver)
        {
            return;
        }

        // hasCreatedPlayer is set before the spawn callback runs, so a second call made meanwhile
        // takes the respawn branch and returns early because OwnerGamePlayer is still null.
        if(!hasCreatedPlayer)
        {
            //Get Start Spawn Point
            SpawnManager.GetInstance().GetSpawnPointFromMaster(CreatePlayer);
            InitializeIndicators();
            hasCreatedPlayer = true;
        }
        else
        {
            // Returning here also skips OnPlayerSpawn.
            if (!OwnerGamePlayer)
                return;

            RespawnPlayer();
        }

        if(OnPlayerSpawn != null)
        {
            OnPlayerSpawn();
        }
    }
    /// <summary>
    /// Spawn callback for the first spawn. It creates the networked player object and stores its
    /// controller, NetworkPlayer and transform for the rest of the match.
    /// </summary>
    void CreatePlayer(SpawnManager.SpawnInfo spawnPoint)
    {
        Quaternion rot = Quaternion.LookRotation(spawnPoint.forward);
        // Keeps only the yaw of the spawn direction, so a forward vector that tilts up or down
        // still gives an upright player.
        rot = Quaternion.Euler(0, rot.eulerAngles.y, 0);
            //Spawn New Player
            OwnerGamePlayer = PhotonNetwork.Instantiate(playerPrefab, spawnPoint.position,
                 rot, 0);
        OwnerGamePlayer.name = OwnerGamePlayer.name + "LOCAL PLAYER";

        playerController = OwnerGamePlayer.GetComponent<PlayerController>();
        netPlayer = OwnerGamePlayer.GetComponent<NetworkPlayer>();
        myPlayerTransform = playerController.myTransform;
        netPlayer.InitializeNetworkPlayer(OwnerPlayersTeam);

        //Tell all other players about the new player
        foreach (var player in allNetworkPlayers)
        {
            // Remote players that registered before the local player existed are told about it
            // now.
            player.Value.InitializeRemoteAboutOwner();
        }
    }
    /// <summary>
    /// Refuses to revive a player that is neither dead nor disabled, and logs an error instead.
    /// </summary>
    void RespawnPlayer()
    {
        if(!netPlayer.isDead && !netPlayer.isDisabled)
        {
            Debug.LogError("Trying to respawn while you are active is FORBIDDEN!");
            return;
        }

        SpawnManager.GetInstance().GetSpawnPointFromMaster(SetPlayer);
    }
    void SetPlayer(SpawnManager.SpawnInfo spawnPoint)
    {
        netPlayer.RevivePlayer(spawnPoint.position, spawnPoint.forward);
    }

    /// <summary>
    /// PhotonNetwork.Destroy removes the object on every client.
    /// </summary>
    void DestroyPlayer()
    {
        if (OwnerGamePlayer != null)
        {
            PhotonNetwork.Destroy(OwnerGamePlayer);
        }
    }

    //Initialize Enemey Names Over Their Heads
    //This is for late joiners
    public void InitializeIndicators()
    {
        // Puts name indicators on every player already registered; players who register later are
        // not covered by this loop.
        foreach (var r in allNetworkPlayers)
        {
            r.Value.SetIndicator();
        }
    }

    /// <summary>
    /// Called with Photon IDs. A kill where killer and victim are the same player is ignored.
    /// </summary>
    public void RegisterKill(int killerID, int victimID, bool headShot)
    {
        PhotonPlayer victim         = PhotonPlayer.Find(victimID); 
        PhotonPlayer killer         = PhotonPlayer.Find(killerID); 
        
        if (victimID == killerID) {
            return;
        }

        // The active mode builds the property updates for both players, and these are written back
        // to the two players' properties.
        RegisterKillData registerKill   = gameModeModules[gameMode].RegisterKill(killer, victim, headShot);
        
        victim.SetCustomProperties(registerKill.deadPlayerHash);
        killer.SetCustomProperties(registerKill.killerHash);

        gameModeModules[gameMode].GameModeKillHandler(killer, victim);
        
        // Every client shows the kill using the killer's team, read after the update above; 0 is
        // passed as the weapon.
        myView.RPC("ShowKillFeed", PhotonTargets.All, killerID, victimID, (byte)killer.CustomProperties["Team"], (byte)0);

        modeEvents?.Invoke(GameModeEventCode.RegisterKill);
    }
    /// <summary>
    /// Reports the kill to the PlayFab cloud script. A failure with HTTP code 0 is treated as a
    /// lost connection and is not retried.
    /// </summary>
    public void RegisterKill(string _killerPlayfabId, string _victimPlayfabId, bool _headShot, int attempts = 0)
    {
        ExecuteCloudScriptRequest _scriptRequest = new ExecuteCloudScriptRequest()
        {
            FunctionName        = "RegisterKill",
            FunctionParameter   = new { killer = _killerPlayfabId, victim = _victimPlayfabId ,headShot = _headShot}
        };
        PlayFabClientAPI.ExecuteCloudScript(_scriptRequest,
            result =>
            {
                Debug.Log("Kill updated!");
                return;
            },
            error =>
            {
                if(error.HttpCode == 0)
                {
                    NetworkConnector.GetInstance().LostConnection();
                    return;
                }

                Debug.Log("Trying again!! Attempt: " + attempts);
                attempts++;
                // attempts starts at 0. The first failure raises it to 1 and sends the request
                // again; a second failure raises it to 2 and gives up. That makes at most two
                // requests.
                if(attempts < 2)
                {
                    RegisterKill(_killerPlayfabId, _victimPlayfabId, _headShot, attempts);
                }
                else
                {
                    
                    Debug.Log("Tried too much.. i am done!");
                }
                return;
            }
        );

        return;
    }

    /// <summary>
    /// A playerID of -1 ends the match with no winner (team None). Any other ID makes that player
    /// the winner, with team Free.
    /// </summary>
    public void EndGame_Free(int playerID)
    {
        ffa_WinnderID = playerID;
        winningTeam = (ffa_WinnderID == -1) ? Unbounded.Team.None : Unbounded.Team.Free;
        EnterState(MatchState.MatchEnd);
    }
    public void EndGame_Team( Unbounded.Team _winningTeam)
    {
        winningTeam = _winningTeam;
        EnterState(MatchState.MatchEnd);
    }

    /// <summary>
    /// Only the master broadcasts events. Every client, the master included, hands them to its
    /// active mode.
    /// </summary>
    public void SendEvent(byte eventCode, byte[] content = null)
    {
        if (!PhotonNetwork.isMasterClient)
            return;

        myView.RPC("_recieveEvent", PhotonTargets.All, eventCode, content);
    }
    [PunRPC]
    void _recieveEvent(byte eventCode, byte[] content = null)
    {
        gameModeModules[gameMode].RecieveEvent_FromMatch(eventCode, content);
    }
    /// <summary>
    /// Sends the local side's score and the opposing score, both taken from the active mode.
    /// </summary>
    public void UpdateScoreBoardEvent()
    {
        matchEvents?.Invoke(MatchEventCode.UpdateScoreBoard, new object[] { getOwnerScore(), getOtherScore() });
    }

    /// <summary>
    /// Marks the game as over so SpawnPlayer stops, removes the local player, and shows the game
    /// over view.
    /// </summary>
    public void GameEnded()
    {
        isGameOver = true;
        DestroyPlayer();

        // The master closes the room and hides it from room lists, so no one can join a finished
        // match.
        if(PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.IsOpen = false;
            PhotonNetwork.room.IsVisible = false;
        }

        // In free for all the winner is matched by player ID, otherwise by comparing the local
        // team with winningTeam.
        if(gameMode == RougeGameManager.GameMode.FreeForAll)
        {
            didWin = (PhotonNetwork.player.ID == ffa_WinnderID) ? true : false;
        }
        else
        {
            didWin = (OwnerPlayersTeam == winningTeam) ? true : false;
        }

        UserManager.GetInstance().MatchEnded(didWin);

        GameCameraRig.GetInstance().SetContraint(gameOverCameraHolder);

        InGamePageManager _pageRef = PageManager.GetInstance() as InGamePageManager;
        _pageRef.OpenPage(InGamePageManager.Pages.GameOverPage, false);
    }

    /// <summary>
    /// Publishes the next level as the room's LevelName. Every client receives the change in
    /// OnPhotonCustomRoomPropertiesChanged and loads the level once it is at MatchEnd or later.
    /// </summary>
    public void MasterClientRestartGame()
    {
        Hashtable h = new Hashtable(){
            { "LevelName", newLevelToLoad }
        };
        PhotonNetwork.room.SetCustomProperties(h);
    }
    /// <summary>
    /// Sets the next level to the current scene, so the same map is played again.
    /// </summary>
    public void GetNewLevel()
    {
        newLevelToLoad = SceneManager.GetActiveScene().name;
    }
    [PunRPC]
    public void LoadNewLevel()
    {

    }
    /// <summary>
    /// Pauses Photon's message queue so RPCs are not handled while the scene loads; StartGame
    /// resumes it.
    /// </summary>
    void LoadNewMatchLevel()
    {
        PhotonNetwork.isMessageQueueRunning = false;
        SceneManager.LoadScene(newLevelToLoad);
    }


    //Game Event RPC'z
    [PunRPC]
    void ShowKillFeed(int killerID, int victimID, byte kTeam, byte wep)
    {
        // Looks up both players and raises the kill feed event only if there are listeners.
        if(OnKillFeed != null)
        {
            PhotonPlayer victim = PhotonPlayer.Find(victimID);
            PhotonPlayer killer = PhotonPlayer.Find(killerID);
            Unbounded.Team killerTeam = (Unbounded.Team)kTeam;

            OnKillFeed?.Invoke(killer.NickName, victim.NickName, killerTeam, wep);
        }
    }
    /// <summary>
    /// Records a kill by the local player against the victim ID, raises the kill events, and
    /// reports the kill to the user manager.
    /// </summary>
    public void AddKill(int victim, bool headShot, int weaponIndex = -1)
    {
        //Add Kill to the dictionary
        if (killStats.ContainsKey(victim))
        {
            killStats[victim].kill++;
        }
        else
        {
            PlayerKillStats ps = new PlayerKillStats();
            ps.kill++;
            killStats.Add(victim, ps);
        }

        matchEvents?.Invoke(MatchEventCode.KillEvent);
        KillEvent?.Invoke();
        Kill_int_Event?.Invoke(headShot ? 1 : 0);
        // A weaponIndex of -1 means the local player's current weapon.
        UserManager.GetInstance().AddPlayerKill((weaponIndex == -1) ? netPlayer.WeaponIndex : weaponIndex, headShot);
    }

    public void AddAssist(int amount)
    {
        // Keeps the assist amount between 10 and 70. For example, 5 becomes 10, 40 stays 40 and 90
        // becomes 70.
        amount = Mathf.Clamp(amount, 10, 70);

        UserManager.GetInstance().AddPlayerAssit(amount);

        AssistEvent?.Invoke(amount);
    }

    /// <summary>
    /// Records a death of the local player. A death caused by the local player is not added to
    /// killStats, but the death events and the user manager report still run.
    /// </summary>
    public void AddDeath(int killer)
    {
        if(killer != PhotonNetwork.player.ID)
        {
            if (killStats.ContainsKey(killer))
            {
                killStats[killer].killed++;
            }
            else
            {
                PlayerKillStats ps = new PlayerKillStats();
                ps.killed++;
                killStats.Add(killer, ps);
            }
        }
        OnPlayerDead?.Invoke(killer);
        UserManager.GetInstance().AddPlayerDeath();
    }

    public bool teamMode()
    {
        return (gameMode == RougeGameManager.GameMode.TeamDeathMatch);
    }

    public void LeaveMatch()
    {
        PhotonNetwork.LeaveRoom();
    }

    //Chat
    public void sendChat(string message, bool isGlobalChat)
    {
        myView.RPC("Chat", PhotonTargets.All, PhotonNetwork.player.ID, message, isGlobalChat);
    }

    /// <summary>
    /// Returns the team's players sorted by kills, highest first. Free and None return all players.
    /// Any other team value returns an empty list.
    /// </summary>
    public List<PhotonPlayer> getPlayerScore(Unbounded.Team _pTeam)
    {
        List<PhotonPlayer> players = new List<PhotonPlayer>();
      

        switch (_pTeam)
        {
            case Unbounded.Team.Red:
                players = MatchNetworkManager.GetInstance().GetPlayerInRed;
                players.Sort(GetSortPlayerByKills);
                break;

            case Unbounded.Team.Blue:
                players = MatchNetworkManager.GetInstance().GetPlayerInBlue;
                players.Sort(GetSortPlayerByKills);
                break;
            case Unbounded.Team.Free:
            case Unbounded.Team.None:
                players = MatchNetworkManager.GetInstance().GetPlayerList;
                players.Sort(GetSortPlayerByKills);
                break;

            default:
                break;
        }
        return players;
    }
    /// <summary>
    /// Red and Blue return their team scores; None and Free return the top player score; any other
    /// value returns 0.
    /// </summary>
    public int getTeamScore(Unbounded.Team _pTeam)
    {
        int score = 0;
        switch (_pTeam)
        {
            case Unbounded.Team.Red:
                score = RedScore;
                break;

            case Unbounded.Team.Blue:
                score = BlueScore;
                break;

            case Unbounded.Team.None:
            case Unbounded.Team.Free:
                score = TopPlayerScore;
                break;
        }

        return score;
    }

    public int getGameTime()
    {
        return gameModeModules[gameMode].GameTime;
    }

    public int getOwnerScore()
    {
        return gameModeModules[gameMode].ownerScore;
    }

    public int getOtherScore()
    {
        return gameModeModules[gameMode].otherScore;
    }

    public int getGoalScore()
    {
        return gameModeModules[gameMode].MaxScore;
    }

    /// <summary>
    /// Sorts in descending order of kills. For example, 3 kills for player1 and 5 for player2
    /// returns 2, so player2 comes first. If either player has no Kills value, the pair counts as
    /// equal.
    /// </summary>
    private static int GetSortPlayerByKills(PhotonPlayer player1, PhotonPlayer player2)
    {
        if (player1.CustomProperties["Kills"] != null)
        {
            if (player2.CustomProperties["Kills"] != null)
            {
                return (byte)player2.CustomProperties["Kills"] - (byte)player1.CustomProperties["Kills"];
            }
        }

        return 0;
    }

    /// <summary>
    /// Modes that come after FreeForAll in the enum read the red and blue scores; other modes read
    /// only topPlayerScore. The needed property must exist in the room.
    /// </summary>
    private void UpdateTeamScore()
    {
        if (gameMode > RougeGameManager.GameMode.FreeForAll)
        {
            _redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
            _blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];
        }
        else
        {
            _topPlayerScore = (byte)PhotonNetwork.room.CustomProperties["topPlayerScore"];
        }
    }

    /// <summary>
    /// Sent by the master to one late joiner or to all clients. It raises the join events, sets the
    /// shared start time and the scores, and moves into GameModeSetup.
    /// </summary>
    [PunRPC]
    void Start_Or_Join_Game(int _gameStartTime)
    {
        Debug.Log("Joim Match");
        modeEvents?.Invoke(GameModeEventCode.JoinMatch);
        matchEvents?.Invoke(MatchEventCode.JoinMatch);

        // The same start time drives both the countdown in GameTime and the value passed to the
        // mode in GameModeSetup.
        _gameTime = _gameStartTime; //Match Timer

        matchStartTime = _gameStartTime; //When Match Starts

        UpdateTeamScore();
        EnterState(MatchState.GameModeSetup);
    }

    /// <summary>
    /// Runs on every client. sameTeam is false in free for all, and localPlayer tells whether this
    /// client sent the message.
    /// </summary>
    [PunRPC]
    public void Chat(int pID, string message, bool globalChat)
    {
        PhotonPlayer requester = PhotonPlayer.Find(pID);
        string pName = requester.NickName;
        Unbounded.Team pTeam = (Unbounded.Team)(byte)requester.CustomProperties["Team"];

        bool sameTeam = gameMode != RougeGameManager.GameMode.FreeForAll && pTeam == OwnerPlayersTeam;

        if (globalChat)
        {
            //GlobalChat
            if(OnGlobalChat != null)
            {
                OnGlobalChat?.Invoke(pName, message, sameTeam, PhotonNetwork.player == requester);
            }
            else
            {
                // With no global chat listener, the message is only logged.
                Debug.Log(pName + ": " + message + " {" + pTeam + "}");
            }        }
        else
        {
            // Team chat is dropped in free for all, and on clients that are not on the sender's
            // team.
            if(gameMode != RougeGameManager.GameMode.FreeForAll)
            {
               
                if(OnTeamChat != null && sameTeam)
                {
                        OnTeamChat?.Invoke(pName, message, sameTeam, PhotonNetwork.player == requester);
                }
            }
        }
    }
    
    //PHOTON FUNCTIONS
    public bool isKeyInHash(Hashtable hash, params string[] allKey)
    {
        // Returns true as soon as any of the given keys is present; an empty key list gives false.
        for (int i = 0; i < allKey.Length; i++)
        {
            if (hash.ContainsKey(allKey[i]))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Only the client that became master acts. It reads the last published RoomState and resumes
    /// from a state it can run itself.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("Master Client Change");
        bool localClient = newMasterClient.ID == PhotonNetwork.player.ID;
        
        if(!localClient)
        {
            return;
        }
        Debug.Log("We are the new master client");
        //Reset Match
        object obj;
        if (PhotonNetwork.room.CustomProperties.TryGetValue("RoomState", out obj))
        {
            MatchState roomState = (MatchState)(byte)obj;

            // Any waiting or setup state restarts from InitMatch. GameModeSetup and JoinTeam are
            // entered again as they are. MatchEnd is entered again. InGame and LoadLevel stay as
            // they are. A missing RoomState also restarts from InitMatch.
            switch (roomState)
            {
                case MatchState.InitMatch:
                case MatchState.Waiting:
                case MatchState.WaitingForPlayers:
                case MatchState.WaitingForMaster:
                case MatchState.SettingUpMatch:
                    EnterState(MatchState.InitMatch);
                    break;
                case MatchState.GameModeSetup:
                case MatchState.JoinTeam:
                    EnterState(roomState);
                    break;
                case MatchState.InGame:
                    break;
                case MatchState.MatchEnd:
                    EnterState(MatchState.MatchEnd);
                    break;
                case MatchState.LoadLevel:
                    break;
                default:
                    break;
            }
        }
        else
        {
            EnterState(MatchState.InitMatch);
        }
    }
    public override void OnDisconnectedFromPhoton()
    {
        
    }
    /// <summary>
    /// Handles room property changes in this order: setup check on the master, scores, next level,
    /// then passing the change to the game mode or caching it.
    /// </summary>
    public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // While the master is setting up the match, a GameStart change with SetupMatch equal
            // to 1 marks setup as done and starts the mode's setup.
            if (matchState == MatchState.SettingUpMatch)
            {
                if (isKeyInHash(propertiesThatChanged, "GameStart"))
                {
                    object obj;

                    if (PhotonNetwork.room.CustomProperties.TryGetValue("SetupMatch", out obj))
                    {
                        byte setupAgain = (byte)obj;

                        if (setupAgain == 1)
                        {
                            matchSetupCompleted = true;
                            gameModeModules[gameMode].InitilizeSetup();
                            Debug.Log("Match Setup Complete");
                        }
                    }
                    else
                    {
                        // A GameStart change with no SetupMatch property makes the match start
                        // over from scratch, and the rest of this handler is skipped.
                        Debug.Log("Major Error!!!!!! Initilizing Match Again");
                        ClearLastMatch();
                        StartGame();
                        return;
                    }
                }
            }
        }

        //Update MatchScore
        if (scoreChanged(propertiesThatChanged))
        {
            UpdateTeamScore();
        }

        // The level name is always stored. Clients that have reached MatchEnd load it right away,
        // and others keep it for later.
        if(propertiesThatChanged.ContainsKey("LevelName"))
        {
            newLevelToLoad = (string)propertiesThatChanged["LevelName"];
            
            if(matchState >= MatchState.MatchEnd)
            {
                LoadNewMatchLevel();
            }
        }

        // Before WaitingForMaster no mode has been chosen, so changes are kept for InitializeMatch
        // instead of being passed on.
        if (matchState < MatchState.WaitingForMaster)
        {
            cachePropertiesThatChanged.Merge(propertiesThatChanged);
        }
        else
        {
            gameModeModules[gameMode].RoomPropertiesChanged(propertiesThatChanged);
        }
    }
    /// <summary>
    /// Team deathmatch watches the red and blue scores; every other mode watches topPlayerScore.
    /// </summary>
    private bool scoreChanged(Hashtable propertiesThatChanged)
    {
        if (gameMode == RougeGameManager.GameMode.TeamDeathMatch)
        {
            return (propertiesThatChanged.ContainsKey("RedScore") || propertiesThatChanged.ContainsKey("BlueScore"));
        }
        else
        {
            return (propertiesThatChanged.ContainsKey("topPlayerScore"));
        }
    }

    /// <summary>
    /// Photon passes the changed player and its changed properties as a two-element array.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
        Hashtable updatedProps = playerAndUpdatedProps[1] as Hashtable;

        //Set Local Team
        if(matchState == MatchState.JoinTeam)
        {
            // During JoinTeam, once the local player's Team is set to a real team, that team is
            // stored and the mode starts the local game. A team of None is ignored.
            object obj;
            if (player == PhotonNetwork.player)
            {
                if (updatedProps.TryGetValue("Team", out obj))
                {
                    if ((byte)obj == (int)Unbounded.Team.None)
                        return;

                    OwnerPlayersTeam = (Unbounded.Team)(byte)obj;

                    gameModeModules[gameMode].StartLocalGame();
                    // This call has no null check, so at least one matchEvents listener must be
                    // attached by the time a team is assigned.
                    matchEvents.Invoke(MatchEventCode.JoinMatch);
                }
            }
        }

        if (PlayerPropertyChange != null)
        {
            PlayerPropertyChange();
        }
    }

    public override void OnPhotonPlayerConnected( PhotonPlayer newPlayer)
    {
    }
    /// <summary>
    /// Clears the departed player from the ready set (on the master, before SettingUpMatch), from
    /// the registered players and from killStats, then raises a leave notice.
    /// </summary>
    public override void OnPhotonPlayerDisconnected( PhotonPlayer otherPlayer)
    {
        // Any exception is caught and logged, and the steps after the failing one are skipped.
        try
        {
            object obj;
            if (PhotonNetwork.isMasterClient && PhotonNetwork.room.CustomProperties.TryGetValue("RoomState", out obj))
            {
                MatchState roomState = (MatchState)(byte)obj;

                if (roomState < MatchState.SettingUpMatch && playerReady.Contains(otherPlayer.ID))
                {
                    playerReady.Remove(otherPlayer.ID);
                }
            }

            if (allNetworkPlayers.ContainsKey(otherPlayer.ID))
            {
                allNetworkPlayers.Remove(otherPlayer.ID);
            }
            if (killStats.ContainsKey(otherPlayer.ID))
            {
                killStats.Remove(otherPlayer.ID);
            }

            if(OnJoinedMatch != null)
            {
                OnJoinedMatch(otherPlayer.NickName, false);
            }
        }
        catch
        {
            Debug.Log("Error on OnPhotonPlayerDisconnected");
        }
    }

    /// <summary>
    /// joined is true for a player entering and false for a player leaving.
    /// </summary>
    public delegate void JoinMath(string pName, bool joined);
    public static event JoinMath OnJoinedMatch;
}
