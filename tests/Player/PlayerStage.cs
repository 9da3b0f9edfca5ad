using BehaviorDesigner.Runtime;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.AI;

namespace LORLEDOR.Tests.Player {
    /// <summary>Where the player's jobs start, and what they need around the player.</summary>
    public static class PlayerStage {
        /// <summary>The player standing in a level (Main_Scene, the small custom PeacefulLand) with the play HUD
        /// and the camera following, reached from Start_Scene through the world map (Run.EnterLevel).</summary>
        public static PlayerController Start() { return Run.EnterLevel(Multiverse.LORLEDOR.Map.SceneType.PeacefulLand); }

        public static Animator Anim(this PlayerController pc) { return pc.AnimationController.GetAnimator(); }
        public static RoleState State(this PlayerController pc) { return pc.CurrRoleFSMMgr.CurrRoleStateEnum; }
        public static T Find<T>(string name) where T : Component { return Host.Show.Find(name).GetComponent<T>(); }
        public static bool Active(string name) { return Host.Show.Find(name).gameObject.activeInHierarchy; }

        /// <summary>A weapon of Host.Weapons taken in hand as a pickup takes it while the hand holds the
        /// Punch (Obj_Base_Weapon.DoPick, then UIManager.UpdateInventory's first slot: SelectAttackButton
        /// and UpdateWeapon).</summary>
        public static T Equip<T>(string name) where T : Obj_Base_Weapon {
            PlayerController pc = UIManager.Instance.m_playerController;
            T weapon = Object.Instantiate(Host.Weapons.Prefabs()[name]).GetComponent<T>();
            Run.Type("frames 1");
            weapon.transform.parent = pc.m_attackEvent.m_rightHand.transform;
            weapon.gameObject.SetActive(false);
            weapon.hasPicked = true;
            weapon.GetComponent<Animator>().enabled = true;
            UIManager.Instance.SelectAttackButton(weapon);
            UIManager.Instance.UpdateWeapon(weapon);
            Run.Type("frames 1");
            return weapon;
        }

        /// <summary>An enemy as an NPC prefab holds one for the player's aim: the root on layer NPC,
        /// tagged Enemy, with its Rigidbody and a box (what the aim's OverlapSphere finds), and its body
        /// box on layer NPCCollider (what the line-of-sight ray hits).</summary>
        public static GameObject Enemy(Vector3 at) {
            GameObject go = Body(at);
            go.SetActive(true);
            return go;
        }

        static GameObject Body(Vector3 at) {
            var go = new GameObject("Enemy");
            go.SetActive(false);
            go.layer = LayerMask.NameToLayer("NPC");
            go.tag = "Enemy";
            go.transform.position = at;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<BoxCollider>();
            GameObject body = Host.Build.Object("Body", go.transform, typeof(SpriteRenderer), typeof(BoxCollider));
            body.layer = LayerMask.NameToLayer("NPCCollider");
            return go;
        }

        /// <summary>An enemy that takes hits: an Obj_Base_NPC with what its Awake and DoDamage use (an
        /// animator, a behaviour tree holding its HP, a navmesh agent, a blood effect, an HP bar).</summary>
        public static Obj_Base_NPC Npc(Vector3 at) {
            GameObject go = Body(at);
            Animator animator = go.AddComponent<Animator>();
            AnimationController ac = go.AddComponent<AnimationController>();
            Host.Build.Set(ac, "m_animator", animator);
            Host.Build.Set(ac, "m_body", go.transform.Find("Body").gameObject);
            BehaviorTree tree = go.AddComponent<BehaviorTree>();
            tree.SetVariableValue("currentHP", 50);
            tree.SetVariableValue("currentAttackCD", 0f);
            tree.SetVariableValue("faceDirection", Vector3.back);   // what a stagger reads
            go.AddComponent<NavMeshAgent>();
            Obj_Base_NPC npc = go.AddComponent<Obj_Base_NPC>();
            Host.Build.Set(npc, "maxHP", 50);
            Host.Build.Set(npc, "m_body", go.transform.Find("Body").gameObject);   // what a knock swing shakes
            Host.Build.Set(npc, "m_bloodBar", new GameObject("BloodBar").transform);
            npc.m_HUDTransform = go.transform;
            npc.m_bloodPrefabs = new GameObject("Blood");
            npc.m_isRival = true;
            go.SetActive(true);
            return npc;
        }
    }
}
