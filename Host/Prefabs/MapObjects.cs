// The map-object prefabs of a level: ObjectManager.m_scenePrefabDictionary, keyed by the first part of
// the sprite name ("<PrefabKey>_<Atlas>_<Name>"), for every key the village generator and the building
// XML (Resources/CustomMapData/Building/CustomMap_1.xml) and scene XML ask for, plus the NPCs of
// Npcs.cs. Each is as plain as generation and placement need: the Obj_* component the key implies with
// its SpriteRenderer (no sprite: ObjectManager gives each instance the sprite of its name from the
// atlas), and a BoxCollider where the code queries or hits one.
//   Ground            Obj_Ground: earth, grass and their edges, house floors, the map's corner marks
//   Water             Obj_Water: the lake (Obj_Base_Item drowns what lands on it; CanThrough)
//   Decorator7, Decorator1   the trees the forests plant (Obj_Tree, which CanThrough tests)
//   Box               Obj_Box: the random crates (layer DestructiveObjects)
//   StoneWallHalf, StoneWallWhole   Obj_StoneWall (layer Wall) with its four edge sprites Top, Bottom,
//                     Left, Right (Obj_Base_Wall.m_top..., changed when a neighbour breaks)
//   DoorHorizontal    Obj_WoodenDoor (layer Door: a blow reaches it, and knocks)
//   Good              Obj_Goods: the shop's glass case, with the goods' sprite and its HUD point
//   OxygenBottle      Obj_OxygenBottle, OxygenGenerator   Obj_OxygenGenerator (with its BloodBar);
//                     these three and the NPCs carry the hidden target marks TaskSprite and TaskMinimap
// Issue 12 enriches the map objects (breaking, burning, shadows...): extend the builders, keeping the keys.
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
                { "StoneWallHalf", Prefab<Obj_StoneWall>("StoneWallHalf", "Wall", true, Wall) },
                { "StoneWallWhole", Prefab<Obj_StoneWall>("StoneWallWhole", "Wall", true, Wall) },
                { "DoorHorizontal", Prefab<Obj_WoodenDoor>("DoorHorizontal", "Door", true) },
                { "Good", Prefab<Obj_Goods>("Good", "DestructiveObjects", true, Good) },
                { "OxygenBottle", Prefab<Obj_OxygenBottle>("OxygenBottle", "DestructiveObjects", true, Marks) },
                { "OxygenGenerator", Prefab<Obj_OxygenGenerator>("OxygenGenerator", "DestructiveObjects", true, Generator) },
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

        static void Wall(Obj_StoneWall wall) {
            wall.m_top = Build.Object<SpriteRenderer>("Top", wall.transform);
            wall.m_bottom = Build.Object<SpriteRenderer>("Bottom", wall.transform);
            wall.m_left = Build.Object<SpriteRenderer>("Left", wall.transform);
            wall.m_right = Build.Object<SpriteRenderer>("Right", wall.transform);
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
    }
}
