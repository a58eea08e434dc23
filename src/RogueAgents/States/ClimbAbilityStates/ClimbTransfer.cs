/*
 * Carries the character from one ledge hold to the next with a matched "Wall_Climb_" clip picked
 * by the current ledge angle. Enter turns off free movement, rotation and position correction. It
 * then starts a left-hand IK match and a root match toward the navigator's body position. After
 * 47.5% of the clip, Update either chains into the next ledge state or settles into Stationary.
 * Exit puts the ability's state machine back on FixedUpdate.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class ClimbTransfer : Climb_MovementState {

        /// <summary>
        /// Set the first update canTransferLedge says yes and cleared only in Enter, so a request
        /// made early in the clip is kept until the chain point.
        /// </summary>
        private bool wantsNewLedge;

        public ClimbTransfer(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            wantsNewLedge = false;
            climbAbility.EnableMovement(false);
            climbAbility.EnableRotation(false);
            climbAbility.EnablePositionCorrection(false);
            // Sampled once on entry, so later navigator moves do not shift this transfer's match
            // target.
            ledgePoint = climbAbility.ledgeNavigator.bodyNavigator.position;

            climbAbility.StartMatchIK(new ClimbAbility.MatchIkData() {
                iKGoal = AvatarIKGoal.LeftHand,
                ikTransform = climbAbility.ledgeNavigator.lefttHandIk,
                startNormalizedTime = .2f,
                targetNormalizedTime = .5f,
                animationName = "Wall_Climb_" + climbAbility.ledgeAngle,
            }, true);

            // The root match ends at normalized time .475, the same point where Update starts
            // allowing a chain or an exit.
            climbAbility.StartMatchMotion(new ClimbAbility.MatchMotionData() {
                animationName = "Wall_Climb_" + climbAbility.ledgeAngle,
                crossfadeTime = .1f,
                animationStartOffset = 0f,
                matchPosition = ledgePoint,
                matchRotation = Quaternion.LookRotation(climbAbility.ledgeTransform.forward),
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 1),
                startNormalizedTime = 0f,
                targetNormalizedTime = .475f
            }, 0);
        }

        public override void Exit() {
            climbAbility.SetStateMachineUpdate(ClimbAbility.StateMachineUpdate.FixedUpdate);
        }

        public override void Update() {
            if (playerAnimator.isInTransition(0)) {
                return;
            }
            if (!wantsNewLedge && climbAbility.canTransferLedge()) {
                wantsNewLedge = true;
            }
            if(playerAnimator.getBaseStateInfo().normalizedTime > .475f) {
                if (wantsNewLedge) {
                    int nextLedgeState = climbAbility.getNextLedge();
                    // A positive result is cast to a ClimbStates value; zero or less means no
                    // chain, so the normal exit check below runs.
                    if (nextLedgeState > 0) {
                        climbAbility.SetClimbState((ClimbAbility.ClimbStates)nextLedgeState);
                        return;
                    }
                }
                // Exits at 95% or on stick magnitude above .1. For example, axes of .08 and .08
                // give about .113 and leave, though neither axis alone passes .1.
                if (playerAnimator.getBaseStateInfo().normalizedTime > .95f || Mathf.Abs(new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical")).magnitude) > .1f) {
                    climbAbility.SetClimbState(ClimbAbility.ClimbStates.Stationary);
                }
            }
        }
    }
}
