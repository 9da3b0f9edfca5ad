// The effect prefabs: FXManager's FX by name (blank particle objects; "Fire" loops its sound through
// FireFX, "AcidPoor" is the acid puddle's trigger), EffectManager's head effects by EffectType name
// (AbnormalState with its Animator), and the HUD pool items that HUDManager spawns through Pooly
// ("HUDText" and "HUDDialog" with ShowHUD, "HUDHeadEffect_" + each HeadEffectType with ShowHeadEffect,
// "OptionButton", an interaction's choice).
// Built once per world (Assets() checks that the cached prefabs still exist).
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
    public static class Effects {
        /// <summary>The FX names the game asks FXManager.CreateFX for.</summary>
        static readonly string[] s_fxNames = {
            "Fire", "FireExplosion", "WallBroken", "OxygenBroken", "BloodPool", "BossAppear", "BossDead",
            "AcidPoor", "FX_AcidHurt", "CrabCactusDie", "CrabColaDie", "PockFlowerVineDie"
        };

        static Dictionary<string, GameObject> s_fx, s_effects, s_hudPools;

        /// <summary>FXManager.FXDictionary's entries: one prefab per FX name.</summary>
        public static Dictionary<string, GameObject> FX() { Assets(); return s_fx; }

        /// <summary>EffectManager.m_effectDictionary's entries: one prefab per EffectType name.</summary>
        public static Dictionary<string, GameObject> HeadEffects() { Assets(); return s_effects; }

        /// <summary>The Pooly items of the HUD, by pool name.</summary>
        public static Dictionary<string, GameObject> HudPools() { Assets(); return s_hudPools; }

        static void Assets() {
            if (s_fx != null && s_fx["Fire"] != null) return;
            s_fx = new Dictionary<string, GameObject>();
            foreach (string name in s_fxNames) s_fx[name] = Build.Prefab(name, go => FXObject(go, name));

            s_effects = new Dictionary<string, GameObject>();
            foreach (string name in System.Enum.GetNames(typeof(EffectType))) {
                s_effects[name] = Build.Prefab(name, go => {
                    go.AddComponent<Animator>();
                    AbnormalState state = go.AddComponent<AbnormalState>();
                    Build.Set(state, "m_spriteRenderer", go.GetComponent<SpriteRenderer>());
                    state.m_animator = go.GetComponent<Animator>();
                });
            }

            s_hudPools = new Dictionary<string, GameObject>();
            s_hudPools["HUDText"] = Build.Prefab("HUDText", go => HudText(go, 0f));
            s_hudPools["HUDDialog"] = Build.Prefab("HUDDialog", go => HudText(go, 10f));
            // An option of an interaction (UIManager.CreateOptionButton under the options group): a button and its label.
            s_hudPools["OptionButton"] = Build.Prefab("OptionButton", go => {
                Build.Set(go.AddComponent<RectTransform>().gameObject.AddComponent<OptionButton>(), "m_text", Build.Text("Label", go.transform, "", 200, 50));
                go.AddComponent<Image>().sprite = new Sprite("OptionButton");
                go.AddComponent<Button>().targetGraphic = go.GetComponent<Image>();
            });
            foreach (string name in System.Enum.GetNames(typeof(HeadEffectType))) {
                s_hudPools["HUDHeadEffect_" + name] = Build.Prefab("HUDHeadEffect_" + name, go => {
                    go.AddComponent<RectTransform>();
                    Build.Image("Icon", go.transform, "HeadEffect_" + name, 40, 40);
                    ShowHeadEffect show = go.AddComponent<ShowHeadEffect>();
                    Build.Set(show, "m_animator", go.AddComponent<Animator>());
                    Build.Set(show, "m_positionSmoothing", 10f);
                });
            }
        }

        static void FXObject(GameObject go, string name) {
            go.AddComponent<ParticleSystem>();
            if (name == "Fire") go.AddComponent<FireFX>();
            if (name == "AcidPoor") {
                BoxCollider trigger = go.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                go.AddComponent<AcidPoor>();
            }
        }

        /// <summary>A floating HUD text or dialog bubble: ShowHUD over a Text.</summary>
        static void HudText(GameObject go, float smoothing) {
            go.AddComponent<RectTransform>();
            ShowHUD show = go.AddComponent<ShowHUD>();
            Build.Set(show, "m_text", Build.Text("Text", go.transform, "", 300, 60));
            Build.Set(show, "m_positionSmoothing", smoothing);
        }
    }
}
