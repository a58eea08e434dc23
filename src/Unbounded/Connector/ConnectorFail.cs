namespace Unbounded.Connector
{
    /// <summary>
    /// The attempt has failed (its message or the lost connection has been reported); the connector
    /// rests here until new input enters Init.
    /// </summary>
    public class ConnectorFail : NetworkConnectorInitialization_States
    {
        public ConnectorFail(NetworkConnector _connector) : base(_connector)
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
}
