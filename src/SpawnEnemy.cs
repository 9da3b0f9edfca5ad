/*
 * Spawns pooled enemies near this object's position while the Player-tagged object is within 150
 * units, up to m_enemyMax active clones of one prefab.
 */
using UnityEngine;
using Ez.Pooly;

public class SpawnEnemy : MonoBehaviour {

    GameObject m_player;

    public float m_distance;

    public string m_prefabsName;

    public int m_enemyMax = 5;

    public int m_enemyCount;

    public float m_enemyTime;

    Transform m_transform;

    void Start () {
        m_transform = transform;

        m_player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update () {

        m_distance = Vector3.Distance(gameObject.transform.position, m_player.transform.position);

        if (m_distance <= 150.0f)
        {
            if (Ez.Singleton<Ez.Pooly.Pooly>.Instance == null)
            {
                return;
            }

            if (Ez.Pooly.Pooly.GetActiveCloneCount(m_prefabsName) >= m_enemyMax)
            {
                return;
            }

            // The countdown only advances while spawning is possible; each spawn then waits a
            // random 0 to 5 seconds and lands within 2 units on x and y.
            m_enemyTime -= Time.deltaTime;

            if(m_enemyTime <= 0.0f)
            {
                m_enemyTime = Random.Range(0.0f, 5.0f);

                Ez.Pooly.Pooly.Spawn(m_prefabsName, m_transform.position + new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f), 0), m_transform.rotation);
            }
        }
	}
}
