using UnityEngine;

namespace RogueAgents.States.ClimbAbilityStates {
    /// <summary>
    /// Base for the ledge-hanging states; each subclass shares one PlayerAnimator and ClimbAbility
    /// passed in at construction.
    /// </summary>
    public abstract class Climb_MovementState : State {

        public PlayerAnimator playerAnimator;
        public ClimbAbility climbAbility;

        // The point the state matches the body to, sampled on entry.
        protected Vector3 ledgePoint;

        public Climb_MovementState(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) {
            playerAnimator = _playerAnimator;
            climbAbility = _climbAbility;
        }
    }

}
