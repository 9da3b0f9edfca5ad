/*
 * Gold pickup whose sprite depends on how many thresholds its amount covers. The amount is paid to
 * the player the first time the player's root object stays inside its trigger, and then the pickup
 * is destroyed.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
  /// <summary>
  /// 类名与文件名称需保持一致
  /// 需手动挂载到预制体上
  /// </summary>
  public class Obj_Gold : LORLEDOR_Object
  {
    /// <summary>
    /// 金币数量
    /// 序列化，方便场景编辑器操作
    /// </summary>
    [SerializeField] private int m_goldCount;
    /// <summary>
    /// Size of one sprite tier; it must not be zero because Init divides by it.
    /// </summary>
    public int m_threshold;
    /// <summary>
    /// Changes the amount after spawning and refreshes the sprite to match.
    /// </summary>
    public void SetCount(int _goldCount)
    {
      m_goldCount = _goldCount;
      Init(m_goldCount);
    }
    BoxCollider m_boxCollider;

    #region LocalFunctions
    #endregion

    #region MonoBehaviour
    public void Awake()
    {
      m_boxCollider = GetComponent<BoxCollider>();
      m_boxCollider.enabled = true;
      Init(m_goldCount);
    }

    #endregion

    public void Init(int _goldCount)
    {
      // Uses integer division. With threshold 10, an amount of 5 gives 0 and "Gold01", 15 gives 1
      // and "Gold02", and 25 or more gives 2 or higher and "Gold03".
      if (_goldCount / m_threshold < 2)
        SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Gold0" + (_goldCount / m_threshold + 1)));
      else
        SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Gold03"));
    }

    //包括UI显示
    private void OnTriggerStay(Collider other)
    {
      if (other.transform.CompareTag("Player"))
      {
        // Only a collider on the player's root transform counts, so child colliders on the player
        // do not collect the gold.
        if (other.transform== other.transform.root)
        {
          other.GetComponent<PlayerController>().ChangeMoney(m_goldCount);
          AudioManager.Instance.PlaySound("GainMoney");

          // Unity runs Destroy only at the end of the frame, so the collider is disabled first to
          // stop further stay callbacks from paying again.
          m_boxCollider.enabled = false;
          Destroy(this.gameObject);
        }
      }
    }
  }
}
