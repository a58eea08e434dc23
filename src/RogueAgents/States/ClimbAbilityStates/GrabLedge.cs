/*
 * Plays the ledge catch with one timing set for grabs from the air and another for standing grabs.
 * Enter turns the character controller on and movement, rotation and position correction off. It
 * picks the clip, exit time and timing vector from fromAir. It then starts a left-hand IK match
 * and a root match to the navigator's body position, facing along the ledge. Update goes to
 * Stationary at the vector's z, or earlier past exitTime on stick input. Exit turns the character
 * controller off again.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class GrabLedge : Climb_MovementState {
        public GrabLedge(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {
            // Each vector holds normalized clip times: x starts root matching, y ends it, and z is
            // when Update leaves with no input. The air set is earlier on all three.
            climbUpValues = new Vector3(.2f, .65f, .98f);
            airClimbUpValues = new Vector3(.1f, .45f, .95f);
        }

        /// <summary>
        /// exitTime is the earliest normalized time at which stick input may end the grab: .6 from
        /// the air, .835 standing.
        /// </summary>
        private float grabTime, exitTime;
        private Vector3 climbUpValues, airClimbUpValues, climbValues;

        public override void Enter() {
            climbAbility.EnableMovement(false);
            climbAbility.EnableRotation(false);
            climbAbility.EnableCharacterController(true);
            climbAbility.EnablePositionCorrection(false);

            ledgePoint = climbAbility.ledgeNavigator.bodyNavigator.position;

            // Chosen on every entry, since fromAir can differ from one grab to the next.
            climbValues = climbAbility.fromAir ? airClimbUpValues : climbUpValues;
            exitTime = climbAbility.fromAir ? .6f : .835f;

            var anim = climbAbility.fromAir ? "Grab Ledge Air" : "Grab Ledge";

            var transition = climbAbility.fromAir ? .1f : .1f;
            var startTimeOffset = !climbAbility.fromAir && climbAbility.getVelocity() > .1f ? 0f : 0f;

            var motionData = new ClimbAbility.MatchMotionData() {
                animationName = anim,
                crossfadeTime = transition,
                normalizedTransitionTime = climbAbility.fromAir ? 0f : .1f,
                animationStartOffset = startTimeOffset,
                matchPosition = ledgePoint,
                matchRotation = Quaternion.LookRotation(climbAbility.ledgeTransform.forward),
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 1),
                startNormalizedTime = climbValues.x,
                targetNormalizedTime = climbValues.y
            };

            // Hand IK runs from .1 to .55 in the air and from .25 to .85 standing, both ending
            // before the auto-exit at .95 or .98.
            climbAbility.StartMatchIK(new ClimbAbility.MatchIkData() {
                iKGoal = AvatarIKGoal.LeftHand,
                ikTransform = climbAbility.ledgeNavigator.lefttHandIk,
                startNormalizedTime = climbAbility.fromAir ? .1f : .25f,
                targetNormalizedTime = climbAbility.fromAir ? .55f : .85f,
                animationName = anim,
            }, true);

            climbAbility.StartMatchMotion(motionData, 0);
        }

        public override void Exit() {
            climbAbility.EnableCharacterController(false);
        }

        public override void Update() {
            if (playerAnimator.isInTransition(0)) {
                return;
            }
            // Example: a standing grab with the stick held leaves at 83.5% instead of 98%; an air
            // grab with no input leaves at 95%.
            if (playerAnimator.getBaseStateInfo().normalizedTime > climbValues.z || ((playerAnimator.getBaseStateInfo().normalizedTime > exitTime) && Mathf.Abs(new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical")).magnitude) > .1f)) {
                climbAbility.SetClimbState(ClimbAbility.ClimbStates.Stationary);
            }
        }
    }
}
