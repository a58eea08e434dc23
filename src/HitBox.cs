/*
 * Forwards hits on one body part to the owning DamageReceiver, tagged with that part's bone. The
 * full InitializeHitBox sets the layer and tag depending on whether the hitbox belongs to the
 * local player; the team-only overload just refreshes the team. Damage returns false for the local
 * player's hitboxes, and for the local player's teammates unless the team is Free.
 */
using Sirenix.OdinInspector;
using Unbounded;
using UnityEngine;

public class HitBox : MonoBehaviour
{
    public HumanBodyBones bodyMask;
    public Team pTeam;

    private Transform myTransform;
    [ShowInInspector]
    private DamageReceiver damageReceiver;
    private bool isLocal = false;

    public void InitializeHitBox(Team _pTeam, DamageReceiver _parent, bool _isLocal)
    {
        myTransform = transform;
        pTeam = _pTeam;
        damageReceiver = _parent;
        isLocal = _isLocal;

        if (isLocal)
        {
            gameObject.layer = 12;
            gameObject.transform.tag = "Player";

        }else
        {
            gameObject.layer = 11;
            gameObject.transform.tag = "Hitbox";
        }
    }

    public void InitializeHitBox(Team _pTeam)
    {
        pTeam = _pTeam;
    }

    public bool Damage(Vector3 position,float damageTaken, DamageReceiver.DamageType damageType = DamageReceiver.DamageType.Bullet)
    {
        if (isLocal)
        {
            return false;
        }

        if(pTeam == Team.Free || pTeam != NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam)
        {
            return damageReceiver.Damage(position,damageTaken, bodyMask, damageType);
        }
        return false;
    }

}
