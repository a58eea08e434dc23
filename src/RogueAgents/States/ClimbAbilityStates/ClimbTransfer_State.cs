/*
 * Moves the climber along the wall with a clip chosen by ledge angle, matching the root to the
 * ledge navigator's position over the first half of the clip. Network position updates are off
 * while it plays and are set from CanMove on exit. Update ignores transition frames and returns to
 * climb locomotion once the clip passes 95%.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates
{
	public class ClimbTransfer_State : Climb_Network_MovementState 
	{
		public ClimbTransfer_State(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility) : base(_playerAnimator, _networkPlayer, _climbAbility){}

		public override void Enter() {
			networkPlayer.ShouldUpdatePosition(false);
			ledgePoint = climbAbility.ledgeNavigator.myTransform.position;

			// The clip name is "Wall_Climb_" followed by ledgeAngle, so every angle value needs an
			// animator state with that name.
			ClimbAbility.MatchMotionData data = new ClimbAbility.MatchMotionData
			{
				animationName = "Wall_Climb_" + climbAbility.ledgeAngle,
				crossfadeTime = 0.1f,
				animationStartOffset = 0f,
				matchPosition = ledgePoint,
				matchRotation = Quaternion.identity,
				avatarTarget = AvatarTarget.Root,
				matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1f, 1f, 1f), 0f),
				startNormalizedTime = 0.0f,
				targetNormalizedTime = 0.5f,
			};
			climbAbility.StartMatchMotion(data);
		}

		public override void Exit() {
			networkPlayer.ShouldUpdatePosition(climbAbility.CanMove());
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0))
				return;
		
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.95f){
				climbAbility.SetNetworkClimbState(ClimbAbility.NetworkClimbState.Locomotion, false);
				return;
			}
		}
	}
}
