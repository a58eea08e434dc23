/*
 * Registers one model factory per character id and builds each model when called. The animator
 * gets a RootMotionBlender for each listed locomotion state, then the CharacterController and the
 * components that drive it are added. Bone names each bone object after its HumanBodyBones value,
 * so the CharacterModel setter can reach hands and legs by Transform.Find paths. That setter runs
 * after the skeleton because of those lookups, and it also creates the holsters, camera point,
 * player trigger and name tag.
 */
using UnityEngine;

/// <summary>
/// The character models (Resources "Characters/ID"): a body with bones named after
/// HumanBodyBones, a hitbox with a kinematic Rigidbody on the main bones, holsters, the hand and
/// camera points, the player trigger, the name tag, and the CharacterController and animator the
/// player's code drives.
/// </summary>
public static partial class Prefabs
{
    /// <summary>The ids of CharacterManager's sets; each model is named after its id.</summary>
    public static readonly string[] CharacterIds = { "Bravo_1", "Bravo_2", "Delta_1", "Delta_2", "Ghost_1" };

    static void RegisterCharacters()
    {
        foreach (string id in CharacterIds)
        {
            string name = id;
            Resources.RegisterPrefab("Characters/" + name, () => CharacterModelObject(name));
        }
    }

    static GameObject CharacterModelObject(string name)
    {
        GameObject model = Build.Obj(name);
        Animator animator = Build.Add<Animator>(model);
        // The controller's locomotion states turn root motion off as they start (the cover, climb
        // and vault moves turn it on for themselves).
        foreach (string state in new[] { "Stationary", "Move Start", "Moving", "Move End", "Aim Locomotion", "StandJump", "RunJump", "Fall", "Long Fall", "Stand Land", "Run Land" })
            animator.AddStateBehaviour(state, Build.Asset<RootMotionBlender>(state));
        // A height of 1.8 centred at 0.9 puts the capsule's bottom at the model origin and its top
        // at 1.8.
        Build.Add<CharacterController>(model, c => { c.height = 1.8f; c.radius = 0.22f; c.center = new Vector3(0, 0.9f, 0); });
        Build.Add<PlayerAnimator>(model);
        Build.Add<CharacterAudio>(model, a => a.groundLayers = GroundMask);
        Build.Add<MeshRenderer>(Build.Obj("Body", model.transform));

        // Offsets are local, so heights add up the chain: hips 1.0, spine 1.2, chest 1.4, neck
        // 1.6, head 1.72; neck, hands and feet get no shape and so no hitbox.
        Transform hips = Bone(model.transform, HumanBodyBones.Hips, new Vector3(0, 1f, 0), HitShape.Box(0.34f, 0.2f, 0.22f));
        Transform spine = Bone(hips, HumanBodyBones.Spine, new Vector3(0, 0.2f, 0), HitShape.Box(0.34f, 0.2f, 0.22f));
        Transform chest = Bone(spine, HumanBodyBones.Chest, new Vector3(0, 0.2f, 0), HitShape.Box(0.4f, 0.25f, 0.24f));
        Transform neck = Bone(chest, HumanBodyBones.Neck, new Vector3(0, 0.2f, 0), null);
        Bone(neck, HumanBodyBones.Head, new Vector3(0, 0.12f, 0), HitShape.Sphere(0.12f));
        foreach (bool left in new[] { true, false })
        {
            float side = left ? -1 : 1;
            // Left bones take side -1, putting the left shoulder at x -0.22 and the left hip at x
            // -0.1; heights run upper arm 1.52, lower arm 1.24, hand 0.98, and upper leg 0.95,
            // lower leg 0.5, foot 0.05.
            Transform upperArm = Bone(chest, left ? HumanBodyBones.LeftUpperArm : HumanBodyBones.RightUpperArm, new Vector3(0.22f * side, 0.12f, 0), HitShape.Capsule(0.06f, 0.3f));
            Transform lowerArm = Bone(upperArm, left ? HumanBodyBones.LeftLowerArm : HumanBodyBones.RightLowerArm, new Vector3(0, -0.28f, 0), HitShape.Capsule(0.05f, 0.28f));
            Bone(lowerArm, left ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand, new Vector3(0, -0.26f, 0), null);
            Transform upperLeg = Bone(hips, left ? HumanBodyBones.LeftUpperLeg : HumanBodyBones.RightUpperLeg, new Vector3(0.1f * side, -0.05f, 0), HitShape.Capsule(0.08f, 0.45f));
            Transform lowerLeg = Bone(upperLeg, left ? HumanBodyBones.LeftLowerLeg : HumanBodyBones.RightLowerLeg, new Vector3(0, -0.45f, 0), HitShape.Capsule(0.06f, 0.45f));
            Bone(lowerLeg, left ? HumanBodyBones.LeftFoot : HumanBodyBones.RightFoot, new Vector3(0, -0.45f, 0), null);
        }

        Build.Add<CharacterModel>(model, m =>
        {
            m.Spine = spine;
            // The right hand field gets a new Weapon Position child of the RightHand bone, while
            // the left hand field gets the bone itself; both paths resolve only because Bone names
            // each object after its enum value.
            m.rightHand = Build.Obj("Weapon Position", model.transform.Find("Hips/Spine/Chest/RightUpperArm/RightLowerArm/RightHand")).transform;
            m.leftHand = model.transform.Find("Hips/Spine/Chest/LeftUpperArm/LeftLowerArm/LeftHand");
            m.rightHandName = "RightHand";
            m.leftHandName = "LeftHand";
            m.backHolster = Build.Obj("Back Holster", spine, new Vector3(0, 0.1f, -0.15f)).transform;
            m.legHolster = Build.Obj("Leg Holster", model.transform.Find("Hips/RightUpperLeg"), new Vector3(0.08f, -0.1f, 0)).transform;
            m.defaultCameraPosition = Build.Obj("Default Camera Position", model.transform, new Vector3(0, 1.6f, 0)).transform;
            // A centre of 0.6 is half the height of 1.2, so the scaled capsule also rests its
            // bottom on the model origin.
            m.scaledCenter = new Vector3(0, 0.6f, 0);
            m.scaledHeight = 1.2f;
            // The hang offset equals the Body Navigator offset in the player's LedgeNavigator.
            m.climbAdapter = new ClimbAbilityAdapter { useAdapter = false, hangOffset = new Vector3(0, -1.75f, -0.2f) };
            m.playerTrigger = PlayerTriggerObject(model.transform);
            m.uiObject = NameTag(model.transform);
        });
        return model;
    }

    /// <summary>A bone named after the body bone; with a shape, a hitbox for that bone.</summary>
    static Transform Bone(Transform parent, HumanBodyBones bone, Vector3 position, HitShape shape)
    {
        GameObject go = Build.Obj(bone.ToString(), parent, position);
        // Without a shape the bone is a plain transform. With one it joins the hitbox layer and
        // takes the Hitbox tag, a kinematic Rigidbody that physics does not move, and a HitBox
        // recording which bone it stands for.
        if (shape == null) return go.transform;
        go.layer = HitboxLayer;
        go.tag = "Hitbox";
        Build.Add<Rigidbody>(go, r => r.isKinematic = true);
        shape.AddTo(go);
        Build.Add<HitBox>(go, h => h.bodyMask = bone);
        return go.transform;
    }

    class HitShape
    {
        Vector3 size;
        float radius, height;
        int kind;

        public static HitShape Box(float x, float y, float z) => new HitShape { kind = 0, size = new Vector3(x, y, z) };
        public static HitShape Sphere(float r) => new HitShape { kind = 1, radius = r };
        public static HitShape Capsule(float r, float h) => new HitShape { kind = 2, radius = r, height = h };

        public void AddTo(GameObject go)
        {
            // Kind 0 is a box, 1 a sphere and anything else a capsule; direction 1 aligns the
            // capsule with the local Y axis, along the limb.
            if (kind == 0) Build.Add<BoxCollider>(go, c => c.size = size);
            else if (kind == 1) Build.Add<SphereCollider>(go, c => c.radius = radius);
            else Build.Add<CapsuleCollider>(go, c => { c.radius = radius; c.height = height; c.direction = 1; });
        }
    }

    static GameObject PlayerTriggerObject(Transform model)
    {
        GameObject trigger = Build.Obj("Player Trigger Collider", model);
        trigger.tag = "PlayerTrigger";
        // Uses the CharacterController's 1.8 height and 0.9 centre but a wider radius, 0.3 against
        // 0.22, and is a trigger, so it detects overlaps without blocking.
        Build.Add<CapsuleCollider>(trigger, c => { c.isTrigger = true; c.center = new Vector3(0, 0.9f, 0); c.radius = 0.3f; c.height = 1.8f; });
        Build.Add<PlayerTrigger>(trigger);
        return trigger;
    }

    static Player_UI_Object NameTag(Transform model)
    {
        // At 2.1 the tag floats above the head sphere, whose top is at 1.72 + 0.12 = 1.84.
        GameObject tag = Build.Obj("Name Tag", model, new Vector3(0, 2.1f, 0));
        return Build.Add<Player_UI_Object>(tag, u =>
        {
            u.teamMate = new Color(0.2f, 0.6f, 1f);
            u.enemy = Color.red;
            u.playerName = Build.Add<TextMesh>(Build.Obj("Name", tag.transform));
            u.playerIcon = Build.Add<SpriteRenderer>(Build.Obj("Icon", tag.transform));
        });
    }
}
