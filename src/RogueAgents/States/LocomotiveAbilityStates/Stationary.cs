/*
 * Idle state with movement restricted and weapon control on. Update leaves for Aiming, for
 * MoveStart on forward input above 0.2, or for a standing jump, in that order.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Stationary : Locomotive_MovementState 
	{
		public Stationary(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility)
		{
		}

		public override void Enter() {
			locomotiveAbility.EnableWeaponControl(true);
			locomotiveAbility.RestrictPlayerMovement(true);
			playerAnimator.CrossFade("Stationary", 0.1f);
		}


		public override void Exit() {
			// PivotInit runs on every exit from Stationary, whichever state follows.
			locomotiveAbility.PivotInit();
		}

		public override void Update() {
			if(locomotiveAbility.shouldAim()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
				return;
			}

			if(locomotiveAbility.inputForwardAmount > 0.2f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveStart, false);
				return;
			}
			else if(locomotiveAbility.shouldJump()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.StandJump, false);
				return;
			}
		}
	}
}
