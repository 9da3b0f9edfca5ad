/*
 * Lets an object return its own transform to the Pooly pool when asked; the spawn and despawn
 * hooks do nothing.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 可控制自身销毁脚本
    /// </summary>
    public class DespawnObject : MonoBehaviour
    {
        public void DespawnCurrentObject()
        {
            Ez.Pooly.Pooly.Despawn(this.transform);
        }

        private void OnSpawned()
        {

        }

        private void OnDespawned()
        {

        }
    }
}
