/*
 * Moves a pooled bullet and detects what it hits. setupBullet on the firing side, or
 * ProxySetupBullet for a replicated copy, must run after the bullet is enabled, because
 * FixedUpdate does nothing until isSetup is true. Each physics step casts a ray as long as one
 * step's travel. On a hit the bullet stops there, and only the owner applies hitbox damage or
 * spawns an impact effect. DestroyBullet returns it to the pool after a hit, after despawnTime, or
 * once it is farther than bulletRange from where it was set up.
 */
using System;
using UnityEngine;

/// <summary>
/// Component to attach on the bullet prefab for ballistics.
/// Change values to fit your scene and gun.
/// </summary>
public partial class GunBullet : MonoBehaviour {
    //general settings
    public float speed = 300;

    [Header("Destroy")]

    //Object pooling can make use of this
    public float despawnTime = 5.0f;
    bool isHit;//used to check if bullet already hit obstacle

    Rigidbody myRigid;

    float damageAmount;

    TrailRenderer trail;

    //multiplayer variable
    bool isMultiplayer = false;

    float bulletRange;
    bool isOwner;
    bool isLive = false;
    bool isSetup = false;
    bool shotGunBullet = false;

    DamageReceiver.DamageType damageType;

    private void Awake()
    {
        myRigid = GetComponent<Rigidbody>();
        trail = GetComponent<TrailRenderer>();
        isMultiplayer = RougeGameManager.shouldReplicate();
    }

    void FixedUpdate()
    {
        if (!isSetup)
            return;

        if (!isHit)
        {
            RaycastHit hit;

            // The ray covers this step's travel: at speed 300 and a 0.02 s physics step it reaches
            // 6 units ahead, so the bullet cannot skip past a thin collider between steps.
            if (Physics.Raycast(transform.position, transform.forward, out hit, (speed * transform.forward).magnitude * Time.deltaTime, (int)NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
            {
                isHit = true;

                transform.position = hit.point;
                myRigid.velocity = Vector3.zero;

                if (hit.transform.CompareTag("Hitbox"))
                {
                    if (isOwner)
                    {
                        HitBox hitBox = hit.transform.GetComponent<HitBox>();
                        // The hit sound and hit marker play only when Damage reports success.
                        if (hitBox != null && hitBox.Damage(shootPosition, damageAmount, damageType))
                        {
                            Singleton<AudioManager>.GetInstance().PlaySound(AudioManager.GameSoundEventType.Hitmarker, 0);
                            CrosshairController.Instance.ShowHitMarker();
                        }
                    }
                }
                else
                {
                    if (isOwner)
                    {
                        // The point is raised 0.01 along the surface normal so the effect sits
                        // just off the surface; shotgun pellets pass 0.1 instead of 1 as the last
                        // argument.
                        Vector3 desiredImpactPosition = hit.point + hit.normal * 0.010f;
                        ImpactManager.SpawnBulletHitEffect(desiredImpactPosition, hit.normal, hit.collider.material.name, hit.transform, true, shotGunBullet ? .1f : 1f);
                    }
                }
                
                // The despawnTime timer is swapped for a 0.1 s delay, so the bullet stays at the
                // hit point briefly before it returns to the pool.
                CancelInvoke("DestroyBullet");
                Invoke("DestroyBullet", 0.1f);
            }
        }
        
        // The range check runs on every set-up step, whether or not a hit occurred.
        if (Vector3.Distance(transform.position, startingPosition) > bulletRange)
        {
            CancelInvoke("DestroyBullet");
            DestroyBullet();
        }

    }

    void OnEnable()
    {
        // Pooled instances are reused, so the hit and live flags are reset on each enable; the
        // despawnTime timer is the fallback removal.
        isHit = false;
        isLive = true;
        Invoke("DestroyBullet", despawnTime);
    }

    void OnDisable()
    {
        // Clearing isSetup keeps a re-enabled instance inert until one of the setup methods runs
        // again.
        isSetup = false;
    }

    public void setupBullet(float _damageAmount, Vector3 position, float range, DamageReceiver.DamageType _damageType = DamageReceiver.DamageType.Bullet)
    {
        isSetup = true;
        isOwner = true;
        isLive = true;
        velocity = speed * transform.forward;
        myRigid.velocity = velocity;
        damageAmount = _damageAmount;
        shootPosition = position;
        bulletRange = range;
        startingPosition = transform.position;
        shotGunBullet = _damageType == DamageReceiver.DamageType.ShotgunBullet;
        damageType = _damageType;
        if (trail)
        {
            trail.Clear();
        }
    }

    public void ProxySetupBullet(float range)
    {
        isOwner = false;
        isLive = true;
        isSetup = true;
        velocity = speed * transform.forward;
        myRigid.velocity = velocity;
        bulletRange = range;
        startingPosition = transform.position;
        // The proxy gets no damage type argument, so it is derived from shotGunBullet, which only
        // setupBullet assigns.
        damageType = shotGunBullet ? DamageReceiver.DamageType.ShotgunBullet : DamageReceiver.DamageType.Bullet;
    }
    
    void DestroyBullet()
    {
        // The isLive guard prevents a second despawn when the pending Invoke and the range check
        // both reach this method.
        if (!isLive) return;
        if (trail)
        {
            trail.Clear();
        }
        isLive = false;
        isSetup = false;
        PoolManager.Despawn(gameObject);
    }
}
