/*
 * Cover locomotion state with no behaviour of its own: Enter, Exit and Update are empty, and the
 * entering-cover states switch here when their entry ends.
 */
using UnityEngine;


namespace RogueAgents.States.CoverAbilityStates
{
    public class Net_Locomotion : Cover_Network_MovementState
    {
        public Net_Locomotion(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility) : base(_playerAnimator, _networkPlayer, _coverAbility)
        {
        }

        public override void Enter()
        {
        }

        public override void Exit()
        {
        }

        public override void Update()
        {
        }
    }
}
