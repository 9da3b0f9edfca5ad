// The weapon prefabs, by WeaponManager's name (WeaponManager.m_weaponPrefabDictionary), and their pool
// items (Pooly). The nine the shop's glass case sells (Obj_Goods: RocketHammer, Flamer, NailGun,
// IceSword, Grenade, BeerBottle, RocketSpear, DoubleBlade, Tachi) and the two that only drops bring
// (Molotov, Boomerang: ids 102 and 103 of Resources/ItemsTable.csv). One of each attack button:
//   Normal        Tachi (three-hit combo), IceSword (cools the target), BeerBottle (breaks in two stages)
//   StrongAttack  RocketHammer, RocketSpear, DoubleBlade (hold to charge)
//   AutoFire      Flamer (fire bullets "FlamerFire" that heat what they touch)
//   HoldFire      NailGun (bullets "Nail", RoleStateHoldGun's auto aim)
//   Throw         Grenade ("Grenade" → "GrenadeExplosion"), Molotov (its fly and fire pieces),
//                 Boomerang (its fly comes back)
//
// A weapon is built as it lies on the ground (a pickup takes it into the right hand): its
// component with its SpriteRenderer (sprite "<Name>_Weapon_<Name>", as ObjectManager names it) and a
// unit box, an Animator (the weapon's own clips, Controllers.cs: WeaponStatus), WeaponSpriteSetting (EquipWeapon
// turns it on; it sorts the weapon with the hand), "HandSprite" (the hand drawn holding it while
// attacking, m_handSpriteRenderer), and its inspector values. A melee weapon's "AttackTrigger" is the
// box its clips switch on during a swing (AttackTrigger hands the hits to the weapon); it reaches
// 0.8 around the hand, as no clip sweeps it; its hits knock back. A gun's "Muzzle"
// is where shots leave.
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Weapons {
        static Dictionary<string, GameObject> s_prefabs, s_pools;

        /// <summary>WeaponManager.m_weaponPrefabDictionary's entries.</summary>
        public static Dictionary<string, GameObject> Prefabs() { Assets(); return s_prefabs; }

        /// <summary>The Pooly items the weapons spawn, by pool name.</summary>
        public static Dictionary<string, GameObject> Pools() { Assets(); return s_pools; }

        static void Assets() {
            if (s_prefabs != null && s_prefabs["Grenade"] != null) return;
            s_prefabs = new Dictionary<string, GameObject> {
                { "Tachi", Weapon<Obj_Tachi>("Tachi", WeaponType.Normal, 20, w => {
                    Melee(w);
                    Build.Set(w, "m_minAttack1Damage", 8); Build.Set(w, "m_maxAttack1Damage", 10);
                    Build.Set(w, "m_minAttack2Damage", 10); Build.Set(w, "m_maxAttack2Damage", 12);
                    Build.Set(w, "m_minAttack3Damage", 14); Build.Set(w, "m_maxAttack3Damage", 18);
                    w.m_minDamage = 8; w.m_maxDamage = 10;
                    w.m_normalDartleVelocity = 1f;
                    w.m_knockBackDistance = 1.5f;
                    Build.Set(w, "m_tachiSpriteRenderer", w.GetComponent<SpriteRenderer>());
                    Build.Set(w, "m_weaponSprite", w.GetComponent<SpriteRenderer>().sprite);
                }) },
                { "IceSword", Weapon<Obj_IceSword>("IceSword", WeaponType.Normal, 25, w => {
                    Melee(w);
                    w.m_minDamage = 8; w.m_maxDamage = 12;
                    w.m_buffType = BUFFType.Freeze;
                    w.m_startFrozenTemperature = -20f;
                    w.m_normalDecreaseTemp = -20f;
                    w.m_criticalDecreaseTemp = -50f;
                    w.m_criticalFrozenProbability = 0.2f;
                    w.m_normalDartleVelocity = 1f;
                    w.m_knockBackDistance = 0.3f;
                }) },
                { "BeerBottle", Weapon<Obj_BeerBottle>("BeerBottle", WeaponType.Normal, 10, w => {
                    Melee(w);
                    w.m_minDamage = 5; w.m_maxDamage = 8;
                    w.m_normalDartleVelocity = 1f;
                    w.m_knockBackDistance = 0.2f;
                    Build.Set(w, "m_brokenSprite", new Sprite("BeerBottle_Broken"));
                    Build.Set(w, "m_weaponRenderer", w.GetComponent<SpriteRenderer>());
                }) },
                { "RocketHammer", Weapon<Obj_RocketHammer>("RocketHammer", WeaponType.StrongAttack, 30, w => {
                    Melee(w);
                    w.m_chargeTime = 0.6f;
                    w.m_minNormalDamage = 8; w.m_maxNormalDamage = 12;
                    w.m_minStrongDamage = 20; w.m_maxStrongDamage = 30;
                    w.m_normalBackDistance = 0.5f; w.m_strongBackDistance = 1.5f;
                    w.m_normalDartleVelocity = 2f; w.m_strongDartleVelocity = 6f;
                    Build.Set(w, "m_hammerSpriteRenderer", w.GetComponent<SpriteRenderer>());
                    Build.Set(w, "m_weaponSprite", w.GetComponent<SpriteRenderer>().sprite);
                }) },
                { "RocketSpear", Weapon<Obj_RocketSpear>("RocketSpear", WeaponType.StrongAttack, 30, w => {
                    Melee(w);
                    w.m_chargeTime = 0.6f;
                    w.m_minNormalDamage = 8; w.m_maxNormalDamage = 12;
                    w.m_minStrongDamage = 18; w.m_maxStrongDamage = 26;
                    w.m_normalBackDistance = 0.5f; w.m_strongBackDistance = 1.2f;
                    w.m_normalDartleVelocity = 2f; w.m_strongDartleVelocity = 8f;
                }) },
                { "DoubleBlade", Weapon<Obj_DoubleBlade>("DoubleBlade", WeaponType.StrongAttack, 30, w => {
                    Melee(w);
                    w.m_chargeTime = 0.6f;
                    w.m_minNormalDamage = 6; w.m_maxNormalDamage = 9;
                    w.m_minStrongDamage = 14; w.m_maxStrongDamage = 20;
                    w.m_normalBackDistance = 0.3f; w.m_strongBackDistance = 1f;
                    w.m_normalDartleVelocity = 2f; w.m_strongDartleVelocity = 6f;
                    w.m_dropedSprite = new Sprite("DoubleBlade_Droped");
                    w.m_pickedSprite = new Sprite("DoubleBlade_Picked");
                    w.m_subSpriteRenderer = Sprite("Blades", w.transform, "DoubleBlade_Droped", true);
                    w.m_leftHandSpriteRenderer = Sprite("LeftHandSprite", w.transform, "DoubleBlade_LeftHand", false);
                }) },
                { "NailGun", Weapon<Obj_NailGun>("NailGun", WeaponType.HoldFire, 40, w => {
                    Gun(w, "Nail", "NailGunFlash");
                    w.m_autoFindTargetDistance = 3f;
                    w.m_minDamage = 4; w.m_maxDamage = 6;
                }) },
                { "Flamer", Weapon<Obj_Flamer>("Flamer", WeaponType.AutoFire, 60, w => {
                    Gun(w, "FlamerFire", "NailGunFlash");
                    w.m_autoFindTargetDistance = 3f;
                    w.m_minDamage = 2; w.m_maxDamage = 4;
                    w.m_buffType = BUFFType.Fire;
                    w.m_temperatureChange = 40f;
                    w.m_resultTemperature = 150f;
                }) },
                { "Grenade", Weapon<Obj_Grenade>("Grenade", WeaponType.Throw, 3, w => {
                    w.ThrowDistance = 3f;
                    w.m_grenadePrefabName = "Grenade";
                    Build.Set(w, "m_range", 2f);
                    Build.Set(w, "m_speed", 2f);
                    Build.Set(w, "m_explosionForce", 5f);
                    w.m_minDamage = 20; w.m_maxDamage = 30;
                }) },
                { "Molotov", Weapon<Obj_Molotov>("Molotov", WeaponType.Throw, 3, w => {
                    w.ThrowDistance = 3f;
                    Build.Set(w, "m_range", 1.5f);
                    Build.Set(w, "m_speed", 2f);
                    w.m_minDamage = 5; w.m_maxDamage = 8;
                    w.m_buffType = BUFFType.Fire;
                    w.m_temperatureChange = 120f;
                    w.m_resultTemperature = 150f;
                    w.m_molotovFly = MolotovFly();
                    w.m_fire = MolotovFire();
                }) },
                { "Boomerang", Weapon<Obj_Boomerang>("Boomerang", WeaponType.Throw, 10, w => {
                    w.ThrowDistance = 4f;
                    Build.Set(w, "m_speed", 4f);
                    w.m_minDamage = 6; w.m_maxDamage = 9;
                    w.sprite = w.GetComponent<SpriteRenderer>();
                    Build.Set(w, "boomerangFlyPrefab", BoomerangFly());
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
                // A nail: it flies along its local up (laid flat by the shot's rotation) 0.1 a step for 1 s.
                { "Nail", Build.Prefab("Nail", go => {
                    go.AddComponent<SpriteRenderer>().sprite = new Sprite("Nail");
                    go.AddComponent<Rigidbody>().isKinematic = true;
                    BoxCollider box = go.AddComponent<BoxCollider>();
                    box.isTrigger = true;
                    box.size = new Vector3(0.2f, 0.4f, 0.2f);
                    BulletController bullet = go.AddComponent<BulletController>();
                    bullet.m_hitEffect = Build.Prefab("NailHit", hit => hit.AddComponent<ParticleSystem>());
                    bullet.m_knockBackDistance = 0.2f;
                }) },
                { "NailGunFlash", Build.Prefab("NailGunFlash", go => go.AddComponent<ParticleSystem>()) },
                // The flame: FireBullet stays at the muzzle for 1 s; its "FireTrigger" reaches 2.4 along the shot.
                { "FlamerFire", Build.Prefab("FlamerFire", go => {
                    go.AddComponent<Rigidbody>().isKinematic = true;
                    FireBullet fire = go.AddComponent<FireBullet>();
                    Build.Set(fire, "m_particleSystem", go.AddComponent<ParticleSystem>());
                    Build.Set(fire, "m_animator", go.AddComponent<Animator>());
                    GameObject trigger = Build.Object("FireTrigger", go.transform);
                    trigger.transform.localPosition = new Vector3(0, 1.2f, 0);
                    BoxCollider box = trigger.AddComponent<BoxCollider>();
                    box.isTrigger = true;
                    box.size = new Vector3(0.8f, 2.4f, 0.4f);
                    Build.Set(trigger.AddComponent<FireParticleTrigger>(), "m_boxCollider", box);
                    Build.Set(fire, "m_frieTrigger", box);
                }) },
                { "HitWallEffect", Build.Prefab("HitWallEffect", go => {
                    go.AddComponent<ParticleSystem>();
                    go.AddComponent<HitWallEffect>();
                }) },
            };
        }

        static GameObject Weapon<T>(string name, WeaponType type, int durability, System.Action<T> setup) where T : Obj_Base_Weapon {
            return Build.Prefab(name, go => {
                go.AddComponent<Animator>();
                T weapon = go.AddComponent<T>();
                go.layer = LayerMask.NameToLayer("Weapons");   // the layer an NPC senses weapons on (CanSenseItem)
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                sprite.sprite = new Sprite(name + "_Weapon_" + name);
                Build.Set(weapon, "m_spriteRenderer", sprite);
                weapon.SpriteForUI = new Sprite(name);
                go.AddComponent<BoxCollider>();
                go.AddComponent<WeaponSpriteSetting>().m_spriteRendererInChildSprite = sprite;
                Build.Set(weapon, "m_handSpriteRenderer", Sprite("HandSprite", go.transform, name + "_Hand", false));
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

        static SpriteRenderer Sprite(string name, Transform parent, string sprite, bool shown) {
            SpriteRenderer renderer = Build.Object<SpriteRenderer>(name, parent);
            renderer.sprite = new Sprite(sprite);
            renderer.enabled = shown;
            return renderer;
        }

        /// <summary>A melee weapon's hit box (m_attackTrigger), on while it swings; what its blow takes of an NPC's
        /// toughness and its stiffness (a stagger of (stiffness - resistance) / 100 s), more for the charged weapons.</summary>
        static void Melee(Obj_Base_MeleeWeapon weapon) {
            GameObject trigger = Build.Object("AttackTrigger", weapon.transform);
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.enabled = false;
            box.size = new Vector3(1.6f, 1f, 1.6f);
            trigger.AddComponent<AttackTrigger>();
            weapon.m_attackTrigger = box;
            weapon.m_attackEffect = AttackEffect.KnockBack;
            weapon.m_toughnessReduction = weapon.m_weaponType == WeaponType.StrongAttack ? 20 : 10;
            weapon.m_stiffness = weapon.m_weaponType == WeaponType.StrongAttack ? 80 : 50;
            weapon.GetComponent<Animator>().runtimeAnimatorController = Controllers.Melee(weapon.m_weaponName, weapon.m_weaponType == WeaponType.StrongAttack, weapon is Obj_RocketHammer || weapon is Obj_DoubleBlade);
        }

        /// <summary>A gun: its bullet and muzzle flash pools, the muzzle, the sprite it turns.</summary>
        static void Gun(Obj_Base_RangedWeapon gun, string bullet, string flash) {
            gun.m_bulletName = bullet;
            gun.m_muzzleFlash = flash;
            gun.m_attackEffect = AttackEffect.KnockBack;
            gun.m_knockBackDistance = 0.5f;
            gun.GetComponent<Animator>().runtimeAnimatorController = gun is Obj_NailGun ? Controllers.NailGun() : Controllers.Flamer();
            Build.Set(gun, "m_muzzleFlashPosition", Build.Object("Muzzle", gun.transform).transform);
            Build.Set(gun, "SpriteTransform", gun.transform);
        }

        /// <summary>Obj_Molotov.m_molotovFly: the bottle in flight (MolotovController), which bursts into m_fire.</summary>
        static GameObject MolotovFly() {
            return Build.Prefab("MolotovFly", go => {
                go.AddComponent<SpriteRenderer>().sprite = new Sprite("Molotov_Flying");
                Rigidbody body = go.AddComponent<Rigidbody>();
                body.drag = 1;
                SphereCollider sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.2f;
                Build.Set(go.AddComponent<MolotovController>(), "Rigidbody", body);
            });
        }

        /// <summary>Obj_Molotov.m_fire: one burning piece (Obj_MolotovFire), which heats the combustibles it touches.</summary>
        static GameObject MolotovFire() {
            return Build.Prefab("MolotovFire", go => {
                go.AddComponent<SpriteRenderer>().sprite = new Sprite("MolotovFire");
                go.AddComponent<Rigidbody>();
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(0.3f, 1f, 0.3f);
                go.AddComponent<Obj_MolotovFire>();
            });
        }

        /// <summary>Obj_Boomerang's boomerangFlyPrefab: the boomerang in flight (Boomerang_Fly), out and back.</summary>
        static GameObject BoomerangFly() {
            return Build.Prefab("BoomerangFly", go => {
                go.AddComponent<SpriteRenderer>().sprite = new Sprite("Boomerang_Flying");
                Rigidbody body = go.AddComponent<Rigidbody>();
                SphereCollider sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.3f;
                Boomerang_Fly fly = go.AddComponent<Boomerang_Fly>();
                Build.Set(fly, "m_rigidbody", body);
                Build.Set(fly, "m_backSpeed", 6f);
            });
        }
    }
}
