/*
 * Default ground state. On entry it picks the idle or move-start animation from the networked
 * player's speed and forward input. Each frame it switches to falling when the ability reports a
 * fall.
 */
using UnityEngine;

namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class FreeLocomotionState : Locomotive_Network_MovementState
    {
        public FreeLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {

            // The character counts as idle only when both values are low; for example, velocity
            // 0.1 with forward 0.3 still plays the move-start animation.
            if (networkPlayer.Velocity < .2f
                && networkPlayer.forwardAmount < .25f)
            {//Idle
                playerAnimator.CrossFade("Stationary", 0.15f, 0, 0, 0.15f);
            }
            else //Move
            {
                playerAnimator.CrossFade("Move Start_R", 0.15f, 0, 0, 0.15f);
            }

        }

        public override void Exit()
        {
        }

        public override void Update()
        {
            if (locomotiveAbility.isFalling)
            {
                locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.Fall);
            }
        }
    }
}
