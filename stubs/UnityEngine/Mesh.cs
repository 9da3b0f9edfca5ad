// Stand-in for Unity: Mesh, a plain holder of vertices and triangle indices (nothing is drawn).
// Like Unity, the arrays are copied in and out, so changing a returned array does not change the mesh.
namespace UnityEngine {
    public class Mesh : Object {
        [SerializeField] Vector3[] m_vertices = new Vector3[0];
        [SerializeField] int[] m_triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])(value ?? new int[0]).Clone(); } }
    }
}
