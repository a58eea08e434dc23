using PlayFab;
using PlayFab.ClientModels;
namespace Unbounded.Connector
{
    /// <summary>
    /// Registers the new username and password (no email is asked for; the username is also the
    /// display name), then logs in with them as a PlayFab account.
    /// </summary>
    public class TryRegister : NetworkConnectorInitialization_States
    {
        public TryRegister(NetworkConnector _connector) : base(_connector)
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
            RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest();
            request.Username = Init.username;
            request.Password = Init.password;
            request.DisplayName = Init.username;
            request.RequireBothUsernameAndEmail = false;

            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            PlayFabClientAPI.RegisterPlayFabUser(request,
                (result) =>
                {
                    if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                        return;

                    Init.loginType = LoginType.LoginWithPlayFab;
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.TryLogin);
                },
                RequestFailed);
        }
    }
}
