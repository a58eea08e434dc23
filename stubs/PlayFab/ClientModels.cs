// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels): plain
// [Serializable] classes with public fields, under the SDK's names, as the game and its login flow use them.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.SharedModels
{
    /// <summary>Base of every result.</summary>
    [Serializable]
    public class PlayFabResultCommon { }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    // ---------------------------------------------------------------- login and account

    [Serializable]
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserData;
        public List<string> UserDataKeys;
        public bool GetUserReadOnlyData;
        public List<string> UserReadOnlyDataKeys;
        public bool GetPlayerStatistics;
        public List<string> PlayerStatisticNames;
        public bool GetUserVirtualCurrency;
        public bool GetUserInventory;
        public bool GetTitleData;
        public List<string> TitleDataKeys;
    }

    [Serializable]
    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public List<StatisticValue> PlayerStatistics;
        public Dictionary<string, int> UserVirtualCurrency;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, string> TitleData;
    }

    [Serializable]
    public class LoginWithPlayFabRequest
    {
        public string Username;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    [Serializable]
    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// The SDK's LoginResult also carries SessionTicket, NewlyCreated, LastLoginTime and
    /// EntityToken; this stub gives only the PlayFab ID and the combined-info payload, so
    /// NewlyCreated is not available here.
    /// </summary>
    [Serializable]
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    [Serializable]
    public class RegisterPlayFabUserRequest
    {
        public string Username;
        public string Password;
        public string Email;
        public string DisplayName;
        /// <summary>Null means true, as on the server: then Email is required too.</summary>
        public bool? RequireBothUsernameAndEmail;
    }

    [Serializable]
    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
    }

    [Serializable]
    public class AddUsernamePasswordRequest
    {
        public string Username;
        public string Email;
        public string Password;
    }

    [Serializable]
    public class AddUsernamePasswordResult : PlayFabResultCommon
    {
        public string Username;
    }

    [Serializable]
    public class UnlinkCustomIDRequest
    {
        public string CustomId;
    }

    [Serializable]
    public class UnlinkCustomIDResult : PlayFabResultCommon { }

    [Serializable]
    public class UserTitleInfo
    {
        public string DisplayName;
    }

    [Serializable]
    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public UserTitleInfo TitleInfo;
    }

    [Serializable]
    public class GetAccountInfoRequest
    {
        public string PlayFabId;
        public string Username;
    }

    [Serializable]
    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    [Serializable]
    public class PlayerProfileViewConstraints
    {
        public bool ShowCreated;
        public bool ShowDisplayName;
        public bool ShowLastLogin;
        public bool ShowStatistics;
    }

    [Serializable]
    public class StatisticModel
    {
        public string Name;
        public int Value;
    }

    [Serializable]
    public class PlayerProfileModel
    {
        public string PlayerId;
        public string DisplayName;
        public List<StatisticModel> Statistics;
    }

    [Serializable]
    public class GetPlayerProfileRequest
    {
        public string PlayFabId;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    [Serializable]
    public class GetPlayerProfileResult : PlayFabResultCommon
    {
        public PlayerProfileModel PlayerProfile;
    }

    // ---------------------------------------------------------------- user data

    [Serializable]
    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    [Serializable]
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    [Serializable]
    public class UpdateUserDataResult : PlayFabResultCommon { }

    // ---------------------------------------------------------------- statistics and leaderboard

    [Serializable]
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    [Serializable]
    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    [Serializable]
    public class GetPlayerStatisticsResult : PlayFabResultCommon
    {
        public List<StatisticValue> Statistics;
    }

    [Serializable]
    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    [Serializable]
    public class UpdatePlayerStatisticsResult : PlayFabResultCommon { }

    [Serializable]
    public class GetLeaderboardAroundPlayerRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
        public string PlayFabId;
    }

    [Serializable]
    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    [Serializable]
    public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    // ---------------------------------------------------------------- currency, inventory, catalog, title data

    [Serializable]
    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    [Serializable]
    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    /// <summary>
    /// In the SDK this result also has PlayFabId and BalanceChange; this stub has only the currency
    /// code and the new balance.
    /// </summary>
    [Serializable]
    public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon
    {
        public string VirtualCurrency;
        public int Balance;
    }

    [Serializable]
    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string DisplayName;
        public Dictionary<string, string> CustomData;
    }

    [Serializable]
    public class GetUserInventoryRequest { }

    /// <summary>
    /// The SDK's GetUserInventoryResult also returns an Inventory list of ItemInstance and
    /// VirtualCurrencyRechargeTimes; this stub's result holds only the currency balances.
    /// </summary>
    [Serializable]
    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public Dictionary<string, int> VirtualCurrency;
    }

    [Serializable]
    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public List<string> Tags;
        public string CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }

    [Serializable]
    public class GetCatalogItemsRequest { }

    [Serializable]
    public class GetCatalogItemsResult : PlayFabResultCommon
    {
        public List<CatalogItem> Catalog;
    }

    // ---------------------------------------------------------------- friends

    [Serializable]
    public class AddFriendRequest
    {
        public string FriendPlayFabId;
        public string FriendUsername;
    }

    [Serializable]
    public class AddFriendResult : PlayFabResultCommon { }

    [Serializable]
    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
        public bool? IncludeSteamFriends;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    [Serializable]
    public class FriendInfo
    {
        public string FriendPlayFabId;
        public List<string> Tags;
        public PlayerProfileModel Profile;
    }

    [Serializable]
    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    // ---------------------------------------------------------------- cloud script and Photon

    [Serializable]
    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
    }

    [Serializable]
    public class ScriptExecutionError
    {
        public string Message;
        public string StackTrace;
    }

    [Serializable]
    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public object FunctionResult;
        public ScriptExecutionError Error;
    }

    [Serializable]
    public class GetPhotonAuthenticationTokenRequest
    {
        public string PhotonApplicationId;
    }

    /// <summary>
    /// Empty in this stub, while the SDK's result holds PhotonCustomAuthenticationToken, the token
    /// passed to Photon's custom authentication.
    /// </summary>
    [Serializable]
    public class GetPhotonAuthenticationTokenResult : PlayFabResultCommon { }
}
