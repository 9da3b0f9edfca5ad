// The player prefab (CharacterManager.Character["Vampire"]): CharacterManager.GeneratePlayer
// instantiates it, UIManager.SetPlayer wires its AttackEvent and the bare-hand weapon into the HUD,
// PlayerController.Start builds its state machine.
//
// "Player" (tag Player, layer Player): Rigidbody (drag), CapsuleCollider, PlayerController,
//   AttackEvent, AnimationController + Animator, AnimationEvent, HpControl, BuffContainer.
//   Body          the body sprite (AnimationController.m_body)
//   Shadow        the shadow under the feet
//   Arm           AnimationEvent.m_arm, PlayerController.m_weaponTr (the arm turns toward the aim):
//     Hand          AttackEvent.m_hand (the attack hand; AttackEvent.m_parentOfHand is its parent)
//     LeftHand, RightHand   AttackEvent.m_leftHand / m_rightHand
//       Punch       Obj_Punch, the starting weapon (AttackEvent.Weapon / m_weapon), trigger box, Animator,
//                   WeaponSpriteSetting
//   ChargeEffect  PlayerController.m_chargeAnimator, shown while charging
//   HUD           PlayerController.m_HUDTransform (where floating texts and dialogs appear)
//   HP            HpControl's bar (Fade, Current under the background)
//   ThrowPoint    PlayerController.m_throwPointSprite
//   Interactive   PlayerInteractive with a trigger sphere (PlayerController.m_playerInteract)
//
// Its animator plays Controllers.Player (the states, the attack states' behaviours and the clips'
// events); the Punch's plays Controllers.Punch.
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class PlayerPrefab {
        /// <summary>The player's walking speed (units per second).</summary>
        public const float MoveSpeed = 5f;
        static GameObject s_prefab;

        /// <summary>The prefab asset, built once per world (Scenes.ResetStatics forgets it).</summary>
        public static GameObject Prefab() {
            if (s_prefab == null) s_prefab = Build.Prefab("Player", Fill);
            return s_prefab;
        }

        internal static void Forget() { s_prefab = null; }

        static void Fill(GameObject go) {
            Transform t = go.transform;
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.drag = 10;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.radius = 0.3f;
            capsule.height = 1f;
            go.AddComponent<BuffContainer>();         // the acid puddle's poison (AcidPoor) goes on the player's own object

            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controllers.Player();
            PlayerController pc = go.AddComponent<PlayerController>();
            go.GetComponent<SpriteRenderer>().sprite = new Sprite("Vampire");
            AttackEvent attack = go.AddComponent<AttackEvent>();
            AnimationController ac = go.AddComponent<AnimationController>();
            AnimationEvent animationEvent = go.AddComponent<AnimationEvent>();
            HpControl hp = go.AddComponent<HpControl>();

            GameObject bodySprite = Build.Object("Body", t);
            bodySprite.AddComponent<SpriteRenderer>().sprite = new Sprite("Vampire_Body");
            Build.Set(ac, "m_animator", animator);
            Build.Set(ac, "m_body", bodySprite);
            Build.Set(ac, "colorFlicherShader", Shader.Find("ColorFlicher"));
            Build.Set(ac, "flicherMaterial", new Material(Shader.Find("ColorFlicher")));
            Build.Set(ac, "superArmorMaterial", new Material(Shader.Find("SuperArmor")));
            Build.Object("Shadow", t).AddComponent<SpriteRenderer>().sprite = new Sprite("Shadow");

            GameObject arm = Build.Object("Arm", t);
            arm.AddComponent<SpriteRenderer>().sprite = new Sprite("Vampire_Arm");
            Build.Set(animationEvent, "m_arm", arm);
            GameObject hand = Hand("Hand", arm.transform);
            GameObject left = Hand("LeftHand", arm.transform);
            GameObject right = Hand("RightHand", arm.transform);
            attack.m_hand = hand;
            attack.m_leftHand = left;
            attack.m_rightHand = right;
            Obj_Punch punch = Punch(right.transform);
            attack.Weapon = punch.gameObject;
            attack.m_weapon = punch;

            GameObject charge = Build.Object("ChargeEffect", t);
            charge.AddComponent<SpriteRenderer>().sprite = new Sprite("ChargeEffect");
            pc.m_chargeAnimator = charge.AddComponent<Animator>();
            charge.SetActive(false);

            GameObject hud = Build.Object("HUD", t);
            hud.transform.localPosition = new Vector3(0, 0, 1);
            Build.Set(pc, "m_HUDTransform", hud.transform);

            GameObject bar = Build.Object("HP", t);
            bar.AddComponent<SpriteRenderer>().sprite = new Sprite("HpBackground");
            GameObject fade = Build.Object("Fade", bar.transform);
            fade.AddComponent<SpriteRenderer>().sprite = new Sprite("HpFade");
            GameObject current = Build.Object("Current", bar.transform);
            current.AddComponent<SpriteRenderer>().sprite = new Sprite("HpCurrent");
            Build.Set(hp, "m_HPBackGround", bar.transform);
            Build.Set(hp, "m_HPFade", fade.transform);
            Build.Set(hp, "m_currentHP", current.transform);

            GameObject throwPoint = Build.Object("ThrowPoint", t);
            throwPoint.transform.rotation = Quaternion.Euler(90, 0, 0);
            SpriteRenderer throwSprite = throwPoint.AddComponent<SpriteRenderer>();
            throwSprite.sprite = new Sprite("ThrowPoint");
            Build.Set(pc, "m_throwPointSprite", throwSprite);
            Build.Set(pc, "m_defaultThrowSprite", throwSprite.sprite);
            Build.Set(pc, "m_boomerangThrowSprite", new Sprite("BoomerangThrowPoint"));

            GameObject interactive = Build.Object("Interactive", t);
            SphereCollider reach = interactive.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 1f;
            pc.m_playerInteract = interactive.AddComponent<PlayerInteractive>();

            pc.AnimationController = ac;
            pc.m_weaponTr = arm.transform;
            pc.m_moveSpeed = MoveSpeed;
            pc.m_bloodEffect = Build.Prefab("BloodEffect", blood => blood.AddComponent<SpriteRenderer>().sprite = new Sprite("Blood"));
            Build.Set(pc, "m_totalHp", 100);
        }

        static GameObject Hand(string name, Transform arm) {
            GameObject hand = Build.Object(name, arm);
            hand.AddComponent<SpriteRenderer>().sprite = new Sprite("Vampire_" + name);
            return hand;
        }

        static Obj_Punch Punch(Transform rightHand) {
            GameObject go = Build.Object("Punch", rightHand);
            go.transform.localPosition = new Vector3(0, 0, 0.1f);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            go.AddComponent<Animator>().runtimeAnimatorController = Controllers.Punch();
            Obj_Punch punch = go.AddComponent<Obj_Punch>();
            SpriteRenderer fist = go.GetComponent<SpriteRenderer>();
            fist.sprite = new Sprite("Punch");
            fist.enabled = false;
            // Swapping back to the bare hand (AttackEvent.EquipWeapon) turns its sorting on as for any weapon.
            go.AddComponent<WeaponSpriteSetting>().m_spriteRendererInChildSprite = fist;
            Build.Set(punch, "m_handSpriteRenderer", fist);
            punch.SpriteForUI = new Sprite("Punch");
            punch.m_minDamage = 3;
            punch.m_maxDamage = 6;
            punch.m_knockBackDistance = 0.2f;
            punch.m_toughnessReduction = 5;
            punch.m_stiffness = 30;
            punch.m_hitEffect = Build.Prefab("PunchHit", hit => hit.AddComponent<ParticleSystem>());
            return punch;
        }
    }
}
