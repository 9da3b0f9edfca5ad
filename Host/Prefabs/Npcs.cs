// The NPC prefabs of the level (ObjectManager.m_scenePrefabDictionary, keyed by the first part of
// the NPC's sprite name, e.g. "Doctor" for Doctor_NPC_Doctor): the NPC types the village generator
// names (NPCConfig.s_npcTypeDictionary), those the building XML holds (Enemy2, the spearman), the
// Policeman (PublicSecurityManager's), the monsters that no generator places: Spider and Sloth (the
// random land's lair, Level.LairMap, holds them), and TyrantDiglett (DropManager.GenerateTyrantDiglett
// asks ObjectManager for "TyrantDiglett_NPC_TyrantDiglett"). Hierarch's tree holds the Believer prefab it summons.
//   "<Key>" (layer NPC; tag NPC, Enemy for the monsters): SpriteRenderer showing the sprite of its
//     name, the NPC's class with its inspector values (maxHP, the healers' price...), BehaviorTree
//     holding the variables the class and its tasks read (Variables), NavMeshAgent (updateRotation
//     false), Rigidbody (drag, for the knockbacks), CapsuleCollider (what the player's blows and
//     interaction trigger meet), Animator (Controllers.Npc), AnimationController (flicker and super-armour materials),
//     BuffContainer (BuffSystem's buffs go on the NPC's own object).
//   Body         the sprite that moves on knockback (Obj_Base_NPC.m_body, AnimationController.m_body),
//                with a box on layer NPCCollider (the player's aim sees the NPC through it; the layer
//                meets no other, so blows and shots meet the NPC's own collider)
//   HUD          Obj_Base_NPC.m_HUDTransform (dialogue bubbles, head effects, damage numbers)
//   BloodBar     Obj_Base_NPC.m_bloodBar (scaled by UpdateBloodUI)
//   TaskSprite, TaskMinimap   LORLEDOR_Object.m_taskSpriteRenderer / m_taskMinimapRenderer (hidden
//                until InitTask shows the target mark)
// Humans (Obj_HumanType_NPC) also hold their arms: "Arm" (AnimationEvent.m_arm), "LeftHand" and
// "RightHand" with the weapon "RightHand/Weapon" (WeaponAttack: its box hurts the player; "Trail"
// with MoveTrail), "HandPivot/AttackHand/Hand" (the punching hand FanBrust swings; the pivot lays
// the hand's turning plane flat), and EnemyAttackEvent over them. Monsters hold their skills: the
// flower vine's "HandPivot/AttackHand/VineWave" and "VineStab" hitboxes and its ContinuesStab
// prefab, the spider's web and the cola crab's cola (flying projectiles), the cola crab's straw and
// shoot point, the tyrant diglett's "HideTrigger".
// "SpitFire" is the fire-spitting hazard (Obj_SpitFire, "SpitFire_Trap_SpitFire" in the lair), kept here with the monsters.
// Each type's tree is Trees.cs's.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host {
    public static class Npcs {
        /// <summary>Prefab key (first part of the sprite name) → sprite name, NPC class, max HP.</summary>
        static readonly (string key, string sprite, Type type, int hp)[] s_types = {
            ("Bartender", "Bartender_NPC_Bartender", typeof(Bartender), 80),
            ("Trader", "Trader_NPC_Trader", typeof(Trader), 80),
            ("Doctor", "Doctor_NPC_Doctor", typeof(Doctor), 80),
            ("Believer", "Believer_NPC_Believer", typeof(Believer), 60),
            ("Farmer", "Farmer_NPC_Farmer", typeof(Farmer), 60),
            ("Policeman", "Policeman_NPC_Policeman", typeof(Policeman), 100),
            ("Enemy2", "Enemy2_NPC_Enemy_2", typeof(BT_Enemy), 120),
            ("Hierarch", "Hierarch_NPC_Hierarch", typeof(Hierarch), 600),
            ("PockFlowerVine", "PockFlowerVine_NPC_PockFlowerVine", typeof(PockFlowerVine), 150),
            ("ColaCrab", "ColaCrab_NPC_Crab_Cola", typeof(Crab_Cola), 50),
            ("CactusCrab", "CactusCrab_NPC_Crab_Cactus", typeof(Crab_Cactus), 50),
            ("Spider", "Spider_NPC_Spider", typeof(Spider), 150),
            ("Sloth", "Sloth_NPC_Sloth", typeof(Sloth), 200),
            ("TyrantDiglett", "TyrantDiglett_NPC_TyrantDiglett", typeof(Obj_TyrantDiglett), 60),
        };

        /// <summary>The cooldowns each class counts down in FixedUpdate (besides currentAttackCD).</summary>
        static readonly Dictionary<Type, string[]> s_cooldowns = new Dictionary<Type, string[]> {
            { typeof(Hierarch), new[] { "currentExploreGasCD", "currentSummonCD", "currentThrowAcidCD", "currentCommonCD" } },
            { typeof(PockFlowerVine), new[] { "currentVineWaveCD", "currentVineStabCD", "currentContinuesStabCD" } },
            { typeof(Crab_Cola), new[] { "currentShootCD" } },
            { typeof(Crab_Cactus), new[] { "currentJumpCD" } },
            { typeof(BT_Enemy), new[] { "currentDashCD", "currentFanBrustCD" } },
            { typeof(Spider), new[] { "currentSpinCD" } },
        };

        static Dictionary<string, GameObject> s_prefabs;
        static GameObject s_continuesStab, s_hitEffect;

        /// <summary>The NPC prefabs by key, built once per world (Scenes.ResetStatics forgets them).</summary>
        public static Dictionary<string, GameObject> Prefabs() {
            if (s_prefabs != null) return s_prefabs;
            s_prefabs = new Dictionary<string, GameObject>();
            GameObject blood = Build.Prefab("Blood", go => go.AddComponent<SpriteRenderer>().sprite = new Sprite("Blood"));
            s_hitEffect = Build.Prefab("WeaponHit", go => go.AddComponent<ParticleSystem>());
            // One stab of the vine's line of stabs (the last one is handed its owner when it lands).
            s_continuesStab = Build.Prefab("ContinuesStab", go => Skill(Hitbox<Skill_ContinuesStab>(go), null));
            // The project's layer collision matrix: the Body's layer, NPCCollider, meets no layer (queries still see it).
            for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("NPCCollider"), layer);
            foreach (var t in s_types) s_prefabs[t.key] = Build.Prefab(t.key, go => Fill(go, t.sprite, t.type, t.hp, blood));
            // The boss's summon: Summon instantiates the tree's summonPrefab and hands it the list.
            s_prefabs["Hierarch"].GetComponent<Behavior>().SetVariable("summonPrefab", new SharedGameObject { Value = s_prefabs["Believer"] });
            s_prefabs["SpitFire"] = Build.Prefab("SpitFire", SpitFire);
            return s_prefabs;
        }

        /// <summary>The fire-spitting hazard (Obj_SpitFire, the lair places it): a trigger
        /// that water douses, and its flame "Fire" (SpitFire_Fire) that sets on fire what walks into it.</summary>
        static void SpitFire(GameObject go) {
            Obj_SpitFire spit = go.AddComponent<Obj_SpitFire>();
            go.GetComponent<SpriteRenderer>().sprite = new Sprite("SpitFire");
            Build.Set(spit, "m_spriteRenderer", go.GetComponent<SpriteRenderer>());
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<BoxCollider>().isTrigger = true;
            GameObject fire = Build.Object("Fire", go.transform, typeof(SpriteRenderer));
            fire.transform.localPosition = new Vector3(0, 0, -1f);
            SpitFire_Fire flame = Hitbox<SpitFire_Fire>(fire);
            flame.m_temperatureChange = 120f;   // the molotov's fire
            flame.m_resultTemperature = 150f;
            spit.m_fire = fire;
        }

        /// <summary>The warning disc the boss's Summon and ThrowAcid lay (ObjectManager.m_alarmArea).</summary>
        public static GameObject AlarmArea() {
            return Build.Prefab("AlarmArea", go => {
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<AlarmArea>();
            });
        }

        internal static void Forget() { s_prefabs = null; }

        /// <summary>What `show` prints of an NPC: its HP (the tree's), hostility, toughness and state, buffs, tree, task role.</summary>
        public static string Describe(Obj_Base_NPC npc) {
            Behavior tree = npc.GetComponent<Behavior>();
            object Var(string name) { return tree != null ? tree.GetVariable(name)?.GetValue() : null; }
            var bar = (Transform)Build.Get(npc, "m_bloodBar");
            var parts = new List<string> { "HP " + Var("currentHP") + "/" + Build.Get(npc, "maxHP") + (bar != null ? " (bar " + bar.localScale.x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")" : "") };
            if (npc.m_isRival) parts.Add("rival");
            if (Var("alarmClass") is int alarm && alarm > 0) parts.Add("alarm " + alarm);
            if (Var("hateClass") is int hate && hate > 0) parts.Add("hate " + hate);
            parts.Add("toughness " + npc.Toughness);
            if (Build.Get(npc, "UnFreezeAICoroutine") != null) parts.Add("staggered");
            if (npc.IsSuperArmor) parts.Add("super armour");
            if (npc.m_isDizzy) parts.Add("dizzy");
            if (npc.m_isFreeze) parts.Add("frozen");
            if (npc.m_isSlowDown) parts.Add("slowed");
            if (npc.temperature != 0) parts.Add("temperature " + Mathf.Round(npc.temperature));
            BuffContainer buffs = npc.GetComponent<BuffContainer>();
            if (buffs != null && buffs.m_buffList != null && buffs.m_buffList.Count > 0) parts.Add("buffs " + string.Join(" ", buffs.m_buffList.ConvertAll(b => b.m_buffType.ToString())));
            if (tree != null) parts.Add("tree " + (!(bool)Build.Get(tree, "m_running") ? "stopped" : (bool)Build.Get(tree, "m_paused") ? "paused" : "running " + Trees.Running(tree)));
            if (npc.IsPublisher) parts.Add("publishes " + npc.PublishTaskID + " (" + npc.CurrentTaskState + ")");
            if (npc.IsTarget) parts.Add("target of " + ((ITaskTarget)npc).TaskID);
            if (npc.m_isDead) parts.Add("dead");
            return "npc " + string.Join(", ", parts);
        }

        static bool IsMonster(Type type) { return typeof(Obj_NonHumanType_NPC).IsAssignableFrom(type); }

        static void Fill(GameObject go, string sprite, Type type, int hp, GameObject blood) {
            Transform t = go.transform;
            go.tag = IsMonster(type) ? "Enemy" : "NPC";
            go.layer = LayerMask.NameToLayer("NPC");
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controllers.Npc(type);
            var npc = (Obj_Base_NPC)go.AddComponent(type);
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite(sprite);
            Build.Set(npc, "m_spriteRenderer", renderer);
            Build.Set(npc, "maxHP", hp);
            npc.m_bloodPrefabs = blood;

            BehaviorTree tree = go.AddComponent<BehaviorTree>();
            Variables(tree, type, hp);
            Trees.Give(tree, type);
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.updateRotation = false;
            agent.speed = 2f;
            go.AddComponent<Rigidbody>().drag = 10;
            CapsuleCollider collider = go.AddComponent<CapsuleCollider>();
            collider.radius = 0.3f;
            collider.height = 1f;
            go.AddComponent<BuffContainer>();

            GameObject body = Build.Object("Body", t);
            body.layer = LayerMask.NameToLayer("NPCCollider");
            body.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite + "_Body");
            body.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.6f);
            Build.Set(npc, "m_body", body);
            AnimationController ac = go.AddComponent<AnimationController>();
            Build.Set(ac, "m_animator", animator);
            Build.Set(ac, "m_body", body);
            Build.Set(ac, "flicherMaterial", new Material(Shader.Find("Custom/ColorFlicher")));
            Build.Set(ac, "superArmorMaterial", new Material(Shader.Find("Custom/SuperArmor")));

            GameObject hud = Build.Object("HUD", t);
            hud.transform.localPosition = new Vector3(0, 0, 1);
            npc.m_HUDTransform = hud.transform;
            GameObject bar = Build.Object("BloodBar", t);
            bar.AddComponent<SpriteRenderer>().sprite = new Sprite("NpcHp");
            Build.Set(npc, "m_bloodBar", bar.transform);
            MapObjects.Marks(npc);

            if (npc is Obj_HumanType_NPC human) Arms(human);
            if (npc is Believer believer) believer.summonList = new List<GameObject>();
            if (npc is Doctor doctor) { doctor.m_price = 20; doctor.m_healHP = 40; }
            if (npc is Bartender bartender) { bartender.m_price = 20; bartender.m_healHP = 40; }
            // The boss stands still until its cutscene (ActionManager) or the first hit starts its tree.
            if (npc is Hierarch) tree.startWhenEnabled = false;
            if (npc is Crab_Cola) {
                // The straw turns towards the target every frame; the cola leaves from the shoot point.
                Build.Set(npc, "m_straw", Build.Object("Straw", t, typeof(SpriteRenderer)).transform);
                Build.Set(npc, "m_shootPoint", Build.Object("ShootPoint", t));
                Build.Set(npc, "m_shootColaPrefab", Projectile<Skill_ShootCola>("ShootCola", "m_colaLastTime"));
                Build.Set(npc, "m_colaFlySpeed", 5f);
            }
            if (npc is Crab_Cactus) {
                // Its own trigger: OnTriggerEnter hurts the player it jumps onto.
                SphereCollider touch = go.AddComponent<SphereCollider>();
                touch.isTrigger = true;
                touch.radius = 0.4f;
            }
            if (npc is Spider) {
                Build.Set(npc, "m_spinWebPrefab", Projectile<Skill_SpinWeb>("SpinWeb", "m_webLastTime"));
                Build.Set(npc, "m_webFlySpeed", 4f);
            }
            if (npc is Sloth) {
                // Its paw: the attack clip switches the box on at the blow; it reaches 1.5 around, as no clip swings it.
                BoxCollider paw = Hitbox<NPCAttackTrigger>("AttackHand", t).GetComponent<BoxCollider>();
                paw.size = new Vector3(3f, 1f, 3f);
                paw.enabled = false;
                ((Sloth)npc).attackHand = paw.gameObject;
            }
            if (npc is PockFlowerVine vine) Vine(vine);
            if (npc is Obj_TyrantDiglett diglett) {
                DiglettHideTrigger hide = Hitbox<DiglettHideTrigger>("HideTrigger", t);
                hide.gameObject.SetActive(false);   // its Hide clip's SetHideTrigger switches it on
                Build.Set(hide, "m_tyrantDiglett", diglett);
                Build.Set(diglett, "m_hideTrigger", hide.gameObject);
            }
        }

        /// <summary>A human's arms, hands and weapon, as its attack clips and FanBrust move them.</summary>
        static void Arms(Obj_HumanType_NPC human) {
            Transform t = human.transform;
            AnimationEvent arms = human.gameObject.AddComponent<AnimationEvent>();
            Build.Set(arms, "m_arm", Build.Object("Arm", t, typeof(SpriteRenderer)));
            GameObject left = Build.Object("LeftHand", t, typeof(SpriteRenderer));
            GameObject right = Build.Object("RightHand", t, typeof(SpriteRenderer));
            GameObject attackHand = Build.Object("AttackHand", Pivot(t));
            GameObject hand = Build.Object("Hand", attackHand.transform, typeof(SpriteRenderer));
            hand.transform.localPosition = new Vector3(0, 0.3f, 0);
            hand.GetComponent<SpriteRenderer>().enabled = false;

            WeaponAttack weapon = Hitbox<WeaponAttack>("Weapon", right.transform);
            weapon.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);   // the swing's reach around the hand (in the hand's plane too), as no clip sweeps it
            weapon.transform.localPosition = new Vector3(0, 0, 0.1f);
            weapon.gameObject.AddComponent<SpriteRenderer>();
            weapon.m_damage = 10;
            weapon.m_NPCTransform = t;
            weapon.m_hitEffect = s_hitEffect;
            GameObject trail = Build.Object("Trail", weapon.transform, typeof(TrailRenderer));
            MoveTrail move = trail.AddComponent<MoveTrail>();
            move.m_endPos = new Vector3(0, 0.5f, 0);

            EnemyAttackEvent attack = human.gameObject.AddComponent<EnemyAttackEvent>();
            attack.m_leftHand = left;
            attack.m_rightHand = right;
            attack.m_hand = hand;
            attack.Weapon = weapon.gameObject;
            human.attackEvent = attack;
            human.attackHand = attackHand;
            human.rightHandWeapon = weapon;
        }

        /// <summary>The flower vine's three skills: the wave swung from its attack hand, the stab that
        /// rises under the target (their boxes off until their release clips switch them on for the blow),
        /// and the prefab of one stab of its line of stabs.</summary>
        static void Vine(PockFlowerVine vine) {
            Transform hand = Build.Object("AttackHand", Pivot(vine.transform)).transform;
            vine.attackHand = hand.gameObject;
            vine.vineWave = Skill<Skill_VineWave>(Hitbox<Skill_VineWave>("VineWave", hand), vine);
            vine.vineWave.transform.localPosition = new Vector3(0, 0.8f, 0);
            vine.vineWave.GetComponent<BoxCollider>().enabled = false;
            vine.vineStab = Skill<Skill_VineStab>(Hitbox<Skill_VineStab>("VineStab", vine.transform), vine);
            vine.vineStab.GetComponent<BoxCollider>().enabled = false;
            vine.m_continuesStabPrefab = s_continuesStab;
            vine.continuesStabGap = 0.6f;
        }

        /// <summary>The flat frame the attack hands turn in: the code sets a hand's local z angle (0 facing
        /// +z, -90 facing +x, GetRotateByVector) and pushes it along its local y, so its parent lies in
        /// the ground plane, tipped 90 degrees on x as the sprites are.</summary>
        static Transform Pivot(Transform parent) {
            Transform pivot = Build.Object("HandPivot", parent).transform;
            pivot.localRotation = Quaternion.Euler(90, 0, 0);
            return pivot;
        }

        static T Skill<T>(T skill, Obj_NonHumanType_NPC owner) where T : Skill_Base {
            skill.gameObject.AddComponent<Animator>().runtimeAnimatorController = Controllers.Skill(typeof(T).Name);
            skill.gameObject.AddComponent<SpriteRenderer>();
            skill.skillOwner = owner;
            return skill;
        }

        /// <summary>A flying skill (the web, the cola): its sprite, a body to throw and a trigger, and the
        /// seconds it lasts.</summary>
        static GameObject Projectile<T>(string name, string lastTime) where T : Skill_Base {
            return Build.Prefab(name, go => {
                go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
                go.AddComponent<Rigidbody>();
                T skill = Hitbox<T>(go);
                Build.Set(skill, "m_webSprite", new Sprite(name + "_Hit"));
                Build.Set(skill, lastTime, 2f);
            });
        }

        static T Hitbox<T>(string name, Transform parent) where T : Component { return Hitbox<T>(Build.Object(name, parent)); }

        static T Hitbox<T>(GameObject go) where T : Component {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.5f, 1f, 0.5f);
            return go.AddComponent<T>();
        }

        /// <summary>The behaviour tree's variables that the NPC's code and its tasks read before anything sets them.</summary>
        static void Variables(BehaviorTree tree, Type type, int hp) {
            tree.SetVariable("targetObject", new SharedGameObject());
            tree.SetVariable("startSeekPoint", new SharedVector3());
            tree.SetVariable("faceDirection", new SharedVector3 { Value = Vector3.back });
            tree.SetVariable("currentHP", new SharedInt { Value = hp });
            tree.SetVariable("currentAttackCD", new SharedFloat());
            tree.SetVariable("SpeedCoefficient", new SharedFloat { Value = 1f });
            tree.SetVariable("alarmClass", new SharedInt());
            tree.SetVariable("hateClass", new SharedInt());
            tree.SetVariable("hearDistance", new SharedFloat { Value = 5f });
            tree.SetVariable("isCurrentSkillDone", new SharedBool());
            tree.SetVariable("isActive", new SharedBool());
            if (s_cooldowns.TryGetValue(type, out string[] cooldowns))
                foreach (string name in cooldowns) tree.SetVariable(name, new SharedFloat());
            if (type == typeof(Hierarch)) tree.SetVariable("summonObjects", new SharedGameObjectList { Value = new List<GameObject>() });
            if (type == typeof(BT_Enemy)) {
                tree.SetVariable("isDashing", new SharedBool());
                tree.SetVariable("isFanBrust", new SharedBool());
            }
            if (type == typeof(Doctor) || type == typeof(Bartender)) {
                tree.SetVariable("isKnockDoor", new SharedBool());
                tree.SetVariable("seekDoorPosition", new SharedVector3());
            }
            if (type == typeof(Obj_TyrantDiglett))
                foreach (string name in new[] { "isInit", "isAimTarget", "isStealItem", "isAppear" }) tree.SetVariable(name, new SharedBool());
        }
    }
}
