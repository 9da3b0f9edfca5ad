/*
 * Spawns effect prefabs by name: each CreateFX looks the name up in FXDictionary and instantiates
 * the prefab at the given position with its own rotation; unknown names spawn nothing.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class FXManager : MonoSingleton<FXManager>
    {
        public MyDictionary FXDictionary;
        /// <summary>
        /// Used as the out target of each lookup, so it keeps the last prefab found.
        /// </summary>
        private GameObject FXPrefab;
        public Material outterGlowMaterial;
        public Material defaultMaterial;

        public void CreateFX(string FXName, Vector3 position)
        {
            if (FXDictionary.TryGetValue(FXName, out FXPrefab))
            {
                Instantiate(FXPrefab, position, FXPrefab.transform.rotation);
            }
        }

        public GameObject CreateFX(string FXName, Vector3 position, Transform parent)
        {
            if (FXDictionary.TryGetValue(FXName, out FXPrefab))
            {
                return Instantiate(FXPrefab, position, FXPrefab.transform.rotation, parent);
            }
            // Null means the name was not found.
            return null;
        }
    }
}
