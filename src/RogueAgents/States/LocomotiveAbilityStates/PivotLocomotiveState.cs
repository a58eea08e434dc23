/*
 * Networked turn-in-place. Enter hands movement to root motion through the character controller
 * and freezes network position and rotation, and Update then releases them in steps as the turn
 * clip plays. Rotation sync resumes past 25% of the clip, every root-motion setting is undone past
 * 35%, and past 90% the state moves to aim locomotion or falling. Exit calls cleanup again, so
 * leaving early still restores the settings Enter changed.
 */
using UnityEngine;
using RogueAgents.States.LocomotiveAbilityStates;
namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class PivotLocomotiveState : Locomotive_Network_MovementState
    {
        /// <summary>
        /// Flags that make each release step run once per entry; Enter resets them.
        /// </summary>
        public bool hasSetRotation;
        public bool hasSetPosition;

        float startTime;

        public PivotLocomotiveState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            hasSetRotation = false;
            hasSetPosition = false;

            locomotiveAbility.EnableCharacterController(true);
            networkPlayer.ShouldUpdatePosition(false);
            networkPlayer.ShouldUpdateRotation(false);
            playerAnimator.UseRootMotion(true);
            playerAnimator.SetVelocityMultiplier(0.1f);

            playerAnimator.CrossFade("Move Turn", 0.1f, 0, 0);
            startTime = Time.time;
            locomotiveAbility.UseBuildInMotion(false, true);
            locomotiveAbility.EnableNetMovement(true);
        }

        public override void Exit()
        {
            cleanup();

            playerAnimator.SetVelocityMultiplier(-123);
        }

        public override void Update()
        {
            // Wait for the layer-0 crossfade to settle before reading clip progress.
            if (playerAnimator.isInTransition(0))
            {
                return;
            }   

            if (!hasSetRotation)
            {
                if (playerAnimator.getBaseStateInfo().normalizedTime > 0.25f)
                {
                    networkPlayer.ShouldUpdateRotation(true);
                    hasSetRotation = true;
                }
            }

            if (!hasSetPosition)
            {
                if (playerAnimator.getBaseStateInfo().normalizedTime > 0.35f)
                {

                    cleanup();

                    hasSetPosition = true;
                }
            }

            // Example: at normalizedTime 0.4 both release steps have fired, and the state ends on
            // the first frame past 0.9.
            if (playerAnimator.getBaseStateInfo().normalizedTime > 0.9f)
            {
                if (!locomotiveAbility.isFalling)
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.AimLocomotion);
                else
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.Fall);
            }
        }

        /// <summary>
        /// Reverses each setting Enter made. Update calls it at 35% and Exit calls it again,
        /// setting the same values a second time.
        /// </summary>
        void cleanup()
        {
            locomotiveAbility.EnableCharacterController(false);
            playerAnimator.UseRootMotion(false);
            networkPlayer.ShouldUpdatePosition(true);
            networkPlayer.ShouldUpdateRotation(true);
            locomotiveAbility.UseBuildInMotion(false, false);
            locomotiveAbility.EnableNetMovement(false);
        }
    }
}
