// `show`: prints the hierarchy of the loaded scenes, or of the object NAME: names, active state,
// position, and what each part displays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
    public static class Show {
        /// <summary>
        /// Writes a header with the active scene's name, the frame count and the time to two
        /// decimals. A null name prints every root from Engine.Roots() at depth 0. Any other name
        /// goes through Find, and the subtree it returns is printed, or a "No object named" line if
        /// nothing matches.
        /// </summary>
        public static void Print(TextWriter o, string name) {
            o.WriteLine("scene " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
            if (name == null) { foreach (GameObject root in Engine.Roots()) Print(o, root.transform, 0); return; }
            Transform found = Find(name);
            if (found == null) o.WriteLine("No object named " + name);
            else Print(o, found, 0);
        }

        /// <summary>An object by name or path, active or not, in any loaded scene. `NAME#i` is the i-th
        /// (from 0) of the siblings named as the object NAME finds.</summary>
        public static Transform Find(string name) {
            // The suffix is an index only when '#' is not the first character and everything after
            // it parses with NumberStyles.None, which allows digits only. So "Slot#2" becomes an
            // index, while "Slot#-1" and "#3" are searched as whole names.
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int i)) {
                // "Slot#2" finds the first "Slot", collects that object's same-named siblings in
                // order, and returns the third one. ElementAtOrDefault gives null if there are
                // fewer than three.
                Transform first = Find(name.Substring(0, hash));
                if (first == null) return null;
                // Enumerating a Transform yields its direct children. A top-level object has no
                // parent, so its siblings are the other roots.
                IEnumerable<Transform> siblings = first.parent != null ? first.parent.Cast<Transform>() : Engine.Roots().Select(r => r.transform);
                return siblings.Where(s => s.name == first.name).ElementAtOrDefault(i);
            }
            // Roots are tried in Engine.Roots() order, each root's own name before its subtree,
            // and the first match anywhere wins.
            foreach (GameObject root in Engine.Roots()) {
                Transform t = root.name == name ? root.transform : Search(root.transform, name);
                if (t != null) return t;
            }
            return null;
        }

        static Transform Search(Transform t, string name) {
            // A name containing '/' is tried as a path relative to t with Transform.Find at every
            // level of the recursion. This lets a path begin below any object, not only directly
            // under a root.
            Transform byPath = name.Contains("/") ? t.Find(name) : null;
            if (byPath != null) return byPath;
            // Depth-first, in child order. A child's own name is checked before its subtree, so a
            // shallower match in an earlier branch wins.
            foreach (Transform c in t) {
                if (c.name == name) return c;
                Transform r = Search(c, name);
                if (r != null) return r;
            }
            return null;
        }

        static void Print(TextWriter o, Transform t, int depth) {
            // Indents two spaces per depth. The inactive mark comes from activeSelf, so the
            // children of an inactive object carry no mark themselves. The position printed is the
            // world position.
            string line = new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " [inactive]") + " " + Format(t.position);
            o.WriteLine(line + Describe(t.gameObject));
            foreach (Transform c in t) Print(o, c, depth + 1);
        }

        static string Format(Vector3 v) {
            // Up to two decimals with invariant culture, e.g. (1.5, 0, -2.33).
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
        }

        /// <summary>What the object's parts display.</summary>
        static string Describe(GameObject go) {
            var parts = new List<string>();
            // Scale is shown only for UI objects whose local scale differs from one, and only x
            // and y are printed.
            if (go.transform is RectTransform rt && rt.localScale != Vector3.one) parts.Add("scale " + Number(rt.localScale.x) + " x " + Number(rt.localScale.y));
            // Components are visited in GetComponents order. The switch takes the first case whose
            // type matches, so each component adds at most one part, and a component caught by an
            // earlier case never reaches a later one.
            foreach (Component c in go.GetComponents<Component>()) {
                switch (c) {
                    case Text t: parts.Add(Quote(t.text) + Alpha(t)); break;
                    // Fill is shown only below 1, e.g. " fill 0.3" for a bar at 30%.
                    case Image i: parts.Add("sprite " + (i.sprite != null ? i.sprite.name : "none") + (i.fillAmount < 1f ? " fill " + Number(i.fillAmount) : "") + Alpha(i)); break;
                    case Button b: if (!b.interactable) parts.Add("button not interactable"); break;
                    case Toggle t: parts.Add("isOn " + (t.isOn ? "true" : "false")); break;
                    case InputField f: parts.Add("input " + Quote(f.text)); break;
                    case SpriteRenderer sr: parts.Add("sprite=" + (sr.sprite != null ? sr.sprite.name : "none") + (sr.enabled ? "" : " (hidden)")); break;
                    case AudioSource audio: parts.Add("audio=" + (audio.clip != null ? audio.clip.name : "none") + (audio.isPlaying ? " playing" : " stopped")); break;
                    case Camera cam: if (cam.orthographic) parts.Add("size " + Number(cam.orthographicSize)); break;
                    case Multiverse.LORLEDOR.PlayerController pc: if (pc.CurrRoleFSMMgr != null) parts.Add("HP " + pc.CurrentHp + "/" + pc.TotalHp + ", " + pc.CurrRoleFSMMgr.CurrRoleStateEnum + ", " + pc.CurrRoleFSMMgr.CurrMoveStateEnum + ", facing " + pc.m_lastDir + (pc.isSuckingBlood ? ", sucking blood" : "")); break;
                    // The animator's "Direction" float is truncated to int and printed as a
                    // CurrentDir name, so 2.0 prints Right.
                    case Multiverse.LORLEDOR.AnimationController ac: { Animator a = ac.GetAnimator(); parts.Add("anim " + a.StateName(0) + " " + (Multiverse.LORLEDOR.CurrentDir)(int)a.GetFloat("Direction") + " action " + a.GetInteger("ActionStatus") + " attack type " + a.GetInteger("AttackType") + (a.GetBool("Attack") ? " +Attack" : "") + (a.GetBool("Dodge") ? " +Dodge" : "") + (a.GetBool("Die") ? " +Die" : "")); } break;
                    case Multiverse.LORLEDOR.UI.UIManager uim: parts.Add("inputs queued " + (uim.m_inputSequence != null ? uim.m_inputSequence.Count : 0)); break;
                    // The option's text is added only when the selected index is within the
                    // options list.
                    case Dropdown d: parts.Add("dropdown " + d.value + (d.value < d.options.Count ? " " + Quote(d.options[d.value].text) : "")); break;
                    case Multiverse.LORLEDOR.Map.Map m: parts.Add("map at " + m.currentNodePosition + ", selected " + m.selectNodePosition + (m.selectNodeIsAvailableMove ? " (can enter)" : "") + ", scene type " + m.currentSceneType); break;
                    // A node with no connection list prints nothing after the arrow.
                    case Multiverse.LORLEDOR.Map.Obj_Base_Node n: parts.Add("node " + n.nodeData.mapPosition + " " + n.nodeData.nodeType + " → " + string.Join(" ", (n.nodeData.toConnectNodes ?? new List<Multiverse.LORLEDOR.Map.NodeData>()).Select(d => d.mapPosition))); break;
                    // The line's Image color is compared with passedColor first, then
                    // availableColor. Any other color adds no state.
                    case Multiverse.LORLEDOR.Map.NodeLine l: parts.Add("line " + l.fromMapPosition + " → " + l.toMapPosition + (l.GetComponent<Image>().color == l.passedColor ? " passed" : l.GetComponent<Image>().color == l.availableColor ? " available" : "")); break;
                    // For each of the three layers, prints its name, child count, and children
                    // grouped by name with "(Clone)" removed. Three "Tree(Clone)" plus one "Tree"
                    // print as "Tree 4".
                    case Multiverse.LORLEDOR.ObjectManager om: parts.Add("map " + om.m_mapWidth + " x " + om.m_mapHeight + string.Concat(new[] { om.m_backGroundLayer, om.m_staticLayer, om.m_dynamicLayer }.Select(l => "; " + l.name + " " + l.childCount + ": " + string.Join(", ", l.Cast<Transform>().GroupBy(c => c.name.Replace("(Clone)", "")).Select(g => g.Key + " " + g.Count()))))); break;
                    // The editor line appears only while edit pattern is on and the cache manager
                    // exists.
                    case Multiverse.LORLEDOR.Map.MapEditor me: if (me.m_editPattern && me.m_cacheManager != null) parts.Add("editor " + me.m_mapWidth + " x " + me.m_mapHeight + ", tile " + (me.m_currentSprite != null ? me.m_currentSprite.name : "none") + ", undo " + me.m_cacheManager.m_undoOperationLinkedListStack.Count + ", redo " + me.m_cacheManager.m_redoOperationLinkedListStack.Count + ", selected " + string.Join(" ", me.m_selectionManager.m_selectedObjectList.Select(o => o.m_spriteName + Format(o.transform.position)))); break;
                    case Multiverse.LORLEDOR.Obj_Base_NPC npc: parts.Add(Npcs.Describe(npc)); break;
                    case Data data: parts.Add("items " + data.GetItemList().Count + ", react formulas " + data.GetReactFormulas().Count); break;
                    case Multiverse.LORLEDOR.UI.WeaponInventory wi: parts.Add("in hand " + Held(wi.m_weapon) + (wi.m_isExpanded ? ", picker open" : "")); break;
                    case Multiverse.LORLEDOR.UI.WeaponButton wb: parts.Add("slot " + wb.m_index + ": " + Held(wb.m_object)); break;
                    case Multiverse.LORLEDOR.UI.ItemInventory ii: parts.Add("in hand " + Held(ii.m_object) + (ii.m_isExpanded ? ", bag open" : "")); break;
                    case Multiverse.LORLEDOR.UI.ItemButton ib: parts.Add("slot " + ib.m_index + ": " + Held(ib.m_object)); break;
                    // m_currFunc is read through Build.Get by field name.
                    case Multiverse.LORLEDOR.UI.PickButton pb: parts.Add(pb.m_object != null ? "offers " + Build.Get(pb, "m_currFunc") + " " + pb.m_object.name : "offers nothing"); break;
                    case Multiverse.LORLEDOR.Obj_Elevator e: parts.Add(e.isActive ? "exit open" : "exit locked"); break;
                    case Multiverse.LORLEDOR.Obj_Trigger tr: parts.Add("trigger " + tr.triggerType); break;
                    case Multiverse.LORLEDOR.Obj_Base_Door door: parts.Add((door.isClosed ? "closed" : "open") + ", durability " + door.m_currDurability + Heat(door)); break;
                    // This case stands last and excludes NPCs, which the Npcs case above
                    // describes. It covers the remaining breakable game objects.
                    case Multiverse.LORLEDOR.IBreakable b when c is Multiverse.LORLEDOR.LORLEDOR_Object && !(c is Multiverse.LORLEDOR.Obj_Base_NPC): parts.Add("durability " + b.m_currDurability + "/" + b.m_durability + Heat(c)); break;
                }
            }
            // Parts are joined with ", " after one leading space. An object with no parts adds
            // nothing to its line.
            return parts.Count == 0 ? "" : " " + string.Join(", ", parts);
        }

        /// <summary>An inventory entry: the object's name (GetName, or its object's) and uses left.</summary>
        static string Held(Multiverse.LORLEDOR.LORLEDOR_Object o) {
            if (o == null) return "nothing";
            // The name comes from GetName first, then the weapon's Name, then the Unity object
            // name.
            string name = o.GetName() ?? ((Multiverse.LORLEDOR.IWeapon)(o as Multiverse.LORLEDOR.IWeapon))?.Name ?? o.name;
            // Durable objects also show their remaining uses, e.g. "Torch x3".
            return name + (o is Multiverse.LORLEDOR.IDurable d ? " x" + d.m_currItemDurability : "");
        }

        static string Heat(Component c) {
            // Non-combustible components add nothing. Otherwise the temperature comes from the
            // component read as a LORLEDOR_Object.
            return c is Multiverse.LORLEDOR.ICombustible f ? ", temperature " + Number(((Multiverse.LORLEDOR.LORLEDOR_Object)c).temperature) + (f.isBurning ? " burning" : "") : "";
        }

        /// <summary>
        /// Null prints as "". Newlines are escaped so each object stays on one output line.
        /// </summary>
        static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
        /// <summary>
        /// Prints 0.5 as "0.5" and 1.0 as "1".
        /// </summary>
        static string Number(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
        static string Alpha(Graphic g) {
            // The visible alpha is the color's alpha times the CanvasRenderer's, e.g. 0.5 × 0.5
            // prints " alpha 0.25". Fully opaque graphics print nothing.
            float a = g.color.a * g.canvasRenderer.GetAlpha();
            return a < 1f ? " alpha " + Number(a) : "";
        }
    }
}
