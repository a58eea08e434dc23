/*
 * Builds the end-of-match screen each time the page opens. Initialize caches the PlayerScoreInfo
 * rows under the three holders in child order. Open reads the game mode and result from
 * MatchNetworkManager, shows either the team panel (own and enemy boards) or the free-for-all
 * panel, fills the rows from each player's synced properties and sets the win, draw or loss
 * message. Continue leaves the match and loads the stats menu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameOver_GamePage : Page
{
    [Space(5)]
    public Transform enemyScoreHolder;

    public Transform teamScoreHolder;

    public Transform allPlayerScoreHolder;

    [Space(5)]
    public GameObject teamScoreGo;

    public GameObject FFAScoreGo;

    [Space(5)]
    public TextMeshProUGUI message;

    private List<GameObject> enemyScoreGameObject;
    private List<GameObject> teamScoreGameObject;
    private List<GameObject> allPlayerScoreGameObject;

    /// <summary>
    /// Filled by Initialize in child order; row i of a board shows the i-th player from
    /// getPlayerScore, so Initialize must have run before the first Open.
    /// </summary>
    private List<PlayerScoreInfo> enemyScoreInfo;
    private List<PlayerScoreInfo> teamScoreInfo;
    private List<PlayerScoreInfo> allPlayerScoreInfo;
    private bool won;

    public override void Initialize()
    {
        base.Initialize();
        enemyScoreGameObject = new List<GameObject>();
        teamScoreGameObject = new List<GameObject>();
        allPlayerScoreGameObject = new List<GameObject>();

        enemyScoreInfo = new List<PlayerScoreInfo>();
        teamScoreInfo = new List<PlayerScoreInfo>();
        allPlayerScoreInfo = new List<PlayerScoreInfo>();
        for (int i = 0; i < enemyScoreHolder.childCount; i++)
        {
            enemyScoreInfo.Add(enemyScoreHolder.GetChild(i).GetComponent<PlayerScoreInfo>());
            enemyScoreGameObject.Add(enemyScoreHolder.GetChild(i).gameObject);
        }

        for (int i = 0; i < teamScoreHolder.childCount; i++)
        {
            teamScoreInfo.Add(teamScoreHolder.GetChild(i).GetComponent<PlayerScoreInfo>());
            teamScoreGameObject.Add(teamScoreHolder.GetChild(i).gameObject);
        }

        for (int i = 0; i < allPlayerScoreHolder.childCount; i++)
        {
            allPlayerScoreInfo.Add(allPlayerScoreHolder.GetChild(i).GetComponent<PlayerScoreInfo>());
            allPlayerScoreGameObject.Add(allPlayerScoreHolder.GetChild(i).gameObject);
        }
    }

    public override void Open(int index = 0)
    {
        base.Open(index);

        UpdateScore();
    }

    public override void close()
    {
        base.close();
    }

    private void UpdateScore()
    {
        // 1 means free-for-all and 0 any other mode, which the rest of the method treats as teams.
        int mode = NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode == RougeGameManager.GameMode.FreeForAll ? 1 : 0;

        teamScoreGo.SetActive(mode == 0);
        FFAScoreGo.SetActive(mode != 0);

        //Team Mode
        if (mode == 0)
        {
            won = NetworkSingleton<MatchNetworkManager>.GetInstance().winningTeam == NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam;
            GetTeamScore();
        }
        else //FFA Mode
        {
            won = NetworkSingleton<MatchNetworkManager>.GetInstance().ffa_WinnderID == PhotonNetwork.player.ID;
            if (won)
            {
                List<PhotonPlayer> rankedPlayers = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Unbounded.Team.Free);
                // A tie check needs at least two ranked players; with a single player the local
                // win stands.
                if (rankedPlayers.Count > 1)
                {
                    //check if the two top players have tie.. if they do no one won..
                    if ((byte)rankedPlayers[0].CustomProperties["Score"] == (byte)rankedPlayers[1].CustomProperties["Score"])
                    {
                        won = false;
                    }
                }
            }
            GetFFAScore();
        }

        if (won)
        {
            message.text = "You Won!";
        }
        else
        {
            // ffa_WinnderID of -1 marks an FFA draw, as does the local player's win that a tie at
            // the top cancelled; a winningTeam of None marks a team draw.
            bool FFADraw = mode == 1 && (NetworkSingleton<MatchNetworkManager>.GetInstance().ffa_WinnderID == -1 || NetworkSingleton<MatchNetworkManager>.GetInstance().ffa_WinnderID == PhotonNetwork.player.ID);
            if (FFADraw || NetworkSingleton<MatchNetworkManager>.GetInstance().winningTeam == Unbounded.Team.None)
            {
                message.text = "Draw!";
            }
            else
            {
                message.text = "You Lost!";
            }
        }
    }

    /// <summary>
    /// The own-team board gets the list for OwnerPlayersTeam and the enemy board the other list; as
    /// Red, teamScoreInfo shows red and enemyScoreInfo shows blue. A team other than Red or Blue
    /// puts the red list on both boards.
    /// </summary>
    private void GetTeamScore()
    {
        List<PhotonPlayer> redTeam = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Unbounded.Team.Red);
        List<PhotonPlayer> blueTeam = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Unbounded.Team.Blue);

        UpdateBoard(teamScoreInfo, NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam == Unbounded.Team.Blue ? blueTeam : redTeam);
        UpdateBoard(enemyScoreInfo, NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam == Unbounded.Team.Red ? blueTeam : redTeam);
    }

    private void GetFFAScore()
    {
        List<PhotonPlayer> ffaTeam = NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerScore(Unbounded.Team.Free);

        UpdateBoard(allPlayerScoreInfo, ffaTeam);
    }

    //Fills the score rows from the players' synced properties and hides unused rows
    private void UpdateBoard(List<PlayerScoreInfo> playerScoreInfos, List<PhotonPlayer> photonPlayers)
    {
        // Rows beyond the player count are hidden, and players beyond the row count are not shown;
        // with 5 rows and 3 players, rows 0 to 2 are filled and rows 3 and 4 hidden.
        for (int i = 0; i < playerScoreInfos.Count; i++)
        {
            if (i < photonPlayers.Count)
            {
                // Each property is unboxed as byte, so it must be stored as a boxed byte or the
                // cast throws.
                int kills = (byte)photonPlayers[i].CustomProperties["Kills"];
                int deaths = (byte)photonPlayers[i].CustomProperties["Deaths"];
                int score = (byte)photonPlayers[i].CustomProperties["Score"];
                string playerName = photonPlayers[i].NickName;

                // The displayed score is the stored one times 100, so a stored 7 shows as 700; the
                // last argument is true only for the local player's row.
                playerScoreInfos[i].SetPlayerScore((int)Sucessfully.CashType.Coins, playerName, score * 100, kills, deaths, photonPlayers[i].ID == PhotonNetwork.player.ID);
            }

            playerScoreInfos[i].gameObject.SetActive(i < photonPlayers.Count);
        }
    }

    public void Continue()
    {
        NetworkSingleton<MatchNetworkManager>.GetInstance().LeaveMatch();
        Singleton<RougeGameManager>.GetInstance().LoadLevel_Async(RougeGameManager.GameScenes.StatsMenu, false);
    }
}
