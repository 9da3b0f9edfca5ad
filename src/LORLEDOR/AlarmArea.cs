/*
 * Fades a mesh in over a set time and then destroys its own game object. CreateAlarmArea must be
 * called first: it caches the MeshFilter and MeshRenderer, assigns the mesh and material, zeroes
 * "_Alpha" and sets isStart. Only after that does FixedUpdate run anything.
 */
using LumenWorks.Framework.IO.Csv;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR
{
    public class AlarmArea : MonoBehaviour
    {
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;
        float currentTime, stayTime;
        bool isStart;

        // Use this for initialization
        void Start()
        {

        }

        void FixedUpdate()
        {
            if (isStart)
            {
                // Alpha is elapsed time over stayTime. With stayTime 2 and 0.02 s steps it reaches
                // 0.5 after 50 steps. A stayTime of zero or less destroys the object on the first
                // step.
                if (currentTime < stayTime)
                {
                    meshRenderer.material.SetFloat("_Alpha", currentTime / stayTime);
                    currentTime += Time.fixedDeltaTime;
                }
                else
                {
                    isStart = false;
                    DestroySelf();
                }
            }
        }

        public void CreateAlarmArea(float _stayTime, Mesh _mesh, Material _material)
        {
            meshFilter = GetComponent<MeshFilter>();
            meshRenderer = GetComponent<MeshRenderer>();

            currentTime = 0;
            meshFilter.mesh = _mesh;
            meshRenderer.material = _material;
            stayTime = _stayTime;
            isStart = true;
            meshRenderer.material.SetFloat("_Alpha", 0);
        }

        void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
