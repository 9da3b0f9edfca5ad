/*
 * Breakable oxygen bottle that explodes three seconds after its durability runs out.
 * DoDamageToSelf lowers durability and briefly flashes a hurt material. At zero it calls DoBreak,
 * which raises the global and group "Break" events that NPCs of the group listen to, reports the
 * task event when the bottle is a target, and starts Break. Break spawns the effect and runs Bomb.
 * Bomb damages and pushes players and NPCs in range, with damage falling off by distance, and
 * damages breakable objects, so bottles can set one another off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Ez.Pooly;

namespace Multiverse.LORLEDOR
{
    public class Obj_OxygenBottle : Obj_Base_Item, IBreakable
    {
        Shader shader;
        Material defaultMaterial;

        Material m_material;

        float m_explosionForce;
        BoxCollider BoxCollider;
        
        public int m_durability { get; set; }
        public int m_currDurability { get; set; }

        float m_range;
        int m_explosionDamge;

        Hashtable m_eventArgs;
        /// <summary>
        /// Every bottle gets the same range, damage, push and durability here, so values set in the
        /// inspector are overwritten.
        /// </summary>
        public void Start()
        {
            m_range = 3f;
            m_explosionDamge = 50;
            m_explosionForce = 5f;
            m_durability = 30;
            m_currDurability = 30;
            hasPicked = true;
        }

        void Awake()
        {
            BoxCollider = GetComponent<BoxCollider>();
        }

        public override void DoPick()
        {
            Debug.Log("can not pick OxygenBottle yet!");
        }

        public virtual void InitEvent()
        {
            // Creates the group event that DoBreak dispatches.
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId);
        }

        public void DoDamageToSelf(int _damageAmount)
        {
            // Once broken, the bottle ignores further damage, so DoBreak and the fuse start only
            // once.
            if (m_currDurability <= 0)
                return;
            if (shader == null)
            {
                shader = Shader.Find("Custom/ColorAlways Shader");
            }
            // The renderer's current material is saved on each hit so that ResetHurtMaterial can
            // restore it after the flash.
            defaultMaterial = GetComponentInChildren<SpriteRenderer>().material;
            if (m_material == null)
            {
                Debug.Log("nulllll");
                m_material = new Material(shader);
            }
            // Example: with 30 durability, a hit of 12 leaves 18 and flashes. A later hit of 20
            // takes it to -2 and starts the break.
            m_currDurability -= _damageAmount;
            if (m_currDurability <= 0)
            {
                MonoSingleton<Multiverse.LORLEDOR.UI.UIManager>.Instance.SetText("氧气瓶将在3秒后爆炸，快跑啊！", 3f);
                DoBreak();
            }
            else
            {
                Debug.Log("setttt");
                GetSpriteRenderer().material = m_material;
                StartCoroutine(ResetHurtMaterial(0.1f));
                Debug.Log(m_currDurability);
            }
        }
        public virtual void DoBreak()
        {
            // The group event reaches listeners registered on "Break" plus this group id, which
            // alert the NPCs of that group.
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break" + m_groupId, null);

            if (IsTarget)
            {
                // A target bottle leaves its task's target list before the task event is raised.
                Task t = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(TaskID);
                t.m_targetList.Remove(this);
                MonoSingleton<EventManager>.Instance.DispatchEvent("BreakOxygenBattle", m_eventArgs);
            }
            StartCoroutine(Break());
        }
        public void HandOverToNpc()
        {
        }

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);

            m_eventArgs = new Hashtable();
            Multiverse.LORLEDOR.TaskEventArgs _taskEventArgs = new Multiverse.LORLEDOR.TaskEventArgs("BreakOxygenBattle", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }


        void Bomb()
        {
            // A disabled collider is not returned by the overlap query, so the bottle never finds
            // itself.
            BoxCollider.enabled = false;
            // Combines four layer bits with OR so that one query covers Player, NPC,
            // DestructiveObjects and Wall.
            Collider[] colliders = Physics.OverlapSphere(transform.position, m_range, 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("NPC") | 1 << LayerMask.NameToLayer("DestructiveObjects") | 1 << LayerMask.NameToLayer("Wall"));
            Debug.Log(colliders.Length);
            for (int i = 0; i < colliders.Length; ++i)
            {
                LORLEDOR_Object lorleDor_Object = null;
                if (colliders[i].gameObject.layer.Equals(LayerMask.NameToLayer("Player")))
                {
                    if (colliders[i].transform.root == colliders[i].transform) // 只选群组的Parent下发的碰撞体
                    {
                        lorleDor_Object = colliders[i].transform.root.GetComponent<LORLEDOR_Object>();
                    }
                }
                else if (colliders[i].gameObject.layer.Equals(LayerMask.NameToLayer("NPC")))
                {
                    // On the NPC layer, only colliders tagged Enemy or NPC count. Others leave
                    // lorleDor_Object null and are skipped.
                    if (colliders[i].transform.CompareTag("Enemy") || colliders[i].transform.CompareTag("NPC"))
                        lorleDor_Object = colliders[i].transform.GetComponent<LORLEDOR_Object>();
                }
                else
                {
                    lorleDor_Object = colliders[i].transform.GetComponent<LORLEDOR_Object>();
                }

                // Distance is measured between transforms, so an object whose collider reaches
                // into the sphere can lie farther away than m_range, and Max clamps its damage to
                // 0. Example: at 1.5 within a range of 3, the damage is 50 × 0.5 = 25.
                Vector3 direction = colliders[i].transform.position - transform.position;
                float distance = direction.magnitude;
                direction.Normalize();
                //离得越远损伤越小其余不变
                int currDamge = Mathf.Max(0, (int)((float)m_explosionDamge * (1 - distance / m_range)));

                if (lorleDor_Object is Multiverse.LORLEDOR.PlayerController || lorleDor_Object is Multiverse.LORLEDOR.Obj_Base_NPC)
                {
                    Rigidbody rigi;
                    // Push and damage both apply only when the object has a Rigidbody. The impulse
                    // is m_explosionForce along the outward direction.
                    if (rigi = lorleDor_Object.GetComponent<Rigidbody>())
                    {
                        Vector3 forceDirection = direction * m_explosionForce;
                        rigi.AddForce(forceDirection, ForceMode.Impulse);
                        if (lorleDor_Object is Multiverse.LORLEDOR.PlayerController)
                        {
                            (lorleDor_Object as Multiverse.LORLEDOR.PlayerController).DoDamageToSelf(currDamge, direction);
                        }
                        else if (lorleDor_Object is Multiverse.LORLEDOR.Obj_Base_NPC)
                        {
                            (lorleDor_Object as Multiverse.LORLEDOR.Obj_Base_NPC).DoDamage(currDamge, direction, 0, 0);
                        }
                    }
                }
                else if (lorleDor_Object is IBreakable)
                {
                    (lorleDor_Object as IBreakable).DoDamageToSelf(currDamge);
                }
            }

            MonoSingleton<AudioManager>.Instance.PlaySound("Explosion");
            Pooly.Despawn(transform);
        }

        IEnumerator SetMaterial(float _second)
        {
            yield return new WaitForSeconds(_second);
            GetSpriteRenderer().material = new Material(Shader.Find("FlickerEffect"));
        }

        /// <summary>
        /// Puts back the material saved by the latest hit once the flash delay has passed.
        /// </summary>
        IEnumerator ResetHurtMaterial(float _second)
        {
            yield return new WaitForSeconds(_second);
            GetSpriteRenderer().material = defaultMaterial;
        }

        IEnumerator Break()
        {
            // Three-second fuse, matching the warning shown when durability runs out.
            yield return new WaitForSeconds(3);

            MonoSingleton<FXManager>.Instance.CreateFX("OxygenBroken", transform.position);
            Bomb();
            Destroy(gameObject);
        }
    }
}
