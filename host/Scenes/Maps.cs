using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void DesertMap() => MatchMap("Sand");

    static void SnowMap() => MatchMap("Snow");

    /// <summary>
    /// A match map: the ground and walls, the spawn points, the game camera, the HUD, the page
    /// manager, and the match's managers (MatchInitializer runs the test game when isTesting).
    /// </summary>
    static void MatchMap(string groundMaterial)
    {
        List<Transform> spawnPoints = MapGeometry(groundMaterial);
        MapCourse();
        MapCamera(spawnPoints[0]);
        GameObject hud = MapHud();
        InGamePageManager pages = MapPages();
        MapHudManagers();
        MapEffects();
        MapMatch(spawnPoints, hud, pages);
    }

    /// <summary>The places to take cover, climb and vault (Maps.Course.cs).</summary>
    static partial void MapCourse();

    /// <summary>
    /// The managers the matches reach across scenes (and the tutorial, which has a player too). The
    /// character and weapon view managers the player loads its model and weapons through come from
    /// MenuManagers (the weapon views name the prefabs of host/Prefabs.Weapons.cs).
    /// </summary>
    static partial void MatchManagers(GameObject managers)
    {
        Build.Add<In_Game_WeaponManager>(managers, m => m.weaponReloadTypes = Build.List(
            ReloadType(WeaponObject.FireType.Revolver, 2.2f, 0.4f, 1.4f, 0f, 0f),
            ReloadType(WeaponObject.FireType.Pistol, 1.5f, 0.3f, 1f, 0f, 1.25f),
            ReloadType(WeaponObject.FireType.Rifle, 2.5f, 0.4f, 1.5f, 1.9f, 2.2f),
            ReloadType(WeaponObject.FireType.Shotgun, 3f, 0.3f, 2.4f, 2.6f, 2.8f)));
        Build.Add<AnimationHashHandler>(managers);
        AudioManagerSounds(managers.GetComponent<AudioManager>());
    }

    static In_Game_WeaponManager.WeaponReloadType ReloadType(WeaponObject.FireType fireType, float length, float magOut, float magIn, float boltBack, float boltRelease)
        => new In_Game_WeaponManager.WeaponReloadType
        {
            fireType = fireType,
            reloadLength = length,
            reloadIKLength = length - 0.2f,
            aimEquiptIK = 0.1f,
            equiptIK = 0.25f,
            equipAudioClip = Build.Clip(fireType + " Equip"),
            magOutPlayTime = magOut,
            magInPlayTime = magIn,
            boltBackTime = boltBack,
            boltReleaseTime = boltRelease,
        };

    /// <summary>The player and match sounds and the footstep surfaces (the AudioManager is built in GameLoad).</summary>
    static void AudioManagerSounds(AudioManager audio)
    {
        foreach (AudioManager.PlayerSoundType type in System.Enum.GetValues(typeof(AudioManager.PlayerSoundType)))
            audio.playerSounds.Add(new AudioManager.PlayerSound { playerSoundType = type, audioClips = Build.List(Build.Clip(type + " 1"), Build.Clip(type + " 2")), volume = 0.8f });
        foreach (AudioManager.GameSoundEventType type in System.Enum.GetValues(typeof(AudioManager.GameSoundEventType)))
            audio.gameSoundEvents.Add(new AudioManager.GameSoundEvent { gameSoundEventType = type, audioClips = Build.List(Build.Clip(type.ToString())), volume = 1f });
        audio.defaultSurface = Surface("Default Steps", audio.gameAudioSourcePrefab);
        audio.customSurfaces = Build.List(Surface("Sand", audio.gameAudioSourcePrefab), Surface("Snow", audio.gameAudioSourcePrefab));
    }

    static AudioSurface Surface(string name, GameObject source) => Build.Asset<AudioSurface>(name, s =>
    {
        s.audioSourcePrefab = source;
        s.TextureOrMaterialNames.Add(name);
        s.audioClips = Build.List(Build.Clip(name + " Step 1"), Build.Clip(name + " Step 2"), Build.Clip(name + " Step 3"));
        s.volume = 0.6f;
    });

    /// <summary>
    /// The ground, the outer walls, a low wall, a building, and the spawn points, each facing a
    /// cover wall 5 m ahead.
    /// </summary>
    static List<Transform> MapGeometry(string groundMaterial)
    {
        Transform level = Build.Obj("Level").transform;
        Block(level, "Ground", Prefabs.GroundLayer, new Vector3(0, -0.5f, 0), new Vector3(80, 1, 80), groundMaterial);
        Block(level, "Wall North", Prefabs.WallLayer, new Vector3(0, 1.5f, 30), new Vector3(40, 3, 1), "Concrete");
        Block(level, "Wall East", Prefabs.WallLayer, new Vector3(25, 1.5f, 0), new Vector3(1, 3, 30), "Concrete");
        Block(level, "Low Wall", Prefabs.WallLayer, new Vector3(-8, 0.5f, 8), new Vector3(4, 1, 0.5f), "Concrete");
        Block(level, "Building", Prefabs.WallLayer, new Vector3(-20, 1.5f, -15), new Vector3(6, 3, 6), "Concrete");

        Transform points = Build.Obj("Spawn Points").transform;
        List<Transform> spawnPoints = new List<Transform>();
        Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(10, 0, -10), new Vector3(-10, 0, -5), new Vector3(12, 0, 15) };
        for (int i = 0; i < positions.Length; i++)
        {
            spawnPoints.Add(Build.Obj("Spawn Point " + (i + 1), points, positions[i]).transform);
            Block(level, "Spawn Cover " + (i + 1), Prefabs.WallLayer, positions[i] + new Vector3(0, 1.25f, 5), new Vector3(3, 2.5f, 0.5f), "Concrete");
        }
        return spawnPoints;
    }

    static void Block(Transform parent, string name, int layer, Vector3 position, Vector3 size, string material)
    {
        GameObject go = Build.Obj(name, parent, position);
        go.layer = layer;
        Build.Add<BoxCollider>(go, c => { c.size = size; c.material = new PhysicMaterial(material); });
        Build.Add<MeshRenderer>(go, r => r.material = Build.Material(material));
    }

    /// <summary>
    /// The camera rig: holder, rotational pivot, shaker and the main camera with the aim target
    /// and hit position. Its target starts on the first spawn point so that it is active.
    /// </summary>
    static void MapCamera(Transform startTarget)
    {
        GameObject rig = Build.Obj("Game Camera Rig");
        Transform pivot = Build.Obj("Pivot", Build.Obj("Holder", rig.transform).transform).transform;
        GameObject shaker = Build.Obj("Camera Shaker", pivot);
        GameObject cameraGo = Build.Obj("Main Camera", shaker.transform, new Vector3(0.5f, 0.3f, -2.5f));
        cameraGo.tag = "MainCamera";
        Camera camera = Build.Add<Camera>(cameraGo);
        Build.Add<GameCameraRig>(rig, r =>
        {
            r.target = startTarget;
            r.shaker = Build.Add<EZCameraShake.CameraShaker>(shaker);
            r.mainCamera = camera;
            r.aimTarget = Build.Obj("Aim Target", cameraGo.transform, new Vector3(0, 0, 20)).transform;
            r.hitPositionTransform = Build.Obj("Hit Position", cameraGo.transform, new Vector3(0, 0, 1)).transform;
            r.WallLayers = Prefabs.WorldMask;
            r.hitLayer = Prefabs.BulletMask;
            r.updateFrame = GameCameraRig.UpdateFrame.LateUpdate;
            r.cameraSettings.currentOffset = new Vector3(0.5f, 0, -2.5f);
            r.movement.movementLerpSpeed = 5f;
        });
        Build.Obj("Game Over Camera", null, new Vector3(0, 12, -20));
    }

    /// <summary>The HUD: crosshair, weapon slide selector with ammo and grenades, the aim buttons and the touch controls.</summary>
    static GameObject MapHud()
    {
        GameObject hud = Build.UI("HUD", null);
        MapCrosshair(hud.transform);
        GameObject selector = MapSlideSelector(hud.transform);

        GameObject aimButtons = Build.UI("In Game UI", hud.transform);
        Build.Add<In_Game_UI_Controller>(aimButtons, c =>
        {
            c.SwitchCam_Button = Build.Image(aimButtons.transform, "Switch Camera").gameObject;
            c.dodge_Button = Build.Image(aimButtons.transform, "Dodge").gameObject;
        });

        GameObject controls = Build.UI("Controls", hud.transform);
        Build.Add<ControlRigController>(controls, c =>
        {
            c.disableOnStart = false;
            c.joystickGO = Build.Image(controls.transform, "Joystick").gameObject;
            c.rightTouchGO = Build.Image(controls.transform, "Touch Zone").gameObject;
            c.fireGO = Build.Image(controls.transform, "Fire").gameObject;
            c.aimButtonGO = Build.Image(controls.transform, "Aim").gameObject;
            c.shouldButtonGO = Build.Image(controls.transform, "Shoulder").gameObject;
            c.dodgeGO = Build.Image(controls.transform, "Roll").gameObject;
            c.jumpButtobGO = Build.Image(controls.transform, "Jump").gameObject;
            c.grenadeButtonGO = Build.Image(controls.transform, "Grenade").gameObject;
            c.dodgeButtonGo = Build.Image(controls.transform, "Dodge Button").gameObject;
            c.slideComponentGO = selector;
        });
        return hud;
    }

    static void MapCrosshair(Transform hud)
    {
        GameObject crosshair = Build.UI("Crosshair", hud);
        GameObject holder = Build.UI("Crosshair Holder", crosshair.transform, false);
        Build.Add<CrosshairController>(crosshair, c =>
        {
            c.crosshairHolder = holder;
            c.topLine = Build.Image(holder.transform, "Top").transform as RectTransform;
            c.bottomLine = Build.Image(holder.transform, "Bottom").transform as RectTransform;
            c.leftLine = Build.Image(holder.transform, "Left").transform as RectTransform;
            c.rightLine = Build.Image(holder.transform, "Right").transform as RectTransform;
            c.middleDot = Build.Image(holder.transform, "Middle Dot").gameObject;
            c.hitMarker = Build.Image(crosshair.transform, "Hit Marker", false).gameObject;
            c.reloadImage = Build.Image(crosshair.transform, "Reload", false);
            c.fireSpread = 1f;
        });
    }

    /// <summary>The weapon selector: swipe to switch weapons, tap ("Tap") to reload; the ammo and grenade counts.</summary>
    static GameObject MapSlideSelector(Transform hud)
    {
        GameObject slide = Build.UI("Slide Selector", hud);
        Build.Add<SlideSelector>(slide, s =>
        {
            s.selector = SelectorWidget(slide.transform, "Selector");
            s.background = SelectorWidget(slide.transform, "Background");
            Build.Button(s.selector.transform, "Tap", s.Tap);
            s.ammoGO = Build.UI("Ammo", slide.transform);
            s.currAmmo = Build.Tmp(s.ammoGO.transform, "Current Ammo", "0");
            s.maxAmmo = Build.Tmp(s.ammoGO.transform, "Max Ammo", "0");
            s.grenadeCount = Build.Text(slide.transform, "Grenades", "0");
        });
        return slide;
    }

    static SlideSelectorWidget SelectorWidget(Transform parent, string name)
    {
        GameObject widget = Build.UI(name, parent);
        Build.Add<CanvasGroup>(widget);
        return Build.Add<SlideSelectorWidget>(widget, w => w.icon = new[]
        {
            Build.Image(widget.transform, "Primary Icon", false).gameObject,
            Build.Image(widget.transform, "Secondary Icon", false).gameObject,
        });
    }

    /// <summary>The match's page manager with its screen fade; the pages go under "Pages".</summary>
    static InGamePageManager MapPages()
    {
        GameObject canvas = Build.UI("Match Pages", null);
        GameObject fade = Build.Image(canvas.transform, "Screen Fade").gameObject;
        return Build.Add<InGamePageManager>(canvas, p =>
        {
            p.pageHolder = Build.UI("Pages", canvas.transform).transform;
            p.screenFadeComponent = Build.Add<ScreenFadeComponent>(fade, f => f.animator = Build.Add<Animator>(fade));
        });
    }

    /// <summary>The HUD markers, damage indicators and health display.</summary>
    static void MapHudManagers()
    {
        GameObject go = Build.Obj("HUD Managers");
        Build.Add<bl_HudManager>(go);
        Build.Add<bl_IndicatorManager>(go);
        Build.Add<bl_HudDamageManager>(go);
    }

    /// <summary>Bullet impacts by the hit surface's physic material.</summary>
    static void MapEffects()
    {
        GameObject go = Build.Obj("Impact Manager");
        Build.Add<PhotonView>(go, v => v.viewID = 3);
        Build.Add<ImpactManager>(go, m =>
        {
            m.bulletLayerMask = Prefabs.BulletMask;
            m.defaultImpactPrefab = Prefabs.Load(Prefabs.ImpactPath);
            m.impactEffects = Build.List(new ImpactManager.ImpactEffect { materialNames = Build.List("Concrete"), effectPrefab = Prefabs.Load(Prefabs.ConcreteImpactPath) });
        });
    }

    /// <summary>
    /// The match: MatchInitializer (the test game), MatchNetworkManager with its game mode holder,
    /// SpawnManager and the preloader. Scene PhotonViews have ids 1 to 3.
    /// </summary>
    static void MapMatch(List<Transform> spawnPoints, GameObject hud, InGamePageManager pages)
    {
        GameObject network = Build.Obj("Match Network Manager");
        Build.Add<PhotonView>(network, v => v.viewID = 1);
        Build.Add<MatchNetworkManager>(network, m =>
        {
            m.gameModeHolder = Build.Obj("Game Modes", network.transform).transform;
            m.gameOverCameraHolder = GameObject.Find("Game Over Camera").transform;
            m.playerPrefab = Prefabs.PlayerPath;
            m.deathWaitTime = 5f;
        });

        GameObject spawn = Build.Obj("Spawn Manager");
        Build.Add<PhotonView>(spawn, v => v.viewID = 2);
        Build.Add<SpawnManager>(spawn, s => s.spawnPoints = spawnPoints);

        Build.Add<PreloaderManager>(Build.Obj("Preloader"));

        Build.Add<MatchInitializer>(Build.Obj("Match Initializer"), i =>
        {
            i.gameMode = RougeGameManager.GameMode.FreeForAll;
            i.spawnPoints = spawnPoints;
            i.playerPrefab = Prefabs.PlayerPath;
            i.doSpawn = true;
            i.UIGameObject = hud;
            i.fadeComponentGo = pages.screenFadeComponent.gameObject;
        });
    }
}
