/*
 * Drives a player's Unity Animator and layers root motion and inverse kinematics on top of it.
 * InitializePlayerAnimator must run before OnAnimatorMove or OnAnimatorIK do any work: it wires in
 * the controller, inventory and network references and sets the local or remote mode. Each frame,
 * Update copies animator state into public fields and advances the hand IK weight. OnAnimatorMove
 * routes root motion either through the CharacterController or through the animator's built-in
 * handling. OnAnimatorIK applies look-at, then either the four-limb match IK or the left-hand IK.
 * The remaining methods mostly forward to the Animator, recording the base-layer state name as
 * they go.
 */
using System;
using UnityEngine;

public partial class PlayerAnimator : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake or InitializePlayerAnimator, whichever runs first. Both fetch it only if
    /// it is still unset.
    /// </summary>
    private Animator animator;
    private PlayerController playerController;
    private PlayerInventory playerInventory;
    private NetworkPlayer networkPlayer;
    private CharacterController controller;
    public HandIKHandler handIKHandler;
    public MatchIKHandler matchIKHandler;

    /// <summary>
    /// Starts true, but InitializePlayerAnimator overwrites it with its parameter, which defaults
    /// to false. It chooses whether root motion runs unconditionally or only while the network
    /// player is not updating the position.
    /// </summary>
    bool isLocal = true;

    [SerializeField]
    Transform lookAtTransform;

    /// <summary>
    /// Scales the animator's root-motion translation before it is turned into a velocity.
    /// SetVelocityMultiplier can restore it to defaultvelocityMultiplier.
    /// </summary>
    public float velocityMultiplier = 0.7f;
    public float defaultvelocityMultiplier = 0.7f;

    /// <summary>
    /// Stays false until InitializePlayerAnimator runs. Both animator callbacks return early until
    /// then, because they dereference the references that method assigns.
    /// </summary>
    bool isInitialized;
    [SerializeField]
    bool useLookAt;
    /// <summary>
    /// Holds the last state started on layer 0 through Play or CrossFade. The hash overloads store
    /// the hash as a decimal string, so it is a name only when a string overload was used.
    /// </summary>
    public string currentClipName;
    [SerializeField]
    float lookAtWeight;

    public bool usingRootMotion;
    public bool isMatchingTarget;

    /// <summary>
    /// Ramps handIKHandler.ikWeight between 0 and 1 after a non-forced SetHandIK. Update reads it
    /// while it is moving.
    /// </summary>
    Interpolator ikInterpolator;

    public Transform myTransform { get; private set; }

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        myTransform = transform;
        // Awake builds new handler objects, so any values serialized on handIKHandler or
        // matchIKHandler are replaced. Init then gives each match limb its own AvatarIKGoal.
        ikInterpolator = new Interpolator(0f, Interpolator.CurveType.SmoothArrival);
        handIKHandler = new HandIKHandler();
        matchIKHandler = new MatchIKHandler();
        matchIKHandler.Init();
    }

    public void Update()
    {
        // Mirrors the animator's root-motion and match-target flags into public fields once per
        // frame, so other code can read them without reaching into the Animator.
        usingRootMotion = animator.applyRootMotion;
        isMatchingTarget = animator.isMatchingTarget;

        // The value is copied only while the interpolator is moving. This is why a forced
        // SetHandIK, which stops the interpolator, has to write ikWeight itself.
        if (ikInterpolator.IsMoving())
        {
            handIKHandler.ikWeight = ikInterpolator.GetValue();
        }
    }

    public void InitializePlayerAnimator(PlayerController _playerController, PlayerInventory _playerInventory, NetworkPlayer _networkPlayer, bool _isLocal = false)
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        playerController = _playerController;
        playerInventory = _playerInventory;
        networkPlayer = _networkPlayer;
        controller = GetComponent<CharacterController>();
        isInitialized = true;
        isLocal = _isLocal;
        // Tells the animator controller whether this instance is remote, via its "isRemote" bool
        // parameter.
        SetBool("isRemote", !isLocal);
    }

    public bool isUsingRootMotion()
    {
        return animator.applyRootMotion;
    }

    /// <summary>
    /// Because this callback exists, Unity no longer applies root motion by itself. Every branch
    /// that wants the default behaviour must call ApplyBuiltinRootMotion explicitly.
    /// </summary>
    void OnAnimatorMove()
    {
        //If animator is null
        if (!animator || !isInitialized)
            return;
        //Local Process
        if (isLocal || (!isLocal && !networkPlayer.isUpdatingPosition))
        {
            // With root motion off nothing is moved here. With no current ability the method also
            // returns and applies no movement.
            if (animator.applyRootMotion)
            {
                if (playerController.currentAbility == null)
                {
                    return;
                }
                if (playerController.currentAbility.GetType() == typeof(LocomotiveAbility))
                {
                    // Both flags are inverted: when the locomotive ability does not request
                    // built-in translation or rotation, that channel is applied manually below.
                    var useRootMotion = !(playerController.GetAbility(PlayerController.AbilityType.Locomotive) as LocomotiveAbility).useBuilltInRootMotion;
                    var useRootMotionRotation = !(playerController.GetAbility(PlayerController.AbilityType.Locomotive) as LocomotiveAbility).useBuilltInRootMotionRotation;
                    //Override Locomotive ability
                    if (useRootMotion)
                    {
                        // Turns the frame's root displacement into a velocity. For example, a 0.02
                        // forward delta with multiplier 0.7 and a deltaTime of 0.02 gives 0.7
                        // units per second for SimpleMove.
                        playerVelocity = animator.deltaPosition * velocityMultiplier / Time.deltaTime;
                        playerVelocity.y -= isLocal ? 1f : 1.5f;
                        controller.SimpleMove(playerVelocity);
                    }
                    if (useRootMotionRotation)
                    {
                        transform.rotation *= animator.deltaRotation;
                    }
                    // Only when the ability asks for both built-in channels does the animator
                    // apply its own root motion.
                    if (!useRootMotionRotation && !useRootMotion)
                    {
                        animator.ApplyBuiltinRootMotion();
                    }
                }
                else
                {
                    // Any ability other than LocomotiveAbility gets the animator's built-in root
                    // motion unchanged.
                    animator.ApplyBuiltinRootMotion();
                }
            }
        }
    }

    /// <summary>
    /// -123 marks "no value given", so a call with no argument restores the default multiplier. Any
    /// other value, including 0, is stored as is.
    /// </summary>
    public void SetVelocityMultiplier(float amount = -123)
    {
        if (amount == -123)
        {
            velocityMultiplier = defaultvelocityMultiplier;
        }
        else
        {
            velocityMultiplier = amount;
        }
    }

    public void SetHandPoint(Transform newPoint)
    {
        handIKHandler.leftHandPoint = newPoint;
        // A null point also disables hand IK, so OnAnimatorIK stops writing left-hand goals.
        handIKHandler.enabled = newPoint == null ? false : true;
    }

    public void SetHandIK(bool enable, bool forced = false)
    {
        // While lockIK is set, only forced calls change hand IK. UnlockHandIK clears the lock.
        if (!forced && handIKHandler.lockIK)
        {
            return;
        }
        if (forced)
        {
            // A forced change jumps straight to 0 or 1. It stops the interpolator and writes
            // ikWeight directly, since Update copies the interpolator value only while it is
            // moving.
            handIKHandler.ikTargetWeight = enable ? 1 : 0;
            ikInterpolator.Stop();
            ikInterpolator.SetValue(handIKHandler.ikTargetWeight);
            handIKHandler.ikWeight = handIKHandler.ikTargetWeight;
        }
        else
        {
            handIKHandler.ikTargetWeight = enable ? 1 : 0;
            ikInterpolator.Stop();
            // A non-forced change always restarts from the opposite end, 0 when enabling and 1
            // when disabling, and moves toward the target with argument 1f. The ramp restarts even
            // if the weight was already partway.
            ikInterpolator.SetValue(enable ? 0 : 1);
            ikInterpolator.MoveTo(enable ? 1 : 0, 1f);
        }
        handIKHandler.enabled = enabled;
    }

    public void UnlockHandIK()
    {
        handIKHandler.lockIK = false;
    }


    /// <summary>
    /// Integer-backed values for the four named animator layers.
    /// </summary>
    public enum AnimationLayer : int
    {
        Base = 0,
        ArmOverride = 1,
        UppderBodyOverride = 2,
        ArmAdditive = 3
    }

    ///#Animator IK Functions
    ///https://docs.unity3d.com/ScriptReference/Animator.OnAnimatorIK.html
    ///https://docs.unity3d.com/ScriptReference/Animator.GetIKPosition.html

    void OnAnimatorIK(int layerIndex)
    {
        //If animator is null
        if (!isInitialized)
            return;
        // Unity calls this once for each layer that has an IK pass, so these settings are
        // rewritten on every such pass.
        if (animator)
        {
            if (lookAtTransform)
            {
                // The weight eases towards 0.55 or 0 by a frame-time factor.
                if (useLookAt)
                    lookAtWeight = Mathf.Lerp(lookAtWeight, 0.55f, Time.deltaTime * 0.5f);
                else
                    lookAtWeight = Mathf.Lerp(lookAtWeight, 0f, Time.deltaTime);
                animator.SetLookAtWeight(lookAtWeight);
                animator.SetLookAtPosition(lookAtTransform.position);
            }
            // Match IK takes precedence: while it is enabled, left-hand IK from handIKHandler is
            // not applied at all.
            if (matchIKHandler.enabled)
            {
                MatchIkControl(matchIKHandler.leftFootIK);
                MatchIkControl(matchIKHandler.rightFootIK);
                MatchIkControl(matchIKHandler.leftHandIK);
                MatchIkControl(matchIKHandler.rightHandIK);
            }
            else if (handIKHandler.enabled)
            {
                // The weights are set even when leftHandPoint is null. In that case the goal keeps
                // whatever position the animator already has.
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, handIKHandler.ikWeight);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, handIKHandler.ikWeight);
                if (handIKHandler.leftHandPoint != null)
                {
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, handIKHandler.leftHandPoint.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, handIKHandler.leftHandPoint.rotation);
                }
            }
        }

    }
    /// <summary>
    /// Applies one limb's goal. A tracked transform wins over the stored position and rotation.
    /// Both position and rotation weights come from the same single weight value.
    /// </summary>
    void MatchIkControl(PlayerAnimator.IkHandler ikHandler)
    {
        if (ikHandler.enabled)
        {

            if (ikHandler.ikTransform != null)
            {

                animator.SetIKPosition(ikHandler.avatarIKGoal, ikHandler.ikTransform.position);
                animator.SetIKRotation(ikHandler.avatarIKGoal, ikHandler.ikTransform.rotation);
            }
            else
            {
                animator.SetIKPosition(ikHandler.avatarIKGoal, ikHandler.position);
                // An identity rotation is treated as "no rotation supplied", so only the position
                // goal is written.
                if (ikHandler.rotation != Quaternion.identity)
                {
                    animator.SetIKRotation(ikHandler.avatarIKGoal, ikHandler.rotation);
                }

            }
            animator.SetIKRotationWeight(ikHandler.avatarIKGoal, ikHandler.weight);
            animator.SetIKPositionWeight(ikHandler.avatarIKGoal, ikHandler.weight);
        }
    }

    public void EnableMatchIK(bool enable, bool newTransfer = false)
    {
        if (!enable)
        {
            // Disabling also detaches every limb from its tracked transform, so the next enable
            // starts without targets.
            matchIKHandler.enabled = false;
            matchIKHandler.leftFootIK.ikTransform = null;
            matchIKHandler.rightFootIK.ikTransform = null;
            matchIKHandler.leftHandIK.ikTransform = null;
            matchIKHandler.rightHandIK.ikTransform = null;
        }
        else
        {
            // Weights reset to 0 only on the first enable or when newTransfer is set. Limbs then
            // ramp in through MatchIkTarget or SetMatchIKWeight instead of snapping.
            if (!matchIKHandler.enabled || newTransfer)
            {
                matchIKHandler.leftFootIK.weight = 0f;
                matchIKHandler.rightFootIK.weight = 0f;
                matchIKHandler.leftHandIK.weight = 0f;
                matchIKHandler.rightHandIK.weight = 0f;
            }
            matchIKHandler.enabled = enable;
        }
    }

    /// <summary>
    /// Only limbs that currently track a transform receive the weight. Limbs matched to a fixed
    /// position keep their own weight.
    /// </summary>
    public void SetMatchIKWeight(float weight = 1.0f)
    {
        if (matchIKHandler.leftFootIK.ikTransform != null)
        {
            matchIKHandler.leftFootIK.weight = weight;
        }
        if (matchIKHandler.rightFootIK.ikTransform != null)
        {
            matchIKHandler.rightFootIK.weight = weight;
        }
        if (matchIKHandler.leftHandIK.ikTransform != null)
        {
            matchIKHandler.leftHandIK.weight = weight;
        }
        if (matchIKHandler.rightHandIK.ikTransform != null)
        {
            matchIKHandler.rightHandIK.weight = weight;
        }
    }

    public void SetHoldIK(AvatarIKGoal ikGoal, Transform ikTransform)
    {

        // Sets only the tracked transform. The limb's enabled flag and weight are left as they
        // are.
        PlayerAnimator.IkHandler ikHandler = matchIKHandler.GetHandler(ikGoal);
        ikHandler.ikTransform = ikTransform;
    }

    public float MatchIkTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarIKGoal ikGoal, float startNormalizedTime, float targetNormalizedTime)
    {
        // Returns -1 while the base layer is blending, and leaves the handler untouched. Otherwise
        // it returns a 0 to 1 weight that callers can check.
        if (isInTransition(0))
            return -1;
        float currNormalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // The weight follows layer 0's normalized time across the window. For example, start 0.2,
        // target 0.6 and current 0.4 give (-0.4+0.2)/(-0.6+0.2) = 0.5.
        float interpolationWeight = invertLerp(startNormalizedTime, targetNormalizedTime, currNormalizedTime);
        IkHandler ikHandler = matchIKHandler.GetHandler(ikGoal);
        ikHandler.position = matchPosition;
        ikHandler.rotation = matchRotation;
        ikHandler.enabled = true;
        ikHandler.weight = interpolationWeight;
        return interpolationWeight;
    }

    public float MatchIkTarget(Transform ikTransform, AvatarIKGoal ikGoal, float startNormalizedTime, float targetNormalizedTime)
    {
        if (isInTransition(0))
            return -1;
        IkHandler ikHandler = matchIKHandler.GetHandler(ikGoal);
        float currNormalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // Same as the position overload, except that the limb tracks a transform, which
        // MatchIkControl prefers over the stored pose.
        float interpolationWeight = invertLerp(startNormalizedTime, targetNormalizedTime, currNormalizedTime);
        ikHandler.ikTransform = ikTransform;
        ikHandler.enabled = true;
        ikHandler.weight = interpolationWeight;
        return interpolationWeight;
    }

    private float lerp(float v0, float v1, float t)
    {
        return (1 - t) * v0 + t * v1;
    }
    /// <summary>
    /// Inverse lerp calculation.
    /// </summary>
    private float invertLerp(float v0, float v1, float v)
    {
        // Clamps to 0 before the window and to 1 after it. The middle branch maps v linearly
        // between v0 and v1.
        if (v <= v0)
        {
            return 0f;
        }
        else
        if (v >= v1)
        {
            return 1f;
        }
        else
        {
            return (-v + v0) / (-v1 + v0);
        }
    }

    ///#Animator Functions
    ///https://docs.unity3d.com/ScriptReference/Animator.html
    ///https://docs.unity3d.com/ScriptReference/Animator.CrossFade.html
    public void CrossFade(string stateName, float normalizedTransitionDuration)
    {
        animator.CrossFade(stateName, normalizedTransitionDuration);
        // The recorded name is the requested state and is set immediately, even though the
        // crossfade itself is still blending.
        currentClipName = stateName;
    }
    public void CrossFade(int stateHashName, float normalizedTransitionDuration)
    {
        animator.CrossFade(stateHashName, normalizedTransitionDuration);
        currentClipName = stateHashName.ToString();
    }
    public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
    {
        animator.CrossFade(stateName, normalizedTransitionDuration, layer);
        // Only layer 0 changes are recorded, so calls on override layers leave currentClipName as
        // the base state.
        if (layer == 0)
            currentClipName = stateName;
    }
    public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer)
    {
        animator.CrossFade(stateHashName, normalizedTransitionDuration, layer);
        if (layer == 0)
            currentClipName = stateHashName.ToString();
    }
    public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
    {
        // This overload always passes 0.2 as the normalized transition time.
        animator.CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, 0.2f);
        if (layer == 0)
            currentClipName = stateName;
    }
    public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
    {
        animator.CrossFade(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        if (layer == 0)
            currentClipName = stateName;
    }
    public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
    {
        animator.CrossFade(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset);
        if (layer == 0)
            currentClipName = stateHashName.ToString();
    }
    public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
    {
        animator.CrossFade(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        if (layer == 0)
            currentClipName = stateHashName.ToString();
    }
    public void CrossFadeInFixedTime(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
    {
        animator.CrossFadeInFixedTime(stateName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
    }
    public void CrossFadeInFixedTime(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset, float normalizedTransitionTime)
    {
        animator.CrossFadeInFixedTime(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
    }

    public void CrossFadeInFixedTime(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
    {
        animator.CrossFadeInFixedTime(stateHashName, normalizedTransitionDuration, layer, normalizedTimeOffset);
    }

    public void InterruptMatchTarget(bool complete = false)
    {
        // Forwards to the animator. With complete set, Unity snaps the body to the matched target
        // instead of stopping where it is.
        animator.InterruptMatchTarget(complete);
    }

    //https://docs.unity3d.com/ScriptReference/Animator.Play.html
    public void Play(string stateName, int layer = 0)
    {
        animator.Play(stateName, layer);
        if (layer == 0)
            currentClipName = stateName;
    }
    public void Play(int stateHashName, int layer = 0)
    {
        animator.Play(stateHashName, layer);
        if (layer == 0)
            currentClipName = stateHashName.ToString();
    }
    public void Play(string stateName, int layer, float normalizedTimeOffset)
    {
        animator.Play(stateName, layer, normalizedTimeOffset);
        if (layer == 0)
            currentClipName = stateName;
    }
    public void Play(int stateHash, int layer, float normalizedTimeOffset)
    {
        animator.Play(stateHash, layer, normalizedTimeOffset);
    }

    public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
    {
        // A match request made while layer 0 is blending is dropped silently, so callers may need
        // to retry on a later frame.
        if (isInTransition(0))
            return;
        animator.MatchTarget(matchPosition, matchRotation, targetBodyPart, weightMask, startNormalizedTime, targetNormalizedTime);
    }

    public int getCurrentAnimHash(int layer)
    {
        // Returns the short name hash, which lets callers compare it against hashes passed to the
        // int overloads of Play and CrossFade.
        return animator.GetCurrentAnimatorStateInfo(layer).shortNameHash;
    }

    public bool isInTransition(int layer)
    {
        return animator.IsInTransition(layer);
    }

    public AnimatorStateInfo getBaseStateInfo()
    {
        return animator.GetCurrentAnimatorStateInfo(0);
    }
    public AnimatorStateInfo getBaseStateInfo(int Layer)
    {
        return animator.GetCurrentAnimatorStateInfo(Layer);
    }
    public Transform getBoneTransform(HumanBodyBones bone)
    {
        return animator.GetBoneTransform(bone);
    }

    public void SetLayerWeight(int index, float weight)
    {
        animator.SetLayerWeight(index, weight);
    }

    /**
     *	Look at Implementation
     **/
    public void enableLookAt(bool enabled)
    {
        // Only sets the direction of easing. The weight changes gradually in OnAnimatorIK, and
        // nothing happens without a lookAtTransform.
        useLookAt = enabled;
    }
    public void SetLookAtTransform(Transform lookTransform)
    {
        lookAtTransform = lookTransform;
    }

    public void SetActive(bool active)
    {
        // Disables the whole Animator component. Update still reads animator flags, and an unset
        // animator would fault there.
        animator.enabled = active;
    }

    /**
     * Root Motion Implementation
     **/
    public void UseRootMotion(bool useRootMotion)
    {
        // Switching this also changes OnAnimatorMove, which moves nothing when root motion is off.
        animator.applyRootMotion = useRootMotion;
    }

    /**
     * Animatior Variables functions
     * */
    public void SetFloat(string name, float value)
    {
        animator.SetFloat(name, value);
    }

    public void SetFloat(string name, float value, float dampTime, float deltaTime)
    {
        animator.SetFloat(name, value, dampTime, deltaTime);
    }

    /// <summary>
    /// Uses the current frame's deltaTime, so the damping is correct only when this is called once
    /// per frame.
    /// </summary>
    public void SetFloat(string name, float value, float dampTime)
    {
        animator.SetFloat(name, value, dampTime, Time.deltaTime);
    }

    public void SetInteger(string name, int value)
    {
        animator.SetInteger(name, value);
    }
    public void SetBool(string name, bool value)
    {
        animator.SetBool(name, value);
    }

    [Serializable]
    public class HandIKHandler
    {
        /// <summary>
        /// Target for the left-hand goal in OnAnimatorIK. It is read only when the handler is
        /// enabled and match IK is off.
        /// </summary>
        public Transform leftHandPoint;
        public bool lockIK;
        public float target;
        /// <summary>
        /// ikWeight is the weight currently applied to the left hand. ikTargetWeight is the 0 or 1
        /// end point that SetHandIK last chose.
        /// </summary>
        public float ikWeight;
        public float ikTargetWeight;
        public bool enabled = true;
    }

    [Serializable]
    public class MatchIKHandler
    {
        public bool enabled;
        public IkHandler leftHandIK;
        public IkHandler rightHandIK;
        public IkHandler leftFootIK;
        public IkHandler rightFootIK;

        /// <summary>
        /// Maps an IK goal to its limb handler. Any other value returns null.
        /// </summary>
        public IkHandler GetHandler(AvatarIKGoal iKGoal)
        {
            switch (iKGoal)
            {
                case AvatarIKGoal.LeftFoot:
                    return leftFootIK;
                case AvatarIKGoal.RightFoot:
                    return rightFootIK;
                case AvatarIKGoal.LeftHand:
                    return leftHandIK;
                case AvatarIKGoal.RightHand:
                    return rightHandIK;
                default:
                    return null;
            }
        }
        public void Init()
        {
            leftHandIK = new IkHandler();
            rightHandIK = new IkHandler();
            leftFootIK = new IkHandler();
            rightFootIK = new IkHandler();
            leftHandIK.avatarIKGoal = AvatarIKGoal.LeftHand;
            rightHandIK.avatarIKGoal = AvatarIKGoal.RightHand;
            leftFootIK.avatarIKGoal = AvatarIKGoal.LeftFoot;
            rightFootIK.avatarIKGoal = AvatarIKGoal.RightFoot;
        }
    }


    [Serializable]
    public partial class IkHandler
    {
        public bool enabled;
        public AvatarIKGoal avatarIKGoal;
        public Transform ikTransform;
        public Quaternion rotation;
        public float weight;
    }
}
