/*
 * Rolls and spawns loot when an NPC dies, and grants rewards straight to the player, using
 * weighted tables read from the DropTable XML resource. Start subscribes Drop to the "DropItems"
 * event, and Drop maps the NPC's runtime type to a table name for DropItemByName. The first
 * request for a name parses its Droper element into a DropItems entry, caches it in m_dropDic,
 * then rolls; later requests roll from the cache. Weights grow with the player's Luck, so both
 * roll paths recompute every cached weight sum whenever Luck has changed since the last roll.
 * Spawned drops get a pickup trigger and a chance to spawn a TyrantDiglett next to them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.AI;

namespace Multiverse.LORLEDOR
{
    public class DropManager : MonoSingleton<DropManager>
    {
        #region event define
        public delegate void EventHandler();
        public EventHandler drop;
        #endregion
        #region Base
        /// <summary>
        /// Parsed drop table for one droper name. The lists keep every child entry in XML order,
        /// and the sums hold only unlocked entries, weighted by the luck seen when they were last
        /// computed.
        /// </summary>
        public class DropItems
        {
            public string objName;
            public List<DropItem> dropItemList;
            public List<DropWeapon> dropWeaponList;

            /// <summary>
            /// How many weighted weapon rolls a drop makes. It stays 0 unless at least one listed
            /// weapon is unlocked.
            /// </summary>
            public int weaponNum;
            /// <summary>
            /// Sum of weights + luckUp * luck over unlocked weapons; it is the upper bound of each
            /// roll.
            /// </summary>
            public float weaponWtightsSum;
            public int itemNum;
            public float itemWtightsSum;

            /// <summary>
            /// Gold is skipped entirely when this is 0. Otherwise the amount is drawn from minNum
            /// to maxNum + 1 and truncated.
            /// </summary>
            public float goldMaxNum;
            public float goldMinNum;

            public float moneyMaxNum;
            public float moneyMinNum;
        }
        /// <summary>
        /// One weapon candidate. An id of 0 marks an empty slot that consumes a roll without
        /// spawning anything.
        /// </summary>
        public class DropWeapon
        {
            public string weaponId;
            public float weights;
            /// <summary>
            /// Added weight per point of player luck: the effective weight is weights + luckUp *
            /// luck.
            /// </summary>
            public float luckUp;
        }
        /// <summary>
        /// One item candidate, using the same weighting and empty-slot rule as DropWeapon.
        /// </summary>
        public class DropItem
        {
            public string itemId;
            public float weights;
            public float luckUp;
        }

        #endregion
        /// <summary>
        /// Raw XML text of the DropTable resource. It is reparsed each time a name missing from the
        /// cache is requested.
        /// </summary>
        private string m_dropTable;
        /// <summary>
        /// Cache of parsed tables keyed by droper name, filled on first use by DropItemByName or
        /// RewardItemByName.
        /// </summary>
        private Dictionary<string, DropItems> m_dropDic;
        /// <summary>
        /// Attempts RandomPostion makes to find a NavMesh point before falling back to the exact
        /// drop position.
        /// </summary>
        private int maxTryTime = 100;
        XmlDocument xmlDoc;

        /// <summary>
        /// Luck value the cached weight sums were last computed with. It is compared against the
        /// player's current Luck before every roll.
        /// </summary>
        private float m_playerLuck;
        private void Awake()
        {
            m_dropDic = new Dictionary<string, DropItems>();
            xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources such as DTDs referenced
            // by the table text.
            xmlDoc.XmlResolver = null;
            // Loading in Awake guarantees m_dropTable is set before Start subscribes to drop
            // events.
            LoadDropTableXml();
        }
        private void Start()
        {
            // The event is registered before the listener is added under the same name.
            MonoSingleton<EventManager>.Instance.AddEvent("DropItems");
            MonoSingleton<EventManager>.Instance.AddEventListener("DropItems", Drop);
        }
        /// <summary>
        /// Expects "object" to hold an Obj_Base_NPC and "position" a Vector3. The type checks run
        /// top to bottom and the first match picks the table; any unmatched NPC uses the Enemy_2
        /// table.
        /// </summary>
        public void Drop(Hashtable args)
        {

            if ((Obj_Base_NPC)args["object"] is BT_Enemy)
            {
                DropItemByName("Enemy_2", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Bartender)
            {
                DropItemByName("Bartender", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Trader)
            {
                DropItemByName("Trader", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Doctor)
            {
                DropItemByName("Doctor", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Hierarch)
            {
                DropItemByName("Boss", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Farmer)
            {
                DropItemByName("Farmer", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Policeman)
            {
                DropItemByName("Policeman", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Believer)
            {
                DropItemByName("Believer", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Crab_Cactus)
            {
                DropItemByName("Crab_Cactus", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Crab_Cola)
            {
                DropItemByName("Crab_Cola", (Vector3)args["position"]);
            }
            else if ((Obj_Base_NPC)args["object"] is Obj_TyrantDiglett)
            {
                DropItemByName("TyrantDiglett", (Vector3)args["position"]);
            }
            else
            {
                DropItemByName("Enemy_2", (Vector3)args["position"]);
            }
        }
        /// <summary>
        /// Spawns loot near _position. A cached table is rolled directly; otherwise the XML Droper
        /// with this name is parsed, cached and rolled. Every spawned weapon or item gets a drop
        /// trigger and may spawn a TyrantDiglett.
        /// </summary>
        public void DropItemByName(string _objName, Vector3 _position)
        {
            DropItems dropItems = new DropItems();
            DropItems _target;
            //随机物品掉落
            if (m_dropDic.TryGetValue(_objName, out _target))
            {
                Vector3 newPosition;
                float weight;
                float _weight;
                // A changed Luck makes every cached weight sum stale, so all of them are
                // recomputed before any roll.
                if (m_playerLuck != UI.UIManager.Instance.m_playerController.Luck)
                {
                    m_playerLuck = UI.UIManager.Instance.m_playerController.Luck;
                    UpdateWeightsSum();
                }
                for (int i = 0; i < _target.weaponNum; i++)
                {
                    // Weighted pick: draw in [0, sum] and walk the cumulative effective weights.
                    // E.g. weights 5 and 3 with luckUp 0 and 1 at luck 2 give 5 and 5, sum 10; a
                    // draw of 7 passes 5 and stops at 10, so the second entry wins.
                    weight = Random.Range(0f, _target.weaponWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < _target.dropWeaponList.Count; j++)
                    {
                        // Locked entries carry zero weights, so they add nothing and can never be
                        // the first entry to exceed the draw.
                        _weight += _target.dropWeaponList[j].weights + _target.dropWeaponList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            // Id 0 is an empty result. The roll is used up without spawning.
                            if (System.Convert.ToInt32(_target.dropWeaponList[j].weaponId) == 0)
                            {
                                break;
                            }
                            newPosition = RandomPostion(_position);
                            // The id is turned into an object name through Data before spawning at
                            // the scattered position.
                            LORLEDOR_Object weapon = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(_target.dropWeaponList[j].weaponId)), newPosition, "null");
                            SetCollider(weapon);
                            GenerateTyrantDiglett(weapon);
                            break;
                        }
                    }
                }
                for (int i = 0; i < _target.itemNum; i++)
                {
                    weight = Random.Range(0f, _target.itemWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < _target.dropItemList.Count; j++)
                    {
                        _weight += _target.dropItemList[j].weights + _target.dropItemList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            if (System.Convert.ToInt32(_target.dropItemList[j].itemId) == 0)
                            {
                                break;
                            }
                            newPosition = RandomPostion(_position);
                            string _name = Data.Instance.GetNameById(System.Convert.ToInt32(_target.dropItemList[j].itemId));
                            LORLEDOR_Object item = ObjectManager.Instance.GenerateStaticObjectAndGet(_name, newPosition, "null");
                            SetCollider(item);
                            GenerateTyrantDiglett(item);
                            break;
                        }
                    }
                }
                // Each gold drop is a single Gold object whose count holds the whole amount.
                if (_target.goldMaxNum != 0)
                {
                    // E.g. minNum 3 and maxNum 5 draw a float in [3, 6]. The int cast truncates,
                    // giving 3, 4 or 5 in practice.
                    weight = Random.Range(_target.goldMinNum, _target.goldMaxNum + 1);
                    newPosition = RandomPostion(_position);
                    Obj_Gold gold = (Obj_Gold)ObjectManager.Instance.GenerateStaticObjectAndGet("Gold", newPosition, false);
                    if (gold != null)
                    {
                        gold.SetCount((int)weight);
                    }
                    else
                    {
                        Debug.Log("gold is null");
                    }
                }
                weight = Random.Range(0, _target.moneyMaxNum);
            }
            else if (m_dropTable != null && m_dropTable != string.Empty)
            {
                if (m_playerLuck != UI.UIManager.Instance.m_playerController.Luck)
                {
                    m_playerLuck = UI.UIManager.Instance.m_playerController.Luck;
                    UpdateWeightsSum();
                }
                // Cache miss: the whole table is reparsed to find this name's Droper element.
                xmlDoc.LoadXml(m_dropTable);
                XmlElement xmlElement = xmlDoc.DocumentElement;
                // The table needs a Droper with this name attribute containing Weapon, Item, Gold
                // and Money children. A missing node makes the following member accesses throw.
                XmlNode dropRoot = xmlElement.SelectSingleNode("//Droper[@name='"
                    + _objName + "']");
                dropItems.objName = _objName;
                dropItems.dropItemList = new List<DropItem>();
                dropItems.dropWeaponList = new List<DropWeapon>();
                XmlNode weaponRoot = dropRoot.SelectSingleNode("Weapon");
                // A number of "0" skips the children entirely, leaving the weapon list empty and
                // weaponNum at 0.
                if (!weaponRoot.Attributes["number"].Value.Equals("0"))
                {
                    foreach (XmlNode node in weaponRoot.ChildNodes)
                    {
                        DropWeapon dWeapon = new DropWeapon();
                        // Only unlocked ids get their fields filled and counted in the sum.
                        if (Data.Instance.IsUnlockById(System.Convert.ToInt32(node.Attributes["id"].Value)))
                        {
                            // The roll count is taken from the parent node, and only once some
                            // child is unlocked.
                            dropItems.weaponNum = System.Convert.ToInt32(weaponRoot.Attributes["number"].Value);
                            dWeapon.weaponId = node.Attributes["id"].Value;
                            dWeapon.weights = (float)System.Convert.ToDouble(node.Attributes["weights"].Value);
                            dWeapon.luckUp = (float)System.Convert.ToDouble(node.Attributes["luckUp"].Value);
                            dropItems.weaponWtightsSum += dWeapon.weights + dWeapon.luckUp * m_playerLuck;
                        }
                        // Locked entries are still added, with a null id and zero weights, so the
                        // list mirrors the XML order.
                        dropItems.dropWeaponList.Add(dWeapon);
                    }
                }

                XmlNode itemRoot = dropRoot.SelectSingleNode("Item");
                if (!itemRoot.Attributes["number"].Value.Equals("0"))
                {
                    foreach (XmlNode node in itemRoot.ChildNodes)
                    {
                        DropItem dItem = new DropItem();
                        if (Data.Instance.IsUnlockById(System.Convert.ToInt32(node.Attributes["id"].Value)))
                        {
                            dropItems.itemNum = System.Convert.ToInt32(itemRoot.Attributes["number"].Value);
                            dItem.itemId = node.Attributes["id"].Value;
                            dItem.weights = (float)System.Convert.ToDouble(node.Attributes["weights"].Value);
                            dItem.luckUp = (float)System.Convert.ToDouble(node.Attributes["luckUp"].Value);
                            dropItems.itemWtightsSum += dItem.weights + dItem.luckUp * m_playerLuck;
                        }
                        dropItems.dropItemList.Add(dItem);
                    }
                }
                XmlNode goldRoot = dropRoot.SelectSingleNode("Gold");
                dropItems.goldMaxNum = (float)System.Convert.ToDouble(goldRoot.Attributes["maxNum"].Value);
                dropItems.goldMinNum = (float)System.Convert.ToDouble(goldRoot.Attributes["minNum"].Value);
                XmlNode moneyRoot = dropRoot.SelectSingleNode("Money");
                dropItems.moneyMaxNum = (float)System.Convert.ToDouble(moneyRoot.Attributes["maxNum"].Value);
                dropItems.moneyMinNum = (float)System.Convert.ToDouble(moneyRoot.Attributes["minNum"].Value);

                // Adding to the cache means later calls for this name take the TryGetValue branch
                // instead.
                m_dropDic.Add(dropItems.objName, dropItems);
                Vector3 newPosition;
                float weight;
                float _weight;
                // Same weighted rolling as the cached branch, run on the freshly parsed entry.
                for (int i = 0; i < dropItems.weaponNum; i++)
                {
                    weight = Random.Range(0f, dropItems.weaponWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < dropItems.dropWeaponList.Count; j++)
                    {
                        _weight += dropItems.dropWeaponList[j].weights + dropItems.dropWeaponList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            if (System.Convert.ToInt32(dropItems.dropWeaponList[j].weaponId) == 0)
                            {
                                break;
                            }
                            newPosition = RandomPostion(_position);
                            LORLEDOR_Object weapon = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(dropItems.dropWeaponList[j].weaponId)), newPosition, "null");
                            SetCollider(weapon);
                            GenerateTyrantDiglett(weapon);
                            break;
                        }
                    }
                }
                for (int i = 0; i < dropItems.itemNum; i++)
                {
                    weight = Random.Range(0f, dropItems.itemWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < dropItems.dropItemList.Count; j++)
                    {
                        _weight += dropItems.dropItemList[j].weights + dropItems.dropItemList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            if (System.Convert.ToInt32(dropItems.dropItemList[j].itemId) == 0)
                            {
                                break;
                            }
                            newPosition = RandomPostion(_position);
                            LORLEDOR_Object item = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(dropItems.dropItemList[j].itemId)), newPosition, "null");
                            SetCollider(item);
                            GenerateTyrantDiglett(item);
                            break;
                        }
                    }
                }

                if (dropItems.goldMaxNum != 0)
                {
                    weight = Random.Range(dropItems.goldMinNum, dropItems.goldMaxNum + 1);
                    newPosition = RandomPostion(_position);
                    Obj_Gold gold = (Obj_Gold)ObjectManager.Instance.GenerateStaticObjectAndGet("Gold", newPosition, false);
                    if (null != gold)
                    {
                        gold.SetCount((int)weight);
                    }
                }
            }
        }
        //掉落指定物品
        public void RewardItemByName(string _objName)
        {
            // Grants a reward from the named table directly to the player. Drops spawn at the
            // player and are picked immediately, gold is added to the player's money, and items
            // are rolled only when no weapon was granted.
            DropItems dropItems = new DropItems();
            DropItems _target;
            float weight;
            float _weight;
            // Set once any weapon roll succeeds. It suppresses the item rolls.
            bool isChose = false;
            if (m_dropDic.TryGetValue(_objName, out _target))
            {
                if (m_playerLuck != UI.UIManager.Instance.m_playerController.Luck)
                {
                    m_playerLuck = UI.UIManager.Instance.m_playerController.Luck;
                    UpdateWeightsSum();
                }
                // break only leaves the inner loop, so every weaponNum roll still runs and can
                // grant more than one weapon.
                for (int i = 0; i < _target.weaponNum; i++)
                {
                    weight = Random.Range(0f, _target.weaponWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < _target.dropWeaponList.Count; j++)
                    {
                        _weight += _target.dropWeaponList[j].weights + _target.dropWeaponList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            if (System.Convert.ToInt32(_target.dropWeaponList[j].weaponId) == 0)
                            {
                                Debug.Log("kong");
                                break;
                            }
                            Debug.Log("weapon" + _target.dropWeaponList[j].weaponId);
                            // Spawned at the player's position and picked at once, so no drop
                            // trigger or TyrantDiglett check is applied here.
                            LORLEDOR_Object weapon = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(_target.dropWeaponList[j].weaponId)), UI.UIManager.Instance.m_player.position, "null");
                            (weapon as IPickable).DoPick();
                            isChose = true;
                            break;
                        }
                    }
                }

                // Items act as a fallback: with no weapon granted, either because weaponNum is 0
                // or every roll hit an empty slot, the item rolls run.
                if (!isChose)
                {
                    for (int i = 0; i < _target.itemNum; i++)
                    {
                        weight = Random.Range(0f, _target.itemWtightsSum);
                        _weight = 0;
                        for (int j = 0; j < _target.dropItemList.Count; j++)
                        {
                            _weight += _target.dropItemList[j].weights + _target.dropItemList[j].luckUp * m_playerLuck;
                            if (weight < _weight)
                            {
                                if (System.Convert.ToInt32(_target.dropItemList[j].itemId) == 0)
                                {
                                    Debug.Log("kong");
                                    break;
                                }
                                string _name = Data.Instance.GetNameById(System.Convert.ToInt32(_target.dropItemList[j].itemId));
                                Debug.Log("item" + _name);
                                LORLEDOR_Object item = ObjectManager.Instance.GenerateStaticObjectAndGet(_name, UI.UIManager.Instance.m_player.position, "null");
                                (item as IPickable).DoPick();
                                break;
                            }
                        }
                    }
                }
                if (_target.goldMaxNum != 0)
                {
                    weight = Random.Range(_target.goldMinNum, _target.goldMaxNum + 1);
                    // Gold is credited as money with the same truncated range as a spawned gold
                    // drop.
                    UI.UIManager.Instance.m_playerController.ChangeMoney((int)weight);
                }
            }
            else if (m_dropTable != null && m_dropTable != string.Empty)
            {
                if (m_playerLuck != UI.UIManager.Instance.m_playerController.Luck)
                {
                    m_playerLuck = UI.UIManager.Instance.m_playerController.Luck;
                    UpdateWeightsSum();
                }
                // Cache miss: parse and cache exactly as DropItemByName does, then grant with the
                // reward rules.
                xmlDoc.LoadXml(m_dropTable);
                XmlElement xmlElement = xmlDoc.DocumentElement;
                XmlNode dropRoot = xmlElement.SelectSingleNode("//Droper[@name='"
                    + _objName + "']");
                dropItems.objName = _objName;
                dropItems.dropItemList = new List<DropItem>();
                dropItems.dropWeaponList = new List<DropWeapon>();
                XmlNode weaponRoot = dropRoot.SelectSingleNode("Weapon");
                if (!weaponRoot.Attributes["number"].Value.Equals("0"))
                {
                    foreach (XmlNode node in weaponRoot.ChildNodes)
                    {
                        DropWeapon dWeapon = new DropWeapon();

                        if (Data.Instance.IsUnlockById(System.Convert.ToInt32(node.Attributes["id"].Value)))
                        {
                            dropItems.weaponNum = System.Convert.ToInt32(weaponRoot.Attributes["number"].Value);
                            dWeapon.weaponId = node.Attributes["id"].Value;
                            dWeapon.weights = (float)System.Convert.ToDouble(node.Attributes["weights"].Value);
                            dWeapon.luckUp = (float)System.Convert.ToDouble(node.Attributes["luckUp"].Value);
                            dropItems.weaponWtightsSum += dWeapon.weights + dWeapon.luckUp * m_playerLuck;
                        }
                        dropItems.dropWeaponList.Add(dWeapon);
                    }
                }
                XmlNode itemRoot = dropRoot.SelectSingleNode("Item");
                if (!itemRoot.Attributes["number"].Value.Equals("0"))
                {
                    foreach (XmlNode node in itemRoot.ChildNodes)
                    {
                        DropItem dItem = new DropItem();
                        if (Data.Instance.IsUnlockById(System.Convert.ToInt32(node.Attributes["id"].Value)))
                        {
                            dropItems.itemNum = System.Convert.ToInt32(itemRoot.Attributes["number"].Value);
                            dItem.itemId = node.Attributes["id"].Value;
                            dItem.weights = (float)System.Convert.ToDouble(node.Attributes["weights"].Value);
                            dItem.luckUp = (float)System.Convert.ToDouble(node.Attributes["luckUp"].Value);
                            dropItems.itemWtightsSum += dItem.weights + dItem.luckUp * m_playerLuck;
                        }
                        dropItems.dropItemList.Add(dItem);
                    }
                }
                XmlNode goldRoot = dropRoot.SelectSingleNode("Gold");
                dropItems.goldMaxNum = (float)System.Convert.ToDouble(goldRoot.Attributes["maxNum"].Value);
                dropItems.goldMinNum = (float)System.Convert.ToDouble(goldRoot.Attributes["minNum"].Value);
                XmlNode moneyRoot = dropRoot.SelectSingleNode("Money");
                dropItems.moneyMaxNum = (float)System.Convert.ToDouble(moneyRoot.Attributes["maxNum"].Value);
                dropItems.moneyMinNum = (float)System.Convert.ToDouble(moneyRoot.Attributes["minNum"].Value);

                m_dropDic.Add(dropItems.objName, dropItems);

                // Same reward rolls as the cached branch, run on the entry just parsed.
                for (int i = 0; i < dropItems.weaponNum; i++)
                {
                    weight = Random.Range(0f, dropItems.weaponWtightsSum);
                    _weight = 0;
                    for (int j = 0; j < dropItems.dropWeaponList.Count; j++)
                    {
                        _weight += dropItems.dropWeaponList[j].weights + dropItems.dropWeaponList[j].luckUp * m_playerLuck;
                        if (weight < _weight)
                        {
                            if (System.Convert.ToInt32(dropItems.dropWeaponList[j].weaponId) == 0)
                            {
                                break;
                            }
                            LORLEDOR_Object weapon = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(dropItems.dropWeaponList[j].weaponId)), UI.UIManager.Instance.m_player.position, "null");
                            (weapon as IPickable).DoPick();
                            isChose = true;
                            break;
                        }
                    }
                }
                if (!isChose)
                {
                    for (int i = 0; i < dropItems.itemNum; i++)
                    {
                        weight = Random.Range(0f, dropItems.itemWtightsSum);
                        _weight = 0;
                        for (int j = 0; j < dropItems.dropItemList.Count; j++)
                        {
                            _weight += dropItems.dropItemList[j].weights + dropItems.dropItemList[j].luckUp * m_playerLuck;
                            if (weight < _weight)
                            {
                                if (System.Convert.ToInt32(dropItems.dropItemList[j].itemId) == 0)
                                {
                                    break;
                                }
                                LORLEDOR_Object item = ObjectManager.Instance.GenerateStaticObjectAndGet(Data.Instance.GetNameById(System.Convert.ToInt32(dropItems.dropItemList[j].itemId)), UI.UIManager.Instance.m_player.position, "null");
                                (item as IPickable).DoPick();
                                break;
                            }
                        }
                    }
                }
                if (dropItems.goldMaxNum != 0)
                {
                    weight = Random.Range(dropItems.goldMinNum, dropItems.goldMaxNum + 1);
                    UI.UIManager.Instance.m_playerController.ChangeMoney((int)weight);
                }
            }
        }
        //为掉落物添加碰撞体
        public void SetCollider(LORLEDOR_Object _obj)
        {
            Debug.Log("trace" + _obj.name);
            // Attaches a DropCollider prefab instance as a child of the drop and records it on the
            // weapon or item. The drop must have a BoxCollider, whose size the trigger copies.
            GameObject trigger = Instantiate(ObjectManager.Instance.m_dropCollider, _obj.transform.position, _obj.transform.rotation);
            // Objects that are neither a weapon nor an item still get the trigger, but no
            // back-reference to it.
            if (_obj is Obj_Base_Weapon)
            {
                (_obj as Obj_Base_Weapon).dropCollider = trigger;
            }
            else if (_obj is Obj_Base_Item)
            {
                (_obj as Obj_Base_Item).dropCollider = trigger;
            }
            // Parenting makes the trigger move with the drop.
            trigger.transform.parent = _obj.transform;
            trigger.GetComponent<DropCollider>().parent = _obj.transform;
            // The trigger prefab needs both a DropCollider and a BoxCollider component.
            BoxCollider boxcollider = trigger.GetComponent<Collider>().GetComponent<BoxCollider>();
            boxcollider.size = _obj.GetComponent<BoxCollider>().size;
        }

        public void ChangeWeight()
        {

        }

        private void LoadDropTableXml()
        {
            // The resource's string form is kept as the XML text that later parses read.
            m_dropTable = Resources.Load("DropTable").ToString();
        }
        private Vector3 RandomPostion(Vector3 _position)
        {
            // Scatters a drop within ±2 units on x and z and accepts the first offset that lies
            // within 0.1 of the NavMesh; if all attempts fail, the unmodified input position is
            // returned.
            int i = 0;
            for (; i < maxTryTime; i++)
            {
                //随机生成一个位置
                //判断这个位置是不是NavMesh
                //是，返回位置
                //不是，重新生成位置，重新判断
                Vector3 randomPostion = _position;
                // Offsets are uniform in a 4 x 4 square centred on the drop, not a circle.
                float x = Random.Range(-2f, 2f);
                float z = Random.Range(-2f, 2f);
                randomPostion.x += x;
                // A 50 unit offset is added here; the sample is taken at the drop height and the
                // same offset is removed on success. The returned y is therefore the input y, not
                // the NavMesh height.
                randomPostion.y += 50f;
                randomPostion.z += z;
                NavMeshHit hit;
                // The 0.1 radius only accepts points very close to a NavMesh surface at the drop's
                // height.
                if (NavMesh.SamplePosition(randomPostion - Vector3.up * 50f, out hit, 0.1f, NavMesh.AllAreas))
                {
                    randomPostion.y -= 50;
                    return randomPostion;
                }
            }
            // Returned only when every attempt missed the NavMesh.
            return _position;
        }
        private void UpdateWeightsSum()
        {
            // Rebuilds both sums of every cached table from its entries using the current
            // m_playerLuck. It keeps each roll's upper bound equal to the total the cumulative
            // walk can reach.
            foreach (KeyValuePair<string, DropItems> _target in m_dropDic)
            {
                DropItems items = _target.Value;
                items.weaponWtightsSum = 0;
                items.itemWtightsSum = 0;
                for (int i = 0; i < items.dropWeaponList.Count; i++)
                {
                    // Unlock state is rechecked here, although entries that were locked at parse
                    // time still have zero weights and contribute nothing.
                    if (Data.Instance.IsUnlockById(System.Convert.ToInt32(items.dropWeaponList[i].weaponId)))
                    {
                        items.weaponWtightsSum += items.dropWeaponList[i].weights + items.dropWeaponList[i].luckUp * m_playerLuck;
                    }
                }
                for (int i = 0; i < items.dropItemList.Count; i++)
                {
                    if (Data.Instance.IsUnlockById(System.Convert.ToInt32(items.dropItemList[i].itemId)))
                    {
                        items.itemWtightsSum += items.dropItemList[i].weights + items.dropItemList[i].luckUp * m_playerLuck;
                    }
                }
            }
        }

        private void GenerateTyrantDiglett(LORLEDOR_Object _obj)
        {
            Debug.Log(Map.MapManagement.Instance.CanGenerateDiglett());
            // Each call gets one 10% chance (ratio 41 to 50 out of 0 to 99) to spawn a
            // TyrantDiglett beside the drop. This is allowed only while the map permits it, the
            // drop is within 6 units of the player and the drop is on earth.
            if (Map.MapManagement.Instance.CanGenerateDiglett())
            {
                int ratio = Random.Range(0, 100);
                if (ratio < 51 && ratio > 40)
                {
                    //生成暴君地鼠
                    Debug.Log("Generate diglett");
                    // Distance is measured in 3D between the drop and the player transform.
                    if ((_obj.transform.position - UI.UIManager.Instance.m_player.position).magnitude < 6)
                    {
                        Debug.Log("player distance<6");
                        if (ObjectManager.Instance.CheckIsEarthByPosition(_obj.transform.position))
                        {
                            Debug.Log("out room");
                            // Blocked by any Wall or DestructiveObjects collider within 0.5 of a
                            // point 0.3 units forward of the drop.
                            Collider[] colls = Physics.OverlapSphere(_obj.transform.position + Vector3.forward * 0.3f, 0.5f, 1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("DestructiveObjects"));
                            if (colls.Length < 1)
                            {
                                Debug.Log("no obstacle");
                                // Random horizontal direction scaled to 1.5 to 3 units away from
                                // the drop.
                                Vector3 direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;
                                Vector3 generatePosition = _obj.transform.position + direction * Random.Range(1.5f, 3f);
                                Debug.Log(generatePosition);

                                NavMeshHit hit;
                                // The spawn point must itself be within 0.1 of the NavMesh,
                                // otherwise nothing spawns and generation stays unlocked.
                                if (NavMesh.SamplePosition(generatePosition, out hit, 0.1f, NavMesh.AllAreas))
                                {
                                    Debug.Log("position on navmesh");
                                    AudioManager.Instance.PlaySound("TyrantDiglett_Beep", AudioType.TyrantDiglett);
                                    LORLEDOR_Object _object = ObjectManager.Instance.GenerateDynamicObjectAndGet("TyrantDiglett_NPC_TyrantDiglett", generatePosition, true);
                                    (_object as Obj_TyrantDiglett).InitTyrantDiglett(_obj, generatePosition);
                                    // Locking stops further diglett spawns until MapManagement
                                    // allows them again.
                                    Map.MapManagement.Instance.LockGenerateDiglett();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
