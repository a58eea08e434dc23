/*
 * Idle cover pose on the right side. Enter enables movement and position correction and crossfades
 * to the right stationary clip. Each update leaves cover first, then takes any aim state shouldAim
 * returns, then starts moving once UpdateInput's speed leaves the ±.2 dead zone.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class Stationary_Right : Cover_MovementState {
        public Stationary_Right(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
            coverAbility.EnableMovement(true);
            coverAbility.EnablePositionCorrection(true);
            playerAnimator.CrossFade("Cover Stationary Right", .15f);

        }

        /// <summary>
        /// Movement stays enabled after this state; the moving states turn it off in their own
        /// Exit.
        /// </summary>
        public override void Exit() {
            
        }

        public override void Update() {
            if (coverAbility.shouldExitCover()) {
                coverAbility.ExitCover();
                return;
            }
            int nextState = coverAbility.shouldAim();
            if (nextState != -1) {
                coverAbility.SetCoverState((CoverAbility.CoverState)(nextState), true);
                return;
            }

            var speed = coverAbility.UpdateInput(CF2Input.GetAxis("Horizontal"));
            // A speed of exactly .2 or -.2 stays idle; -.21 starts MovingLeft.
            if (speed > .2f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.MovingRight, false);
                return;
            } else if (speed < -.2f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.MovingLeft, false);
                return;
            }
        }
    }
}
