/*
 * Aims over the top of cover. Enter crossfades to the middle aim pose and aims with side 0. It
 * enables aim transition, position correction and weapon control, and shows the switch button.
 * Each update leaves cover if asked, runs ButtonHandler, and goes to AimTransition once shouldAim
 * reports -1. Exit saves the current position and undoes the weapon, aim and button changes.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class AimCenter : Cover_MovementState {
        public AimCenter(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
            playerAnimator.CrossFade("Cover Aim Middle", .1f);
            coverAbility.AimWeapon(true, 0);

            coverAbility.EnableAimTransition(true);
            coverAbility.EnablePositionCorrection(true);
            coverAbility.EnableWeaponControl(true);
            In_Game_UI_Controller.GetInstance().ShowSwitchButton(true);
        }

        public override void Exit() {
            // AimTransition's Enter copies CoverPoint into aimCoverPoint, so the position stored
            // here is what that state starts from.
            coverAbility.CoverPoint = coverAbility.GetTransform().position;

            coverAbility.EnableWeaponControl(false);
            coverAbility.AimWeapon(false, 0);
            In_Game_UI_Controller.GetInstance().ShowSwitchButton(false);
        }

        public override void Update() {
            if(coverAbility.shouldExitCover()) {
                coverAbility.ExitCover();
                return;
            }
            // ButtonHandler runs only after the exit check, so no button is handled on the frame
            // cover is left.
            coverAbility.ButtonHandler();
            
            
            // -1 means aiming has stopped; any other value is an aim state, handled by the states
            // that can start aiming.
            if (coverAbility.shouldAim() == -1) {
                coverAbility.SetCoverState(CoverAbility.CoverState.AimTransition, false);
                return;
            }
            
        }
    }
}
