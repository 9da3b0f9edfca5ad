/*
 * Draws the editor grid and an optional selection rectangle with immediate-mode GL lines after the
 * camera it sits on has rendered. GridManager adds it to the main camera and writes its public
 * fields: cell size and material at setup, width and height through SetGridDraw, and the frame
 * corners and flag through DrawSelectedFrame and CloseSelectedFrame. Awake reads the editor's
 * edit-pattern flag once, and when that flag is off nothing is drawn, frame included.
 */
using UnityEngine;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class GridDraw : MonoBehaviour
            {
                [HideInInspector]
                public Material LineMaterial;
                [HideInInspector]
                public float m_cellSize;
                [HideInInspector]
                public int m_width;
                [HideInInspector]
                public int m_height;
                [HideInInspector]
                public bool m_isDrawSelectFrame = false;
                [HideInInspector]
                public Vector3 m_beginPos;
                [HideInInspector]
                public Vector3 m_endPos;

                private bool m_isEditPattern = false;

                /// <summary>
                /// When the camera object is active, Awake runs inside GridManager's AddComponent
                /// call, before GridManager assigns LineMaterial, so at that point the fallback to
                /// the grid manager's material is what fills it.
                /// </summary>
                private void Awake()
                {
                    if (MonoSingleton<MapEditor>.Instance.m_editPattern)
                    {
                        if (null == LineMaterial)
                        {
                            LineMaterial = MonoSingleton<MapEditor>.Instance.m_gridManager.m_lineMaterial;
                        }
                        m_isEditPattern = true;
                    }
                    else
                    {
                        m_isEditPattern = false;
                    }
                }

                //When the scene is over, execute Draw Function
                void OnPostRender()
                {
                    // Vertices go through the rendering camera's matrices, so these coordinates
                    // are world positions on the y = 0 plane.
                    if (m_isEditPattern)
                    {
                        LineMaterial.SetPass(0);
                        GL.Begin(GL.LINES);

                        // A width of N cells needs N + 1 boundary lines. With cell size 1 a width
                        // of 3 puts lines at x = -0.5, 0.5, 1.5 and 2.5, so cells are centred on
                        // whole coordinates; the -0.5 offset is fixed and does not scale with
                        // m_cellSize.
                        for (int i = 0; i <= m_width; ++i)
                        {
                            //draw a vertical line,(x,0,0) --> (x,0,z)
                            GL.Vertex3(i * m_cellSize - 0.5f, 0, -0.5f);
                            GL.Vertex3(i * m_cellSize - 0.5f, 0, m_height * m_cellSize - 0.5f);
                        }

                        for (int i = 0; i <= m_height; ++i)
                        {
                            //draw a horizontal line,(0,0,z) --> (x,0,z)
                            GL.Vertex3(-0.5f, 0, i * m_cellSize - 0.5f);
                            GL.Vertex3(m_width * m_cellSize - 0.5f, 0, i * m_cellSize - 0.5f);
                        }

                        // GL.LINES joins only each vertex pair, so the four edges are emitted as
                        // separate pairs and each corner is repeated. The box is axis-aligned at y
                        // 0, spanning m_beginPos to m_endPos with their y ignored.
                        if (m_isDrawSelectFrame)
                        {
                            GL.Color(Color.green);
                            GL.Vertex3(m_beginPos.x, 0, m_beginPos.z);
                            GL.Vertex3(m_beginPos.x, 0, m_endPos.z);

                            GL.Vertex3(m_beginPos.x, 0, m_endPos.z);
                            GL.Vertex3(m_endPos.x, 0, m_endPos.z);

                            GL.Vertex3(m_endPos.x, 0, m_endPos.z);
                            GL.Vertex3(m_endPos.x, 0, m_beginPos.z);

                            GL.Vertex3(m_endPos.x, 0, m_beginPos.z);
                            GL.Vertex3(m_beginPos.x, 0, m_beginPos.z);
                        }

                        GL.End();
                    }
                }
            }
        }
    }
}
