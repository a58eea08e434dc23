/*
 * Idle climb state: Enter sets network position updates from CanMove and crossfades to the
 * stationary climb clip, and since Update is empty, leaving depends on a state change requested
 * elsewhere.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates
{
	public class Locomotion_State : Climb_Network_MovementState 
	{
		public Locomotion_State(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility) : base(_playerAnimator, _networkPlayer, _climbAbility){
		}

		public override void Enter() {
			networkPlayer.ShouldUpdatePosition(climbAbility.CanMove());
			playerAnimator.CrossFade("Climb Stationary", 0.08f);
		}

		public override void Exit() {
		}

		public override void Update() {
		}
	}
}
