using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void DesertMap() => MatchMap("Sand");

    static void SnowMap() => MatchMap("Snow");

    /// <summary>
    /// A match map: the ground and walls, the spawn points, the game camera, the HUD, the page
    /// manager, and the match's managers (MatchInitializer runs the test game when isTesting, else
    /// MatchNetworkManager the networked match), the game modes, the header and kill feed on the
    /// HUD, and the match's pages.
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
        MatchNetworkManager network = MapMatch(spawnPoints, hud, pages);
        MapModes(network.gameModeHolder, hud.transform);
        MapMatchHud(hud.transform);
        MapMatchPages(pages);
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
    static MatchNetworkManager MapMatch(List<Transform> spawnPoints, GameObject hud, PageManager pages)
    {
        GameObject network = Build.Obj("Match Network Manager");
        Build.Add<PhotonView>(network, v => v.viewID = 1);
        MatchNetworkManager manager = Build.Add<MatchNetworkManager>(network, m =>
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
        return manager;
    }

    /// <summary>
    /// The three game modes under MatchNetworkManager's holder (InitializeMatch keeps the room's and
    /// destroys the others). Capture point has its zones (a RangeSensor on the player triggers'
    /// layers each, and a trigger that tells the mode when the local player's trigger enters or
    /// leaves) under a holder it shows when the match starts, and its CapturePointUIHandler on the
    /// HUD, inactive until the mode initializes it.
    /// </summary>
    static void MapModes(Transform holder, Transform hud)
    {
        Build.Add<FreeForAll_Mode>(Build.Obj("FreeForAll_Mode", holder), m => m.gameMode = RougeGameManager.GameMode.FreeForAll);
        Build.Add<TeamDeathMatch_Mode>(Build.Obj("TeamDeathMatch_Mode", holder), m => m.gameMode = RougeGameManager.GameMode.TeamDeathMatch);
        GameObject capture = Build.Obj("CapturePoint_Mode", holder);
        GameObject zones = Build.Obj("Capture Points");
        CapturePoint_Mode mode = Build.Add<CapturePoint_Mode>(capture, m =>
        {
            m.gameMode = RougeGameManager.GameMode.CapturePoint;
            m.ownColor = Color.blue;
            m.notOwnColor = Color.red;
            m.neturalColor = Color.white;
            m.capturePointsHolder = zones;
            m.capturePointA = Zone(zones.transform, "A", new Vector3(0, 0, 14), m, CapturePoint_Mode.CapturePointLocation.A);
            m.capturePointB = Zone(zones.transform, "B", new Vector3(-12, 0, 16), m, CapturePoint_Mode.CapturePointLocation.B);
            m.capturePointC = Zone(zones.transform, "C", new Vector3(15, 0, -2), m, CapturePoint_Mode.CapturePointLocation.C);
        });

        GameObject bars = Build.UI("Capture Bars", hud, false);
        mode.modeDependents.Add(Build.Add<CapturePointUIHandler>(bars, h =>
        {
            h.capturePointMode = mode;
            h.capturePointA = ZoneBar(bars.transform, CapturePoint_Mode.CapturePointLocation.A, true);
            h.capturePointB = ZoneBar(bars.transform, CapturePoint_Mode.CapturePointLocation.B, true);
            h.capturePointC = ZoneBar(bars.transform, CapturePoint_Mode.CapturePointLocation.C, true);
            h.mainCapturePoint = ZoneBar(bars.transform, CapturePoint_Mode.CapturePointLocation.A, false);
        }));
    }

    static CapturePoint Zone(Transform holder, string name, Vector3 position, CapturePoint_Mode mode, CapturePoint_Mode.CapturePointLocation location)
    {
        GameObject zone = Build.Obj("Zone " + name, holder, position);
        zone.layer = 2;     // Ignore Raycast: shots pass through the zone's trigger
        Build.Add<SphereCollider>(zone, c => { c.isTrigger = true; c.radius = 4f; });
        Build.Add<Rigidbody>(zone, r => r.isKinematic = true);
        Build.Add<SensorToolkit.TriggerSensor>(zone, s =>
        {
            s.EnableTagFilter = true;
            s.AllowedTags = new[] { "PlayerTrigger" };
            s.OnDetected.AddListener(() => mode.PlayerEnterZone((int)location));
            s.OnLostDetection.AddListener(mode.PlayerLeaveZone);
        });
        return new CapturePoint
        {
            captureTransform = zone,
            CaptureName = name,
            Icon = new Texture2D { name = "Zone " + name + " Icon" },
            Arrow = new Texture2D { name = "Zone Arrow" },
            rangeSensor = Build.Add<SensorToolkit.RangeSensor>(zone, r =>
            {
                r.SensorRange = 4f;
                r.DetectsOnLayers = Prefabs.PlayerTriggerMask;
            }),
        };
    }

    static CapturePointComponent ZoneBar(Transform parent, CapturePoint_Mode.CapturePointLocation location, bool active)
    {
        GameObject bar = Build.UI(active ? "Zone " + location : "Current Zone", parent, active);
        return new CapturePointComponent
        {
            location = location,
            gameObject = bar,
            captureName = Build.Tmp(bar.transform, "captureName", location.ToString()),
            fillImage = Build.Image(bar.transform, "fillImage"),
        };
    }

    /// <summary>
    /// On the HUD: MatchHeader (time, own and other score, goal), which has to listen from the
    /// start as the match's join event comes before any page opens, and the kill feed (MessageFeed
    /// with its widgets, hidden until a message reaches them).
    /// </summary>
    static void MapMatchHud(Transform hud)
    {
        GameObject header = Build.UI("Match Header", hud);
        Build.Add<MatchHeader>(header, h =>
        {
            h.minuteText = Build.Tmp(header.transform, "minuteText", "00");
            h.secondsText = Build.Tmp(header.transform, "secondsText", "00");
            h.ownerScore = Build.Tmp(header.transform, "ownerScore", "0");
            h.otherScore = Build.Tmp(header.transform, "otherScore", "0");
            h.goalText = Build.Tmp(header.transform, "goalText", "0");
        });

        GameObject feed = Build.UI("Kill Feed", hud);
        Build.Add<MessageFeed>(feed, f =>
        {
            f.sameTeam = Color.blue;
            f.oppositeTeam = Color.red;
            f.killFeedWidgetHolder = Build.UI("Widgets", feed.transform).transform;
            for (int i = 0; i < 4; i++) FeedWidget(f.killFeedWidgetHolder, "Kill " + (i + 1), true);
        });
    }

    /// <summary>A feed line: the first name, the second name or message, and the weapon icon.</summary>
    static MessageFeedWidget FeedWidget(Transform parent, string name, bool weaponIcon)
    {
        GameObject widget = Build.UI(name, parent);
        Build.Add<CanvasGroup>(widget);
        return Build.Add<MessageFeedWidget>(widget, w =>
        {
            w.firstText = Build.Tmp(widget.transform, "firstText");
            w.secondText = Build.Tmp(widget.transform, "secondText");
            if (weaponIcon) w.wepImage = Build.Image(widget.transform, "wepImage");
            w.defaultColor = Color.white;
        });
    }

    /// <summary>
    /// The match's pages under the page holder, named as InGamePageManager opens them: waiting,
    /// main (its button opens the chat page), game over and killed; the waiting, main and killed
    /// pages are plain pages. Then the chat page.
    /// </summary>
    static void MapMatchPages(InGamePageManager pages)
    {
        Page<GameplayPage>(pages.pageHolder, InGamePageManager.WaitingPage, out Transform waiting);
        Build.Tmp(waiting, "Label", "Waiting...");
        Page<GameplayPage>(pages.pageHolder, InGamePageManager.MainPage, out Transform main);
        Build.Button(main, "Open_Page", () => pages.Open_Page(ChatPage, 0));
        GameOverPage(Page<GameOver_GamePage>(pages.pageHolder, InGamePageManager.GameOverPage, out Transform gameOver), gameOver);
        Page<GameplayPage>(pages.pageHolder, InGamePageManager.KilledPage, out _);
        ChatPageContent(Page<Chat_GamePage>(pages.pageHolder, ChatPage, out Transform chat), chat);
        // Saved closed: the chat page's Initialize does not close it as the base page's does.
        chat.gameObject.SetActive(false);
    }

    const string ChatPage = "Chat Page";

    /// <summary>
    /// The game-over page: the result message, the team boards (own team and enemies, five rows
    /// each) and the free-for-all board (ten rows), and Continue.
    /// </summary>
    static void GameOverPage(GameOver_GamePage page, Transform panel)
    {
        page.message = Build.Tmp(panel, "message");
        page.teamScoreGo = Build.UI("Team Scores", panel).gameObject;
        page.teamScoreHolder = ScoreRows(page.teamScoreGo.transform, "Your Team", 5);
        page.enemyScoreHolder = ScoreRows(page.teamScoreGo.transform, "Enemy Team", 5);
        page.FFAScoreGo = Build.UI("All Scores", panel).gameObject;
        page.allPlayerScoreHolder = ScoreRows(page.FFAScoreGo.transform, "Players", 10);
        Build.Button(panel, "Continue", page.Continue);
    }

    static Transform ScoreRows(Transform parent, string name, int count)
    {
        Transform holder = Build.UI(name, parent).transform;
        for (int i = 0; i < count; i++)
        {
            GameObject row = Build.UI("Row " + (i + 1), holder);
            Build.Add<PlayerScoreInfo>(row, r =>
            {
                r.background = Build.Add<Image>(row);
                r.nameText = Build.Tmp(row.transform, "nameText");
                r.scoreText = Build.Tmp(row.transform, "scoreText");
                r.killsText = Build.Tmp(row.transform, "killsText");
                r.deathsText = Build.Tmp(row.transform, "deathsText");
                r.cashIcon = Build.Image(row.transform, "cashIcon");
                r.cashTypeIcons = new[] { Build.Sprite("Coins") };
            });
        }
        return holder;
    }

    /// <summary>
    /// The chat page: the global and team tabs (each a "ChangeTab" button with its icon, arrow and
    /// label; the icon's parent is the tab, which free-for-all hides), eleven message lines, the
    /// no-messages note, the input field with SendChat, and ClosePage.
    /// </summary>
    static void ChatPageContent(Chat_GamePage page, Transform panel)
    {
        page.sameTeamColor = Color.green;
        page.DefaultColor = Color.white;
        page.userColor = Color.yellow;
        page.tabColor = Color.grey;
        string[] tabNames = { "Global", "Team" };
        for (int i = 0; i < 2; i++)
        {
            int index = i;
            GameObject tab = Build.UI(tabNames[i], panel);
            Build.Button(tab.transform, "ChangeTab", () => page.ChangeTab(index));
            page.tabs[i] = new Chat_GamePage.Tab
            {
                mainIcon = Build.Image(tab.transform, "mainIcon"),
                arrowIcon = Build.Image(tab.transform, "arrowIcon"),
                textMesh = Build.Tmp(tab.transform, "textMesh", tabNames[i]),
            };
        }
        page.chatFeedHolder = Build.UI("Messages", panel).transform;
        for (int i = 0; i < page.maxMessage; i++) FeedWidget(page.chatFeedHolder, "Message " + (i + 1), false);
        page.noMessagesGo = Build.Tmp(panel, "No Messages", "No messages").gameObject;
        page.inputField = Build.Field(panel, "inputField");
        Build.Button(panel, "SendChat", page.SendChat);
        Build.Button(panel, "ClosePage", page.ClosePage);
    }
}
