/*
 * Registers factories for three weapon ids, the bullet, the casing, two impact effects, the
 * explosion and the grenade. WeaponObjectPrefab builds one weapon from several parts. These are a
 * Model child with mount points, a WeaponObject holding hold positions and part points, a
 * SingleShot gun given audio, clips, muzzle visuals and the casing and bullet prefabs fetched by
 * path, and a proxy sound source. Short-lived effects all come from Despawning and differ only in
 * name and lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapons (Resources "Weapons/ID", loaded by WeaponViewManager by weapon id), their bullet,
/// casing and impact, and the grenade Photon instantiates ("Grenade") with its explosion.
/// </summary>
public static partial class Prefabs
{
    public const string BulletPath = "Weapons/Bullet";
    public const string CasingPath = "Weapons/Casing";
    public const string ImpactPath = "Effects/Bullet Impact";
    public const string ConcreteImpactPath = "Effects/Concrete Impact";
    public const string ExplosionPath = "Effects/Explosion";

    /// <summary>The Resources path of a weapon's prefab, the gameObjectName of its WeaponViewer_Menu.</summary>
    public static string WeaponPath(string weaponID) => "Weapons/" + weaponID;

    static void RegisterWeapons()
    {
        Resources.RegisterPrefab(WeaponPath("ACR"), () => WeaponObjectPrefab("ACR", WeaponType.TwoHanded, WeaponObject.FireType.Rifle, true));
        Resources.RegisterPrefab(WeaponPath("uzi"), () => WeaponObjectPrefab("uzi", WeaponType.TwoHanded, WeaponObject.FireType.Rifle, true));
        // Makarych is the one-handed pistol and the only weapon registered here without left-hand
        // IK.
        Resources.RegisterPrefab(WeaponPath("Makarych"), () => WeaponObjectPrefab("Makarych", WeaponType.OneHanded, WeaponObject.FireType.Pistol, false));
        Resources.RegisterPrefab(BulletPath, BulletObject);
        Resources.RegisterPrefab(CasingPath, () => Despawning("Casing", 2f));
        Resources.RegisterPrefab(ImpactPath, () => Despawning("Bullet Impact", 2f));
        Resources.RegisterPrefab(ConcreteImpactPath, () => Despawning("Concrete Impact", 2f));
        // The explosion lives 3 seconds against 2 for the other effects, and adds a particle
        // system and an audio source with its clip.
        Resources.RegisterPrefab(ExplosionPath, () =>
        {
            GameObject go = Despawning("Explosion", 3f);
            Build.Add<ParticleSystem>(go);
            Build.Add<AudioSource>(go, a => a.clip = Build.Clip("Explosion"));
            return go;
        });
        Resources.RegisterPrefab("Grenade", GrenadeObject);
    }

    static GameObject WeaponObjectPrefab(string id, WeaponType weaponType, WeaponObject.FireType fireType, bool usesIK)
    {
        GameObject weapon = Build.Obj(id);
        Transform t = weapon.transform;
        // Model and Mounts are added with no offset, so they sit at the weapon's origin and the
        // mount points keep their offsets relative to the weapon.
        GameObject model = Build.Obj("Model", t);
        Build.Add<MeshRenderer>(model, r => r.material = Build.Material(id));
        Transform mounts = Build.Obj("Mounts", model.transform).transform;

        Build.Add<WeaponObject>(weapon, w =>
        {
            w.usesIK = usesIK;
            w.ikPosition = Build.Obj("Left Hand IK", t, new Vector3(0, 0.05f, 0.3f)).transform;
            w.weaponType = weaponType;
            w.fireType = fireType;
            w.weaponModel = model;
            // Default tilts the gun 20 degrees about X; the three aiming points share height 0.45
            // and depth 0.3 and differ only by a 0.05 shift to either side.
            w.weaponLocalPoints = new Dictionary<WeaponObject.WeaponPosition, WeaponObject.WeaponLocalPoint>
            {
                { WeaponObject.WeaponPosition.Default, new WeaponObject.WeaponLocalPoint { position = new Vector3(0, 0, 0.05f), eulerAngle = new Vector3(20, 0, 0) } },
                { WeaponObject.WeaponPosition.Aiming, new WeaponObject.WeaponLocalPoint { position = new Vector3(0, 0.45f, 0.3f) } },
                { WeaponObject.WeaponPosition.AimingRight, new WeaponObject.WeaponLocalPoint { position = new Vector3(0.05f, 0.45f, 0.3f) } },
                { WeaponObject.WeaponPosition.AimingLeft, new WeaponObject.WeaponLocalPoint { position = new Vector3(-0.05f, 0.45f, 0.3f) } },
            };
            // Part points hang under Model/Mounts so they follow the model; the muzzle point has
            // the same offset, (0, 0.05, 0.6), as the Muzzle object made below on the weapon root.
            w.partLocation = new Dictionary<WeaponPartType, Transform>
            {
                { WeaponPartType.Muzzle, Build.Obj("Muzzle Point", mounts, new Vector3(0, 0.05f, 0.6f)).transform },
                { WeaponPartType.Sight, Build.Obj("Sight Point", mounts, new Vector3(0, 0.1f, 0.1f)).transform },
                { WeaponPartType.Grip, Build.Obj("Grip Point", mounts, new Vector3(0, -0.05f, 0.3f)).transform },
            };
        });

        GameObject muzzle = Build.Obj("Muzzle", t, new Vector3(0, 0.05f, 0.6f));
        GameObject audio = Build.Obj("Weapon Audio Source", t);
        GameObject proxySound = Build.Obj("Proxy Gun Sound", t);
        Build.Add<SingleShot>(weapon, g =>
        {
            // Full spatial blend makes the gunshot a 3D sound with a maximum distance of 30.
            g.weaponAudioSource = Build.Add<AudioSource>(audio, a => { a.playOnAwake = false; a.volume = 0.5f; a.spatialBlend = 1f; a.maxDistance = 30f; });
            g.fireSound = Build.Clip(id + " Fire");
            // The fire sound here is the same clip object as g.fireSound; the magazine and bolt
            // clips carry generic names but are created anew for each weapon.
            g.weaponAudioClips = new Gun.WeaponAudioClips
            {
                fireSound = g.fireSound,
                magInClip = Build.Clip("Mag In"),
                magOutClip = Build.Clip("Mag Out"),
                boltBackClip = Build.Clip("Bolt Back"),
                boltReleaseClip = Build.Clip("Bolt Release"),
            };
            g.gunAudioSource = new GunAudioSource { priority = 128, pitch = 1, volume = 1, WeaponSoundFadeOutTime = 0.5f };
            g.muzzle = new Gun.Muzzle
            {
                MuzzleGo = muzzle,
                lightFlash = Build.Add<Light>(Build.Obj("Flash", muzzle.transform)),
                forwardMuzzle = Build.Add<SpriteRenderer>(Build.Obj("Forward", muzzle.transform)),
                sideMuzzle = Build.Add<SpriteRenderer>(Build.Obj("Side", muzzle.transform)),
                topMuzzle = Build.Add<SpriteRenderer>(Build.Obj("Top", muzzle.transform)),
                randomMuzzleSprite = new[] { Build.Sprite("Muzzle Forward 1"), Build.Sprite("Muzzle Forward 2") },
                randomMuzzleSideSprite = new[] { Build.Sprite("Muzzle Side 1"), Build.Sprite("Muzzle Side 2") },
                usesCasing = true,
                casingSpawnPoint = Build.Obj("Casing Point", t, new Vector3(0.05f, 0.08f, 0.2f)).transform,
                casingPrefab = Load(CasingPath),
                boltOrPumpDelay = 0.05f,
            };
            g.bullet = Load(BulletPath);
        });
        // The proxy sound object gets its own AudioSource, separate from the weapon audio source,
        // and a loop clip named after the id.
        Build.Add<AimSound.GunSoundSource>(proxySound, s =>
        {
            s.audioSource = Build.Add<AudioSource>(proxySound, a => a.playOnAwake = false);
            s.fireLoopClip = Build.Clip(id + " Fire Loop");
        });
        return weapon;
    }

    static GameObject BulletObject()
    {
        GameObject bullet = Build.Obj("Bullet");
        // With gravity off the bullet keeps a straight path at its speed of 300 until it despawns
        // after 5.
        Build.Add<Rigidbody>(bullet, r => r.useGravity = false);
        Build.Add<TrailRenderer>(bullet);
        Build.Add<GunBullet>(bullet, b => { b.speed = 300; b.despawnTime = 5; });
        return bullet;
    }

    /// <summary>A pooled effect that goes back to the pool after its time.</summary>
    static GameObject Despawning(string name, float time)
    {
        GameObject go = Build.Obj(name);
        Build.Add<DespawnMe>(go, d => d.despawnTime = time);
        return go;
    }

    static GameObject GrenadeObject()
    {
        GameObject grenade = Build.Obj("Grenade");
        Build.Add<PhotonView>(grenade);
        Build.Add<SphereCollider>(grenade, c => c.radius = 0.06f);
        // This Rigidbody keeps its default settings, so gravity acts on the grenade, and the same
        // body is handed to Grenade below.
        Rigidbody body = Build.Add<Rigidbody>(grenade);
        GameObject model = Build.Obj("Model", grenade.transform);
        Build.Add<MeshRenderer>(model);
        Build.Add<Grenade>(grenade, g =>
        {
            g.explosion_SFX = Load(ExplosionPath);
            g.model = model;
            // layerMask covers the local and remote player layers (1049600); worldmask spells out
            // the WorldMask value, 768.
            g.layerMask = PlayerTriggerMask;
            g.worldmask = GroundMask | (1 << WallLayer);
            g.myRigidbody = body;
            // The HUD marker follows the grenade's own transform in red, with a blank 2 by 2
            // texture as its icon.
            g.bl_HudInfo = new bl_HudInfo { m_Target = grenade.transform, m_Icon = new Texture2D(2, 2) { name = "Grenade Icon" }, m_Color = Color.red };
            g.waitTime = 1f;
            // The damage radius of 2.5 lies inside the camera shake radius of 4.5.
            g.damageRadius = 2.5f;
            g.cameraShakeRadius = 4.5f;
            g.grenadeCleanUpTime = 15f;
        });
        return grenade;
    }
}
