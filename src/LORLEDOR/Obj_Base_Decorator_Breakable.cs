/*
 * Prop that breaks after taking 30 points of damage, with durability set in Start. Each hit swaps
 * the child sprite's material for one built from a custom shader for about 0.1 s and plays a hit
 * sound. When durability reaches zero, DoBreak dispatches "Break" and a coroutine destroys the
 * object 0.05 s later. OnDestroy rebakes the navmesh unless the map is being cleaned.
 */
using LumenWorks.Framework.IO.Csv;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Multiverse.LORLEDOR.Map;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_Decorator_Breakable : Obj_Base_Decorator, IBreakable
    {
        public int m_durability { get; set; }
        public int m_currDurability { get; set; }

        private Shader shader;
        private Material defaultMaterial;
        private Material m_material;

        public Obj_Base_Decorator_Breakable()
        {
        }

        public void Start()
        {
            m_durability = 30;
            m_currDurability = 30;
        }

        private void OnDestroy()
        {
            if (MonoSingleton<MapManagement>.Instance != null && !MonoSingleton<MapManagement>.Instance.m_isCleaning) {
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
            }
        }

        public virtual void InitEvent()
        {
            // Registers an event named "Break" plus the group id, such as "Break7" for group 7.
            MonoSingleton<EventManager>.Instance.AddEvent("Break" + m_groupId.ToString());
        }


        public void DoDamageToSelf(int _damageAmount)
        {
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
                // The original material is captured only on the first hit, before any swap, so
                // later hits never record the flash material as the default.
                defaultMaterial = GetComponentInChildren<SpriteRenderer>().material;
            }
            if (m_material == null)
            {
                m_material = new Material(shader);
            }
            GetComponentInChildren<SpriteRenderer>().material = m_material;
            StartCoroutine(ResetHurtMaterial(0.1f));

            MonoSingleton<AudioManager>.Instance.PlaySound("WoodHit");
            m_currDurability -= _damageAmount;

            if (m_currDurability <= 0)
            {
                DoBreak();
            }
        }

        public virtual void DoBreak()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
            StartCoroutine(Break());
        }

        IEnumerator ResetHurtMaterial(float _second)
        {
            // WaitForSeconds already counts scaled time, so scaling by timeScale keeps the flash
            // near 0.1 real seconds. At timeScale 0.5 it waits 0.05 scaled seconds.
            yield return new WaitForSeconds(Time.timeScale * _second);
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }

        IEnumerator Break()
        {
            yield return new WaitForSeconds(0.05f);
            MonoSingleton<AudioManager>.Instance.PlaySound("WoodBreak");
            Destroy(this.gameObject);
        }
    }
}
