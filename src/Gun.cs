/*
 * Runs one weapon for both the local player and remote copies, and holds its ammo counts, sounds,
 * spray and muzzle effects. InitializeWeapon must run first: it stores the owner references and
 * weapon data and sets the initialize flag, and Select sets the selected flag; firing and
 * reloading do nothing until both are set. Local shots cast a ray through the screen centre with
 * random spread, spawn pooled bullets, spend rounds, update the crosshair, camera and ammo
 * display, and start a reload when the magazine empties. The Reload coroutine moves rounds from
 * the reserve after reloadTime, while timed Invokes play the reload clips. Remote copies fire
 * through proxyFire, which aims from fixed offsets around the muzzle along a seeded spray pattern
 * and only spawns visual bullets, sound and a muzzle flash.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using System;


public class Gun : MonoBehaviour
{
    [FoldoutGroup("Weapon Data")]
    public GunData gunData;

    [FoldoutGroup("Sound")] public AudioSource weaponAudioSource;
    [FoldoutGroup("Sound")] public AudioClip fireSound;
    [FoldoutGroup("Sound")] public List<AudioClip> allFireSound;
    [FoldoutGroup("Sound")] public WeaponAudioClips weaponAudioClips;
    [FoldoutGroup("Sound")] public float soundFadeOutTime = 0.5f;
    public float soundResestTime = 0.5f;

    [FoldoutGroup("Sound"), Space(5)] public GunAudioSource gunAudioSource;


    // Gun Logic
    protected Transform myTransform;
    protected WeaponObject weaponObject;
    protected PlayerInventory inventory;
    /// <summary>
    /// Time of the last GetSprayDirection call, used to decide whether the spray pattern restarts.
    /// </summary>
    private float lastFireTime = 0;
    private float lastSoundFireTime = 0;

    [ShowInInspector]
    private int sprayPatternIndex = 0;
    [ShowInInspector]
    private List<SprayPattern> sprayPatterns;


    [FoldoutGroup("Weapon Info")] public int roundsLeft;
    [FoldoutGroup("Weapon Info")] public int ammoReserve;

    [FoldoutGroup("Muzzle")]
    public Muzzle muzzle;
    [FoldoutGroup("Gameobject")]
    public GameObject bullet;
    private Transform shootPoint;
    private DamageReceiver.DamageType damageType;


    [ShowInInspector]
    protected virtual int currRoundsLeft { get { return roundsLeft / gunData.pelletCount; } }
    protected virtual int maxRoundsLeft { get { return ammoReserve / gunData.pelletCount; } }

    protected bool initialize = false;
    protected bool selected = false;
    protected float nextFireTime = 0;
    protected bool _isReloading = false;

    /// <summary>
    /// Stays true until InitializeWeapon says otherwise, so a gun that is never initialized acts as
    /// local in Select.
    /// </summary>
    bool isMine = true;

    private GunSoundHandle gunSoundHandler;
    private AimSound.GunSoundSource proxyGunSound;
    private int lastProxyShootTime = 0;
    /// <summary>
    /// True while the proxy sound source is playing; PlayProxyFire uses it to avoid restarting the
    /// sound on every shot.
    /// </summary>
    private bool isProxyFiring = false;

    public DebugUtilities.DebugState debugState = DebugUtilities.DebugState.None;

    private int currentFireSoundIndex = 0;

    public bool isPrimary = true;

    protected void Awake()
    {
        currentFireSoundIndex = 0;

        // muzzle must be assigned with MuzzleGo set, because shootPoint comes from it and every
        // shot spawns from shootPoint.
        shootPoint = muzzle.MuzzleGo.transform;
        proxyGunSound = GetComponentInChildren<AimSound.GunSoundSource>();
        muzzle.Init();
    }

    protected virtual void Start()
    {
        // shootPoint.forward is unit length, so the distance is 0.75 and checkLenght becomes 1.25.
        // The check ray starts 0.75 behind the muzzle, so it reaches 0.5 past it.
        checkLenght = Mathf.Abs(((shootPoint.position + shootPoint.forward * 0.75f) - shootPoint.position).magnitude) + 0.5f;
        // Hidden until MuzzleFlash briefly turns it on for a shot.
        muzzle.MuzzleGo.SetActive(false);
    }

    // Editor Zone
    [Button(ButtonSizes.Small)]
    void GetAudioSources()
    {
        // With no source assigned, builds a 3D child AudioSource on the gun's layer with
        // logarithmic rolloff from 1 to 30 units.
        if (weaponAudioSource == null)
        {
            GameObject audioObject = new GameObject("Weapon Audio Source");
            audioObject.transform.parent = transform;
            audioObject.transform.localPosition = Vector3.zero;
            audioObject.transform.localEulerAngles = Vector3.zero;
            audioObject.gameObject.layer = transform.gameObject.layer;

            weaponAudioSource = audioObject.AddComponent<AudioSource>();
            weaponAudioSource.volume = 0.5f;
            weaponAudioSource.minDistance = 1f;
            weaponAudioSource.maxDistance = 30f;
            weaponAudioSource.spatialBlend = 1f;
            weaponAudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        }
        else if(GetComponent<AudioSource>() != null)
        {
            // When a source is already assigned, the AudioSource on the gun itself is folded into
            // it: its mixer group is copied over and the component is removed.
            weaponAudioSource.outputAudioMixerGroup = GetComponent<AudioSource>().outputAudioMixerGroup;
            Destroy(GetComponent<AudioSource>());
        }
    }

    float checkLenght = 2.5f;

    void Update()
    {
        if(DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            // Debug view of the near-muzzle check. Green means something lies within checkLenght
            // of the muzzle. This ray has no layer mask, unlike the check in the fire methods.
            if (Physics.Raycast(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward, checkLenght))
            {
                Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.green);
            }
            else
            {
                Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.red);
            }
        }

        if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            // Black ray from the screen centre, the same origin the local shot ray uses before
            // spread is added.
            var ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            Debug.DrawRay(ray.origin, ray.direction * 40f, Color.black);
        }
    }


    /// <summary>
    /// Base version logs and reports no shot. FireOneShot and FireMultipleShots are the shot
    /// routines this class gives to overriding types.
    /// </summary>
    public virtual bool Fire(bool skipRaycast = false)
    {
        Debug.Log("Fire");
        return false;
    }

    /// <summary>
    /// Remote-side shot: one visual bullet per pellet, then one sound and one flash per call.
    /// </summary>
    public virtual void proxyFire()
    {
        for (int i = 0; i < gunData.pelletCount; i++)
        {
            FireOneProxyShot();
        }

        // A child GunSoundSource takes priority; without one, a pooled one-shot sound is used.
        if (proxyGunSound)
        {
            PlayProxyFire();
        }
        else
        {
            PlayFireSound();
        }

        showMuzzleFlash();
    }

    private void PlayProxyFire()
    {
        // Each call pushes the pending stop back, so the sound keeps playing while shots keep
        // coming. For example, with fireRate 0.1 the stop is due 0.2 s after a shot, and the next
        // shot at 0.1 s cancels it.
        CancelInvoke(nameof(StopProxyFire));
        // Guns slower than 0.15 s per shot restart the sound on every shot instead of letting it
        // carry on.
        if (gunData.fireRate > .15f && isProxyFiring)
        {
            StopProxyFire();
        }

        if (!isProxyFiring)
        {
            proxyGunSound.Play();
            isProxyFiring = true;
        }

        Invoke(nameof(StopProxyFire), gunData.fireRate + .1f);
    }

    private void StopProxyFire()
    {
        isProxyFiring = false;
        proxyGunSound.Stop();
    }

    public void PlayFireSound()
    {
        // The previous pooled sound is faded out over soundFadeOutTime rather than cut, so
        // overlapping shots crossfade.
        if(gunSoundHandler != null && gunSoundHandler.gameObject.activeInHierarchy)
        {
            gunSoundHandler.Stop(soundFadeOutTime);
        }

        GameObject gunSoundInstance = PoolManager.Spawn(Singleton<AudioManager>.GetInstance().gunAudioSourcePrefab, transform.position, Quaternion.identity);
        gunSoundHandler = gunSoundInstance.GetComponent<GunSoundHandle>();
        // A random clip from allFireSound is used when the list has entries; otherwise fireSound
        // plays.
        if(allFireSound.Count > 0)
        {
            currentFireSoundIndex = UnityEngine.Random.Range(0, allFireSound.Count);
            gunSoundHandler.Play(allFireSound[currentFireSoundIndex], gunAudioSource);
        }
        else
        {
            gunSoundHandler.Play(fireSound, gunAudioSource);
        }
     

    }

    public void FireOneProxyShot()
    {
        // Also advances the shared spray index, so each proxy pellet takes the next pattern entry.
        Vector3 sprayDirection = GetSprayDirection();
        Vector3 fireDirection = new Vector3();

        RaycastHit shootHit;

        // InverseTransformPoint of shootPoint's own position is the zero vector, so this is the
        // local point (2, -0.6, 17).
        Vector3 shootTargetPoint = (new Vector3(2f, -.6f, 1 * 17f) + shootPoint.InverseTransformPoint(shootPoint.position));
        Vector3 sprayTargetPoint = shootPoint.TransformPoint(shootTargetPoint) + sprayDirection;
        // The probe ray starts at local (0.4, 0.5, -1.9) and heads along local (0.1, -0.1, 1), so
        // it does not run from the muzzle along its forward axis.
        Vector3 shootOrigin = shootPoint.TransformPoint(new Vector3(.4f,.5f,-1.9f));
        Vector3 direction = shootPoint.TransformDirection(new Vector3(.1f, -.1f, 1));

        // On a hit within range, the bullet aims from the muzzle at the hit point. Otherwise it
        // aims at the fixed target point shifted by the spray offset.
        if (Physics.Raycast(shootOrigin, direction, out shootHit, gunData.range, NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
        {
            fireDirection = (shootHit.point - shootPoint.position).normalized;
        }
        else
        {
            fireDirection = (sprayTargetPoint - shootPoint.position).normalized;
        }

        Quaternion q = Quaternion.LookRotation(fireDirection);
        GunBullet gunBullet = PoolManager.Spawn(bullet, shootPoint.position, q).GetComponent<GunBullet>();
        // Proxy bullets get only a range; unlike setupBullet, no damage or damage type is passed.
        gunBullet.ProxySetupBullet(gunData.range);
    }

    protected virtual void FireOneShot(bool skipRaycast = false)
    {
        if (!initialize || !selected)
            return;

        if (roundsLeft > 0)
        {
            RaycastHit checkHit;

            // If something lies within checkLenght of the muzzle, starting 0.75 behind it, the hit
            // is applied at once through LocalHit and no bullet is spawned. skipRaycast forces the
            // normal bullet path.
            if (!skipRaycast && Physics.Raycast(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward, out checkHit, checkLenght, NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
            {
                LocalHit(checkHit);

                if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                {
                    Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.green, 1f);
                }
            }
            else
            {
                if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                {
                    Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.red, 1f);
                }

                Vector3 sprayDirection = SprayDirection();
                // sprayDirection is added in screen pixels, so the shot ray leaves the camera
                // slightly off the screen centre.
                Ray shootRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f) + sprayDirection);
                Ray shootSprayRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));

                Transform aimTarget = null;

                Vector3 fireDirection = Vector3.zero;
                RaycastHit shootHit;
                // If the spread ray hits something within range, the bullet flies from the muzzle
                // straight at that point, even though the ray started at the camera.
                if (Physics.Raycast(shootRay, out shootHit, gunData.range, NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
                {
                    fireDirection = (shootHit.point - shootPoint.position).normalized;

                    Vector3 localRayOrigin = shootPoint.InverseTransformPoint(shootRay.origin);

                }
                else
                {
                    // When nothing is hit, the camera rig's aim target is used, and the spray is
                    // scaled down by 10 into that transform's local x and y.
                    aimTarget = Singleton<GameCameraRig>.GetInstance().getAimTarget();

                    Vector3 localAimTarget = shootPoint.InverseTransformPoint(aimTarget.position);
                    Vector3 aimPoint = aimTarget.TransformPoint(new Vector3(sprayDirection.x / 10, sprayDirection.y / 10, 0));
                    fireDirection = (aimPoint - shootPoint.position).normalized;
                }

                Quaternion q = Quaternion.LookRotation(fireDirection);
                GunBullet gunBullet = PoolManager.Spawn(bullet, shootPoint.position, q).GetComponent<GunBullet>();
                gunBullet.setupBullet(gunData.weaponDamage, myTransform.position, gunData.range, damageType);
            }

            inventory.NeworkFireWeapon();
            // Spread recovery time is fireRate minus fireRate/2.5, which is 60% of it; for
            // fireRate 0.1 that is 0.06 s.
            CrosshairController.Instance.Spread(gunData.spreadPerShot, gunData.fireRate - gunData.fireRate / 2.5f);

            roundsLeft--;
            Singleton<GameCameraRig>.GetInstance().Kick(gunData.kickAmount);
            Singleton<SlideSelector>.GetInstance().UpdateCurrAmmo(currRoundsLeft);

            // A reload starts by itself as soon as the last round is spent, if any reserve is
            // left.
            if (roundsLeft <= 0 && ammoReserve > 0)
            {
                inventory.ReloadWeapon();
            }
            // Sets the earliest time for the next shot; this class never reads it.
            nextFireTime = Time.time + gunData.fireRate;
        }
    }


    protected virtual void FireMultipleShots(int amount = 2, bool skipRaycast = false)
    {
        if (!initialize || !selected)
            return;

        List<Vector3> hitLocation = new List<Vector3>();
        List<Vector3> hitDirection = new List<Vector3>();

        // Each iteration fires one pellet and spends one round. The loop stops spending once
        // roundsLeft reaches 0, but it still runs all amount iterations.
        for (int i = 0; i < amount; i++)
        {
            if (roundsLeft > 0)
            {
                RaycastHit checkHit;

                if (!skipRaycast && Physics.Raycast(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward, out checkHit, checkLenght, NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
                {
                    LocalHit(checkHit);

                    if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                    {
                        Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.green, 1f);
                    }
                }
                else
                {
                    if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                    {
                        Debug.DrawRay(shootPoint.position - shootPoint.forward * 0.75f, shootPoint.forward * checkLenght, Color.red, 1f);
                    }

                    Vector3 sprayDirection = SprayDirection();
                    Ray shootRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f) + sprayDirection);

                    Transform aimTarget = null;

                    Vector3 fireDirection = Vector3.zero;
                    RaycastHit shootHit;
                    if (Physics.Raycast(shootRay, out shootHit, gunData.range, NetworkSingleton<ImpactManager>.GetInstance().bulletLayerMask))
                    {
                        fireDirection = (shootHit.point - shootPoint.position).normalized;
                    }
                    else
                    {
                        aimTarget = Singleton<GameCameraRig>.GetInstance().getAimTarget();

                        Vector3 aimPoint = aimTarget.TransformPoint(new Vector3(sprayDirection.x / 10, sprayDirection.y / 10, 0));
                        fireDirection = (aimPoint - shootPoint.position).normalized;
                    }

                    Quaternion q = Quaternion.LookRotation(fireDirection);
                    GunBullet gunBullet = PoolManager.Spawn(bullet, shootPoint.position, q).GetComponent<GunBullet>();
                    gunBullet.setupBullet(gunData.weaponDamage, myTransform.position, gunData.range, damageType);

                    // Records the muzzle position and bullet direction for at most the first three
                    // bullets; both lists live only for this call.
                    if (hitLocation.Count < 3)
                    {
                        hitLocation.Add(shootPoint.position);
                        hitDirection.Add(gunBullet.transform.forward);
                    }
                }

                CrosshairController.Instance.Spread(gunData.spreadPerShot, gunData.fireRate - gunData.fireRate / 2.5f);
                roundsLeft--;

                Singleton<SlideSelector>.GetInstance().UpdateCurrAmmo(currRoundsLeft);
                if (roundsLeft <= 0 && ammoReserve > 0)
                {
                    inventory.ReloadWeapon();
                }
                nextFireTime = Time.time + gunData.fireRate;
            }
        }

        // Camera kick and the network notice happen once per call after all pellets, unlike
        // FireOneShot, which does them once per shot.
        Singleton<GameCameraRig>.GetInstance().Kick(gunData.kickAmount);
        inventory.NeworkFireWeapon();
    }



    private void LocalHit(RaycastHit hit)
    {
        // Only colliders tagged "Hitbox" take damage here. The hitmarker shows only when
        // HitBox.Damage reports true.
        if (hit.transform.tag == "Hitbox")
        {
            HitBox hitBox = hit.transform.GetComponent<HitBox>();

            if (hitBox != null && hitBox.Damage(myTransform.position, gunData.weaponDamage, damageType))
            {
                Singleton<AudioManager>.GetInstance().PlaySound(AudioManager.GameSoundEventType.Hitmarker, 0);
                CrosshairController.Instance.ShowHitMarker();
            }
        }
        else
        {
            // The effect is pushed 0.01 units out along the surface normal. Its last argument is
            // 0.1 for multi-pellet guns and 1 otherwise.
            Vector3 hitPosition = hit.point + hit.normal * 0.01f;

            ImpactManager.SpawnBulletHitEffect(hitPosition, hit.normal, hit.collider.material.name, hit.transform, true, gunData.pelletCount > 1 ? 0.1f : 1f);
        }
    }

    public void cancelReload()
    {
        // Stopping by name works because ReloadGun starts the coroutine by the same string. Any
        // rounds still to be moved are dropped, because the transfer happens only after the reload
        // wait.
        StopCoroutine("Reload");
        CancelInvoke(nameof(PlayMagIn));
        CancelInvoke(nameof(PlayMagOut));
        CancelInvoke(nameof(PlayBoltBack));
        CancelInvoke(nameof(PlayBoltRelease));
        CrosshairController.Instance.EndReload();
        _isReloading = false;
    }
    
    public void ReloadGun()
    {
        // Any Reload already running is stopped before a new one starts.
        StopCoroutine("Reload");
        StartCoroutine("Reload");
    }

    public bool canReload()
    {
        // For example, with capacity 30, a full magazine or an empty reserve returns false.
        return !_isReloading && ammoReserve > 0 && roundsLeft < gunData.capacity;
    }

    public bool isReloading()
    {
        return _isReloading;
    }

    protected virtual IEnumerator Reload()
    {
        // Does nothing before InitializeWeapon and Select have run, or while a reload is already
        // running.
        if (!initialize || !selected || _isReloading)
            yield break;

        if (ammoReserve > 0)
        {
            _isReloading = true;

            CrosshairController.Instance.StartReload(gunData.reloadTime);

            // Each clip's delay comes from the reload settings for this weapon's fireType, so the
            // sounds line up with the reload length.
            Invoke(nameof(PlayMagIn), Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).magInPlayTime);
            Invoke(nameof(PlayMagOut), Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).magOutPlayTime);
            Invoke(nameof(PlayBoltBack), Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).boltBackTime);
            Invoke(nameof(PlayBoltRelease), Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).boltReleaseTime);

            // The count is taken before the wait and limited to the reserve afterwards. For
            // example, capacity 30, roundsLeft 5 and reserve 10 give 25 needed, then 10 moved:
            // roundsLeft 15, reserve 0.
            int roundsNeeded = gunData.capacity - roundsLeft;
            yield return new WaitForSeconds(gunData.reloadTime);

            if (ammoReserve < roundsNeeded)
                roundsNeeded = ammoReserve;

            roundsLeft += roundsNeeded;
            ammoReserve -= roundsNeeded;

            Singleton<SlideSelector>.GetInstance().UpdateAmmo(currRoundsLeft, maxRoundsLeft);
        }

        // Also reached when the reserve is empty, so the crosshair and the weapon object are still
        // told the reload has ended.
        _isReloading = false;
        CrosshairController.Instance.EndReload();
        weaponObject.Reloaded();
    }

    /* Weapon Sound Setup */

    [Serializable]
    public class WeaponAudioClips
    {
        public AudioClip fireSound;
        public AudioClip magInClip;
        public AudioClip magOutClip;
        public AudioClip boltBackClip;
        public AudioClip boltReleaseClip;
    }


    void PlayMagIn()
    {
        // Each reload sound plays only if both the audio source and its clip are assigned, so
        // clips can be left out.
        if(weaponAudioSource && weaponAudioClips.magInClip)
        {
            SoundManager.PlayOneShot(weaponAudioSource, weaponAudioClips.magInClip, 1f);
        }
    }

    void PlayMagOut()
    {
        if (weaponAudioSource && weaponAudioClips.magOutClip)
        {
            SoundManager.PlayOneShot(weaponAudioSource, weaponAudioClips.magOutClip, 1f);
        }
    }

    void PlayBoltBack()
    {
        if (weaponAudioSource && weaponAudioClips.boltBackClip)
        {
            SoundManager.PlayOneShot(weaponAudioSource, weaponAudioClips.boltBackClip, 1f);
        }
    }

    void PlayBoltRelease()
    {
        if (weaponAudioSource && weaponAudioClips.boltReleaseClip)
        {
            SoundManager.PlayOneShot(weaponAudioSource, weaponAudioClips.boltReleaseClip, 1f);
        }
    }

    private Vector3 SprayDirection()
    {
        float spread = CrosshairController.Instance.currentSpread;
        // A random point inside a sphere of radius spread times 1.5. The conversion to Vector2
        // drops z, so the offset has length of at most 1.5 times spread; spread 10 gives up to 15.
        Vector2 insideUnitSphere = UnityEngine.Random.insideUnitSphere * spread * 1.5f;
        // The result is used as a pixel offset from the screen centre.
        return new Vector3(insideUnitSphere.x, insideUnitSphere.y) * CrosshairController.Instance.fireSpread;
    }

    [Serializable]
    public class SprayPattern
    {
        public Vector3 forward;
    }

    private Vector3 GetSprayDirection()
    {
        // The index is raised before the check, so index 0 is reached only through the reset.
        // sprayPatterns must already exist, which GenerateSprayPattern provides.
        sprayPatternIndex++;

        // A gap longer than two fire intervals restarts the pattern; with fireRate 0.1, a pause
        // over 0.2 s starts again at entry 0, as does running past the last entry.
        if (Time.time > lastFireTime + 2 * gunData.fireRate || sprayPatternIndex >= sprayPatterns.Count)
        {
            sprayPatternIndex = 0;
        }

        lastFireTime = Time.time;
        return sprayPatterns[sprayPatternIndex].forward;
    }






    /** 
     * Muzzle Functions
     */

    [Serializable]
    public class Muzzle
    {
        public GameObject MuzzleGo;
        [Space(1)]
        public Light lightFlash;
        [Header("Muzzle Sprite List")]
        [Space(1.2f)]
        public SpriteRenderer forwardMuzzle;
        public SpriteRenderer sideMuzzle;
        public SpriteRenderer topMuzzle;
        [Space(1)]
        public Sprite[] randomMuzzleSideSprite;
        public Sprite[] randomMuzzleSprite;

        [Header("Casing prefab")]
        [Space(1)]
        public bool usesCasing;
        public Transform casingSpawnPoint;
        public GameObject casingPrefab;
        public float boltOrPumpDelay;

        [Header("Particle systems")]
        [Space(1)]
        public ParticleSystem shotgunSparks;
        public ParticleSystem gunSmoke;
        public ParticleSystem heatParticles;

        public void Init()
        {
            // The flash light starts off.
            if (lightFlash)
            {
                lightFlash.enabled = false;
            }
        }
    }

    public class GunDebug
    {
        public bool showRay = false;
    }

    /*
     * Muzzle functions
     */
    protected void showMuzzleFlash()
    {
        // Coroutines can't start on an inactive object, so nothing runs while the gun is hidden.
        if (gameObject.activeInHierarchy)
        {
            // topMuzzle is the only renderer checked; MuzzleFlash also needs forwardMuzzle,
            // sideMuzzle and both sprite arrays to be non-empty.
            if (muzzle.topMuzzle == null)
            {
                Debug.Log("No Muzzle");
                return;
            }

            StartCoroutine("MuzzleFlash");

            if (muzzle.usesCasing)
            {
                StartCoroutine("CasingEject");
            }

        }
        else
        {
            Debug.Log("Object is disabled");
        }
    }

    IEnumerator MuzzleFlash()
    {
        muzzle.forwardMuzzle.sprite = muzzle.randomMuzzleSprite[UnityEngine.Random.Range(0, muzzle.randomMuzzleSprite.Length)];
        muzzle.sideMuzzle.sprite = muzzle.randomMuzzleSideSprite[UnityEngine.Random.Range(0, muzzle.randomMuzzleSideSprite.Length)];
        // The top renderer also picks from the side sprite array.
        muzzle.topMuzzle.sprite = muzzle.randomMuzzleSideSprite[UnityEngine.Random.Range(0, muzzle.randomMuzzleSideSprite.Length)];

        // heatParticles is played and stopped under the gunSmoke check, so it must be set whenever
        // gunSmoke is.
        if (muzzle.gunSmoke)
        {
            muzzle.gunSmoke.Play();
            muzzle.heatParticles.Play();
        }

        muzzle.MuzzleGo.SetActive(true);
        // MuzzleGo is shown for 0.004 s, which in practice lasts until the next frame.
        yield return new WaitForSeconds(0.004f);

        if (muzzle.gunSmoke)
        {
            muzzle.gunSmoke.Stop();
            muzzle.heatParticles.Stop();
        }

        muzzle.MuzzleGo.SetActive(false);
    }

    IEnumerator CasingEject()
    {
        // Waits boltOrPumpDelay, then takes a casing from the pool at the spawn point's pose.
        yield return new WaitForSeconds(muzzle.boltOrPumpDelay);
        PoolManager.Spawn(muzzle.casingPrefab, muzzle.casingSpawnPoint.transform.position, muzzle.casingSpawnPoint.transform.rotation);
    }

    public void ResetWeapon()
    {
        // A running reload is cancelled first, so it can't add reserve rounds on top of the
        // refill.
        if(_isReloading)
        {
            cancelReload();
        }

        roundsLeft = gunData.capacity;
        ammoReserve = gunData.ammoReserve;

        // The ammo display is updated only when this gun is selected and a SlideSelector exists.
        if (selected && Singleton<SlideSelector>.GetInstance() != null)
        {
            Singleton<SlideSelector>.GetInstance().UpdateAmmo(currRoundsLeft, maxRoundsLeft);
        }
    }

    public void Select(bool _select)
    {
        selected = _select;

        // Crosshair, ammo display and equip sound are set up only for the local player's selected
        // gun; for other guns only the selected flag changes.
        if (selected && isMine)
        {
            CrosshairController.Instance.ShowMiddleDot(weaponObject.hasScope);
            if(Singleton<SlideSelector>.GetInstance() != null)
            {
                Singleton<SlideSelector>.GetInstance().UpdateAmmo(currRoundsLeft, maxRoundsLeft);
            }

            CrosshairController.Instance.SetSpread(gunData.minSpread, gunData.maxSpread);
            SoundManager.PlayOneShot(weaponAudioSource, Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).equipAudioClip, 0.65f);
        }
    }

    public void Deselect()
    {
        selected = false;
    }

    public void GenerateSprayPattern(int seed)
    {
        int multiplier = 10000;
        sprayPatterns = new List<SprayPattern>();
        // Built from the given seed, with one entry for each round of capacity. proxyFire reads
        // these entries through GetSprayDirection.
        ConsistantRandom rand = new ConsistantRandom(seed);

        int a = isMine ? 50 : 2;
        int b = isMine ? 10 : 1;
        float c = isMine ? 2 : 1.5f;
        for (int i = 0; i < gunData.capacity; i++)
        {
            float yRand = (float)rand.Next(-multiplier, multiplier) / multiplier;
            float xRand = (float)rand.Next(-multiplier, multiplier) / multiplier;
            SprayPattern sp = new SprayPattern();
            sp.forward = new Vector3(xRand, yRand) * i * 0;
            sprayPatterns.Add(sp);
        }
    }

    public void InitializeWeapon(PlayerInventory _inventory, WeaponObject _weaponObject, Transform _myTransform, GunData weaponData, bool _isMine)
    {
        this.inventory = _inventory;
        this.weaponObject = _weaponObject;
        this.myTransform = _myTransform;
        this.isMine = _isMine;

        // Stored as given, then changed below outside testing mode.
        gunData = weaponData;

        if(!Singleton<RougeGameManager>.GetInstance().isTesting)
        {
            // Accuracy widens the spread per shot by 10 times (1 - accuracy); accuracy 0.8 adds 2.
            gunData.spreadPerShot = gunData.spreadPerShot + 10 * (1 - gunData.accuracy);
            gunData.reloadTime = Singleton<In_Game_WeaponManager>.GetInstance().GetWeaponReloadType(weaponObject.fireType).reloadLength;
        }

        // Only the local copy tracks ammo. Remote copies get a spray pattern instead, which their
        // proxy shots need.
        if (isMine)
        {
            roundsLeft = gunData.capacity;
            ammoReserve = gunData.ammoReserve;
        }
        else
        {
            GenerateSprayPattern(gunData.seed);
        }

        // Shotgun fire types deal ShotgunBullet damage; every other fire type deals Bullet damage.
        damageType = weaponObject.fireType == WeaponObject.FireType.Shotgun ? DamageReceiver.DamageType.ShotgunBullet : DamageReceiver.DamageType.Bullet;

        // Set last; FireOneShot, FireMultipleShots and Reload return early until it is true.
        initialize = true;

    }
}
