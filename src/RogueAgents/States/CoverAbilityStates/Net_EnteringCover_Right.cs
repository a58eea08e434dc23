/*
 * Plays the right cover-entry animation, then switches the cover state to locomotion once the clip
 * is nearly done or the networked player pushes forward hard enough.
 */
using UnityEngine;


namespace RogueAgents.States.CoverAbilityStates
{
    public class Net_EnteringCover_Right : Cover_Network_MovementState
    {
        public float startTime;
        public Net_EnteringCover_Right(PlayerAnimator _playerAnimator, NetworkPlayer _networkPlayer, CoverAbility _coverAbility) : base(_playerAnimator, _networkPlayer, _coverAbility)
        {
        }

        public override void Enter()
        {
            startTime = Time.time;
            playerAnimator.CrossFade("Entering Cover Right", 0.15f, 0, 0.15f);
        }

        public override void Exit()
        {
        }

        public override void Update()
        {
            // Skip the checks while layer 0 is mid-transition, so clip progress is only read after
            // the blend has settled.
            if (playerAnimator.isInTransition(0))
            {
                return;
            }

            // Leave after 90% of the clip, or when forward input exceeds 0.30; for example, an
            // input of 0.35 cuts the entry short.
            if (playerAnimator.getBaseStateInfo().normalizedTime > 0.9f
                || networkPlayer.forwardAmount > 0.30f)
            {
                coverAbility.SetNetworkNetworkState(CoverAbility.NetworkCoverState.Locomotion);
                return;
            }
        }
    }
}
