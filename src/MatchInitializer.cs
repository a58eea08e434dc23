/*
 * Sets up a match scene. Awake registers this object as the singleton and resets the player list.
 * Start shows the UI and, if spawning is on, picks one of two paths. The test path hides the fade
 * screen and runs StartTestGame, which connects to Photon; the lobby-join and room-join callbacks
 * then create a room and spawn a networked player. The networked path shows the fade screen and
 * hands off to MatchNetworkManager.StartGame. SpawnPlayer instead clones playerGO locally, without
 * Photon.
 */
using System.Collections.Generic;
using Unbounded;
using UnityEngine;
using PrivaRex;

//this class initializes a new match
public class MatchInitializer : NetworkSingleton<MatchInitializer>
{
    //params
    public RougeGameManager.GameMode gameMode;
    public List<Transform> spawnPoints;
    public GameObject playerGO;

    public NetworkPlayer networkPlayer;
    public int sendRateSerialization = 10;

    public PlayerController playerController;
    //does the player spawn in this level

    public bool doSpawn = true;
    [Space(5f)]
    public string PhotonDebug;
    public string playerPrefab;
    
    //holds all players
    [Space(5f)] public List<Transform> allPlayers;

    [Space(10f)] public GameObject UIGameObject;
    
    void Awake()
    {
        // Set in Awake so that any lookup made from a Start method already finds this instance.
        NetworkSingleton<MatchInitializer>.instance = this;
        
        // A fresh list replaces any serialized one, so RegisterPlayer always starts from empty.
        allPlayers = new List<Transform>();
    }

    public GameObject fadeComponentGo;
    void Start()
    {
        if (UIGameObject && !UIGameObject.activeInHierarchy)
        {
            UIGameObject.SetActive(true);
        }
        
        // With doSpawn off, the UI is still activated, but no connection, preload or game start
        // happens.
        if (!doSpawn)
        {
            return;
        }
        //Start the game if we are in debug mode!
        if (!RougeGameManager.GetInstance() || RougeGameManager.GetInstance().isTesting || 
            (!RougeGameManager.GetInstance().isTesting && !PhotonNetwork.connectedAndReady))
        {
            // The test path runs when there is no game manager, when it is testing, or when Photon
            // is not connected and ready; for example, a manager that is not testing with Photon
            // ready takes the networked path.
            if(fadeComponentGo && fadeComponentGo.activeInHierarchy)
            {
                fadeComponentGo.SetActive(false);
            }
            else
            {
                // A missing page manager or fade component throws here; the catch logs it so
                // startup continues.
                try
                {
                    this.fadeComponentGo = PageManager.GetInstance().screenFadeComponent.gameObject;
                    this.fadeComponentGo.SetActive(false);
                }
                catch
                {
                    Debug.Log("Fade Component is disabled");
                }
            }
            try
            {
                // The "preLoad" key defaults to 1 when never saved, so preloading is on unless it
                // was stored as 0.
                if (PlayerPrefs.GetInt("preLoad", 1) == 1)
                {
                    PreloaderManager.GetInstance().PreloadGameObjects(this.StartTestGame);
                }
                else
                {
                    Invoke("StartTestGame", 0.25f);
                }
            }
            catch
            {
                Debug.Log("Something went wrong with preloading gameobjects");
                // Any exception from the preloader falls back to a delayed start so the game still
                // begins.
                Invoke("StartTestGame", 0.25f);
            }
        }
        else
        {
            
            if(fadeComponentGo && !fadeComponentGo.activeInHierarchy)
            {
                fadeComponentGo.SetActive(true);
            }
            else
            {
                // This branch has no catch, so a missing page manager throws out of Start and
                // StartGame is never reached.
                this.fadeComponentGo = PageManager.GetInstance().screenFadeComponent.gameObject;
                this.fadeComponentGo.SetActive(true);
            }
            try
            {
                if (PlayerPrefs.GetInt("preLoad", 1) == 1)
                {
                    PreloaderManager.GetInstance().PreloadGameObjects(this.StartGame);
                }
                else
                {
                    Invoke("StartGame", 0.25f);
                }
            }
            catch
            {
                Debug.Log("Something went wrong with preloading gameobjects");
                Invoke("StartGame", 0.25f);
            }

            
        }
        
    }

    /// <summary>Used to start a game from the NetworkTestingManager only (DEPRECIATED)</summary>
    void StartTestGame()
    {
        Debug.Log("Starting test game");
        if (this.fadeComponentGo)
            this.fadeComponentGo.SetActive(false);
        // Connecting starts the Photon flow that continues in OnJoinedLobby and then OnJoinedRoom.
        this.Connect();
        Application.targetFrameRate = 60;
    }

    /// <summary>The main function called when we need to start the game</summary>
    void StartGame()
    {
        NetworkSingleton<MatchNetworkManager>.GetInstance().StartGame();
    }

    void Update()
    {
        
    }

    public void RegisterPlayer(Transform player)
    {
        this.allPlayers.Add(player);
    }

    void Connect()
    {
        // The integer overload excludes the upper bound, so the suffix runs from 100 to 799.
        PhotonNetwork.playerName = "localPlayer" + Random.Range(100,800).ToString();
        // The argument is the game version, so only clients passing the same string are grouped
        // together.
        PhotonNetwork.ConnectUsingSettings(SystemInfo.deviceUniqueIdentifier);
    }

    //this method is called on connecting to the master
    public override void OnJoinedLobby()
    {
        //get max players from settings
        int maxPlayers = 10;
        try
        {
            // If the settings lookup throws, maxPlayers stays 10; any mode other than FreeForAll
            // reads the team deathmatch limit.
            maxPlayers = gameMode == RougeGameManager.GameMode.FreeForAll
                ? GameSettingsManager.GetInstance().gameModeSettings.freeForAllMatchSettings.MaxPlayer
                : GameSettingsManager.GetInstance().gameModeSettings.teamDeathMatchSettings.MaxPlayer;
        }
        catch
        {
            Debug.Log("No Settings manager, probably in testMode");
        }

        NetworkSingleton<PhotonNetworkManager>.GetInstance().CreateRoom((int) gameMode, maxPlayers, "myRoom", "thisMap");
    }

    //called when connected to master
    public override void OnConnectedToMaster()
    {
    }

    //called when player joins the room
    public override void OnJoinedRoom()
    {
        // With doSpawn off, joining a room spawns nothing.
        if (!doSpawn)
        {
            return;
        }
        NetSpawnPlayer();
    }

    //single player mode instantiation of player
    public void NetSpawnPlayer()
    {
        //get random spawn position
        Transform t = spawnPoints[Random.Range(0, spawnPoints.Count)];
        // Only yaw is kept so the player stands upright; a spawn point at (10, 90, 5) gives (0,
        // 90, 0).
        Quaternion rot = Quaternion.Euler(0f, t.eulerAngles.y, 0f);
        // The networked instance overwrites playerGO, which SpawnPlayer later clones.
        this.playerGO = PhotonNetwork.Instantiate(this.playerPrefab, t.position, rot, 0);
        networkPlayer = playerGO.GetComponent<NetworkPlayer>();

        networkPlayer.InitializeNetworkPlayer(Team.Free);
    }

    public NetworkPlayer SpawnPlayer()
    {
        // The exclusive upper bound lets every index be picked; an empty list throws.
        Transform t = spawnPoints[Random.Range(0, spawnPoints.Count)];
        Quaternion rot = Quaternion.Euler(0f, t.eulerAngles.y, 0f);

        var go =  Instantiate(this.playerGO, t.position, rot);
        networkPlayer = go.GetComponent<NetworkPlayer>();
        networkPlayer.InitializeNetworkPlayer(Team.Free);
        playerController = go.GetComponent<PlayerController>();
        return networkPlayer;
    }
}
