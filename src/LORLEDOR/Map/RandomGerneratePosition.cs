/*
 * Singleton that places things on random map cells. RandomLocatePlayer moves the UIManager's
 * player to a cell in the middle band of the map that has NavMesh nearby and passes CanContain for
 * grass or earth tiles. RandomPositionAtRightPoint returns a cell that passes CanContain for the
 * given ground types. Each method makes up to 100 random tries and logs an error when all of them
 * fail. With no player, RandomLocatePlayer does nothing.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Multiverse.LORLEDOR.Map
{
    /// <summary>
    /// 負責動態放置場景物件，例如生成的建築物、角色NPC、角色座標
    /// </summary>
    public class RandomGerneratePosition : MonoSingleton<RandomGerneratePosition> 
    {

        [SerializeField]
        private GameObject Player;


        public void RandomGenerateNPCs()
        {
        }

        public void RandomLocatePlayer()
        {
            Transform player = UI.UIManager.Instance.m_player;
            if (null != player)
            {
                NavMeshHit hit;
                hit = new NavMeshHit();
                Vector3 _temp;
                int _count = 100;
                // _gap 0.3 keeps a 30% margin on each side: a 100-wide map draws x between 30 and
                // 70, floored to a whole cell.
                float _gap = 0.3f;
                int _mapWidth = ObjectManager.Instance.m_mapWidth;
                int _mapHeigth = ObjectManager.Instance.m_mapHeight;
                while (_count > 0)
                {
                    _count -= 1;
                    _temp = new Vector3(Mathf.FloorToInt(UnityEngine.Random.Range(_mapWidth * _gap, _mapWidth * (1 - _gap))), 0, Mathf.FloorToInt(UnityEngine.Random.Range(_mapHeigth * _gap, _mapHeigth * (1 - _gap))));
                    // Mask -1 accepts every NavMesh area within a radius of 100. The player is
                    // then moved to _temp, the sampled cell itself, not to the hit point.
                    if (NavMesh.SamplePosition(_temp, out hit, 100, -1))
                    {
                        if (MapGlobalModelBase.Instance.CanContain((int)_temp.x, (int)_temp.z, 1, 1, new SpriteType[2] { SpriteType.Ground_Grass_Grass, SpriteType.Ground_Ground_Ground_Earth }, 1))
                        {
                            player.position = _temp;
                            return;
                        }
                    }
                }
                // After 100 failed tries, falls back to the integer map centre; for example, a 100
                // × 80 map gives (50, 0, 40).
                player.position = new Vector3(_mapWidth / 2, 0, _mapHeigth / 2);
                Debug.LogError("Can't locate player");
            }
        }

        /// <summary>
        /// 隨機挑選一個在指定圖塊上方的位置
        /// </summary>
        public Vector2 RandomPositionAtRightPoint(SpriteType[] _overGroundType)
        {
            NavMeshHit hit;
            hit = new NavMeshHit();
            Vector3 _randomDic = new Vector3(-100, -100, -100);
            int _count = 100;
            while (_count > 0)
            {
                _count -= 1;
                // Sizes come from MapGlobalModelBase rather than ObjectManager, and the row is
                // stored in y instead of z, so the returned Vector2 is (column, row).
                _randomDic = new Vector3(Mathf.FloorToInt(UnityEngine.Random.Range(0, MapGlobalModelBase.Instance.m_mapWidth) + 0.5f), Mathf.FloorToInt(UnityEngine.Random.Range(0, MapGlobalModelBase.Instance.m_mapHeight) + 0.5f), 0);
                if (MapGlobalModelBase.Instance.CanContain((int)_randomDic.x, (int)_randomDic.y, 1, 1, _overGroundType, 1))
                {
                    return new Vector2(_randomDic.x, _randomDic.y);
                }
            }
            // The loop always runs, so the −100 start value never comes back. On failure, the last
            // random candidate is returned even though it didn't pass CanContain.
            Debug.LogError("Can't locate player");
            return new Vector2(_randomDic.x, _randomDic.y);
        }
    }
}
