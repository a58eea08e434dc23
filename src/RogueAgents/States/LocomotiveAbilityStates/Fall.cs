/*
 * Plays a falling clip and moves to Land shortly after the ability first reports ground contact,
 * with weapon control off for the whole fall.
 */
using UnityEngine;
using ControlFreak2;
using RogueAgents.States;
using RogueAgents.States.LocomotiveAbilityStates;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public class Fall : Locomotive_MovementState 
	{
		public Fall(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility): base(_playerAnimator, _locomotiveAbility){}

		private float startTime = 0f;
		private float waitTime = 1.5f;
		private float groundedTime = 0f;
		private bool isGrounded = false;

		public override void Enter() {
			isGrounded = false;
			startTime = Time.time;

			// Long Fall is chosen only when the previous ability was Vault and this fall began
			// within 0.5 seconds of abilityEnterTime.
			if(locomotiveAbility.getLastAbility() == PlayerController.AbilityType.Vault && Time.time < locomotiveAbility.abilityEnterTime + 0.5f)
				playerAnimator.CrossFade("Long Fall", 0.15f, 0, 0f, 0.15f);
			else
				playerAnimator.CrossFade("Fall", 0.15f, 0, 0f, 0.15f);

			locomotiveAbility.EnableWeaponControl(false);		
		}


		public override void Exit() {
			locomotiveAbility.EnableWeaponControl(true);
		}


		public override void Update() {
			// Once set, isGrounded stays true even if grounded drops again, so Land is requested
			// 0.15 seconds after the first contact.
			if(isGrounded && Time.time > groundedTime + 0.15f)
				locomotiveAbility.SetMovementState(LocomotiveAbility.MovementState.Land, false);

			if(!isGrounded && locomotiveAbility.grounded){
				groundedTime = Time.time;
				isGrounded = true;
			}
		}
	}
}
