/*
 * Animator state behaviour that, on entering an attack state, clears BreakAttack and sets
 * IsAttacking when the animated object's root is tagged Player, Enemy or NPC. Other root tags
 * leave IsAttacking unchanged. Player roots also need an AttackEvent on the animator's own
 * transform.
 */
using UnityEngine;
using Multiverse.LORLEDOR;

public class AttackBeginAnimationEvent : StateMachineBehaviour {
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("BreakAttack", false);
		if (animator.transform.root.CompareTag("Player")) {
			if (animator.transform.GetComponent<AttackEvent>().m_weapon is Obj_Base_MeleeWeapon) {
				animator.SetBool("IsAttacking", true);
			}
			else if (animator.transform.GetComponent<AttackEvent>().m_weapon is Obj_Base_RangedWeapon) {
				animator.SetBool("IsAttacking", true);
			}
			else {
				animator.SetBool("IsAttacking", true);
			}

		} else if (animator.transform.root.CompareTag("Enemy") || animator.transform.root.CompareTag("NPC")) {
			animator.SetBool("IsAttacking", true);
		}
	}
}
