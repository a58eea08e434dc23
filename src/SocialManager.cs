/*
 * Keeps the local view of the player's social graph in four dictionaries keyed by username:
 * friends, requests the player sent, requests the player received, and search results.
 * AddFriendToRequest, RemoveFriendFromRequest and AddToFriendList move a User between them and set
 * its friendStateTag. SyncFriendList rebuilds all four from the PlayFab friend list. Update drives
 * a periodic cycle: once canSync is on and the interval has passed, it syncs from PlayFab and asks
 * Photon for online status. UpdateFriendOnlineStatus then copies that status onto matching users
 * and schedules the next round. PlayFab errors with HTTP code 0 are reported to the connector as a
 * lost connection instead of reaching the failure callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using RogueAgents.Social;
using PrivaRex;

public class SocialManager : Singleton<SocialManager>
{
    public event VoidEvent OnFriendListUpdate;
    public event VoidEvent OnPhotonFriendUpdate;
    public delegate void VoidEvent();

    /// <summary>
    /// syncing is true while a cycle is running. It starts as true, so Update starts no sync until
    /// UpdateFriendOnlineStatus first clears it.
    /// </summary>
    public bool syncing, canSync;
    /// <summary>
    /// Seconds between the end of one sync cycle and the start of the next.
    /// </summary>
    public float syncRate = 5;
    /// <summary>
    /// The Time.time value after which Update may start the next sync.
    /// </summary>
    float lastSyncTime;
    public int onlineFriendsCount { get; private set; }

    /// <summary>
    /// Dictionary.Add in the move methods and in SyncFriendList throws ArgumentException when the
    /// target dictionary already holds that username.
    /// </summary>
    public Dictionary<string, User> allFriends, allFriendPending, allFriendRequest, allSearchedUsers;

    protected override void SingletonAwake()
    {
        InitDictionaries();
        syncing = true;
    }

    /// <summary>
    /// Replaces all four with new empty dictionaries rather than clearing them, so references taken
    /// earlier still hold the old contents.
    /// </summary>
    void InitDictionaries()
    {
        allFriends = new Dictionary<string, User>();
        allFriendPending = new Dictionary<string, User>();
        allFriendRequest = new Dictionary<string, User>();
        allSearchedUsers = new Dictionary<string, User>();
    }

    /// <summary>
    /// Only the search results are cleared; a user already listed as a friend or a request stays
    /// listed there too.
    /// </summary>
    public void AddFriendToRequest(User user)
    {
        if (allSearchedUsers.ContainsKey(user.username))
        {
            allSearchedUsers.Remove(user.username);
        }

        user.friendStateTag = "Pending";
        allFriendPending.Add(user.username, user);
    }

    /// <summary>
    /// Removes the user from all three relationship dictionaries and returns them to the search
    /// results, tagged as not friends.
    /// </summary>
    public void RemoveFriendFromRequest(User user)
    {
        if (allFriendPending.ContainsKey(user.username))
        {
            allFriendPending.Remove(user.username);
        }
        if (allFriends.ContainsKey(user.username))
        {
            allFriends.Remove(user.username);
        }
        if (allFriendRequest.ContainsKey(user.username))
        {
            allFriendRequest.Remove(user.username);
        }

        user.friendStateTag = "NotFriends";
        allSearchedUsers.Add(user.username, user);
    }

    public void AddToFriendList(User user)
    {
        if (allFriendPending.ContainsKey(user.username))
        {
            allFriendPending.Remove(user.username);
        }
        if (allSearchedUsers.ContainsKey(user.username))
        {
            allSearchedUsers.Remove(user.username);
        }
        if (allFriendRequest.ContainsKey(user.username))
        {
            allFriendRequest.Remove(user.username);
        }

        user.friendStateTag = "Friend";
        allFriends.Add(user.username, user);
    }

    #region Playfab API calls

    /// <summary>
    /// The three cloud script calls differ only in the script name taken from FriendCloudScript;
    /// results go straight to the caller's callbacks.
    /// </summary>
    public void SendFriendRequest(string playfabId, Action<ExecuteCloudScriptResult> successMethod, Action<PlayFabError> failureMethod)
    {
        NetworkConnector.GetInstance().ExecuteFriendCloudScript(FriendCloudScript.SendFriendRequest, playfabId, successMethod, failureMethod);
    }

    public void AcceptFriendRequest(string playfabId, Action<ExecuteCloudScriptResult> successMethod, Action<PlayFabError> failureMethod)
    {
        NetworkConnector.GetInstance().ExecuteFriendCloudScript(FriendCloudScript.AcceptFriendRequest, playfabId, successMethod, failureMethod);
    }

    public void RemoveFriend(string playfabId, Action<ExecuteCloudScriptResult> successMethod, Action<PlayFabError> failureMethod)
    {
        NetworkConnector.GetInstance().ExecuteFriendCloudScript(FriendCloudScript.RemoveFriend, playfabId, successMethod, failureMethod);
    }

    public void GetFriendList(Action<GetFriendsListResult> successMethod, Action<PlayFabError> failureMethod)
    {
        NetworkConnector.GetInstance().GetFriendList(successMethod, failureMethod);
    }

    public void GetUserAccountInfo(string username, Action<GetAccountInfoResult> successMethod, Action<PlayFabError> failureMethod)
    {
        GetAccountInfoRequest request = new GetAccountInfoRequest()
        {
            Username = username
        };

        PlayFabClientAPI.GetAccountInfo(request, (result) =>
        {
            if (successMethod != null)
            {
                successMethod(result);
            }

        }, (error) =>
        {
            // An error with HTTP code 0 triggers the connector's lost-connection handling, and
            // failureMethod is not called.
            if (error.HttpCode == 0)
            {
                NetworkConnector.GetInstance().LostConnection();
                return;
            }

            if (failureMethod != null)
            {
                failureMethod(error);
            }

        }, null);
    }

    public void GetUserProfile(string playfabId, Action<GetPlayerProfileResult> successMethod, Action<PlayFabError> failureMethod)
    {
        // Requests creation time, display name, last login and statistics; ConverProfileToUSer
        // later reads the XP statistic from these.
        PlayerProfileViewConstraints profileConstraints = new PlayerProfileViewConstraints()
        {
            ShowCreated = true,
            ShowDisplayName = true,
            ShowLastLogin = true,
            ShowStatistics = true
        };

        GetPlayerProfileRequest request = new GetPlayerProfileRequest()
        {
            PlayFabId = playfabId,
            ProfileConstraints = profileConstraints
        };

        PlayFabClientAPI.GetPlayerProfile(request, (result) =>
        {
            if (successMethod != null)
            {
                successMethod(result);
            }
        }, (error) =>
        {
            if (error.HttpCode == 0)
            {
                NetworkConnector.GetInstance().LostConnection();
                return;
            }

            if (failureMethod != null)
            {
                failureMethod(error);
            }
        }, null);
    }

    public void SyncFriendList(Action successMethod, Action failureMethod)
    {
        syncing = true;

        PlayerProfileViewConstraints profileConstraints = new PlayerProfileViewConstraints()
        {
            ShowCreated = true,
            ShowDisplayName = true,
            ShowLastLogin = true,
            ShowStatistics = true
        };

        GetFriendsListRequest request = new GetFriendsListRequest()
        {
            ProfileConstraints = profileConstraints
        };

        PlayFabClientAPI.GetFriendsList(request, (result) =>
        {
            List<PlayFab.ClientModels.FriendInfo> allPlayfabFriends = result.Friends;

            // Every successful sync starts from empty dictionaries, so search results and any
            // local moves since the last sync are dropped.
            InitDictionaries();

            if (allPlayfabFriends == null)
            {
                if (successMethod != null)
                {
                    successMethod();
                }

                return;
            }

            for (int i = 0; i < allPlayfabFriends.Count; i++)
            {
                // A player without a display name is keyed and named by their PlayFab id, because
                // ConverProfileToUSer reads the patched profile.
                if (allPlayfabFriends[i].Profile.DisplayName == null)
                {
                    allPlayfabFriends[i].Profile.DisplayName = allPlayfabFriends[i].FriendPlayFabId;
                }
                
                if (allPlayfabFriends[i].Tags != null && allPlayfabFriends[i].Tags.Count > 0)
                {
                    // Only the first tag is used; entries whose first tag matches none of the
                    // three cases are left out.
                    switch (allPlayfabFriends[i].Tags[0])
                    {
                        case "Friend":
                            allFriends.Add(allPlayfabFriends[i].Profile.DisplayName, ConverProfileToUSer(allPlayfabFriends[i].Profile, allPlayfabFriends[i].Tags[0]));
                            break;
                        case "Requested":
                            allFriendRequest.Add(allPlayfabFriends[i].Profile.DisplayName, ConverProfileToUSer(allPlayfabFriends[i].Profile, allPlayfabFriends[i].Tags[0]));
                            break;
                        case "Pending":
                            allFriendPending.Add(allPlayfabFriends[i].Profile.DisplayName, ConverProfileToUSer(allPlayfabFriends[i].Profile, allPlayfabFriends[i].Tags[0]));
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Untagged entries go to pending but are tagged "NotFriends", because
                    // ConverProfileToUSer maps an empty tag to that value.
                    allFriendPending.Add(allPlayfabFriends[i].Profile.DisplayName, ConverProfileToUSer(allPlayfabFriends[i].Profile, string.Empty));
                }
            }

            if (successMethod != null)
            {
                successMethod();
            }

        }, (error) =>
        {
            // When a sync fails this way, neither callback runs.
            if (error.HttpCode == 0)
            {
                NetworkConnector.GetInstance().LostConnection();
                return;
            }

            if (failureMethod != null)
            {
                failureMethod();
            }
        }, null);
    }

    public void UpdateFriendOnlineStatus(int onlineFriends = 0)
    {
        // Ends a cycle: the next sync may start syncRate seconds from now, for example 5 s after
        // the status arrives.
        if (syncing)
        {
            lastSyncTime = Time.time + syncRate;
            syncing = false;
        }

        onlineFriendsCount = onlineFriends;

        // These are Photon's friend entries, matched to users by comparing UserId with playfabID.
        List<FriendInfo> allPhotonfriends = PhotonNetwork.Friends;

        if(allPhotonfriends != null)
        {
            for (int i = 0; i < allPhotonfriends.Count; i++)
            {
                bool found = false;

                // Friends are checked first, then pending, then requests; a later dictionary is
                // searched only when no earlier one matched.
                foreach (KeyValuePair<string, User> user in allFriends)
                {
                    if (user.Value.playfabID == allPhotonfriends[i].UserId)
                    {
                        user.Value.PhotonUpdate(allPhotonfriends[i]);
                        found = true;
                    }
                }

                if (!found)
                {
                    foreach (KeyValuePair<string, User> user in allFriendPending)
                    {
                        if (user.Value.playfabID == allPhotonfriends[i].UserId)
                        {
                            user.Value.PhotonUpdate(allPhotonfriends[i]);
                            found = true;
                        }
                    }
                }

                if (!found)
                {
                    foreach (KeyValuePair<string, User> user in allFriendRequest)
                    {
                        if (user.Value.playfabID == allPhotonfriends[i].UserId)
                        {
                            user.Value.PhotonUpdate(allPhotonfriends[i]);
                            found = true;
                        }
                    }
                }

                if (!found)
                {
                    Debug.Log("Photon Friend does not exist: " + allPhotonfriends[i].UserId);
                }
            }
        }
    }

    public string[] getAllFriendsArray()
    {
        // Collects PlayFab ids from friends, pending and requests, in that order; search results
        // are excluded.
        List<string> playerIDs = new List<string>();

        foreach (KeyValuePair<string, User> user in allFriends)
        {
            playerIDs.Add(user.Value.playfabID);
        }

        foreach (KeyValuePair<string, User> user in allFriendPending)
        {
            playerIDs.Add(user.Value.playfabID);
        }

        foreach (KeyValuePair<string, User> user in allFriendRequest)
        {
            playerIDs.Add(user.Value.playfabID);
        }

        return playerIDs.ToArray();
    }

    #endregion Playfab API calls

    /// <summary>
    /// Script names passed to NetworkConnector.ExecuteFriendCloudScript to choose the friend
    /// operation.
    /// </summary>
    public class FriendCloudScript
    {
        public static string SendFriendRequest = "SendFriendRequest";
        public static string AcceptFriendRequest = "AcceptFriendRequest";
        public static string RemoveFriend = "RemoveFriend";
    }

    /// <summary>
    /// Search results are returned without checks. A username found in friends, pending or requests
    /// throws a message naming the relation when throwExection is set; otherwise that user is
    /// returned. Returns null when the username is in none of the four dictionaries.
    /// </summary>
    public User GetUser(string username, bool throwExection = false)
    {
        if (allSearchedUsers.ContainsKey(username))
        {
            return allSearchedUsers[username];
        }

        if (allFriends.ContainsKey(username))
        {
            if (throwExection)
            {
                throw new Exception("You are already friends with " + username);
            }

            return allFriends[username];
        }

        if (allFriendPending.ContainsKey(username))
        {
            if (throwExection)
            {
                throw new Exception("You already sent a friend request to " + username);
            }

            return allFriendPending[username];
        }

        if (allFriendRequest.ContainsKey(username))
        {
            if (throwExection)
            {
                throw new Exception(username + " already sent you a friend request");
            }

            return allFriendRequest[username];
        }

        Debug.Log("User not found");
        return null;
    }

    public User ConverProfileToUSer(PlayerProfileModel profile, string tag = "")
    {
        // XP comes from the first statistic named "XP"; with no statistics or no match it stays 0.
        int XP = 0;

        for (int i = 0; profile.Statistics != null && i < profile.Statistics.Count; i++)
        {
            if (profile.Statistics[i].Name == "XP")
            {
                XP = profile.Statistics[i].Value;
                break;
            }
        }

        return new User()
        {
            playfabID = profile.PlayerId,
            username = profile.DisplayName,
            statistics = profile.Statistics,
            XP = XP,
            friendStateTag = string.IsNullOrEmpty(tag) ? "NotFriends" : tag
        };
    }

    /// <summary>
    /// Builds a User for the local player from the connector's account info and UserManager's name
    /// and XP; friendStateTag is left unset.
    /// </summary>
    public User GetPlayerUserProfile()
    {
        return new User()
        {
            playfabID = NetworkConnector.AccountInfo.PlayFabId,
            username = UserManager.GetInstance().username,
            XP = UserManager.GetInstance().XP
        };
    }

    public void Update()
    {
        // All three conditions are required: syncing enabled, interval elapsed, and no cycle
        // already running.
        if (canSync && Time.time > lastSyncTime && !syncing)
        {
            syncing = true;

            SyncFriendList(() =>
            {
                // On success, UpdateFriendOnlineStatus is passed as the callback to FindFriends.
                // When it runs, it clears syncing and sets the next sync time.
                PhotonNetworkManager.GetInstance().FindFriends(UpdateFriendOnlineStatus);
            }, () =>
            {
                // On failure, the next attempt is scheduled here, because UpdateFriendOnlineStatus
                // is never reached.
                lastSyncTime = Time.time + syncRate;
                syncing = false;
            });
        }
    }

    public void SetSynchState(bool newState)
    {
        // Guests never sync, whatever newState is.
        if (RougeGameManager.isGuest)
        {
            canSync = false;
            return;
        }

        // The first sync after enabling waits at least 10 seconds.
        lastSyncTime = Time.time + 10;
        canSync = newState;
    }

    /// <summary>
    /// Comparison for sorting by descending XP: user1 with 100 and user2 with 250 give 150, so
    /// user2 sorts first.
    /// </summary>
    public static int GetSortPlayerByXP(User user1, User user2)
    {
        return user2.XP - user1.XP;
    }

    public void Logout()
    {
        // Stops the Update cycle and drops all cached users.
        canSync = false;
        InitDictionaries();
    }
}
