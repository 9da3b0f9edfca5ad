/*
 * Grappling hook item that is fired in the player's last move direction. While it extends, a
 * repeating DoExtend moves it and grows the rope sprite. When it hits a solid or movable object,
 * or reaches full rope length, a repeating DoShrink shortens the rope and either pulls the player
 * toward the hook or draws the hook, and any caught NPC, back. The tension contest in DoUse and
 * OnTriggerEnter decides which side moves. Control is taken from the player at launch and given
 * back when the rope falls to length 1. Between uses the hook is parked 3000 units along x.
 */
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
  public class Obj_Hook : Obj_Base_Item, IUsable, IDurable
  {
    [SerializeField] private int m_totalDurability;
    [SerializeField] private int m_currDurability;
    [SerializeField] private int m_durabilityLoss;

    public Sprite hookOpenSprite;
    public Sprite hookCloseSprite;
    public GameObject hookRope;
    public float m_ropeMaxLength;
    public float m_extendSpeed;
    /// <summary>
    /// Interval in seconds between DoExtend and DoShrink ticks; per-tick distances are spent once
    /// per interval.
    /// </summary>
    public float m_updateTime = 0.02f;
    public float m_shrinkSpeed;
    /// <summary>
    /// 角色的张力（用于主角与钩到物体的拉力计算）
    /// </summary>
    [SerializeField] private float m_tension;

    private SpriteRenderer m_ropeSpriteRenderer;
    private Vector3 shootDirection;
    private bool isDoExtend;    //是否正在释放抓钩
    private bool isDoShrink;
    private bool isPlayerMove;  //主角是否移动，反之为挂钩物体移动
    private bool canPlayerEscape;   //主角失控前能否挣脱（抓钩的张力）
    /// <summary>
    /// 当前使用抓钩的对象
    /// </summary>
    PlayerController m_playerController;
    Obj_Base_NPC m_hookedNPC;
    Rigidbody m_rigidbody;

    #region MonoBehaviour
    private void Awake()
    {
      m_name = "Hook";

      isDoExtend = false;
      isDoShrink = false;
      m_ropeSpriteRenderer = hookRope.GetComponent<SpriteRenderer>();
      m_rigidbody = GetComponent<Rigidbody>();
    }
    #endregion

    /// <summary>
    /// Same storage as the serialized total durability.
    /// </summary>
    public int m_itemDurability
    {
      get
      {
        return this.m_totalDurability;
      }
      set
      {
        this.m_totalDurability = value;
      }
    }
    public int m_currItemDurability
    {
      get
      {
        return this.m_currDurability;
      }
      set
      {
        // Reaching or passing the cap clamps the value and tells the player the hook is full.
        if (value >= m_totalDurability)
        {
          m_currDurability = m_totalDurability;
          UIManager.Instance.m_playerController.GenerateHUDOnPlayer("抓钩已填充至上限");
        }
        else
        {
          this.m_currDurability = value;
        }
      }
    }

    /// <summary>
    /// 此部分逻辑为抓钩发出后的逻辑
    /// </summary>
    /// <param name="_playerCtrl"></param>
    /// <param name="buttonCallBack"></param>
    public void DoUse(PlayerController _playerCtrl, System.Action<LORLEDOR_Object>buttonCallBack=null)
    {
      if (UIManager.Instance.m_playerController.CurrRoleFSMMgr.CurrRoleStateEnum.Equals(RoleState.Die))
      {
        return;
      }
      // A new shot is refused while a previous one is still extending or retracting.
      if (!isDoExtend && !isDoShrink)
      {
        m_playerController = _playerCtrl;
        // The 2D move direction is mapped onto the ground plane, with its y becoming z.
        shootDirection = new Vector3(_playerCtrl.m_lastMoveDir.x, 0, _playerCtrl.m_lastMoveDir.y).normalized;
        Debug.Log("shootDirection=" + shootDirection);
        transform.position = _playerCtrl.transform.position;
        // Rotates the hook so its up axis points along the shot direction on the horizontal plane.
        this.transform.eulerAngles = Quaternion.LookRotation(Vector3.up, shootDirection).eulerAngles;
        GetSpriteRenderer().sprite = hookOpenSprite;
        isDoExtend = true;
        // Records whether the player wins against the hook's tension. OnTriggerEnter later uses
        // this to decide whether the player is the one pulled.
        canPlayerEscape = m_playerController.DoEscapade(m_tension);
        //角色失控，用于抓钩过程进行的鞭打伤害
        m_playerController.OutOfControl(false);
        //道具长度变化，伴随抓钩变化
        m_ropeSpriteRenderer.size = new Vector2(0.25f, 0);
        // DoExtend runs at once and then every m_updateTime seconds until it cancels itself.
        InvokeRepeating("DoExtend", 0, m_updateTime);
        m_currItemDurability -= m_durabilityLoss;       //每次使用会消耗耐久度
        AudioManager.Instance.PlaySound("Pre_Hook_Use",AudioType.Hook);
      }
    }

    /// <summary>
    /// obj系物体的注意：obj会继承白板物体，生物，地板，武器，所以都有下面的判定规则。
    /// 抓钩碰撞后的逻辑
    /// </summary>
    /// <param name="other"></param>
    protected override void OnTriggerEnter(Collider other)
    {
      // Runs the base throw handling before the hook logic.
      base.OnTriggerEnter(other);

      if (isDoExtend)
      {
        LORLEDOR_Object _tempObject = other.gameObject.GetComponent<LORLEDOR_Object>();
        // Ground, weapons and objects without an LORLEDOR_Object component neither stop nor catch the
        // hook.
        if (_tempObject is Obj_Ground || _tempObject is IWeapon || _tempObject == null)
        {
          return;
        }
        Debug.Log(_tempObject);
        //碰撞到的为白板物体（墙体，桌子，箱子，枪架子等）
        if (!(_tempObject is IMoveable))
        {
          isDoExtend = false;
          isDoShrink = true;
          // On a fixed object, the player is pulled if it could escape before the hook's own
          // freeze. Otherwise the hook just retracts.
          if (canPlayerEscape)
          {
            isPlayerMove = true;
          }
          else
          {
            isPlayerMove = false;
          }
          //开始抓钩收缩的
          InvokeRepeating("DoShrink", 0, m_updateTime);
        }
        //碰撞到的物体拥有生物性质
        else if (!(_tempObject as PlayerController))
        {
          isDoExtend = false;
          isDoShrink = true;
          // When the target weighs at least as much as the player, the player's escape is checked
          // first. When it is lighter, the target's escape is checked first. The first check that
          // succeeds decides whether the player moves or the NPC is dragged; if neither succeeds,
          // the hook retracts alone.
          if ((_tempObject as IMoveable).Weight >= m_playerController.Weight)
          {
            if (canPlayerEscape)
            {
              isPlayerMove = true;
            }
            else if ((_tempObject as IMoveable).DoEscapade(m_tension))
            {
              isPlayerMove = false;
              m_hookedNPC = other.transform.GetComponent<Obj_Base_NPC>();
            }
            else
            {
              isPlayerMove = false;
              m_hookedNPC = null;
            }
          }
          else
          {
            if ((_tempObject as IMoveable).DoEscapade(m_tension))
            {
              isPlayerMove = false;
              m_hookedNPC = other.transform.GetComponent<Obj_Base_NPC>();
            }
            else if (canPlayerEscape)
            {
              isPlayerMove = true;
            }
            else
            {
              isPlayerMove = false;
              m_hookedNPC = null;
            }
          }
          //开始抓钩收缩的
          InvokeRepeating("DoShrink", 0, m_updateTime);
        }
      }
    }

    void DoExtend()
    {
      //道具被拾取了
      if (!isDoExtend)
      {
        isDoExtend = false;
        GetSpriteRenderer().sprite = hookCloseSprite;
        m_rigidbody.velocity = Vector3.zero;
        if (!IsInvoking("DoShrink"))
        {
          InvokeRepeating("DoShrink", 0, m_updateTime);
        }
        CancelInvoke("DoExtend");
      }
      else if (m_ropeSpriteRenderer.size.y >= m_ropeMaxLength)
      {
        isDoExtend = false;
        GetSpriteRenderer().sprite = hookCloseSprite;
        isPlayerMove = false;
        isDoShrink = true;
        m_rigidbody.velocity = Vector3.zero;
        InvokeRepeating("DoShrink", 0, m_updateTime);
        CancelInvoke("DoExtend");
      }

      //抓钩物体延伸
      m_rigidbody.velocity = shootDirection * m_extendSpeed / m_updateTime;
      m_ropeSpriteRenderer.size += new Vector2(0, m_extendSpeed);
      // Keeps the rope's centre half its length behind the hook head, offset by 0.15.
      hookRope.transform.localPosition = new Vector3(0, -m_ropeSpriteRenderer.size.y * 0.5f + 0.15f, 0);
    }

    /// <summary>
    /// 收缩时刻物体位置计算
    /// </summary>
    void DoShrink()
    {
      // The hook is moved by position changes during retraction, so physics velocity is cleared on
      // every tick.
      m_rigidbody.velocity = Vector3.zero;
      if (!isDoShrink)
      {
        transform.position += new Vector3(3000, 0, 0);
        isDoShrink = false;
        m_hookedNPC = null;
        CancelInvoke("DoShrink");
      }
      else if (m_ropeSpriteRenderer.size.y <= 1f)
      {
        transform.position += new Vector3(3000, 0, 0);
        isDoShrink = false;
        m_hookedNPC = null;
        CancelInvoke("DoShrink");
        m_playerController.OutOfControl(true);
      }
      //角色移动
      if (isPlayerMove)
      {
        // The player covers 90% of the rope's shrink on each tick.
        m_playerController.transform.position += shootDirection * m_shrinkSpeed * 0.9f;
        Debug.Log("before speed" + m_playerController.Rigidbody.velocity);
        Debug.Log("after speed" + m_playerController.Rigidbody.velocity);
        m_ropeSpriteRenderer.size -= new Vector2(0, m_shrinkSpeed);
        hookRope.transform.localPosition = new Vector3(0, -m_ropeSpriteRenderer.size.y * 0.5f + 0.15f, 0);
      }
      //物体移动
      else
      {
        if (m_hookedNPC != null)
        {
          // A caught NPC is dragged by the same amount as the hook, toward the player.
          m_hookedNPC.transform.position -= shootDirection * m_shrinkSpeed;
        }
        transform.position -= shootDirection * m_shrinkSpeed;
        m_ropeSpriteRenderer.size -= new Vector2(0, m_shrinkSpeed);
        hookRope.transform.localPosition = new Vector3(0, -m_ropeSpriteRenderer.size.y * 0.5f + 0.15f, 0);
      }
    }
  }
}
