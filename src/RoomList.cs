/*
 * Builds the lobby's list of network rooms. The main path, UpdateServerList, turns each room from
 * PhotonNetwork.GetRoomList into a RoomModel in _Params.Data and calls ResetItems, after which the
 * OSA list creates RoomViewHolder rows and fills them in UpdateViewsHolder. ServerList and
 * ServerList_friend instead instantiate a RoomInfoPrefab under RoomListPanel for each room, and
 * the friend variant does so only for rooms a friend from SocialManager is in. When there are no
 * rooms at all, both paths show noRoomTextInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.DataHelpers;
using Com.TheFallenGames.OSA.CustomParams;
using TMPro;
using frame8.Logic.Misc.Other.Extensions;
using RogueAgents.Social;
using System.Linq;

/// <summary>
/// View references for one list row, found by child name under root, so the prefab's children must
/// use these exact names.
/// </summary>
[System.Serializable]
public class RoomViewHolder : BaseItemViewsHolder
{
    public TextMeshProUGUI RoomNameText;

    public TextMeshProUGUI MapNameText;
    public TextMeshProUGUI PlayersText;

    public TextMeshProUGUI GameModeText;

    public TextMeshProUGUI FriendName;

    public Transform JoinButton, FullText;

    public override void CollectViews()
    {
        base.CollectViews();

        root.GetComponentAtPath("RoomNameText", out RoomNameText);
        root.GetComponentAtPath("MapNameText", out MapNameText);
        root.GetComponentAtPath("PlayersText", out PlayersText);
        root.GetComponentAtPath("GameModeText", out GameModeText);
        root.GetComponentAtPath("FriendName", out FriendName);

        root.GetComponentAtPath("JoinButton", out JoinButton);
        root.GetComponentAtPath("FullText", out FullText);
    }
}

/// <summary>
/// Plain data for one row, copied from the room so rows can be redrawn without reading the network
/// list again.
/// </summary>
public class RoomModel
{
    public string RoomName;
    public string MapName;
    public string GameMode;

    public string FriendName;

    public int PlayerCount;
    public int MaxPlayers;
}
[System.Serializable]
public class RoomParams : BaseParamsWithPrefabAndData<RoomModel> { }
    

public class RoomList : Com.TheFallenGames.OSA.Core.OSA<RoomParams, RoomViewHolder>
{
    public GameObject RoomInfoPrefab;

    public LazyDataHelper<RoomModel> LazyData { get; private set; }

    public Transform RoomListPanel;

    [Space(3)]

    public TextMeshProUGUI NoRoomText;

    public string noRoomTextInfo;

    public float UpdateServerListEach = 2;

    [Space(5)]
    public bool friendTab;
    public int index;
    /// <summary>
    /// Rows instantiated by ServerList or ServerList_friend. Each of those methods destroys them
    /// all before building new ones.
    /// </summary>
    List<GameObject> CacheRoomList = new List<GameObject>();
    public int amountPerPage = 10;
    protected override void Start()
    {
        base.Start();

        // Data is created here before the first refresh, because UpdateServerList clears and
        // refills it.
        _Params.Data = new List<RoomModel>();

        UpdateServerList();

    }


    private void OnEnable()
    {
    }

    /// <summary>
    /// Cancels any refresh of either instantiate-based list that was scheduled by name, so it does
    /// not run while the list is hidden.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("ServerList_friend");
        CancelInvoke("ServerList");
    }

    public void UpdateServerList()
    {
        // Data is rebuilt from scratch on each refresh, and ResetItems below gets the same count,
        // so every item index has a model.
        _Params.Data.Clear();

        var rooms = PhotonNetwork.GetRoomList();

        if (rooms.Length > 0)
        {
            NoRoomText.text = "";

            for (int i = 0; i < rooms.Length; i++)
            {
                var room = new RoomModel();
                room.RoomName = rooms[i].Name;
                room.MapName = (string)rooms[i].CustomProperties["LevelName"];
                room.MaxPlayers = rooms[i].MaxPlayers;
                room.PlayerCount = rooms[i].PlayerCount;
                // GameMode is stored as a boxed byte and is converted to the enum member's name
                // for display.
                room.GameMode = ((RougeGameManager.GameMode)(byte)rooms[i].CustomProperties["GameMode"]).ToString();
                // Set to empty so a recycled row never shows a friend name left over from another
                // use.
                room.FriendName = string.Empty;

                _Params.Data.Add(room);
            }
        }
        else
        {
            NoRoomText.text = noRoomTextInfo;
        }

        // Called with rooms.Length even when it is zero, which clears all rows.
        ResetItems(rooms.Length, false, false);
    }

    public void ServerList()
    {

        // Previous rows are destroyed first, so each call shows only the current rooms.
        if (CacheRoomList.Count > 0)
        {
            foreach (GameObject gm in CacheRoomList)
            {
                Destroy(gm);
            }

            CacheRoomList.Clear();
        }

        var rooms = PhotonNetwork.GetRoomList();

        int count = rooms.Length / amountPerPage;

        if (rooms.Length > 0)
        {
            NoRoomText.text = "";

            for (int i = 0; i < rooms.Length; i++)
            {
                GameObject roomInfo = Instantiate(RoomInfoPrefab);
                CacheRoomList.Add(roomInfo);
                roomInfo.GetComponent<MatchRoomInfo>().GetInfo(rooms[i]);

                roomInfo.transform.SetParent(RoomListPanel, false);
            }
        }
        else
        {
            NoRoomText.text = noRoomTextInfo;
        }
    }


    public void ServerList_friend()
    {

        if (CacheRoomList.Count > 0)
        {
            foreach (GameObject gm in CacheRoomList)
            {
                Destroy(gm);
            }

            CacheRoomList.Clear();
        }

        var rooms = PhotonNetwork.GetRoomList();

        int count = rooms.Length / amountPerPage;

        // Only friends marked as in a room are checked. A room is listed once per matching friend,
        // so two friends in the same room give two rows.
        List<User> friends = Singleton<SocialManager>.GetInstance().allFriends.Values.Where(m => m.IsInRoom == true).ToList();
        if (rooms.Length > 0)
        {
            for (int i = 0; i < rooms.Length; i++)
            {
                for (int j = 0; j < friends.Count; j++)
                {
                    if (friends[j].Room == rooms[i].Name)
                    {
                        // The no-room text is cleared only when a friend matches. If rooms exist
                        // but none holds a friend, the text keeps whatever it showed before.
                        NoRoomText.text = "";
                        GameObject roomInfo = Instantiate(RoomInfoPrefab);
                        CacheRoomList.Add(roomInfo);
                        roomInfo.GetComponent<MatchRoomInfo>().GetInfo(rooms[i], friends[j].username);

                        roomInfo.transform.SetParent(RoomListPanel, false);
                    }
                }
            }
        }
        else
        {
            NoRoomText.text = noRoomTextInfo;
        }
    }


    protected override RoomViewHolder CreateViewsHolder(int itemIndex)
    {
        var instance = new RoomViewHolder();
        instance.Init(_Params.itemPrefab, itemIndex);

        return instance;
    }

    /// <summary>
    /// Runs for both new and recycled holders, so every field is written each time. ItemIndex must
    /// be within _Params.Data.
    /// </summary>
    protected override void UpdateViewsHolder(RoomViewHolder newOrRecycled)
    {
        var model = _Params.Data[newOrRecycled.ItemIndex];
        // For example, 7/8 shows JoinButton and 8/8 shows FullText.
        var hasFreeSlot = model.PlayerCount < model.MaxPlayers ? true : false;

        newOrRecycled.RoomNameText.text = model.RoomName;
        newOrRecycled.MapNameText.text = model.MapName;
        newOrRecycled.GameModeText.text = model.GameMode;
        newOrRecycled.FriendName.text = model.FriendName;
        newOrRecycled.PlayersText.text = model.PlayerCount + "/" + model.MaxPlayers;

        newOrRecycled.JoinButton.gameObject.SetActive(hasFreeSlot);
        newOrRecycled.FullText.gameObject.SetActive(!hasFreeSlot);
    }
}
