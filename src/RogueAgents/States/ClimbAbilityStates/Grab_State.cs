/*
 * Plays a ledge grab and matches the root to the ledge navigator's position, using a different
 * clip, crossfade and timing when the grab starts from the air. Enter enables the character
 * controller and Exit disables it again. Update ignores transition frames and the first 0.1
 * seconds, then moves to climb locomotion once the clip passes the chosen exit time.
 */
using RogueAgents.States;
using RogueAgents.States.ClimbAbilityStates;
using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates
{
	public class Grab_State : Climb_Network_MovementState 
	{
		float grabTime = 0f;
		/// <summary>
		/// Each vector holds match start (x), match target (y) and exit time (z) as normalized clip
		/// times; a grab from the air, for example, matches up to 0.4 and leaves at 0.6.
		/// </summary>
		Vector3 climbUpValues, airClimbUpValues, climbValues;

		public Grab_State(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, ClimbAbility _climbAbility) : base(_playerAnimator, _networkPlayer, _climbAbility){
			climbUpValues = new Vector3(0f, 0.65f, 0.95f);
			airClimbUpValues = new Vector3(0f, 0.4f, 0.6f);
		}

		public override void Enter() {
			grabTime = Time.time;
			climbAbility.EnableCharacterController(true);
			float animStartOffset = 0f;

			ledgePoint = climbAbility.ledgeNavigator.myTransform.position;
			climbValues = (climbAbility.fromAir) ? airClimbUpValues : climbUpValues;

			string animName = (climbAbility.fromAir) ? "Grab Ledge Air" : "Grab Ledge";
			float animCrossFade = (climbAbility.fromAir) ? 0.15f : 0.1f;
			ClimbAbility.MatchMotionData data = new ClimbAbility.MatchMotionData
			{
				animationName = animName,
				crossfadeTime = animCrossFade,
				animationStartOffset = animStartOffset,
				matchPosition = ledgePoint,
				matchRotation = Quaternion.identity,
				avatarTarget = AvatarTarget.Root,
				matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1f, 1f, 1f), 0f),
				startNormalizedTime = climbValues.x,
				targetNormalizedTime = climbValues.y,
			};
			climbAbility.StartMatchMotion(data);
		}


		public override void Exit() {
			climbAbility.EnableCharacterController(false);
		}

		public override void Update() {
			if(playerAnimator.isInTransition(0) || Time.time < grabTime + 0.1f)
				return;

			if(playerAnimator.getBaseStateInfo().normalizedTime > climbValues.z){
				climbAbility.SetNetworkClimbState(ClimbAbility.NetworkClimbState.Locomotion, false);
				return;
			}
		}
	}
}
