namespace Unbounded.Connector
{
    /// <summary>
    /// Completes the login on the connector, and keeps a PlayFab login in PlayerPrefs so the next
    /// start connects with it.
    /// </summary>
    public class LoggingIn : NetworkConnectorInitialization_States
    {
        public LoggingIn(NetworkConnector _connector) : base(_connector)
        {

        }

        public override void Enter()
        {
            connector.OnInitLogin(TryLogin.loginResult.PlayFabId, Init.loginType);
            connector.OnLoginComplete(TryLogin.loginResult.InfoResultPayload.AccountInfo);

            if (Init.loginType == LoginType.LoginWithPlayFab)
            {
                Singleton<UserManager>.GetInstance().SaveUserToPlayerPrefs(Init.username, Init.password);
            }
        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            connector.EnterState(NetworkConnector.ConnectorInitializationState.LoadUserData);
        }
    }
}
