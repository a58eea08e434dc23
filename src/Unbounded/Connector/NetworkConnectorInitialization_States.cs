using CjLib;
using LitJson;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
namespace Unbounded.Connector
{
    /// <summary>
    /// Base for the connector's states. Each one keeps the connector that created it, so it can
    /// drive transitions.
    /// </summary>
    public abstract class NetworkConnectorInitialization_States : RogueAgents.States.State
    {
        public NetworkConnector connector;

        public NetworkConnectorInitialization_States(NetworkConnector _connector)
        {
            connector = _connector;
        }

        /// <summary>
        /// A request's error while the connector waits for it: HttpCode 0 is a lost connection, any
        /// other error gives the server's message and ends the attempt.
        /// </summary>
        protected void RequestFailed(PlayFabError error)
        {
            // Errors that arrive after the connector has left Waiting are ignored, so a late
            // response cannot change the current state.
            if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                return;

            if (error.HttpCode == 0)
            {
                connector.LostConnection();
                return;
            }

            connector.OnLoginFailEvent(error.ErrorMessage);
            // Listeners get the failure message before the connector enters ConnectorFail.
            connector.EnterState(NetworkConnector.ConnectorInitializationState.ConnectorFail);
        }
    }
}
