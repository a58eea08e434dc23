/*
 * Jump state. Enter records the jump time on the ability and plays a standing or running jump
 * depending on speed. After 1.5 seconds Update hands off to the fall state, which waits for the
 * ground.
 */
using UnityEngine;
namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class JumpLocomotionState : Locomotive_Network_MovementState
    {
        float startTime;
        /// <summary>
        /// Seconds before the jump always yields to Fall, whether or not the character is still
        /// airborne.
        /// </summary>
        float waitTime = 1.5f;
        public JumpLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            
            startTime = Time.time;
            locomotiveAbility.SetJumpTime();

            if (networkPlayer.Velocity < .2f)
                playerAnimator.CrossFade("StandJump", 0.15f, 0, 0, 0.15f);
            else //Move
                playerAnimator.CrossFade("RunJump", 0.15f, 0, 0, 0.15f);

        }

        public override void Exit()
        {
        }

        public override void Update()
        {
            if (Time.time > startTime + waitTime)
            {
                locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.Fall);
                return;
            }
        }
    }
}
