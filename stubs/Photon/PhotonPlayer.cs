// Stand-in for PUN classic's PhotonPlayer: a player of the current room (actor number, nickname,
// custom properties). The local player is PhotonNetwork.player; remote ones come from the test hooks.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }

    /// <summary>The actor number in the current room (-1 for the local player outside a room).</summary>
    public int ID { get; internal set; }

    public string NickName { get; internal set; }

    public Hashtable CustomProperties { get; internal set; } = new Hashtable();

    /// <summary>Merges the string-keyed entries (a null value removes the key) and raises
    /// OnPhotonPlayerPropertiesChanged(object[] { player, changed }) at once.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable changed = propertiesToSet.StripToStringKeys();
        CustomProperties.Merge(changed);
        CustomProperties.StripKeysWithNullValues();
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
    }

    public static PhotonPlayer Find(int ID) => PhotonNetwork.FindPlayer(ID);
}
