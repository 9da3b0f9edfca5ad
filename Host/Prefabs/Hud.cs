// The play HUD of the canvas prefab, under its "Controller" (UIController.m_controller, shown in the
// levels and once the player stands in the lobby), with UIManager's fields set. Positions are in
// canvas units (the 960 x 640 reference, matched to the screen's height), from the named corner.
//
//   PlayerAndBossInfo  PlayerAndBossInfoUI: the player's HP bar, money, skill icon and time; the
//                      boss's bar, name and icon (top left)
//   MoveTouchArea      the joystick (lower left): TouchArea "In" mode, the base MoveJoystick jumps to
//                      the finger, MoveJoystickKnob follows it; a drag sends UIEvent.Move
//   NormalAttack, StrongAttack, AutoFire, Throw   the four AttackButtons, one place (lower right);
//                      UIManager.SelectAttackButton shows the one for the weapon in hand. Each but
//                      Throw has a TouchButton wired as the inspector wires it:
//                        NormalAttack  tap down → DoAttack, holding → DoHoldAttack
//                        StrongAttack  tap down → DoCharge, tap up → DoAttack (hold to charge,
//                                      release to strike: a strong attack once the charge is full)
//                        AutoFire      tap down → DoAttack, holding → DoHoldAttack, tap up → EndHold
//     ThrowTouchArea   over the Throw button: a drag aims (the player's throw point follows), the
//                      release throws (ThrowTouchArea.m_throwButton.DoAttack)
//   Dodge, Skill       DodgeButton and SkillButton (tap down), each with its cooldown fill image
//   PickButton         the one button for pick, buy and interact
//   ScreenEffect       the hurt flash (HurtFlash, a full-screen red image)
//   DragViewButton     opens DragViewArea (UIManager.OpenDragViewArea): dragging it pans the camera;
//                      its CloseDragView closes it
//   OpenMinimap        opens Minimap (UIManager.OpenMinimap): MinimapController with its camera, the
//                      view MinimapView (MinimapButton: a tap opens the big map, a drag pans the
//                      camera) and CloseMinimap
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
    public static class Hud {
        static readonly Vector2 BottomLeft = new Vector2(0, 0), BottomRight = new Vector2(1, 0);
        static readonly Vector2 TopLeft = new Vector2(0, 1), TopRight = new Vector2(1, 1);

        public static void Create(Transform controller, UIManager uim) {
            uim.m_playerAndBossInfoUI = PlayerInfo(controller);
            Joystick<MoveTouchArea>(Place(Build.Image("MoveTouchArea", controller, null, 400, 300), BottomLeft, new Vector2(220, 170)), "MoveJoystick");

            Vector2 attackPlace = new Vector2(-120, 120);
            AttackButton normal = Attack("NormalAttack", controller, attackPlace);
            uim.m_normalAttackButton = normal;
            Wire(normal, normal.DoAttack, null, normal.DoHoldAttack);
            AttackButton strong = Attack("StrongAttack", controller, attackPlace);
            uim.m_strongAttackButton = strong;
            Wire(strong, strong.DoCharge, strong.DoAttack, null);
            AttackButton autoFire = Attack("AutoFire", controller, attackPlace);
            uim.m_autoFireButton = autoFire;
            Wire(autoFire, autoFire.DoAttack, autoFire.EndHold, autoFire.DoHoldAttack);
            AttackButton throwButton = Attack("Throw", controller, attackPlace);
            uim.m_throwButton = throwButton;
            Image throwArea = Build.Image("ThrowTouchArea", throwButton.transform, null, 160, 160);
            ThrowTouchArea aim = Joystick<ThrowTouchArea>(throwArea, "ThrowJoystick");
            Build.Set(aim, "m_throwButton", throwButton);
            Build.Set(aim, "m_image", throwArea);

            DodgeButton dodge = Place(Build.Image("Dodge", controller, "Dodge", 90, 90), BottomRight, new Vector2(-260, 70)).gameObject.AddComponent<DodgeButton>();
            dodge.m_coolDownImage = CoolDown("DodgeCoolDown", dodge.transform);
            Wire(dodge, dodge.DoDodge, null, null);
            Build.Set(uim, "m_dodgeButton", dodge);
            SkillButton skill = Place(Build.Image("Skill", controller, "SuckingBlood", 90, 90), BottomRight, new Vector2(-110, 250)).gameObject.AddComponent<SkillButton>();
            skill.m_coolDownImage = CoolDown("SkillCoolDown", skill.transform);
            Wire(skill, skill.DoSkill, null, null);
            Build.Set(uim, "m_skillButton", skill);

            // The one button for pick, buy and interact (PlayerInteractive → UIManager.Show*Button).
            Image pick = Place(Build.Image("PickButton", controller, "Pick", 90, 90), BottomRight, new Vector2(-260, 200));
            PickButton pickButton = pick.gameObject.AddComponent<PickButton>();
            Build.Set(pickButton, "m_buttonImage", pick);
            Button pickTap = pick.gameObject.AddComponent<Button>();
            pickTap.targetGraphic = pick;
            pickTap.onClick.AddPersistentListener(pickButton.DoFunction);
            uim.m_pickButton = pickButton;

            ScreenEffect screen = Stretch(Build.Rect("ScreenEffect", controller)).gameObject.AddComponent<ScreenEffect>();
            Image flash = Build.Image("HurtFlash", screen.transform, "HurtFlash");
            Stretch(flash.rectTransform);
            flash.color = new Color(1, 0, 0, 0.3f);
            flash.raycastTarget = false;
            flash.gameObject.SetActive(false);
            Build.Set(screen, "m_hurtImage", flash);

            Place(Build.Button("DragViewButton", controller, uim.OpenDragViewArea, 90, 50), TopRight, new Vector2(-300, -40));
            Image dragArea = Build.Image("DragViewArea", controller, null, 0, 0);
            Stretch(dragArea.rectTransform);
            dragArea.color = new Color(1, 1, 1, 0);
            uim.m_dragViewArea = dragArea.gameObject.AddComponent<DragViewAreaControllor>();
            Place(Build.Button("CloseDragView", dragArea.transform, uim.CloseDragViewArea, 90, 50), TopRight, new Vector2(-300, -40));
            dragArea.gameObject.SetActive(false);

            Place(Build.Button("OpenMinimap", controller, uim.OpenMinimap, 90, 50), TopRight, new Vector2(-60, -40));
            RectTransform minimap = Stretch(Build.Rect("Minimap", controller));
            Camera minimapCamera = minimap.gameObject.AddComponent<Camera>();
            minimapCamera.orthographic = true;
            minimapCamera.orthographicSize = 15;
            MinimapController minimapController = minimap.gameObject.AddComponent<MinimapController>();
            Image view = Build.Image("MinimapView", minimap, "Minimap", 200, 200);
            view.rectTransform.pivot = TopRight;
            Place(view, TopRight, new Vector2(-20, -20));
            view.gameObject.AddComponent<MinimapButton>();
            minimapController.m_minimap = view.gameObject;
            Place(Build.Button("CloseMinimap", minimap, uim.CloseMinimap, 90, 50), TopRight, new Vector2(-60, -250));
            minimap.gameObject.SetActive(false);
            uim.m_minimap = minimapController;
        }

        static PlayerAndBossInfoUI PlayerInfo(Transform controller) {
            RectTransform rt = Build.Rect("PlayerAndBossInfo", controller, 400, 100);
            Place(rt, TopLeft, new Vector2(220, -70));
            PlayerAndBossInfoUI info = rt.gameObject.AddComponent<PlayerAndBossInfoUI>();
            Transform t = info.transform;
            Build.Set(info, "m_currentPlayerHpUI", Build.Image("PlayerHp", t, "Hp", 300, 20).transform);
            Transform bossHp = Build.Image("BossHp", t, "BossHpBack").transform;
            Build.Set(info, "m_totalBossHpUI", bossHp);
            Build.Set(info, "m_currentBossHpUI", Build.Image("BossHpCurrent", bossHp, "BossHp").transform);
            Build.Set(info, "m_bossName", Build.Text("BossName", t));
            Build.Set(info, "m_bossIconImage", Build.Image("BossIcon", t));
            Build.Set(info, "m_moneyAmount", Build.Text("Money", t, "0"));
            Build.Set(info, "m_playerSkillIcon", Build.Image("SkillIcon", t));
            Build.Set(info, "m_skillTime", Build.Text("SkillTime", t));
            return info;
        }

        /// <summary>A touch area in "In" mode on the image, with its joystick base and knob (which follow
        /// the finger and take no touches).</summary>
        static T Joystick<T>(Image area, string name) where T : TouchArea {
            Image stick = Build.Image(name, area.transform, name, 160, 160);
            stick.raycastTarget = false;
            Image knob = Build.Image(name + "Knob", stick.transform, name + "Knob", 60, 60);
            knob.raycastTarget = false;
            T touch = area.gameObject.AddComponent<T>();
            Build.Set(touch, "m_inOrOut", JoystickArea_Enum.In);
            Build.Set(touch, "m_joystickTransform", stick.rectTransform);
            Build.Set(touch, "m_joystickGraphic", knob.rectTransform);
            return touch;
        }

        static AttackButton Attack(string name, Transform controller, Vector2 place) {
            return Place(Build.Image(name, controller, name, 140, 140), BottomRight, place).gameObject.AddComponent<AttackButton>();
        }

        /// <summary>The button's TouchButton, its tap down, tap up and holding events calling the given methods.</summary>
        static void Wire(Component button, UnityAction down, UnityAction up, UnityAction holding) {
            TouchButton touch = button.gameObject.AddComponent<TouchButton>();
            if (down != null) touch.OnTapDown.AddPersistentListener(down);
            if (up != null) touch.OnTapUp.AddPersistentListener(up);
            if (holding != null) touch.Holding.AddPersistentListener(holding);
        }

        static Image CoolDown(string name, Transform button) {
            Image fill = Build.Image(name, button, name, 90, 90);
            fill.raycastTarget = false;
            return fill;
        }

        static T Place<T>(T c, Vector2 corner, Vector2 position) where T : Component {
            var rt = (RectTransform)c.transform;
            rt.anchorMin = corner;
            rt.anchorMax = corner;
            rt.anchoredPosition = position;
            return c;
        }

        static RectTransform Stretch(RectTransform rt) {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
            return rt;
        }
    }
}
