using CjLib;
using LitJson;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
namespace Unbounded.Connector
{
    public abstract class NetworkConnectorInitialization_States : RogueAgents.States.State
    {
        public NetworkConnector connector;

        public NetworkConnectorInitialization_States(NetworkConnector _connector)
        {
            connector = _connector;
        }
    }
}
