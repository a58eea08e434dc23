/*
 * Match-flow states that each hold the MatchNetworkManager and move the match forward by calling
 * its EnterState. In the transitions shown here, the master client goes InitMatch,
 * WaitingForPlayers, SettingUpMatch, GameModeSetup, then JoinTeam. Other clients go from InitMatch
 * to Waiting. Polling states use Time.time to space out repeated requests to the manager.
 */
using Photon;
using UnityEngine;

namespace RogueAgents.States.MatchNetworkStates
{
    public abstract class MatchNetworkStates : State
    {
        public MatchNetworkManager matchManager = null;

        public MatchNetworkStates(MatchNetworkManager _matchManager)
        {
            matchManager = _matchManager;
        }
    }

    public class InitMatch : MatchNetworkStates
    {
        public InitMatch(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // Only the master calls InitReady, but every client initializes the match. The page
            // manager singleton must be an InGamePageManager; otherwise the cast yields null.
            if (PhotonNetwork.isMasterClient)
            {
                matchManager.InitReady();
            }

            matchManager.InitializeMatch();

            InGamePageManager inGamePageManager = Singleton<PageManager>.GetInstance() as InGamePageManager;
            inGamePageManager.OpenPage(InGamePageManager.Pages.Waiting, false);
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // This runs on the first Update after Enter, so InitMatch lasts a single update.
            if (PhotonNetwork.isMasterClient)
            {
                matchManager.EnterState(MatchNetworkManager.MatchState.WaitingForPlayers);
            }
            else
            {
                matchManager.EnterState(MatchNetworkManager.MatchState.Waiting);
            }
        }
    }

    public class WaitingForPlayers : MatchNetworkStates
    {
        public WaitingForPlayers(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {

        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // The state moves on once the ready count reaches the required count, for example 4
            // ready with 4 needed.
            if (matchManager.amountOfPlayerReady() >= matchManager.amountOfPlayersToStart)
            {
                matchManager.EnterState(MatchNetworkManager.MatchState.SettingUpMatch);
            }
        }
    }

    public class Waiting : MatchNetworkStates
    {
        public float initRequestRate = 0.5f;
        public float lastRequestTime = 0.0f;

        public Waiting(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // Back-dating by one interval makes the first Update send a request immediately; later
            // requests follow every 0.5 seconds.
            lastRequestTime = Time.time - initRequestRate;
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            if (Time.time >= lastRequestTime + initRequestRate)
            {
                matchManager.RequestValidation();
                lastRequestTime = Time.time;
            }
        }
    }

    public class WaitingForMaster : MatchNetworkStates
    {
        public WaitingForMaster(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {

        }

        public override void Exit()
        {

        }

        public override void Update()
        {

        }
    }

    public class SettingUpMatch : MatchNetworkStates
    {
        public float enterTime = 0.0f;
        public float setupTimerate = 0.5f;
        public bool shouldStartGame = false;

        public SettingUpMatch(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // Only the master creates the match and starts the timer. On other clients the Update
            // condition, which also requires the master, never passes.
            if (PhotonNetwork.isMasterClient)
            {
                matchManager.CreateMatch();
                enterTime = Time.time;
            }

            shouldStartGame = false;
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // Entered at time 10, the master moves on at the earliest at time 10.5, and only once
            // matchSetupCompleted is true.
            if (PhotonNetwork.isMasterClient && matchManager.matchSetupCompleted && !shouldStartGame && Time.time >= enterTime + setupTimerate)
            {
                // The flag makes the transition request happen once per entry; Enter resets it.
                shouldStartGame = true;
                matchManager.EnterState(MatchNetworkManager.MatchState.GameModeSetup);
            }
        }
    }

    public class GameModeSetup : MatchNetworkStates
    {
        private float enterTime = 0.0f;

        public GameModeSetup(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            matchManager.GameModeSetup();
            enterTime = Time.time;
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // Every client in this state moves to JoinTeam once more than 0.15 seconds have passed
            // since Enter.
            if (Time.time > enterTime + 0.15f)
            {
                matchManager.EnterState(MatchNetworkManager.MatchState.JoinTeam);
            }
        }
    }

    public class JoinTeam : MatchNetworkStates
    {
        public float initRequestRate = 0.5f;
        public float lastRequestTime = 0.0f;

        public JoinTeam(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // Back-dating by one interval makes the first team request go out on the first Update.
            lastRequestTime = Time.time - initRequestRate;
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            if (Time.time >= lastRequestTime + initRequestRate)
            {
                matchManager.RequestTeam();
                // The stamp is set half a second into the future, so the next request fires when
                // Time.time reaches now + 0.5 + 0.5. Requests are therefore spaced about one
                // second apart.
                lastRequestTime = Time.time + initRequestRate;
            }
        }
    }

    public class InGame : MatchNetworkStates
    {
        public InGame(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            InGamePageManager inGamePageManager = Singleton<PageManager>.GetInstance() as InGamePageManager;
            inGamePageManager.OpenPage(InGamePageManager.Pages.MainPage, 100, false);
        }

        public override void Exit()
        {

        }

        public override void Update()
        {

        }
    }

    public class MatchEnd : MatchNetworkStates
    {
        private float enterTime = 0.0f;
        private bool loadedNewLevel = false;

        public MatchEnd(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // Ending the game happens once, on entry; Update does nothing afterwards.
            matchManager.GameEnded();
        }

        public override void Exit()
        {

        }

        public override void Update()
        {

        }
    }

    public class LoadLevel : MatchNetworkStates
    {
        private float enterTime = 0.0f;
        private bool loadedNewLevel = false;

        public LoadLevel(MatchNetworkManager _matchManager) : base(_matchManager)
        {

        }

        public override void Enter()
        {
            // The timer and the flag are reset on every entry, so re-entering restarts the
            // five-second wait.
            enterTime = Time.time;
            loadedNewLevel = false;
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            if (PhotonNetwork.isMasterClient && !loadedNewLevel)
            {
                if (Time.time > enterTime + 5.0f)
                {
                    loadedNewLevel = true;
                }
            }
        }
    }
}
