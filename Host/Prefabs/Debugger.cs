// The tools' debugger (src/Tools/Debugger): an object "Debugger" with DebuggerComponent (registered
// with GameEntry) and DebuggerCheatExtension, and its window: the cheat-code field "CheatCode" (the
// Host's `type CheatCode Addmoney 50` ends an edit there) and the inactive template of the cheat
// buttons, which DebuggerComponent clones once per [DebuggerCheat] method (named after the method:
// `tap RandomReward`).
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
            Button template = Build.Button("CheatButton", window, null, 200, 40);
            Build.Text("Label", template.transform, "", 200, 40);
            template.gameObject.SetActive(false);

            Build.Set(debugger, "m_window", window.gameObject);
            Build.Set(debugger, "m_cheatCodeInput", input);
            Build.Set(debugger, "m_cheatButtonTemplate", template);
            return debugger;
        }
    }
}
