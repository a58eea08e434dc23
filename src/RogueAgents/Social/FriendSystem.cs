/*
 * Defines plain data for the social layer: string tags for identifying a user and for friend
 * state, a User record that combines synced profile data with presence, and a friend request
 * entry. A User's friend status comes only from friendStateTag, while presence is set through
 * PhotonUpdate.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RogueAgents.Social
{

    public class IndentificationType
    {
        public static string PLAYFAB_ID = "ID";
        public static string USERNAME = "NAME";
    }
    public class FriendState
    {
        public const string FRIENDS = "Friend";
        public const string PENDING = "Pending";
        public const string REQUESTED = "Requested";
        public const string NOTFRIENDS = "NotFriends";
    }
    [System.Serializable]
    public class User
    {
        //SyncID
        public string username;
        public string playfabID;
        public int XP;
        public List<StatisticModel> statistics;

        //Difference
        public string friendStateTag = string.Empty;
        /// <summary>
        /// True only when the tag equals FriendState.FRIENDS, so the empty default counts as not a
        /// friend.
        /// </summary>
        [ShowInInspector] public bool isFriend => friendStateTag == FriendState.FRIENDS;

        //extra and non sync
        [ShowInInspector] public bool IsOnline { get; protected internal set; }
        public string Room { get; protected internal set; }

        /// <summary>
        /// A user who is online but has a null or empty Room counts as outside any room.
        /// </summary>
        [ShowInInspector] public bool IsInRoom => IsOnline && !string.IsNullOrEmpty(this.Room);

        public override string ToString()
        {
            return $"{username}\t is: {((!IsOnline) ? "offline" : IsInRoom ? "playing" : "on master")}";
        }
        /// <summary>
        /// Overwrites both presence values with those of the given info.
        /// </summary>
        public void PhotonUpdate(FriendInfo info)
        {
            IsOnline = info.IsOnline;
            Room = info.Room;
        }
    }

    public class FriendRequest
    {
        public string username;
        public int requestOwner;//0 ->self,  1-> on friend
        public FriendRequest() { }  
    }

}
