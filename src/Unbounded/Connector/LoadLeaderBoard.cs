/*
 * Requests the leaderboard through UserManager and hands the returned entries to
 * UserManager.LoadLeaderBoard before moving to AuthenticatePhoton. An error reports its message
 * through OnLoginFailEvent and ends in ConnectorFail.
 */
namespace Unbounded.Connector
{
    /// <summary>
    /// Loads the XP leaderboard around the player into UserManager.
    /// </summary>
    public class LoadLeaderBoard : NetworkConnectorInitialization_States
    {
        public LoadLeaderBoard(NetworkConnector _connector) : base(_connector)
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
            // Entered before the request so that both callbacks can tell whether this attempt is
            // still the current one.
            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            // A lost connection is reported by the connector itself, which Waiting answers.
            Singleton<UserManager>.GetInstance().GetLeaderBoard(
                (result) =>
                {
                    // The attempt may have moved on while the request was out, for example to
                    // ConnectorFail after a lost connection. If so, the late answer is ignored.
                    if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                        return;

                    Singleton<UserManager>.GetInstance().LoadLeaderBoard(result.Leaderboard);
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.AuthenticatePhoton);
                },
                (error) =>
                {
                    // Errors also count only while Waiting, so a late failure reports no message
                    // after the attempt has already ended.
                    if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                        return;

                    connector.OnLoginFailEvent(error.ErrorMessage);
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.ConnectorFail);
                });
        }
    }
}
