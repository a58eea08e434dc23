/*
 * Shuffles the character right along the ledge, with movement, rotation and position correction on
 * and the hand IK hold released. Each update first lets checkForNextLedge redirect to another
 * climb state. It then feeds horizontal input through UpdateInput and falls back to Stationary
 * once speed is no longer positive. At a ledge end with a right corner neighbour it hands off to
 * CornerTransferRight.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class MoveRight : Climb_MovementState {
        public MoveRight(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            climbAbility.HoldIK(false);
            climbAbility.EnableMovement(true);
            climbAbility.EnableRotation(true);
            climbAbility.EnablePositionCorrection(true);

            playerAnimator.CrossFade("Climb Move Right", .1f);

        }

        public override void Exit() {
           
        }

        public override void Update() {
            int nextLedgeState = climbAbility.checkForNextLedge();
            // A positive result is read as a ClimbStates value and wins over everything below.
            if (nextLedgeState > 0) {
                climbAbility.SetClimbState((ClimbAbility.ClimbStates)nextLedgeState);
                return;
            }
            var input = CF2Input.GetAxis("Horizontal");
            var speed = climbAbility.UpdateInput(input);
            // Zero counts as stopping, so letting go of the stick ends the shuffle right away, as
            // does pushing left.
            if (speed <= 0) {
                climbAbility.SetClimbState(ClimbAbility.ClimbStates.Stationary);
                return;
            }
            // Every position other than Middle counts as a ledge end; true asks for the right-side
            // neighbour.
            if (climbAbility.positionState != ClimbAbility.PositionState.Middle) {
                if (climbAbility.currentLedgeObject.hasCornerNeighbor(true)) {
                    climbAbility.SetClimbState(ClimbAbility.ClimbStates.CornerTransferRight);
                    return;
                }
            }
        }
    }
}
