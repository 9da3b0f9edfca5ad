// The animator controller assets and their clips (the data that stubs/UnityEngine/AnimatorController.cs
// plays), for the animators that the game's code drives: their states, the transitions that the code's
// parameters lead to, each clip's length, the clip events that the code names and the values a clip
// sets while it plays. No art: a clip is only its timing.
//   Player       AnimationController's parameters (ActionStatus, the Attack trigger with AttackType,
//                WeaponAttackFinish, BreakAttack, Dodge, Die) and the states the code plays ("Hold",
//                "ReadyAttack"); the attack states' behaviours (AttackBeginAnimationEvent;
//                MeleeAttackEnd and GetInputSequenceAnimationEvent on the recovery "AttackDelay";
//                AttackEndAnimationEvent on "ShootEnd"); the throw's AttackEvent.DoThrowAttack, the
//                death's AnimationEvent.DieHideArm, IsShooting and IsDodging; the death clears
//                IsAttacking and Attack, as a swing's end does.
//   Punch, melee weapons, guns   the weapon's own WeaponStatus (0 attack, 1 charge, 2 strong attack,
//                -1 none); the swing switches its "AttackTrigger" on and ends with EndAttack or
//                EndStrongAttack; the nail gun's DOHoldGun and DoHit, the flamer's DoHoldAttack, DoHit
//                and CheckToRemoveWeapon.
//   NPCs and their skill objects   NpcControllers.cs.
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Host {
    public static partial class Controllers {
        /// <summary>The player's: a swing lasts until its weapon's clip ends (WeaponAttackFinish), a throw for its clip.</summary>
        public static RuntimeAnimatorController Player() {
            var c = new RuntimeAnimatorController("Player");
            c.AddState("Idle", new AnimationClip("Idle", 1f, true));
            c.AddState("Move", new AnimationClip("Move", 0.6f, true));
            c.AddState("Attack", new AnimationClip("Attack", 0.3f)).AddStateMachineBehaviour<AttackBeginAnimationEvent>();
            c.AddState("StrongAttack", new AnimationClip("StrongAttack", 0.45f)).AddStateMachineBehaviour<AttackBeginAnimationEvent>();
            c.AddState("Shoot", new AnimationClip("Shoot", 0.25f, true).Set(0f, "IsShooting")).AddStateMachineBehaviour<AttackBeginAnimationEvent>();
            c.AddState("Throw", new AnimationClip("Throw", 0.4f).Event(0.2f, "DoThrowAttack")).AddStateMachineBehaviour<AttackBeginAnimationEvent>();
            AnimatorState delay = c.AddState("AttackDelay", new AnimationClip("AttackDelay", 0.2f));
            delay.AddStateMachineBehaviour<MeleeAttackEnd>();
            delay.AddStateMachineBehaviour<GetInputSequenceAnimationEvent>();
            c.AddState("ShootEnd", new AnimationClip("ShootEnd", 0.1f)).AddStateMachineBehaviour<AttackEndAnimationEvent>();
            c.AddState("Dodge", new AnimationClip("Dodge", 0.35f).Set(0f, "IsDodging"));
            c.AddState("Hold", new AnimationClip("Hold", 0.1f));
            c.AddState("Die", new AnimationClip("Die", 1f).Event(0f, "DieHideArm").Set(0f, "IsAttacking", false).Set(0f, "Attack", false));
            c.AddState("ReadyAttack", new AnimationClip("ReadyAttack", 0.2f));

            c.AddTransition(null, "Die").If("Die");
            c.AddTransition("Die", "Idle").IfNot("Die");
            c.AddTransition("Idle", "Move").Equal("ActionStatus", 1);
            c.AddTransition("Move", "Idle").Equal("ActionStatus", 0);
            string[] attacks = { "Attack", "StrongAttack", "Shoot", "Throw" };
            foreach (string from in new[] { "Idle", "Move", "AttackDelay", "ReadyAttack" }) {
                for (int type = 0; type < attacks.Length; type++) c.AddTransition(from, attacks[type]).If("Attack").Equal("AttackType", type);
                c.AddTransition(from, "Dodge").If("Dodge");
            }
            foreach (string attack in attacks) {
                string end = attack == "Shoot" ? "ShootEnd" : "AttackDelay";
                c.AddTransition(attack, end).If("BreakAttack");
                if (attack == "Throw") c.AddTransition(attack, end).ExitTime();
                else c.AddTransition(attack, end).If("WeaponAttackFinish");
            }
            foreach (string state in new[] { "AttackDelay", "ShootEnd", "Dodge", "Hold", "ReadyAttack" }) c.AddTransition(state, "Idle").ExitTime();
            return c;
        }

        /// <summary>The bare hand's: the punch ends with its clip.</summary>
        public static RuntimeAnimatorController Punch() {
            return Weapon("Punch", ("Attack", 0, new AnimationClip("Punch_Attack", 0.25f).Event(0.25f, "EndAttack")));
        }

        /// <summary>A melee weapon's: the swing's box is on through the middle of the clip; a StrongAttack
        /// weapon also charges (a loop) and strikes hard, the hammer and the double blade with their dashes;
        /// the beer bottle's second stage (WeaponStatus 1) swings the broken bottle.</summary>
        public static RuntimeAnimatorController Melee(string name, bool strong, bool dashes) {
            AnimationClip attack = Swing(name + "_Attack", 0.3f, "EndAttack");
            if (!strong) return Weapon(name, ("Attack", 0, attack), (name == "BeerBottle" ? "BrokenAttack" : "Charge", 1, name == "BeerBottle" ? attack : null));
            AnimationClip strike = Swing(name + "_StrongAttack", 0.45f, "EndStrongAttack");
            if (dashes) {
                attack.Event(0.02f, "StartDartle");
                strike.Event(0.02f, "StartStrongDartle");
            }
            if (name == "DoubleBlade") {
                attack.Event(0.2f, "EndDartle");
                strike.Event(0.3f, "EndDartle");
            }
            return Weapon(name, ("Attack", 0, attack), ("Charge", 1, new AnimationClip(name + "_Charge", 0.5f, true)), ("StrongAttack", 2, strike));
        }

        static AnimationClip Swing(string name, float length, string end) {
            return new AnimationClip(name, length).Event(0f, "EnableParticle").Set(0.05f, "AttackTrigger/enabled").Set(length - 0.05f, "AttackTrigger/enabled", false).Event(length, end);
        }

        /// <summary>The nail gun's: while it is held down, the clip takes the player into RoleStateHoldGun and fires a nail a cycle.</summary>
        public static RuntimeAnimatorController NailGun() {
            return Weapon("NailGun", ("Attack", 0, new AnimationClip("NailGun_Attack", 0.25f, true).Event(0.05f, "DOHoldGun").Event(0.1f, "DoHit")));
        }

        /// <summary>The flamer's: a flame a press (held, the button presses again), turning with the player.</summary>
        public static RuntimeAnimatorController Flamer() {
            return Weapon("Flamer", ("Attack", 0, new AnimationClip("Flamer_Attack", 0.3f).Event(0f, "DoHoldAttack").Event(0.1f, "DoHit").Event(0.25f, "CheckToRemoveWeapon").Event(0.3f, "EndAttack")));
        }

        /// <summary>A weapon's states by its WeaponStatus: "None" at -1 (the default), and each given state at its
        /// value; a clip that ends the attack sets -1 again (EndAttack, EndStrongAttack).</summary>
        static RuntimeAnimatorController Weapon(string name, params (string state, int status, AnimationClip clip)[] states) {
            var c = new RuntimeAnimatorController(name);
            c.AddParameter("WeaponStatus", -1);
            c.AddState("None", new AnimationClip("None", 1f, true));
            c.AddTransition(null, "None").Equal("WeaponStatus", -1);
            foreach (var s in states) {
                if (s.clip == null) continue;
                c.AddState(s.state, s.clip);
                c.AddTransition(null, s.state).Equal("WeaponStatus", s.status);
            }
            return c;
        }
    }
}
