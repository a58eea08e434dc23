/*
 * Runs a free-for-all mode. Each player's Score is a byte in their player properties, and the room
 * tracks the leader under topPlayer and topPlayerScore. After a kill the master compares the
 * killer's score with the stored top score, records a new leader, and sends GameOver once MaxScore
 * is reached. When time runs out, TimeEndGame sends the stored leader instead. Every client
 * handles GameOver in RecieveEvent and refreshes its own score and the best rival score whenever
 * room or player scores change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using ExitGames;
using ExitGames.Client;
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;
using Unbounded;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class FreeForAll_Mode : BaseGameMode
{

    /// <summary>
    /// GameOver carries the bytes [player ID, flag]; RecieveEvent reads both.
    /// </summary>
    public enum EventCodes
    {
        GameOver = 10
    }

    #region Scores
    [Header("Scores")]
    [Space(5)]
    public int topScore;
    public int playerScore;
    #endregion

    private void Start()
    {
    }

    protected override ExitGames.Client.Photon.Hashtable SetupPhotonRoomProperties()
    {
        BaseModeSettings settings = Singleton<GameSettingsManager>.GetInstance().gameModeSettings.freeForAllMatchSettings;

        MatchLength = settings.MatchLength;

        // topPlayer starts at -1, meaning no leader yet, and GameStart records the network time
        // the match began.
        return new ExitGames.Client.Photon.Hashtable()
        {
            {"topPlayer", -1 },
            {"topPlayerScore", (byte)0 },
            {"GameSetup",true },
            {"Score",(byte)0 },
            {"GameStart",PhotonNetwork.time },
        };
    }

    public override void SetupGame(float matchStartTime)
    {
        BaseModeSettings settings = Singleton<GameSettingsManager>.GetInstance().gameModeSettings.freeForAllMatchSettings;

        base.SetupGame(matchStartTime);
        MatchLength = settings.MatchLength;
        MaxScore = settings.MaxScore;
    }

    protected override void LocalStart()
    {
    }

    /// <summary>
    /// Every player joins Team.Free, so there are no sides to balance.
    /// </summary>
    public override Team SelectTeam(int playerID)
    {
        return Team.Free;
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
    /// Updates the leader only when the killer strictly beats the stored top score, so a tie keeps
    /// the earlier leader. Taking the lead at or above MaxScore sends GameOver with the killer's ID
    /// and a flag of 0.
    /// </summary>
    public override void GameModeKillHandler(PhotonPlayer killer, PhotonPlayer victim)
    {
        Hashtable topHash = new Hashtable();

        int killerScore = (byte)killer.CustomProperties["Score"];
        int topPlayerScore = (byte)PhotonNetwork.room.CustomProperties["topPlayerScore"];

        if (killerScore > topPlayerScore)
        {
            topHash.Add("topPlayerScore", (byte)killerScore);
            topHash.Add("topPlayer", killer.ID);
            PhotonNetwork.room.SetCustomProperties(topHash);

            if (killerScore >= MaxScore)
                SendEvent((byte)EventCodes.GameOver, new byte[] { (byte)killer.ID, 0 });
        }

    }

    public override void TimeEndGame()
    {
        // The flag byte is 1 when topPlayer is still -1 and 0 otherwise.
        int topPlayerID = (int)PhotonNetwork.room.CustomProperties["topPlayer"];
        byte hasWinner = (byte)(topPlayerID == -1 ? 1 : 0);

        SendEvent((byte)EventCodes.GameOver, new byte[] { (byte)topPlayerID, hasWinner });
    }

    /// <summary>
    /// When the flag is 1, the ID becomes -1 if that player can't be found or has the same Score as
    /// the local player. The ID, or -1, goes to EndGame_Free, and -1 is logged as no winner.
    /// </summary>
    public override void RecieveEvent(byte eventCode, byte[] content = null)
    {
        switch ((EventCodes)eventCode)
        {
            case EventCodes.GameOver:
               int playerID = content[0];

                byte hasWinner = content[1];

                if(hasWinner == 1)
                {
                    PhotonPlayer player = PhotonPlayer.Find(playerID);
                    
                    if(player != null)
                    {
                        if ((byte)player.CustomProperties["Score"] == (byte)PhotonNetwork.player.CustomProperties["Score"])
                            playerID = -1;
                    }
                    else
                        playerID = -1;

                }

                matchNetworkManager.EndGame_Free(playerID);
                gameEnded = true;
                if(playerID == -1)
                    Debug.Log("No Winner");
                else
                    Debug.Log("Winner is " + PhotonPlayer.Find(playerID).NickName);

                break;
        }
    }

    public override void RoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        if(isKeyInHash(propertiesThatChanged, "topPlayerScore", "Score"))
        {
            UpdateRoomScore();
        }
    }

    /// <summary>
    /// Any player's Score change refreshes the local view, because the best rival score may have
    /// changed.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
        Hashtable hashtable = playerAndUpdatedProps[1] as Hashtable;

        if(isKeyInHash(hashtable,"Score"))
        {
            UpdateRoomScore();
        }
    }

    /// <summary>
    /// If the player who left held topPlayer, the master copies the first entry of
    /// getPlayerScore(Team.Free) into the room. Other clients refresh again after 2 seconds through
    /// Invoke.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (!isInitialized) return;

        if (_isMasterClient && !gameEnded)
        {
            int topPlayerID = (int)PhotonNetwork.room.CustomProperties["topPlayer"];
            if (topPlayerID == otherPlayer.ID)
            {
                List<PhotonPlayer> topPlayer = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Team.Free);

                Hashtable roomHashTable = new Hashtable()
                {
                    {"topPlayerScore", (byte)topPlayer[0].CustomProperties["Score"] },
                    {"topPlayer", topPlayer[0].ID },
                };

                PhotonNetwork.room.SetCustomProperties(roomHashTable);
            }

        }
        else
        {
            Invoke("lateUpdateScore", 2);
        }
        UpdateRoomScore();
    }

    public override void OnMasterClientSwitch(PhotonPlayer newMasterClient)
    {
        // Only the new master checks. If the stored leader is still in the room but missing from
        // the runner list, the first runner replaces them.
        if (!_isMasterClient) return;

        int topPlayerID = (int)PhotonNetwork.room.CustomProperties["topPlayer"];

        PhotonPlayer topPlayer = PhotonPlayer.Find(topPlayerID);

        if (topPlayer != null)
        {
            List<PhotonPlayer> runners = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Team.Free);

            if (!runners.Contains(topPlayer))
            {
                Hashtable roomHashTable = new Hashtable()
            {
                {"topPlayerScore", (byte)runners[0].CustomProperties["Score"] },
                {"topPlayer", runners[0].ID },
            };

                PhotonNetwork.room.SetCustomProperties(roomHashTable);
            }
        }
    }

    private void lateUpdateScore()
    {
        UpdateRoomScore();
    }

    /// <summary>
    /// Sets playerScore and ownerScore to the local Score, and sets otherScore to the first runner
    /// who is not the local player: [you, A, B] gives A, and [A, you] also gives A. Any exception
    /// is caught and logged, so fields set before the throw keep their new values.
    /// </summary>
    private void UpdateRoomScore()
    {
        if (!isInitialized) return;

        try
        {
            topScore = (byte)PhotonNetwork.room.CustomProperties["topPlayerScore"];
            otherScore = 0;
            playerScore = (byte)PhotonNetwork.player.CustomProperties["Score"];
            List<PhotonPlayer> runners = matchNetworkManager.getPlayerScore(Team.Free);

            if (runners.Count > 1)
            {
                int second = runners[0] == PhotonNetwork.player ? 1 : 0;

                otherScore = (byte)runners[second].CustomProperties["Score"];
            }

            ownerScore = playerScore;

            matchNetworkManager.UpdateScoreBoardEvent();
        }
        catch
        {
            Debug.Log("Something went wrong!");
        }
    }
}
