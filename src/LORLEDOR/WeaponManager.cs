/*
 * Looks up a weapon prefab by key and instantiates it at the parent's position, with this
 * manager's rotation, as a child of the parent; an unknown key logs an error and returns null.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class WeaponManager : MonoSingleton<WeaponManager>
    {
        [SerializeField]
        public MyDictionary m_weaponPrefabDictionary;

        public GameObject GenerateObject(string _prefabKey, Transform _parent)
        {
            GameObject temp;
            if (m_weaponPrefabDictionary.TryGetValue(_prefabKey, out temp))
            {
                temp = Instantiate(temp, _parent.position, transform.rotation, _parent);
                return temp;
            }

            Debug.LogError("can not find prefab in dic");
            return null;
        }
    }
}
