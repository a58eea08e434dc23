/*
 * Plays a roll with a scaled controller and weapon control off, lowering the velocity multiplier
 * while airborne. Update latches Fire1 and Fire2 presses made after 25% of the clip and turns them
 * into Aiming at 70%. It allows a running jump after 0.75 seconds, and otherwise leaves by clip
 * time or a 1.2 second cap through ExitToLoco.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Roll : Locomotive_MovementState 
	{
		public Roll(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float dodgeTime = 1.2f;
		private float jumpTime = 0.75f;
		private bool wantsToAim = false;
		private bool wantsToFire = false;
		private bool wasGrounded = true;

		public override void Enter() {
			AudioManager.GetInstance().PlaySound(playerAnimator.transform, AudioManager.PlayerSoundType.Roll, 0.1f);
			playerAnimator.CrossFade("Dodge", 0.15f);
			playerAnimator.SetVelocityMultiplier(0.85f);
			startTime = Time.time;
			locomotiveAbility.EnableWeaponControl(false);
			wantsToAim = false;
			wantsToFire = false;
			wasGrounded = true;

			locomotiveAbility.ScaleController(true);
		}


		public override void Exit() {
			playerAnimator.SetVelocityMultiplier(-123f);
			locomotiveAbility.EnableWeaponControl(true);
			locomotiveAbility.ScaleController(false);
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0))
				return;

			// wasGrounded is reset to true in Enter, to match the 0.85 set there.
			if(wasGrounded != locomotiveAbility.grounded){
				// Leaving the ground drops the multiplier to 0.45, and touching down again
				// restores 0.85.
				playerAnimator.SetVelocityMultiplier(wasGrounded ? 0.45f : 0.85f);
				wasGrounded = locomotiveAbility.grounded;
			}

			if(Time.time > startTime + jumpTime && locomotiveAbility.shouldJump()){
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.RunJump, false);
				return;
			}

			if(!wantsToAim && CF2Input.GetButtonDown("Fire2")){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.25f){
					wantsToAim = true; 
				}
			}
			if(!wantsToFire && CF2Input.GetButtonDown("Fire1")){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.25f){
					wantsToFire = true; 
				}
			}

			if(wantsToFire || wantsToAim){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.7f){
					locomotiveAbility.isAiming = wantsToAim;
					locomotiveAbility.isFiring = wantsToFire;
					// Returns so the exit checks below cannot override the Aiming in the same frame.
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
					return;
				}
			}

			// Example: with input 0.5 the roll ends in MoveStart at 77% of the clip; with no input
			// it runs to 95% or 1.2 seconds, whichever comes first, then ends in MoveEnd.
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.77f || Time.time > startTime + dodgeTime){
				if(locomotiveAbility.inputForwardAmount > 0.2f){
					ExitToLoco(LocomotiveAbility.MovementState.MoveStart);
					return;
				}
			}
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.95f || Time.time > startTime + dodgeTime){
				ExitToLoco(LocomotiveAbility.MovementState.MoveEnd);
				return;
			}
		
			// Cover entry is checked after the exit tests, so it only fires between 65% and the
			// point where those tests leave, for example 65 to 95 percent with no forward input.
			if(locomotiveAbility.enterCoverAfterDodge){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.65f){
					locomotiveAbility.EnterCover();
					return;
				}
			}
		}

		/// <summary>
		/// Every clip-time or timeout exit goes through here, so a roll that ends while the ability
		/// reports falling goes to Fall instead of the requested state.
		/// </summary>
		private void ExitToLoco(LocomotiveAbility.MovementState stateToHeadTo){
			if(locomotiveAbility.isFalling)
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Fall, false);
			else
				locomotiveAbility.SetMovementState(stateToHeadTo, false);
		}
	}
}
