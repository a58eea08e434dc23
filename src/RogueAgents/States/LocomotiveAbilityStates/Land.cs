/*
 * Plays a standing or running landing, picked by forward input at entry, then chooses the next
 * locomotion state using time gates measured from entry, with weapon control off until exit.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Land : Locomotive_MovementState 
	{
		public Land(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float waitTime = 0.4f;
		float stateWaitTime = 0.5f;

		private float startTime = 0f;
		private bool isStandLand = false;

		public override void Enter() {
			startTime = Time.time;

			// Input of exactly 0.2 counts as running.
			if(locomotiveAbility.inputForwardAmount < 0.2f){
				isStandLand = true;
				playerAnimator.CrossFade("Stand Land", 0.15f, 0, 0f, 0.1f);
			}
			else{
				isStandLand = false;
				locomotiveAbility.RestrictPlayerMovement(false);
				playerAnimator.CrossFade("Run Land", 0.15f, 0, 0f, 0.1f);
			}

			locomotiveAbility.EnableWeaponControl(false);
		}


		public override void Exit() {
			locomotiveAbility.EnableWeaponControl(true);
		}


		public override void Update() {
			if(locomotiveAbility.shouldRoll()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Roll, false);
				return;
			}

			// shouldAimHard returns a code: 1 sets isFiring, any other positive value sets
			// isAiming, and zero or less means no aim. Aiming is honoured only after 0.1 seconds.
			int shouldAim = locomotiveAbility.shouldAimHard();
			if(shouldAim > 0 && Time.time > startTime + 0.1f){
				if(shouldAim == 1)
					locomotiveAbility.isFiring = true;
				else
					locomotiveAbility.isAiming = true;
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
				return;
			}

			if(locomotiveAbility.shouldJump() && Time.time > startTime + 0.3f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.RunJump, false);
				return;
			}

			// Example: after a run landing with input dropping to 0.1, Stationary follows at 0.5
			// seconds; with input above 0.2, a stand landing goes to MoveStart at once, while a
			// run landing waits 0.4 seconds.
			if(locomotiveAbility.inputForwardAmount < 0.2f && Time.time > startTime + stateWaitTime){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Stationary, false);
				return;
			}
			else if(Time.time > startTime + waitTime || isStandLand){
				if(locomotiveAbility.inputForwardAmount > 0.2f){
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveStart, false);
					return;
				}
			}
		}
	}
}
