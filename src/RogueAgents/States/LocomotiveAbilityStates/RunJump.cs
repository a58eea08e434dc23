/*
 * Starts a running jump at once through JumpUp and plays the RunJump clip with weapon control off.
 * It hands over to Fall when the clip passes 95%, ignoring frames spent in a transition.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class RunJump : Locomotive_MovementState 
	{
		public RunJump(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float waitTime = 1.5f;

		public override void Enter() {
			// Unlike StandJump, the jump is applied on entry rather than after a delay.
			locomotiveAbility.JumpUp(LocomotiveAbility.MovementState.RunJump);
			startTime = Time.time;

			playerAnimator.CrossFade("RunJump", 0.15f);

			locomotiveAbility.EnableWeaponControl(false);		
		}


		public override void Exit() {
			locomotiveAbility.EnableWeaponControl(true);
		}


		public override void Update() {
			if(playerAnimator.isInTransition(0))
				return;

			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.95f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Fall, false);
				return;
			}
		}
	}
}
