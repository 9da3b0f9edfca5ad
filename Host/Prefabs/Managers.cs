// The game's persistent managers: the canvas prefab (persistent through DontDestroyOnLoad) holds them
// under its child "Managers", so they live through every scene as the canvas does. The managers of a
// level (MapManagement, ObjectManager...) belong to Main_Scene instead.
// Each data-driven manager's inspector values are set by its own small method below.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Managers {
        /// <summary>Creates the "Managers" object under the given parent, with each manager's serialized fields.</summary>
        public static GameObject Create(Transform parent) {
            GameObject managers = Build.Object("Managers", parent);
            Transform t = managers.transform;
            Build.Object<EventManager>("EventManager", t);
            Build.Object<TimeManager>("TimeManager", t);
            Build.Object<Common>("Common", t);
            Build.Object<SettlementManager>("SettlementManager", t);
            Audio(Build.Object<AudioManager>("AudioManager", t));
            Build.Object<TaskManager>("TaskManager", t);
            Build.Object<DialogueManager>("DialogueManager", t);
            Build.Object<DropManager>("DropManager", t);
            Fx(Build.Object<FXManager>("FXManager", t));
            HeadEffects(Build.Object<EffectManager>("EffectManager", t));
            Atlases(Build.Object<SpriteManager>("SpriteManager", t));
            WeaponPrefabs(Build.Object<WeaponManager>("WeaponManager", t));
            Build.Object<ActionManager>("ActionManager", t);
            Build.Object<ReactManager>("ReactManager", t);
            Build.Object<BuffSystem>("BuffSystem", t);
            Build.Object<MessageManager>("MessageManager", t);
            Tables(Build.Object<Data>("Data", t));
            Pools(Build.Object<Ez.Pooly.Pooly>("Pooly", t));
            return managers;
        }

        /// <summary>The clips the game plays by name (blank, 1 s; the music loops longer) and the nine channels.</summary>
        static void Audio(AudioManager audio) {
            Build.Dict(audio.AudioClipDictionary, s_clips.Select(n => new KeyValuePair<string, AudioClip>(n, new AudioClip(n, n.Contains("BGM") || n.EndsWith("Bgm") ? 120f : 1f))));
            Transform t = audio.transform;
            audio.m_audioSource = Build.Object<AudioSource>("Main", t);
            audio.m_weaponAudioSource = Build.Object<AudioSource>("Weapon", t);
            audio.m_NPCAudioSource = Build.Object<AudioSource>("NPC", t);
            audio.m_fireAudioSource = Build.Object<AudioSource>("Fire", t);
            audio.m_boxAudioSource = Build.Object<AudioSource>("Box", t);
            audio.m_pockFlowerVineAudioSource = Build.Object<AudioSource>("PockFlowerVine", t);
            audio.m_tyrantDiglettAudioSource = Build.Object<AudioSource>("TyrantDiglett", t);
            audio.m_hookAudioSource = Build.Object<AudioSource>("Hook", t);
            audio.m_chargeAudioSource = Build.Object<AudioSource>("Charge", t);
        }

        /// <summary>Every clip name the game asks for: literal names, weapon Name + "Hit" and + "_SpecialAttack".</summary>
        static readonly string[] s_clips = new[] {
            "PickCharacterBgm", "Main_BGM", "BOSSBGM", "PickUp", "GainMoney", "Purchase", "Drink", "Dead", "Hurt1", "HurtBody",
            "EnterBulletTime", "HierarchAppear", "SpecialAttack_Ready_Loop", "SpecialAttack_Ready_Done", "SpearHit", "DashHit",
            "Explosion", "FireInTheHole", "WoodHit", "WoodBreak", "StoneWallBreak", "Wooden_Case_Break", "OpenDoor", "CloseDoor",
            "GlassboxHit1", "GlassboxHit2", "GlassBroken", "OxygenGenaratorHit", "Effect_Burn_fire_loop", "Pre_Hook_Use",
            "TyrantDiglett_Beep", "TyrantDiglett_Move", "PoisonShoot", "PoisonFall", "FanBrust", "CallFollower",
            "Crab_Cola_Attack", "Crab_Cactus_Attack", "PockFlowerVine_Wave", "PockFlowerVine_Stab", "PockFlowerVine_ContinuesStab",
            "PockFlowerVine_Die", "BeerBottle_Stab", "Chainsaw_Loop", "Flamer_Attack_start", "Flamer_Attack_loop", "Flamer_Attack_end",
            "NailGun_Attack", "IceSword_Attack", "RocketHammer_Attack", "ScreamingChicken", "Tachi_Attack01", "Tachi_Attack02",
            "Tachi_Attack03", "Whip_Attack", "Boomerang_Flying"
        }.Concat(new[] { "Punch", "Blade", "BeerBottle", "IceSword", "RocketHammer", "RocketSpear", "DoubleBlade", "Tachi",
            "Whip", "Chainsaw", "TorchLighter", "ChainAnchor", "ScreamingChicken" }.SelectMany(w => new[] { w + "Hit", w + "_SpecialAttack" }))
        .Distinct().ToArray();

        static void Fx(FXManager fx) {
            Build.Dict(fx.FXDictionary, Effects.FX());
            fx.defaultMaterial = new Material(Shader.Find("Sprites/Default"));
            fx.outterGlowMaterial = new Material(Shader.Find("Custom/OutterGlow"));
        }

        static void HeadEffects(EffectManager effects) {
            Build.Dict(effects.m_effectDictionary, Effects.HeadEffects());
        }

        static void Atlases(SpriteManager sprites) {
            Build.Set(sprites, "m_spriteAtlasPath", "SpriteAtlas/");
        }

        /// <summary>The weapon prefabs by name (Weapons.cs).</summary>
        static void WeaponPrefabs(WeaponManager weapons) {
            Build.Dict(weapons.m_weaponPrefabDictionary, Weapons.Prefabs());
        }

        /// <summary>Data's tables, imported from the CSV files as the editor's import does (SetData), then kept
        /// in its serialized lists.</summary>
        static void Tables(Data data) {
            string folder = Path.Combine(Application.dataPath, "Resources");
            data.SetData(DATAIMPORT.ItemsTable, Path.Combine(folder, "ItemsTable.csv"));
            data.SetData(DATAIMPORT.ReactFormulaTable, Path.Combine(folder, "ReactFormulaTable.csv"));
        }

        /// <summary>The pool items of the HUD (floating texts, dialog bubbles, head effects), of the weapons and of the NPCs' menus, in the Pooly's item list as
        /// its inspector holds them (Pooly.Register needs a Pooly in a scene; this one may be in the canvas prefab).</summary>
        internal static void Pools(Ez.Pooly.Pooly pooly) {
            foreach (var item in Effects.HudPools().Concat(Weapons.Pools()))
                pooly.items.Add(new Ez.Pooly.Pooly.Item { itemName = item.Key, prefab = item.Value });
        }
    }
}
