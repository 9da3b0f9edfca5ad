// The map-object prefabs of a level: ObjectManager.m_scenePrefabDictionary, keyed by the first part of
// the sprite name ("<PrefabKey>_<Atlas>_<Name>"), for every key the village generator and the building
// XML (Resources/CustomMapData/Building/CustomMap_1.xml) and scene XML ask for, plus the NPCs of
// Npcs.cs. Each is the Obj_* component the key implies with its SpriteRenderer (no sprite: ObjectManager
// gives each instance the sprite of its name from the atlas), a BoxCollider where the code queries or
// hits one, and the parts its code looks up. Walls and doors stand on their tile's lower edge (the
// box spans z to z + 1, where the wall's break probes its neighbours at z + 0.5).
//   Ground            Obj_Ground: earth, grass and their edges, house floors, the map's corner marks
//   Water             Obj_Water: the lake (Obj_Base_Item drowns what lands on it; CanThrough)
//   Decorator7, Decorator1   the trees the forests plant (Obj_Tree, which CanThrough tests)
//   Box, BigTreasureBox1, SmallTreasureBox1, SmallTreasureBox2   crates and chests that break
//                     open and drop the "Box" loot (layer DestructiveObjects)
//   StoneWallHalf, StoneWallWhole   Obj_StoneWall (layer Wall) with its four edge sprites Top,
//                     Bottom, Left, Right (Obj_Base_Wall.m_top..., changed when a neighbour breaks)
//   WoodenWallHalf, WoodenWallWhole   Obj_WoodenWall: a wall that burns (layer Wall, edges)
//   MetalWallHalf     Obj_MetalWall: the wall that shuts the boss room's door (ActionManager)
//   DoorHorizontal, DoorVertical   Obj_WoodenDoor (layer Door: a blow reaches it, and knocks) with its "Shadow"
//   Good              Obj_Goods: the shop's glass case, with the goods' sprite and its HUD point
//   OxygenBottle      Obj_OxygenBottle, OxygenGenerator   Obj_OxygenGenerator (with its BloodBar);
//                     these three and the NPCs carry the hidden target marks TaskSprite and TaskMinimap
//   Elevator          Obj_Elevator: the level's exit, open once the level's task is done
//   Bed               Obj_Bed; DecoratorBreakble3 (tables, billboard, big wooden box): Obj_Combustible_Table,
//                     wood that burns when hit; DecoratorBreakble2 (rice bags): Obj_RiceBag
//   BossCloseDoorTrigger, BossAppearTrigger   Obj_Trigger (a trigger box) in the boss room
using System;
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using UnityEngine;

namespace Host {
    public static class MapObjects {
        static Dictionary<string, GameObject> s_prefabs;

        /// <summary>The scene prefabs by key, NPCs included, built once per world (Scenes.ResetStatics forgets them).</summary>
        public static Dictionary<string, GameObject> Prefabs() {
            if (s_prefabs != null) return s_prefabs;
            s_prefabs = new Dictionary<string, GameObject> {
                { "Ground", Prefab<Obj_Ground>("Ground", null, false) },
                { "Water", Prefab<Obj_Water>("Water", null, true) },
                { "Decorator7", Prefab<Obj_Tree>("Decorator7", null, true) },
                { "Decorator1", Prefab<Obj_Tree>("Decorator1", null, true) },
                { "Box", Prefab<Obj_Box>("Box", "DestructiveObjects", true) },
                { "BigTreasureBox1", Prefab<Obj_BigTreasureBox1>("BigTreasureBox1", "DestructiveObjects", true) },
                { "SmallTreasureBox1", Prefab<Obj_SmallTreasureBox1>("SmallTreasureBox1", "DestructiveObjects", true) },
                { "SmallTreasureBox2", Prefab<Obj_SmallTreasureBox2>("SmallTreasureBox2", "DestructiveObjects", true) },
                { "StoneWallHalf", Prefab<Obj_StoneWall>("StoneWallHalf", "Wall", true, Wall) },
                { "StoneWallWhole", Prefab<Obj_StoneWall>("StoneWallWhole", "Wall", true, Wall) },
                { "StoneWallQuarter", Prefab<Obj_StoneWall>("StoneWallQuarter", "Wall", true, Wall) },
                { "WoodenWallHalf", Prefab<Obj_WoodenWall>("WoodenWallHalf", "Wall", true, Wall) },
                { "WoodenWallWhole", Prefab<Obj_WoodenWall>("WoodenWallWhole", "Wall", true, Wall) },
                { "MetalWallHalf", Prefab<Obj_MetalWall>("MetalWallHalf", "Wall", true, Wall) },
                { "DoorHorizontal", Prefab<Obj_WoodenDoor>("DoorHorizontal", "Door", true, d => Door(d, DoorType.Horizontal)) },
                { "DoorVertical", Prefab<Obj_WoodenDoor>("DoorVertical", "Door", true, d => Door(d, DoorType.Vertical)) },
                { "Good", Prefab<Obj_Goods>("Good", "DestructiveObjects", true, Good) },
                { "OxygenBottle", Prefab<Obj_OxygenBottle>("OxygenBottle", "DestructiveObjects", true, Marks) },
                { "OxygenGenerator", Prefab<Obj_OxygenGenerator>("OxygenGenerator", "DestructiveObjects", true, Generator) },
                { "Elevator", Prefab<Obj_Elevator>("Elevator", null, true, e => e.GetComponent<BoxCollider>().isTrigger = true) },
                { "Bed", Prefab<Obj_Bed>("Bed", "DestructiveObjects", true) },
                { "DecoratorBreakble3", Prefab<Obj_Combustible_Table>("DecoratorBreakble3", "DestructiveObjects", true, Burnt) },
                { "DecoratorBreakble2", Prefab<Obj_RiceBag>("DecoratorBreakble2", null, true) },
                { "BossCloseDoorTrigger", Prefab<Obj_Trigger>("BossCloseDoorTrigger", null, true, t => Trigger(t, TriggerType.BossCloseDoor)) },
                { "BossAppearTrigger", Prefab<Obj_Trigger>("BossAppearTrigger", null, true, t => Trigger(t, TriggerType.BossAppear)) },
            };
            foreach (var npc in Npcs.Prefabs()) s_prefabs[npc.Key] = npc.Value;
            return s_prefabs;
        }

        internal static void Forget() { s_prefabs = null; }

        static GameObject Prefab<T>(string key, string layer, bool collider, Action<T> setup = null) where T : LORLEDOR_Object {
            return Build.Prefab(key, go => {
                if (layer != null) go.layer = LayerMask.NameToLayer(layer);
                T obj = go.AddComponent<T>();
                Build.Set(obj, "m_spriteRenderer", go.GetComponent<SpriteRenderer>());
                if (collider) go.AddComponent<BoxCollider>();
                setup?.Invoke(obj);
            });
        }

        /// <summary>The target marks a task target shows (LORLEDOR_Object.InitTask), hidden until then.</summary>
        internal static void Marks(LORLEDOR_Object obj) {
            obj.TaskSpriteRenderer = Mark("TaskSprite", obj.transform);
            obj.TaskMinimapSpriteRenderer = Mark("TaskMinimap", obj.transform);
        }

        static SpriteRenderer Mark(string name, Transform parent) {
            GameObject mark = Build.Object(name, parent);
            mark.transform.localPosition = new Vector3(0, 0, 0.8f);
            mark.SetActive(false);
            return mark.AddComponent<SpriteRenderer>();
        }

        /// <summary>A wall's box on its tile (z to z + 1), the impulse (weight × speed) that breaks it when
        /// something runs into it, and its four edge sprites.</summary>
        static void Wall(Obj_Base_Wall wall) {
            wall.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
            if (wall is Obj_Base_Wall_Breakable breakable) breakable.m_breakImpulse = 20f;
            if (wall is Obj_Base_Wall_Combustible combustible) combustible.m_breakImpulse = 20f;
            wall.m_top = Build.Object<SpriteRenderer>("Top", wall.transform);
            wall.m_bottom = Build.Object<SpriteRenderer>("Bottom", wall.transform);
            wall.m_left = Build.Object<SpriteRenderer>("Left", wall.transform);
            wall.m_right = Build.Object<SpriteRenderer>("Right", wall.transform);
        }

        static void Door(Obj_WoodenDoor door, DoorType type) {
            door.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
            door.doorType = type;
            SpriteRenderer shadow = Build.Object<SpriteRenderer>("Shadow", door.transform);
            shadow.sprite = new Sprite("Door_Shadow");
            Build.Set(door, "m_shadowSpriteRender", shadow);
        }

        static void Good(Obj_Goods good) {
            Marks(good);
            good.m_price = 30;
            good.goodsSprite = Build.Object("GoodsSprite", good.transform, typeof(SpriteRenderer));
            good.m_HUDTransform = Build.Object("HUD", good.transform).transform;
            good.GetComponent<BoxCollider>().isTrigger = true;
        }

        static void Generator(Obj_OxygenGenerator generator) {
            Marks(generator);
            Build.Set(generator, "m_bloodBar", Build.Object("BloodBar", generator.transform, typeof(SpriteRenderer)).transform);
        }

        /// <summary>The combustible decorator's damage sprites (slight, severe, burnt out).</summary>
        static void Burnt(Obj_Combustible_Table table) {
            Build.Set(table, "slightDamageSprite", new Sprite("Decorator_SlightDamage"));
            Build.Set(table, "severeDamageSprite", new Sprite("Decorator_SevereDamage"));
            Build.Set(table, "brokenSprite", new Sprite("Decorator_Broken"));
        }

        static void Trigger(Obj_Trigger trigger, TriggerType type) {
            trigger.triggerType = type;
            trigger.GetComponent<BoxCollider>().isTrigger = true;
        }
    }
}
