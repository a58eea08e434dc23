namespace Unbounded.Connector
{
    /// <summary>
    /// Held while a request of the previous state is out; its answer moves the connector on. A lost
    /// connection reported meanwhile ends the attempt.
    /// </summary>
    public class Waiting : NetworkConnectorInitialization_States
    {
        public Waiting(NetworkConnector _connector) : base(_connector)
        {

        }

        public override void Enter()
        {
            connector.OnLostConnection += OnLostConnection;
        }

        public override void Exit()
        {
            connector.OnLostConnection -= OnLostConnection;
        }

        public override void Update()
        {

        }

        private void OnLostConnection()
        {
            connector.EnterState(NetworkConnector.ConnectorInitializationState.ConnectorFail);
        }
    }
}
