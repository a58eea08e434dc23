/*
 * Animator state behaviour that turns root motion on when its state starts and off once the
 * state's normalized time passes offTime.
 */
using UnityEngine;

public class RootMotionRangeBlender : StateMachineBehaviour
{
    public float offTime;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.applyRootMotion = true;
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (animator.applyRootMotion)
        {
            // normalizedTime counts loops, so offTime 0.5 stops root motion halfway through the
            // first play and 1.5 stops it halfway through the second.
            if (stateInfo.normalizedTime > offTime)
            {
                animator.applyRootMotion = false;
            }
        }

        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }
}
