/*
 * Plays a turn-on-the-spot clip with rotation and movement locked and root motion forced on, then
 * continues into MoveStart or MoveEnd. Update ignores transition frames and lets aim, roll and
 * jump interrupt at any point. It releases the rotation lock once at 25% of the clip and leaves at
 * 57.5%, choosing MoveStart when forward input is above 0.2. Exit undoes the locks, resets the
 * pivot and copies live forward input into the animator.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Pivot : Locomotive_MovementState 
	{
		/// <summary>
		/// Set once the rotation lock is released, so the release happens only once per entry;
		/// Enter clears it.
		/// </summary>
		public bool hasSetRotation;

		public Pivot(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility)
		{
		}

		public override void Enter() {
			hasSetRotation = false;
			playerAnimator.SetVelocityMultiplier(0.5f);
			locomotiveAbility.RestrictPlayerRotation(true, true);
			locomotiveAbility.RestrictPlayerMovement(true);
			locomotiveAbility.UseBuildInMotion(false, true);
			playerAnimator.CrossFade("Move Turn", 0.1f, 0, 0f);

		}


		public override void Exit() {
			playerAnimator.SetVelocityMultiplier(-123f);
			locomotiveAbility.RestrictPlayerRotation(false, false);
			locomotiveAbility.RestrictPlayerMovement(false);
			locomotiveAbility.UseBuildInMotion(false, true);
			locomotiveAbility.ResetPivot();

			playerAnimator.SetFloat("forwardAmount", locomotiveAbility.inputForwardAmount);
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0))
				return;

			if(locomotiveAbility.shouldAim()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
				return;
			}

			if(!playerAnimator.isUsingRootMotion()){
				playerAnimator.UseRootMotion(true);
			}

			if(locomotiveAbility.shouldRoll()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Roll, false);
				return;
			}
			else if(locomotiveAbility.shouldJump()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.RunJump, false);
				return;
			}

			// Example: at 0.6 normalized time with input 0.5 the turn continues into MoveStart,
			// and with input 0.1 it ends in MoveEnd. Both branches return, so the rotation release
			// below only runs before 57.5%.
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.575f && locomotiveAbility.inputForwardAmount > 0.2f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveStart, false);
				return;
			}
			else if(playerAnimator.getBaseStateInfo().normalizedTime > 0.575f){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveEnd, false);
				return;
			}

			if(!hasSetRotation){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.25f){
					locomotiveAbility.RestrictPlayerRotation(false, false);
					hasSetRotation = true;
				}
			}
		}
	}
}
