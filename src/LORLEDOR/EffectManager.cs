/*
 * Returns a new instance of an effect prefab looked up by name in the serialized dictionary, or
 * null when the dictionary is missing or has no such name.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class EffectManager : MonoSingleton<EffectManager>
    {
        [SerializeField]
        public MyDictionary m_effectDictionary;
        public GameObject GetEffectByName(string _effectName)
        {
            GameObject effect = null;
            if (null == m_effectDictionary)
            {
                Debug.Log("dic null");
            }
            else
            {
                if (m_effectDictionary.TryGetValue(_effectName, out effect))
                {
                    // A clone is returned, so callers own the instance and the stored prefab stays
                    // untouched.
                    return Instantiate(effect);
                }
            }
            return null;
        }
    }
}
