using System;
using UnityEngine;

namespace LORLEDOR.Tests {
    /// <summary>Base of the tests: each starts from an empty world with the Host's scenes registered.</summary>
    public abstract class World : IDisposable {
        protected World() {
            Host.Scenes.RegisterAll();
            Host.Scenes.Reset();
        }

        public void Dispose() { Host.Scenes.Reset(); }

        protected static T Create<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
    }
}
