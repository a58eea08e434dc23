/*
 * Pulls the character up over the ledge. Enter freezes movement, rotation and position correction
 * and fixes a target point. It then crossfades into "Climb Up" 15% into the clip. Update enables
 * root motion and matches the root to that point between 15% and 50% of the clip, then hands off
 * through DropFromLedge.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class ClimbUp : Climb_MovementState {
        public ClimbUp(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            climbAbility.EnableMovement(false);
            climbAbility.EnableRotation(false);
            climbAbility.EnablePositionCorrection(false);
            // The navigator's local x keeps the lateral spot along the ledge, and the target sits
            // .6 up and .15 forward in the ledge's local space.
            ledgePoint = climbAbility.ledgeTransform.TransformPoint(climbAbility.ledgeNavigator.myTransform.localPosition.x, .6f, .15f);             
            playerAnimator.CrossFade("Climb Up", .1f, 0, .15f);
        }

        public override void Exit() {
        }

        public override void Update() {
            if (playerAnimator.isInTransition(0)) {
                return;
            }
            // Root motion has to be on for MatchTarget to move the character.
            if (!playerAnimator.usingRootMotion) {
                playerAnimator.UseRootMotion(true);
            }
            var rotation = Quaternion.LookRotation(climbAbility.ledgeTransform.forward);
            playerAnimator.MatchTarget(ledgePoint, rotation, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(1, 1, 1), 1), .15f, .5f);

            if (playerAnimator.getBaseStateInfo().normalizedTime > .55f) {
                // After 55%, leaves at 95% or when either axis alone passes .1.
                if (playerAnimator.getBaseStateInfo().normalizedTime > .95f || Mathf.Abs(CF2Input.GetAxis("Horizontal")) > .1f || Mathf.Abs(CF2Input.GetAxis("Vertical")) > .1f) {
                    climbAbility.DropFromLedge();
                }
            }
        }
    }
}
