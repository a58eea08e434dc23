/*
 * Airborne state. Enter blends to the fall animation with a fixed-time crossfade, and Update
 * returns to free locomotion as soon as the ability reports that the character is grounded.
 */
using UnityEngine;

namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class FallLocomotionState : Locomotive_Network_MovementState
    {
        public FallLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            playerAnimator.CrossFadeInFixedTime("Fall", 0.15f, 0, 0, 0.15f);
        }

        public override void Exit()
        {
        }

        public override void Update()
        {
            // This is checked every frame, so the state exits on the first grounded frame.
            if (locomotiveAbility.grounded)
            {
                locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.FreeLocomotion);
            }
        }
    }

}
