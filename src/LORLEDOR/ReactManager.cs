/*
 * Finds what two reacting objects combine into, and defines a dictionary Unity can serialize.
 * ReactProcess scans Data's formula list and returns the newObject of the first formula whose two
 * origins match the pair's m_reactName values, in either order. It returns null if no formula
 * matches. SerializableDictionary rebuilds itself from parallel key and value lists after
 * deserialization.
 */
using Multiverse.LORLEDOR;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class ReactManager : MonoSingleton<ReactManager> {

        public string ReactProcess(IReact combiner1, IReact combiner2) {
            Debug.Log("react1=" + combiner1.m_reactName);
            Debug.Log("react2=" + combiner2.m_reactName);
            List<Data.ReactFormula> reactFormula = MonoSingleton<Data>.Instance.GetReactFormulas();
            foreach (var elem in reactFormula) {
                if ((elem.originObject1.Equals(combiner1.m_reactName) && elem.originObject2.Equals(combiner2.m_reactName)) || (elem.originObject2.Equals(combiner1.m_reactName) && elem.originObject1.Equals(combiner2.m_reactName))) {
                    return elem.newObject;
                }
            }

            Debug.Log("can not find React formula!");
            return null;
        }
    }

    [System.Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver {
        [SerializeField]
        List<TKey> _keys = new List<TKey>();

        [SerializeField]
        List<TValue> _values = new List<TValue>();

        public void OnBeforeSerialize() {
        }

        public void OnAfterDeserialize() {
            this.Clear();

            // Only the shorter list's length is used, so 3 keys and 2 values give 2 entries; a
            // repeated key makes Add throw.
            for (int i = 0, nCount = Mathf.Min(_keys.Count, _values.Count); i < nCount; ++i) {
                this.Add(_keys[i], _values[i]);
            }
        }
    }

    [System.Serializable]
    public class MyDictionary : SerializableDictionary<string, GameObject> {

    }

    public class MyStringDictionary : SerializableDictionary<string, string> { }

}
