
/*
 * Shared base that gives each cover state the animator and cover ability passed to its
 * constructor.
 */
namespace RogueAgents.States.CoverAbilityStates {
    public abstract class Cover_MovementState : State {

        private bool checkAim;
        public PlayerAnimator playerAnimator;
        public CoverAbility coverAbility;

        public Cover_MovementState(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) {
            playerAnimator = _playerAnimator;
            coverAbility = _coverAbility;
        }
    }
}
