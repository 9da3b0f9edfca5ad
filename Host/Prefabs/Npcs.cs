// The NPC prefabs of the level (ObjectManager.m_scenePrefabDictionary, keyed by the first part of
// the NPC's sprite name, e.g. "Doctor" for Doctor_NPC_Doctor): the NPC types the village generator
// names (NPCConfig.s_npcTypeDictionary) and those the building XML holds (Enemy2, the spearman).
// Built as far as placement needs them, so that a generated level stands and runs its first frames:
//   "<Key>" (tag NPC, layer NPC): SpriteRenderer showing the sprite of the SpriteType name (ObjectManager
//     gives dynamic objects no sprite, and GetTaskObject_Traversal compares it), the NPC's class
//     (s_types), BehaviorTree (the BehaviorDesigner stand-in) holding the variables the class's Awake,
//     FixedUpdate and DoDamage read (s_common and s_cooldowns), NavMeshAgent (updateRotation false),
//     Rigidbody (drag, for the knockbacks), CapsuleCollider, Animator and AnimationController.
//   Body         the sprite that moves on knockback (Obj_Base_NPC.m_body, AnimationController.m_body)
//   HUD          Obj_Base_NPC.m_HUDTransform (dialogue bubbles)
//   BloodBar     Obj_Base_NPC.m_bloodBar (scaled by UpdateBloodUI)
//   TaskSprite, TaskMinimap   LORLEDOR_Object.m_taskSpriteRenderer / m_taskMinimapRenderer (hidden
//                until InitTask shows the target mark)
// Issue 13 completes them (behaviour tasks, skills' prefabs and points, weapons, head effects...):
// extend Fill or the per-type setups below, keeping the keys and the parts named here.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Multiverse.LORLEDOR;
using UnityEngine;
using UnityEngine.AI;

namespace Host {
    public static class Npcs {
        /// <summary>Prefab key (first part of the sprite name) → sprite name and NPC class.</summary>
        static readonly (string key, string sprite, Type type)[] s_types = {
            ("Bartender", "Bartender_NPC_Bartender", typeof(Bartender)),
            ("Trader", "Trader_NPC_Trader", typeof(Trader)),
            ("Hierarch", "Hierarch_NPC_Hierarch", typeof(Hierarch)),
            ("Doctor", "Doctor_NPC_Doctor", typeof(Doctor)),
            ("Believer", "Believer_NPC_Believer", typeof(Believer)),
            ("Farmer", "Farmer_NPC_Farmer", typeof(Farmer)),
            ("PockFlowerVine", "PockFlowerVine_NPC_PockFlowerVine", typeof(PockFlowerVine)),
            ("ColaCrab", "ColaCrab_NPC_Crab_Cola", typeof(Crab_Cola)),
            ("CactusCrab", "CactusCrab_NPC_Crab_Cactus", typeof(Crab_Cactus)),
            ("Enemy2", "Enemy2_NPC_Enemy_2", typeof(BT_Enemy)),
        };

        /// <summary>The cooldowns each class counts down in FixedUpdate (besides currentAttackCD).</summary>
        static readonly Dictionary<Type, string[]> s_cooldowns = new Dictionary<Type, string[]> {
            { typeof(Hierarch), new[] { "currentExploreGasCD", "currentSummonCD", "currentThrowAcidCD", "currentCommonCD" } },
            { typeof(PockFlowerVine), new[] { "currentVineWaveCD", "currentVineStabCD", "currentContinuesStabCD" } },
            { typeof(Crab_Cola), new[] { "currentShootCD" } },
            { typeof(Crab_Cactus), new[] { "currentJumpCD" } },
            { typeof(BT_Enemy), new[] { "currentDashCD", "currentFanBrustCD" } },
        };

        static Dictionary<string, GameObject> s_prefabs;

        /// <summary>The NPC prefabs by key, built once per world (Scenes.ResetStatics forgets them).</summary>
        public static Dictionary<string, GameObject> Prefabs() {
            if (s_prefabs != null) return s_prefabs;
            s_prefabs = new Dictionary<string, GameObject>();
            foreach (var t in s_types) s_prefabs[t.key] = Build.Prefab(t.key, go => Fill(go, t.sprite, t.type));
            return s_prefabs;
        }

        internal static void Forget() { s_prefabs = null; }

        static void Fill(GameObject go, string sprite, Type type) {
            Transform t = go.transform;
            go.tag = "NPC";
            go.layer = LayerMask.NameToLayer("NPC");
            Animator animator = go.AddComponent<Animator>();
            var npc = (Obj_Base_NPC)go.AddComponent(type);
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite(sprite);
            Build.Set(npc, "m_spriteRenderer", renderer);
            Build.Set(npc, "maxHP", 100);

            BehaviorTree tree = go.AddComponent<BehaviorTree>();
            Variables(tree, type);
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.updateRotation = false;
            agent.speed = 2f;
            go.AddComponent<Rigidbody>().drag = 10;
            CapsuleCollider body = go.AddComponent<CapsuleCollider>();
            body.radius = 0.3f;
            body.height = 1f;

            GameObject bodySprite = Build.Object("Body", t);
            bodySprite.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite + "_Body");
            Build.Set(npc, "m_body", bodySprite);
            AnimationController ac = go.AddComponent<AnimationController>();
            Build.Set(ac, "m_animator", animator);
            Build.Set(ac, "m_body", bodySprite);

            GameObject hud = Build.Object("HUD", t);
            hud.transform.localPosition = new Vector3(0, 0, 1);
            npc.m_HUDTransform = hud.transform;
            GameObject bar = Build.Object("BloodBar", t);
            bar.AddComponent<SpriteRenderer>().sprite = new Sprite("NpcHp");
            Build.Set(npc, "m_bloodBar", bar.transform);
            MapObjects.Marks(npc);

            if (npc is Believer believer) believer.summonList = new List<GameObject>();
            if (npc is Crab_Cola) {
                // The straw turns towards the target every frame; the cola leaves from the shoot point.
                Build.Set(npc, "m_straw", Build.Object("Straw", t, typeof(SpriteRenderer)).transform);
                Build.Set(npc, "m_shootPoint", Build.Object("ShootPoint", t));
            }
        }

        /// <summary>The behaviour tree's variables that the NPC's code reads before any task sets them.</summary>
        static void Variables(BehaviorTree tree, Type type) {
            tree.SetVariable("targetObject", new SharedGameObject());
            tree.SetVariable("startSeekPoint", new SharedVector3());
            tree.SetVariable("faceDirection", new SharedVector3());
            tree.SetVariable("currentHP", new SharedInt { Value = 100 });
            tree.SetVariable("currentAttackCD", new SharedFloat());
            tree.SetVariable("SpeedCoefficient", new SharedFloat { Value = 1f });
            if (s_cooldowns.TryGetValue(type, out string[] cooldowns))
                foreach (string name in cooldowns) tree.SetVariable(name, new SharedFloat());
            if (type == typeof(Hierarch)) tree.SetVariable("summonObjects", new SharedGameObjectList { Value = new List<GameObject>() });
            if (type == typeof(BT_Enemy)) {
                tree.SetVariable("isDashing", new SharedBool());
                tree.SetVariable("isFanBrust", new SharedBool());
            }
        }
    }
}
