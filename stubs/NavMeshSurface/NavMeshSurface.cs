// Stand-in for Unity's NavMeshComponents package: the NavMeshSurface component, with the coroutine
// MyUpdateNavmesh() that the project added to it. The navmesh is a flat plane with no obstacles
// (stubs/UnityEngine/AI/NavMesh.cs), so baking builds nothing: it only records that the surface has
// data. NavMesh queries do not consult it (the game never asks before baking).
using System;
using System.Collections;

namespace UnityEngine.AI {
    public class NavMeshSurface : MonoBehaviour {
        [NonSerialized] bool m_baked;

        /// <summary>Whether Bake or MyUpdateNavmesh ran since the last RemoveData (the stand-in's own).</summary>
        public bool baked { get { return m_baked; } }

        public void Bake() { m_baked = true; }

        public void RemoveData() { m_baked = false; }

        /// <summary>The project's update of the navmesh as a coroutine: it completes after one frame.</summary>
        public IEnumerator MyUpdateNavmesh() {
            yield return null;
            m_baked = true;
        }
    }
}
