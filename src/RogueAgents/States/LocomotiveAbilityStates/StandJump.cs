/*
 * Plays a standing jump clip and applies JumpUp only 0.2 seconds after entry, then passes to Fall
 * at 95% of the clip, with weapon control off throughout.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class StandJump : Locomotive_MovementState 
	{
		public StandJump(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float animationWaitTime = 0.2f;
		private float waitTime = 1.5f;
		private bool hasJump = false;

		public override void Enter() {
			hasJump = false;
			startTime = Time.time;
			playerAnimator.CrossFade("StandJump", 0.15f);

			locomotiveAbility.EnableWeaponControl(false);
		}


		public override void Exit() {
			locomotiveAbility.EnableWeaponControl(true);
		}


		public override void Update() {
			// This check sits above the transition guard, so the delayed jump fires even while the
			// animator is still crossfading into StandJump.
			if(!hasJump && Time.time > startTime + animationWaitTime){
				hasJump = true;
				locomotiveAbility.JumpUp(LocomotiveAbility.MovementState.StandJump);
			}

			if(playerAnimator.isInTransition(0))
				return;

			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.95f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Fall, false);
				return;
			}
		}
	}
}
