/*
 * Resets the animator's "ActionStatus" integer to -1 whenever this state is entered.
 */
using UnityEngine;

public class SkillEndEvent : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("ActionStatus", -1);
    }
}
