// Stand-in for the PlayFab SDK's error type, its error codes (the SDK's numbers, only those used
// here) and PlayFabSettings.DeviceUniqueIdentifier.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Unknown = 1,
        ConnectionError = 2,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        InvalidUsernameOrPassword = 1003,
        EmailAddressNotAvailable = 1006,
        UsernameNotAvailable = 1009,
        AccountAlreadyLinked = 1011,
        AccountNotLinked = 1014,
        InvalidVirtualCurrency = 1051,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        NotAuthenticated = 1074,
        UsersAlreadyFriends = 1183,
        CustomIdNotLinked = 1185,
    }

    /// <summary>
    /// The SDK's PlayFabError also has HttpStatus and CustomData fields; this stub has neither.
    /// </summary>
    public class PlayFabError
    {
        public string ApiEndpoint;
        /// <summary>The HTTP status code; 0 only when the connection is lost.</summary>
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public override string ToString() => GenerateErrorReport();

        public string GenerateErrorReport()
        {
            StringBuilder sb = new StringBuilder();
            if (ApiEndpoint != null) sb.Append(ApiEndpoint).Append(": ");
            sb.Append(ErrorMessage);
            if (ErrorDetails != null)
                foreach (KeyValuePair<string, List<string>> pair in ErrorDetails)
                    foreach (string msg in pair.Value)
                        sb.Append("\n").Append(pair.Key).Append(": ").Append(msg);
            return sb.ToString();
        }
    }

    public static class PlayFabSettings
    {
        public static string DeviceUniqueIdentifier => SystemInfo.deviceUniqueIdentifier;
    }
}
