// Stand-in for PUN classic's PhotonView (view id, owner, RPC), PhotonTargets, the [PunRPC] attribute,
// PhotonMessageInfo and PhotonStream. There is no remote peer: an RPC runs here only for the targets
// that include the local player, and nothing calls OnPhotonSerializeView.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PhotonTargets { All = 0, Others = 1, MasterClient = 2, OthersBuffered = 4 }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonView : Photon.MonoBehaviour
{
    // Set by the host for scene views (1..999, as the editor assigns them), by PhotonNetwork.Instantiate otherwise.
    [SerializeField] int m_ViewID;
    int m_OwnerId;

    /// <summary>ownerId * 1000 + a number per owner; setting it sets ownerId (0 for a scene view).</summary>
    public int viewID
    {
        get => m_ViewID;
        set { m_ViewID = value; m_OwnerId = value / PhotonNetwork.MaxViewIds; }
    }

    /// <summary>The actor number of the owner; 0 for a scene view (owned by the master client).</summary>
    public int ownerId => m_OwnerId;

    /// <summary>The owning player, or null for a scene view or an owner not in the room.</summary>
    public PhotonPlayer owner => PhotonPlayer.Find(m_OwnerId);

    public bool isMine
    {
        get
        {
            if (PhotonNetwork.player.ID == m_OwnerId) return true;
            bool ownerActive = m_OwnerId != 0 && PhotonNetwork.room != null && PhotonPlayer.Find(m_OwnerId) != null;
            return !ownerActive && PhotonNetwork.isMasterClient;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
        => PhotonNetwork.SendRpc(this, methodName, target, null, parameters ?? new object[0]);

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null) { Debug.LogError("RPC \"" + methodName + "\" can't be sent to target PhotonPlayer null!"); return; }
        PhotonNetwork.SendRpc(this, methodName, null, targetPlayer, parameters ?? new object[0]);
    }

    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();
}

public class PhotonStream
{
    readonly bool m_Write;
    readonly List<object> m_Data;
    int m_Read;

    public bool isWriting => m_Write;

    public void SendNext(object obj)
    {
        if (!m_Write) { Debug.LogError("Error: you cannot write/send to this stream as it's not writing. Check isWriting"); return; }
        m_Data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (m_Write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        if (m_Read >= m_Data.Count) { Debug.LogError("Error: the stream has no more items to read."); return null; }
        return m_Data[m_Read++];
    }
}
