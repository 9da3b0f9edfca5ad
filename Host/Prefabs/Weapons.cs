// The weapon prefabs, by WeaponManager's name, and their pool items (Pooly). So far the three that
// the player's jobs need, one of each attack kind beyond the bare hand: "RocketHammer"
// (StrongAttack: hold to charge), "Grenade" (Throw: aim with the throw area) with its flying
// "Grenade" and its "GrenadeExplosion", and "NailGun" (HoldFire: RoleStateHoldGun's auto aim).
// Issue 12 adds every other weapon here.
//
// A weapon is built as it lies on the ground (a pickup takes it into the right hand): its
// component with its SpriteRenderer (sprite "<Name>_Weapon_<Name>", as ObjectManager names it) and a
// unit box, an Animator (the weapon's own clips: WeaponStatus), WeaponSpriteSetting (EquipWeapon
// turns it on; it sorts the weapon with the hand), "HandSprite" (the hand drawn holding it while
// attacking, m_handSpriteRenderer), and its inspector values.
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Weapons {
        static Dictionary<string, GameObject> s_prefabs, s_pools;

        /// <summary>WeaponManager.m_weaponPrefabDictionary's entries of this file.</summary>
        public static Dictionary<string, GameObject> Prefabs() { Assets(); return s_prefabs; }

        /// <summary>The Pooly items the weapons spawn, by pool name.</summary>
        public static Dictionary<string, GameObject> Pools() { Assets(); return s_pools; }

        static void Assets() {
            if (s_prefabs != null && s_prefabs["Grenade"] != null) return;
            s_prefabs = new Dictionary<string, GameObject> {
                { "RocketHammer", Weapon<Obj_RocketHammer>("RocketHammer", WeaponType.StrongAttack, 30, w => {
                    Melee(w);
                    // Short enough that a press held through a typed drag (6 frames) fills it; a tap does not.
                    w.m_chargeTime = 0.05f;
                    w.m_minNormalDamage = 8; w.m_maxNormalDamage = 12;
                    w.m_minStrongDamage = 20; w.m_maxStrongDamage = 30;
                    w.m_normalBackDistance = 0.5f; w.m_strongBackDistance = 1.5f;
                    w.m_normalDartleVelocity = 2f; w.m_strongDartleVelocity = 6f;
                    Build.Set(w, "m_hammerSpriteRenderer", w.GetComponent<SpriteRenderer>());
                    Build.Set(w, "m_weaponSprite", w.GetComponent<SpriteRenderer>().sprite);
                }) },
                { "Grenade", Weapon<Obj_Grenade>("Grenade", WeaponType.Throw, 3, w => {
                    w.ThrowDistance = 3f;
                    w.m_grenadePrefabName = "Grenade";
                    Build.Set(w, "m_range", 2f);
                    Build.Set(w, "m_speed", 2f);
                    Build.Set(w, "m_explosionForce", 5f);
                    w.m_minDamage = 20; w.m_maxDamage = 30;
                }) },
                { "NailGun", Weapon<Obj_NailGun>("NailGun", WeaponType.HoldFire, 40, w => {
                    w.m_bulletName = "Nail";
                    w.m_muzzleFlash = "NailGunFlash";
                    Build.Set(w, "m_muzzleFlashPosition", Build.Object("Muzzle", w.transform).transform);
                    Build.Set(w, "SpriteTransform", w.transform);
                    w.m_autoFindTargetDistance = 3f;
                    w.m_minDamage = 4; w.m_maxDamage = 6;
                }) },
            };
            s_pools = new Dictionary<string, GameObject> {
                { "Grenade", Build.Prefab("Grenade", go => {
                    go.AddComponent<SpriteRenderer>().sprite = new Sprite("Grenade_Flying");
                    Rigidbody body = go.AddComponent<Rigidbody>();
                    body.drag = 1;
                    SphereCollider sphere = go.AddComponent<SphereCollider>();
                    sphere.isTrigger = true;
                    sphere.radius = 0.2f;
                    GrenadeController grenade = go.AddComponent<GrenadeController>();
                    Build.Set(grenade, "Rigidbody", body);
                    grenade.m_explosionEffectName = "GrenadeExplosion";
                }) },
                { "GrenadeExplosion", Build.Prefab("GrenadeExplosion", go => go.AddComponent<ParticleSystem>()) },
            };
        }

        static GameObject Weapon<T>(string name, WeaponType type, int durability, System.Action<T> setup) where T : Obj_Base_Weapon {
            return Build.Prefab(name, go => {
                go.AddComponent<Animator>();
                T weapon = go.AddComponent<T>();
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                sprite.sprite = new Sprite(name + "_Weapon_" + name);
                Build.Set(weapon, "m_spriteRenderer", sprite);
                weapon.SpriteForUI = new Sprite(name);
                go.AddComponent<BoxCollider>();
                go.AddComponent<WeaponSpriteSetting>().m_spriteRendererInChildSprite = sprite;
                GameObject hand = Build.Object("HandSprite", go.transform);
                SpriteRenderer handSprite = hand.AddComponent<SpriteRenderer>();
                handSprite.sprite = new Sprite(name + "_Hand");
                handSprite.enabled = false;
                Build.Set(weapon, "m_handSpriteRenderer", handSprite);
                if (string.IsNullOrEmpty(weapon.m_weaponName)) weapon.m_weaponName = name;
                weapon.m_weaponType = type;
                weapon.m_totalDurability = durability;
                weapon.m_currDurability = durability;
                weapon.m_durabilityLoss = 1;
                weapon.m_attackSpeed = 1f;
                weapon.m_attackDelaySpeed = 1f;
                weapon.m_hitEffect = Build.Prefab(name + "Hit", hit => hit.AddComponent<ParticleSystem>());
                setup(weapon);
            });
        }

        /// <summary>A melee weapon's hit box (m_attackTrigger), on while it swings.</summary>
        static void Melee(Obj_Base_MeleeWeapon weapon) {
            GameObject trigger = Build.Object("AttackTrigger", weapon.transform);
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.enabled = false;
            weapon.m_attackTrigger = box;
        }
    }
}
