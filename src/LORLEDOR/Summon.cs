/*
 * Behavior tree action in which a boss summons one follower at its own position after showing a
 * warning circle. OnStart halts the nav agent, turns the shared face direction toward the target
 * and launches a coroutine. The coroutine draws the alarm area, waits alarmTime, plays a sound,
 * spawns the prefab and hands the shared summon list to the new Believer. OnUpdate reports Running
 * until the coroutine sets isDone, and OnEnd restarts the cooldown and clears the summoning flag.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using System.Collections.Generic;

namespace Multiverse.LORLEDOR
{
    [TaskDescription("Control Boss Summon.")]
    [TaskCategory("LORLEDOR")]
    public class Summon : Action
    {
        [Tooltip("The target")]
        public SharedGameObject target;
        [Tooltip("The summon prefab")]
        public SharedGameObject summonPrefab;
        [Tooltip("The summon prefab")]
        public SharedGameObjectList summonObjects;
        [Tooltip("The object is forward")]
        public SharedVector3 faceDirection;
        [Tooltip("current CD")]
        public SharedFloat currSummonCD;
        [Tooltip("is ExploreGas")]
        public SharedBool isSummon;
        [Tooltip("current summon number")]
        public SharedInt currentSummonNum;
        public int summonNum = 2;
        [Tooltip("CD")]
        public float summonCD;
        public float alarmTime = 0.5f;
        public float radius = 00.5f;
        private bool isDone;
        private UnityEngine.AI.NavMeshAgent navMeshAgent;

        private Vector3 summonPostion;
        private Vector3[] newVertices;
        private Vector2[] newUV;
        private int[] newTriangles;
        private Mesh aMesh;
        private Material aMaterial;
        private GameObject summonObject;

        public override void OnStart()
        {
            isDone = false;
            navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            // Nothing in this task resumes the agent, so it stays stopped afterwards.
            navMeshAgent.isStopped = true;

            Vector3 dir = target.Value.transform.position - transform.position;
            dir = new Vector3(dir.x, 0, dir.z).normalized;
            // A target straight above or on the agent gives a zero vector, and the previous face
            // direction is kept.
            if (dir != Vector3.zero)
            {
                faceDirection.Value = dir;
            }
            Vector2 targetDir = new Vector2(dir.x, dir.z);

            // The position is captured at start, so the follower appears where the boss stood when
            // the summon began.
            summonPostion = transform.position;
            StartCoroutine(WaitAndDoSummon(radius, alarmTime, summonPostion));
        }


        public override TaskStatus OnUpdate()
        {
            if (isDone)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            currSummonCD.Value = summonCD;
            isSummon.Value = false;
        }

        /// <summary>
        /// Dos the summon.
        /// </summary>
        IEnumerator WaitAndDoSummon(float radius, float alarmTime, Vector3 position)
        {
            CreateAlarmArea(alarmTime, radius, position);

            yield return new WaitForSeconds(alarmTime);

            MonoSingleton<AudioManager>.Instance.PlaySound("CallFollower");

            summonObject = Instantiate(summonPrefab.Value, position, summonPrefab.Value.transform.rotation);

            summonObjects.Value.Add(summonObject);
            // The follower is added to the list first and then given that same list instance,
            // which holds every follower summoned so far.
            summonObject.GetComponent<Believer>().summonList = summonObjects.Value;
            summonObject.GetComponent<Believer>().SetRival();
            isDone = true;
        }

        /// <summary>
        /// Create the alarm area.
        /// </summary>
        private void CreateAlarmArea(float alarmTime, float radius, Vector3 startPosition)
        {
            float angle = 0f;
            float angleEnd = 360f;
            Vector3 pos = radius * Vector3.right;
            float angleOffset = -angleEnd * Mathf.PI / 180 * 0.5f;
            // angleOffset is -180 degrees in radians, so tempPos rotates (radius, 0, 0) to about
            // (-radius, 0.2, 0). The ring therefore starts on the opposite side of the centre, 0.2
            // above it.
            Vector3 tempPos = new Vector3(pos.x * Mathf.Cos(angleOffset) - pos.z * Mathf.Sin(angleOffset), 0.2f, pos.x * Mathf.Sin(angleOffset) + pos.z * Mathf.Cos(angleOffset));
            // The mesh is a fan of 36 ten-degree slices. Vertex 0 is the centre and vertices 1 to
            // 37 lie on the rim; vertex 37 lands back on vertex 1 and closes the circle.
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
                // Each triangle is the centre, the next rim vertex and the current rim vertex;
                // slice 0 is (0, 2, 1). This winding sets the mesh's front face.
                newTriangles[i * 3] = 0;
                newTriangles[i * 3 + 1] = i + 2;
                newTriangles[i * 3 + 2] = i + 1;
            }
            aMesh = new Mesh();
            aMesh.vertices = newVertices;
            aMesh.triangles = newTriangles;

            aMaterial = new Material(Shader.Find("Custom/AlarmArea"));
            AlarmArea tempAlarmArea = Instantiate(MonoSingleton<ObjectManager>.Instance.m_alarmArea).GetComponent<AlarmArea>();
            tempAlarmArea.CreateAlarmArea(alarmTime, aMesh, aMaterial);
        }
    }
}
