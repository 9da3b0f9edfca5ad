// Stand-in for Unity's NavMeshComponents package: the NavMeshSurface component, with the coroutine
// MyUpdateNavmesh() that the project added to it. The navmesh is a flat plane with no obstacles
// (stubs/UnityEngine/AI/NavMesh.cs): baking records only the area that the surface's box covers
// then (the walkable ground that MapManagement switches on for the bake), whose edge an agent does
// not walk past. NavMesh queries do not consult it (the game never asks before baking).
using System;
using System.Collections;

namespace UnityEngine.AI {
    public class NavMeshSurface : MonoBehaviour {
        [NonSerialized] bool m_baked;
        [NonSerialized] Bounds m_area;

        /// <summary>Whether Bake or MyUpdateNavmesh ran since the last RemoveData (the stand-in's own).</summary>
        public bool baked { get { return m_baked; } }

        public void Bake() { m_baked = true; Collect(); }

        public void RemoveData() { m_baked = false; }

        /// <summary>The project's update of the navmesh as a coroutine: it completes after one frame.</summary>
        public IEnumerator MyUpdateNavmesh() {
            Collect();
            yield return null;
            m_baked = true;
        }

        void Collect() {
            BoxCollider box = GetComponent<BoxCollider>();
            m_area = box != null ? box.bounds : new Bounds();
        }

        /// <summary>Whether the point (on the x/z plane) lies on the navmesh: within the area of a baked surface,
        /// or anywhere while none has data.</summary>
        public static bool Walkable(Vector3 p) {
            bool any = false;
            foreach (Object o in Engine.FindAll(typeof(NavMeshSurface), false)) {
                var s = (NavMeshSurface)o;
                if (!s.m_baked) continue;
                any = true;
                if (p.x >= s.m_area.min.x && p.x <= s.m_area.max.x && p.z >= s.m_area.min.z && p.z <= s.m_area.max.z) return true;
            }
            return !any;
        }
    }
}
