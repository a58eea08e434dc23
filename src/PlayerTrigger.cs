/*
 * Stores the DamageReceiver passed to Init and the NetworkPlayer on that receiver's GameObject;
 * both stay null until Init runs.
 */
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    public DamageReceiver damageReceiver { get; private set; }
    public NetworkPlayer networkPlayer { get; private set; }

    public void Init(DamageReceiver _damageReceiver)
    {
        damageReceiver = _damageReceiver;
        networkPlayer = _damageReceiver.GetComponent<NetworkPlayer>();
    }
}
