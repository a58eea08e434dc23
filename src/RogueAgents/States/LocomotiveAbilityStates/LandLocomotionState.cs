/*
 * Landing state. Enter plays a standing or running land animation depending on networked speed.
 * Update returns to free locomotion after 0.4 seconds, or as soon as the character is grounded.
 */
using UnityEngine;
namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class LandLocomotionState : Locomotive_Network_MovementState
    {
        float startTime;
        float waitTime = 0.4f;
        float stateWaitTime = 0.5f;
        public LandLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            startTime = Time.time;


            // A velocity below 0.2 counts as standing, the same threshold the jump state uses.
            if (networkPlayer.Velocity < .2f)
            {
                playerAnimator.CrossFade("Stand Land", 0.15f, 0, 0, 0.15f);
            }
            else //Move
            {
                playerAnimator.CrossFade("Run Land", 0.15f, 0, 0, 0.15f);
            }

        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // Either condition is enough: if grounded is already true on entry, the state leaves
            // on its first Update.
            if (Time.time > startTime + waitTime
                || locomotiveAbility.grounded)
            {
                locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.FreeLocomotion);
                return;
            }
        }
    }
}
