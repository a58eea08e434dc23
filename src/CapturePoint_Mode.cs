/*
 * Runs a three-point capture mode over Photon room properties. Each point's ownership is a byte
 * from 0 to 200, stored under the point's CaptureName next to RedScore and BlueScore: 100 is
 * neutral, 200 means Red holds it and 0 means Blue holds it. On the master client ModeUpdate
 * drives two timers. Every pulseRate seconds the range sensors are pulsed and ownership moves
 * toward the team with more players inside, and every scoreUpdateRate seconds each held point pays
 * its team. Both paths write room properties and then test for a win, which sends a GameOver
 * event. Every client rebuilds its local ownership, HUD colors and scoreboard from the room
 * properties whenever they change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using ExitGames;
using ExitGames.Client;
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;
using Unbounded;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CapturePoint_Mode : BaseGameMode {

    #region Parameters
    /// <summary>
    /// HUD marker colors, chosen relative to the local player's team: ownColor for that team,
    /// notOwnColor for the other team, neturalColor for unowned points.
    /// </summary>
    [Header("Color")] [Space(5)] public Color ownColor;
    public Color notOwnColor;
    public Color neturalColor;
    #endregion

    #region PhotonNetwork Defaults
    [Space(5)] [Header("Capture Points")]
    public GameObject capturePointsHolder;
    [Space(5)]
    public CapturePoint capturePointA;
    public CapturePoint capturePointB;
    public CapturePoint capturePointC;
    #endregion

    #region Game Mode Variables
    [Header("Game Mode Varaibles")] [Space(5)]
    public int captureScore = 4;
    /// <summary>
    /// Ownership units that each Red player inside a point adds and each Blue player subtracts per
    /// pulse; with 5, two Red players against one Blue move the point 5 toward 200.
    /// </summary>
    public int ownerShipScore = 5;
    [Header("Scores")]
    public int redScore;
    public int blueScore;
    /// <summary>
    /// Time.time stamps of the last pulse and the last payout, which ModeUpdate compares against
    /// pulseRate and scoreUpdateRate.
    /// </summary>
    private float lastPulseTime;
    private float lastScoreUpdateTime;
    #endregion

    #region Rates
    [Header("Rates")] [Space(5)]
    public float pulseRate = 1;
    public float scoreUpdateRate = 10;
    #endregion

    /// <summary>
    /// Codes passed to SendEvent and switched on in RecieveEvent; GameOver carries the bytes
    /// [winning team, red score, blue score].
    /// </summary>
    public enum EventCodes
    {
        GameOver = 10,
        CaputureAPoint = 11
    }

    /// <summary>
    /// InZone is raised with the index of the zone the local player entered, or with 0 when they
    /// leave it.
    /// </summary>
    public delegate void voidEvent(int zoneIndex);
    public event voidEvent InZone;

    /// <summary>
    /// Keys for getCapturePointData; a value outside 1 to 3 yields null there.
    /// </summary>
    public enum CapturePointLocation
    {
        A = 1,
        B = 2,
        C = 3
    }

    protected void Start()
    {
        // The points stay hidden until LocalStart turns the holder on.
        capturePointsHolder.SetActive(false);
    }

    protected override ExitGames.Client.Photon.Hashtable SetupPhotonRoomProperties()
    {
       // New-match room state: both team scores start at 0 and every point starts at 100, the
       // neutral middle of the 0 to 200 ownership range.
       ExitGames.Client.Photon.Hashtable matchSetupHashtable = new ExitGames.Client.Photon.Hashtable()
       {
            {"RedScore", (byte)0 },
            {"BlueScore", (byte)0 },
            {"GameSetup", true },
            {"GameStart",PhotonNetwork.time },
            {capturePointA.CaptureName, (byte)100 },
            {capturePointB.CaptureName, (byte)100 },
            {capturePointC.CaptureName, (byte)100 },
       };

        // Stamping both timers here makes the first pulse and the first payout wait a full
        // interval after the room is set up.
        lastPulseTime = Time.time;
        lastScoreUpdateTime = Time.time;

        return matchSetupHashtable;
    }

    public override void SetupGame(float matchStartTime)
    {
        base.SetupGame(matchStartTime);

        // Each point gets a HUD marker here, and CheckTeamStatus later recolors it through
        // point.hud_info.
        CreateCapturePointHUD(capturePointA);
        CreateCapturePointHUD(capturePointB);
        CreateCapturePointHUD(capturePointC);
        bl_HudManager.instance.showHUD = true;
       Singleton<CapturePointUIHandler>.GetInstance().InitializeHandler(this);

       // Outside the editor the off-screen icons are enlarged; inside the editor the HUD manager's
       // own size is kept.
       if(!UnityEngine.Application.isEditor)
        bl_HudManager.instance.OffScreenIconSize = 40;
    }

    protected override void LocalStart()
    {
        capturePointsHolder.SetActive(true);
        UpdateRoomScore();
    }

    /// <summary>
    /// Puts a new player on the smaller team. On a tie, Random.Range(1, 3) returns 1 or 2 because
    /// the upper bound is exclusive, which gives Red or Blue with even odds.
    /// </summary>
    public override Unbounded.Team SelectTeam(int playerID)
    {
        PhotonPlayer otherPlayer = PhotonPlayer.Find(playerID);
        int redPlayers = matchNetworkManager.GetPlayerInRedCount;
        int bluePlayers = matchNetworkManager.GetPlayerInBlueCount;

        Team selectedTeam = Team.None;

        if (redPlayers > bluePlayers)
            selectedTeam = Team.Blue;
        else if (redPlayers < bluePlayers)
            selectedTeam = Team.Red;
        else
        {
            int randomValue = UnityEngine.Random.Range(1, 3);
            selectedTeam = randomValue == 1 ? Team.Red : Team.Blue;
        }

        return selectedTeam;
    }

    /// <summary>
    /// Builds a HUD marker that follows the point's captureTransform, uses its arrow when the point
    /// is off screen and shows no distance, and keeps it on the point so its color can be changed
    /// later.
    /// </summary>
    private void CreateCapturePointHUD(CapturePoint capturePoint)
    {
        bl_HudInfo info = new bl_HudInfo();

        info.m_Icon = capturePoint.Icon;
        info.ShowDistance = false;
        info.m_Target = capturePoint.captureTransform.transform;

        info.Arrow = new bl_HudInfo.m_Arrow();
        info.Arrow.ArrowIcon = capturePoint.Arrow;
        if(!UnityEngine.Application.isEditor)
        {
            info.m_MaxSize = 70;
            info.Arrow.ArrowSize = 40;
        }
        bl_HudManager.instance.CreateHud(info);
        capturePoint.hud_info = info;
    }

    /// <summary>
    /// Raises the killer's personal Score by 1 and stores it as a byte in the kill data that the
    /// base class returns.
    /// </summary>
    public override RegisterKillData RegisterKill(PhotonPlayer killer, PhotonPlayer victim, bool headShot)
    {
        RegisterKillData killerHashTable = base.RegisterKill(killer, victim, headShot);

        int killerScore = (byte)killer.CustomProperties["Score"];
        killerScore += 1;

        killerHashTable.killerHash.Add("Score", (byte)killerScore);

        return killerHashTable;
    }

    /// <summary>
    /// Left empty, so kills add nothing to RedScore or BlueScore here.
    /// </summary>
    public override void GameModeKillHandler(PhotonPlayer killer, PhotonPlayer victim)
    {
    }

    public override void TimeEndGame()
    {
        // Forcing isGameOver makes it name the leader even below MaxScore; equal scores give
        // Team.None.
        Team winningTeam = (Team)isGameOver(true);

        byte[] content = new byte[]
        {
            (byte)winningTeam,
            (byte)redScore,
            (byte)blueScore
        };
        SendEvent((byte)EventCodes.GameOver, content);
    }

    public override void ModeUpdate()
    {
        // Only the master client pulses the sensors and writes scores, so ownership and team
        // scores have one writer.
        if (!PhotonNetwork.isMasterClient) return;

        if (Time.time > lastPulseTime + pulseRate)
        {
            HandlePointDetection();
            lastPulseTime = Time.time;
        }
        if (Time.time > lastScoreUpdateTime + scoreUpdateRate)
        {
            HandleTeamScore();
            lastScoreUpdateTime = Time.time;
        }
    }

    /// <summary>
    /// For GameOver the local scores are replaced by the event bytes, and ownerScore and otherScore
    /// are taken from the local player's side. A Blue player with red 40 and blue 52 gets
    /// ownerScore 52.
    /// </summary>
    public override void RecieveEvent(byte eventCode, byte[] content = null)
    {
        switch ((EventCodes)eventCode)
        {
            case EventCodes.GameOver:
                Team winningTeam = (Team)content[0];
                matchNetworkManager.EndGame_Team(winningTeam);
                redScore = content[1];
                blueScore = content[2];

                ownerScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? redScore : blueScore;
                otherScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? blueScore : redScore;

                matchNetworkManager.UpdateScoreBoardEvent();
                gameEnded = true;
                Debug.Log("Winner is " + winningTeam + "|||-> Score: " + "Red: " + redScore + " || Blue: " + blueScore);

                break;
            // This code is received without any handling.
            case EventCodes.CaputureAPoint:

                break;
        }
    }

    public override void RoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        // Refreshes the view when either team score or any point's ownership byte is among the
        // changed keys.
        if (isKeyInHash(propertiesThatChanged, "RedScore", "BlueScore",
            capturePointA.CaptureName, capturePointB.CaptureName, capturePointC.CaptureName))
        {
            UpdateRoomScore();
        }
    }
    /// <summary>
    /// Reads both scores from the room and refreshes the scoreboard. Returns -1 while neither team
    /// has reached MaxScore and force is false; otherwise returns the higher team, or Team.None on
    /// a tie. With MaxScore 100, red 100 and blue 96 give Team.Red.
    /// </summary>
    protected override int isGameOver(bool force = false)
    {
        redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
        blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];

        ownerScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? redScore : blueScore;
        otherScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? blueScore : redScore;

        matchNetworkManager.UpdateScoreBoardEvent();

        bool gameOver = (redScore >= MaxScore || blueScore >= MaxScore);

        if (gameOver || force)
        {
            if (redScore > blueScore)
                return (int)Team.Red;
            else if (blueScore > redScore)
                return (int)Team.Blue;
            else
                return (int)Team.None;
        }
        else
            return -1;
    }

    /// <summary>
    /// Copies each point's ownership from the room into its CapturePoint and recolors its marker,
    /// then reloads the team scores for the scoreboard.
    /// </summary>
    private void UpdateRoomScore()
    {
        capturePointA.ownerShip = (byte)PhotonNetwork.room.CustomProperties[capturePointA.CaptureName];
        capturePointB.ownerShip = (byte)PhotonNetwork.room.CustomProperties[capturePointB.CaptureName];
        capturePointC.ownerShip = (byte)PhotonNetwork.room.CustomProperties[capturePointC.CaptureName];

        CheckTeamStatus(capturePointA);
        CheckTeamStatus(capturePointB);
        CheckTeamStatus(capturePointC);

        redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
        blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];

        ownerScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? redScore : blueScore;
        otherScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? blueScore : redScore;

        matchNetworkManager.UpdateScoreBoardEvent();
    }

    /// <summary>
    /// Only the master sends GameOver; it rereads the room scores so the event carries the current
    /// totals.
    /// </summary>
    private void EndGame(Team winningTeam)
    {
        if (!PhotonNetwork.isMasterClient) return;

        redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
        blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];

        byte[] content = new byte[3]
        {
            (byte)winningTeam,
            (byte)redScore,
            (byte)blueScore
        };
        SendEvent((byte)EventCodes.GameOver, content);
    }

    /// <summary>
    /// One pulse: each point's sensor is polled, its ownership moves by the player balance, and
    /// capture bonuses go into the running team totals. All changes go out in one
    /// SetCustomProperties call, and then the win check runs.
    /// </summary>
    private void HandlePointDetection()
    {
        Hashtable roomHash = new Hashtable();

        Dictionary<string, byte> teamScores = new Dictionary<string, byte>()
        {
           { "RedScore", (byte)PhotonNetwork.room.CustomProperties["RedScore"] },
           { "BlueScore", (byte)PhotonNetwork.room.CustomProperties["BlueScore"] },
        };

        List<GameObject> detectedPlayer_A = getDetectedPlayerInPoint(capturePointA);
        List<GameObject> detectedPlayer_B = getDetectedPlayerInPoint(capturePointB);
        List<GameObject> detectedPlayer_C = getDetectedPlayerInPoint(capturePointC);

        calculateRoomHash(capturePointA, detectedPlayer_A, ref teamScores, ref roomHash);
        calculateRoomHash(capturePointB, detectedPlayer_B, ref teamScores, ref roomHash);
        calculateRoomHash(capturePointC, detectedPlayer_C, ref teamScores, ref roomHash);

        // Only scores above 0 are written, so a team still at 0 leaves its key unchanged.
        foreach (var pair in teamScores)
        {
            if (pair.Value > 0)
                roomHash.Add(pair.Key, pair.Value);
        }

        PhotonNetwork.room.SetCustomProperties(roomHash);

        // Any result other than -1 names the winner (Team.None on a tie), and the master ends the
        // match with it.
        int gameOver = isGameOver();
        if (gameOver != -1)
            EndGame((Team)gameOver);
    }

    /// <summary>
    /// Holding payout: every point at 200 gives Red captureScore and every point at 0 gives Blue
    /// captureScore. With captureScore 4, if Red holds A and B, RedScore rises by 8.
    /// </summary>
    private void HandleTeamScore()
    {
        Hashtable roomHash = new Hashtable();

        int pointA = (byte)PhotonNetwork.room.CustomProperties[capturePointA.CaptureName];
        int pointB = (byte)PhotonNetwork.room.CustomProperties[capturePointB.CaptureName];
        int pointC = (byte)PhotonNetwork.room.CustomProperties[capturePointC.CaptureName];

        Dictionary<string, byte> teamScores = new Dictionary<string, byte>()
        {
           { "RedScore", (byte)PhotonNetwork.room.CustomProperties["RedScore"] },
           { "BlueScore", (byte)PhotonNetwork.room.CustomProperties["BlueScore"] },
        };

        GiveOwnerPoints(pointA, ref teamScores);
        GiveOwnerPoints(pointB, ref teamScores);
        GiveOwnerPoints(pointC, ref teamScores);

        foreach (var pair in teamScores)
        {
            if (pair.Value > 0)
                roomHash.Add(pair.Key, pair.Value);
        }

        // The property write is skipped when no score key was added.
        if (roomHash.Count > 0)
            PhotonNetwork.room.SetCustomProperties(roomHash);

        int gameOver = isGameOver();
        if (gameOver != -1)
            EndGame((Team)gameOver);
    }

    /// <summary>
    /// Ownership values from 1 to 199 are contested or neutral and pay nothing.
    /// </summary>
    private void GiveOwnerPoints(int pointOwnerShip, ref Dictionary<string, byte> teamScores)
    {
        if (pointOwnerShip == 200)
            teamScores["RedScore"] += (byte)captureScore;
        else if (pointOwnerShip == 0)
            teamScores["BlueScore"] += (byte)captureScore;
    }

    /// <summary>
    /// Applies one point's player balance to its stored ownership. Reaching 200 from below gives
    /// Red captureScore, and reaching 0 gives it to Blue; a point that stays at an end earns
    /// nothing more here. Only a changed value is added to the hash.
    /// </summary>
    private void calculateRoomHash(CapturePoint capturePoint, List<GameObject> playersInPoint, ref Dictionary<string, byte> teamScore, ref Hashtable hashTable)
    {
        int pointOwnerShipChange = calculateOwnerShipChange(playersInPoint);

        int currentPointOwnership = (byte)PhotonNetwork.room.CustomProperties[capturePoint.CaptureName];

        int newPointOwnership = GetCapturePointOwnerShip(pointOwnerShipChange, currentPointOwnership);

        // Example: the current value is 195 and the change is +10. The sum is clamped to 200, Red
        // gains captureScore, the owner becomes Red, and 200 is written.
        if (currentPointOwnership != newPointOwnership)
        {
            if (newPointOwnership == 200 && currentPointOwnership != 200)
            {
                teamScore["RedScore"] += (byte)captureScore;
                capturePoint.owner = Team.Red;

            }
            if (newPointOwnership == 0 && currentPointOwnership != 0)
            {
                teamScore["BlueScore"] += (byte)captureScore;
                capturePoint.owner = Team.Blue;
            }

            // Any value strictly between the ends marks the point unowned, including right after
            // it leaves a team's end.
            if (newPointOwnership != 0 && newPointOwnership != 200)
                capturePoint.owner = Team.None;

            hashTable.Add(capturePoint.CaptureName, (byte)newPointOwnership);
        }
    }

    /// <summary>
    /// Called once per point on each pulse from HandlePointDetection; the sensor is pulsed before
    /// its detected list is read.
    /// </summary>
    private List<GameObject> getDetectedPlayerInPoint(CapturePoint capturePoint)
    {
        capturePoint.rangeSensor.Pulse();

        return capturePoint.rangeSensor.GetDetected();
    }

    /// <summary>
    /// A zero change returns the stored value untouched. Otherwise the sum is clamped to 0..200, so
    /// 190 plus 15 gives 200 and 5 minus 10 gives 0.
    /// </summary>
    private int GetCapturePointOwnerShip(int change, int captruePointOwnerShip)
    {
        if (Mathf.Abs(change) > 0)
        {
            captruePointOwnerShip += change;
            return Mathf.Clamp(captruePointOwnerShip, 0, 200);
        }
        else
            return captruePointOwnerShip;
    }

    /// <summary>
    /// Adds ownerShipScore for each detected Red player and subtracts it for each Blue player.
    /// Objects not tagged PlayerTrigger or RemoteTrigger are skipped, and other teams add nothing.
    /// </summary>
    private int calculateOwnerShipChange(List<GameObject> allPlayers)
    {
        int ownerShipCalculation = 0;

        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (allPlayers[i].tag != "PlayerTrigger" && allPlayers[i].tag != "RemoteTrigger") continue;

            // The team is read from a NetworkPlayer component three parents above the trigger
            // object.
            if (allPlayers[i].transform.parent.parent.parent.GetComponent<NetworkPlayer>().myTeam == Team.Red)
                ownerShipCalculation += ownerShipScore;

            else if (allPlayers[i].transform.parent.parent.parent.GetComponent<NetworkPlayer>().myTeam == Team.Blue)
                ownerShipCalculation -= ownerShipScore;
        }

        return ownerShipCalculation;
    }

    /// <summary>
    /// Sets the owner and HUD color from the ownership byte: 200 means Red, 0 means Blue and
    /// anything else is neutral. The color depends on whether the owner is the local player's team.
    /// </summary>
    private void CheckTeamStatus(CapturePoint point)
    {
        Team ownersTeam = matchNetworkManager.OwnerPlayersTeam;

        if (point.ownerShip == 200)
        {
            bool ownerIsRed = ownersTeam == Team.Red;

            point.hud_info.m_Color = ownerIsRed ? ownColor : notOwnColor;
            point.owner = Team.Red;
        }
        else if (point.ownerShip == 0)
        {
            bool ownerIsBlue = ownersTeam == Team.Blue;

            point.hud_info.m_Color = ownerIsBlue ? ownColor : notOwnColor;
            point.owner = Team.Blue;
        }
        else
        {
            point.hud_info.m_Color = neturalColor;
            point.owner = Team.None;
        }
    }

    /// <summary>
    /// Builds UI data for one point, or returns null before the match starts. Above 100 leans Red
    /// and below 100 leans Blue, with the percent measured from the midpoint: 150 gives Red at 0.5,
    /// 20 gives Blue at 0.8, and 100 gives None at 0.
    /// </summary>
    private CapturePointData getData(CapturePoint capturePoint)
    {
        if (!startedMatch) return null;

        CapturePointData data = new CapturePointData();

        // owner is set only at 0 or 200, so a point that leans toward the local team but is not
        // captured counts as not owned.
        data.owned = (capturePoint.owner == matchNetworkManager.OwnerPlayersTeam);

        if (capturePoint.ownerShip > 100)
        {
            data.owner = Team.Red;
            data.ownerShipPercent = (capturePoint.ownerShip - 100) / 100f;
        }
        else if (capturePoint.ownerShip < 100)
        {
            data.owner = Team.Blue;
            data.ownerShipPercent = (100 - capturePoint.ownerShip) / 100f;
        }
        else
        {
            data.ownerShipPercent = 0f;
            data.owner = Team.None;
        }

        return data;
    }

    public void PlayerEnterZone(int zoneIndex)
    {
        if (InZone != null)
            InZone(zoneIndex);
    }

    /// <summary>
    /// Leaving reports zone 0 to the same event.
    /// </summary>
    public void PlayerLeaveZone()
    {
        if (InZone != null)
            InZone(0);
    }

    /// <summary>
    /// Uses the same color rules as the HUD markers.
    /// </summary>
    public Color getColor(Team team)
    {
        if (team == Team.None) return neturalColor;

        return team == matchNetworkManager.OwnerPlayersTeam ? ownColor : notOwnColor;
    }

    /// <summary>
    /// Maps A, B and C to their points; any other value returns null.
    /// </summary>
    public CapturePointData getCapturePointData(CapturePointLocation location)
    {
        switch (location)
        {
            case CapturePointLocation.A:
                return getData(capturePointA);
            case CapturePointLocation.B:
                return getData(capturePointB);
            case CapturePointLocation.C:
                return getData(capturePointC);
            default:
                return null;
        }
    }
}
