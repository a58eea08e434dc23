/*
 * Builds one combined-info request and attaches it to whichever login is sent. That is a username
 * and password login for LoginWithPlayFab, or a device-id login that creates an account when none
 * exists. On success the whole LoginResult is kept in a static field and the connector switches to
 * LoggingIn, which reads it at once, as LoadUserData does later.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
namespace Unbounded.Connector
{
    /// <summary>
    /// Logs in with the username and password, or with the device id for a device account or a
    /// guest. The login brings the account info, player data, statistics, currency, inventory and
    /// the title data at once; the states that follow read them from loginResult.
    /// </summary>
    public class TryLogin : NetworkConnectorInitialization_States
    {
        /// <summary>
        /// Static, so it outlives this state object; it keeps the last successful login until a new
        /// one replaces it.
        /// </summary>
        public static LoginResult loginResult;

        public TryLogin(NetworkConnector _connector) : base(_connector)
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
            GetPlayerCombinedInfoRequestParams infoRequest = new GetPlayerCombinedInfoRequestParams();
            infoRequest.GetUserAccountInfo = true;
            infoRequest.GetUserData = true;
            infoRequest.GetUserReadOnlyData = true;
            infoRequest.GetPlayerStatistics = true;
            infoRequest.GetUserVirtualCurrency = true;
            infoRequest.GetUserInventory = true;
            infoRequest.GetTitleData = true;
            // Only these three title-data keys are fetched, and LoadUserData reads each of them by
            // key.
            infoRequest.TitleDataKeys = new List<string>() { GameTitleDataType.GameVersions, GameTitleDataType.GameTitleData, GameTitleDataType.GameModeSettings };

            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            // Registration reaches here as LoginWithPlayFab, because TryRegister sets it. Every
            // other type, device login and guest (None) included, takes the device-id branch.
            if (Init.loginType == LoginType.LoginWithPlayFab)
            {
                LoginWithPlayFabRequest request = new LoginWithPlayFabRequest();
                request.Username = Init.username;
                request.Password = Init.password;
                request.InfoRequestParameters = infoRequest;

                PlayFabClientAPI.LoginWithPlayFab(request, OnLogin, RequestFailed);
            }
            else
            {
                LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
                request.CustomId = PlayFabSettings.DeviceUniqueIdentifier;
                // Without CreateAccount, the first login from a new device would fail instead of
                // making an account.
                request.CreateAccount = true;
                request.InfoRequestParameters = infoRequest;

                PlayFabClientAPI.LoginWithCustomID(request, OnLogin, RequestFailed);
            }
        }

        private void OnLogin(LoginResult result)
        {
            // A login answer that arrives after a lost connection has ended the attempt is
            // discarded.
            if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                return;

            // Stored before the switch because LoggingIn.Enter reads loginResult immediately.
            loginResult = result;
            connector.EnterState(NetworkConnector.ConnectorInitializationState.LoggingIn);
        }
    }
}
