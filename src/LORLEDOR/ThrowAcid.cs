/*
 * Behavior tree action in which a boss drops a series of acid pools on its target. OnStart halts
 * the nav agent, faces the target and plays a charge animation. Every snapTime seconds, until
 * dropNum drops have started, OnUpdate launches a coroutine. Each coroutine marks the target's
 * current position with an alarm circle, waits alarmTime, then plays a sound and spawns an acid
 * effect there. The task succeeds once isDone is set, restarting its cooldown and clearing its
 * flag.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using UnityEngine.AI;
using DG.Tweening;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Control Boss Throw Acid.")]
    [TaskCategory("LORLEDOR")]
    public class ThrowAcid : Action
    {
        [Tooltip("The acid poor prefab")]
        public SharedGameObject acidPoorPrefab;
        [Tooltip("The target")]
        public SharedGameObject target;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        [Tooltip("current CD")]
        public SharedFloat currThrowAcidCD;
        [Tooltip("is ThrowAcid")]
        public SharedBool isThrowAcid;
        public int dropNum = 3;
        [Tooltip("CD")]
        public float throwAcidCD;
        private float currTime;
        public float alarmTime = 1f;
        public float snapTime = 1f;
        public float acidRadius = 1f;

        private int currDropNum;
        private bool isDone;
        private UnityEngine.AI.NavMeshAgent navMeshAgent;

        private Vector3[] newVertices;
        private Vector2[] newUV;
        private int[] newTriangles;
        private Mesh aMesh;
        private Material aMaterial;

        public override void OnStart()
        {
            // All per-run state is reset here, so a re-entered task counts from zero.
            currDropNum = 0;
            isDone = false;
            currTime = 0f;
            navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            navMeshAgent.isStopped = true;

            Vector3 dir = target.Value.transform.position - transform.position;
            dir = new Vector3(dir.x, 0, dir.z).normalized;
            if (dir != Vector3.zero)
            {
                faceDirection.Value = dir;
            }
            Vector2 targetDir = new Vector2(dir.x, dir.z);

            GetComponent<AnimationController>().SetAnimation(AnimationType.Charge, Vector2.down, 1);
        }


        public override TaskStatus OnUpdate()
        {
            currTime += Time.deltaTime;
            // With snapTime 1 and dropNum 3, drops start about 1, 2 and 3 seconds in, and no
            // further drop starts after the third.
            if (currTime >= snapTime && currDropNum < dropNum)
            {
                currTime = 0f;
                currDropNum += 1;
                // Each coroutine reads currDropNum when its wait ends, not when it starts. isDone
                // therefore becomes true as soon as any coroutine finishes after the last drop has
                // been started.
                StartCoroutine(CreateAcidPool());
            }

            if (isDone)
            {
                // The cooldown restart and flag reset happen only on this success path.
                currThrowAcidCD.Value = throwAcidCD;
                isThrowAcid.Value = false;
                return TaskStatus.Success;
            }
            return TaskStatus.Running;

        }

        IEnumerator CreateAcidPool()
        {
            Debug.Log("aaaaa");

            // The target's position is captured before the wait, so the pool lands where the
            // target stood when warned, even if it has moved.
            Vector3 towardPosition = target.Value.transform.position;
            CreateAlarmArea(towardPosition);

            yield return new WaitForSeconds(alarmTime);

            MonoSingleton<AudioManager>.Instance.PlaySound("PoisonFall");

            MonoSingleton<FXManager>.Instance.CreateFX("AcidPoor", towardPosition);

            if (currDropNum >= dropNum)
            {
                isDone = true;
            }



        }

        private void CreateAlarmArea(Vector3 startPosition)
        {
            float angle = 0f;
            float angleEnd = 360f;
            Vector3 pos = acidRadius * Vector3.right;
            float angleOffset = -angleEnd * Mathf.PI / 180 * 0.5f;
            // The fan is built as in the summon warning. The ring starts at about (-acidRadius,
            // 0.2, 0) from the centre, and 36 ten-degree slices close the circle.
            Vector3 tempPos = new Vector3(pos.x * Mathf.Cos(angleOffset) - pos.z * Mathf.Sin(angleOffset), 0.2f, pos.x * Mathf.Sin(angleOffset) + pos.z * Mathf.Cos(angleOffset));
            newVertices = new Vector3[(int)angleEnd / 10 + 2];
            newVertices[0] = startPosition;
            newVertices[1] = tempPos + startPosition;

            for (int i = 0; i < (int)angleEnd / 10; i++)
            {
                angle = (i + 1) * 10 * Mathf.PI / 180;
                newVertices[i + 2] = new Vector3(tempPos.x * Mathf.Cos(angle) - tempPos.z * Mathf.Sin(angle), 0.2f, tempPos.x * Mathf.Sin(angle) + tempPos.z * Mathf.Cos(angle));
                newVertices[i + 2] += startPosition;
            }

            newTriangles = new int[3 * ((int)angleEnd / 10)];
            for (int i = 0; i < (int)angleEnd / 10; i++)
            {
                newTriangles[i * 3] = 0;
                newTriangles[i * 3 + 1] = i + 2;
                newTriangles[i * 3 + 2] = i + 1;
            }
            aMesh = new Mesh();
            aMesh.vertices = newVertices;
            aMesh.triangles = newTriangles;

            aMaterial = new Material(Shader.Find("Custom/AlarmArea"));

            // The throw sound plays when the warning appears, before the PoisonFall sound at
            // impact.
            MonoSingleton<AudioManager>.Instance.PlaySound("PoisonShoot");

            AlarmArea tempAlarmArea = Instantiate(MonoSingleton<ObjectManager>.Instance.m_alarmArea).GetComponent<AlarmArea>();
            tempAlarmArea.CreateAlarmArea(alarmTime, aMesh, aMaterial);
        }

        private void DropAcid(Vector3 position)
        {
            Instantiate(acidPoorPrefab.Value, position, acidPoorPrefab.Value.transform.rotation);
        }
    }
}
