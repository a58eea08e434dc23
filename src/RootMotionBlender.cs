/*
 * Animator state behaviour that sets the animator's root motion flag to applyRootMotion whenever
 * its state is entered.
 */
using UnityEngine;

public class RootMotionBlender : StateMachineBehaviour
{
    public bool applyRootMotion = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        animator.applyRootMotion = applyRootMotion;
    }
}
