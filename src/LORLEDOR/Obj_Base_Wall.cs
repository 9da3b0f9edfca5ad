/*
 * Defines wall blocks made of a main sprite plus four edge sprites, along with two kinds that can
 * be destroyed. Obj_Base_Wall_Breakable breaks from a heavy enough collision or from damage; it
 * then redraws the broken edges of its four neighbours, plays a sound and an effect, and destroys
 * itself. Obj_Base_Wall_Combustible passes through slight, severe and broken sprites as durability
 * falls, and it also tracks temperature. At burnTemperature or above it burns, losing 5 durability
 * per second and heating nearby combustibles; below that it recovers toward the environment
 * temperature. Both announce a general "Break" event and a "Break" + m_groupId event that
 * InitEvent registers.
 */
using LumenWorks.Framework.IO.Csv;
using System;
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR.Map;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_Wall : LORLEDOR_Object
    {
        /// <summary>
        /// 墙的四个方向板
        /// </summary>
        public SpriteRenderer m_top;
        public SpriteRenderer m_bottom;
        public SpriteRenderer m_left;
        public SpriteRenderer m_right;

        private Vector3 m_NpcSpeed;
        private Collision m_collision;

        /// <summary>
        /// 建筑被移除时，重新烘培导航网格
        /// </summary>
        private void OnDestroy()
        {
            // A destroyed wall opens walkable space, so the nav mesh is rebaked unless the map is
            // being cleaned or no MapManagement exists.
            if (MonoSingleton<MapManagement>.Instance != null &&
                MonoSingleton<MapManagement>.Instance.m_isCleaning == false)
            {
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
            }
        }
        /// <summary>
        /// 注册障碍物间相关事件
        /// </summary>
        public virtual void InitEvent()
        {
        }

        protected Vector2 GetCenterPoint()
        {
            // Returns the centre of the collider's footprint as world (x, z), with z stored in the
            // Vector2's y. Two opposite bottom corners are transformed to world space and
            // averaged, and height is dropped. With centre (0,0,0) and size (2,1,2), unrotated at
            // the origin, the corners are (1,-0.5,1) and (-1,-0.5,-1), giving (0,0).
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            Vector3[] centerPoints = new Vector3[2];
            centerPoints[0] = boxCollider.transform.TransformPoint(boxCollider.center + new Vector3(boxCollider.size.x, -boxCollider.size.y, boxCollider.size.z) * 0.5f);
            centerPoints[1] = boxCollider.transform.TransformPoint(boxCollider.center + new Vector3(-boxCollider.size.x, -boxCollider.size.y, -boxCollider.size.z) * 0.5f);

            return new Vector2((centerPoints[0].x + centerPoints[1].x)/2, (centerPoints[0].z + centerPoints[1].z)/2);
        }
    }

    public class Obj_Base_Wall_Breakable : Obj_Base_Wall, IBreakable
    {
        /// <summary>
        /// 被破坏时所需最小冲量
        /// </summary>
        public float m_breakImpulse;
        /// <summary>
        /// 障碍物破坏相关
        /// </summary>
        public int m_currDurability { get; set; }

        public int m_durability { get; set; }
        protected Collision m_collision;
        protected Shader shader;
        protected Material defaultMaterial;
        protected Material m_material;

        public override void InitEvent()
        {
            base.InitEvent();
            // Registers the group event that DoBreak dispatches, so objects sharing m_groupId can
            // listen for this wall breaking.
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId);
        }

        /// <summary>
        /// 计算碰撞墙墙速度
        /// </summary>
        /// <param name="collision"></param>
        public void OnCollisionEnter(Collision collision)
        {
            // Only objects implementing IMoveable can break the wall by hitting it. Impulse is
            // Weight times the Rigidbody's speed, so Weight 2 at speed 3 gives 6, which breaks any
            // wall whose m_breakImpulse is 6 or less.
            m_collision = collision;
            LORLEDOR_Object Lorledor_Object = collision.transform.GetComponentInParent<LORLEDOR_Object>();
            if (Lorledor_Object is IMoveable)
            {
                Rigidbody rigidbody = Lorledor_Object.GetComponent<Rigidbody>();
                float impulse = (Lorledor_Object as IMoveable).Weight * rigidbody.velocity.magnitude;
                Debug.Log(impulse);
                if (impulse >= m_breakImpulse)
                {
                    DoBreak();
                }
            }
        }

        public void DoDamageToSelf(int _damageAmount)
        {

            // Materials are prepared lazily, as in the door: they are created on the first hit and
            // reused afterwards.
            if (shader == null)
            {
                shader = Shader.Find("Custom/ColorAlways Shader");
            }
            if (defaultMaterial == null)
            {
                defaultMaterial = GetComponentInChildren<SpriteRenderer>().material;
            }
            if (m_material == null)
            {
                m_material = new Material(shader);
            }
            GetComponentInChildren<SpriteRenderer>().material = m_material;
            StartCoroutine(ResetHurtMaterial(0.1f));
            // Any hit that brings durability to 0 or below triggers DoBreak.
            m_currDurability -= _damageAmount;
            if (m_currDurability <= 0)
            {
                DoBreak();
            }
        }

        /// <summary>
        /// The general Break event fires first. Break then runs up to its first wait, and only
        /// after that does the group event fire. Group listeners therefore hear of the break before
        /// the neighbours are redrawn and the wall is destroyed.
        /// </summary>
        public virtual void DoBreak()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
            StartCoroutine(Break());
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + m_groupId, null);
        }

        protected IEnumerator Break()
        {
            yield return new WaitForSeconds(0.05f);

            //更新相邻墙的四个精灵状态
            //左平面是否存在
            Vector3 pos = transform.position;
            // There are four probe points. The point at +1 x updates the neighbour's m_left, -1 x
            // its m_right, +1.5 z its m_bottom and -0.5 z its m_top; the two x probes are also
            // shifted +0.5 z. Each updated edge takes the neighbour's parent SpriteRenderer
            // sorting order.
            pos.z += 0.5f;
            pos.x += 1;
            LORLEDOR_Object obj;
            obj =
                    MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(
                        pos,
                        this);
            // The found object is assumed to be an Obj_Base_Wall; another LORLEDOR_Object type here
            // makes the cast null.
            if (obj != null)
            {

                (obj as Obj_Base_Wall).m_left.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_left.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_left");
            }
            //右平面是否存在
            pos = transform.position;
            pos.z += 0.5f;
            pos.x -= 1;
            obj =
                    MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(
                        pos,
                        this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_right.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_right.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_right");
            }
            //顶平面是否存在
            pos = transform.position;
            pos.z += 1.5f;
            obj =
                    MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(
                        pos,
                        this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_bottom.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_bottom.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_bottom");
            }
            //底平面是否存在
            pos = transform.position;
            pos.z -= 0.5f;
            obj =
                    MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(
                        pos,
                        this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_top.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_top.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_top");
            }

            // Breakable walls are destroyed after the redraw, while the combustible variant below
            // keeps its rubble in place.
            MonoSingleton<AudioManager>.Instance.PlaySound("StoneWallBreak");
            MonoSingleton<FXManager>.Instance.CreateFX("WallBroken", transform.position);
            Destroy(gameObject);
        }


        private IEnumerator ResetHurtMaterial(float _second)
        {
            // Uses the same timing as the door's flash: scaling by Time.timeScale makes it last
            // about _second of real time.
            yield return new WaitForSeconds(Time.timeScale * _second);
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }
    }

    public class Obj_Base_Wall_Combustible : Obj_Base_Wall, ICombustible, IBreakable
    {
        /// <summary>
        /// 被破坏时所需最小冲量
        /// </summary>
        public float m_breakImpulse;
        /// <summary>
        /// 障碍物破坏相关
        /// </summary>
        public int m_currDurability { get; set; }

        public int m_durability { get; set; }

        /// <summary>
        /// 自身可燃烧性相关
        /// </summary>
    
        public bool isBurning { get; set; }

        public BrokenState brokenState { get; set; }
       
        public float burnTemperature { get; set; }

        public float startBurnTemperature { get; set; }

        /// <summary>
        /// Current durability divided by full durability: 1.0 when intact, down to 0 or below when
        /// broken.
        /// </summary>
        private float m_brokenRate;
        protected Collision m_collision;
        private GameObject m_fireFX;


        
        private Sprite brokenSprite;
        private Sprite slightDamageSprite;
        private Sprite severeDamageSprite;
        private Collider[] m_detectColliders;

        protected Shader shader;
        protected Material defaultMaterial;
        protected Material m_material;


        protected virtual void Start()
        {
            // Starts at 100 durability and at the environment temperature. The wall counts as
            // burning only if that temperature is already 100 or more, and this only sets the
            // flag; it creates no fire effect and starts no heating.
            m_durability = 100;
            m_currDurability = 100;
            brokenState = BrokenState.Intact;
            temperature = MonoSingleton<Common>.Instance.currEnvironmentTemperature;
         
            burnTemperature = 100.0f;
            if (temperature < burnTemperature)
            {
                isBurning = false;
            }
            else
            {
                isBurning = true;
            }
            // Damage sprites are found by rewriting the current sprite's name, so
            // "X_Wall_Y(Clone)" becomes "X_WallBroken_Y_SlightDamage", and the same pattern gives
            // _Broken and _SevereDamage. A name without "(Clone)" gets no suffix.
            slightDamageSprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("WallBroken", GetSpriteRenderer().sprite.name.Replace("(Clone)", "_SlightDamage").Replace("_Wall_", "_WallBroken_"));
            brokenSprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("WallBroken", GetSpriteRenderer().sprite.name.Replace("(Clone)", "_Broken").Replace("_Wall_", "_WallBroken_"));
            severeDamageSprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("WallBroken", GetSpriteRenderer().sprite.name.Replace("(Clone)", "_SevereDamage").Replace("_Wall_", "_WallBroken_"));
        }

        public override void InitEvent()
        {
            base.InitEvent();
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId);
        }
        /// <summary>
        /// 计算碰撞墙墙速度
        /// </summary>
        /// <param name="collision"></param>
        public void OnCollisionEnter(Collision collision)
        {
            // A heavy enough hit skips the damage stages: broken sprite at sorting order 0,
            // collider disabled, nav mesh rebaked and fire ended. Setting durability to 0 makes
            // later DoDamageToSelf calls return at once.
            m_collision = collision;
            LORLEDOR_Object Lorledor_Object = collision.transform.GetComponentInParent<LORLEDOR_Object>();
            if (Lorledor_Object is IMoveable)
            {
                Rigidbody rigidbody = Lorledor_Object.GetComponent<Rigidbody>();
                float impulse = (Lorledor_Object as IMoveable).Weight * rigidbody.velocity.magnitude;
                Debug.Log(impulse);
                if (impulse >= m_breakImpulse)
                {
                    GetSpriteRenderer().sprite = brokenSprite;
                    GetSpriteRenderer().sortingOrder = 0;
                    GetComponent<BoxCollider>().enabled = false;
                    MonoSingleton<MapManagement>.Instance.BakeNavMesh();
                    m_currDurability = 0;
                    EndBurning();
                    DoBreak();
                }
            }
        }

        public void DoDamageToSelf(int _damageAmount)
        {
            // Once the wall is broken, further damage, including the burning tick, is ignored, so
            // the broken branch runs only once.
            if (m_currDurability <= 0)
            {
                return;
            }

            if (shader == null)
            {
                shader = Shader.Find("Custom/ColorAlways Shader");
            }
            if (defaultMaterial == null)
            {
                defaultMaterial = GetComponentInChildren<SpriteRenderer>().material;
            }
            if (m_material == null)
            {
                m_material = new Material(shader);
            }

            m_currDurability -= _damageAmount;
            Debug.Log("m_currDura" + m_currDurability);

            

            // The cast to float avoids integer division, which would give 0 for anything below
            // full durability. With 100 durability, 65 left gives 0.65 (slight stage), 35 gives
            // 0.35 (severe stage), and 0 takes the broken branch below. Rates of 0.7 and above
            // change nothing.
            m_brokenRate = (float)m_currDurability / m_durability;
            if (m_brokenRate < 0.7f && m_brokenRate >= 0.4f)
            {
                Debug.Log("slightDamageSprite");
                GetSpriteRenderer().sprite = slightDamageSprite;
               
            } else if (m_brokenRate < 0.4f && m_brokenRate > 0)
            {
                Debug.Log("severeDamageSprite");
                GetSpriteRenderer().sprite = severeDamageSprite;
                GetSpriteRenderer().sortingOrder = 0;
                // In the severe stage the collider becomes a trigger, so bodies pass through, and
                // the nav mesh is rebaked. This repeats on every hit that leaves the rate between
                // 0 and 0.4.
                GetComponent<BoxCollider>().isTrigger = true;
                //设置墙板为空，防止处在flag区域碰到墙板后pc移动速度降低
                m_left.sprite = null;
                m_right.sprite = null;
                m_top.sprite = null;
                m_bottom.sprite = null;
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
            }

            // At 0 or below the wall becomes rubble rather than being destroyed: the collider is
            // disabled, burning stops and DoBreak runs.
            if (m_currDurability <= 0)
            {
                Debug.Log("broken");
                GetSpriteRenderer().sprite = brokenSprite;
                GetSpriteRenderer().sortingOrder = 0;
                GetComponent<BoxCollider>().enabled = false;
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
                EndBurning();
                DoBreak();
             
            }
        }

        public virtual void DoBreak()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
            // As with the breakable wall, the group event fires after Break has started and before
            // it redraws the neighbours.
            StartCoroutine(Break());
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + m_groupId, null);
        }

        public void StartBurning()
        {
            // Catching fire cancels temperature recovery, attaches a fire effect as a child 0.45
            // ahead in z, and starts the once-per-second heating tick.
            isBurning = true;
            CancelInvoke("RecoverTemperature");

            m_fireFX = MonoSingleton<FXManager>.Instance.CreateFX("Fire", transform.position + new Vector3(0, 0, 0.45f), this.transform);
            HeatNearbyObjects();
        }

        public void EndBurning()
        {
            isBurning = false;

            // Destroying the stored effect ends the fire visuals. DetectAndHeatObjectWithinArea
            // sees isBurning false on its next tick and cancels itself.
            Destroy(m_fireFX);
        }

        public void HeatNearbyObjects()
        {
            // The first tick runs at once, then one follows every second until the wall stops
            // burning.
            InvokeRepeating("DetectAndHeatObjectWithinArea", 0f, 1.0f);


        }

        public override void ChangeTemperature(float _temp)
        {
            // The argument is a change, not a new temperature. Rising to burnTemperature or above
            // starts burning, and falling below it ends burning.
            temperature += _temp;
            if (temperature >= burnTemperature && isBurning == false)
            {
                StartBurning();
            }
            else if (temperature < burnTemperature && isBurning == true)
            {
                EndBurning();
            }
            //如果非燃烧则持续恢复温度
            if (temperature != MonoSingleton<Common>.Instance.currEnvironmentTemperature && isBurning == false && IsInvoking("RecoverTemperature") == false)
            {
                // Recovery starts only when the wall is not burning, is away from the environment
                // temperature and is not already recovering, so repeated heating never stacks
                // recovery invocations.
                InvokeRepeating("RecoverTemperature", 0, 1f);

            }
        }

        public void ChangeStartTemperature(float _temp)
        {
            startBurnTemperature = _temp;
        }

        public void RecoverTemperature()
        {
            Debug.Log("RecoverTemperature" + temperature);
            // Moves temperature 10 per second toward the environment temperature without
            // overshooting, and stops once they are equal. With environment 20 and temperature 45,
            // the values go 35, 25, 20, and the next tick cancels. This never calls
            // ChangeTemperature, so it never starts or ends burning.
            if (temperature == MonoSingleton<Common>.Instance.currEnvironmentTemperature)
            {
                CancelInvoke("RecoverTemperature");
            }
            else if (temperature > MonoSingleton<Common>.Instance.currEnvironmentTemperature)
            {
                temperature = Mathf.Max(temperature - 10, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
            }
            else
            {
                temperature = Mathf.Min(temperature + 10, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
            }
        }

        private void DetectAndHeatObjectWithinArea()
        {
            // Cancels itself once the wall stops burning, which also happens when the damage below
            // breaks it. At 5 per tick, a full 100-durability wall breaks after 20 ticks.
            if (isBurning == false)
            {
                CancelInvoke("DetectAndHeatObjectWithinArea");
            }
            else
            {
                //持续减少自身耐久率
                DoDamageToSelf(5);
                //检测周围有无可燃烧物，对其进行加热
                m_detectColliders = Physics.OverlapSphere(transform.position, 1.2f);
                // Every combustible within 1.2 units that is not already burning gains 30 degrees
                // through ChangeTemperature. A neighbour at 20 reaches 110 after three ticks if
                // nothing lowers it in between, though its recovery removes 10 per tick. This wall
                // is skipped while it burns.
                foreach (Collider collider in m_detectColliders)
                {
                    if (collider.transform.GetComponent<ICombustible>() != null)
                    {
                        if (collider.transform.GetComponent<ICombustible>().isBurning == false)
                        {
                            collider.transform.GetComponent<LORLEDOR_Object>().ChangeTemperature(30);
                        }

                    }
                }
            }
        }

        private IEnumerator ResetHurtMaterial(float _second)
        {
            yield return new WaitForSeconds(Time.timeScale * _second);
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }

        protected IEnumerator Break()
        {
            yield return new WaitForSeconds(0.05f);
            //将本墙的sideSpriteRender、topSpriteRenderer设置为null，防止碰撞体消失前还能检测到wall，使得对相邻墙的更新失效
            m_left.sprite = null;
            m_right.sprite = null;
            m_top.sprite = null;
            m_bottom.sprite = null;

            //更新相邻墙的四个精灵状态
            //左平面是否存在
            Vector3 _pos = transform.position;
            _pos.z += 0.5f;
            _pos.x += 1;
            LORLEDOR_Object obj;
            obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_pos, this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_left.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_left.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_left");
            }
            //右平面是否存在
            _pos = transform.position;
            _pos.z += 0.5f;
            _pos.x -= 1;
            obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_pos, this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_right.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_right.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_right");
            }
            //顶平面是否存在
            _pos = transform.position;
            _pos.z += 1.5f;
            obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_pos, this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_bottom.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_bottom.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_bottom");
            }
            //底平面是否存在
            _pos = transform.position;
            _pos.z -= 0.5f;
            obj = MonoSingleton<ObjectManager>.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_pos, this);
            if (obj != null)
            {
                (obj as Obj_Base_Wall).m_top.sortingOrder = (obj as Obj_Base_Wall).GetComponentInParent<SpriteRenderer>().sortingOrder;
                (obj as Obj_Base_Wall).m_top.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Wall", "wall_broken_top");
            }


            // Unlike the breakable wall, this creates no effect and keeps the GameObject as
            // rubble.
            MonoSingleton<AudioManager>.Instance.PlaySound("StoneWallBreak");
        }
    }

}
