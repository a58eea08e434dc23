/*
 * Base for the locomotion states, holding the animator and locomotive ability given at
 * construction, which each subclass uses in Enter, Exit and Update.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.LocomotiveAbilityStates
{
	public abstract class Locomotive_MovementState : State
	{
		public PlayerAnimator playerAnimator;
		public LocomotiveAbility locomotiveAbility;
		private bool checkAim = false;

		public Locomotive_MovementState(PlayerAnimator _playerAnimator, LocomotiveAbility _locomotiveAbility)
		{
			playerAnimator = _playerAnimator;
			locomotiveAbility = _locomotiveAbility;
		}
	}
}
