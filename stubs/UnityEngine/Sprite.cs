// Stand-in for Unity: Sprite, reduced to its name (a blank placeholder of art).
namespace UnityEngine {
    public class Sprite : Object {
    }
}
