// The loot that DropManager spawns by name (ObjectManager.GenerateStaticObjectAndGet with the name of
// Data's item table, Resources/ItemsTable.csv): what a drop needs to exist on the ground and to be
// picked into the inventory. Items ("AidKit", "Hide") and "Gold" go in ObjectManager's
// m_objectPrefabDictionary (Objects()); weapons ("Tachi") in WeaponManager's m_weaponPrefabDictionary
// (Weapons()); DropCollider() is ObjectManager.m_dropCollider, the pickup trigger DropManager.SetCollider
// puts on each drop. The full weapon and item prefabs (stats, hands, animators, the rest of the
// weapons Obj_Goods sells) are issue 12's: extend these builders there, keeping the names.
// Sprites are named "<PrefabKey>_<Atlas>_<Name>" as ObjectManager reads them.
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Pickups {
        static Dictionary<string, GameObject> s_objects, s_weapons;
        static GameObject s_dropCollider;

        /// <summary>ObjectManager.m_objectPrefabDictionary's loot entries: the items and "Gold".</summary>
        public static Dictionary<string, GameObject> Objects() { Assets(); return s_objects; }

        /// <summary>WeaponManager.m_weaponPrefabDictionary's entries.</summary>
        public static Dictionary<string, GameObject> Weapons() { Assets(); return s_weapons; }

        /// <summary>ObjectManager.m_dropCollider: a trigger box whose DropCollider keeps the drop under it.</summary>
        public static GameObject DropCollider() { Assets(); return s_dropCollider; }

        static void Assets() {
            if (s_dropCollider != null) return;
            s_objects = new Dictionary<string, GameObject> {
                { "AidKit", Item<Obj_AidKit>("AidKit", 3, o => Build.Set(o, "m_cureAmount", 40)) },
                { "Hide", Item<Obj_Hide>("Hide", 1, o => o.m_duration = 5f) },
                { "Gold", Build.Prefab("Gold", go => {
                    Obj_Gold gold = Object<Obj_Gold>(go, "Gold01");
                    gold.m_threshold = 10;
                    go.GetComponent<BoxCollider>().isTrigger = true;
                }) },
            };
            s_weapons = new Dictionary<string, GameObject> {
                { "Tachi", Build.Prefab("Tachi", go => {
                    go.AddComponent<Animator>();
                    go.AddComponent<WeaponSpriteSetting>();
                    Obj_Tachi tachi = Object<Obj_Tachi>(go, "Tachi_Weapon_Tachi");
                    tachi.m_weaponType = WeaponType.Normal;
                    tachi.m_minDamage = 10;
                    tachi.m_maxDamage = 15;
                    Build.Set(tachi, "m_currDurability", 20);
                    Build.Set(tachi, "m_totalDurability", 20);
                }) },
            };
            s_dropCollider = Build.Prefab("DropCollider", go => {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                go.AddComponent<DropCollider>();
            });
        }

        /// <summary>An item on the ground: the component, its sprite and UI icon, its box, its durability.</summary>
        static GameObject Item<T>(string name, int durability, System.Action<T> setup) where T : Obj_Base_Item {
            return Build.Prefab(name, go => {
                T item = Object<T>(go, name + "_Item_" + name);
                item.SpriteForUI = new Sprite(name);
                Build.Set(item, "m_totalDurability", durability);
                Build.Set(item, "m_currDurability", durability);
                Build.Set(item, "m_durabilityLoss", 1);
                setup(item);
            });
        }

        /// <summary>A map object: the component with its SpriteRenderer (showing the sprite) and a unit box.</summary>
        static T Object<T>(GameObject go, string sprite) where T : LORLEDOR_Object {
            T obj = go.AddComponent<T>();
            // The layers an NPC senses loot on (CanSenseItem).
            if (obj is Obj_Base_Weapon || obj is Obj_Base_Item) go.layer = LayerMask.NameToLayer(obj is Obj_Base_Weapon ? "Weapons" : "Item");
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite(sprite);
            Build.Set(obj, "m_spriteRenderer", renderer);
            go.AddComponent<BoxCollider>();
            return obj;
        }
    }
}
