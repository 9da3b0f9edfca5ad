/*
 * Shows a full-map view by activating or hiding its own GameObject as the UI stack enters, exits,
 * pauses or resumes it. Each activation runs OnEnable, which refits an orthographic camera to the
 * map size that ObjectManager reports.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class BigmapController : UIBase
    {
        public Camera m_bigmapCamera;
        private Vector3 m_mapCenter;

        private int mapScale;

        void OnEnable()
        {
            // The larger map side sets the zoom. For a 100 by 60 map, mapScale is 100, so
            // orthographicSize becomes 52, a vertical view of 104 units.
            mapScale = Mathf.Max(MonoSingleton<ObjectManager>.Instance.m_mapWidth, MonoSingleton<ObjectManager>.Instance.m_mapHeight);

            //根据场景地图大小设置摄像机size，实现地图全览
            m_bigmapCamera.orthographicSize = mapScale * 0.52f;

            //摄像机设置到地图中央
            m_bigmapCamera.transform.position = new Vector3(MonoSingleton<ObjectManager>.Instance.m_mapWidth / 2, m_bigmapCamera.transform.position.y, MonoSingleton<ObjectManager>.Instance.m_mapHeight / 2);
        }

        public override string Name
        {
            get { return "BigmapUI"; }
        }

        public override void DoOnEntering(object obj = null)
        {
            transform.gameObject.SetActive(true);
        }

        public override void DoOnExiting()
        {
            transform.gameObject.SetActive(false);
        }

        public override void DoOnPausing()
        {
            transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resuming shows the view again after pausing hid it.
        /// </summary>
        public override void DoOnResuming()
        {
            transform.gameObject.SetActive(true);
        }
    }
}
