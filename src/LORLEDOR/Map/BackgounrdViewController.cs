/*
 * Singleton that parallax-scrolls the background ground. Init caches the map centre and starts at
 * the camera's position. Move_Background_Ground places the ground at the given position, pushed
 * away from the centre in proportion to its distance.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Map 
{ 
    public class BackgounrdViewController : MonoSingleton<BackgounrdViewController>
    {
        private Vector2 m_mapCenter;    //Map中心點

        public float m_background_Ground_Movespeed; //控制背景的地板
        private Vector2 m_offset = Vector2.zero;//草皮偏移
        public void Init()
        {
            m_mapCenter = new Vector2(MonoSingleton<ObjectManager>.Instance.m_mapWidth / 2, MonoSingleton<ObjectManager>.Instance.m_mapHeight / 2);// 取得Map中心
            transform.position = MonoSingleton<CameraBehaviour>.Instance.transform.position;
        }

        public void Move_Background_Ground(Vector3 _position)
        {
            //控制背景的地板

            m_offset.x = (_position.x  - m_mapCenter.x) * m_background_Ground_Movespeed;
            // For a 100 × 80 map the centre is (50, 40). Position x 60, z 30 with speed 0.5 gives
            // an offset of (5, −5), so the ground sits at (65, 0, 25). Init must run first, or the
            // centre stays (0, 0).
            m_offset.y = (_position.z  - m_mapCenter.y) * m_background_Ground_Movespeed;
            transform.position = new Vector3(_position.x + m_offset.x, 0, _position.z + m_offset.y);
        }
    }
}
