using PrivaRex;
namespace Unbounded.Connector
{
    /// <summary>
    /// Asks Photon which friends are online and updates SocialManager with the answer.
    /// </summary>
    public class FindFriends : NetworkConnectorInitialization_States
    {
        public FindFriends(NetworkConnector _connector) : base(_connector)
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
            // Waiting is entered first: with no friends the answer comes at once.
            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            PhotonNetworkManager.GetInstance().FindFriends((onlineFriends) =>
            {
                if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                    return;

                Singleton<SocialManager>.GetInstance().UpdateFriendOnlineStatus(onlineFriends);
                connector.EnterState(NetworkConnector.ConnectorInitializationState.Connected);
            });
        }
    }
}
