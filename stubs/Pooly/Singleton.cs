// Stand-in for Ez (Ez.Singleton<T>): the base of Ez's scene singletons. Instance answers the live
// component of that type in the loaded scenes (null when there is none): SpawnEnemy tests
// Ez.Singleton<Ez.Pooly.Pooly>.Instance for null before it spawns.
using UnityEngine;

namespace Ez {
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        public static T Instance { get { return (T)Engine.FindFirst(typeof(T), true); } }
    }
}
