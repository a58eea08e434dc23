/*
 * Handler signature: killer id, damage type, body bone and a direction.
 */
using UnityEngine;

public delegate void KilledEvent(int killerID, DamageReceiver.DamageType damageType, HumanBodyBones bone, Vector3 direction);
