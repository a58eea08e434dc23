/*
 * Connects the game to PlayFab and keeps the player's saved data in sync. A login sequence is a
 * state machine whose state objects sit in a list indexed by the ConnectorInitializationState
 * enum; the public connect methods give the Init state its inputs, enter it, and switch on the
 * per-frame Update that drives the machine. The states call back into OnInitLogin,
 * OnLoginComplete, OnLoginFailEvent, LostConnection and onFullyConnected as they go. Save requests
 * queue UserDataType keys in keysToSave, and one UpdateUserData call sends them all. Every PlayFab
 * request here treats an error with HttpCode 0 as a lost connection.
 */
using CjLib;
using LitJson;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements.Purchasing;
using UnityEngine.Purchasing;
using Unbounded.Connector;

public class NetworkConnector : Singleton<NetworkConnector>
{
    // Connector State Machine
    public enum ConnectorInitializationState
    {
        Init, Waiting, ConnectorFail,
        TryLogin, TryRegister, LoggingIn, LoadUserData, LoadLeaderBoard, AuthenticatePhoton, SetupPhoton, LoadFriendList, FindFriends,
        Connected
    }

    public delegate void voidEvent();
    public event voidEvent onRegisterStart;
    public event voidEvent onLoginStart;
    public event voidEvent onLoad;
    public event voidEvent onLoaded;
    public delegate void void_String_Event(string message);
    /// <summary>
    /// Raised by OnLoginFailEvent with the server's error message.
    /// </summary>
    public event void_String_Event onLoginFail;
    public event void_String_Event onRegisterFail;
    public event voidEvent OnInvalidVersion;
    public event voidEvent OnLostConnection;

    public delegate void initializationStateEvent(ConnectorInitializationState state);
    /// <summary>
    /// Raised by EnterState after currentInitializationState and previousState have both been
    /// updated.
    /// </summary>
    public event initializationStateEvent onConnectionStateChange;
    public ConnectorInitializationState currentInitializationState;
    /// <summary>
    /// default(ConnectorInitializationState) is Init, the enum's first value. EnterState overwrites
    /// it on each transition with the state being left.
    /// </summary>
    private ConnectorInitializationState previousState = new ConnectorInitializationState();

    private StateMachine connectorStateMachine;
    /// <summary>
    /// Indexed by (int)ConnectorInitializationState. EnterState and the connect methods look states
    /// up this way rather than by name.
    /// </summary>
    private List<NetworkConnectorInitialization_States> allInitializationStates;

    /// <summary>
    /// Set by OnLoginComplete. AddUsernamePassword writes Username into it, so a login must have
    /// completed before that is called.
    /// </summary>
    public static PlayFab.ClientModels.UserAccountInfo AccountInfo;

    public static string PlayFabId = string.Empty;

    /// <summary>
    /// Stays false until a connect, guest or register call. Update only ticks the state machine
    /// while this is true, and InvalidVersion sets it back to false.
    /// </summary>
    private bool isInititalized;
    /// <summary>
    /// Pending save keys, possibly with duplicates. UpdateUserData snapshots the list and removes
    /// only the keys it actually sent once the write succeeds.
    /// </summary>
    private List<UserDataType> keysToSave;

    protected override void SingletonAwake()
    {
        keysToSave = new List<UserDataType>();
        connectorStateMachine = new StateMachine();
        allInitializationStates = new List<NetworkConnectorInitialization_States>();

        // IMPORTANT: Make sure that the list is set in the same order as the ConnectorInitializationState enum!!!!!!!
        allInitializationStates.Insert((int)ConnectorInitializationState.Init, new Init(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.Waiting, new Waiting(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.ConnectorFail, new ConnectorFail(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.TryLogin, new TryLogin(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.TryRegister, new TryRegister(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.LoggingIn, new LoggingIn(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.LoadUserData, new LoadUserData(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.LoadLeaderBoard, new LoadLeaderBoard(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.AuthenticatePhoton, new AuthenticatePhoton(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.SetupPhoton, new SetupPhoton(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.LoadFriendList, new LoadFriendList(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.FindFriends, new FindFriends(this));
        allInitializationStates.Insert((int)ConnectorInitializationState.Connected, new Connected(this));
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // connectorStateMachine is checked because InvalidVersion sets it to null.
        if (isInititalized && connectorStateMachine != null)
        {
            connectorStateMachine.Update();
        }
    }

    void OnApplicationPause(bool pauseState)
    {
        // Pausing in the middle of the login sequence restarts it from Init, so the steps run
        // again on resume. A connection that has already reached Connected is left alone.
        if (pauseState && isInititalized && currentInitializationState != ConnectorInitializationState.Connected)
        {
            EnterState(ConnectorInitializationState.Init);
        }
    }

    public void ConnectToPlayfab()
    {
        Debug.Log("Logging with Device ID");
        // The three entry points below follow the same order: turn on the Update loop, give Init
        // its input for this login path, then enter Init so that state sees the input.
        isInititalized = true;
        Init init = allInitializationStates[(int)ConnectorInitializationState.Init] as Init;
        init.InputData();
        EnterState(ConnectorInitializationState.Init);
    }

    public void PlayAsGuest()
    {
        isInititalized = true;
        Init init = allInitializationStates[(int)ConnectorInitializationState.Init] as Init;
        init.PlayAsGuest();
        EnterState(ConnectorInitializationState.Init);
    }

    public void ConnectToPlayfab(string username, string password)
    {
        isInititalized = true;
        Init init = allInitializationStates[(int)ConnectorInitializationState.Init] as Init;
        // The same Init input method serves both login and registration. Only the LoginType
        // differs: here LoginWithPlayFab, in RegisterNewAccount RegisterNewPlayer.
        init.InputPlayfabLoginData(username, password, LoginType.LoginWithPlayFab);
        EnterState(ConnectorInitializationState.Init);
    }

    //Only used when registering a new account.
    public void RegisterNewAccount(string username, string password)
    {
        isInititalized = true;
        Init init = allInitializationStates[(int)ConnectorInitializationState.Init] as Init;
        init.InputPlayfabLoginData(username, password, LoginType.RegisterNewPlayer);
        EnterState(ConnectorInitializationState.Init);
    }

    // If Urgent Save, Saves right away, else can save after 0.5s. 
    // 0.5s save will override if called again and only save one time.
    public void SaveUserData(UserDataType keyToSave, RougeGameManager.SaveType saveType)
    {
        if (UserManager.isGuestAccount)
            return;

        // On the non-urgent path each call schedules another Save after 0.5 s. The first one to
        // fire cancels every pending Save, so keys added within that window go out in a single
        // request.
        keysToSave.Add(keyToSave);
        if (saveType == RougeGameManager.SaveType.Urgent)
            Save();
        else
            Invoke("Save", 0.5f);
    }

    public void SaveUserData(UserDataType[] keyToSave, RougeGameManager.SaveType saveType)
    {
        // Unlike the single-key overload there is no guest check here. Save and UpdateUserData
        // still return early for guests, so nothing is sent.
        keysToSave.AddRange(keyToSave);

        if (saveType == RougeGameManager.SaveType.Urgent)
            Save();
        else
            Invoke("Save", 0.5f);
    }

    public void SaveUserData(UserDataType[] keyToSave, RougeGameManager.SaveType saveType, System.Action methodToCall)
    {
        keysToSave.AddRange(keyToSave);

        // Only the urgent path passes methodToCall on. It is run after the write succeeds.
        if (saveType == RougeGameManager.SaveType.Urgent)
            UpdateUserData(methodToCall);
        else
            Invoke("Save", 0.5f);
    }



    private void ConnectorLog(string message)
    {
        Debug.Log("Connector Log:: " + message);
    }

    public void EnterState(ConnectorInitializationState nextState)
    {
        // The state object is looked up by the enum's integer value, which relies on the insertion
        // order set in SingletonAwake.
        connectorStateMachine.EnterState(allInitializationStates[(int)nextState], true);
        previousState = currentInitializationState;
        currentInitializationState = nextState;

        if (onConnectionStateChange != null)
            onConnectionStateChange(nextState);
    }

    // Connector Responses

    public void OnInitLogin(string _playfabId, LoginType loginType)
    {
        PlayFabId = _playfabId;
        // playfabAccount becomes true only for a username/password login. None and
        // LoginWithCustomID set it to false, and any other LoginType, such as RegisterNewPlayer,
        // leaves it as it was.
        switch (loginType)
        {
            case LoginType.None:
                Singleton<UserManager>.GetInstance().playfabAccount = false;
                break;
            case LoginType.LoginWithCustomID:
                Singleton<UserManager>.GetInstance().playfabAccount = false;
                break;
            case LoginType.LoginWithPlayFab:
                Singleton<UserManager>.GetInstance().playfabAccount = true;
                break;
            default:
                break;
        }
    }

    public void OnLoginComplete(PlayFab.ClientModels.UserAccountInfo userAccount)
    {
        AccountInfo = userAccount;
    }

    public void onFullyConnected()
    {
        Singleton<RougeGameManager>.GetInstance().ConnectionSuccess();
    }

    /// <summary>
    /// The common handler for errors with HttpCode 0. It notifies subscribers first, then
    /// RougeGameManager.
    /// </summary>
    public void LostConnection()
    {
        if (OnLostConnection != null)
            OnLostConnection();

        Singleton<RougeGameManager>.GetInstance().ConnectionLost();
    }

    public void OnLoginFailEvent(string message)
    {
        Debug.Log(message);
        if (onLoginFail != null)
            onLoginFail(message);

    }

    public void InvalidVersion()
    {
        // With no subscriber this only logs and returns, leaving the state machine running.
        if (OnInvalidVersion == null)
        {
            Debug.LogError("Invalid Version Event should be subscribed too.....Bro");
            return;
        }

        OnInvalidVersion();
        isInititalized = false;
        // Nulling the machine and clearing isInititalized stops Update from ticking the state
        // machine.
        connectorStateMachine = null;
    }


    // Saving
    void Save()
    {
        // Guest accounts never write user data. The check is repeated here because Invoke can fire
        // Save from any of the overloads.
        if (UserManager.isGuestAccount)
            return;

        // Cancels any other pending delayed Save, so one write covers every key queued so far.
        CancelInvoke("Save");
        UpdateUserData();
    }

    /// <summary>
    /// Builds the value stored under GetKey(key). Weapon part data is compressed before sending.
    /// The other values are sent as the managers return them.
    /// </summary>
    private string GetData(UserDataType key)
    {
        switch (key)
        {
            case UserDataType.Stats:
                return Singleton<UserManager>.GetInstance().GetPlayerStatData();
            case UserDataType.PrimaryWeapon:
                return Singleton<WeaponManager>.GetInstance().GetUserSaveData(true);
            case UserDataType.SecondaryWeapon:
                return Singleton<WeaponManager>.GetInstance().GetUserSaveData(false);
            case UserDataType.WeaponParts:
                return StringCompression.CompressString(Singleton<WeaponManager>.GetInstance().GetPartSaveData());
            case UserDataType.Character:
                return Singleton<CharacterManager>.GetInstance().selectedCharacter.characterID;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps each enum value to its string key in userDataType. GetData must handle the same enum
    /// values so that each key is paired with its value.
    /// </summary>
    private string GetKey(UserDataType key)
    {
        switch (key)
        {
            case UserDataType.Stats:
                return userDataType.Stats;
            case UserDataType.PrimaryWeapon:
                return userDataType.PrimaryWeapon;
            case UserDataType.SecondaryWeapon:
                return userDataType.SecondaryWeapon;
            case UserDataType.WeaponParts:
                return userDataType.WeaponParts;
            case UserDataType.Character:
                return userDataType.Character;
            default:
                return string.Empty;
        }
    }

    public void removeVirtualCurrency(System.Action methodWhenDone, string currency, int amount, params UserDataType[] keysToSave)
    {
        // The amount is clamped to at least 1, so 0 or -5 becomes a request for 1. The sign of the
        // change comes from the Subtract call, not from the amount.
        amount = amount > 0 ? amount : 1;

        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest();
        request.VirtualCurrency = currency;
        request.Amount = amount;

        PlayFabClientAPI.SubtractUserVirtualCurrency(request,
              result =>
              {
                  // Any currency code other than Cash is treated as gold when the new balance is
                  // stored locally.
                  if (currency == VirtualCurrency.Cash)
                  {
                      Singleton<UserManager>.GetInstance().updateCash(result.Balance);
                  }
                  else
                  {
                      Singleton<UserManager>.GetInstance().updateGold(result.Balance);
                  }


                  // keysToSave is a params array and is normally empty, not null. It is null only
                  // when the caller passes null explicitly. Saves run only after the server has
                  // confirmed the new balance.
                  if (keysToSave != null)
                  {
                      if (keysToSave.Length > 0)
                          SaveUserData(keysToSave, RougeGameManager.SaveType.Urgent);
                  }


                  Debug.Log("Currency Updated: " + result.VirtualCurrency + " " + result.Balance);

                  if (methodWhenDone != null)
                      methodWhenDone();
              },
                (error) =>
                {
                    Debug.Log(error.ErrorMessage);

                    // HttpCode 0 means no response was received. Other errors show the server
                    // message to the player and skip methodWhenDone.
                    if (error.HttpCode == 0)
                    {
                        LostConnection();
                        return;
                    }
                    Singleton<PageManager>.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
                });
    }

    public void addVirtualCurrency(System.Action methodWhenDone, string currency, int amount, params UserDataType[] keysToSave)
    {
        // Same flow as removeVirtualCurrency: clamp the amount to at least 1, store the returned
        // balance in cash or gold, save any given keys urgently, then call methodWhenDone.
        amount = amount > 0 ? amount : 1;

        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest();
        request.VirtualCurrency = currency;
        request.Amount = amount;

        PlayFabClientAPI.AddUserVirtualCurrency(request,
            result =>
            {
                if (currency == VirtualCurrency.Cash)
                {
                    Singleton<UserManager>.GetInstance().updateCash(result.Balance);
                }
                else
                {
                    Singleton<UserManager>.GetInstance().updateGold(result.Balance);
                }

                if (keysToSave != null)
                {
                    if (keysToSave.Length > 0)
                        SaveUserData(keysToSave, RougeGameManager.SaveType.Urgent);
                }

                Debug.Log("Currency Updated: " + result.VirtualCurrency + " " + result.Balance);

                if (methodWhenDone != null)
                    methodWhenDone();
            },
                (error) =>
                {
                    Debug.Log(error.ErrorMessage);

                    if (error.HttpCode == 0)
                    {
                        LostConnection();
                        return;
                    }
                    Singleton<PageManager>.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
                });
    }

    public void UpdateStats(System.Action methodWhenDone, List<StatisticUpdate> statisticUpdates)
    {
        Debug.Log("Update stats");
        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();
        request.Statistics = statisticUpdates;

        PlayFabClientAPI.UpdatePlayerStatistics(request,
            (result) =>
            {

                // methodWhenDone runs only on a non-null result. Errors other than HttpCode 0 are
                // dropped silently and the callback is never called.
                if (result != null)
                {
                    if (methodWhenDone != null)
                        methodWhenDone();
                }
            },
           (error) =>
           {
               if (error.HttpCode == 0)
               {
                   LostConnection();
                   return;
               }
           });
    }

    private void UpdateUserData(System.Action methodWhenDone = null)
    {
        if (UserManager.isGuestAccount)
            return;

        Dictionary<string, string> data = new Dictionary<string, string>();
        // This snapshot fixes which keys the success handler removes. Keys queued while the
        // request is in flight stay in keysToSave for the next save.
        List<UserDataType> keysSent = new List<UserDataType>(keysToSave);
        for (int i = 0; i < keysToSave.Count; i++)
        {
            // Duplicate keys send their value once. For example, [Stats, Stats, Character] gives
            // two dictionary entries, and on success all three list entries are removed, because
            // List.Remove takes out one occurrence for each item in keysSent.
            if (!data.ContainsKey(GetKey(keysToSave[i])))
                data.Add(GetKey(keysToSave[i]), GetData(keysToSave[i]));
        }

        UpdateUserDataRequest request = new UpdateUserDataRequest();
        request.Data = data;
        // User data is written as Public, so other players can read these keys.
        request.Permission = PlayFab.ClientModels.UserDataPermission.Public;

        PlayFabClientAPI.UpdateUserData(request,
            (result) =>
            {
                Debug.Log("Successfully updated user data");
                foreach (UserDataType key in keysSent)
                    keysToSave.Remove(key);

                if (methodWhenDone != null)
                    methodWhenDone();
            },
            (error) =>
            {
                // On any other error the keys stay queued and methodWhenDone is not called.
                if (error.HttpCode == 0)
                {
                    LostConnection();
                    return;
                }
            });
    }


    public void AddUsernamePassword(string email, string username, string password, System.Action successMethod, System.Action<string> failureMethod)
    {
        AddUsernamePasswordRequest request = new AddUsernamePasswordRequest();
        request.Username = username;
        request.Email = email;
        request.Password = password;

        // This is a chain: on success the username is stored and the device custom ID is unlinked.
        // successMethod runs only after the unlink succeeds.
        PlayFabClientAPI.AddUsernamePassword(request,
                (result) =>
                {
                    AccountInfo.Username = result.Username;
                    UnlinkCustomID(username, password, successMethod);
                },
                (error) =>
                {
                    // failureMethod runs before the HttpCode check, so it is called for a lost
                    // connection too. The message box is shown only for other errors.
                    if (failureMethod != null)
                        failureMethod(error.ErrorMessage);

                    if (error.HttpCode == 0)
                    {
                        LostConnection();
                        return;
                    }
                    Singleton<PageManager>.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
                });
    }

    public void UnlinkCustomID(string username, string password, System.Action successMethod)
    {
        UnlinkCustomIDRequest request = new UnlinkCustomIDRequest();
        // Unlinks the custom ID given by PlayFabSettings.DeviceUniqueIdentifier, so that device ID
        // is no longer linked to this account.
        request.CustomId = PlayFabSettings.DeviceUniqueIdentifier;

        PlayFabClientAPI.UnlinkCustomID(request,
            (result) =>
            {
                // The credentials are handed to UserManager only after the unlink has succeeded.
                Singleton<UserManager>.GetInstance().SaveUserToPlayerPrefs(username, password);
                if (successMethod != null)
                    successMethod();
            },
            (error) => {
                if (error.HttpCode == 0)
                {
                    LostConnection();
                    return;
                }

                // The CustomIdNotLinked and AccountNotLinked errors are not shown to the player,
                // but they are still logged. No error path calls successMethod.
                if (error.Error != PlayFabErrorCode.CustomIdNotLinked && error.Error != PlayFabErrorCode.AccountNotLinked)
                {
                    Singleton<PageManager>.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
                }

                ConnectorLog(error.ErrorMessage);
            });
    }

    public void GetFriendList(System.Action<GetFriendsListResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        // Requests creation time, display name, last login and statistics in each friend's
        // profile.
        PlayerProfileViewConstraints profileConstraints = new PlayerProfileViewConstraints();
        profileConstraints.ShowCreated = true;
        profileConstraints.ShowDisplayName = true;
        profileConstraints.ShowLastLogin = true;
        profileConstraints.ShowStatistics = true;

        GetFriendsListRequest request = new GetFriendsListRequest();
        // Only PlayFab friends are returned. Facebook and Steam friends are excluded.
        request.IncludeFacebookFriends = false;
        request.IncludeSteamFriends = false;
        request.ProfileConstraints = profileConstraints;

        PlayFabClientAPI.GetFriendsList(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            // The friend and leaderboard methods below all share this error routing: HttpCode 0
            // goes only to LostConnection and failureMethod is not called. Every other error goes
            // to failureMethod if one was given.
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    public void AddFriend(string _username, System.Action<AddFriendResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        AddFriendRequest request = new AddFriendRequest();
        request.FriendUsername = _username;

        PlayFabClientAPI.AddFriend(request,

        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    /// <summary>
    /// Runs any named CloudScript function with one argument object whose property friendPlayfabId
    /// is the friend's id. The fixed-name friend methods below build the same request.
    /// </summary>
    public void ExecuteFriendCloudScript(string cloudScriptMethodName, string _playfabId, System.Action<ExecuteCloudScriptResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = cloudScriptMethodName;
        request.FunctionParameter = new { friendPlayfabId = _playfabId };

        PlayFabClientAPI.ExecuteCloudScript(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    public void SendFriendRequest(string _playfabId, System.Action<ExecuteCloudScriptResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = "SendFriendRequest";
        request.FunctionParameter = new { friendPlayfabId = _playfabId };

        PlayFabClientAPI.ExecuteCloudScript(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    /// <summary>
    /// Two RemoveFriend overloads call different CloudScript functions. This one, chosen when the
    /// success callback takes an ExecuteCloudScriptResult, calls "RemoveFriend". The overload with
    /// a parameterless callback calls "RemoveUserFriend".
    /// </summary>
    public void RemoveFriend(string _playfabId, System.Action<ExecuteCloudScriptResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = "RemoveFriend";
        request.FunctionParameter = new { friendPlayfabId = _playfabId };

        PlayFabClientAPI.ExecuteCloudScript(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    public void AcceptFriendRequest(string _playfabId, System.Action<ExecuteCloudScriptResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = "AcceptFriendRequest";
        request.FunctionParameter = new { friendPlayfabId = _playfabId };

        PlayFabClientAPI.ExecuteCloudScript(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    /// <summary>
    /// Chosen when successMethod takes no arguments. The CloudScript result is discarded.
    /// </summary>
    public void RemoveFriend(string playfabId, System.Action successMethod, System.Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
        request.FunctionName = "RemoveUserFriend";
        request.FunctionParameter = new { friendPlayfabId = playfabId };

        PlayFabClientAPI.ExecuteCloudScript(request,
        (result) =>
        {
            if (successMethod != null)
                successMethod();
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }

    public void GetLeaderBoardAroundPlayer(System.Action<GetLeaderboardAroundPlayerResult> successMethod, System.Action<PlayFabError> failureMethod)
    {
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest();
        // Uses the same statistic name as StatType.XP.
        request.StatisticName = "XP";

        PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
        (result) =>
        {
            // successMethod is called without a null check, so callers must supply it.
            successMethod(result);
        },
        (error) =>
        {
            if (error.HttpCode == 0)
            {
                LostConnection();
                return;
            }

            if (failureMethod != null)
                failureMethod(error);
        }, null, null);
    }
}
/// <summary>
/// String constants with no logic. Code that compares against them must use exactly these values.
/// </summary>
public class CatalogClass
{
    public const string CHARACTER = "CHARACTER";
    public const string WEAPON = "WEAPON";
}

public class CatalogItemClass
{
    public const string Characters = "Characters";
    public const string Weapon = "Weapon";
}

/// <summary>
/// String keys for the PlayFab user data entries that GetKey maps UserDataType values to.
/// ReadOnly_MatchCrate has no GetKey mapping.
/// </summary>
public class userDataType
{
    public const string Stats = "UserStatData";
    public const string PrimaryWeapon = "SelectedPrimaryWeaponID";
    public const string SecondaryWeapon = "SelectedSecondaryWeaponID";
    public const string WeaponParts = "UserWeaponPartData";
    public const string Character = "SelectedCharacterID";
    public const string ReadOnly_MatchCrate = "MatchCrate";
}

public class GameTitleDataType
{
    public const string Weapon = "WeaponTitleData";
    public const string Character = "CharacterTitleData";
    public const string WeaponPart = "WeaponPartTitleData";
    public const string GameTitleData = "GameTitleData";
    public const string GameVersions = "GameVersions";
    public const string IAPData = "IAPData";
    public const string GameModeSettings = "GameModeSettings";
}
public class StatType
{
    public const string XP = "XP";
    /// <summary>
    /// The constant's name differs from its value: KILL holds "KILLS".
    /// </summary>
    public const string KILL = "KILLS";
    public const string DEATH = "DEATH";
    public const string ASSIST = "ASSIST";
    public const string GAMES = "GAMES";
    public const string HEADSHOTS = "HEADSHOTS";
}

/// <summary>
/// The short codes sent as VirtualCurrency in currency requests. The currency callbacks compare
/// against Cash to decide whether to update cash or gold.
/// </summary>
public class VirtualCurrency
{
    public const string Gold = "GO";
    public const string Cash = "CA";

    //Gold and Cash conversion
    public static int CashToGold(int cash)
    {
        // Multiplies by 0.05 and truncates toward zero. For example, 30 cash gives 1.5, which
        // truncates to 1 gold; 19 gives 0; -30 gives -1.
        return (int)(cash * 0.05f);
    }
}

/// <summary>
/// The field names are the same strings as the userDataType key values for the primary weapon,
/// secondary weapon and character.
/// </summary>
public class NewUserData
{
    public string SelectedPrimaryWeaponID = "ACR";
    public string SelectedSecondaryWeaponID = "Makarych";
    public string SelectedCharacterID = "Bravo_1";
}
