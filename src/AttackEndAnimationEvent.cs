/*
 * Animator state behaviour that, on entering the end-of-attack state, clears IsAttacking,
 * IsShooting and Attack. It then broadcasts AttackAnimationFinish through the EventManager
 * singleton, with the animator's AttackType integer under the key AttackType.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR;

public class AttackEndAnimationEvent : StateMachineBehaviour, IDistributor {
	public string m_eventName = "AttackAnimationFinish";
	public string m_eventType {
		get {
			return m_eventName;
		}
		set {}
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo,int layerIndex)
	{
		animator.SetBool("IsAttacking", false);
		animator.SetBool("IsShooting", false);
		animator.SetBool("Attack", false);
		Hashtable hash = new Hashtable();
		hash.Add("AttackType", animator.GetInteger("AttackType"));
		// The event name is a literal here, so editing m_eventName changes only what m_eventType
		// reports, not what gets dispatched.
		MonoSingleton<Multiverse.LORLEDOR.EventManager>.Instance.DispatchEvent("AttackAnimationFinish", hash);
	}

	public void RegisterDistributor() {
	}

	public void RemoveDistributor() {
	}
}
