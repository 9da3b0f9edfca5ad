/*
 * Consumable that hides the player for m_duration seconds and costs m_durabilityLoss durability on
 * each use. Use is ignored while the player is dead; otherwise the player is hidden at once and a
 * coroutine unhides them after the wait.
 */
using Multiverse.LORLEDOR.UI;
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
  public class Obj_Hide : Obj_Base_Item, IUsable, IDurable
  {
    [SerializeField] private int m_totalDurability;
    [SerializeField] private int m_currDurability;
    [SerializeField] private int m_durabilityLoss;
    private PlayerController m_playerController;
    public float m_duration;

    private void Awake()
    {
      m_name = "Hide";
    }

    public int m_itemDurability
    { get { return m_totalDurability; } set { m_totalDurability = value; } }
    /// <summary>
    /// Setting a value at or above the total durability clamps it to the total; lower values,
    /// including negatives, are stored as given.
    /// </summary>
    public int m_currItemDurability
    {
      get
      {
        return this.m_currDurability;
      }
      set
      {
        if (value >= m_totalDurability)
        {
          m_currDurability = m_totalDurability;
        }
        else
        {
          this.m_currDurability = value;
        }
      }
    }

    public void DoUse(PlayerController _playerCtrl, System.Action<LORLEDOR_Object>buttonCallBack=null )
    {
      // The death check reads UIManager's player controller, while the effect goes to the
      // controller passed in.
      if (UIManager.Instance.m_playerController.CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
      {
        return;
      }
      m_playerController = _playerCtrl;
      m_currItemDurability -= m_durabilityLoss;
      AudioManager.Instance.PlaySound("Drink");
      m_playerController.SetHiden();
      // Each use starts its own timer, which calls SetNotHiden on the controller stored at that
      // point.
      StartCoroutine(TimeOut());
    }

    IEnumerator TimeOut()
    {
      yield return new WaitForSeconds(m_duration);
      m_playerController.SetNotHiden();
    }
  }
}
