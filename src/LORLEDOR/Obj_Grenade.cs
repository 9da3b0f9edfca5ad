/*
 * Throwing a grenade spawns a pooled grenade at the weapon, hands it a freshly rolled damage value
 * plus range, speed, explosion force, target point and owner, and plays a throw sound.
 */
using System;
using UnityEngine;
using Ez.Pooly;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class Obj_Grenade : Obj_Base_ThrowWeapon
    {
        [SerializeField]
        private float m_range;
        [SerializeField]
        private float m_speed;
        [SerializeField]
        private float m_explosionForce;

        //grenade 对象池prefab名称
        public string m_grenadePrefabName;

        public override void DoHit(Transform _owner, Quaternion _rotate, Vector2 _dir, Vector3 _endPos)
        {
            base.DoHit(_owner, _rotate, _dir, _endPos);
            // The roll excludes the maximum: MinDamage 10 and MaxDamage 20 give 10 to 19.
            int damage = UnityEngine.Random.Range(MinDamage, MaxDamage);

            // The pooled instance is parented to the weapon, so after Init its local rotation is
            // set to the throw rotation.
            Transform grenadeObj = Pooly.Spawn(m_grenadePrefabName, transform.position, transform.rotation, transform); ;
            grenadeObj.GetComponent<GrenadeController>().Init(damage, m_range, m_speed, m_explosionForce, _endPos, _owner);
            grenadeObj.transform.localRotation = _rotate;

            MonoSingleton<AudioManager>.Instance.PlaySound("FireInTheHole");
        }
    }
}
