/*
 * Behavior tree action that waits for a shared flag reporting that the current skill has finished.
 * It clears the flag on start and keeps running until something else sets it. It then clears the
 * flag again, restarts the skill cooldown and succeeds.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("NPC Use Skill.")]
    [TaskCategory("LORLEDOR")]
    public class UseSkill : Action
    {
        [Tooltip("The GameObject that the agent is seeking")]
        public SharedGameObject target;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        [Tooltip("current CD")]
        public SharedFloat currSkillCD;
        [Tooltip("CD")]
        public float skillCD;
        [Tooltip("currSkill is done")]
        public SharedBool isCurrentSkillDone;

        public override void OnStart()
        {
            // Clearing first means a flag left over from an earlier skill cannot end this one
            // immediately.
            isCurrentSkillDone.Value = false;
        }

        public override TaskStatus OnUpdate()
        {
            if (isCurrentSkillDone.Value)
            {
                isCurrentSkillDone.Value = false;
                currSkillCD.Value = skillCD;
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }
        }
    }
}
