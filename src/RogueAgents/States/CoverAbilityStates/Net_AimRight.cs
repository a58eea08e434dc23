/*
 * Cover state for aiming past the right edge. Enter raises the weapon and blends to the right aim
 * pose, and Exit lowers the weapon and blends back to the right stationary cover pose.
 */
using UnityEngine;

namespace RogueAgents.States.CoverAbilityStates
{
    public class Net_AimRight : Cover_Network_MovementState
    {
        public Net_AimRight(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility) : base(_playerAnimator, _networkPlayer, _coverAbility)
        {
        }

        public override void Enter()
        {
            coverAbility.AimWeapon(true);
            playerAnimator.CrossFade("Cover Aim Right", .1f);

        }
        public override void Exit()
        {
            coverAbility.AimWeapon(false);
            playerAnimator.CrossFade("Cover Stationary Right", .15f);
        }

        /// <summary>
        /// Empty, so aiming holds until other code changes the cover state.
        /// </summary>
        public override void Update()
        {
        }
    }
}
