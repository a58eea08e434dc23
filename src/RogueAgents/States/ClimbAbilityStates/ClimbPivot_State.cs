/*
 * Plays a pivot clip while the climb ability matches the body root to the ledge navigator's
 * position, then returns to climb locomotion once the clip is nearly done. Enter turns network
 * position updates off and rotation updates on, and Exit sets position updates back from CanMove.
 * Update skips frames spent in a transition, turns root motion on if it is off, and leaves at 95%
 * of the clip.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;
namespace RogueAgents.States.ClimbAbilityStates

{
	public class ClimbPivot_State : Climb_Network_MovementState 
	{
		public ClimbPivot_State(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility) : base(_playerAnimator, _networkPlayer, _climbAbility){}

		public override void Enter() {
			networkPlayer.ShouldUpdatePosition(false);
			networkPlayer.ShouldUpdateRotation(true);
			ledgePoint = climbAbility.ledgeNavigator.myTransform.position;
			// Matching runs from the start of the clip to 70% of it, and the weight mask matches
			// all three position axes with zero rotation weight.
			ClimbAbility.MatchMotionData data = new ClimbAbility.MatchMotionData
			{
				animationName = "Climb Pivot",
				crossfadeTime = 0.1f,
				animationStartOffset = 0f,
				matchPosition = ledgePoint,
				matchRotation = Quaternion.identity,
				avatarTarget = AvatarTarget.Root,
				matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1f, 1f, 1f), 0f),
				startNormalizedTime = 0.0f,
				targetNormalizedTime = 0.7f,
			};
			climbAbility.StartMatchMotion(data);
		}

		public override void Exit() {
			networkPlayer.ShouldUpdatePosition(climbAbility.CanMove());
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0))
				return;

			if(!playerAnimator.usingRootMotion)
				playerAnimator.UseRootMotion(true);
		
			if(playerAnimator.getBaseStateInfo().normalizedTime > 0.95f){
				climbAbility.SetNetworkClimbState(ClimbAbility.NetworkClimbState.Locomotion, false);
				return;
			}
		}
	}
}
