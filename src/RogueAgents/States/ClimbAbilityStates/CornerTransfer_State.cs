/*
 * Climb state whose Enter, Exit and Update are all empty, so entering it changes no animation,
 * network or movement setting and requests no state change of its own.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates
{
	public class CornerTransfer_State : Climb_Network_MovementState 
	{
		public CornerTransfer_State(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility): base(_playerAnimator, _networkPlayer, _climbAbility){}

		public override void Enter() {

		}

		public override void Exit() {

		}

		public override void Update() {
		}
	}
}
