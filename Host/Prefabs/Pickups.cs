// The loot that DropManager spawns by name (ObjectManager.GenerateStaticObjectAndGet with the name of
// Data's item table, Resources/ItemsTable.csv) and what the items leave on the map: what a drop needs
// to exist on the ground and to be picked into the inventory. ObjectManager's m_objectPrefabDictionary
// (Objects()) holds the items, "Gold" and "SteelTrapDrop" (the trap a steel trap sets); the weapons are
// in Weapons.cs. DropCollider() is ObjectManager.m_dropCollider, the pickup trigger
// DropManager.SetCollider puts on each drop. Sprites are named "<PrefabKey>_<Atlas>_<Name>" as
// ObjectManager reads them.
//   AidKit     heals 40 a use                  Hide      hides the player for 5 s
//   Hook       the grappling hook: flies along the last move, its "Rope" grows behind it (a tiled
//              sprite); catches a wall or pulls an NPC lighter than its tension (Rigidbody, trigger box)
//   SteelTrap  sets a "SteelTrapDrop" under the player: the first NPC that steps in is stunned and
//              hurt for 4 ticks (SteelTrapEffect, trigger box)
// An item's durability is its uses; the total is the most a stack of the same item holds.
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Pickups {
        static Dictionary<string, GameObject> s_objects;
        static GameObject s_dropCollider;

        /// <summary>ObjectManager.m_objectPrefabDictionary's entries: the items, "Gold" and "SteelTrapDrop".</summary>
        public static Dictionary<string, GameObject> Objects() { Assets(); return s_objects; }

        /// <summary>ObjectManager.m_dropCollider: a trigger box whose DropCollider keeps the drop under it.</summary>
        public static GameObject DropCollider() { Assets(); return s_dropCollider; }

        static void Assets() {
            if (s_dropCollider != null) return;
            s_objects = new Dictionary<string, GameObject> {
                { "AidKit", Item<Obj_AidKit>("AidKit", 2, 5, o => Build.Set(o, "m_cureAmount", 40)) },
                { "Hide", Item<Obj_Hide>("Hide", 1, 3, o => o.m_duration = 5f) },
                { "Hook", Item<Obj_Hook>("Hook", 3, 5, o => {
                    o.hookOpenSprite = new Sprite("Hook_Open");
                    o.hookCloseSprite = new Sprite("Hook_Close");
                    SpriteRenderer rope = Build.Object<SpriteRenderer>("Rope", o.transform);
                    rope.drawMode = SpriteDrawMode.Tiled;
                    rope.sprite = new Sprite("Hook_Rope");
                    o.hookRope = rope.gameObject;
                    o.m_ropeMaxLength = 4f;
                    o.m_extendSpeed = 0.1f;
                    o.m_shrinkSpeed = 0.1f;
                    o.m_updateTime = 0.02f;
                    Build.Set(o, "m_tension", 3f);
                    o.GetComponent<BoxCollider>().isTrigger = true;
                    o.GetComponent<BoxCollider>().size = new Vector3(0.3f, 1f, 0.3f);
                    o.gameObject.AddComponent<Rigidbody>();
                }) },
                { "SteelTrap", Item<Obj_SteelTrap>("SteelTrap", 2, 5, o => { }) },
                { "SteelTrapDrop", Build.Prefab("SteelTrapDrop", go => {
                    SteelTrapEffect trap = Object<SteelTrapEffect>(go, "SteelTrapDrop_Item_SteelTrap");
                    Build.Set(trap, "m_damage", 4);
                    go.GetComponent<BoxCollider>().isTrigger = true;
                }) },
                { "Gold", Build.Prefab("Gold", go => {
                    Obj_Gold gold = Object<Obj_Gold>(go, "Gold01");
                    gold.m_threshold = 10;
                    go.GetComponent<BoxCollider>().isTrigger = true;
                }) },
            };
            s_dropCollider = Build.Prefab("DropCollider", go => {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                go.AddComponent<DropCollider>();
            });
        }

        /// <summary>An item on the ground: the component, its sprite and UI icon, its box, its uses (now and at most).</summary>
        static GameObject Item<T>(string name, int durability, int total, System.Action<T> setup) where T : Obj_Base_Item {
            return Build.Prefab(name, go => {
                T item = Object<T>(go, name + "_Item_" + name);
                item.SpriteForUI = new Sprite(name);
                Build.Set(item, "m_totalDurability", total);
                Build.Set(item, "m_currDurability", durability);
                Build.Set(item, "m_durabilityLoss", 1);
                setup(item);
            });
        }

        /// <summary>A map object: the component with its SpriteRenderer (showing the sprite) and a unit box.</summary>
        static T Object<T>(GameObject go, string sprite) where T : LORLEDOR_Object {
            T obj = go.AddComponent<T>();
            // The layer an NPC senses items on (CanSenseItem).
            if (obj is Obj_Base_Item) go.layer = LayerMask.NameToLayer("Item");
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite(sprite);
            Build.Set(obj, "m_spriteRenderer", renderer);
            go.AddComponent<BoxCollider>();
            return obj;
        }
    }
}
