/*
 * A short bridge from aiming back to a stationary cover pose. Enter records the time and lends
 * aimCoverPoint the current CoverPoint, saving the old value. It picks the right or left
 * stationary clip and next state from lastCoverPosition, or from lastDir when that was Middle.
 * Update leaves cover if asked, otherwise switches to the chosen state after .1 s. Exit restores
 * the saved aimCoverPoint.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class AimTransition : Cover_MovementState {

        private float enterTime;
        /// <summary>
        /// Keeps its value from the previous entry when lastCoverPosition matches none of the five
        /// cases handled in Enter.
        /// </summary>
        CoverAbility.CoverState nextCoverState;
        Vector3 oldCoverPoint;

        public AimTransition(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
            enterTime = Time.time;
            // The saved value is put back in Exit, so the override lasts only while this state
            // runs.
            oldCoverPoint = coverAbility.aimCoverPoint;
            coverAbility.aimCoverPoint = coverAbility.CoverPoint;
            if (coverAbility.lastCoverPosition == CoverAbility.CoverPosition.Middle) {
                // Backdating shortens the wait from the middle: entering at t = 2.00 switches
                // after t = 2.05 instead of 2.10.
                enterTime -= .05f;
                // The right or left stationary state is chosen by lastDir.
                nextCoverState = coverAbility.lastDir > 0 ? CoverAbility.CoverState.Stationary_Right : CoverAbility.CoverState.Stationary_Left;
                // A zero or negative lastDir picks the left pose; the middle case also uses a
                // shorter .2 crossfade than the edges' .25.
                if (coverAbility.lastDir > 0) {
                    playerAnimator.CrossFade("Cover Stationary Right", .2f);
                } else {
                    playerAnimator.CrossFade("Cover Stationary Left", .2f);
                }
            } else if (((coverAbility.lastCoverPosition == CoverAbility.CoverPosition.RightEdge) || (coverAbility.lastCoverPosition == CoverAbility.CoverPosition.RightBlock))) {
                playerAnimator.CrossFade("Cover Stationary Right", .25f);
                nextCoverState = CoverAbility.CoverState.Stationary_Right;
            } else if ((coverAbility.lastCoverPosition == CoverAbility.CoverPosition.LeftEdge || coverAbility.lastCoverPosition == CoverAbility.CoverPosition.LeftBlock)) {
                playerAnimator.CrossFade("Cover Stationary Left", .25f);
                nextCoverState = CoverAbility.CoverState.Stationary_Left;
            }
            coverAbility.EnableAimTransition(true);
        }

        public override void Exit() {
            coverAbility.EnableAimTransition(false);
            coverAbility.aimCoverPoint = oldCoverPoint;
        }

        public override void Update() {
            if (coverAbility.shouldExitCover()) {
                coverAbility.ExitCover();
                return;
            }
            // Only the shouldExitCover check can end this state before the delay has run.
            if (Time.time > enterTime + .1f) {
               coverAbility.SetCoverState(nextCoverState, false);
            }
        }
    }
}
