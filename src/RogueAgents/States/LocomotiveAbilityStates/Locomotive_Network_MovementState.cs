/*
 * Base for the locomotive network states. Its constructor stores the animator, the locomotive
 * ability and the networked player, which the subclasses use in Enter, Update and Exit.
 */
using UnityEngine;
namespace RogueAgents.States.LocomotiveAbilityStates
{
    public abstract class Locomotive_Network_MovementState : State
    {
        public PlayerAnimator playerAnimator;
        public LocomotiveAbility locomotiveAbility;
        public NetworkPlayer networkPlayer;

        public Locomotive_Network_MovementState(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, LocomotiveAbility _locomotiveAbility)
        {
            playerAnimator = _playerAnimator;
            locomotiveAbility = _locomotiveAbility;
            networkPlayer = _networkPlayer;
        }
    }
}
