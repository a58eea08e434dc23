/*
 * Base for the climb states, holding the animator, network player and climb ability passed in at
 * construction, which the subclasses' Enter, Exit and Update drive.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates
{
	public abstract class Climb_Network_MovementState : State
	{
		public PlayerAnimator playerAnimator;
		public ClimbAbility climbAbility;
		public NetworkPlayer networkPlayer;

		// The point the state matches the body to, sampled on entry.
		protected Vector3 ledgePoint;

		public Climb_Network_MovementState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility)
		{
			playerAnimator = _playerAnimator;
			climbAbility = _climbAbility;
			networkPlayer = _networkPlayer;
		}
	}
}
