/*
 * Models a world item that can be picked into the inventory, dropped again, bought from a shop or
 * thrown. Items in the inventory are not deactivated: they are moved 3000 units along x and placed
 * under ObjectManager. A throw runs in three steps. DoThrow registers an "EndThrow" event with
 * DoEndThrow as its listener and tweens the item toward the throw-destination marker.
 * OnTriggerEnter dispatches the event when the item hits that marker or a wall, then removes the
 * event. hasPicked is shared by picking, abandoning, throw landing and buying, and it decides
 * which of them may act.
 */
using DG.Tweening;
using Multiverse.LORLEDOR.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
  /// <summary>
  /// 类名与文件名称需保持一致
  /// 需手动挂载到预制体上
  /// </summary>
  public class Obj_Base_Item : LORLEDOR_Object, IPickable, IThrowable, IDistributor
  {
    #region IPickable
    /// <summary>
    /// 是否已被拾取
    /// </summary>
    public bool hasPicked { get; set; }

    #endregion

    #region IThrowable
    /// <summary>
    /// 是否正在被投掷
    /// </summary>
    public bool isFlying { get; set; }
    /// <summary>
    /// 最远投掷距离
    /// </summary>
    public float m_throwMaxDistance { get; set; }
    /// <summary>
    /// 投掷的轨迹动画
    /// </summary>
    public Tween m_tween { get; set; }
    #endregion

    #region IDistributor
    /// <summary>
    /// Name of the event this item dispatches; DoThrow sets it to "EndThrow" so that
    /// RemoveDistributor removes that event.
    /// </summary>
    public string m_eventType { get; set; }
    [HideInInspector] public GameObject dropCollider; //掉落物碰撞体
    #endregion

    /// <summary>
    /// When true, DoPick refuses the item and shows a HUD message on the player.
    /// </summary>
    public bool isLocked;   //表示被锁住，无法拾取的道具
    public int Rarity;

    /// <summary>
    /// Every outcome resets the sprite's material to FXManager's default material.
    /// </summary>
    public virtual void DoPick()
    {
      if (isLocked)
      {
        UIManager.Instance.m_playerController.GenerateHUDOnPlayer("这件道具被神秘力量承包了");
        GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
      }
      else
      {
        // An item is taken only when it is neither picked nor locked, and only if UIManager
        // reports room for it.
        if (!hasPicked && !isLocked)
        {
          if (UIManager.Instance.IsInventoryEmpty(this))
          {
            UIManager.Instance.UpdateInventory(this);
            // The drop collider is destroyed so the stored item no longer triggers pickup, and any
            // throw tween is killed so it cannot move the item back into view.
            Destroy(dropCollider);
            //删除掉落物碰撞体
            m_tween.Kill(false);
            transform.position += new Vector3(3000, 0, 0);
            transform.parent = ObjectManager.Instance.transform;
            hasPicked = true;
          }
          else
          {
            UIManager.Instance.SetText("背包满了", 1.5f);
          }
        }
        else
        {
          // Reached when the item is already picked.
          UIManager.Instance.SetText("暂时无法拾取",1);
        }
        GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
      }
    }

    /// <summary>
    /// Returns false and does nothing unless the item is currently picked. The item is reactivated
    /// at the player's position from UIManager; _position is not read. DropManager.SetCollider then
    /// gives it a drop collider again.
    /// </summary>
    public virtual bool DoAbandon(Vector3 _position)
    {
      if (hasPicked)
      {
        transform.parent = ObjectManager.Instance.m_staticLayer;
        hasPicked = false;
        transform.gameObject.SetActive(true);
        transform.position = UIManager.Instance.m_player.position;
        transform.parent = ObjectManager.Instance.m_staticLayer;
        DropManager.Instance.SetCollider(this);
        return true;
      }
      else
      {
        Debug.Log("Abandon failed!");
        return false;
      }
    }

    /// <summary>
    /// The start point is snapped to the centre of its grid cell on x and z, so x 2.7 becomes 2.5
    /// and x -0.3 becomes -0.5. The destination marker is moved to the end point so the trigger can
    /// detect arrival, and DOMove covers the distance in one second.
    /// </summary>
    public void DoThrow(Vector3 _startPosition, Vector3 _endPosition)
    {
      isFlying = true;
      m_eventType = "EndThrow";
      EventManager.Instance.AddEvent("EndThrow");
      EventManager.Instance.AddEventListener("EndThrow", DoEndThrow);
      transform.position = new Vector3(Mathf.Floor(_startPosition.x) + 0.5f, _startPosition.y, Mathf.Floor(_startPosition.z) + 0.5f);
      Debug.Log("startp===" + transform.position);
      Debug.Log("_endpos=" + _endPosition);
      ObjectManager.Instance.m_throwDestiny.transform.position = _endPosition;
      m_tween = transform.DOMove(_endPosition, 1);
    }

    /// <summary>
    /// Receives the end position and end object from the Hashtable built in OnTriggerEnter, and
    /// clears the flying and picked flags.
    /// </summary>
    public virtual void DoEndThrow(Hashtable args)
    {
      isFlying = false;
      hasPicked = false;
      // Parks the throw-destination marker out of view at x 4000 until the next throw.
      ObjectManager.Instance.m_throwDestiny.transform.position = new Vector3(4000, 0, 0);
      Vector3 endPosition = (Vector3)args["EndPosition"];
      GameObject endObject = (GameObject)args["EndObject"];
      LORLEDOR_Object _tempObject = endObject.GetComponent<LORLEDOR_Object>();

      if (_tempObject != null)
      {
        // A wall stops the flight: the tween is killed and the item snaps to the centre of its
        // current cell at y 0.
        if (_tempObject is Obj_Base_Wall)
        {
          m_tween.Kill(false);
          transform.position = new Vector3(Mathf.Floor(transform.position.x) + 0.5f, 0,
              Mathf.Floor(transform.position.z) + 0.5f);
        }
      }

      List<LORLEDOR_Object> _tempObjectList = ObjectManager.Instance.GetObjectsByPosition(endPosition);
      if (_tempObjectList != null)
      {
        if (_tempObjectList.Count > 1)
        {
          foreach (LORLEDOR_Object item in _tempObjectList)
          {
          }
        }
      }

      LORLEDOR_Object _tempBackgroundObject = ObjectManager.Instance.GetBackgroundObjectByPosition(endPosition);
      // An item that ends on a water background tile is destroyed.
      if (_tempBackgroundObject is Obj_Water)
      {
        Destroy(gameObject);
      }
      else
      {
        Debug.Log("land!");
      }
    }

    #region MonoBehaviour
    /// <summary>
    /// Awake默认为初始化时调用
    /// </summary>
    void Awake()
    {
      // Default throw range of 3.
      m_throwMaxDistance = 3;
      isLocked = false;
    }

    /// <summary>
    /// 拾取到背包的时候不要开启碰撞体Trigger
    /// </summary>
    /// <param name="other"></param>
    protected virtual void OnTriggerEnter(Collider other)
    {
      //被投掷且没有碰上玩家
      if (isFlying && !other.CompareTag("Player"))
      {
        //碰上了投掷对象或墙
        if (other.gameObject == ObjectManager.Instance.m_throwDestiny ||
            other.gameObject.GetComponent<LORLEDOR_Object>() is Obj_Base_Wall)
        {
          // The end position passed on is the collider that was hit, not the item's own position.
          Debug.Log("base ssew");
          Hashtable _args = new Hashtable();
          _args.Add("EndPosition", other.transform.position);
          _args.Add("EndObject", other.gameObject);
          EventManager.Instance.DispatchEvent("EndThrow", _args);
          // Removes the "EndThrow" event after dispatch, so listeners run before it goes away.
          RemoveDistributor();
        }
      }
    }

    #endregion

    public void RegisterDistributor()
    {
    }

    public void RemoveDistributor()
    {
      EventManager.Instance.RemoveEvent(m_eventType);
    }

    //删掉碰撞体，更新背包数据（由商品栏进入背包）
    public void DoBuy()
    {
      // Does the same as a successful DoPick but skips the lock and inventory-space checks;
      // Obj_Goods.Buy checks for space before calling it.
      UIManager.Instance.UpdateInventory(this);
      Destroy(dropCollider);
      //删除掉落物碰撞体
      m_tween.Kill(false);
      transform.position += new Vector3(3000, 0, 0);
      transform.parent = ObjectManager.Instance.transform;
      hasPicked = true;
      GetSpriteRenderer().material = FXManager.Instance.defaultMaterial;
    }
  }
}
