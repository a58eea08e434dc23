/*
 * Runs a team deathmatch in which RedScore and BlueScore are bytes in the room properties. Players
 * are balanced onto teams as they join. Each kill raises the killer's personal Score and, in
 * GameModeKillHandler, their team's room score, and reaching MaxScore sends GameOver with the
 * winner and both scores. When time runs out, TimeEndGame sends the current leader, or Team.None
 * on a tie. Every client applies GameOver in RecieveEvent and refreshes its scoreboard whenever
 * either team score changes.
 */
using System;
using System.Collections;
using Cinemachine;
using ExitGames;
using ExitGames.Client;
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;
using Unbounded;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class TeamDeathMatch_Mode : BaseGameMode
{
    [Header("Scores")]
    [Space(5)]
    public int redScore;
    public int blueScore;

    /// <summary>
    /// GameOver content is read as [winning team, red score, blue score].
    /// </summary>
    public enum EventCodes
    {
        GameOver = 10
    }

    protected void Awake()
    {
    }

    protected override ExitGames.Client.Photon.Hashtable SetupPhotonRoomProperties()
    {
        BaseModeSettings settings = Singleton<GameSettingsManager>.GetInstance().gameModeSettings.teamDeathMatchSettings;

        MatchLength = settings.MatchLength;

        // Both team scores start at 0, and GameStart records the network time the match began.
        return new Hashtable()
        {
            {"RedScore",(byte)0 },
            {"BlueScore",(byte)0 },
            {"GameSetup",true },
            {"GameStart",PhotonNetwork.time }
        };
    }

    public override void SetupGame(float matchStartTime)
    {
        BaseModeSettings settings = Singleton<GameSettingsManager>.GetInstance().gameModeSettings.teamDeathMatchSettings;

        // The settings are applied after base.SetupGame, so they replace any values it gives these
        // fields.
        base.SetupGame(matchStartTime);
        MatchLength = settings.MatchLength;
        MaxScore = settings.MaxScore;
    }

    protected override void LocalStart()
    {
        
    }

    /// <summary>
    /// Puts a new player on the smaller team; on a tie, Random.Range(1, 3) returns 1 or 2, which
    /// picks Red or Blue evenly.
    /// </summary>
    public override Team SelectTeam(int playerID)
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

    public override void GameModeKillHandler(PhotonPlayer killer, PhotonPlayer victim)
    {
        // The team is stored as a byte in the killer's properties; any team other than Red is
        // credited to BlueScore.
        Team killersTeam = (Team)((byte)killer.CustomProperties["Team"]);

        string teamKey = killersTeam == Team.Red ? "RedScore" : "BlueScore";

        Hashtable roomHashTable = new Hashtable();

        int killersTeamScore = (byte)PhotonNetwork.room.CustomProperties[teamKey];
        killersTeamScore++;

        roomHashTable.Add(teamKey, (byte)killersTeamScore);

        PhotonNetwork.room.SetCustomProperties(roomHashTable);

        // Refreshes redScore and blueScore, which fill the GameOver content below.
        UpdateRoomScore();

        // The check uses the incremented value, so the kill that reaches MaxScore ends the match.
        if(killersTeamScore >= MaxScore)
        {
            byte[] content =
            {
                    (byte)killersTeam,
                    (byte)redScore,
                    (byte)blueScore
            };
            SendEvent((byte)EventCodes.GameOver, content);

        }
    }

    public override void TimeEndGame()
    {
        // Forcing the check names the leader even below MaxScore; a tie gives Team.None.
        Team winningTeam = (Team)isGameOver(true);

        byte[] content = {
            (byte)winningTeam,
            (byte)redScore,
            (byte)blueScore
        };

        SendEvent((byte)EventCodes.GameOver, content);
    }

    /// <summary>
    /// Replaces the local scores with the event bytes and sets ownerScore and otherScore from the
    /// local player's team.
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
        }
    }

    public override void RoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        if (isKeyInHash(propertiesThatChanged, "RedScore", "BlueScore"))
        {
            UpdateRoomScore();
        }
    }

    /// <summary>
    /// Returns -1 while neither team has reached MaxScore and force is false; otherwise returns the
    /// higher team, or Team.None on a tie. With MaxScore 50, Red 50 and Blue 42 give Team.Red.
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


    public override void ModeUpdate()
    {
    }

    /// <summary>
    /// The local player's team score becomes ownerScore and the other team's becomes otherScore. A
    /// Blue player with red 10 and blue 7 gets ownerScore 7 and otherScore 10.
    /// </summary>
    private void UpdateRoomScore()
    {
        redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
        blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];

        ownerScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? redScore : blueScore;
        otherScore = matchNetworkManager.OwnerPlayersTeam == Team.Red ? blueScore : redScore;

        matchNetworkManager.UpdateScoreBoardEvent();
    }

    private void EndGame(Team winningTeam)
    {
        // Only the master client sends the event.
        if (!PhotonNetwork.isMasterClient) return;

        redScore = (byte)PhotonNetwork.room.CustomProperties["RedScore"];
        blueScore = (byte)PhotonNetwork.room.CustomProperties["BlueScore"];

        
        SendEvent((byte)EventCodes.GameOver, new byte[1] { (byte)winningTeam });
    }
}
