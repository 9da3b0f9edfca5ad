/*
 * Breakable wooden crate with a durability of 1. Breaking disables its collider, dispatches a
 * "Break" event with ObjectType "Box", and plays the wooden break sound. A coroutine then shows
 * the broken sprite, waits half a second, drops items through DropManager's "Box" entry and
 * destroys the crate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
  /// <summary>
  /// 类名与文件名称需保持一致
  /// 需手动挂载到预制体上
  /// </summary>
  public class Obj_Box : LORLEDOR_Object, IBreakable, IDistributor
  {
    #region IBreakable
    public int m_durability { get; set; }
    public int m_currDurability { get; set; }
    #endregion

    /// <summary>
    /// Fixed to "BreakBox"; assigned values are discarded.
    /// </summary>
    public string m_eventType { get { return "BreakBox"; } set { } }

    BoxCollider m_boxCollider;

    #region LocalFunctions
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
      m_durability = 1;
      m_currDurability = 1;
      m_boxCollider = GetComponent<BoxCollider>();
      m_boxCollider.enabled = true;
    }
    #endregion

    public void DoBreak()
    {
      // Disabling the collider first stops the crate from being hit or blocking movement while the
      // break coroutine waits.
      m_boxCollider.enabled = false;
      Hashtable _args = new Hashtable();
      _args.Add("ObjectType", "Box");
      EventManager.Instance.DispatchEvent("Break", _args);
      AudioManager.Instance.PlaySound("Wooden_Case_Break",AudioType.Box);
      StartCoroutine(BoxBreak());
    }

    public void DoDamageToSelf(int _damageAmount)
    {
      // For example, 1 durability minus 2 damage gives -1, which still breaks the crate because
      // the check is <= 0.
      m_currDurability -= _damageAmount;
      if (m_currDurability <= 0)
      {
        DoBreak();
      }
    }

    IEnumerator BoxBreak()
    {
      this.SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Box_Broken"));
      yield return new WaitForSeconds(0.5f);
      m_boxCollider.enabled = false;
      // Drops appear at the crate's position before the crate is destroyed.
      DropManager.Instance.DropItemByName("Box", this.transform.position);
      Destroy(this.gameObject);
    }

    public void RegisterDistributor()
    {
    }

    public void RemoveDistributor()
    {
    }
  }
}
