/*
 * Plays the clip for starting to move and hands over to Moving after 0.5 seconds of forward input.
 * Update checks aim first, drops to MoveEnd when forward input falls below 0.2, then checks the
 * timeout, then roll and a running jump.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class MoveStart : Locomotive_MovementState 
	{
		public MoveStart(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float waitTime = 0.5f;

		public override void Enter() {
			locomotiveAbility.RestrictPlayerMovement(false);

			// Coming out of the Move Turn clip that Pivot plays gets a longer 0.2 second
			// crossfade.
			if(playerAnimator.currentClipName == "Move Turn")
				playerAnimator.CrossFade("Move Start", 0.2f, 0, 0f);
			else
				playerAnimator.CrossFade("Move Start", 0.15f, 0, 0f);

			startTime = Time.time;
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
			if(Time.time > startTime + waitTime){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Moving, false);
				return;
			}

			// As in MoveEnd, roll and jump can only trigger before the 0.5 second timeout.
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
