/*
 * Requests a Photon authentication token from PlayFab for the AppID in Photon's server settings.
 * Once PlayFab answers, it sets the Photon player name to UserManager's username and moves on to
 * SetupPhoton. A failure goes to the base state's RequestFailed.
 */
using PlayFab;
using PlayFab.ClientModels;
namespace Unbounded.Connector
{
    /// <summary>
    /// Asks PlayFab for the logged-in player's Photon authentication token and gives Photon the
    /// player's name.
    /// </summary>
    public class AuthenticatePhoton : NetworkConnectorInitialization_States
    {
        public AuthenticatePhoton(NetworkConnector _connector) : base(_connector)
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
            GetPhotonAuthenticationTokenRequest request = new GetPhotonAuthenticationTokenRequest();
            request.PhotonApplicationId = PhotonNetwork.PhotonServerSettings.AppID;

            // Waiting is entered before the request, so even an immediate answer finds the
            // connector in Waiting. A lost connection meanwhile takes Waiting to ConnectorFail.
            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            PlayFabClientAPI.GetPhotonAuthenticationToken(request,
                (result) =>
                {
                    // An answer that arrives after the attempt has left Waiting is dropped.
                    if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                        return;

                    PhotonNetwork.playerName = Singleton<UserManager>.GetInstance().username;
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.SetupPhoton);
                },
                RequestFailed);
        }
    }
}
