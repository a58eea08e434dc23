/*
 * A singleton that holds the move tables for vaults, climb-ups and grenade throws, plus a cache of
 * animator state hashes built from the names in those tables. SingletonAwake walks all three
 * tables once and stores Animator.StringToHash of every animation name in animationHash.
 * GetVaultMecMotion and GetClimbMecMotion index their lists by enum value, so the list order must
 * match the enum order. GetThrowAnimation picks the throw with the smallest getRelativeDirection
 * value and returns its cached hash and throwTime. It relies on animationHash already being
 * filled, so it can only be used after SingletonAwake has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animation data the players share: the vault and climb-up moves, the grenade throws, and the
/// hash of every animator state they name. One lives with the game's managers (GameLoad).
/// </summary>
public class AnimationHashHandler : Singleton<AnimationHashHandler>
{
    // State name → Animator.StringToHash(name), for every state named below; filled on Awake.
    public Dictionary<string, int> animationHash = new Dictionary<string, int>();

    // One move per VaultAbility.VaultType, in that order (None has none). A Vault goes over the
    // obstacle and lands past it; a Climb ends standing on its top.
    public List<MecMotion> vaultMotions = new List<MecMotion>
    {
        // LowVault
        new MecMotion
        {
            // The three lower vault table entries (LowVault, LowClimb, MediumVault) keep the
            // weapon out and set useStartRange true. The three higher ones (MediumClimb,
            // HighVault, HighClimb) holster the weapon, set useStartRange false and give only
            // closeStartTime.
            mecType = MecMotion.MecType.Single,
            holsterWeapon = false,
            useStartRange = true,
            farStartTime = new Vector2(0f, 0.35f),
            mediumStartTime = new Vector2(0.1f, 0.7f),
            closeStartTime = 0.2f,
            fallTime = 0.5f,
            hardEndTime = 0.75f,
            endTime = 0.9f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // This name is both the key in animationHash and the string that gets hashed,
                    // so it must match the animator state name exactly. Each match window closes
                    // before the next one opens: the ledge window ends at 0.45, where the land
                    // window starts. The land window ends at 0.75, which equals hardEndTime.
                    AnimName = "Low Vault",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0.05f, 0.2f), timeRange = new Vector2(0.15f, 0.4f), endNormalizeTime = 0.45f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, needGround = true, timeRange = new Vector2(0.45f, 0.7f), endNormalizeTime = 0.75f, disableController = true,
                            usesColliderEvent = true, colliderEvent = new List<MatchRoot.ColliderEvent> { new MatchRoot.ColliderEvent { enable = true, minTime = 0.65f } } }
                    }
                }
            }
        },
        // LowClimb
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = false,
            useStartRange = true,
            farStartTime = new Vector2(0f, 0.35f),
            mediumStartTime = new Vector2(0.1f, 0.7f),
            closeStartTime = 0.2f,
            fallTime = 1f,
            hardEndTime = 0.7f,
            endTime = 0.85f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // The climb variants land on the obstacle's top, not past it. The LandPoint is
                    // pulled back 0.5 along z and has no needGround or collider event. Every climb
                    // in both tables uses fallTime 1, where the vault-style moves use 0.5 to 0.6.
                    AnimName = "Low Climb",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.2f), timeRange = new Vector2(0.1f, 0.4f), endNormalizeTime = 0.45f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, offset = new Vector3(0f, 0f, -0.5f), timeRange = new Vector2(0.45f, 0.65f), endNormalizeTime = 0.7f }
                    }
                }
            }
        },
        // MediumVault
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = false,
            useStartRange = true,
            farStartTime = new Vector2(0f, 0.35f),
            mediumStartTime = new Vector2(0.1f, 0.7f),
            closeStartTime = 0.15f,
            fallTime = 0.55f,
            hardEndTime = 0.8f,
            endTime = 0.92f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // Same layout as Low Vault with every time pushed later by about 0.05. The
                    // collider event's minTime of 0.7 still falls inside the land window of 0.5 to
                    // 0.75.
                    AnimName = "Medium Vault",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0.05f, 0.2f), timeRange = new Vector2(0.2f, 0.45f), endNormalizeTime = 0.5f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, needGround = true, timeRange = new Vector2(0.5f, 0.75f), endNormalizeTime = 0.8f, disableController = true,
                            usesColliderEvent = true, colliderEvent = new List<MatchRoot.ColliderEvent> { new MatchRoot.ColliderEvent { enable = true, minTime = 0.7f } } }
                    }
                }
            }
        },
        // MediumClimb
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = true,
            useStartRange = false,
            closeStartTime = 0.1f,
            fallTime = 1f,
            hardEndTime = 0.75f,
            endTime = 0.9f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // The ledge window ends at 0.5 and the land window then starts at 0.5. Its
                    // endNormalizeTime of 0.75 again matches hardEndTime.
                    AnimName = "Medium Climb",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.2f), timeRange = new Vector2(0.15f, 0.45f), endNormalizeTime = 0.5f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, offset = new Vector3(0f, 0f, -0.5f), timeRange = new Vector2(0.5f, 0.7f), endNormalizeTime = 0.75f }
                    }
                }
            }
        },
        // HighVault
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = true,
            useStartRange = false,
            closeStartTime = 0.1f,
            fallTime = 0.6f,
            hardEndTime = 0.85f,
            endTime = 0.95f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // The last vault shape: ledge 0.2 to 0.5, land 0.55 to 0.8, collider event
                    // from 0.75 and hardEndTime 0.85.
                    AnimName = "High Vault",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.2f), timeRange = new Vector2(0.2f, 0.5f), endNormalizeTime = 0.55f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, needGround = true, timeRange = new Vector2(0.55f, 0.8f), endNormalizeTime = 0.85f, disableController = true,
                            usesColliderEvent = true, colliderEvent = new List<MatchRoot.ColliderEvent> { new MatchRoot.ColliderEvent { enable = true, minTime = 0.75f } } }
                    }
                }
            }
        },
        // HighClimb
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = true,
            useStartRange = false,
            closeStartTime = 0.1f,
            fallTime = 1f,
            hardEndTime = 0.85f,
            endTime = 0.95f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // The climb with the latest windows in this table: the ledge match runs to 0.6
                    // and the land match to 0.85.
                    AnimName = "High Climb",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.2f), timeRange = new Vector2(0.2f, 0.55f), endNormalizeTime = 0.6f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, offset = new Vector3(0f, 0f, -0.5f), timeRange = new Vector2(0.6f, 0.8f), endNormalizeTime = 0.85f }
                    }
                }
            }
        }
    };

    // One move per ClimbAbility.ClimbUpType, in that order, played from a hanging grab on a top
    // ledge: over a thin wall to the ground past it, or up onto the top.
    public List<MecMotion> climbMotions = new List<MecMotion>
    {
        // ClimbOver
        new MecMotion
        {
            // Both climb-up moves use closeStartTime 0 and useStartRange false, so neither sets a
            // far or medium start range.
            mecType = MecMotion.MecType.Single,
            holsterWeapon = true,
            useStartRange = false,
            closeStartTime = 0f,
            fallTime = 0.5f,
            hardEndTime = 0.85f,
            endTime = 0.95f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // Built like the vault entries: the LandPoint needs ground, disables the
                    // controller and turns on a collider event from 0.75, inside its 0.5 to 0.8
                    // window.
                    AnimName = "Climb Over",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.2f), timeRange = new Vector2(0.05f, 0.4f), endNormalizeTime = 0.45f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, needGround = true, timeRange = new Vector2(0.5f, 0.8f), endNormalizeTime = 0.85f, disableController = true,
                            usesColliderEvent = true, colliderEvent = new List<MatchRoot.ColliderEvent> { new MatchRoot.ColliderEvent { enable = true, minTime = 0.75f } } }
                    }
                }
            }
        },
        // ClimbUp
        new MecMotion
        {
            mecType = MecMotion.MecType.Single,
            holsterWeapon = true,
            useStartRange = false,
            closeStartTime = 0f,
            fallTime = 1f,
            hardEndTime = 0.85f,
            endTime = 0.95f,
            matchMotions = new List<MatchMotion>
            {
                new MatchMotion
                {
                    // The ledge offset here is 0.1 on z; every other ledge match in these tables
                    // uses 0.2 or 0.
                    AnimName = "Climb Up",
                    matchRoot = new List<MatchRoot>
                    {
                        new MatchRoot { pointType = MatchRoot.PointType.LedgePoint, offset = new Vector3(0f, 0f, 0.1f), timeRange = new Vector2(0.05f, 0.45f), endNormalizeTime = 0.5f, disableController = true },
                        new MatchRoot { pointType = MatchRoot.PointType.LandPoint, offset = new Vector3(0f, 0f, -0.5f), timeRange = new Vector2(0.5f, 0.8f), endNormalizeTime = 0.85f }
                    }
                }
            }
        }
    };

    // The grenade throws; each covers the directions within its yaw of its own direction (in the
    // thrower's space).
    public List<ThrowAnimation> throwAnimations = new List<ThrowAnimation>
    {
        new ThrowAnimation { animationHashData = new AnimationHashData { animationName = "Throw Forward" }, direction = Vector3.forward },
        new ThrowAnimation { animationHashData = new AnimationHashData { animationName = "Throw Left" }, direction = Vector3.left },
        new ThrowAnimation { animationHashData = new AnimationHashData { animationName = "Throw Right" }, direction = Vector3.right }
    };

    /// <summary>
    /// Fills animationHash from all three tables. The order of the three loops does not matter,
    /// because each name is stored independently.
    /// </summary>
    protected override void SingletonAwake()
    {
        for (int i = 0; i < vaultMotions.Count; i++)
        {
            AddHashes(vaultMotions[i]);
        }

        for (int i = 0; i < climbMotions.Count; i++)
        {
            AddHashes(climbMotions[i]);
        }

        for (int i = 0; i < throwAnimations.Count; i++)
        {
            // Throws are hashed by animationHashData.animationName, the same key GetThrowAnimation
            // later looks up.
            AddHash(throwAnimations[i].animationHashData.animationName);
        }
    }

    /// <summary>
    /// Hashes every MatchMotion of one move. Each move shown here has exactly one.
    /// </summary>
    void AddHashes(MecMotion mecMotion)
    {
        for (int i = 0; i < mecMotion.matchMotions.Count; i++)
        {
            AddHash(mecMotion.matchMotions[i].AnimName);
        }
    }

    void AddHash(string animationName)
    {
        // Indexer assignment, not Add, so a name that appears twice just overwrites its entry with
        // the same hash instead of throwing.
        animationHash[animationName] = Animator.StringToHash(animationName);
    }

    public MecMotion GetVaultMecMotion(VaultAbility.VaultType vaultType)
    {
        // The enum's int value is the list index, so 0 gives LowVault. Any value of 6 or more, or
        // below 0, throws ArgumentOutOfRangeException.
        return vaultMotions[(int)vaultType];
    }

    public MecMotion GetClimbMecMotion(ClimbAbility.ClimbUpType climbUpType)
    {
        // Two entries, so index 0 gives ClimbOver and 1 gives ClimbUp. Any other value throws.
        return climbMotions[(int)climbUpType];
    }

    /// <summary>
    /// The throw whose direction is nearest the given one (in the thrower's space). When it is
    /// outside every throw's yaw, the first throw.
    /// </summary>
    public ThrowAnimation.ThrowData GetThrowAnimation(Vector3 direction)
    {
        // The first throw is the starting candidate, so the list must not be empty. It is also
        // what is returned when no later throw scores lower.
        ThrowAnimation best = throwAnimations[0];
        float bestAngle = best.getRelativeDirection(direction);

        // Starts at 1 because index 0 is already the baseline.
        for (int i = 1; i < throwAnimations.Count; i++)
        {
            float angle = throwAnimations[i].getRelativeDirection(direction);

            // Strict less-than, so on a tie the earlier throw wins. For example, if Forward and
            // Left both score 90, Forward is kept.
            if (angle < bestAngle)
            {
                best = throwAnimations[i];
                bestAngle = angle;
            }
        }

        // Reads the hash from animationHash by name. If a name was never added, for example when
        // this runs before SingletonAwake, the lookup throws KeyNotFoundException.
        return new ThrowAnimation.ThrowData
        {
            animationHash = animationHash[best.animationHashData.animationName],
            throwTime = best.throwTime
        };
    }
}
