// The NPC prefabs' behaviour trees (the tree asset of each NPC type's BehaviorTree; Npcs.Fill gives
// them): the game's own tasks under the stand-in's Sequences and Selectors, as the task and variable
// names and each NPC's class imply. Each tree, from the highest priority down:
//   Death        at currentHP 0 (DoDamage restarts a stopped tree on the lethal hit): the death
//                animation (SetAnimation Die, 1), Obj_Base_NPC.Die (the kill events, "DropItems", the
//                body gone after dieDisappearTime), then a wait that outlasts the body.
//   Hostile      humans, once their class has raised their alarm (alarmClass 1; hateClass 2 for the
//                healers and the trader, or the trader's alarmClass 3): the civilians (farmer,
//                healers, trader) Flee while currentHP is under fleeHP (a flight that fails costs 20
//                of it); otherwise they Seek the target (targetObject, the player) and, within reach,
//                swing (SetAnimation Attack: the clip's events, EnemyAttackEvent.PunchAttachStart,
//                switch the weapon's hitbox on) every currentAttackCD, facing it (Idle) between. The
//                spearman (BT_Enemy) sweeps FanBrust at hand every currentFanBrustCD first.
//   Wary         the healers and the trader at hateClass 1 (the trader at alarmClass 1 or 2): the
//                React line (Talk), then watching the target (Idle).
//   Knock        the healers, when a knock (isKnockDoor) calls them: to seekDoorPosition, then the
//                flag cleared, the Interact line, a pause.
//   Greet        humans: when they see the target (CanSeeObject, 3 ahead), the Interact line, then
//                facing it while it stays in sight.
//   Monsters     when they hear the target (CanHearObject, hearDistance): the crabs first wake
//                (SetAnimation Active; the clip's SetActive sets isActive); they close in (Seek; the
//                flower vine stays rooted) and, within a skill's reach and when its cooldown is 0,
//                start the skill's clip (SetAnimation BeforeSkill, n: the n-th skill of the monster's
//                DoReleaseSkill) and UseSkill waits for its events (isCurrentSkillDone) and sets the
//                cooldown. The boss (Hierarch) summons a believer whenever currentSummonCD is 0 and
//                fewer than two follow it, throws acid whenever currentThrowAcidCD is 0, else swings.
//                The tyrant diglett, once InitTyrantDiglett has given it an item (isInit), Seeks it,
//                locks it (LockItem) and, when it holds it (isAimTarget), plays the steal
//                (SetAnimation Steal; the clip's StoreStealItem takes the item). Found by the player
//                (HitByPlayer stops its agent and sends the event HitByPlayer), it comes up
//                (SetAnimation Appear) and stays there (Idle).
//   Home         back to startSeekPoint (Seek), the Soliloquize line for humans, then Idle.
// The built-in tasks (stubs/BehaviorDesigner/BasicTasks.cs) call the NPC's own methods
// (InvokeMethod: AnimationController.SetAnimation, Obj_Base_NPC.Die, Behavior.SetVariableValue),
// compare its tree variables (CompareSharedVariable), wait (Wait) and answer events (HasReceivedEvent).
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Multiverse.LORLEDOR;
using UnityEngine;
using BTask = BehaviorDesigner.Runtime.Tasks.Task;
using Op = BehaviorDesigner.Runtime.Tasks.CompareSharedVariable.Operation;

namespace Host {
    public static class Trees {
        /// <summary>Gives the prefab's BehaviorTree the tree of its NPC type and the variables only the tree reads.</summary>
        public static void Give(BehaviorTree tree, Type type) {
            bool civilian = type == typeof(Farmer) || type == typeof(Doctor) || type == typeof(Bartender) || type == typeof(Trader);
            if (civilian) tree.SetVariable("fleeHP", new SharedInt { Value = 20 });
            BTask last = type == typeof(Obj_TyrantDiglett) ? new Idle() : Home(!Monster(type));
            tree.rootTask = Sel(new[] { Death() }.Concat(Branches(type, civilian)).Concat(new[] { last }).ToArray());
        }

        /// <summary>The task the tree is running (its running leaf), for `show`.</summary>
        public static string Running(Behavior tree) {
            BTask task = tree.rootTask;
            while (task is ParentTask parent && (task = parent.children.FirstOrDefault(c => (bool)Build.Get(c, "m_running"))) != null) { }
            return task?.GetType().Name;
        }

        static bool Monster(Type type) { return typeof(Obj_NonHumanType_NPC).IsAssignableFrom(type); }

        static BTask[] Branches(Type type, bool civilian) {
            if (type == typeof(Hierarch)) return new[] {
                Guard(AbortType.LowerPriority, Is("currentSummonCD", Op.EqualTo, 0f),
                    new CompareGameObjectListNum { objectList = V<SharedGameObjectList>("summonObjects"), operation = CompareGameObjectListNum.Operation.LessThan, Number = 2 },
                    new Summon { target = Target(), currSummonCD = V<SharedFloat>("currentSummonCD"), summonCD = 8 }),
                Guard(AbortType.LowerPriority, Is("currentThrowAcidCD", Op.EqualTo, 0f),
                    new ThrowAcid { target = Target(), currThrowAcidCD = V<SharedFloat>("currentThrowAcidCD"), throwAcidCD = 6 }),
                Engage(1.2f, Swing(), Chase(2, 1f)),
            };
            if (type == typeof(Crab_Cactus)) return Crab("currentJumpCD", 2, 3f);
            if (type == typeof(Crab_Cola)) return Crab("currentShootCD", 3, 5f);
            if (type == typeof(Spider)) return Hunt(Engage(5f, Skill(0, "currentSpinCD", 4), Chase(2, 4f)));
            if (type == typeof(Sloth)) return Hunt(Engage(1.5f, Skill(0, "currentAttackCD", 3), Chase(1.5f, 1.2f)));
            if (type == typeof(PockFlowerVine)) return Hunt(Sel(
                Guard(AbortType.LowerPriority, Near(1.5f), Is("currentVineWaveCD", Op.EqualTo, 0f), Anim(AnimationType.BeforeSkill, 0), Use("currentVineWaveCD", 3)),
                Guard(AbortType.LowerPriority, Near(4f), Is("currentVineStabCD", Op.EqualTo, 0f), Anim(AnimationType.BeforeSkill, 1), Use("currentVineStabCD", 5)),
                Guard(AbortType.LowerPriority, Near(5f), Is("currentContinuesStabCD", Op.EqualTo, 0f), Anim(AnimationType.BeforeSkill, 2), Use("currentContinuesStabCD", 8)),
                Face()));
            if (type == typeof(Obj_TyrantDiglett)) return new[] {
                Guard(AbortType.LowerPriority, new HasReceivedEvent { eventName = "HitByPlayer" },
                    Anim(AnimationType.Appear, 0), new Wait { waitTime = 0.5f }, new Idle()),
                Seq(Is("isInit", Op.EqualTo, true), Chase(3, 0.2f),
                    new LockItem(), Is("isAimTarget", Op.EqualTo, true), Anim(AnimationType.Steal, 0), new Wait { waitTime = 60 }),
            };

            bool healer = type == typeof(Doctor) || type == typeof(Bartender);
            bool wary = healer || type == typeof(Trader);
            BTask fight = type == typeof(BT_Enemy) ? Sel(SpearSweep(), Brawl()) : Brawl();
            var branches = new List<BTask> { Hostile(wary ? "hateClass" : "alarmClass", wary ? 2 : 1, civilian, fight) };
            if (type == typeof(Trader)) branches.Add(Hostile("alarmClass", 3, true, Brawl()));
            if (wary) branches.Add(Wary("hateClass", 1));
            if (type == typeof(Trader)) branches.Add(Wary("alarmClass", 1));
            if (healer) branches.Add(Guard(AbortType.LowerPriority, Is("isKnockDoor", Op.EqualTo, true),
                To("seekDoorPosition", 3, 1),
                Call("Behavior", "SetVariableValue", "isKnockDoor", false), Say(TalkType.Interact), new Wait { waitTime = 4 }));
            branches.Add(Guard(AbortType.Both, new CanSeeObject { viewDistance = 3, fieldOfViewAngle = 120 }, Say(TalkType.Interact), Face()));
            return branches.ToArray();
        }

        // ---------------- the branches ----------------
        static BTask Death() {
            return Guard(AbortType.LowerPriority, Is("currentHP", Op.EqualTo, 0), Anim(AnimationType.Die, 1), Call("Obj_Base_NPC", "Die"), new Wait { waitTime = 10 });
        }

        static BTask Home(bool human) {
            return human ? Seq(To("startSeekPoint", 2, 0.3f), Say(TalkType.Soliloquize), new Idle()) : Seq(To("startSeekPoint", 2, 0.3f), new Idle());
        }

        /// <summary>Once the class's alarm variable reaches the level: a civilian under fleeHP keeps 6 away (Flee) and
        /// watches, else the fight.</summary>
        static BTask Hostile(string alarm, int level, bool flees, BTask fight) {
            if (flees) fight = Sel(Guard(AbortType.LowerPriority, new CompareSharedVariable { variable = V<SharedInt>("currentHP"), operation = Op.LessThan, compareTo = V<SharedInt>("fleeHP") },
                Sel(Guard(AbortType.LowerPriority, Near(6), new Flee { target = Target(), fleeHP = V<SharedInt>("fleeHP"), speedCoefficient = Coefficient(), speed = 3, fleedDistance = 6, lookAheadDistance = 1 }), Face())), fight);
            return Guard(AbortType.LowerPriority, Is(alarm, Op.GreaterThanOrEqualTo, level), fight);
        }

        static BTask Wary(string alarm, int level) {
            return Guard(AbortType.LowerPriority, Is(alarm, Op.GreaterThanOrEqualTo, level), Say(TalkType.React), Face());
        }

        /// <summary>A monster that hunts what it hears.</summary>
        static BTask[] Hunt(BTask engage) { return new[] { Guard(AbortType.Both, new CanHearObject(), engage) }; }

        /// <summary>A crab: woken by the first sound (its Active clip), then its one skill.</summary>
        static BTask[] Crab(string cooldown, float seconds, float reach) {
            BTask Engaged() { return Engage(reach, Skill(0, cooldown, seconds), Chase(2, reach - 0.5f)); }
            return Hunt(Sel(Seq(Is("isActive", Op.EqualTo, false), Anim(AnimationType.Active, 0), new Wait { waitTime = 1 }, Engaged()), Engaged()));
        }

        /// <summary>Within reach: the attack whenever it is ready (it breaks into the facing or the closing in, and
        /// once begun runs to its end), else facing the target; out of reach (which ends the facing): closing in.</summary>
        static BTask Engage(float reach, Sequence attack, BTask approach) {
            attack.children.Insert(0, Near(reach));
            return Sel(attack, Guard(AbortType.Both, Near(reach), Face()), approach);
        }

        static Sequence Skill(int skill, string cooldown, float seconds) {
            return Guard(AbortType.LowerPriority, Is(cooldown, Op.EqualTo, 0f), Anim(AnimationType.BeforeSkill, skill), Use(cooldown, seconds));
        }

        static BTask Use(string cooldown, float seconds) { return new UseSkill { currSkillCD = V<SharedFloat>(cooldown), skillCD = seconds }; }

        static Sequence Swing() {
            return Guard(AbortType.LowerPriority, Is("currentAttackCD", Op.EqualTo, 0f), Anim(AnimationType.Attack, 0), Call("Behavior", "SetVariableValue", "currentAttackCD", 1.5f));
        }

        /// <summary>The spearman's fan of three stabs with the spear in the punching hand, turned to the target first (Seek).</summary>
        static BTask SpearSweep() {
            return Guard(AbortType.LowerPriority, Near(1.5f), Is("currentFanBrustCD", Op.EqualTo, 0f),
                Chase(3, 1.5f),
                Call("Behavior", "SetVariableValue", "isFanBrust", true),
                new FanBrust { rangeAngle = 60, brustDistance = 0.6f, stabNumber = 3, singleStabTime = 0.1f, angleSnap = 30, fanBrustCD = 5, currFanBrustCD = V<SharedFloat>("currentFanBrustCD") });
        }

        // ---------------- tasks ----------------
        /// <summary>A human's fight: its weapon within reach, else closing in.</summary>
        static BTask Brawl() { return Engage(1f, Swing(), Chase(3, 0.8f)); }

        static BTask Chase(float speed, float arrive) {
            return new Seek { target = Target(), speedCoefficient = Coefficient(), speed = speed, arriveDistance = arrive };
        }

        /// <summary>Walking to the point that a tree variable holds.</summary>
        static BTask To(string point, float speed, float arrive) {
            return new Seek { targetPosition = V<SharedVector3>(point), speedCoefficient = Coefficient(), speed = speed, arriveDistance = arrive };
        }

        static BTask Near(float distance) {
            return new DistanceCompare { operation = DistanceCompare.Operation.LessThan, m_sharedDistance = distance, m_sharedTarget = Target() };
        }

        static BTask Face() { return new Idle { target = Target(), isFaceToPlayer = true }; }

        static BTask Say(TalkType type) { return new Talk { talkType = type, eventName = "default", talkName = "default" }; }

        static BTask Anim(AnimationType type, int status) { return Call("AnimationController", "SetAnimation", (int)type, status); }

        /// <summary>The tree variable compared with a value of its type.</summary>
        static BTask Is(string variable, Op operation, object value) {
            SharedVariable named = Value(value);
            named.Name = variable;
            return new CompareSharedVariable { variable = named, operation = operation, compareTo = Value(value) };
        }

        static BTask Call(string component, string method, params object[] args) {
            SharedVariable[] p = args.Select(Value).ToArray();
            return new InvokeMethod { componentName = component, methodName = method, parameter1 = p.ElementAtOrDefault(0), parameter2 = p.ElementAtOrDefault(1) };
        }

        /// <summary>A value as a task's inspector field holds it.</summary>
        static SharedVariable Value(object value) {
            SharedVariable v = value is string ? new SharedString() : value is int ? new SharedInt() : value is float ? new SharedFloat() : (SharedVariable)new SharedBool();
            v.SetValue(value);
            return v;
        }

        static SharedGameObject Target() { return V<SharedGameObject>("targetObject"); }

        static SharedFloat Coefficient() { return V<SharedFloat>("SpeedCoefficient"); }

        /// <summary>A task's shared field as the tree asset names it: linked to the tree's variable of that name.</summary>
        static T V<T>(string name) where T : SharedVariable, new() { return new T { Name = name }; }

        static Sequence Seq(params BTask[] children) { return new Sequence { children = children.ToList() }; }

        static Sequence Guard(AbortType abort, params BTask[] children) { return new Sequence { abortType = abort, children = children.ToList() }; }

        static Selector Sel(params BTask[] children) { return new Selector { children = children.ToList() }; }
    }
}
