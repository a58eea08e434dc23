namespace Unbounded.Connector
{
    /// <summary>
    /// Takes the login input and starts the attempt: registering goes to TryRegister, every other
    /// kind of login to TryLogin. The input is kept for the states that follow, so entering Init
    /// again (after a pause) repeats the same attempt.
    /// </summary>
    public class Init : NetworkConnectorInitialization_States
    {
        public static string username = string.Empty;
        public static string password = string.Empty;
        public static LoginType loginType = LoginType.None;

        public Init(NetworkConnector _connector) : base(_connector)
        {

        }

        // Logs in with this device's id.
        public void InputData()
        {
            username = string.Empty;
            password = string.Empty;
            loginType = LoginType.LoginWithCustomID;
        }

        // A guest also logs in with the device id, but is no PlayFab account and keeps no data.
        public void PlayAsGuest()
        {
            username = string.Empty;
            password = string.Empty;
            loginType = LoginType.None;
        }

        public void InputPlayfabLoginData(string _username, string _password, LoginType _loginType)
        {
            username = _username;
            password = _password;
            loginType = _loginType;
        }

        public override void Enter()
        {

        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            if (loginType == LoginType.RegisterNewPlayer)
            {
                connector.EnterState(NetworkConnector.ConnectorInitializationState.TryRegister);
            }
            else
            {
                connector.EnterState(NetworkConnector.ConnectorInitializationState.TryLogin);
            }
        }
    }
}
