/*
 * Defines the layer numbers and masks the prefab builders share and registers the factory for the
 * Player path. PlayerObject builds the holders and the ledge navigator first. It then adds one
 * child per ability under Abilities, then PlayerController wired to those holders, and after it
 * the inventory, damage receiver and NetworkPlayer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player Photon instantiates ("Player"): NetworkPlayer with its PhotonView, PlayerController
/// with its abilities as children (in AbilityType order), the inventory and grenades, the damage
/// receiver, a skin holder for the character model, and the ledge navigator the climb uses.
/// </summary>
public static partial class Prefabs
{
    // The layers of the build. 10, 11 and 20 are layers the game's code sets itself (12 too, on the
    // local player's own hitboxes outside the test game).
    public const int GroundLayer = 8;
    public const int WallLayer = 9;
    public const int LocalPlayerLayer = 10;
    public const int HitboxLayer = 11;
    public const int LedgeLayer = 13;
    public const int PropLayer = 14;            // props that stand in the way of taking cover
    public const int RemotePlayerLayer = 20;

    /// <summary>
    /// As bit values: GroundMask is 256, WorldMask 256 + 512 = 768, BulletMask 1 + 768 + 2048 =
    /// 2817 with the default layer 0 included, and PlayerTriggerMask 1024 + 1048576 = 1049600.
    /// </summary>
    public const int GroundMask = 1 << GroundLayer;
    public const int WorldMask = GroundMask | (1 << WallLayer);
    public const int BulletMask = 1 | WorldMask | (1 << HitboxLayer);
    public const int PlayerTriggerMask = (1 << LocalPlayerLayer) | (1 << RemotePlayerLayer);

    public const string PlayerPath = "Player";

    static void RegisterPlayer()
    {
        Resources.RegisterPrefab(PlayerPath, PlayerObject);
    }

    static GameObject PlayerObject()
    {
        GameObject player = Build.Obj("Player");
        Build.Add<PhotonView>(player);
        Transform skinHolder = Build.Obj("Skin Holder", player.transform).transform;
        Transform abilities = Build.Obj("Abilities", player.transform).transform;
        LedgeNavigator navigator = LedgeNavigatorObject(player.transform);

        // The dodge table's keys are the four unit stick directions; a diagonal or any other
        // direction has no entry.
        Build.Add<LocomotiveAbility>(Build.Obj("Locomotive", abilities), l => l.dodgePair = new Dictionary<Vector2, string>
        {
            { new Vector2(0, 1), "Dodge Forward" },
            { new Vector2(0, -1), "Dodge Back" },
            { new Vector2(-1, 0), "Dodge Left" },
            { new Vector2(1, 0), "Dodge Right" },
        });
        Build.Add<VaultAbility>(Build.Obj("Vault", abilities), v =>
        {
            v.hardSet = VaultAbility.VaultType.None;
            // Vault looks at world and ledge layers, cover only at walls and is blocked by the
            // prop layer, and climbing takes walls and ledges.
            v.VaultableLayer = WorldMask | (1 << LedgeLayer);
            v.objectRange = new Vector2(0.3f, 2.2f);
            v.ledgeGO = Build.Obj("Vault Ledge", player.transform).transform;
            v.landGO = Build.Obj("Vault Land", player.transform).transform;
        });
        Build.Add<CoverAbility>(Build.Obj("Cover", abilities), c =>
        {
            c.coverLayer = 1 << WallLayer;
            c.blockLayer = 1 << PropLayer;
            c.coverDistOffset = 0.4f;
        });
        Build.Add<ClimbAbility>(Build.Obj("Climb", abilities), c =>
        {
            c.ClimbableLayerMask = (1 << WallLayer) | (1 << LedgeLayer);
            // Other players are detected through their hitboxes, which sit on the hitbox layer.
            c.otherPlayerMask = 1 << HitboxLayer;
            c.ledgeNavigator = navigator;
        });
        Build.Add<DeadAbility>(Build.Obj("Dead", abilities));

        Build.Add<PlayerController>(player, c =>
        {
            c.skinHolder = skinHolder;
            c.abilityHolder = abilities;
            c.groundLayer = WorldMask;
            // Jump is listed for both Climb and Vault, so one button feeds two abilities; Roll
            // feeds Cover.
            c.inputEvents = Build.List(
                new PlayerController.InputEvent { buttonName = "Roll", abilityType = PlayerController.AbilityType.Cover },
                new PlayerController.InputEvent { buttonName = "Jump", abilityType = PlayerController.AbilityType.Climb },
                new PlayerController.InputEvent { buttonName = "Jump", abilityType = PlayerController.AbilityType.Vault });
        });
        Build.Add<PlayerInventory>(player, i =>
        {
            // Two default WeaponItem entries replace the empty list that Defaults left.
            i.playerInventory = Build.List(new WeaponItem(), new WeaponItem());
            // The grenade prefab name matches the Grenade path that the weapons file registers.
            i.grenadeInventory = new GrenadeInventory { grenadePrefab = "Grenade", amount = 2, minimumThrowRate = 1 };
        });
        Build.Add<DamageReceiver>(player, d => d.health = 150);
        Build.Add<NetworkPlayer>(player);
        return player;
    }

    static LedgeNavigator LedgeNavigatorObject(Transform player)
    {
        GameObject go = Build.Obj("Ledge Navigator", player);
        return Build.Add<LedgeNavigator>(go, n =>
        {
            // The body navigator offset matches the character model's climb adapter hang offset;
            // the foot IK points sit 1.6 below the hand IK points.
            n.bodyNavigator = Build.Obj("Body Navigator", go.transform, new Vector3(0, -1.75f, -0.2f)).transform;
            n.lefttHandIk = Build.Obj("Left Hand IK", go.transform, new Vector3(-0.2f, 0, 0)).transform;
            n.rightHandIK = Build.Obj("Right Hand IK", go.transform, new Vector3(0.2f, 0, 0)).transform;
            n.lefttFootIk = Build.Obj("Left Foot IK", go.transform, new Vector3(-0.15f, -1.6f, 0)).transform;
            n.rightFootIK = Build.Obj("Right Foot IK", go.transform, new Vector3(0.15f, -1.6f, 0)).transform;
        });
    }
}
