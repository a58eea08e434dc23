/*
 * Plays the slide into cover on the right side. Enter turns off weapon control and position
 * correction, skips into the clip by an amount based on coverDistancePercent, and starts a
 * position-only root match to CoverPoint. After 65% of the clip, Update may hand off to an aim or
 * move state. At 80% it settles into Stationary_Right. Exit hard-resets the match and turns
 * position correction back on.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class EnteringCover_Right : Cover_MovementState {
        private float t;

        public EnteringCover_Right(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {
            // Cached once at construction and used in Enter to record the start position.
            myTransform = _coverAbility.GetTransform();
        }

        private Transform myTransform;
        private float startTime;
        private Vector3 startPosition;

        public override void Enter() {
            t = 0f;
            coverAbility.EnableWeaponControl(false);

            startPosition = myTransform.position;
            coverAbility.EnablePositionCorrection(false);
            // Example: a percent of .1 gives 0, .35 gives .1, and .7 gives .15. The match windows
            // are then .15–.35, .25–.45 and .3–.5.
            startTime = coverAbility.coverDistancePercent < .2d ? 0f : coverAbility.coverDistancePercent < .5f ? .1f : .15f;

            coverAbility.StartMatchMotion(new CoverAbility.MatchMotionData {
                animationName = "Entering Cover Right",
                crossfadeTime = .1f,
                animationStartOffset = startTime,
                matchPosition = coverAbility.CoverPoint,
                matchRotation = Quaternion.identity,
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 0f),
                startNormalizedTime = startTime + .15f,
                targetNormalizedTime = startTime + .35f
            });
        }

        public override void Exit() {
            coverAbility.HardResetMatchMotion();
            coverAbility.EnablePositionCorrection(true);
        }

        public override void Update() {
            if (playerAnimator.isInTransition(0)) {
                return;
            }
            // Unlike the left entry, this threshold is a fixed .65 whatever startTime is, which
            // leaves aim or move input the span from .65 to .8.
            if (playerAnimator.getBaseStateInfo().normalizedTime > .15f + .5f) {
                int nextState = coverAbility.shouldAim();
                if (nextState != -1) {
                    coverAbility.SetCoverState((CoverAbility.CoverState)(nextState), true);
                    return;
                }
                var speed = coverAbility.UpdateInput(CF2Input.GetAxis("Horizontal"));
                // Any nonzero speed starts moving here, with none of the ±.2 dead zone the
                // stationary states use.
                if (speed > 0f) {
                    coverAbility.SetCoverState(CoverAbility.CoverState.MovingRight, false);
                    return;
                } else if (speed < 0f) {
                    coverAbility.SetCoverState(CoverAbility.CoverState.MovingLeft, false);
                    return;
                }                
            }
            // Checked even before the .65 threshold is reached.
            if (playerAnimator.getBaseStateInfo().normalizedTime > .8f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.Stationary_Right, false);
                return;
            }
        }
    }
}
