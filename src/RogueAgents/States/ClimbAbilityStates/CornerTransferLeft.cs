/*
 * Swings the character around a corner on the left. Enter picks the outside clip for LeftEdgeOut
 * and the inside clip otherwise. It calls CornerTransferInit(false) and freezes movement, rotation
 * and position correction. It then matches the root to the navigator's body position and the
 * ledge's facing between 20% and 55% of the clip. Update waits for the transition to end and the
 * clip to pass 55%, then returns to Stationary.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class CornerTransferLeft : Climb_MovementState {
        public CornerTransferLeft(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            // Every other position state, Middle included, uses "Corner In Left".
            var anim = climbAbility.positionState == ClimbAbility.PositionState.LeftEdgeOut ? "Corner Out Left" : "Corner In Left";

            // false selects the left side; CornerTransferRight passes true.
            climbAbility.CornerTransferInit(false);
            climbAbility.EnableMovement(false);
            climbAbility.EnableRotation(false);
            climbAbility.EnablePositionCorrection(false);

            ledgePoint = climbAbility.ledgeNavigator.bodyNavigator.position;

            climbAbility.StartMatchMotion(new ClimbAbility.MatchMotionData() {
                animationName = anim,
                crossfadeTime = .1f,
                animationStartOffset = 0f,
                matchPosition = ledgePoint,
                matchRotation = Quaternion.LookRotation(climbAbility.ledgeTransform.forward),
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 1),
                startNormalizedTime = .2f,
                targetNormalizedTime = .55f
            }, 0);
        }

        public override void Exit() {
        }

        public override void Update() {
            if (playerAnimator.isInTransition(0)) {
                return;
            }
            if(playerAnimator.getBaseStateInfo().normalizedTime > .55f) {
                // Only horizontal input ends the swing early; vertical input is ignored here,
                // unlike GrabLedge and ClimbTransfer.
                if (playerAnimator.getBaseStateInfo().normalizedTime > .95f || Mathf.Abs(CF2Input.GetAxis("Horizontal")) > .1f ) {
                    climbAbility.SetClimbState(ClimbAbility.ClimbStates.Stationary);
                }
            }
        }
    }
}
