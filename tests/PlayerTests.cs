/*
 * Drives the player end to end: each test starts either the one-player test game (StartMatch) or
 * the networked free-for-all (MatchTests.Join), feeds input through Input axes and buttons and the
 * Do command helper, advances EngineLoop by seconds or frames, then reads component fields, HUD
 * labels and Photon custom properties. The helpers at the top wrap the repeated steps: turning the
 * mouse, holding an axis or Fire1, adding a remote player, and reading health or the current gun.
 * Most tests end by asserting that EngineLoop.Errors is empty.
 */
using System.Linq;
using TMPro;
using Unbounded;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using static Flows;

/// <summary>The player in the test match (DesertMap with isTesting: MatchInitializer's test game),
/// and in the networked match where another player is needed.</summary>
public class PlayerTests
{
    /// <summary>
    /// Reads a HUD label whether it is a TextMesh Pro text or a legacy UI Text, trying TMP_Text
    /// first.
    /// </summary>
    static string Hud(string name) => GameHost.Find<TMP_Text>(name)?.text ?? GameHost.Find<Text>(name).text;

    /// <summary>Moves the mouse by (x, y) each frame for the given frames, then lets the camera settle.</summary>
    static void Mouse(float x, float y, int frames = 1)
    {
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        for (int i = 0; i < frames; i++) EngineLoop.Frame();
        // The axes are zeroed before settling so the camera stops turning; the total turn is x or
        // y times the frame count.
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        EngineLoop.Run(0.5f);
    }

    static void Hold(string axisOrButton, float seconds, float value = 1)
    {
        // Fire1 is a button and everything else an axis; value lets an axis be held negative, as
        // the camera test does with -1 to walk backward.
        if (axisOrButton == "Fire1") Input.SetButton("Fire1", true); else Input.SetAxis(axisOrButton, value);
        EngineLoop.Run(seconds);
        if (axisOrButton == "Fire1") Input.SetButton("Fire1", false); else Input.SetAxis(axisOrButton, 0);
    }

    /// <summary>
    /// The test game (isTesting) is a one-player game: every NetworkPlayer takes the local path. A
    /// second player needs the networked match: a guest (with the uzi) chooses free-for-all on the
    /// battle page and Bob's client registers (MatchTests.Join).
    /// </summary>
    static NetworkPlayer StartNetworkedMatch()
    {
        MatchTests.Join(RougeGameManager.GameMode.FreeForAll);
        return MatchNetworkManager.GetInstance().GetNetworkPlayer();
    }

    /// <summary>Another player joins, and his client instantiates his body (MatchTests.Body).</summary>
    static NetworkPlayer SecondPlayer(string name, Vector3 position)
        => MatchTests.Body(PhotonNetwork.AddRemotePlayer(name, new Hashtable { { "Team", (byte)Team.Free }, { "PlayerHP", (byte)150 } }), position);

    /// <summary>
    /// Reads the DamageReceiver's health field, the value the damage and healing tests compare.
    /// </summary>
    static float Health(NetworkPlayer player) => player.GetComponent<DamageReceiver>().health;

    /// <summary>
    /// The gun of whichever weapon is currently equipped, so its result changes after a weapon
    /// switch.
    /// </summary>
    static Gun CurrentGun(NetworkPlayer player) => player.GetComponent<PlayerInventory>().currentWeaponObject.GetGun();

    [Fact]
    public void TheLocalPlayerSpawnsWithTheSelectedCharacterAndWeaponsAndTheCameraFollowsIt()
    {
        NetworkPlayer player = StartMatch();
        PlayerController controller = player.GetComponent<PlayerController>();
        Transform model = controller.myTransform;
        PlayerInventory inventory = player.GetComponent<PlayerInventory>();

        // The selected character's model is an instance of Bravo_1 and stands exactly on one of
        // MatchInitializer's spawn points.
        Assert.Equal("Bravo_1(Clone)", model.name);
        Assert.Contains(Object.FindObjectOfType<MatchInitializer>().spawnPoints, p => p.position == model.position);
        Assert.Equal(PlayerController.AbilityType.Locomotive, controller.currentAbilityType);
        // The loadout order is ACR then Makarych, and the first entry is the one equipped and
        // parented to the model's weapon slot.
        Assert.Equal(new[] { "ACR", "Makarych" }, inventory.playerInventory.Select(i => i.ID));
        Assert.Equal("ACR(Clone)", inventory.currentWeaponObject.name);
        Assert.Equal("Weapon Position", inventory.currentWeaponObject.transform.parent.name);
        // Magazine, reserve and grenade count as shown on the HUD at spawn: 30, 180 and 2.
        Assert.Equal(("30", "180", "2"), (Hud("Current Ammo"), Hud("Max Ammo"), Hud("Grenades")));

        GameCameraRig rig = GameCameraRig.GetInstance();
        // The rig follows the model's default camera position transform itself, not a copy of its
        // position.
        Assert.Same(model.GetComponent<CharacterModel>().defaultCameraPosition, rig.target);
        Vector3 start = rig.transform.position;
        Mouse(3, 0, 30);
        Hold("Vertical", 1f);
        EngineLoop.Run(1f);
        // After turning and walking for a second, the rig must have travelled with the player and
        // then caught up with its target to within 0.05 m.
        Assert.True(Vector3.Distance(rig.transform.position, start) > 5f);
        Assert.True(Vector3.Distance(rig.transform.position, rig.target.position) < 0.05f);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The weapon table's M4 and AK47 have no model here: the preload passes over them.</summary>
    [Fact]
    public void PreloadingTheWeaponsPassesOverOneWithNoModelAndTheGameStarts()
    {
        World.Fresh();
        GameHost.Start();
        Do("load DesertMap");
        // The flag is set after the map load is requested but before the engine runs, so the
        // preload happens during this load.
        PreloaderManager.GetInstance().preloadWeapons = true;
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>() != null, 5f);
        // This checks that the player actually appeared within the 5 s limit given to RunUntil.
        Assert.NotNull(Object.FindObjectOfType<NetworkPlayer>());
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>The gun's pooled sound: a shot's sound is silenced at the next shot when the gun
    /// fades none, and a handle that is played while inactive plays once enabled.</summary>
    [Fact]
    public void AShotsSoundStopsAtTheNextShotWithNoFadeAndAPooledHandlePlaysOnceEnabled()
    {
        NetworkPlayer player = StartMatch();
        // A fade time of zero is the case under test: the previous shot's sound should drop to
        // silence at once.
        CurrentGun(player).soundFadeOutTime = 0;
        Do("button Fire2");
        Hold("Fire1", 0.1f);
        // The handle found after the first shot is the one whose volume is checked after the
        // second shot.
        AudioSource first = Object.FindObjectOfType<GunSoundHandle>().GetComponent<AudioSource>();
        Hold("Fire1", 0.1f);
        Assert.Equal(0f, first.volume);

        GameObject pooled = Object.Instantiate(AudioManager.GetInstance().gunAudioSourcePrefab);
        EngineLoop.Frame(); // an update before its first play
        // The handle is disabled before Play and enabled afterwards; it must still be playing, so
        // a play request made while inactive is not lost.
        pooled.SetActive(false);
        pooled.GetComponent<GunSoundHandle>().Play(first.clip, new GunAudioSource());
        pooled.SetActive(true);
        Assert.True(pooled.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheSelectedPartsAddTheirStatsToTheGunInTheMatch()
    {
        World.Fresh();
        GameHost.Start();
        Weapon acr = WeaponManager.GetInstance().GetWeapon("ACR");
        // Parts are chosen on the weapon before the map loads, so the gun built for the match
        // already carries their stats.
        acr.GetWeaponPart(WeaponPartType.Sight).SelectPart("Kobra");
        acr.GetWeaponPart(WeaponPartType.Muzzle).SelectPart("Compensator");
        Do("load DesertMap");
        // The null checks let the wait run while the player or its locomotive ability does not
        // exist yet; standing still marks the spawn as finished.
        EngineLoop.RunUntil(() => Object.FindObjectOfType<NetworkPlayer>()?.locomotiveAbility?.movementState == LocomotiveAbility.MovementState.Stationary, 3f);
        GunData gun = CurrentGun(Object.FindObjectOfType<NetworkPlayer>()).gunData;
        Assert.Equal(0.95f, gun.accuracy, 3); // the ACR's 0.9 and the Kobra's 0.05
        Assert.Equal(0.2f, gun.kickAmount, 3); // 0.3 less the compensator's 0.1
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>A sight its client sends again takes the place of the one before, stat and all.</summary>
    [Fact]
    public void AnotherPlayersCopyFitsTheSightItsClientSendsInPlaceOfTheOneBefore()
    {
        StartNetworkedMatch();
        NetworkPlayer other = SecondPlayer("Other", new Vector3(5, 0, 25));
        // Choosing weapon index 0 gives the other player the uzi, whose accuracy is the 0.7 in the
        // sum below.
        other.photonView.RPC("SetInitilizationData", PhotonNetwork.player, (byte)NetworkPlayer.InitializationType.SelectedWeapon, (byte)0);
        foreach (byte sight in new byte[] { 1, 2 }) // Kobra, then Red Dot Sight
            other.photonView.RPC("SetInitilizationData", PhotonNetwork.player, (byte)NetworkPlayer.InitializationType.P_selectedSight, sight);
        // Had the Kobra's 0.05 been kept as well, the total would be 0.85.
        Assert.Equal(0.8f, CurrentGun(other).gunData.accuracy, 3); // the uzi's 0.7 and the red dot's 0.1
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ThePlayerMovesWhereTheCameraLooksAtRunSpeedSlowerWhenAimingAndJumps()
    {
        NetworkPlayer player = StartMatch();
        Transform model = player.GetComponent<PlayerController>().myTransform;
        // Thirty frames at 3 turn the view to face east, so forward motion shows up on x.
        Mouse(3, 0, 30);
        Vector3 start = model.position;
        Hold("Vertical", 1f);
        // One second of forward input covers 6 to 6.6 m along x with almost no drift on z.
        Assert.InRange(model.position.x - start.x, 6f, 6.6f);
        Assert.InRange(Mathf.Abs(model.position.z - start.z), 0f, 0.1f);
        // Facing east, the whole speed is forward in the body's own space.
        Assert.InRange(player.GetComponent<PlayerController>().getGroundZVelocity(), 6f, 6.6f);

        // Aiming slows the walk: the same second covers about 2.7 to 3.1 m, roughly half the run
        // distance.
        Do("button Fire2");
        start = model.position;
        Hold("Vertical", 1f);
        Assert.InRange(model.position.x - start.x, 2.7f, 3.1f);
        // Aim is toggled off and given half a second so the jump starts from the normal state.
        Do("button Fire2");
        EngineLoop.Run(0.5f);

        LocomotiveAbility locomotive = player.locomotiveAbility;
        Do("button Jump");
        float top = 0;
        // The peak height is sampled every frame because only the maximum over the 30 frames shows
        // that the jump left the ground.
        for (int i = 0; i < 30; i++)
        {
            EngineLoop.Frame();
            top = Mathf.Max(top, model.position.y);
        }
        Assert.True(top > 0.4f);
        Assert.Equal(0f, model.position.y, 2);
        // Back at ground height the state is Land, and a second later it settles to Stationary.
        Assert.Equal(LocomotiveAbility.MovementState.Land, locomotive.movementState);
        EngineLoop.Run(1f);
        Assert.Equal(LocomotiveAbility.MovementState.Stationary, locomotive.movementState);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AimPressedDuringAnAimedDodgeEndsItInMoveEndNotBackInAiming()
    {
        LocomotiveAbility locomotive = StartMatch().locomotiveAbility;
        // Aim is on and settled before the dodge, so the dodge starts from an aimed state.
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        Input.SetAxis("Horizontal", 1);
        EngineLoop.Frame();
        Do("button Dodge");
        EngineLoop.Run(0.2f);
        // Fire2 toggles aim, so this press mid-dodge turns aiming off; the dodge must then end in
        // MoveEnd instead of going back to aiming.
        Do("button Fire2");
        EngineLoop.RunUntil(() => locomotive.movementState != LocomotiveAbility.MovementState.Dodge, 1f);
        // The strafe input is released only after the dodge has ended, so it is held for the whole
        // dodge.
        Input.SetAxis("Horizontal", 0);
        Assert.Equal((LocomotiveAbility.MovementState.MoveEnd, false), (locomotive.movementState, locomotive.isAiming));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EachShotSpendsARoundAndHitsWhatTheCrosshairIsOnAndAnEmptyMagazineReloads()
    {
        NetworkPlayer player = StartMatch();
        Do("button Fire2");
        Hold("Fire1", 0.1f);
        // One short press of Fire1 while aiming fires a single round: 30 becomes 29.
        Assert.Equal("29", Hud("Current Ammo"));
        Assert.True(CrosshairController.Instance.crosshairHolder.activeInHierarchy);
        EngineLoop.Run(0.5f);
        GameObject impact = Object.FindObjectsOfType<DespawnMe>().Single(d => d.name == "Concrete Impact(Clone)").gameObject;
        // The impact effect is parented to the hit object, so its parent shows the shot struck the
        // cover the crosshair was on.
        Assert.StartsWith("Spawn Cover", impact.transform.parent.name);

        // Alpha2 switches to the Makarych, whose 8-round magazine and 64 in reserve appear in the
        // checks below.
        Do("button Alpha2");
        EngineLoop.Run(0.5f);
        Hold("Fire1", 1.7f);
        // Holding fire for 1.7 s empties the magazine, and the reload begins by itself with no
        // input.
        Assert.Equal(("0", "64"), (Hud("Current Ammo"), Hud("Max Ammo")));
        Assert.True(CurrentGun(player).isReloading());
        Assert.True(GameHost.Find<Image>("Reload") != null);
        EngineLoop.Run(1.6f);
        // After the reload, 8 rounds move from the reserve: 64 becomes 56.
        Assert.Equal(("8", "56"), (Hud("Current Ammo"), Hud("Max Ammo")));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AReloadRefillsFromTheReserveAfterItsTimeAndKeysOrASwipeSwitchWeapons()
    {
        NetworkPlayer player = StartMatch();
        Do("button Fire2");
        for (int i = 0; i < 3; i++)
        {
            // Separate short presses with pauses between them, so each press counts as one shot:
            // 30 becomes 27.
            Hold("Fire1", 0.1f);
            EngineLoop.Run(0.2f);
        }
        Assert.Equal("27", Hud("Current Ammo"));
        Do("click Tap");
        // At 2.3 s the reload has not yet moved any rounds; by 2.5 s the 3 spent rounds have come
        // from the reserve, 180 becoming 177.
        EngineLoop.Run(2.3f);
        Assert.Equal(("27", "180"), (Hud("Current Ammo"), Hud("Max Ammo")));
        EngineLoop.Run(0.2f);
        Assert.Equal(("30", "177"), (Hud("Current Ammo"), Hud("Max Ammo")));

        PlayerInventory inventory = player.GetComponent<PlayerInventory>();
        Do("button Alpha2");
        // Each weapon keeps its own magazine: the pistol still shows 8 and 64, and switching back
        // to the ACR shows its refilled 30.
        Assert.Equal(("Makarych(Clone)", "8", "64"), (inventory.currentWeaponObject.name, Hud("Current Ammo"), Hud("Max Ammo")));
        EngineLoop.Run(0.5f);
        Do("button Alpha1");
        Assert.Equal(("ACR(Clone)", "30"), (inventory.currentWeaponObject.name, Hud("Current Ammo")));
        EngineLoop.Run(0.5f);

        // A horizontal drag of 120 on the Selector also switches weapon, here from the ACR to the
        // Makarych.
        Do("drag Selector 120 0");
        Assert.Equal("Makarych(Clone)", inventory.currentWeaponObject.name);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheCameraOrbitsWithTheMouseWithinItsPitchLimitsAndPullsInAtAWall()
    {
        NetworkPlayer player = StartMatch();
        GameCameraRig rig = GameCameraRig.GetInstance();
        Transform pivot = rig.getPivotTransform();
        Mouse(0, 20, 30);
        // A large upward move stops at -30 degrees of pitch and a large downward one at 70, so
        // pitch is clamped to that range.
        Assert.Equal(-30f, Mathf.DeltaAngle(0, pivot.localEulerAngles.x), 1);
        Mouse(0, -20, 30);
        Assert.Equal(70f, Mathf.DeltaAngle(0, pivot.localEulerAngles.x), 1);
        // Brings the pitch back inside its limits before the yaw check.
        Mouse(0, 6, 10);

        Mouse(6, 0, 30);
        EngineLoop.Run(0.5f);
        // Thirty frames at 6 turn the pivot to face 180 degrees, where the camera's normal
        // distance from the pivot is 2.4 to 2.7 m.
        Assert.Equal(180f, pivot.localEulerAngles.y, 1);
        Transform camera = Camera.main.transform;
        Assert.InRange(Vector3.Distance(camera.position, pivot.position), 2.4f, 2.7f);
        // The value of -1 walks the player backward into the wall behind, and the camera must pull
        // in to under 0.5 m from the pivot.
        Hold("Vertical", 1.5f, -1);
        EngineLoop.Run(0.5f);
        Assert.True(Vector3.Distance(camera.position, pivot.position) < 0.5f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AShotThatHitsAnotherPlayersHitboxDealsTheWeaponsDamageAndMoreToTheHead()
    {
        NetworkPlayer player = StartNetworkedMatch();
        Transform model = player.GetComponent<PlayerController>().myTransform;
        NetworkPlayer other = SecondPlayer("Other", model.position + new Vector3(8, 0, 0));
        Do("button Fire2");
        // The total turn (85.4, 10) is spread over 25 frames to put the crosshair on the head of
        // the player 8 m east.
        Mouse(85.4f / 25, 10 / 25f, 25);
        Hold("Fire1", 0.1f);
        Assert.True(CrosshairController.Instance.hitMarker.activeSelf);
        EngineLoop.Run(0.3f);
        // The head shot takes 75 of the other player's 150.
        Assert.Equal(75f, Health(other));
        // Lowering the aim by 2.8 moves the crosshair from the head to the body.
        Mouse(0, -2.8f / 25, 25);
        Hold("Fire1", 0.1f);
        EngineLoop.Run(0.3f);
        // The guest's uzi: the head shot took 75, this one 12.
        Assert.Equal(63f, Health(other));
        // The other player is third in the player list, and his PlayerHP property holds the same
        // 63 as a byte.
        Assert.Equal((byte)63, PhotonNetwork.playerList[2].CustomProperties["PlayerHP"]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AGrenadeFliesExplodesAfterItsTimeAndDamagesPlayersInItsRadiusByDistanceNotThroughAWall()
    {
        NetworkPlayer player = StartNetworkedMatch();
        Transform model = player.GetComponent<PlayerController>().myTransform;
        // A second passes first, since a throw is refused until a second has gone by since the
        // last try.
        EngineLoop.Run(1f);
        Do("button G");
        EngineLoop.Run(0.4f);
        Assert.Equal("1", Hud("Grenades"));
        Transform grenade = Object.FindObjectOfType<Grenade>().transform;
        Vector3 thrown = grenade.position;
        EngineLoop.Run(0.4f);
        // The grenade has moved more than 2 m in 0.4 s, so it was thrown rather than dropped.
        Assert.True(Vector3.Distance(grenade.position, thrown) > 2f);
        Vector3 landed = grenade.position;
        EngineLoop.Run(0.7f);
        // After 1.5 s in total it has exploded; Unity's == null is true for a destroyed object.
        Assert.True(grenade == null);
        Assert.Equal(1, GameCameraRig.GetInstance().shaker.ShakeCount);
        // The explosion effect appears exactly where the grenade lay, and the camera shook once.
        Assert.Equal(landed, Object.FindObjectsOfType<DespawnMe>().Single(d => d.name == "Explosion(Clone)").transform.position);

        Vector3 ground = new Vector3(landed.x, 0, landed.z);
        NetworkPlayer near = SecondPlayer("Near", ground + new Vector3(2, 0, 0));
        NetworkPlayer far = SecondPlayer("Far", ground + new Vector3(-3, 0, 0));
        // Near is 2 m from the blast, inside the 2.5 m radius; Far is 3 m away, outside it; Behind
        // is placed on the far side of a wall.
        NetworkPlayer behindWall = SecondPlayer("Behind", new Vector3(landed.x, 0, model.position.z + 6));
        Do("button G");
        EngineLoop.Run(1.5f);
        Assert.Equal("0", Hud("Grenades"));
        // About 140 at 2 m from the grenade, whose radius is 2.5 m.
        Assert.InRange(Health(near), 10f, 12f);
        // Far is out of range and the wall shields Behind; the thrower also keeps full health.
        Assert.Equal((150f, 150f, 150f), (Health(far), Health(behindWall), Health(player)));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TakenDamageLowersTheHealthWhichRegeneratesAfterItsDelay()
    {
        NetworkPlayer player = StartNetworkedMatch();
        NetworkPlayer other = SecondPlayer("Other", new Vector3(0, 0, -8));
        // The other player's client sends what its hit on this player's chest sends.
        PhotonView view = player.GetComponent<PhotonView>();
        int shooter = other.photonView.ownerId;
        view.RPC("playerHit_Master", PhotonTargets.MasterClient, shooter, (byte)20, (byte)HumanBodyBones.Chest, (byte)DamageReceiver.DamageType.Bullet);
        view.RPC("playerHit_Onwer", player.photonView.owner, (byte)shooter, (byte)20, new Vector3(0, 1.4f, -8));
        // 150 less the hit's 20 gives 130, and the HUD and a single damage indicator pointing at
        // the shooter agree.
        Assert.Equal(130f, Health(player));
        Assert.Equal(130f, bl_HudDamageManager.GetInstance().Health);
        Assert.Equal(other.myTransform.gameObject, bl_IndicatorManager.GetInstance().Indicators.Single().sender);
        // Health stays at 130 for 3.9 s, so regeneration waits out a delay before it starts.
        EngineLoop.Run(3.9f);
        Assert.Equal(130f, Health(player));
        EngineLoop.Run(1f);
        // One second after regeneration starts health is 145, and a second later it is capped at
        // 150, which is also written to PlayerHP.
        Assert.Equal(145f, Health(player));
        EngineLoop.Run(1f);
        Assert.Equal(150f, Health(player));
        Assert.Equal((byte)150, PhotonNetwork.player.CustomProperties["PlayerHP"]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void InATeamMatchAHealScalesOrClearsTheAssistRecordsOfTheHealedPlayerAlone()
    {
        PhotonPlayer bob = MatchTests.Join(RougeGameManager.GameMode.TeamDeathMatch);
        NetworkPlayer player = MatchNetworkManager.GetInstance().GetNetworkPlayer();
        DamageReceiver bobs = MatchTests.Body(bob, new Vector3(5, 0, 25)).GetComponent<DamageReceiver>();
        // The local player deals 30 to Bob, which Bob's body records as one shooter entry with 30
        // damage applied.
        bobs.Damage(Vector3.zero, 30, HumanBodyBones.Chest);
        // Bob hits back; the local player heals back to 150, which leaves Bob's records as they are.
        player.photonView.RPC("playerHit_Master", PhotonTargets.MasterClient, bob.ID, (byte)20, (byte)HumanBodyBones.Chest, (byte)DamageReceiver.DamageType.Bullet);
        EngineLoop.Run(3f);
        Assert.Equal(150f, Health(player));
        // The local player's own healing leaves Bob's record at 30.
        Assert.Equal(30, bobs.shooterDetails.Single().damageApplied);
        // Bob's client heals him from 120 to 135, then to 150.
        bob.SetCustomProperties(new Hashtable { { "PlayerHP", (byte)135 } });
        // The numbers match scaling by the healed share: 30 × 135 / 150 = 27.
        Assert.Equal(27, bobs.shooterDetails.Single().damageApplied);
        bob.SetCustomProperties(new Hashtable { { "PlayerHP", (byte)150 } });
        // At full health the record list is empty.
        Assert.Empty(bobs.shooterDetails);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AtNoHealthTheKillIsRegisteredTheDeadAbilityRunsAndThePlayerRespawnsAfterTheDeathWait()
    {
        PhotonPlayer bob = MatchTests.Join(RougeGameManager.GameMode.FreeForAll);
        NetworkPlayer player = MatchNetworkManager.GetInstance().GetNetworkPlayer();
        NetworkPlayer other = MatchTests.Body(bob, new Vector3(5, 0, 25));
        PlayerController controller = player.GetComponent<PlayerController>();
        MatchTests.KilledBy(bob);
        // The kill is registered on both sides as byte properties: one death for the local player
        // and one kill for Bob.
        Assert.Equal(((byte)1, (byte)1), ((byte)PhotonNetwork.player.CustomProperties["Deaths"], (byte)bob.CustomProperties["Kills"]));
        Assert.Equal((true, PlayerController.AbilityType.Dead), (player.isDead, controller.currentAbilityType));
        EngineLoop.Run(1.6f);
        // While dead, after 1.6 s, the camera follows the killer's camera target.
        Assert.Same(other.GetComponent<PlayerController>().GetCameraTarget(), GameCameraRig.GetInstance().target);
        EngineLoop.Run(3f);
        // Still dead 4.6 s after the kill; by 5.6 s the player is back with full health and the
        // locomotive ability, standing on a SpawnManager spawn point.
        Assert.True(player.isDead);
        EngineLoop.Run(1f);
        Assert.Equal((false, PlayerController.AbilityType.Locomotive, 150f), (player.isDead, controller.currentAbilityType, Health(player)));
        Assert.Contains(Object.FindObjectOfType<SpawnManager>().spawnPoints, p => p.position == controller.myTransform.position);
        EngineLoop.Run(0.6f);
        // A short while after the respawn the camera is back on the player's own target.
        Assert.Same(controller.GetCameraTarget(), GameCameraRig.GetInstance().target);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void GrenadesNeedOneLeftAndASecondSinceTheLastTry()
    {
        StartMatch();
        EngineLoop.Run(1f);
        // Two presses in one step throw only one grenade, because the second comes within a second
        // of the first.
        Do("button G", "button G");
        EngineLoop.Run(0.6f);
        Assert.Equal("1", Hud("Grenades"));
        Assert.Single(Object.FindObjectsOfType<Grenade>());
        EngineLoop.Run(0.5f);
        // 1.1 s after the first throw a press is accepted, using the last grenade, and the counter
        // turns red.
        Do("button G");
        EngineLoop.Run(0.6f);
        Assert.Equal("0", Hud("Grenades"));
        Assert.Equal(Color.red, GameHost.Find<Text>("Grenades").color);
        EngineLoop.Run(1.5f);
        // With none left a press throws nothing, even after the wait.
        Do("button G");
        EngineLoop.Run(0.6f);
        Assert.Empty(Object.FindObjectsOfType<Grenade>());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheCrosshairWidensPerShotUpToItsMaximumAndShrinksBackAfterTheHold()
    {
        StartMatch();
        CrosshairController crosshair = CrosshairController.Instance;
        // The spread is limited to between 3 and 10, so two kicks of 5 from 3 stop at 10.
        crosshair.SetSpread(3, 10);
        crosshair.Spread(5, 0.5f);
        crosshair.Spread(5, 0.5f);
        EngineLoop.Run(0.4f);
        Assert.Equal(10f, crosshair.currentSpread);
        // The left line sits at minus the current spread on x.
        Assert.Equal(new Vector2(-10, 0), crosshair.leftLine.anchoredPosition);
        EngineLoop.Run(0.2f);
        // The spread holds for the 0.5 s hold, shrinks in between at 0.6 s, and is back at the
        // minimum of 3 by 0.9 s.
        Assert.InRange(crosshair.currentSpread, 3.1f, 9.9f);
        EngineLoop.Run(0.3f);
        Assert.Equal(3f, crosshair.currentSpread);
        crosshair.Spread(5, 0.5f);
        // Showing the crosshair resets it to the minimum spread, undoing the kick just applied.
        crosshair.ShowCrosshair(true);
        Assert.Equal(3f, crosshair.currentSpread);
    }

    [Fact]
    public void ThePoolReusesADespawnedCopyAndSkipsADestroyedOne()
    {
        World.Fresh();
        GameObject prefab = new GameObject("Effect");
        GameObject copy = PoolManager.Spawn(prefab, Vector3.one, Quaternion.identity);
        // Despawning only deactivates the copy, and the next spawn of the same prefab reuses it at
        // the new position.
        PoolManager.Despawn(copy);
        Assert.False(copy.activeSelf);
        Assert.Same(copy, PoolManager.Spawn(prefab, Vector3.up, Quaternion.identity));
        Assert.Equal((true, Vector3.up), (copy.activeSelf, copy.transform.position));
        PoolManager.Despawn(copy);
        Object.Destroy(copy);
        // Destroy takes effect at the end of the frame, so a frame passes before the pool is asked
        // again and must hand out a new object.
        EngineLoop.Frame();
        GameObject fresh = PoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity);
        Assert.True(fresh != null && fresh != copy);
        // Despawning the prefab itself also deactivates it.
        PoolManager.Despawn(prefab);
        Assert.False(prefab.activeSelf);
    }

    [Fact]
    public void AThrowPlaysTheAnimationNearestItsDirectionOrTheFirstBeyondEveryYaw()
    {
        World.Fresh();
        GameHost.Start();
        AnimationHashHandler handler = AnimationHashHandler.GetInstance();
        // A direction mostly to the left gets Throw Left, and one mostly forward gets Throw
        // Forward.
        Assert.Equal(Animator.StringToHash("Throw Left"), handler.GetThrowAnimation(new Vector3(-2, 0.5f, 0.5f)).animationHash);
        Assert.Equal(Animator.StringToHash("Throw Forward"), handler.GetThrowAnimation(new Vector3(0.5f, 1, 2)).animationHash);
        // Straight back lies beyond every yaw, so it gets the first animation, Throw Forward.
        Assert.Equal(Animator.StringToHash("Throw Forward"), handler.GetThrowAnimation(Vector3.back).animationHash);
        Assert.Equal(0.4f, handler.GetThrowAnimation(Vector3.right).throwTime);
    }
}
