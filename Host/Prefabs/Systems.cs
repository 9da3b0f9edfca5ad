// The least of a running game that the systems' jobs (J45-J50) need, until the builders of the other
// issues land: the persistent canvas with UIManager, HUDManager, the HUD pieces these jobs touch
// (message text, money, HP bar, item slot and hand, the task list) and the "Managers" child; the
// camera; a player (PlayerController with its HP bar and animator); and the two level managers that
// loot lands in (ObjectManager with its layers and loot prefabs, MapManagement). The tests of
// tests/Systems start from Stage(); once Start_Scene, the player prefab and Main_Scene exist, start
// them from those and drop this file (keeping TaskList.Create and the loot fields of ObjectManager).
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.Map;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host {
    public static class Systems {
        public static void Stage() {
            Camera camera = Build.Object<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.transform.position = new Vector3(0, 10, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Build.Object<EventSystem>("EventSystem");

            GameObject canvas = Build.Object("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            Transform c = canvas.transform;
            UIManager uim = canvas.AddComponent<UIManager>();
            Build.Set(canvas.AddComponent<HUDManager>(), "m_canvasTransform", c);
            uim.m_text = Build.Text("Text", c);
            uim.m_normalAttackButton = Build.Object<AttackButton>("NormalAttack", c);
            uim.m_strongAttackButton = Build.Object<AttackButton>("StrongAttack", c);
            uim.m_autoFireButton = Build.Object<AttackButton>("AutoFire", c);
            uim.m_throwButton = Build.Object<AttackButton>("Throw", c);
            uim.m_pickButton = Build.Object<PickButton>("PickButton", c);
            uim.m_restartUI = Build.Rect("RestartUI", c);
            uim.m_weaponButtons = new WeaponButton[0];
            uim.m_itemButtons = new[] { ItemSlot(c) };
            uim.m_itemInventory = ItemHand(c);
            uim.m_playerAndBossInfoUI = Info(c);
            TaskList.Create(c, uim);
            Managers.Create(c);

            Level();
            Player(uim);
        }

        static ItemButton ItemSlot(Transform c) {
            Image slot = Build.Image("Item0", c, "Null", 80, 80);
            Build.Text("Durability", slot.transform, "", 80, 30);
            ItemButton button = slot.gameObject.AddComponent<ItemButton>();
            Build.Set(button, "m_draggingImage", Build.Image("ItemDragging", c, null, 80, 80));
            return button;
        }

        static ItemInventory ItemHand(Transform c) {
            Image hand = Build.Image("ItemInventory", c, "Item", 100, 100);
            Build.Image("Icon", hand.transform, "Item", 80, 80);
            Build.Text("Durability", hand.transform, "", 80, 30);
            ItemInventory inventory = hand.gameObject.AddComponent<ItemInventory>();
            inventory.m_UIWedigetImage = Build.Image("ItemWidget", c, null, 100, 300);
            inventory.m_itemIntroduction = Build.Text("ItemIntroduction", c).gameObject;
            Build.Set(inventory, "m_draggingImage", Build.Image("ItemInventoryDragging", c, null, 80, 80));
            return inventory;
        }

        static PlayerAndBossInfoUI Info(Transform c) {
            PlayerAndBossInfoUI info = Build.Object<PlayerAndBossInfoUI>("PlayerAndBossInfo", c);
            Transform t = info.transform;
            Build.Set(info, "m_currentPlayerHpUI", Build.Image("PlayerHp", t, "Hp", 200, 20).transform);
            Build.Set(info, "m_currentBossHpUI", Build.Image("BossHp", t, "BossHp", 400, 20).transform);
            Build.Set(info, "m_totalBossHpUI", Build.Image("BossHpBar", t, "BossHpBar", 400, 20).transform);
            Build.Set(info, "m_bossName", Build.Text("BossName", t));
            Build.Set(info, "m_bossIconImage", Build.Image("BossIcon", t, null, 60, 60));
            Build.Set(info, "m_moneyAmount", Build.Text("Money", t, "0"));
            Build.Set(info, "m_playerSkillIcon", Build.Image("SkillIcon", t, null, 60, 60));
            Build.Set(info, "m_skillTime", Build.Text("SkillTime", t));
            return info;
        }

        /// <summary>Main_Scene's ObjectManager (layers, loot prefabs, drop trigger) and MapManagement.</summary>
        static void Level() {
            ObjectManager om = Build.Object<ObjectManager>("ObjectManager");
            om.m_backGroundLayer = Build.Object("BackgroundLayer", om.transform).transform;
            om.m_staticLayer = Build.Object("StaticLayer", om.transform).transform;
            om.m_dynamicLayer = Build.Object("DynamicLayer", om.transform).transform;
            om.m_dropCollider = Pickups.DropCollider();
            Build.Dict(om.m_objectPrefabDictionary, Pickups.Objects());
            Build.Object<MapManagement>("MapManagement");
        }

        /// <summary>The player, handed to the UIManager as CharacterManager.GeneratePlayer does (UIManager.SetPlayer).</summary>
        static void Player(UIManager uim) {
            GameObject go = Build.Object("Player");
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            go.transform.position = new Vector3(5, 0, 5);
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.drag = 10;
            go.AddComponent<CapsuleCollider>();
            Animator animator = go.AddComponent<Animator>();
            GameObject bodySprite = Build.Object("Body", go.transform, typeof(SpriteRenderer));
            AnimationController ac = go.AddComponent<AnimationController>();
            Build.Set(ac, "m_animator", animator);
            Build.Set(ac, "m_body", bodySprite);
            HpControl hp = go.AddComponent<HpControl>();
            Transform bar = Build.Object("HpBar", go.transform).transform;
            Build.Set(hp, "m_HPBackGround", bar);
            Build.Set(hp, "m_HPFade", Build.Object("HpFade", bar, typeof(SpriteRenderer)).transform);
            Build.Set(hp, "m_currentHP", Build.Object("HpCurrent", bar, typeof(SpriteRenderer)).transform);
            PlayerController pc = go.AddComponent<PlayerController>();
            pc.AnimationController = ac;
            Build.Set(pc, "m_totalHp", 100);
            Build.Set(pc, "m_HUDTransform", Build.Object("HUD", go.transform).transform);
            Build.Set(pc, "m_throwPointSprite", Build.Object("ThrowPoint", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            uim.m_player = go.transform;
            uim.m_playerController = pc;
        }
    }
}
