namespace Unbounded.Connector
{
    /// <summary>
    /// Login, data and lobby are ready: the connector reports the full connection.
    /// </summary>
    public class Connected : NetworkConnectorInitialization_States
    {
        public Connected(NetworkConnector _connector) : base(_connector)
        {

        }

        public override void Enter()
        {
            connector.onFullyConnected();
        }

        public override void Exit()
        {

        }

        public override void Update()
        {

        }
    }
}
