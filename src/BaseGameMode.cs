/*
 * Base for networked match modes built on Photon: it keeps the match clock from a shared start
 * time, closes the room late in the match, ends the match on timeout, and passes setup, events and
 * kills to virtual hooks that subclasses override. Initialize hands in a MatchNetworkManager and
 * initializes every listed mode dependent; that manager then receives outgoing events and state
 * changes. A network match starts when the master writes room properties in InitializeMatch, and
 * each client later reads the GameStart property in InitilizeSetup; a local match starts through
 * StartLocalGame. Only the master client closes the room and calls TimeEndGame, while ModeUpdate
 * runs on every client each frame of a running match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public abstract class BaseGameMode : Photon.PunBehaviour
{
    /// <summary>
    /// Set true only by InitilizeSetup; StartLocalGame leaves it as it was.
    /// </summary>
    public bool active { get; private set; }
    public bool gameEnded { get; protected set; }
    [HeaderAttribute("Base variables")]
    public RougeGameManager.GameMode gameMode;

    public int MaxScore = 2000;
    public int MatchLength = 600;
    public int MinJoinTime = 60;

    public int ownerScore;
    public int otherScore;

    [ShowInInspector]
    public int GameTime
    {
        get
        {
            // Seconds left, counted from the shared Photon clock so all clients agree, clamped at
            // 0, and a fixed 10 before the match starts. Example: MatchLength 600 with 125 s
            // elapsed gives 475, shown as Miniutes "7" and Seconds "55".
            return startedMatch ? Mathf.Max(0, MatchLength - (int)(PhotonNetwork.time - gameStartTime)) : 10;
        }
    }
    public string Miniutes
    {
        get
        {
            return (GameTime / 60).ToString();
        }
    }
    public string Seconds
    {
        get
        {
            // Pads to two digits, so 5 seconds shows as "05".
            return (GameTime % 60).ToString().PadLeft(2, '0');
        }
    }
    /// <summary>
    /// Each entry is cast to ModeDependent; entries that aren't one log a warning and are skipped
    /// by both Initialize and DestroyMode.
    /// </summary>
    public List<MonoBehaviour> modeDependents;
    protected double gameStartTime;
    protected MatchNetworkManager matchNetworkManager;
    protected PhotonView myView;
    [ShowInInspector]
    protected bool _isMasterClient;

    protected bool isInitialized = false;
    protected bool startedMatch = false;

    /// <summary>
    /// Lets Awake and Initialize share BaseInit so it runs once, whichever of them comes first.
    /// </summary>
    bool hasBaseInit = false;

    [ShowInInspector]
    protected bool hasClosedMatch = false;
    [ShowInInspector]
    public bool isMasterClient { get { return PhotonNetwork.isMasterClient; } }

    void BaseInit()
    {
        active = false;
        hasClosedMatch = false;
        // gameEnded starts true, so Update does nothing until a start method clears it.
        gameEnded = true;
        startedMatch = false;
        isInitialized = false;
        hasBaseInit = true;
    }

    public void Awake()
    {
        if (!hasBaseInit)
        {
            BaseInit();
        }
    }

    public void Initialize(MatchNetworkManager _matchNetworkManager)
    {
        if (!hasBaseInit)
        {
            BaseInit();
        }

        myView = GetComponent<PhotonView>();

        matchNetworkManager = _matchNetworkManager;

        // Zero means no start time yet; Update checks for it when the clock runs out.
        gameStartTime = 0.0;
        for (int i = 0; i < modeDependents.Count; i++)
        {

            ModeDependent modeDepend = (modeDependents[i] as ModeDependent);
            if (modeDepend == null)
            {
                Debug.LogWarning("Object does not implement modeDepended interface");
                continue;
            }
            modeDepend.Initialize();

        }

        isInitialized = true;
    }
    public void DestroyMode()
    {
        for (int i = 0; i < modeDependents.Count; i++)
        {
            ModeDependent modeDepend = (modeDependents[i] as ModeDependent);
            if (modeDepend == null)
            {
                Debug.LogWarning("Object does not implement modeDepended interface");
                continue;
            }
            modeDepend.DestroyMode();
        }

        // The whole GameObject is destroyed only after every dependent has been told.
        Object.Destroy(this.gameObject);
    }

    //call form matchNetworkManager -- local game
    public void StartLocalGame()
    {
        // The manager enters InGame first, then the mode is marked started and LocalStart runs,
        // and only then is setup reported complete.
        matchNetworkManager.EnterState(MatchNetworkManager.MatchState.InGame);
        startedMatch = true;
        gameEnded = false;
        LocalStart();
        matchNetworkManager.SetupComplete();
    }

    public void InitializeMatch()
    {


        //setast room properties (MASTER_CLIENT)
        if (PhotonNetwork.isMasterClient)
        {

            // The subclass's properties and the SetupMatch flag go out together in one
            // SetCustomProperties call.
            Hashtable roomCustomProperties = SetupPhotonRoomProperties();

            roomCustomProperties.Add("SetupMatch", (byte)1);
            PhotonNetwork.room.SetCustomProperties(roomCustomProperties);

            _isMasterClient = true;
        }
    }

    public void InitilizeSetup()
    {

        // Requires the GameStart room property to exist and hold a double; the cast throws
        // otherwise.
        gameStartTime = (double)PhotonNetwork.room.CustomProperties["GameStart"];
        startedMatch = true;
        active = true;
        gameEnded = false;
    }

    protected void SendEvent(byte eventCode, byte[] content = null)
    {
        matchNetworkManager.SendEvent(eventCode, content);
    }

    public void RecieveEvent_FromMatch(byte eventCode, byte[] content = null)
    {
        RecieveEvent(eventCode, content);
    }

    public void Update()
    {
        if (!gameEnded && startedMatch)
        {

            if (PhotonNetwork.isMasterClient)
            {
                if (!hasClosedMatch)
                {
                    // Closes and hides the room once, when fewer than MinJoinTime seconds remain;
                    // with 600 and 60 that is just after 540 s elapsed.
                    if (GameTime < MinJoinTime)
                    {
                        PhotonNetwork.room.IsOpen = false;
                        PhotonNetwork.room.IsVisible = false;
                        hasClosedMatch = true;
                    }
                }
                if (GameTime <= 0)
                {
                    // A zero start time means no start was received, so the master clears the last
                    // match and starts a new game instead of ending it, and skips ModeUpdate this
                    // frame.
                    if(gameStartTime == 0.0)
                    {
                        startedMatch = false;
                        matchNetworkManager.ClearLastMatch();
                        matchNetworkManager.StartGame();
                        Debug.Log("Weird bug where you end the game instead of start. I guess this is the fix");
                        return;
                    }

                    // Runs once, since setting gameEnded stops this whole block on later frames.
                    TimeEndGame();
                    gameEnded = true;
                }
            }

            ModeUpdate();
        }
    }

    /// <summary>
    /// True if any listed key is present; false when no keys are given.
    /// </summary>
    public bool isKeyInHash(Hashtable hash, params string[] allKey)
    {
        for (int i = 0; i < allKey.Length; i++)
        {
            if (hash.ContainsKey(allKey[i]))
            {
                return true;
            }
        }
        return false;
    }

    protected virtual void LocalStart()
    {

    }

    //PHOTON
    protected virtual Hashtable SetupPhotonRoomProperties()
    {
        return new Hashtable();
    }
    public virtual void SetupGame(float matchStartTime)
    {
        gameStartTime = matchStartTime;
    }

    [PunRPC]
    public virtual Unbounded.Team SelectTeam(int playerID)
    {
        return Unbounded.Team.None;
    }

    public virtual RegisterKillData RegisterKill(PhotonPlayer killer, PhotonPlayer victim, bool headShot)
    {
        RegisterKillData data = new RegisterKillData();


        // Both properties must exist and hold bytes; the incremented counts come back in the
        // returned hashes, and nothing is written to the players here.
        int deathCount = (byte)victim.CustomProperties["Deaths"];
        int killCount = (byte)killer.CustomProperties["Kills"];
        deathCount++;
        killCount++;

        data.deadPlayerHash.Add("Deaths", (byte)deathCount);
        data.killerHash.Add("Kills", (byte)killCount);

        Debug.Log(killer.ID + " (" + killCount + ") killed  (" + deathCount + ") " + victim.ID);

        return data;
    }
    public virtual void GameModeKillHandler(PhotonPlayer killer, PhotonPlayer victim)
    {

    }

    public virtual void TimeEndGame()
    {

    }

    public virtual void ModeUpdate()
    {

    }

    public virtual void RecieveEvent(byte eventCode, byte[] content = null)
    {

    }

    public virtual void RoomPropertiesChanged(Hashtable propertiesThatChanged)
    {

    }

    public virtual void OnMasterClientSwitch(PhotonPlayer newMasterClient)
    {
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // Only the client that became master sets its flag and runs the OnMasterClientSwitch hook.
        if (PhotonNetwork.player.ID == newMasterClient.ID)
        {
            _isMasterClient = true;
            OnMasterClientSwitch(newMasterClient);
        }
    }

    protected virtual int isGameOver(bool force = false)
    {
        return -1;
    }




}
