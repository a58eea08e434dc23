namespace Unbounded.Connector
{
    /// <summary>
    /// Syncs the PlayFab friend list into SocialManager. A failed sync leaves the list empty and
    /// does not stop the login; a lost connection is answered by Waiting.
    /// </summary>
    public class LoadFriendList : NetworkConnectorInitialization_States
    {
        public LoadFriendList(NetworkConnector _connector) : base(_connector)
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
            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            Singleton<SocialManager>.GetInstance().SyncFriendList(OnFriendListLoaded, OnFriendListLoaded);
        }

        private void OnFriendListLoaded()
        {
            if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                return;

            connector.EnterState(NetworkConnector.ConnectorInitializationState.FindFriends);
        }
    }
}
