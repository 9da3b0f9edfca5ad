/*
 * Shop display case that holds one randomly chosen weapon, which the player can buy or get by
 * breaking the glass. Awake picks a weapon key, creates the weapon out of view at x 5000 and
 * copies its sprite onto goodsSprite. Buying charges the price, moves the weapon into the
 * inventory and removes the case. Three hits break the glass, and the weapon is then placed at the
 * case's position as an unpicked item for free. Events on the case's group id announce hits,
 * purchase and loss of interactivity.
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
    public class Obj_Goods : LORLEDOR_Object, IBreakable, IDistributor
    {
        /// <summary>
        /// Money taken from the player on a successful Buy.
        /// </summary>
        public int m_price;
        public GameObject goodsSprite;
        //公有数据
        #region IBreakable
        public int m_durability { get; set; }           // 耐久度
        public int m_currDurability { get; set; }       // 当前耐久度
        public bool HasBought { get; set; }             // 是否已购买
        public Trader m_trader;                         // 交易员
        #endregion
        /// <summary>
        /// Cleared by the "OnGoodNonInteractive" group event; while false, Buy always fails.
        /// </summary>
        public bool m_isInteractive;      // 可交互状态

        public GameObject goodPrefab;                   // 商品预制体

        /// <summary>
        /// Fixed to "BreakGood"; assigned values are discarded.
        /// </summary>
        public string m_eventType
        {
            get { return "BreakGood"; }
            set { }
        }

        Transform m_dialog;

        /// <summary>
        /// The weapon object shown in this case; Buy and DropGoods both hand this same object to
        /// the player.
        /// </summary>
        LORLEDOR_Object good;

        BoxCollider m_trigger;

        /// <summary>
        /// Task event arguments built in InitTask and dispatched when a task-target case breaks.
        /// </summary>
        Hashtable m_eventArgs;

        public Tween m_tween { get; set; }

        [SerializeField] public Transform m_HUDTransform;

        #region MonoBehaviour
        public void Awake()
        {
            m_durability = 3;
            m_currDurability = 3;
            m_isInteractive = true;
            // Returns null when the random key has no entry in WeaponManager's dictionary; the
            // case then shows no weapon.
            goodPrefab = GetRandomWeaponPrefab();
            if (null != goodPrefab)
            {
                try
                {
                    // The weapon is looked up by its prefab sprite's name with "(Clone)" removed,
                    // and is created far along x so it is out of view.
                    good = ObjectManager.Instance.GenerateStaticObjectAndGet(
                        goodPrefab.GetComponent<LORLEDOR_Object>().GetSprite().name.Replace("(Clone)", string.Empty),
                        new Vector3(5000, 0, 0), true);
                }
                catch
                {
                    Debug.LogError("Error_cant find weaponsprite: " + goodPrefab.name);
                }
              goodsSprite.GetComponent<SpriteRenderer>().sprite = good.transform.GetComponent<SpriteRenderer>().sprite;
              // The sorting order is copied after 0.2 seconds, which lets the case's own
              // SpriteRenderer order be set first.
              StartCoroutine(TimeManager.Instance.DelayToInvokeDo(() => {
                goodsSprite.GetComponent<SpriteRenderer>().sortingOrder = (transform.GetComponent<SpriteRenderer>().sortingOrder);
              }, 0.2f));
              
            }
            m_trigger = GetComponent<BoxCollider>();
            m_trigger.enabled = true;
        }

        void Start()
        {
            // Subscribes per group, so one dispatch can disable every case that shares this
            // m_groupId.
            EventManager.Instance.AddEventListener("OnGoodNonInteractive" + m_groupId.ToString(), OnNonInteractive);
        }

        public virtual void InitEvent()
        {
            EventManager.Instance.AddEvent("Break" + m_groupId.ToString());
        }

        #endregion
        public LORLEDOR_Object Good
        {
            get { return good; }
        }

        /// <summary>
        /// 玩家购买后执行回调（也可用作玩家购买的条件逻辑判断）
        /// </summary>
        /// <returns></returns>
        public bool Buy()
        {
            // Needs both interactivity and enough money. Either failure shows the not-enough-money
            // message.
            if (m_isInteractive && UIManager.Instance.m_playerController.Money >= m_price)
            {
                // Room is checked for the weapon itself, because DoBuy places it in the inventory
                // without checking again.
                if (UIManager.Instance.IsInventoryEmpty(good))
                {
                    AudioManager.Instance.PlaySound("Purchase");
                    UIManager.Instance.m_playerController.ChangeMoney(-m_price);
                    (good as IPickable).DoBuy();
                    m_trigger.enabled = false;
                    UIManager.Instance.m_playerController.m_playerInteract.FinishInteract(this);
                    // Announces the purchase for the group before the case destroys itself.
                    EventManager.Instance.DispatchEvent("Buy" + m_groupId.ToString(), null);
                    Destroy(this.gameObject);
                    return true;
                }
                else
                {
                    UIManager.Instance.SetText("背包满了", 1.5f);
                }
            }
            else
            {
                UIManager.Instance.SetText("你的钱不够了...", 1.0f);
            }
            return false;
        }

        //每个物体自己实现break
        public void DoBreak()
        {
            // Dispatches the generic "Break" event with no arguments and stops further interaction
            // with the case.
            EventManager.Instance.DispatchEvent("Break", null);
            m_trigger.enabled = false;
            UIManager.Instance.m_playerController.m_playerInteract.FinishInteract(this);
            // A case that is a task target is taken off its task's target list, and "BreakGood" is
            // dispatched with the arguments that InitTask built. InitTask must therefore have run
            // first.
            if (IsTarget)
            {
              Task _task = TaskManager.Instance.FindTaskByTaskID(TaskID);
              _task.m_targetList.Remove(this);
              EventManager.Instance.DispatchEvent("BreakGood", m_eventArgs);
              TaskSpriteRenderer.gameObject.SetActive(false);
              IsTarget = false;
            }
            EventManager.Instance.RemoveEventListener("OnGoodNonInteractive" + m_groupId.ToString(), OnNonInteractive);
            StartCoroutine(DropGoods());
        }

        public void DoDamageToSelf(int _damageAmount)
        {
            // The damage amount is ignored; each hit removes exactly one point. Starting from 3,
            // hits go 3→2 (Glass_2), 2→1 (Glass_3) and 1→0 (broken, then DoBreak). Hits below zero
            // do nothing.
            m_currDurability--;
            if (m_currDurability == 2)
            {
              AudioManager.Instance.PlaySound("GlassboxHit1");
              EventManager.Instance.DispatchEvent("Break" + m_groupId.ToString(), null);
                SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Glass_2"));
            }
            else if (m_currDurability == 1)
            {
              AudioManager.Instance.PlaySound("GlassboxHit2");
              EventManager.Instance.DispatchEvent("Break" + m_groupId.ToString(), null);
                SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Glass_3"));
            }
            else if (m_currDurability == 0)
            {
              AudioManager.Instance.PlaySound("GlassBroken");
              EventManager.Instance.DispatchEvent("Break" + m_groupId.ToString(), null);
                if (m_dialog != null)
                {
                    // Returns any open dialog to the Pooly pool before the case breaks.
                    Ez.Pooly.Pooly.Despawn(m_dialog);
                }
                DoBreak();
            }
        }

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            m_eventArgs = new Hashtable();
            // The count of 1 counts this single case toward the "BreakGood" task goal.
            TaskEventArgs _taskEventArgs = new TaskEventArgs("BreakGood", 1); //复用TaskEventArgs类型
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }

        /// <summary>
        /// Shows the shattered glass behind other sprites and clears the displayed copy. The real
        /// weapon moves onto the case and is marked unpicked, so it can be picked up without
        /// paying.
        /// </summary>
        IEnumerator DropGoods()
        {
            this.SetSprite(SpriteManager.Instance.GetSpriteByName("Item", "Glass_4"));
            SetSpriteOrderInLayer(-1);
            goodsSprite.GetComponent<SpriteRenderer>().sprite = null;
            good.transform.position = this.transform.position;
            (good as IPickable).hasPicked = false;
            yield return null;
        }

        public void RegisterDistributor()
        {
        }

        public void RemoveDistributor()
        {
        }

        /// <summary>
        /// 货品随机武器
        /// </summary>
        private static string[] WeaponGoodsKeyArry = {
        "RocketHammer",
        "Flamer",
        "NailGun",
        "IceSword",
        "Grenade",
        "BeerBottle",
        "RocketSpear",
        "DoubleBlade",
        "Tachi"
        };
        /// <summary>
        /// Picks one of the nine keys uniformly, since the upper bound of int Random.Range is
        /// exclusive.
        /// </summary>
        private GameObject GetRandomWeaponPrefab()
        {
            GameObject res = null;
            string _key = WeaponGoodsKeyArry[Random.Range(0, WeaponGoodsKeyArry.Length)];
            WeaponManager.Instance.m_weaponPrefabDictionary.TryGetValue(_key, out res);
            return res;
        }

        /// <summary>
        /// Arguments are ignored; once cleared, nothing in this class sets the flag back to true.
        /// </summary>
        private void OnNonInteractive(Hashtable _args)
        {
            m_isInteractive = false;
        }
    }
}
