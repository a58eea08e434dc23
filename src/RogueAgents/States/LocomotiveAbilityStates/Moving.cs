/*
 * Steady movement state that frees movement and enables weapon control, and leaves on aim, loss of
 * forward input below 0.2, roll or jump, checked in that order and with no timeout.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Moving : Locomotive_MovementState 
	{
		public Moving(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		public override void Enter() {
			locomotiveAbility.RestrictPlayerMovement(false);
			locomotiveAbility.EnableWeaponControl(true);
			// When the Move Start clip is still current, no crossfade is issued and that clip
			// keeps playing.
			if(playerAnimator.currentClipName != "Move Start")
				playerAnimator.CrossFade("Moving", 0.1f);
		}


		public override void Exit() {
		}


		public override void Update() {
			if(locomotiveAbility.shouldAim()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
				return;
			}
			if(locomotiveAbility.inputForwardAmount < 0.2f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveEnd, false);
				return;
			}

			if(locomotiveAbility.shouldRoll()){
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
