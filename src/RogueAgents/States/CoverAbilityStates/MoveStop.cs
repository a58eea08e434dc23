/*
 * A cover state whose Enter, Exit and Update all do nothing, so it neither changes the character
 * nor moves on by itself.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class MoveStop : Cover_MovementState {
        public MoveStop(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {

        }

        public override void Enter() {
        }

        public override void Exit() {
        }

        public override void Update() {
        }
    }
}
