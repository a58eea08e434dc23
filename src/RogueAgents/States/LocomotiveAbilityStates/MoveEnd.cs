/*
 * Plays the stopping clip at a reduced velocity multiplier and settles into Stationary after 0.5
 * seconds unless something else takes over first. Update checks in priority order: aim, renewed
 * forward input above 0.2, the timeout, then roll and a standing jump.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class MoveEnd : Locomotive_MovementState 
	{
		public MoveEnd(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float waitTime = 0.5f;
		private float startTime = 0f;

		public override void Enter() {
			playerAnimator.SetVelocityMultiplier(0.4f);
			playerAnimator.CrossFade("Move End", 0.1f);
			startTime = Time.time;
		}


		public override void Exit() {
			playerAnimator.SetVelocityMultiplier(-123f);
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
			if(Time.time > startTime + waitTime){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Stationary, false);
				return;
			}

			// Roll and jump can only trigger within the first 0.5 seconds, because the timeout
			// check returns before them.
			if(locomotiveAbility.shouldRoll()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Roll, false);
				return;
			}
			else if(locomotiveAbility.shouldJump()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.StandJump, false);
				return;
			}
		}
	}
}
