/*
 * Cover state for aiming past the left edge. Enter raises the weapon and blends to the left aim
 * pose, and Exit blends back to the left stationary cover pose and lowers the weapon.
 */
using UnityEngine;

namespace RogueAgents.States.CoverAbilityStates
{
    public class Net_AimLeft : Cover_Network_MovementState
    {
        public Net_AimLeft(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility) : base(_playerAnimator, _networkPlayer, _coverAbility)
        {
        }

        public override void Enter()
        {
            coverAbility.AimWeapon(true);
            playerAnimator.CrossFade("Cover Aim Left", .1f);

        }
        public override void Exit()
        {
            playerAnimator.CrossFade("Cover Stationary Left", .15f);
            coverAbility.AimWeapon(false);
        }

        /// <summary>
        /// Empty, so aiming holds until other code changes the cover state.
        /// </summary>
        public override void Update()
        {
        }
    }
}
