// Stand-in for the game's PhotonTransformView position/rotation models and controls (a customised form
// of PUN's): the owner writes its position and yaw into the stream; a remote copy reads them and moves
// toward them (NetworkPlayer.UpdatePosition/UpdateRotation call these each frame).
using System;
using UnityEngine;

[Serializable]
public class PhotonTransformViewPositionModel
{
    public bool SynchronizeEnabled = true;
}

[Serializable]
public class PhotonTransformViewRotationModel
{
    public bool SynchronizeEnabled = true;
    /// <summary>Slerp speed (per second) toward the received yaw.</summary>
    public float rotSpeed = 10f;
}

public class PhotonTransformViewPositionControl
{
    const float LerpSpeed = 10f;          // share of the remaining distance covered per second
    const float TeleportDistance = 3f;    // farther than this, the copy snaps to the received position
    const float StillDistance = 0.01f;

    readonly PhotonTransformViewPositionModel m_Model;
    Vector3 m_NetworkPosition;
    bool m_HasNetworkPosition;

    public PhotonTransformViewPositionControl(PhotonTransformViewPositionModel model) { m_Model = model; }

    /// <summary>What is left to move toward the last received position (zero when there).</summary>
    public Vector3 moveDirection { get; private set; }

    /// <summary>Gives the next position toward the last received one. With teleport, the given position
    /// becomes the target (nothing moves). Returns true when the copy lagged so far behind that it snapped.</summary>
    public bool UpdatePosition(Vector3 currentPosition, out Vector3 newPosition, bool teleport)
    {
        if (teleport)
        {
            m_NetworkPosition = currentPosition;
            m_HasNetworkPosition = true;
        }
        if (!m_HasNetworkPosition)
        {
            moveDirection = Vector3.zero;
            newPosition = currentPosition;
            return false;
        }
        Vector3 toTarget = m_NetworkPosition - currentPosition;
        float distance = toTarget.magnitude;
        moveDirection = distance > StillDistance ? toTarget : Vector3.zero;
        if (distance > TeleportDistance)
        {
            newPosition = m_NetworkPosition;
            return true;
        }
        newPosition = Vector3.Lerp(currentPosition, m_NetworkPosition, Time.deltaTime * LerpSpeed);
        return false;
    }

    public void OnPhotonSerializeView(Vector3 currentPosition, PhotonStream stream, PhotonMessageInfo info)
    {
        if (!m_Model.SynchronizeEnabled) return;
        if (stream.isWriting) stream.SendNext(currentPosition);
        else
        {
            m_NetworkPosition = (Vector3)stream.ReceiveNext();
            m_HasNetworkPosition = true;
        }
    }
}

public class PhotonTransformViewRotationControl
{
    readonly PhotonTransformViewRotationModel m_Model;
    float m_NetworkYRotation;
    bool m_HasNetworkRotation;

    public PhotonTransformViewRotationControl(PhotonTransformViewRotationModel model) { m_Model = model; }

    /// <summary>The yaw (degrees) to turn to: the last received one, or the given one before any arrived.</summary>
    public float GetYRotation(float currentYRotation) => m_HasNetworkRotation ? m_NetworkYRotation : currentYRotation;

    public void OnPhotonSerializeView(float currentYRotation, PhotonStream stream, PhotonMessageInfo info)
    {
        if (!m_Model.SynchronizeEnabled) return;
        if (stream.isWriting) stream.SendNext(currentYRotation);
        else
        {
            m_NetworkYRotation = (float)stream.ReceiveNext();
            m_HasNetworkRotation = true;
        }
    }
}
