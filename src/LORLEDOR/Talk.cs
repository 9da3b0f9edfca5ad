/*
 * Behavior tree action that sets the NPC to idle, facing the shared face direction, and starts a
 * talk with the configured type, event name and talk name.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using UnityEngine.AI;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Control NPC talk.")]
    [TaskCategory("LORLEDOR")]
    public class Talk : Action
    {
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        [Tooltip("The object is forward")]
        public TalkType talkType;
        [Tooltip("The object is forward")]
        public string eventName;
        [Tooltip("The object is forward")]
        public string talkName;
        private Obj_Base_NPC NPC;

        public override void OnStart()
        {
            NPC = GetComponent<Obj_Base_NPC>();

            // Only x and z are used, mapping the ground-plane facing onto the 2D animation
            // direction.
            Vector2 targetDir = new Vector2(faceDirection.Value.x, faceDirection.Value.z);
            GetComponent<AnimationController>().SetAnimation(AnimationType.Idle, targetDir, 0);

            NPC.Talk(talkType, eventName, talkName);
        }
    }
}
