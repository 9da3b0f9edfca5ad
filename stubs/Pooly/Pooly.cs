// Stand-in for Ez.Pooly (Ez.Pooly.Pooly): the pool of prefab clones, a component that the Host puts
// in its scenes and fills with Pooly.Register(itemName, prefab). Spawn reuses a despawned clone of
// the item (reactivated) or instantiates a new one, places and parents it, then broadcasts
// OnSpawned to the clone's hierarchy. Despawn broadcasts OnDespawned, deactivates the clone and
// moves it back under the Pooly object (so it leaves the group it was spawned into).
// GetActiveCloneCount counts the spawned clones of an item that still exist.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ez.Pooly {
    public class Pooly : Singleton<Pooly> {
        [Serializable]
        public class Item {
            public string itemName;
            public GameObject prefab;
        }

        sealed class Clone {
            public string itemName;
            public Transform transform;
            public bool spawned;
        }

        /// <summary>The pooled items (prefabs by name).</summary>
        public List<Item> items = new List<Item>();
        [NonSerialized] readonly List<Clone> m_clones = new List<Clone>();

        /// <summary>For the Host: makes a prefab spawnable under this name on the scene's Pooly.</summary>
        public static void Register(string itemName, GameObject prefab) {
            Pooly p = Instance;
            if (p == null) { Debug.LogError("Pooly.Register(" + itemName + "): there is no Pooly in the scene"); return; }
            p.items.RemoveAll(i => i.itemName == itemName);
            p.items.Add(new Item { itemName = itemName, prefab = prefab });
        }

        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation) {
            return Spawn(itemName, position, rotation, null);
        }

        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation, Transform parent) {
            Pooly p = Instance;
            if (p == null) { Debug.LogError("Pooly.Spawn(" + itemName + "): there is no Pooly in the scene"); return null; }
            Item item = p.items.Find(i => i.itemName == itemName);
            if (item == null || item.prefab == null) { Debug.LogError("Pooly.Spawn: no item named '" + itemName + "'"); return null; }
            p.m_clones.RemoveAll(c => c.transform == null);
            Clone clone = p.m_clones.Find(c => c.itemName == itemName && !c.spawned);
            Transform t;
            if (clone != null) {
                t = clone.transform;
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
                clone.spawned = true;
                t.gameObject.SetActive(true);
            } else {
                t = (parent != null ? UnityEngine.Object.Instantiate(item.prefab, position, rotation, parent)
                                    : UnityEngine.Object.Instantiate(item.prefab, position, rotation)).transform;
                p.m_clones.Add(new Clone { itemName = itemName, transform = t, spawned = true });
                t.gameObject.SetActive(true);
            }
            t.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public static void Despawn(Transform clone) {
            if (clone == null) return;
            Pooly p = Instance;
            Clone c = p == null ? null : p.m_clones.Find(x => x.transform == clone);
            if (c == null) {
                Debug.LogWarning("Pooly.Despawn: " + clone.name + " was not spawned by Pooly; it is destroyed");
                UnityEngine.Object.Destroy(clone.gameObject);
                return;
            }
            if (!c.spawned) return;
            c.spawned = false;
            clone.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            clone.gameObject.SetActive(false);
            clone.SetParent(p.transform, false);
        }

        public static int GetActiveCloneCount(string itemName) {
            Pooly p = Instance;
            if (p == null) return 0;
            int n = 0;
            foreach (Clone c in p.m_clones) if (c.spawned && c.itemName == itemName && c.transform != null) n++;
            return n;
        }
    }
}
