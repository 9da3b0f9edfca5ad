using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;

namespace LORLEDOR.Tests.Items {
    /// <summary>Where the inventory and map-object jobs start: the player in the small custom level
    /// (Player.PlayerStage.Start), and things put beside the player the way the game puts them.</summary>
    public static class ItemStage {
        public static PlayerController Pc { get { return UIManager.Instance.m_playerController; } }
        public static UIManager Ui { get { return UIManager.Instance; } }

        /// <summary>A map object by its sprite name, as the level's builder places it (MapSceneProvider).</summary>
        public static T Place<T>(string sprite, Vector3 at) where T : LORLEDOR_Object {
            return (T)ObjectManager.Instance.GenerateStaticObjectAndGet(sprite, at, false);
        }

        /// <summary>A weapon or an item on the ground, as DropManager drops one (the prefab by name, then its pickup trigger).</summary>
        public static T Drop<T>(string name, Vector3 at) where T : LORLEDOR_Object {
            LORLEDOR_Object obj = ObjectManager.Instance.GenerateStaticObjectAndGet(name, at, "null");
            DropManager.Instance.SetCollider(obj);
            return (T)obj;
        }

        /// <summary>A drop beside the player, then the pick button (the walk-up and the tap).</summary>
        public static T Pick<T>(string name) where T : LORLEDOR_Object {
            T obj = Drop<T>(name, Pc.transform.position + new Vector3(0.5f, 0, 0));
            Run.Type("frames 2", "tap PickButton");
            return obj;
        }

        public static Vector3 Beside(float dx, float dz) { return Pc.transform.position + new Vector3(dx, 0, dz); }

        public static string Held(LORLEDOR_Object o) { return o == null ? null : o is IWeapon w ? w.Name : o.GetName(); }
        public static int Uses(LORLEDOR_Object o) { return ((IDurable)o).m_currItemDurability; }
    }
}
