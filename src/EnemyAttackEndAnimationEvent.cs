/*
 * Animator state behaviour that clears IsAttacking whenever its state is entered.
 */
using UnityEngine;
using Multiverse.LORLEDOR;

public class EnemyAttackEndAnimationEvent : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("IsAttacking", false);
	}
}
