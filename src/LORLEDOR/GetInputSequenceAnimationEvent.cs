/*
 * Animator state hook that asks the UI manager to read input from its input sequence whenever the
 * state is entered.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class GetInputSequenceAnimationEvent : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Multiverse.LORLEDOR.UI.UIManager.Instance.GetInputFromInputSequence();
        }
    }
}
