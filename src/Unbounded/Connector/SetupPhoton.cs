using PrivaRex;
namespace Unbounded.Connector
{
    /// <summary>
    /// Connects to Photon and moves on once connected (at once when already connected, as in
    /// offline mode). A failed connection is reported by PhotonNetworkManager as a lost connection,
    /// which ends the attempt.
    /// </summary>
    public class SetupPhoton : NetworkConnectorInitialization_States
    {
        public SetupPhoton(NetworkConnector _connector) : base(_connector)
        {

        }

        public override void Enter()
        {
            connector.OnLostConnection += OnLostConnection;
            PhotonNetworkManager.GetInstance().ConnectToPhoton();
        }

        public override void Exit()
        {
            connector.OnLostConnection -= OnLostConnection;
        }

        public override void Update()
        {
            if (PhotonNetwork.connectedAndReady)
            {
                // Guests have no friend list.
                if (UserManager.isGuestAccount)
                {
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.Connected);
                }
                else
                {
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.LoadFriendList);
                }
            }
        }

        private void OnLostConnection()
        {
            connector.EnterState(NetworkConnector.ConnectorInitializationState.ConnectorFail);
        }
    }
}
