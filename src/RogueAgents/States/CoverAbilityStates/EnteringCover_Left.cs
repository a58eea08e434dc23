/*
 * Plays the slide into cover on the left side. Enter turns off weapon control and position
 * correction, skips into the clip by an amount based on coverDistancePercent, and starts a
 * position-only root match to CoverPoint. Past a start-dependent point, Update may hand off to an
 * aim or move state. At 80% it settles into Stationary_Left. Exit hard-resets the match and turns
 * position correction back on.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.CoverAbilityStates {
    public class EnteringCover_Left : Cover_MovementState {
        private float t;

        public EnteringCover_Left(PlayerAnimator _playerAnimator, CoverAbility _coverAbility) : base(_playerAnimator, _coverAbility) {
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

            // Example: a percent of .1 gives .1, .35 gives .2, and .7 gives .3. The match windows
            // are then .2–.35, .3–.45 and .4–.55.
            startTime = coverAbility.coverDistancePercent < .2d ? .1f : coverAbility.coverDistancePercent < .5f ? .2f : .3f;

            coverAbility.StartMatchMotion(new CoverAbility.MatchMotionData {
                animationName = "Entering Cover Left",
                crossfadeTime = .1f,
                animationStartOffset = startTime,
                matchPosition = coverAbility.CoverPoint,
                matchRotation = Quaternion.identity,
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 0f),
                startNormalizedTime = startTime + .1f,
                targetNormalizedTime = startTime + .25f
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

            // The threshold is startTime + .45, which gives .55, .65 or .75. All are below .8, so
            // aim or move input always gets a window before the settle.
            if (playerAnimator.getBaseStateInfo().normalizedTime > startTime - .1f + .55f) {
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
            // Checked even before the threshold is reached.
            if (playerAnimator.getBaseStateInfo().normalizedTime > .8f) {
                coverAbility.SetCoverState(CoverAbility.CoverState.Stationary_Left, false);
                return;
            }

        }
    }
}
