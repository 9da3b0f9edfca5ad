// The NPCs' animator controllers (Controllers.cs's mechanism: the data that
// stubs/UnityEngine/AnimatorController.cs plays), one per NPC class, and the skill objects' own.
// The behaviour tree asks through AnimationController.SetAnimation: ActionStatus (0 idle, 1 move,
// 2 charge, 15 appear, 19 before a skill with SkillType, 21 active, 25 hide, 26 steal), the Attack
// trigger and the Die bool; the code ends a skill with SkillFinish (AfterSkill), and a stagger
// sets the three Interrupt triggers.
//   Every NPC    Idle, Move; Die (Any State, on Die); Interrupt (Any State, on the Interrupt triggers
//                while alive): a short flinch back to Idle (a sleeper not yet woken: to Hidden).
//   Humans       Attack (AttackBeginAnimationEvent): EnemyAttackEvent takes the weapon to the
//                punching hand with its box on (PunchAttachStart), sweeps its trail (MoveTrail),
//                switches the box off (DisableCollider) and gives it back (PunchAttachEnd, also at
//                an Interrupt); then AttackEnd (EnemyAttackEndAnimationEvent). The Hierarch lifts
//                its weapon on the hand (OnAttackBegan) and holds Charge while it throws acid.
//   Monsters     skill n (SkillType n) calls DoReleaseSkill with the skill's name, which fires the
//                projectile or hitbox; SkillFinish leads to AfterSkill (SkillEndEvent), whose clip
//                tells the flower vine's tree that the skill is done (AfterSkillFinished; the
//                others' code does it). The sloth's paw box and the flower vine's wave and stab
//                boxes are on at the blow; the cactus crab jumps onto the target (GetPosition, 19
//                SetPosition, PlayAttackSound). The crabs sleep (Hidden) until Active wakes them
//                (SetActive).
//   TyrantDiglett  Steal (StoreStealItem), then Hide (SetHideTrigger: the player can find it);
//                Appear (SetHit, the beep), Move (its loop sound); its death ends with DisAppear.
//   Skills       the flower vine's wave, stab and each stab of its line (Skill_Base: ReleaseSkill
//                sets ReStart): the clip plays and ends with EndSkill.
using System;
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Host {
    public static partial class Controllers {
        const int Charge = 2, Appear = 15, BeforeSkill = 19, Active = 21, Hide = 25, Steal = 26;

        /// <summary>The controller of an NPC prefab's animator, by the NPC's class.</summary>
        public static RuntimeAnimatorController Npc(Type type) {
            string name = type.Name;
            if (type == typeof(Sloth))
                return Monster(name, false, new AnimationClip("Sloth_Attack", 0.6f).Set(0.3f, "AttackHand/enabled").Event(0.45f, "DoReleaseSkill", "Attack"));
            if (type == typeof(Spider))
                return Monster(name, false, new AnimationClip("Spider_SpinWeb", 0.6f).Event(0.3f, "DoReleaseSkill", "SpinWeb"));
            if (type == typeof(Crab_Cola))
                return Monster(name, true, new AnimationClip("Crab_Cola_Shoot", 0.5f).Event(0.25f, "DoReleaseSkill", "Shoot"));
            if (type == typeof(Crab_Cactus)) {
                var jump = new AnimationClip("Crab_Cactus_Jump", 0.8f).Event(0.05f, "GetPosition").Event(0.4f, "PlayAttackSound").Event(0.7f, "DoReleaseSkill", "Jump");
                for (int i = 0; i < 19; i++) jump.Event(0.1f + i * 0.03f, "SetPosition");
                return Monster(name, true, jump);
            }
            if (type == typeof(PockFlowerVine))
                return Monster(name, false, Release("VineWave").Set(0.2f, "HandPivot/AttackHand/VineWave/enabled"), Release("VineStab").Set(0.2f, "VineStab/enabled"), Release("ContinuesStab"));
            if (type == typeof(Obj_TyrantDiglett)) return Diglett();
            return Human(name, type == typeof(Hierarch));
        }

        /// <summary>A skill object's (Skill_VineWave, Skill_VineStab, Skill_ContinuesStab): ReStart plays it once.</summary>
        public static RuntimeAnimatorController Skill(string name) {
            var c = new RuntimeAnimatorController(name);
            c.AddState("Idle", new AnimationClip("Idle", 1f, true));
            c.AddState("Play", new AnimationClip(name + "_Play", 0.4f).Event(0.4f, "EndSkill"));
            c.AddTransition("Idle", "Play").If("ReStart");
            c.AddTransition("Play", "Idle").ExitTime();
            return c;
        }

        static AnimationClip Release(string skill) {
            return new AnimationClip("PockFlowerVine_" + skill, 0.5f).Event(0.2f, "DoReleaseSkill", skill);
        }

        /// <summary>Its skills by SkillType; a sleeper starts Hidden until Active wakes it.</summary>
        static RuntimeAnimatorController Monster(string name, bool sleeps, params AnimationClip[] skills) {
            var c = new RuntimeAnimatorController(name);
            if (sleeps) {
                c.AddState("Hidden", new AnimationClip("Hidden", 1f, true));
                c.AddState("Active", new AnimationClip(name + "_Active", 0.5f).Event(0.5f, "SetActive"));
            }
            Walks(c, name, null, null, null, sleeps);
            var after = new AnimationClip("AfterSkill", 0.2f);
            if (name == "PockFlowerVine") after.Event(0f, "AfterSkillFinished");   // the others' DoReleaseSkill says so itself
            c.AddState("AfterSkill", after).AddStateMachineBehaviour<SkillEndEvent>();
            if (sleeps) {
                c.AddTransition("Hidden", "Active").Equal("ActionStatus", Active);
                c.AddTransition("Active", "Idle").If("IsActive");
            }
            for (int n = 0; n < skills.Length; n++) {
                c.AddState(skills[n].name, skills[n]);
                foreach (string from in new[] { "Idle", "Move" }) c.AddTransition(from, skills[n].name).Equal("ActionStatus", BeforeSkill).Equal("SkillType", n);
                c.AddTransition(skills[n].name, "AfterSkill").If("SkillFinish");
            }
            c.AddTransition("AfterSkill", "Idle").ExitTime();
            return c;
        }

        static RuntimeAnimatorController Human(string name, bool boss) {
            var c = new RuntimeAnimatorController(name);
            var attack = new AnimationClip(name + "_Attack", 0.4f).Event(0.05f, "PunchAttachStart");
            if (boss) attack.Event(0.05f, "OnAttackBegan");
            attack.Event(0.15f, "MoveTrail").Event(0.3f, "DisableCollider").Event(0.35f, "PunchAttachEnd");
            Walks(c, name, null, null, new AnimationClip("Interrupt", 0.2f).Event(0f, "PunchAttachEnd"), false);
            c.AddState("Attack", attack).AddStateMachineBehaviour<AttackBeginAnimationEvent>();
            c.AddState("AttackEnd", new AnimationClip("AttackEnd", 0.2f)).AddStateMachineBehaviour<EnemyAttackEndAnimationEvent>();
            if (boss) {
                c.AddState("Charge", new AnimationClip("Charge", 1f, true));
                foreach (string state in new[] { "Idle", "Move" }) c.AddTransition(state, "Charge").Equal("ActionStatus", Charge);
                c.AddTransition("Charge", "Idle").Equal("ActionStatus", 0);
                c.AddTransition("Charge", "Move").Equal("ActionStatus", 1);
            }
            foreach (string state in boss ? new[] { "Idle", "Move", "Charge" } : new[] { "Idle", "Move" }) c.AddTransition(state, "Attack").If("Attack");
            c.AddTransition("Attack", "AttackEnd").ExitTime();
            c.AddTransition("AttackEnd", "Idle").ExitTime();
            return c;
        }

        static RuntimeAnimatorController Diglett() {
            var c = new RuntimeAnimatorController("TyrantDiglett");
            Walks(c, "TyrantDiglett", new AnimationClip("TyrantDiglett_Move", 1f).Event(0f, "PlayMoveLoop"),
                new AnimationClip("TyrantDiglett_Die", 1f).Event(1f, "DisAppear"), null, false);
            c.AddState("Steal", new AnimationClip("TyrantDiglett_Steal", 0.6f).Event(0.3f, "StoreStealItem"));
            c.AddState("Hide", new AnimationClip("TyrantDiglett_Hide", 0.5f).Event(0.5f, "SetHideTrigger"));
            c.AddState("Appear", new AnimationClip("TyrantDiglett_Appear", 0.5f).Event(0f, "SetHit").Event(0f, "PlaySound", "Beep"));
            foreach (string from in new[] { "Idle", "Move" }) {
                c.AddTransition(from, "Steal").Equal("ActionStatus", Steal);
                c.AddTransition(from, "Hide").Equal("ActionStatus", Hide);
            }
            c.AddTransition("Steal", "Hide").ExitTime();
            c.AddTransition("Hide", "Appear").Equal("ActionStatus", Appear);
            c.AddTransition("Appear", "Idle").ExitTime();
            return c;
        }

        /// <summary>What every NPC has: Idle (the default unless a state was added before) and Move by
        /// ActionStatus, Die on the Die bool, and the flinch (Interrupt) of a stagger while alive, after
        /// which a sleeper not yet woken (IsActive) sleeps on.</summary>
        static void Walks(RuntimeAnimatorController c, string name, AnimationClip move, AnimationClip die, AnimationClip interrupt, bool sleeps) {
            c.AddState("Idle", new AnimationClip("Idle", 1f, true));
            c.AddState("Move", move ?? new AnimationClip(name + "_Move", 0.6f, true));
            c.AddState("Die", die ?? new AnimationClip(name + "_Die", 1f));
            c.AddState("Interrupt", interrupt ?? new AnimationClip("Interrupt", 0.2f));
            c.AddTransition(null, "Die").If("Die");
            c.AddTransition(null, "Interrupt").If("Interrupt_Arm").If("Interrupt_Trunk").If("Interrupt_Weapon").IfNot("Die");
            if (sleeps) c.AddTransition("Interrupt", "Hidden").IfNot("IsActive").ExitTime();
            c.AddTransition("Interrupt", "Idle").ExitTime();
            c.AddTransition("Idle", "Move").Equal("ActionStatus", 1);
            c.AddTransition("Move", "Idle").Equal("ActionStatus", 0);
        }
    }
}
