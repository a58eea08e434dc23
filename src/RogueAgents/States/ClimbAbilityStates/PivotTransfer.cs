/*
 * Plays "Climb Pivot" while matching the root to the navigator's body position and the ledge's
 * facing over the first 70% of the clip. Enter records the entry time and moves the ability's
 * state machine to LateUpdate. Update's only exit is Stationary, whose Enter sets FixedUpdate
 * again. Exits wait for the transition to end, the pivot clip to be current, .35 s since entry and
 * 70% of the clip.
 */
using UnityEngine;
using ControlFreak2;

namespace RogueAgents.States.ClimbAbilityStates {
    public class PivotTransfer : Climb_MovementState {

        private float enterTime;

        public PivotTransfer(PlayerAnimator _playerAnimator, ClimbAbility _climbAbility) : base(_playerAnimator, _climbAbility) {

        }

        public override void Enter() {
            // Time.time is used, so the wait below is in scaled game seconds.
            enterTime = Time.time;
            climbAbility.SetStateMachineUpdate(ClimbAbility.StateMachineUpdate.LateUpdate);
            climbAbility.EnableMovement(false);
            climbAbility.EnableRotation(false);
            climbAbility.EnablePositionCorrection(false);
            ledgePoint = climbAbility.ledgeNavigator.bodyNavigator.position;

            climbAbility.StartMatchMotion(new ClimbAbility.MatchMotionData() {
                animationName = "Climb Pivot",
                crossfadeTime = .1f,
                animationStartOffset = 0f,
                matchPosition = ledgePoint,
                matchRotation = Quaternion.LookRotation(climbAbility.ledgeTransform.forward),
                avatarTarget = AvatarTarget.Root,
                matchTargetWeightMask = new MatchTargetWeightMask(new Vector3(1, 1, 1), 1),
                startNormalizedTime = 0f,
                targetNormalizedTime = .7f
            }, 0);
        }

        public override void Exit() {
        }

        public override void Update() {
            // normalizedTime is read only once "Climb Pivot" itself is the current clip, never
            // from the clip being faded out.
            if (playerAnimator.isInTransition(0) || playerAnimator.currentClipName != "Climb Pivot") {
                return;
            }
            // Example: entering at t = 10.00, no exit is checked before t = 10.35, however far the
            // clip has run.
            if (Time.time > enterTime + .35f) {
                if (playerAnimator.getBaseStateInfo().normalizedTime > .7f) {
                    // UpdateInput is fed only here, after both guards. Leaves at 95% or when its
                    // speed magnitude exceeds .1 in either direction.
                    if (playerAnimator.getBaseStateInfo().normalizedTime > .95f || Mathf.Abs(climbAbility.UpdateInput(CF2Input.GetAxis("Horizontal"))) > .1f) {
                        climbAbility.SetClimbState(ClimbAbility.ClimbStates.Stationary);
                    }
                }
            }
        }
    }
}
