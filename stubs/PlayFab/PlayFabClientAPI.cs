// Stand-in for PlayFab.PlayFabClientAPI: the client calls the game and its login flow make, with the
// SDK's names and callback shapes. Each call is answered on the next frame by the in-process service
// (PlayFab.Internal.PlayFabLocalServer); calls other than login need a logged-in session.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
    /// <summary>
    /// Every method here drops customData and extraHeaders. In the SDK, customData comes back on
    /// the result's and the error's CustomData, and extraHeaders are sent as HTTP headers; this
    /// stub passes neither to PlayFabLocalServer.Call.
    /// </summary>
    public static class PlayFabClientAPI
    {
        // ---------------------------------------------------------------- login and account

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("LoginWithPlayFab", false, () => PlayFabLocalServer.LoginWithPlayFab(request), resultCallback, errorCallback);

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("LoginWithCustomID", false, () => PlayFabLocalServer.LoginWithCustomID(request), resultCallback, errorCallback);

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("RegisterPlayFabUser", false, () => PlayFabLocalServer.RegisterPlayFabUser(request), resultCallback, errorCallback);

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("AddUsernamePassword", true, () => PlayFabLocalServer.AddUsernamePassword(request), resultCallback, errorCallback);

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("UnlinkCustomID", true, () => PlayFabLocalServer.UnlinkCustomID(request), resultCallback, errorCallback);

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetAccountInfo", true, () => PlayFabLocalServer.GetAccountInfo(request), resultCallback, errorCallback);

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetPlayerProfile", true, () => PlayFabLocalServer.GetPlayerProfile(request), resultCallback, errorCallback);

        // ---------------------------------------------------------------- user data

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("UpdateUserData", true, () => PlayFabLocalServer.UpdateUserData(request), resultCallback, errorCallback);

        // ---------------------------------------------------------------- statistics and leaderboard

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("UpdatePlayerStatistics", true, () => PlayFabLocalServer.UpdatePlayerStatistics(request), resultCallback, errorCallback);

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetLeaderboardAroundPlayer", true, () => PlayFabLocalServer.GetLeaderboardAroundPlayer(request), resultCallback, errorCallback);

        // ---------------------------------------------------------------- currency, inventory, catalog, title data

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("AddUserVirtualCurrency", true, () => PlayFabLocalServer.ModifyCurrency(request.VirtualCurrency, request.Amount, +1), resultCallback, errorCallback);

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("SubtractUserVirtualCurrency", true, () => PlayFabLocalServer.ModifyCurrency(request.VirtualCurrency, request.Amount, -1), resultCallback, errorCallback);

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetUserInventory", true, () => PlayFabLocalServer.GetUserInventory(), resultCallback, errorCallback);

        /// <summary>
        /// The request is not passed to the local service, while in the SDK its CatalogVersion
        /// picks which catalog is returned.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetCatalogItems", true, () => PlayFabLocalServer.GetCatalogItems(), resultCallback, errorCallback);

        // ---------------------------------------------------------------- friends

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("AddFriend", true, () => PlayFabLocalServer.AddFriend(request), resultCallback, errorCallback);

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetFriendsList", true, () => PlayFabLocalServer.GetFriendsList(request), resultCallback, errorCallback);

        // ---------------------------------------------------------------- cloud script and Photon

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("ExecuteCloudScript", true, () => PlayFabLocalServer.ExecuteCloudScript(request), resultCallback, errorCallback);

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => PlayFabLocalServer.Call("GetPhotonAuthenticationToken", true, () => PlayFabLocalServer.GetPhotonAuthenticationToken(request), resultCallback, errorCallback);
    }
}
