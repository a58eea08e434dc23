// Stand-in for PUN classic's room types: RoomInfo (a lobby list entry), Room (the room joined),
// RoomOptions, TypedLobby and FriendInfo (PhotonNetwork.Friends).
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomInfo
{
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal int MasterClientId;
    internal int NextActorId = 1;
    internal bool Open = true, Visible = true, AutoCleanUp = true;

    internal RoomInfo(string name, RoomOptions options)
    {
        Name = name;
        if (options == null) return;
        MaxPlayers = options.MaxPlayers;
        Open = options.IsOpen;
        Visible = options.IsVisible;
        AutoCleanUp = options.CleanupCacheOnLeave;
        if (options.CustomRoomProperties != null) CustomProperties = options.CustomRoomProperties.StripToStringKeys();
    }

    public string Name { get; }
    public byte MaxPlayers { get; }
    public int PlayerCount => Players.Count;
    public Hashtable CustomProperties { get; } = new Hashtable();

    internal PhotonPlayer AddPlayer(PhotonPlayer player)
    {
        player.ID = NextActorId++;
        Players.Add(player);
        if (MasterClientId == 0) MasterClientId = player.ID;
        return player;
    }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options) { }

    public bool IsOpen { get => Open; set => Open = value; }
    public bool IsVisible { get => Visible; set => Visible = value; }

    /// <summary>Merges the string-keyed entries (a null value removes the key) and raises
    /// OnPhotonCustomRoomPropertiesChanged(changed) at once.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // This stub ignores expectedValues and webForward; in PUN, expectedValues makes the change
        // apply only if the room's current values match, and webForward passes the change on to
        // webhooks.
        if (propertiesToSet == null) return;
        Hashtable changed = propertiesToSet.StripToStringKeys();
        CustomProperties.Merge(changed);
        CustomProperties.StripKeysWithNullValues();
        PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
    }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    public Hashtable CustomRoomProperties { get; set; }
    public string[] CustomRoomPropertiesForLobby { get; set; }
    public bool CleanupCacheOnLeave { get; set; } = true;
}

public class TypedLobby { }

public class FriendInfo
{
    public string UserId { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
}
