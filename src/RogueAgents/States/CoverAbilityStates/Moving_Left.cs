/*
 * Moves the character left along cover, with movement enabled only for the state's lifetime. Each
 * update gives leaving cover first priority, then any aim state shouldAim returns. It then reads
 * speed from UpdateInput: zero stops in Stationary_Left, positive turns to Stationary_Right, and
 * negative keeps moving.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class Moving_Left : Cover_MovementState {
        public Moving_Left(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
            coverAbility.EnableMovement(true);
            playerAnimator.CrossFade("Cover Move Left", .15f);

        }

        public override void Exit() {
            coverAbility.EnableMovement(false);
        }

        public override void Update() {
            if (coverAbility.shouldExitCover()) {
                coverAbility.ExitCover();
                return;
            }
            int nextState = coverAbility.shouldAim();
            if (nextState != -1) {
                // shouldAim's non -1 result is cast directly to a CoverState.
                coverAbility.SetCoverState((CoverAbility.CoverState)(nextState), true);
                return;
            }
            var input = CF2Input.GetAxis("Horizontal");
            var speed = coverAbility.UpdateInput(input);
            if (speed == 0f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.Stationary_Left, false);
            }else if (speed > 0f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.Stationary_Right, false);
            }
        }
    }
}
