/*
 * Locomotion state for moving while aiming. Enter and Exit treat Dodge as a continuation of
 * aiming: coming from Dodge uses a longer crossfade and skips the aim sound, and leaving for Dodge
 * keeps look-at off, the weapon raised and the switch button shown. Update leaves aiming as soon
 * as shouldAim is false, and otherwise checks dodge, roll and jump in that order.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Aiming : Locomotive_MovementState 
	{
		public Aiming(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}


		public override void Enter() {
			bool playAimSound = false;

			playerAnimator.enableLookAt(false);
			locomotiveAbility.RestrictPlayerMovement(false);

			float animTime = (locomotiveAbility.lastMovementState == LocomotiveAbility.MovementState.Dodge) ? 0.25f : .15f;
			playerAnimator.CrossFade("Aim Locomotion", animTime);

			In_Game_UI_Controller.GetInstance().ShowSwitchButton(true);
			if( locomotiveAbility.lastMovementState != LocomotiveAbility.MovementState.Dodge){
				AudioManager.GetInstance().PlaySound(playerAnimator.transform, AudioManager.PlayerSoundType.Aim);
				playAimSound = true;
			}
			// The second argument is true exactly when the aim sound was played just above.
			locomotiveAbility.AimWeapon(true, playAimSound);
		}


		public override void Exit() {
			if(locomotiveAbility.nextMovementState != LocomotiveAbility.MovementState.Dodge){
				playerAnimator.enableLookAt(true);
				locomotiveAbility.AimWeapon(false, true);
				In_Game_UI_Controller.GetInstance().ShowSwitchButton(false);
			}
		}


		public override void Update() {
			if(!locomotiveAbility.shouldAim()){
				// Forward input above 0.2 restarts movement, and 0.2 or less, including exactly
				// 0.2, returns to Stationary.
				if(locomotiveAbility.inputForwardAmount > 0.2f)
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveStart, false);
				else
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Stationary, false);
				return;
			}

			if(locomotiveAbility.shouldDodge()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Dodge, false);
				return;
			}
			else if(locomotiveAbility.shouldRoll()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Roll, false);
				return;
			}
			else if(locomotiveAbility.shouldJump()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.RunJump, false);
				return;
			}
		}
	}
}
