/*
 * Plays a dodge clip chosen by getDodgeAnimation while keeping the weapon raised and movement
 * restricted, then returns to aiming or ends the move. Exit undoes Enter, except that leaving for
 * Aiming keeps look-at off, the weapon raised and the switch button shown, so aiming carries
 * across both states. Update does nothing during a transition or the first 0.2 seconds, then
 * decides by normalized clip time: a latched Fire2 press ends in MoveEnd, jump and roll are
 * allowed from 15%, and Aiming from 35%.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Dodge : Locomotive_MovementState 
	{
		public Dodge(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float waitTime = 0.2f;
		private bool wantsToLeaveAim = false;
		private bool wantsToFire = false;
		private bool wasGrounded = true;

		public override void Enter() {
			locomotiveAbility.EnableWeaponControl(false);
			wantsToLeaveAim = false;

			startTime = Time.time;

			string dodgeAnim = locomotiveAbility.getDodgeAnimation();
			playerAnimator.CrossFade(dodgeAnim, 0.15f, 0, 0f, 0.15f);
			playerAnimator.SetVelocityMultiplier(0.8f);

			AudioManager.GetInstance().PlaySound(playerAnimator.transform, AudioManager.PlayerSoundType.Dodge);
			
			playerAnimator.enableLookAt(false);
			locomotiveAbility.RestrictPlayerMovement(true);
			locomotiveAbility.AimWeapon(true, false);
			locomotiveAbility.SetCamAtDodgePosition();
			locomotiveAbility.UseBuildInMotion(false, false);
			
			In_Game_UI_Controller.GetInstance().ShowSwitchButton(true);
		}

		public override void Exit() {
			locomotiveAbility.EnableWeaponControl(true);
			locomotiveAbility.UseBuildInMotion(false, false);

			if(locomotiveAbility.nextMovementState != LocomotiveAbility.MovementState.Aiming){
				playerAnimator.enableLookAt(true);
				locomotiveAbility.AimWeapon(false, true);
				In_Game_UI_Controller.GetInstance().ShowSwitchButton(false);
			}
			locomotiveAbility.RestrictPlayerMovement(false);
			playerAnimator.SetVelocityMultiplier(-123f);

			locomotiveAbility.setDodgeTime();
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0) || Time.time < startTime + waitTime)
				return;

			// A Fire2 press counts only after 10% of the clip, and once latched it stays set until
			// the next Enter clears it.
			if(!wantsToLeaveAim && CF2Input.GetButtonDown("Fire2")){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.1f){
					wantsToLeaveAim = true; 
				}
			}

			if(wantsToLeaveAim){
				if(playerAnimator.getBaseStateInfo().normalizedTime > 0.35f){
					// With the latch set this clears isAiming and sets isFiring, and returns so
					// later checks in the same frame cannot override the MoveEnd.
					locomotiveAbility.isAiming = !wantsToLeaveAim;
					locomotiveAbility.isFiring = wantsToLeaveAim;
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.MoveEnd, false);
					return;
				}
			}


			// Jump is checked before roll here, the reverse of the order used in Aiming.
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.15f){
				if(locomotiveAbility.shouldJump()){
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.RunJump, false);
					return;
				}
				else if(locomotiveAbility.shouldRoll()){
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Roll, false);
					return;
				}
			}
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.35f){
				// Forward input above 0.2 returns to Aiming from 35% of the clip, and input below
				// 0.2 waits until 65%; input of exactly 0.2 passes neither test.
				if(locomotiveAbility.inputForwardAmount > 0.2f || (locomotiveAbility.inputForwardAmount < 0.2f && playerAnimator.getBaseStateInfo().normalizedTime > 0.65f)){
					locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Aiming, false);
					return;
				}
			}
		}
	}
}
