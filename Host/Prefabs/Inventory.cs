// The inventories of the play HUD (under the canvas's "Controller"), with UIManager's fields set and
// their events wired as the inspector wires them. Positions are in canvas units from the bottom
// right (the weapons) and the bottom centre (the items). The slots are found by their names'
// prefixes ("Weapon" for WeaponButton, "Item" for ItemButton), so no other part that a finger can
// end on is named that way.
//   WeaponInventory   the weapon in hand (WeaponInventory, a TouchButton: tap down → OnClickWeaponButton
//                     opens or closes the picker in bullet time; a drag from it onto a slot swaps):
//     ArmsDurability, ArmsIcon      its durability and icon
//     ArmsCloseArea                 m_touchArea: the whole screen under the picker; a tap closes it
//     ArmsSlots                     the picker (m_UIWedigetImage): Weapon0..2, the WeaponButtons
//                                   (a tap swaps with the hand, a hold shows the introduction, a drag
//                                   onto a slot swaps, a drag over 50 sideways drops)
//     ArmsIntroduction              ShowIntroduction for the weapons
//   Bag               the item in hand (ItemInventory: a tap uses it, a hold opens the bag, a drag up or
//                     down over 250 drops it, onto a slot swaps):
//     BagDurability, Icon           its durability and icon
//     BagSlots                      the bag (m_UIWedigetImage): Item0..2, the ItemButtons (a tap uses,
//                                   a hold shows the introduction, a drag swaps or drops), BagClose
//     BagIntroduction               ShowIntroduction for the items
//     BagExpand                     opens the bag
//   ArmsDragging, BagDragging        the icon that follows a dragged finger (no raycasts)
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host {
    public static class Inventory {
        public const int Slots = 3;

        public static void Create(Transform controller, UIManager uim, Canvas canvas) {
            Image armsDragging = Dragging("ArmsDragging", controller);
            Image bagDragging = Dragging("BagDragging", controller);
            uim.m_weaponInventory = Weapons(controller, uim, canvas, armsDragging);
            uim.m_itemInventory = Items(controller, uim, canvas, bagDragging);
            armsDragging.transform.SetAsLastSibling();
            bagDragging.transform.SetAsLastSibling();
        }

        static WeaponInventory Weapons(Transform controller, UIManager uim, Canvas canvas, Image dragging) {
            Image hand = Place(Build.Image("WeaponInventory", controller, "WeaponInventory", 90, 90), new Vector2(1, 0), new Vector2(-420, 80));
            WeaponInventory inventory = hand.gameObject.AddComponent<WeaponInventory>();
            Transform t = inventory.transform;
            Build.Set(inventory, "m_durabilityText", NoRaycast(Build.Text("ArmsDurability", t, "", 80, 30)));
            inventory.m_weaponIcon = NoRaycast(Build.Image("ArmsIcon", t, "Punch", 70, 70));
            Image close = Build.Image("ArmsCloseArea", t, null, 2400, 1400);
            close.color = new Color(1, 1, 1, 0);
            Button closeTap = close.gameObject.AddComponent<Button>();
            closeTap.targetGraphic = close;
            closeTap.onClick.AddPersistentListener(inventory.CloseUI);
            Build.Set(inventory, "m_touchArea", close);
            inventory.m_UIWedigetImage = NoRaycast(Build.Image("ArmsSlots", t, "WeaponSlots", 320, 100));
            inventory.m_UIWedigetImage.rectTransform.anchoredPosition = new Vector2(0, 130);
            inventory.m_weaponIntroduction = Introduction("ArmsIntroduction", t, new Vector2(0, 260));
            Build.Set(inventory, "m_draggingImage", dragging);
            inventory.OnTapDown.AddPersistentListener(inventory.OnClickWeaponButton);

            uim.m_weaponButtons = new WeaponButton[Slots];
            for (int i = 0; i < Slots; i++) {
                WeaponButton slot = Slot<WeaponButton>("Weapon" + i, inventory.m_UIWedigetImage.transform, i, canvas, dragging);
                slot.m_weaponIntroduction = inventory.m_weaponIntroduction;
                slot.OnTapUp.AddPersistentListener(slot.ChangeWeaponWithAttackButton);
                slot.Holding.AddPersistentListener(slot.ShowWeaponIntroduction);
                uim.m_weaponButtons[i] = slot;
            }
            return inventory;
        }

        static ItemInventory Items(Transform controller, UIManager uim, Canvas canvas, Image dragging) {
            Image hand = Place(Build.Image("Bag", controller, "Bag", 80, 80), new Vector2(0.5f, 0), new Vector2(-60, 60));
            ItemInventory inventory = hand.gameObject.AddComponent<ItemInventory>();
            Transform t = inventory.transform;
            NoRaycast(Build.Text("BagDurability", t, "", 80, 30));
            NoRaycast(Build.Image("Icon", t, "Item", 60, 60));
            inventory.m_UIWedigetImage = NoRaycast(Build.Image("BagSlots", t, "ItemSlots", 380, 90));
            inventory.m_UIWedigetImage.rectTransform.anchoredPosition = new Vector2(240, 0);
            inventory.m_itemIntroduction = Introduction("BagIntroduction", t, new Vector2(0, 150));
            inventory.m_expandButton = Build.Button("BagExpand", t, inventory.OnClickExpandButton, 40, 40).gameObject;
            inventory.m_expandButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, 0);
            Build.Set(inventory, "canvas", canvas);
            Build.Set(inventory, "m_draggingImage", dragging);
            inventory.OnTapUp.AddPersistentListener(inventory.UseCurrentItem);
            inventory.Holding.AddPersistentListener(inventory.ExpandUI);

            uim.m_itemButtons = new ItemButton[Slots];
            for (int i = 0; i < Slots; i++) {
                ItemButton slot = Slot<ItemButton>("Item" + i, inventory.m_UIWedigetImage.transform, i, canvas, dragging);
                slot.m_itemIntroduction = inventory.m_itemIntroduction;
                slot.OnTapUp.AddPersistentListener(slot.ChangeItemWithInventory);
                slot.Holding.AddPersistentListener(slot.ShowItemIntroduction);
                uim.m_itemButtons[i] = slot;
            }
            Build.Button("BagClose", inventory.m_UIWedigetImage.transform, inventory.OnClickCloseButton, 40, 40)
                .GetComponent<RectTransform>().anchoredPosition = new Vector2(170, 0);
            return inventory;
        }

        /// <summary>A slot: its icon (the empty "Null" sprite), its durability text, 100 apart in its row.</summary>
        static T Slot<T>(string name, Transform row, int index, Canvas canvas, Image dragging) where T : Component {
            Image icon = Build.Image(name, row, "Null", 80, 80);
            icon.rectTransform.anchoredPosition = new Vector2(-100 + 100 * index, 0);
            NoRaycast(Build.Text("Durability", icon.transform, "", 80, 30));
            T slot = icon.gameObject.AddComponent<T>();
            Build.Set(slot, "canvas", canvas);
            Build.Set(slot, "m_draggingImage", dragging);
            return slot;
        }

        static GameObject Introduction(string name, Transform parent, Vector2 at) {
            RectTransform panel = Build.Rect(name, parent, 300, 120);
            panel.anchoredPosition = at;
            ShowIntroduction show = panel.gameObject.AddComponent<ShowIntroduction>();
            Build.Set(show, "m_text", NoRaycast(Build.Text("IntroductionText", panel, "", 220, 120)));
            Build.Set(show, "m_icon", NoRaycast(Build.Image("IntroductionIcon", panel, null, 60, 60)));
            return panel.gameObject;
        }

        static Image Dragging(string name, Transform controller) {
            Image image = NoRaycast(Build.Image(name, controller, null, 80, 80));
            image.color = new Color(1, 1, 1, 0);
            return image;
        }

        static T NoRaycast<T>(T graphic) where T : Graphic {
            graphic.raycastTarget = false;
            return graphic;
        }

        static Image Place(Image image, Vector2 corner, Vector2 position) {
            RectTransform rt = image.rectTransform;
            rt.anchorMin = corner;
            rt.anchorMax = corner;
            rt.anchoredPosition = position;
            return image;
        }
    }
}
