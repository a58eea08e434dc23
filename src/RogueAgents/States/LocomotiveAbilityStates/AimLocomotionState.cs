/*
 * Aiming-while-moving state. Enter blends into the aim locomotion animation and raises the weapon,
 * and Exit lowers it again. Update is empty, so other code must change the state.
 */
using UnityEngine;
using RogueAgents;

namespace RogueAgents.States.LocomotiveAbilityStates
{
    public class AimLocomotionState : Locomotive_Network_MovementState
    {
        public AimLocomotionState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility) : base(_playerAnimator, _networkPlayer, _locomotiveAbility)
        {
        }

        public override void Enter()
        {
            playerAnimator.CrossFade("Aim Locomotion", 0.15f, 0, 0, 0.15f);
            locomotiveAbility.AimWeapon(true);
        }

        public override void Exit()
        {
            locomotiveAbility.AimWeapon(false);
        }

        public override void Update()
        {
        }
    }
}
