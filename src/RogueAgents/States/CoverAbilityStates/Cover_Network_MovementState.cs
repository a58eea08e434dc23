/*
 * Base for the cover states, storing the animator, network player and cover ability given at
 * construction for subclasses to use in Enter, Exit and Update.
 */
using RogueAgents.States;
using RogueAgents.States.CoverAbilityStates;
using UnityEngine;
namespace RogueAgents.States.CoverAbilityStates
{
	public abstract class Cover_Network_MovementState : State 
	{
		public PlayerAnimator playerAnimator;
		public CoverAbility coverAbility;
		public NetworkPlayer networkPlayer;

		public Cover_Network_MovementState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility) 
		{
			playerAnimator = _playerAnimator;
			coverAbility = _coverAbility;
			networkPlayer = _networkPlayer;
		}
	}
}
