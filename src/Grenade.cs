/*
 * Runs a networked thrown grenade. Throw pushes the owner's copy, and after waitTime explode sends
 * NetworkExplode to every client and applies area damage. Remote copies drop their Rigidbody and
 * may show a HUD marker. Each copy schedules NetworkCleanUp when enabled, so a grenade that never
 * explodes is still destroyed after grenadeCleanUpTime. OnDestroy cancels that timer and removes
 * the HUD entry.
 */
using UnityEngine;
using Unbounded;

public class Grenade : MonoBehaviour
{
    public GameObject explosion_SFX;
    public GameObject model;
    public LayerMask layerMask;

    public LayerMask worldmask;

    [Space(5)]
    [Header("HUD")]
    public bl_HudInfo bl_HudInfo;

    public Rigidbody myRigidbody;
    private PhotonView myPhotonView;
    private float enableTime;

    [Space(5)]
    public float waitTime = 1f;
    public float lifeTime = 1.5f;
    public float damageRadius = 2.5f;
    public float cameraShakeRadius = 4.5f;
    public float grenadeCleanUpTime = 15f;

    private void Awake()
    {
        myPhotonView = GetComponent<PhotonView>();
    }

    private void OnEnable()
    {
        enableTime = Time.time;
        Invoke("NetworkCleanUp", grenadeCleanUpTime);
        model.SetActive(true);

        //If not mine, delete rigidbody and create hud indication for enemy only.
        if (!myPhotonView.isMine)
        {
            DestroyImmediate(myRigidbody);
            try // in case missile is created post destruction of network player (due to ping) will cause null error.
            {
                // The marker appears when the owner is on a different team from the local player,
                // or in FreeForAll, where any other player's grenade counts as hostile.
                if (NetworkSingleton<MatchNetworkManager>.GetInstance().getPlayerTeam(myPhotonView.owner.ID) != NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam)
                {
                    CreateHUD();
                }else if(NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode == RougeGameManager.GameMode.FreeForAll)         //For FFA only enemy guaranteed to be hostile.
                {
                    CreateHUD();
                }
            }
            catch
            {
                Debug.Log("Fail");
            }

        }else if(NetworkSingleton<MatchNetworkManager>.GetInstance().matchState == MatchNetworkManager.MatchState.InGame)      //If your display hud if is normal mode.
        {
            CreateHUD();
        }
    }

    /// <summary>
    /// The fuse starts here, so explode runs waitTime seconds after the impulse is applied.
    /// </summary>
    public void Throw(Vector3 velocity)
    {
        myRigidbody.AddForce(velocity, ForceMode.Impulse);
        Invoke("explode", waitTime);
    }

    void explode()
    {
        // The RPC targets all clients, this one included, so every client hides the model and
        // plays the effect. The damage below is computed only by the client running explode.
        myPhotonView.RPC("NetworkExplode", PhotonTargets.All);

        Collider[] colliders = Physics.OverlapSphere(transform.position, damageRadius, layerMask);

        for(int i = 0; i< colliders.Length; i++)
        {

            PlayerTrigger pTrigger = colliders[i].GetComponent<PlayerTrigger>();

            if(pTrigger != null)
            {

                DamageReceiver dmgReciever = pTrigger.damageReceiver;
                NetworkPlayer networkPlayer = pTrigger.networkPlayer;

                // In TeamDeathMatch, the local player's teammates are skipped. The player returned
                // by GetNetworkPlayer is not skipped, so the thrower can still be hurt by their
                // own grenade.
                if(NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode == RougeGameManager.GameMode.TeamDeathMatch && networkPlayer.myTeam == NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam
                    && NetworkSingleton<MatchNetworkManager>.GetInstance().GetNetworkPlayer() != networkPlayer) //Objective is +ve for same team, -ve for enemy team.
                {
                    continue;
                }

                Vector3 dirFromMissile = transform.position -colliders[i].transform.position;
                float dist = dirFromMissile.magnitude;
                dirFromMissile.y = 0;

                Vector3 destPoint = colliders[i].transform.position + Vector3.up * 0.5f + dirFromMissile;

                // The line starts half a unit above the collider's origin and runs horizontally
                // toward the grenade. Any hit on worldmask blocks the damage.
                bool wallblock = Physics.Linecast(colliders[i].transform.position + Vector3.up * 0.5f, destPoint,worldmask);

                if(!wallblock)
                {
                    // The multiplier falls from 1.5 at the centre to 0.5 at the edge. For example,
                    // dist 1 with damageRadius 2.5 gives 1.1, which is 220 damage.
                    float normalized = 1.5f - (dist / damageRadius);

                    dmgReciever.Damage(transform.position, 200f * normalized, HumanBodyBones.Spine, DamageReceiver.DamageType.Explosion);
                }
            }
        }
    }

    [PunRPC] 
    public void NetworkExplode()
    {
        model.SetActive(false);
        PoolManager.Spawn(explosion_SFX, transform.position, Quaternion.identity);

        float dist = Vector3.Distance(Singleton<GameCameraRig>.GetInstance().transform.position, transform.position);

        if (dist <= cameraShakeRadius)
        {
            // Closer blasts shake harder and longer. At dist 1.5 with radius 4.5, force is 3 and
            // shakeTime is 3.5.
            float shakeForce = cameraShakeRadius - dist;
            float shakeTime = (cameraShakeRadius - dist) + 0.5f;

            Singleton<GameCameraRig>.GetInstance().Shake(shakeForce, shakeTime, 0.1f, 1f);
        }
        DestroyMe();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, damageRadius);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, cameraShakeRadius);
    }

    void CreateHUD()
    {
        if (!Application.isEditor)
        {
            // Outside the editor, the marker and its arrow are enlarged before the HUD entry is
            // created.
            bl_HudInfo.m_MaxSize += 10;
            bl_HudInfo.Arrow.ArrowSize += 5;
        }

        bl_HudManager.instance.CreateHud(bl_HudInfo);
    }

    public void DestroyMe()
    {
        Destroy(gameObject);
    }

    public void OnDestroy()
    {
        CancelInvoke("NetworkCleanUp");
        bl_HudManager.instance.RemoveHud(bl_HudInfo);
    }

    public void NetworkCleanUp()
    {
        DestroyMe();
    }
}
