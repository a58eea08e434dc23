/*
 * Aims out past the left side of cover. Enter crossfades to the left aim pose, aims with side -1,
 * and enables aim transition, position correction and weapon control. Update leaves cover if
 * asked, runs ButtonHandler, and goes to AimTransition when shouldAim reports -1. Unlike
 * AimCenter, Exit keeps CoverPoint.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class AimLeft : Cover_MovementState {
        public AimLeft(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
            playerAnimator.CrossFade("Cover Aim Left", .1f);
            // Side values are -1 here, 0 for center and 1 for right; Exit passes false with 0.
            coverAbility.AimWeapon(true, -1);

            coverAbility.EnableAimTransition(true);
            coverAbility.EnablePositionCorrection(true);
            coverAbility.EnableWeaponControl(true);
        }

        public override void Exit() {
            coverAbility.EnableWeaponControl(false);
            coverAbility.AimWeapon(false, 0);
        }

        public override void Update() {
            if (coverAbility.shouldExitCover()) {
                coverAbility.ExitCover();
                return;
            }
            coverAbility.ButtonHandler();
            if (coverAbility.shouldAim() == -1) {
                coverAbility.SetCoverState(CoverAbility.CoverState.AimTransition, false);
                return;
            }
            
        }
    }
}
