// Stand-in for PUN classic's PhotonNetwork: a plain in-process room service, no server, offline and
// online alike. Offline (offlineMode = true) connecting answers at once; online a connect answers on the
// next frame, as a server would (OnConnectedToPhoton, then the lobby or the master, in the region asked
// for). Room operations answer on the next frame with a room of this process where the local player is
// master, custom properties are kept and their callbacks raised, RPCs run here for the targets that
// include the local player, Instantiate builds the Resources prefab. No other client exists unless a
// test's own hook adds one. Callbacks reach every MonoBehaviour of every active GameObject by name
// (SendMonoMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    internal const int MaxViewIds = 1000;

    static bool s_Offline, s_Connected, s_InLobby, s_Joining;
    static ClientState s_State;
    static Room s_Room;
    static PhotonPlayer s_Local;
    static CloudRegionCode s_Region;
    static ServerSettings s_Settings;
    static int s_Epoch;
    static readonly List<Room> s_Lobby = new List<Room>();
    static readonly List<(int frame, int epoch, Action answer)> s_Pending = new List<(int, int, Action)>();
    static readonly Dictionary<int, int> s_LastViewSub = new Dictionary<int, int>();
    static readonly List<GameObject> s_Instantiated = new List<GameObject>();
    static readonly Dictionary<string, string> s_OnlineFriends = new Dictionary<string, string>();
    static readonly Dictionary<Type, MethodInfo[]> s_RpcMethods = new Dictionary<Type, MethodInfo[]>();

    static PhotonNetwork()
    {
        Clear();
        EngineLoop.OnReset += Clear;
        EngineLoop.OnFrame += Deliver;
    }

    static void Clear()
    {
        s_Offline = s_Connected = s_InLobby = s_Joining = false;
        s_State = ClientState.PeerCreated;
        s_Room = null;
        s_Local = new PhotonPlayer(-1, "");
        s_Region = CloudRegionCode.none;
        s_Settings = new ServerSettings();
        s_Epoch++;
        s_Lobby.Clear();
        s_Pending.Clear();
        s_LastViewSub.Clear();
        s_Instantiated.Clear();
        s_OnlineFriends.Clear();
        Friends = null;
        autoJoinLobby = false;
        isMessageQueueRunning = true;
    }

    // ---------------------------------------------------------------- state

    /// <summary>Setting it while disconnected connects to the local service at once: OnConnectedToMaster
    /// (no lobby). Clearing it drops the local room silently.</summary>
    public static bool offlineMode
    {
        get => s_Offline;
        set
        {
            if (value == s_Offline) return;
            s_Epoch++;
            s_Joining = false;
            s_Offline = value;
            if (value)
            {
                s_Connected = true;
                s_State = ClientState.ConnectedToMaster;
                SendMonoMessage("OnConnectedToMaster");
            }
            else
            {
                s_Room = null;
                s_Local.ID = -1;
                s_Connected = s_InLobby = false;
                s_State = ClientState.PeerCreated;
            }
        }
    }

    public static bool autoJoinLobby { get; set; }
    public static bool isMessageQueueRunning { get; set; }
    public static bool connected => s_Connected;
    public static bool connectedAndReady => s_Connected && s_State != ClientState.ConnectingToNameServer;
    public static ClientState connectionStateDetailed => s_State;
    public static CloudRegionCode CloudRegion => s_Connected ? s_Region : CloudRegionCode.none;
    public static ServerSettings PhotonServerSettings => s_Settings;

    /// <summary>Server time in seconds; the simulated clock here.</summary>
    public static double time => Time.time;

    public static Room room => s_Room;
    public static PhotonPlayer player => s_Local;
    public static string playerName { get => s_Local.NickName; set => s_Local.NickName = value ?? ""; }
    public static PhotonPlayer[] playerList => s_Room != null ? s_Room.Players.OrderBy(p => p.ID).ToArray() : new[] { s_Local };
    public static bool isMasterClient => s_Room != null ? s_Room.MasterClientId == s_Local.ID : s_Offline && s_Connected;
    public static List<FriendInfo> Friends { get; internal set; }

    public static RoomInfo[] GetRoomList() => s_Connected ? s_Lobby.Where(r => r.Visible).ToArray<RoomInfo>() : new RoomInfo[0];

    internal static PhotonPlayer FindPlayer(int id)
    {
        if (s_Room != null) return s_Room.Players.FirstOrDefault(p => p.ID == id);
        return s_Local.ID == id ? s_Local : null;
    }

    // ---------------------------------------------------------------- connection

    public static bool ConnectUsingSettings(string gameVersion) => Connect(s_Settings.PreferredRegion);
    public static bool ConnectToBestCloudServer(string gameVersion) => Connect(s_Settings.PreferredRegion);
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) => Connect(region);

    static bool Connect(CloudRegionCode region)
    {
        if (s_Offline && s_Room != null) { Debug.LogWarning("Connect failed: in offline mode, leave the room first."); return false; }
        if (!s_Offline && s_State != ClientState.PeerCreated)
        {
            Debug.LogWarning("Connect failed: can only connect while disconnected. State: " + s_State);
            return false;
        }
        Action connect = () =>
        {
            s_Connected = true;
            s_Region = region;
            SendMonoMessage("OnConnectedToPhoton");
            EnterMaster();
        };
        if (s_Offline) connect();
        else
        {
            s_State = ClientState.ConnectingToNameServer;
            Later(connect);
        }
        return true;
    }

    // On the master server: the lobby when autoJoinLobby is set, otherwise OnConnectedToMaster.
    static void EnterMaster()
    {
        if (autoJoinLobby) { JoinLobbyNow(); return; }
        s_InLobby = false;
        s_State = ClientState.ConnectedToMaster;
        SendMonoMessage("OnConnectedToMaster");
    }

    static void JoinLobbyNow()
    {
        s_InLobby = true;
        s_State = ClientState.JoinedLobby;
        SendMonoMessage("OnJoinedLobby");
    }

    /// <summary>Offline: leaves the room (OnLeftRoom), then OnDisconnectedFromPhoton, at once.</summary>
    public static void Disconnect()
    {
        if (!s_Connected && s_State != ClientState.ConnectingToNameServer)
        {
            Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + s_State);
            return;
        }
        s_Epoch++;
        s_Joining = false;
        if (s_Room != null) LeaveRoomNow();
        s_Connected = s_InLobby = false;
        s_State = ClientState.PeerCreated;
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    // ---------------------------------------------------------------- rooms

    /// <summary>Next frame: joins the listed room of that name, or creates a local room (OnCreatedRoom,
    /// OnJoinedRoom) with the local player as actor 1 and master client.</summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanOperate("JoinOrCreateRoom")) return false;
        if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinOrCreateRoom failed. A roomname is required."); return false; }
        Hashtable props = roomOptions?.CustomRoomProperties?.StripToStringKeys();
        RoomOptions options = roomOptions == null ? null : new RoomOptions
        {
            MaxPlayers = roomOptions.MaxPlayers, IsOpen = roomOptions.IsOpen, IsVisible = roomOptions.IsVisible,
            CleanupCacheOnLeave = roomOptions.CleanupCacheOnLeave, CustomRoomProperties = props,
        };
        Later(() =>
        {
            Room listed = s_Lobby.FirstOrDefault(r => r.Name == roomName);
            if (listed != null) { JoinListed(listed); return; }
            s_Joining = false;
            Room created = new Room(roomName, options);
            EnterRoom(created);
            SendMonoMessage("OnCreatedRoom");
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Next frame: joins the listed room of that name (OnJoinedRoom), or OnPhotonJoinRoomFailed
    /// (32758 no such room, 32764 closed, 32765 full).</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!CanOperate("JoinRoom")) return false;
        if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinRoom failed. A roomname is required."); return false; }
        Later(() =>
        {
            Room listed = s_Lobby.FirstOrDefault(r => r.Name == roomName);
            if (listed != null) JoinListed(listed);
            else Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
        });
        return true;
    }

    /// <summary>Next frame: joins an open, visible, not full listed room whose properties hold the expected
    /// values, or OnPhotonRandomJoinFailed (32760) when the lobby has none, as the service answers.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!CanOperate("JoinRandomRoom")) return false;
        Hashtable expected = expectedCustomRoomProperties?.StripToStringKeys() ?? new Hashtable();
        Later(() =>
        {
            Room match = s_Lobby.FirstOrDefault(r => r.Open && r.Visible && !Full(r)
                && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                && expected.All(e => Equals(r.CustomProperties[e.Key], e.Value)));
            if (match != null) JoinListed(match);
            else Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
        });
        return true;
    }

    /// <summary>Next frame: leaves the room (its networked objects are destroyed), OnLeftRoom; a frame later
    /// (the way back to the master server is its own trip) OnJoinedLobby with autoJoinLobby, else
    /// OnConnectedToMaster.</summary>
    public static bool LeaveRoom()
    {
        if (s_Room == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + s_State);
            return false;
        }
        Later(() =>
        {
            if (s_Room == null) return;
            LeaveRoomNow();
            Later(EnterMaster);
        });
        return true;
    }

    static bool CanOperate(string operation)
    {
        if (!connectedAndReady)
        {
            Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        if (s_Room != null || s_Joining)
        {
            Debug.LogError(operation + " failed. The client is in a room or entering one: leave it first.");
            return false;
        }
        s_Joining = true;
        return true;
    }

    static bool Full(RoomInfo r) => r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers;

    static void JoinListed(Room listed)
    {
        if (!listed.Open) { Fail("OnPhotonJoinRoomFailed", 32764, "Game closed"); return; }
        if (Full(listed)) { Fail("OnPhotonJoinRoomFailed", 32765, "Game full"); return; }
        s_Joining = false;
        s_Lobby.Remove(listed);
        EnterRoom(listed);
        SendMonoMessage("OnJoinedRoom");
    }

    static void EnterRoom(Room r)
    {
        r.AddPlayer(s_Local);
        s_Room = r;
        s_InLobby = false;
        s_State = ClientState.Joined;
    }

    static void Fail(string callback, short code, string message)
    {
        s_Joining = false;
        SendMonoMessage(callback, new object[] { code, message });
    }

    static void LeaveRoomNow()
    {
        Room left = s_Room;
        if (left.AutoCleanUp)
            foreach (GameObject go in s_Instantiated) if (go) Object.Destroy(go);
        s_Instantiated.Clear();
        left.Players.Remove(s_Local);
        s_Room = null;
        s_Local.ID = -1;
        s_State = ClientState.ConnectedToMaster;
        SendMonoMessage("OnLeftRoom");
    }

    // ---------------------------------------------------------------- friends

    /// <summary>Next frame: Friends lists each of them offline (no one else is on this service; a test
    /// hook, SetFriendOnline, may say otherwise), then OnUpdatedFriendList. Only on the master server
    /// (not in a room).</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (!connectedAndReady || s_Room != null || friendsToFind == null || friendsToFind.Length == 0) return false;
        string[] ids = (string[])friendsToFind.Clone();
        Later(() =>
        {
            Friends = ids.Select(id => new FriendInfo { UserId = id, IsOnline = s_OnlineFriends.ContainsKey(id), Room = s_OnlineFriends.TryGetValue(id, out string room) ? room : "" }).ToList();
            SendMonoMessage("OnUpdatedFriendList");
        });
        return true;
    }

    // ---------------------------------------------------------------- objects

    /// <summary>Builds the Resources prefab with its PhotonViews owned by the local player (new view ids).</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (!s_Connected || s_Room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + s_State);
            return null;
        }
        return InstantiateFor(s_Local, prefabName, position, rotation);
    }

    static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        GameObject go = null;
        // The views get their ids before Awake runs, as PUN sets them on the prefab before instantiating.
        EngineLoop.Deferred(() =>
        {
            go = Object.Instantiate(prefab, position, rotation);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.viewID = AllocateViewId(owner.ID);
            }
        });
        s_Instantiated.Add(go);
        return go;
    }

    static int AllocateViewId(int ownerId)
    {
        s_LastViewSub.TryGetValue(ownerId, out int sub);
        HashSet<int> used = new HashSet<int>(EngineLoop.AllGameObjects().SelectMany(g => g.GetComponents<PhotonView>()).Select(v => v.viewID));
        for (int i = 1; i < MaxViewIds; i++)
        {
            sub = sub % (MaxViewIds - 1) + 1;
            int id = ownerId * MaxViewIds + sub;
            if (used.Contains(id)) continue;
            s_LastViewSub[ownerId] = sub;
            return id;
        }
        throw new InvalidOperationException("AllocateViewID() failed. No more view ids for owner " + ownerId);
    }

    /// <summary>Destroys a networked object (owner or master client only).</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null) return;
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view == null) { Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo); return; }
        if (!view.isMine && !isMasterClient) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view); return; }
        s_Instantiated.Remove(targetGo);
        Object.Destroy(targetGo);
    }

    // ---------------------------------------------------------------- RPC and callbacks

    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets? target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (!s_Connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
        if (s_Room == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
        if (view.viewID < 1) Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
        bool local;
        if (targetPlayer != null) local = targetPlayer == s_Local;
        else
        {
            switch (target.Value)
            {
                case PhotonTargets.Others:
                case PhotonTargets.OthersBuffered: local = false; break;
                case PhotonTargets.MasterClient: local = isMasterClient; break;
                default: local = true; break;
            }
        }
        if (local) ExecuteRpc(view, methodName, parameters);
    }

    // Runs the [PunRPC] methods of that name on the view's MonoBehaviours whose parameters take the
    // arguments (null fits any type; an optional trailing PhotonMessageInfo).
    static void ExecuteRpc(PhotonView view, string methodName, object[] args)
    {
        bool named = false, called = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo mi in RpcMethods(mb.GetType()))
            {
                if (mi.Name != methodName) continue;
                named = true;
                object[] call = MatchArguments(mi.GetParameters(), args);
                if (call == null || mb.m_Destroyed) continue;
                called = true;
                object result;
                try { result = mi.Invoke(mb, call); }
                catch (Exception e) { EngineLoop.Report(e); continue; }
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
        }
        if (called) return;
        string types = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
        if (!named) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + types);
        else Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
    }

    static MethodInfo[] RpcMethods(Type type)
    {
        if (s_RpcMethods.TryGetValue(type, out MethodInfo[] found)) return found;
        List<MethodInfo> list = new List<MethodInfo>();
        HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (Attribute.IsDefined(mi, typeof(PunRPC), true) && seen.Add(mi.GetBaseDefinition())) list.Add(mi);
        return s_RpcMethods[type] = list.ToArray();
    }

    static object[] MatchArguments(ParameterInfo[] ps, object[] args)
    {
        int n = args.Length;
        bool withInfo = ps.Length == n + 1 && ps[n].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != n && !withInfo) return null;
        for (int i = 0; i < n; i++)
        {
            if (args[i] == null) continue;
            Type p = ps[i].ParameterType, a = args[i].GetType();
            if (!p.IsAssignableFrom(a) && !(p.IsEnum && Enum.GetUnderlyingType(p) == a)) return null;
        }
        object[] call = new object[ps.Length];
        Array.Copy(args, call, n);
        if (withInfo) call[n] = new PhotonMessageInfo();
        return call;
    }

    /// <summary>Calls the method by name on every MonoBehaviour of every active GameObject.</summary>
    internal static void SendMonoMessage(string methodName, object arg = null)
    {
        foreach (GameObject go in EngineLoop.AllGameObjects().ToArray())
        {
            if (!go.activeInHierarchy) continue;
            foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
                EngineLoop.CallMessage(mb, methodName, arg);
        }
    }

    // A server's answer: delivered on a later frame (after Update), unless a disconnect or reset came first.
    static void Later(Action answer) => s_Pending.Add((Time.frameCount, s_Epoch, answer));

    static void Deliver()
    {
        if (s_Pending.Count == 0) return;
        var due = s_Pending.Where(p => p.frame < Time.frameCount).ToList();
        s_Pending.RemoveAll(p => p.frame < Time.frameCount);
        foreach (var p in due)
        {
            if (p.epoch != s_Epoch) continue;
            try { p.answer(); }
            catch (Exception e) { EngineLoop.Report(e); }
        }
    }

    // ---------------------------------------------------------------- test hooks (stand-in only)
    // There is no server and no other client: a test's own calls play the other players and rooms.

    /// <summary>Test hook: a remote player joins the current room (OnPhotonPlayerConnected).</summary>
    public static PhotonPlayer AddRemotePlayer(string nickName, Hashtable customProperties = null)
    {
        if (s_Room == null) throw new InvalidOperationException("AddRemotePlayer: the local player is in no room.");
        PhotonPlayer p = new PhotonPlayer(0, nickName ?? "");
        if (customProperties != null) p.CustomProperties.Merge(customProperties.StripToStringKeys());
        s_Room.AddPlayer(p);
        SendMonoMessage("OnPhotonPlayerConnected", p);
        return p;
    }

    /// <summary>Test hook: builds the Resources prefab owned by a remote player of the room (isMine false).</summary>
    public static GameObject InstantiateAs(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
    {
        if (s_Room == null || owner == null || !s_Room.Players.Contains(owner))
            throw new InvalidOperationException("InstantiateAs: the owner is not a player of the current room.");
        return InstantiateFor(owner, prefabName, position, rotation);
    }

    /// <summary>Test hook: FindFriends finds this user online, in that room ("" for none).</summary>
    public static void SetFriendOnline(string userId, string room) => s_OnlineFriends[userId] = room;

    /// <summary>Test hook: lists a room held by other players in the lobby (GetRoomList shows it; JoinRoom,
    /// JoinOrCreateRoom and JoinRandomRoom can join it; its first player is the master client).</summary>
    public static RoomInfo AddLobbyRoom(string roomName, byte maxPlayers, Hashtable customProperties, params string[] playerNames)
    {
        Room r = new Room(roomName, new RoomOptions { MaxPlayers = maxPlayers, CustomRoomProperties = customProperties });
        foreach (string name in playerNames ?? new string[0]) r.AddPlayer(new PhotonPlayer(0, name));
        s_Lobby.RemoveAll(x => x.Name == roomName);
        s_Lobby.Add(r);
        if (s_InLobby) SendMonoMessage("OnReceivedRoomListUpdate");
        return r;
    }
}
