// The Host's typed commands, one a line:
//   frames N            play N frames
//   tap NAME            a finger taps the UI object NAME: pointer down (frame 1), pointer up and click (frame 2)
//   drag NAME DX DY     a finger drags from NAME by DX, DY pixels: down and begin drag (frame 1), a drag
//                       event in each of the next 5 frames, then up, click or drop, and end drag (frame 7)
//   press NAME          a finger goes down on the UI object NAME and stays down (1 frame)
//   lift NAME           the finger that pressed NAME goes up: pointer up and click (1 frame)
//   key KEYCODE         the key goes down (frame 1) and up (frame 2)
//   hold KEYCODE        the key goes down and stays down (1 frame)
//   release KEYCODE     the key goes up (1 frame)
//   mouse X Y           the mouse moves to the screen point (1 frame)
//   mousedown B         mouse button B (0 left, 1 right, 2 middle) goes down (1 frame)
//   mouseup B           mouse button B goes up (1 frame)
//   touch X Y           a bare touch at the screen point: Began (frame 1), Ended (frame 2)
//   type NAME TEXT      sets the text of the InputField NAME (a name without spaces, or a path) and
//                       ends the edit: onValueChanged if it changed, then onEndEdit (1 frame)
//   show [NAME]         print the hierarchy (all scenes, or under the object NAME)
//   quit                stop
// NAME is a name or path, found as `show` finds it. Screen points are pixels from the bottom left.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public class Commands {
        const int DragSteps = 5;
        readonly TextWriter m_out;
        public Commands(TextWriter output) { m_out = output; }

        /// <summary>Runs one command line; false at `quit`.</summary>
        public bool Run(string line) {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : null;
            try {
                switch (words[0]) {
                    case "quit": return false;
                    case "frames": Engine.Step(words.Length > 1 ? Int(words[1]) : 1); break;
                    case "show": Show.Print(m_out, rest); break;
                    case "tap": Tap(rest); break;
                    case "drag": Drag(words); break;
                    case "press": { GameObject go = Target(rest); if (go != null) { InputFeed.PointerDown(go); Engine.Step(); } } break;
                    case "lift": InputFeed.PointerUp(); Engine.Step(); break;
                    case "key": Key(words[1], true); Engine.Step(); Key(words[1], false); Engine.Step(); break;
                    case "hold": Key(words[1], true); Engine.Step(); break;
                    case "release": Key(words[1], false); Engine.Step(); break;
                    case "mouse": InputFeed.MousePosition(Float(words[1]), Float(words[2])); Engine.Step(); break;
                    case "mousedown": InputFeed.MouseButton(Int(words[1]), true); Engine.Step(); break;
                    case "mouseup": InputFeed.MouseButton(Int(words[1]), false); Engine.Step(); break;
                    case "touch":
                        InputFeed.TouchBegin(new Vector2(Float(words[1]), Float(words[2]))); Engine.Step();
                        InputFeed.TouchEnd(); Engine.Step();
                        break;
                    case "type": Type(rest); break;
                    default: m_out.WriteLine("Unknown command: " + words[0]); break;
                }
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException) {
                m_out.WriteLine("Bad command: " + line.Trim() + " (" + e.Message + ")");
            }
            return true;
        }

        static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void Key(string name, bool down) {
            InputFeed.Key((KeyCode)Enum.Parse(typeof(KeyCode), name, true), down);
        }

        /// <summary>The active object NAME, or null after saying why not.</summary>
        GameObject Target(string name) {
            Transform t = name == null ? null : Show.Find(name);
            if (t == null) { m_out.WriteLine("No object named " + name); return null; }
            if (!t.gameObject.activeInHierarchy) { m_out.WriteLine(name + " is inactive"); return null; }
            return t.gameObject;
        }

        void Tap(string name) {
            GameObject go = Target(name);
            if (go == null) return;
            InputFeed.PointerDown(go); Engine.Step();
            InputFeed.PointerUp(); Engine.Step();
        }

        void Drag(string[] words) {
            if (words.Length < 4) throw new ArgumentException("drag NAME DX DY");
            var delta = new Vector2(Float(words[words.Length - 2]), Float(words[words.Length - 1]));
            GameObject go = Target(string.Join(" ", words, 1, words.Length - 3));
            if (go == null) return;
            InputFeed.PointerDown(go); InputFeed.PointerBeginDrag(); Engine.Step();
            Vector2 done = Vector2.zero;
            for (int i = 1; i <= DragSteps; i++) {
                Vector2 to = delta * ((float)i / DragSteps);
                InputFeed.PointerMove(to - done); Engine.Step();
                done = to;
            }
            InputFeed.PointerUp(); Engine.Step();
        }

        void Type(string rest) {
            if (rest == null) throw new ArgumentException("type NAME TEXT");
            int space = rest.IndexOfAny(new[] { ' ', '\t' });
            string name = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? "" : rest.Substring(space).Trim();
            GameObject go = Target(name);
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (field == null) { m_out.WriteLine(name + " has no InputField"); return; }
            InputFeed.EndEdit(field, text);
            Engine.Step();
        }
    }
}
