/*
 * Sets up and drives the editor grid on the main camera. Init, in edit pattern only, adds GridDraw
 * and MapEditorCameraMove to the serialized camera object and hands GridDraw the cell size and
 * line material. The other methods only write GridDraw fields, so they need Init to have added
 * that component first. DrawSelectedFrame sorts a dragged rectangle's corners before showing it,
 * and CloseSelectedFrame hides it again.
 */
using UnityEngine;

namespace Multiverse
{
    namespace LORLEDOR
    {
        namespace Map
        {
            public class GridManager : MonoBehaviour
            {
                public Material m_lineMaterial;

                [SerializeField]
                private GameObject m_mainCamera;
                /// <summary>
                /// Fixed at 1 and copied into GridDraw only by Init; it sets line spacing but not
                /// GridDraw's fixed -0.5 offset.
                /// </summary>
                private int m_cellSize = 1;

                //Init Grid, add some components on MainCamera.
                public void Init()
                {
                    if (MonoSingleton<MapEditor>.Instance.m_editPattern)
                    {
                        //Add a component to the main camera.
                        if (null != m_mainCamera)
                        {
                            m_mainCamera.AddComponent<GridDraw>();
                            // These values are written after AddComponent has already run
                            // GridDraw's Awake.
                            m_mainCamera.GetComponent<GridDraw>().m_cellSize = m_cellSize;
                            m_mainCamera.GetComponent<GridDraw>().LineMaterial = m_lineMaterial;
                            m_mainCamera.AddComponent<MapEditorCameraMove>();
                        }
                        else
                        {
                            Debug.LogError("Cannot find main camera!!");
                        }
                    }
                }

                /// <summary>
                /// Sizes are in cells; GridDraw draws one more line than each count.
                /// </summary>
                public void SetGridDraw(int _mapWidth,int _mapHeight)
                {
                    m_mainCamera.GetComponent<GridDraw>().m_width = _mapWidth;
                    m_mainCamera.GetComponent<GridDraw>().m_height = _mapHeight;
                }

                /// <summary>
                /// The four branches turn any drag direction into begin = (smallest x, smallest z)
                /// and end = (largest x, largest z), both at y 0. A drag from (3, 0, 1) to (1, 0,
                /// 4) takes the second branch and gives begin (1, 0, 1) and end (3, 0, 4). Equal
                /// coordinates go to the first branch that matches and give the same box.
                /// </summary>
                public void DrawSelectedFrame(Vector3 _beginPos, Vector3 _endPos)
                {
                    Vector3 tmpBeginPos = Vector3.zero;
                    Vector3 tmpEndPos = Vector3.zero;

                    if (_beginPos.x <= _endPos.x && _beginPos.z <= _endPos.z) //先起点后终点
                    {
                        tmpBeginPos = new Vector3(_beginPos.x, 0, _beginPos.z);
                        tmpEndPos = new Vector3(_endPos.x, 0, _endPos.z);
                    }
                    else if (_beginPos.x >= _endPos.x && _beginPos.z <= _endPos.z) //后起点先终点X
                    {
                        tmpBeginPos = new Vector3(_endPos.x, 0, _beginPos.z);
                        tmpEndPos = new Vector3(_beginPos.x, 0, _endPos.z);
                    }
                    else if (_beginPos.x <= _endPos.x && _beginPos.z >= _endPos.z) //前起点后终点Z
                    {
                        tmpBeginPos = new Vector3(_beginPos.x, 0, _endPos.z);
                        tmpEndPos = new Vector3(_endPos.x, 0, _beginPos.z);
                    }
                    else //后起点先终点
                    {
                        tmpBeginPos = new Vector3(_endPos.x, 0, _endPos.z);
                        tmpEndPos = new Vector3(_beginPos.x, 0, _beginPos.z);
                    }

                    m_mainCamera.GetComponent<GridDraw>().m_beginPos = tmpBeginPos;
                    m_mainCamera.GetComponent<GridDraw>().m_endPos = tmpEndPos;
                    m_mainCamera.GetComponent<GridDraw>().m_isDrawSelectFrame = true;
                }

                public void CloseSelectedFrame()
                {
                    m_mainCamera.GetComponent<GridDraw>().m_isDrawSelectFrame = false;
                }
            }
        }
    }
}
