// The tools' debugger (src/Tools/Debugger): an object "Debugger" with DebuggerComponent (registered
// with GameEntry) and DebuggerCheatExtension, and its window: the cheat-code field "CheatCode" (the
// Host's `type CheatCode Addmoney 50` ends an edit there). Start_Scene holds it (not the persistent
// canvas), as GameEntry.Shutdown(Restart) reloads that scene for its components to register again.
using Multiverse.Tools.Debugger;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class DebuggerUI {
        public static DebuggerComponent Create(Transform parent) {
            GameObject go = Build.Object("Debugger", parent, typeof(RectTransform));
            go.AddComponent<DebuggerCheatExtension>();
            DebuggerComponent debugger = go.AddComponent<DebuggerComponent>();

            RectTransform window = Build.Rect("DebuggerWindow", go.transform, 400, 300);
            InputField input = Build.Image("CheatCode", window, null, 300, 40).gameObject.AddComponent<InputField>();

            Build.Set(debugger, "m_window", window.gameObject);
            Build.Set(debugger, "m_cheatCodeInput", input);
            return debugger;
        }
    }
}
