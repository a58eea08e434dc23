/*
 * Networked dodge. For a fixed 0.4 seconds the character moves by root motion through its
 * character controller instead of by synced positions. It then returns to aim locomotion, or to
 * falling if the character is airborne. Enter and Exit switch the same movement settings in
 * opposite directions, so any change to one must be mirrored in the other.
 */
using UnityEngine;
using RogueAgents;

namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class DodgeLocomotionState : Locomotive_Network_MovementState
    {
        float startTime;
        /// <summary>
        /// Seconds the dodge lasts before Update picks the next state.
        /// </summary>
        float dodgeTime = 0.4f;

        public DodgeLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            locomotiveAbility.EnableCharacterController(true);
            // Stop applying the network position while root motion drives the controller, so only
            // the animation moves the character.
            networkPlayer.ShouldUpdatePosition(false);
            playerAnimator.UseRootMotion(true);
            string dodgeAnimation = locomotiveAbility.getDodgeAnimation();
            AudioManager.GetInstance().PlaySound(playerAnimator.transform, AudioManager.PlayerSoundType.Roll);
            playerAnimator.SetVelocityMultiplier(0.8f);

            playerAnimator.CrossFade(dodgeAnimation, 0.15f, 0, 0, 0.15f);
            startTime = Time.time;
            locomotiveAbility.UseBuildInMotion(false, false);
            locomotiveAbility.EnableNetMovement(true);
        }

        public override void Exit()
        {
            locomotiveAbility.EnableCharacterController(false);
            playerAnimator.UseRootMotion(false);
            networkPlayer.ShouldUpdatePosition(true);
            locomotiveAbility.UseBuildInMotion(false, false);
            locomotiveAbility.EnableNetMovement(false);
        }

        public override void Update()
        {
            // Example: if the state is entered at t=10.0, it ends on the first frame after t=10.4,
            // and isFalling chooses Fall over AimLocomotion.
            if (Time.time > startTime + dodgeTime)
            {
                if(!locomotiveAbility.isFalling)
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.AimLocomotion);
                else
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.Fall);
            }
        }
    }

}
