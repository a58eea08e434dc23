/*
 * Roll state. Enter plays the roll sound and blends to the dodge animation. After 1.15 seconds
 * Update goes to free locomotion, or to falling if the character is airborne. Unlike the dodge
 * state, it changes no movement settings.
 */
using UnityEngine;
using RogueAgents;

namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class RollLocomotionState : Locomotive_Network_MovementState
    {
        float startTime;
        /// <summary>
        /// Seconds the roll lasts; for example, if entered at t=2.0, it ends on the first frame
        /// after t=3.15.
        /// </summary>
        float rollTime = 1.15f;

        public RollLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            AudioManager.GetInstance().PlaySound(playerAnimator.transform, AudioManager.PlayerSoundType.Roll);

            playerAnimator.CrossFade("Dodge", 0.15f, 0, 0, 0.15f);
            startTime = Time.time;
        }

        public override void Exit()
        {
        }

        public override void Update()
        {
            if (Time.time > startTime + rollTime)
            {
                if (!locomotiveAbility.isFalling)
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.FreeLocomotion);
                else
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.Fall);
            }
        }
    }
}
