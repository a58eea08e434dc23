/*
 * Holds the character still on a ledge and picks what happens next. Enter sets the ability's state
 * machine to FixedUpdate, enables movement, rotation, position correction and the hand IK hold,
 * and crossfades to the idle clip. Each update checks in a fixed order: drop, another ledge, a
 * left or right shuffle, then a corner transfer toward a camera-relative direction. The first
 * match switches state and ends the update.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class Stationary : Climb_MovementState {
        public Stationary(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            climbAbility.SetStateMachineUpdate(ClimbAbility.StateMachineUpdate.FixedUpdate);
            climbAbility.EnableMovement(true);
            climbAbility.EnableRotation(true);
            climbAbility.EnablePositionCorrection(true);
            climbAbility.HoldIK(true);
            playerAnimator.CrossFade("Climb Stationary", .25f);

        }

        public override void Exit() {
           
        }

        public override void Update() {
            // Dropping is checked before everything else, so it wins even while input is held.
            if (climbAbility.shouldDropFromLedge()) {
                climbAbility.DropFromLedge();
                return;
            }
            // A positive result is read as a ClimbStates value.
            int nextLedgeState = climbAbility.checkForNextLedge();
            if (nextLedgeState > 0) {
                climbAbility.SetClimbState((ClimbAbility.ClimbStates)nextLedgeState);
                return;
            }
            var input = CF2Input.GetAxis("Horizontal");
            var speed = climbAbility.UpdateInput(input);
            // The dead zone is .2 either way: a speed of .15 stays put, .25 starts MoveRight, and
            // -.25 starts MoveLeft.
            if (speed > .2f) {
                climbAbility.SetClimbState(ClimbAbility.ClimbStates.MoveRight);
                return;
            }
            if (speed < -.2f) {
                climbAbility.SetClimbState(ClimbAbility.ClimbStates.MoveLeft);
                return;
            }
            // Reached only with speed inside ±.2. The horizontal axis goes through getCameraDir,
            // whose sign picks the corner side; zero does nothing.
            var cameraDir = climbAbility.getCameraDir(CF2Input.GetAxis("Horizontal"));
            if(cameraDir > 0) {
                // Any position other than Middle counts as a ledge end where a corner may be
                // taken.
                if(climbAbility.positionState != ClimbAbility.PositionState.Middle) {
                    if (climbAbility.currentLedgeObject.hasCornerNeighbor(true)) {
                        climbAbility.SetClimbState(ClimbAbility.ClimbStates.CornerTransferRight);
                        return;
                    }
                }
            }else if (cameraDir < 0) {
                if (climbAbility.positionState != ClimbAbility.PositionState.Middle) {
                    if (climbAbility.currentLedgeObject.hasCornerNeighbor(false)) {
                        climbAbility.SetClimbState(ClimbAbility.ClimbStates.CornerTransferLeft);
                        return;
                    }
                }
            }
        }
    }
}
