/*
 * Sets up a humanoid character: at Awake it collects every child Rigidbody that carries a HitBox
 * into a list and a bone-keyed dictionary and makes them kinematic triggers, and later calls
 * switch those parts between a limp ragdoll and the animated state. Callers initialize it once,
 * either as the local player (UI hidden, trigger wired to the controller's DamageReceiver) or as a
 * remote one (name UI shown for teammates, trigger retagged). Both paths reveal the mesh renderers
 * that Start otherwise hides. Inspector buttons build missing holster, hand, camera and trigger
 * objects under Animator bones and copy their placement from another model.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using Unbounded;
using UnityEngine;

public partial class CharacterModel : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Set only by the local InitializeCharacterModel overload; the remote overload leaves it null.
    /// </summary>
    public PlayerController playerController { get; private set; }

    #region SerializeFields

    [FoldoutGroup("Transforms", false)]
    public Transform backHolster;
    [FoldoutGroup("Transforms")]
    public Transform legHolster;
    [FoldoutGroup("Transforms")]
    public Transform rightHand;
    [FoldoutGroup("Transforms")]
    public Transform leftHand;
    [FoldoutGroup("Transforms")]
    public Transform Spine;
    [FoldoutGroup("Transforms")]
    public Transform defaultCameraPosition;

    [FoldoutGroup("Colliders")]
    public float scaledHeight;
    [FoldoutGroup("Colliders")]
    public GameObject playerTrigger;

    [FoldoutGroup("Copy", false)]
    public CharacterModel copyModel;

    /// <summary>
    /// Matched exactly against transform names by SearchHierarchyForBone when the Find buttons run.
    /// </summary>
    public string rightHandName;
    public string leftHandName;

    [FoldoutGroup("Adapters")]
    public ClimbAbilityAdapter climbAdapter;

    [Space(5)]
    [FoldoutGroup("UI")]
    public Player_UI_Object uiObject;


    #endregion

    #region Tempering Part

    /// <summary>
    /// Filled in Awake with one entry per hitbox rigidbody; its count decides hasRagdoll, and
    /// ActivateRagdollParts and ApplyVelocity walk it.
    /// </summary>
    public List<RigidComponent> _rigids = new List<RigidComponent>();

    /// <summary>
    /// Holds the same RigidComponent objects as _rigids, keyed by each HitBox's bodyMask, so a
    /// lookup by bone reaches the matching rigidbody.
    /// </summary>
    public Dictionary<HumanBodyBones, RigidComponent> hitboxDictionary;

    [Serializable]
    public partial class RigidComponent
    {
        public readonly Rigidbody RigidBody;
        public readonly CharacterJoint Joint;

        /// <summary>
        /// The joint is read once here; when the body has no CharacterJoint the default anchor
        /// falls back to the zero vector, and later joint easing skips this part.
        /// </summary>
        public RigidComponent(Rigidbody rigid)
        {
            RigidBody = rigid;
            Joint = rigid.GetComponent<CharacterJoint>();

            if (Joint != null)
            {
                ConnectedAnchorDefault = Joint.connectedAnchor;
            }
            else
            {
                ConnectedAnchorDefault = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Values line up with the order getHolsterTransforms returns, Back at index 0 and Leg at index
    /// 1.
    /// </summary>
    public enum HolsterType
    {
        Back = 0,
        Leg = 1,
    }

    #endregion

    #endregion

    #region Init Methods

    private void Awake()
    {
        uiObject.gameObject.SetActive(false);

        // Ragdoll bodies start kinematic here, so the character stays animated until
        // ActivateRagdollParts(true) is called.
        InitRigidComponent();
    }

    private void Start()
    {
        // If EnableMeshRenderers already ran, for example through InitializeCharacterModel before
        // Start, the array exists and skipping here keeps the meshes visible; otherwise the
        // renderers are gathered and hidden until initialization reveals them.
        if (allMeshRenderes == null)
        {
            GetMeshRenderers();
        }
    }

    /// <summary>
    /// Caching the renderers also hides them, so every first gather leaves the model invisible.
    /// </summary>
    private void GetMeshRenderers()
    {
        allMeshRenderes = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < allMeshRenderes.Length; i++)
        {
            allMeshRenderes[i].enabled = false;
        }
    }

    public void EnableMeshRenderers()
    {
        // When this is the first gather, the renderers are hidden and then shown again by the loop
        // below.
        if (allMeshRenderes == null)
        {
            GetMeshRenderers();
        }

        for (int i = 0; i < allMeshRenderes.Length; i++)
        {
            allMeshRenderes[i].enabled = true;
        }
    }

    private void InitRigidComponent()
    {
        hitboxDictionary = new Dictionary<HumanBodyBones, RigidComponent>();

        var allRigids = GetComponentsInChildren<Rigidbody>();

        foreach (var rigid in allRigids)
        {
            var hitbox = rigid.GetComponent<HitBox>();

            // The root's own Rigidbody and any body without a HitBox are left out, so only hitbox
            // parts become ragdoll limbs.
            if (rigid.transform == transform || hitbox == null)
                continue;

            var comp = new RigidComponent(rigid);

            // Two parts with the same bodyMask make Add throw ArgumentException, which ends the
            // loop before the remaining parts are registered.
            hitboxDictionary.Add(hitbox.bodyMask, comp);
            _rigids.Add(comp);
        }

        // Leaves every collected part kinematic with trigger colliders.
        ActivateRagdollParts(false);
    }

    /// <summary>
    /// Editor button: applies the same root and HitBox filter as Awake and switches those bodies to
    /// Continuous collision, logging how many changed; at runtime ActivateRagdollParts overwrites
    /// this mode.
    /// </summary>
    [Button("Correct Ragdoll")]
    void CorrectiRagdollRigidbody()
    {
        var allRigids = GetComponentsInChildren<Rigidbody>();
        int corrected = 0;
        foreach (var rigid in allRigids)
        {
            var hitbox = rigid.GetComponent<HitBox>();

            if (rigid.transform == transform || hitbox == null)
                continue;

            if (rigid.collisionDetectionMode != CollisionDetectionMode.Continuous)
            {
                rigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                corrected++;
            }
        }

        Debug.Log("Corrected: " + corrected);
    }

    /// <summary>
    /// Linear search over the params list; with no bones passed it returns false. For example,
    /// isValidBone(Head, Neck, Head) returns true on the second element.
    /// </summary>
    public bool isValidBone(HumanBodyBones currentBone, params HumanBodyBones[] allBones)
    {
        for (int i = 0; i < allBones.Length; i++)
        {
            if (currentBone == allBones[i])
                return true;
        }

        return false;
    }

    /// <summary>
    /// Walks the dictionary built in Awake, so it must run after Awake; every hitbox receives the
    /// same team, owner and local flag.
    /// </summary>
    public void InitializeHitBox(Team _pTeam, DamageReceiver _parent, bool _isLocal)
    {
        foreach (var rigidComp in hitboxDictionary)
        {
            var hitbox = rigidComp.Value.RigidBody.GetComponent<HitBox>();

            hitbox.InitializeHitBox(_pTeam, _parent, _isLocal);
        }
    }
    #endregion

    /// <summary>
    /// Returns a new list on each call, back first and leg second; unassigned holsters appear as
    /// null entries.
    /// </summary>
    public List<Transform> getHolsterTransforms()
    {
        return new List<Transform> { backHolster, legHolster };
    }

    public void InitializeCharacterModel(PlayerController _playerController)
    {
        playerController = _playerController;

        uiObject.gameObject.SetActive(false);

        // DamageReceiver is taken from the controller's own object, so the trigger is tied to the
        // player that owns it.
        playerTrigger.GetComponent<PlayerTrigger>().Init(playerController.transform.GetComponent<DamageReceiver>());

        //Make mesh renderers visible for player
        EnableMeshRenderers();
    }

    public void InitializeCharacterModel(string userName,
                                         PlayerController _playerController,
                                         Transform _ownerTransform,
                                         bool sameTeam)
    {
        // A remote player's name UI is shown only when it is on the same team.
        uiObject.gameObject.SetActive(sameTeam);

        uiObject.SetName(userName, _ownerTransform, sameTeam);

        // The tag marks this trigger as belonging to a remote player rather than the local one.
        playerTrigger.gameObject.tag = "RemoteTrigger";

        playerTrigger.GetComponent<PlayerTrigger>().Init(_playerController.transform.GetComponent<DamageReceiver>());

        EnableMeshRenderers();
    }

    #region Methods


    /// <summary>
    /// Editor button that needs copyModel assigned. GenerateTransform runs first so every target
    /// transform and the trigger exist, then holsters, right hand, camera point, capsule trigger
    /// and scaled collider values are copied from copyModel in local space.
    /// </summary>
    [FoldoutGroup("Copy", false)]
    [Button(ButtonSizes.Small)]
    void Copy()
    {
        GenerateTransform();

        //copy holster posiitons, look and scale
        backHolster.localPosition = copyModel.backHolster.localPosition;
        backHolster.localRotation = copyModel.backHolster.localRotation;
        backHolster.localScale = copyModel.backHolster.localScale;

                                                                           
        legHolster.localPosition = copyModel.legHolster.localPosition;
        legHolster.localRotation = copyModel.legHolster.localRotation;
        legHolster.localScale = copyModel.legHolster.localScale;

        //copy right hand position, locak and scale
        rightHand.localPosition = copyModel.rightHand.localPosition;
        rightHand.localRotation = copyModel.rightHand.localRotation;
        rightHand.localScale = copyModel.rightHand.localScale;

        //copy camera position, look and scale
        defaultCameraPosition.localPosition = copyModel.defaultCameraPosition.localPosition;
        defaultCameraPosition.localRotation = copyModel.defaultCameraPosition.localRotation;
        defaultCameraPosition.localScale = copyModel.defaultCameraPosition.localScale;

        //Capsule collider values
        var clone_playerTrigger = copyModel.playerTrigger.GetComponent<CapsuleCollider>();
        var playerTrigger = this.playerTrigger.GetComponent<CapsuleCollider>();
        // Forced to a trigger whatever the source capsule's setting is.
        playerTrigger.isTrigger = true;
        playerTrigger.center = clone_playerTrigger.center;
        playerTrigger.radius = clone_playerTrigger.radius;
        playerTrigger.height = clone_playerTrigger.height;

        scaledCenter = copyModel.scaledCenter;
        scaledHeight = copyModel.scaledHeight;
    }


    /// <summary>
    /// Adds CharacterController and PlayerAnimator if absent and creates any unassigned helper
    /// object. Parents come from the Animator's humanoid bone mapping, so an Animator is required,
    /// and a bone the avatar doesn't map gives a null parent, leaving the new object at the scene
    /// root.
    /// </summary>
    [ButtonGroup("_DefaultGroup")]
    private void GenerateTransform()
    {
        if (GetComponent<CharacterController>() == null)
        {
            gameObject.AddComponent<CharacterController>();
        }
        if (GetComponent<PlayerAnimator>() == null)
        {
            gameObject.AddComponent<PlayerAnimator>();
        }

        if (backHolster == null)
        {
            backHolster = new GameObject().transform;
            backHolster.name = "Back Holster";

            backHolster.parent = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine);
        }

        if (legHolster == null)
        {
            legHolster = new GameObject().transform;
            legHolster.name = "Leg Holster";

            legHolster.parent = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightUpperLeg);
        }


        if (rightHand == null)
        {
            rightHand = new GameObject().transform;
            rightHand.name = "Weapon Position";

            rightHand.parent = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand);
        }

        if (defaultCameraPosition == null)
        {
            defaultCameraPosition = new GameObject().transform;
            defaultCameraPosition.name = "Default Camera Position";
            defaultCameraPosition.parent = transform;
        }

        if (playerTrigger == null)
        {
            playerTrigger = new GameObject();
            playerTrigger.name = "Player Trigger Collider";
            playerTrigger.AddComponent<CapsuleCollider>();
            playerTrigger.transform.parent = transform;
        }

        // Spine is not created, only pointed at the existing spine bone.
        if (Spine == null)
        {
            Spine = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine);
        }
    }


    [ButtonGroup("_DefaultGroup")]
    private void FindRightHand()
    {
        rightHand = SearchHierarchyForBone(transform, rightHandName);
    }


    [ButtonGroup("_DefaultGroup")]
    private void FindleftHand()
    {
        leftHand = SearchHierarchyForBone(transform, leftHandName);
    }

    /// <summary>
    /// Depth-first and pre-order: the start transform is checked before its children, and the first
    /// match in child order wins, so a duplicate name in an earlier branch shadows later ones.
    /// Returns null when nothing matches.
    /// </summary>
    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }
        for (int i = 0; i < current.childCount; i++)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);

            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    Vector3 getForward()
    {
        return transform.forward;
    }

    #endregion

    #region Ragdolls

    /// <summary>
    /// Null until Start or EnableMeshRenderers first gathers the renderers; that null check is what
    /// lets the two run in either order.
    /// </summary>
    private MeshRenderer[] allMeshRenderes;

    #region Create Ragdoll

    private void CreateRagdoll()
    {
    }

    #region Ragdoll Controller

    /// <summary>
    /// True once Awake has found at least one hitbox rigidbody.
    /// </summary>
    public bool hasRagdoll()
    {
        return _rigids.Count > 0;
    }

    #region Ragdoll
    /// <summary>
    /// Every limb gets the same velocity, so the ragdoll carries on with the body's motion instead
    /// of starting from rest.
    /// </summary>
    public void ApplyVelocity(Vector3 predieVelocity)
    {

        foreach (var item in _rigids)
        {
            item.RigidBody.velocity = predieVelocity;
        }
    }

    /// <summary>
    /// Bones without a registered hitbox are ignored; Impulse mode applies the vector at once as a
    /// change in momentum, so heavier limbs move less.
    /// </summary>
    public void ApplyForceToRagdoll(HumanBodyBones bone,Vector3 forceVector)
    {
        if (hitboxDictionary.ContainsKey(bone))
        {
            hitboxDictionary[bone].RigidBody.AddForce(forceVector, ForceMode.Impulse);
        }
    }

    public void ActivateRagdollParts(bool activate)
    {
        foreach (var item in _rigids)
        {
            // Without a collider on the rigidbody itself, the collider is taken from a child named
            // after the rigidbody plus "_ColliderRotator"; Transform.Find with a plain name
            // searches direct children only.
            var collider = item.RigidBody.GetComponent<Collider>();

            if(collider == null)
            {
                var coliRotatorName = item.RigidBody.name + "_ColliderRotator";
                var colliderRotator =
                    item.RigidBody.transform.Find(coliRotatorName);

                collider = colliderRotator.GetComponent<Collider>();
            }

            // Inactive parts keep their colliders as triggers, so they don't push against the
            // animated body but still report overlaps.
            collider.isTrigger = !activate;

            if (activate)
            {
                item.RigidBody.isKinematic = false;

                item.RigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;

                // Each part runs its own coroutine on this MonoBehaviour, so disabling or
                // destroying the object stops any easing still in progress.
                StartCoroutine(FixTransformAndEnableJoint(item));
            }
            else
            {
                item.RigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;

                item.RigidBody.isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Eases a reactivated joint from its current pose back to its configured anchor and limits
    /// over about 0.3 seconds instead of snapping to them; a part without a joint, or whose joint
    /// doesn't auto-configure its anchor, is left alone.
    /// </summary>
    static IEnumerator FixTransformAndEnableJoint(RigidComponent joint)
    {
        if (joint.Joint != null && joint.Joint.autoConfigureConnectedAnchor)
        {
            //Manually update anchors for more stable motion when ragdoll activate again
            SoftJointLimit highTwistLimit = new SoftJointLimit(),
                           lowTwistLimit = new SoftJointLimit(),
                           swing1Limit = new SoftJointLimit(),
                           swing2Limit = new SoftJointLimit();

            SoftJointLimit easedHighTwist = highTwistLimit = joint.Joint.highTwistLimit;
            SoftJointLimit easedLowTwist = lowTwistLimit = joint.Joint.lowTwistLimit;
            SoftJointLimit easedSwing1 = swing1Limit = joint.Joint.swing1Limit;
            SoftJointLimit easedSwing2 = swing2Limit = joint.Joint.swing2Limit;

            float duration = 0.3f;

            // Anchor that matches where the limb is right now, in the connected body's local
            // space, so the first frame holds the current pose.
            Vector3 cachedConnectedAnchor = joint.Joint.connectedBody.transform.InverseTransformVector(joint.Joint.transform.position - joint.Joint.connectedBody.transform.position);
            // Auto-configuration must be off, otherwise the engine would recompute connectedAnchor
            // and the lerped values would not hold.
            joint.Joint.autoConfigureConnectedAnchor = false;

            float lerp = 0;
            // Limits start wide at ±177 degrees and narrow to their configured values; a 40 degree
            // high twist limit is 108.5 at lerp 0.5. At 60 fps lerp rises by about 0.056 per
            // frame, so the loop runs about 18 frames.
            while (lerp < 1)
            {
                joint.Joint.connectedAnchor = Vector3.Lerp(cachedConnectedAnchor, joint.ConnectedAnchorDefault, lerp);
                easedHighTwist.limit = Mathf.Lerp(177, highTwistLimit.limit, lerp);
                easedLowTwist.limit = Mathf.Lerp(-177, lowTwistLimit.limit, lerp);
                easedSwing1.limit = Mathf.Lerp(177, swing1Limit.limit, lerp);
                easedSwing2.limit = Mathf.Lerp(177, swing2Limit.limit, lerp);
                joint.Joint.highTwistLimit = easedHighTwist;
                joint.Joint.lowTwistLimit = easedLowTwist;
                joint.Joint.swing1Limit = easedSwing1;
                joint.Joint.swing2Limit = easedSwing2;
                yield return null;

                // lerp grows only after the yield, so the last values set inside the loop fall
                // short of 1; the lines after the loop set the exact anchor and limits.
                lerp += Time.deltaTime / duration;
            }

            joint.Joint.connectedAnchor = joint.ConnectedAnchorDefault;
            // Holds the exact anchor for one physics step before handing it back to
            // auto-configuration.
            yield return new WaitForFixedUpdate();

            joint.Joint.autoConfigureConnectedAnchor = true;

            joint.Joint.highTwistLimit = highTwistLimit;
            joint.Joint.lowTwistLimit = lowTwistLimit;
            joint.Joint.swing1Limit = swing1Limit;
            joint.Joint.swing2Limit = swing2Limit;
        }
    }
    #endregion

    #endregion

    #endregion

    #endregion
}
