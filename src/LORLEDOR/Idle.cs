/*
 * Runs a Behavior Designer action that keeps an enemy in its idle animation, facing faceDirection.
 * When isFaceToPlayer is set, each update turns the facing toward target on the XZ plane and
 * refreshes the idle animation. OnUpdate always returns Running, so the task ends only when its
 * parent stops it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
	[TaskCategory("LORLEDOR")]
	[TaskDescription("Control enemy idle.")]
	public class Idle : Action
	{
		[Tooltip("The GameObject that the agent is seeking")]
		public SharedGameObject target;
		[Tooltip("The object is forward")]
		public SharedVector3 faceDirection;
		[Tooltip("is face to player or not")]
		public bool isFaceToPlayer;
		AnimationController animationController;

		Vector2 moveDir;
		Vector3 tempDir;
		public override void OnStart()
		{
			moveDir = new Vector2(faceDirection.Value.x, faceDirection.Value.z);
			animationController = GetComponent<AnimationController>();
			animationController.SetAnimation(AnimationType.Idle, moveDir, 0);
		}
		public override TaskStatus OnUpdate()
		{
			if(isFaceToPlayer)
			{
				tempDir = target.Value.transform.position - transform.position;
				tempDir = new Vector3(tempDir.x, 0, tempDir.z).normalized;

				// When target is directly above or on the agent, faceDirection keeps its last
				// value, but the idle animation still gets a zero vector.
				if (tempDir != Vector3.zero)
				{
					faceDirection.Value = tempDir;
				}
				moveDir = new Vector2(tempDir.x, tempDir.z);
				animationController.SetAnimation(AnimationType.Idle, moveDir, 0);
			}
			return TaskStatus.Running;
		}
	}
}
