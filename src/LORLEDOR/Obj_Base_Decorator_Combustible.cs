/*
 * Prop that can be damaged and can burn. A hit flashes a hit material and lowers durability from
 * 100. It switches to damaged sprites below 70% and 40%, and adds 300 degrees if the object is not
 * already burning. Reaching burnTemperature (100) starts burning: a fire effect spawns, and a
 * once-per-second loop deals 5 damage to the object itself and adds 30 degrees to non-burning
 * combustibles within 1.2 units. A non-burning object away from the environment temperature is
 * moved back toward it by 10 degrees per second.
 */
using System.Collections;
using UnityEngine;

using Multiverse.LORLEDOR.Map;

namespace Multiverse.LORLEDOR
{
    public class Obj_Base_Decorator_Combustible : Obj_Base_Decorator, ICombustible, IBreakable {

        [SerializeField]
        private Sprite slightDamageSprite;

        [SerializeField]
        private Sprite severeDamageSprite;

        [SerializeField]
        private Sprite brokenSprite;

        public bool isBurning { get; set; }
        public int m_durability { get; set; }
        public int m_currDurability { get; set; }
        public BrokenState brokenState { get; set; }
        public float burnTemperature { get; set; }
        public float startBurnTemperature { get; set; }
        
        private GameObject m_fireFX;
	    private Shader shader;
	    private Material defaultMaterial;
	    private Material m_material;
        private float m_brokenRate;

        public Obj_Base_Decorator_Combustible()
        {
        }

        private void Awake()
        {
            m_durability = 100;
            m_currDurability = 100;
            brokenState = BrokenState.Intact;

            // If the environment already reaches burnTemperature, only the flag is set; no fire
            // effect or heating loop starts here.
            temperature = MonoSingleton<Common>.Instance.currEnvironmentTemperature;
            burnTemperature = 100;
		    if(temperature < burnTemperature) {
                isBurning = false;
            } else {
                isBurning = true;
            }
        }

        public virtual void InitEvent()
        {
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

            // From an environment of 20, one hit gives 320, which is past 100, so the hit sets the
            // object alight.
            if (!isBurning)
            {
                ChangeTemperature(300);
            }

            // With 100 durability, a 35 hit leaves 0.65 and shows the slight sprite. A second 35
            // hit leaves 0.30, which shows the severe sprite, sets sorting order 0, rebakes the
            // navmesh and disables the collider. Every hit inside a range repeats that branch.
            m_brokenRate = (float)m_currDurability / m_durability;
            if (m_brokenRate < 0.7f && m_brokenRate >= 0.4f)
            {
                GetSpriteRenderer().sprite = slightDamageSprite;
            }
            else if (m_brokenRate < 0.4f && m_brokenRate > 0)
            {
                GetSpriteRenderer().sprite = severeDamageSprite;
                GetSpriteRenderer().sortingOrder = 0;
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
                GetComponent<BoxCollider>().enabled = false;
            }

            // At zero the fire is stopped before the break is dispatched. Burning alone at 5
            // damage per tick empties 100 durability in 20 ticks.
            if (m_currDurability <= 0)
            {
                GetSpriteRenderer().sprite = brokenSprite;
                GetSpriteRenderer().sortingOrder = 0;
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
                EndBurning();
                DoBreak();
            }
        }

        public void DoBreak()
        {
            MonoSingleton<EventManager>.Instance.DispatchEvent("Break", null);
            StartCoroutine(Break());
        }

        public override void ChangeTemperature(float _temp)
        {
            temperature += _temp;
            if (temperature >= burnTemperature && !isBurning)
            {
                StartBurning();
            }
            else if (temperature < burnTemperature && isBurning)
            {
                EndBurning();
            }

            // The IsInvoking check keeps only one repeating recovery running, and recovery never
            // starts while burning.
            if (temperature != MonoSingleton<Common>.Instance.currEnvironmentTemperature && !isBurning && !IsInvoking("RecoverTemperature"))
            {
                InvokeRepeating("RecoverTemperature", 0, 1);
            }
        }

        /// <summary>
        /// Stores startBurnTemperature only; the burning checks compare against burnTemperature.
        /// </summary>
        public void ChangeStartTemperature(float _temp)
        {
            startBurnTemperature = _temp;
        }

        public void RecoverTemperature()
        {
            Debug.Log("RecoverTemperature" + temperature);
           // With environment 20 and temperature 50, the ticks give 40, 30 and 20, and the next
           // tick finds equality and cancels. Max and Min keep the 10-degree steps from
           // overshooting.
           if(temperature == MonoSingleton<Common>.Instance.currEnvironmentTemperature)
            {
                CancelInvoke("RecoverTemperature");
            }
           else if(temperature > MonoSingleton<Common>.Instance.currEnvironmentTemperature)
            {
                temperature = Mathf.Max(temperature - 10, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
            }
           else
            {
                temperature = Mathf.Min(temperature + 10, MonoSingleton<Common>.Instance.currEnvironmentTemperature);
            }
            
        }

        public void HeatNearbyObjects()
        {
            InvokeRepeating("DetectAndHeatObjectWithinArea", 0, 1);
        }

        public void StartBurning()
        {
            isBurning = true;
            // Recovery is cancelled so a burning object keeps its heat.
            CancelInvoke("RecoverTemperature");
            m_fireFX = MonoSingleton<FXManager>.Instance.CreateFX("Fire", transform.position + new Vector3(0, 0, 0.45f), transform);
            HeatNearbyObjects();
        }

        public void EndBurning()
        {
            isBurning = false;
            Destroy(m_fireFX);
        }

        #region DetectCircle
        Collider[] m_detectColliders;
        private void DetectAndHeatObjectWithinArea()
        {
            // The loop stops itself on the first tick after EndBurning clears the flag.
            if (!isBurning)
            {
                CancelInvoke("DetectAndHeatObjectWithinArea");
                return;
            }
            DoDamageToSelf(5);
            m_detectColliders = Physics.OverlapSphere(transform.position, 1.2f);
            foreach(Collider collider in m_detectColliders)
            {
                // Only colliders whose own transform has a non-burning ICombustible are heated, so
                // this object's own collider is skipped while it burns.
                if(collider.transform.GetComponent<ICombustible>() != null && !collider.transform.GetComponent<ICombustible>().isBurning)
                {
                    collider.transform.GetComponent<LORLEDOR_Object>().ChangeTemperature(30);
                }
            }

        }
        #endregion

        private void OnDestroy()
        {
            if (MonoSingleton<MapManagement>.Instance != null && !MonoSingleton<MapManagement>.Instance.m_isCleaning)
            {
                MonoSingleton<MapManagement>.Instance.BakeNavMesh();
            }
        }

        IEnumerator ResetHurtMaterial(float _second)
        {
            yield return new WaitForSeconds(Time.timeScale * _second);
            GetComponent<SpriteRenderer>().material = defaultMaterial;
        }

        IEnumerator Break()
        {
            // The break sound plays at once, and the object is destroyed a second later.
            MonoSingleton<AudioManager>.Instance.PlaySound("WoodBreak");
            yield return new WaitForSeconds(1.0f);
            Destroy(this.gameObject);
        }
    }
}
