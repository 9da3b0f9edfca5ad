// Stand-in for Super Tilemap Editor (CreativeSpore.SuperTilemapEditor.TilemapGroup): the component
// that groups the tilemaps of a map (MapEditorManager holds one and calls Clear). The stand-in has
// no tilemaps and no tiles, so Clear has nothing to empty. (The project itself declares the enums of
// this namespace in src/CreativeSpore.)
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor {
    public class TilemapGroup : MonoBehaviour {
        /// <summary>Empties every tilemap of the group (the stand-in holds none).</summary>
        public void Clear() { }
    }
}
