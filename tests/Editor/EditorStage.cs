using System;
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using UnityEngine;

namespace LORLEDOR.Tests.Editor {
    /// <summary>The map editor as a designer uses it: MapEditor_Scene, the tile-set dropdown and tile buttons,
    /// and the mouse on the map (the camera shows the map's cell (x, z) around pixel (100x, 100z)).</summary>
    public static class EditorStage {
        public static MapEditor Editor { get { return MapEditor.Instance; } }

        public static MapEditor Open() {
            Engine.LoadScene("MapEditor_Scene");
            Run.Type("frames 2");
            return Editor;
        }

        /// <summary>Opens the tile-set dropdown and picks the set (its list names items "Item i: name"), then the tile's button.</summary>
        public static void Pick(string set, string tile = null) {
            int i = Array.FindIndex(Editor.m_tileSetManager.m_tileSetArray, s => s.name == set);
            Run.Type("tap TileSet", "tap Item " + i + ": " + set);
            if (tile != null) Run.Type("tap " + tile);
        }

        public const string Wall = "StoneWallHalf_Wall_StoneWall_Single";

        public static string Mouse(float x, float z) { return "mouse " + Mathf.RoundToInt(x * 100) + " " + Mathf.RoundToInt(z * 100); }

        public static void Click(float x, float z, string modifier = null) {
            if (modifier != null) Run.Type("hold " + modifier);
            Run.Type(Mouse(x, z), "mousedown 0", "mouseup 0", "frames 1");
            if (modifier != null) Run.Type("release " + modifier);
        }

        /// <summary>Presses on one cell, moves to another, releases (a fill, or a frame with Ctrl held).</summary>
        public static void Drag(float x0, float z0, float x1, float z1) {
            Run.Type(Mouse(x0, z0), "mousedown 0", Mouse((x0 + x1) / 2, (z0 + z1) / 2), Mouse(x1, z1), "mouseup 0", "frames 1");
        }

        /// <summary>The stone walls on the map by cell (a piece stands half a cell down), as their piece names
        /// ("Horizontal_Left"...).</summary>
        public static Dictionary<Vector2, string> Walls() {
            return Editor.m_staticObjectList.Where(o => o.m_spriteName.Contains("_StoneWall_"))
                .ToDictionary(o => new Vector2(o.transform.position.x, o.transform.position.z + 0.5f),
                              o => o.m_spriteName.Substring(o.m_spriteName.IndexOf("_StoneWall_") + 11));
        }

        public static Dictionary<Vector2, string> Cells(params (float x, float z, string piece)[] cells) {
            return cells.ToDictionary(c => new Vector2(c.x, c.z), c => c.piece);
        }

        public static LORLEDOR_Object WallAt(float x, float z) {
            return Editor.m_staticObjectList.Single(o => o.transform.position == new Vector3(x, 0, z - 0.5f));
        }

        public static int Undos { get { return Editor.m_cacheManager.m_undoOperationLinkedListStack.Count; } }
        public static int Redos { get { return Editor.m_cacheManager.m_redoOperationLinkedListStack.Count; } }
    }
}
