/*
 * Checks the rules under the inventory, weapon and map-object jobs, each test starting with the
 * player set in a level by PlayerStage.Start and driving the game through Run.Type scripts of
 * taps, drags and frame waits. The ItemStage and PlayerStage helpers put objects in reach (Pick,
 * Place, Npc, Beside) and read slots and uses back (Ui, Held, Uses), while Hp reads an enemy's
 * health from its behaviour tree. Waits are counted in frames, so each asserted number depends on
 * how many frames the step before it ran.
 */
using System.Linq;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using UnityEngine;
using Xunit;
using static LORLEDOR.Tests.Items.ItemStage;
using static LORLEDOR.Tests.Player.PlayerStage;

namespace LORLEDOR.Tests.Items {
    /// <summary>The rules the inventory, weapon and map-object jobs rest on, from the player in a level.</summary>
    public class ItemRuleTests : World {
        /// <summary>
        /// Slots are emptied by hand and the Arrange methods called directly, so closing up is
        /// checked apart from using or dropping an item.
        /// </summary>
        [Fact]
        public void ItemsStackUpToTheirMostAndSlotsCloseUp() {
            Start();
            Obj_AidKit kit = Pick<Obj_AidKit>("AidKit");
            Pick<Obj_AidKit>("AidKit");
            Pick<Obj_AidKit>("AidKit");
            Assert.Equal(5, Uses(kit));                  // 2 + 2 + 2, held to the stack's 5
            // With the kit in hand, each later AidKit merges into it, so no bag slot is taken.
            Assert.All(Ui.m_itemButtons, b => Assert.Null(b.m_object));
            Obj_Hide hide = Pick<Obj_Hide>("Hide");
            Pick<Obj_Hide>("Hide");
            Assert.Equal(2, Uses(hide));                 // stacked in its slot
            Pick<Obj_Hook>("Hook");
            Assert.Equal(new[] { "Hide", "Hook", null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));
            // UpdateButton(null) only empties the hand; ArrangeItem is the call that moves slot 0
            // into it.
            Ui.m_itemInventory.UpdateButton(null);       // the hand emptied (used up): the first slot moves in
            Ui.ArrangeItem();
            Assert.Same(hide, Ui.m_itemInventory.m_object);
            Assert.Equal(new[] { "Hook", null, null }, Ui.m_itemButtons.Select(b => Held(b.m_object)));

            Pick<Obj_Tachi>("Tachi");
            Pick<Obj_IceSword>("IceSword");
            Pick<Obj_BeerBottle>("BeerBottle");
            // Tachi was picked first and so went to the hand, as in J31, leaving Punch, IceSword
            // and BeerBottle for the three slots.
            Assert.Equal(new[] { "Punch", "IceSword", "BeerBottle" }, Ui.m_weaponButtons.Select(b => Held(b.m_object)));
            Obj_RocketSpear spear = Pick<Obj_RocketSpear>("RocketSpear");   // no room left
            // Every slot and the hand are full, so the pick is refused and hasPicked stays false.
            Assert.False(spear.hasPicked);
            Ui.m_weaponButtons[1].UpdateButton(null);    // a slot emptied: the later ones close up
            // ArrangeWeapon takes the emptied index; BeerBottle moves from slot 2 to slot 1 and
            // slot 2 is left null.
            Ui.ArrangeWeapon(1);
            Assert.Equal(new[] { "Punch", "BeerBottle", null }, Ui.m_weaponButtons.Select(b => Held(b.m_object)));
        }

        [Fact]
        public void AWeaponWearsOncePerSwingAndBreaksIntoTheNextSlot() {
            PlayerController pc = Start();
            Obj_BeerBottle bottle = Pick<Obj_BeerBottle>("BeerBottle");
            // Two points of durability make two swings wear it out, and the loop asserts 1 after
            // the first swing and 0 after the second.
            bottle.m_currDurability = 2;
            Npc(Beside(0, -0.8f));
            // Two enemies in reach show that one swing wears the weapon once, not once per target.
            Npc(Beside(0.8f, 0));
            for (int swing = 0; swing < 2; swing++) {
                Run.Type("tap NormalAttack", "frames 10");   // the clip's hit frames: both enemies in reach
                Assert.Equal(1 - swing, bottle.m_currDurability);
                Run.Type("frames 30");
            }
            // The == null check uses Unity's equality, true for a destroyed object; Assert.Null
            // would see a live reference and fail.
            Assert.True(bottle == null);                 // broken: gone once its last swing ended
            Assert.IsType<Obj_Punch>(pc.m_attackEvent.m_weapon);
            Assert.IsType<Obj_Punch>(Ui.m_weaponInventory.m_weapon);
            // Punch leaves slot 0 for the hand, so all three slots end up empty.
            Assert.All(Ui.m_weaponButtons, b => Assert.Null(b.m_object));
        }

        [Fact]
        public void ABlastHurtsLessFurtherAway() {
            PlayerController pc = Start();
            Pick<Obj_Grenade>("Grenade");
            Vector3 end = Beside(3, 0);
            // Near is 0.8 from the landing point, far 1.6, and edge 2.2, just beyond the blast
            // range of 2.
            Obj_Base_NPC near = Npc(end + new Vector3(0, 0, 0.8f)), far = Npc(end + new Vector3(0, 0, -1.6f)), edge = Npc(end + new Vector3(2.2f, 0, 0));
            Run.Type("drag ThrowTouchArea 135 0");
            Run.Type("frames 112");                      // thrown, then 1.5 s: it goes off, range 2
            // Every Npc starts at 50 HP, so 50 minus Hp is the damage it took.
            int nearLoss = 50 - Hp(near), farLoss = 50 - Hp(far);
            Assert.InRange(nearLoss, 12, 17);            // 20-29 × (1 - 0.8 / 2)
            Assert.InRange(farLoss, 4, 5);               // 20-29 × (1 - 1.6 / 2)
            Assert.Equal(50, Hp(edge));                  // its centre beyond the range: no heal

            // The bottle sits 1.5 to the left of far, which gives the 25-point loss checked below.
            var bottle = Place<Obj_OxygenBottle>("OxygenBottle_Decorator_OxygenBottle", far.transform.position + new Vector3(-1.5f, 0, 0));
            Run.Type("frames 1");
            // This hit starts the bottle's fuse; the next wait stays short of it, so far still
            // shows only the grenade's loss.
            bottle.DoDamageToSelf(30);
            Run.Type("frames 170");
            Assert.Equal(50 - farLoss, Hp(far));         // 3 s to go off
            Vector3 px = pc.transform.position;
            Run.Type("frames 15");
            Assert.True(bottle == null);
            Assert.InRange(pc.transform.position.z - px.z, 0.1f, 0.5f);   // and pushed away from it, in z as well
            Assert.Equal(50 - farLoss - 25, Hp(far));    // 50 × (1 - 1.5 / 3)
        }

        [Fact]
        public void ABoomerangHitsOnItsWayOutAndBackThenComesHome() {
            PlayerController pc = Start();
            Obj_Boomerang boomerang = Pick<Obj_Boomerang>("Boomerang");
            Obj_Base_NPC npc = Npc(Beside(2, 0));
            Run.Type("drag ThrowTouchArea 135 0", "frames 15");   // the throw clip's event
            Assert.False(boomerang.canSwitch);           // no swapping while it flies
            Assert.False(boomerang.sprite.enabled);
            Run.Type("frames 110");
            // FindObjectOfType finds nothing once the flying boomerang is gone, which marks the
            // catch.
            Assert.True(Object.FindObjectOfType<Boomerang_Fly>() == null);   // caught
            Assert.True(boomerang.canSwitch && boomerang.sprite.enabled);
            Assert.InRange(50 - Hp(npc), 12, 16);        // 6-8, twice
            Assert.Equal(9, boomerang.m_currDurability);
        }

        [Fact]
        public void HeatIgnitesAt100BurnsAwayAndCoolsBackWhenNotBurning() {
            PlayerController pc = Start();
            Obj_Flamer flamer = Pick<Obj_Flamer>("Flamer");
            var wall = Place<Obj_WoodenWall>("WoodenWallHalf_Wall_WoodenWall_Horizontal", Beside(1.5f, -0.5f));
            var next = Place<Obj_WoodenWall>("WoodenWallHalf_Wall_WoodenWall_Horizontal", Beside(2.5f, -0.5f));
            Run.Type("drag MoveTouchArea 400 0", "frames 1");   // facing the wall
            Run.Type("tap AutoFire", "frames 7");        // the firing clip's flame: +40
            // A flame of +40 then 10 back gives 30.
            Assert.Equal(30f, wall.temperature);         // and at once 10 back toward 0
            Run.Type("frames 240");
            // It cools to 0 and stops there, not below.
            Assert.Equal(0f, wall.temperature);
            Assert.Equal(59, flamer.m_currDurability);

            wall.ChangeTemperature(30);                  // warming: it starts to cool back
            // 30 plus 100 is 130, over the 100 that ignites it.
            wall.ChangeTemperature(100);                 // as fire does
            Assert.True(wall.isBurning);
            Run.Type("frames 125");                      // a tick a second: 5 off itself, +30 to its neighbour
            Assert.Equal(85, wall.m_currDurability);
            Assert.Equal(130f, wall.temperature);        // no cooling while it burns
            Assert.True(next.temperature > 0 && !next.isBurning);
            // 130 minus 60 leaves 70, below 100, so the next frame puts the fire out and removes
            // its Fire child.
            wall.ChangeTemperature(-60);                 // cooled below 100: the fire goes out
            Run.Type("frames 1");
            Assert.False(wall.isBurning);
            Assert.True(wall.transform.Find("Fire(Clone)") == null);
        }

        [Fact]
        public void ABrokenWallGivesItsNeighboursBrokenEdgesAndTheHookRetractsAStepATick() {
            PlayerController pc = Start();
            // The cell is rounded to whole numbers, so the four walls sit on the grid and are
            // found as each other's neighbours.
            Vector3 at = new Vector3(Mathf.Round(pc.transform.position.x) + 2, 0, Mathf.Round(pc.transform.position.z) - 2);
            const string half = "StoneWallHalf_Wall_StoneWall_Horizontal";
            var left = Place<Obj_StoneWall>(half, at);
            var middle = Place<Obj_StoneWall>(half, at + Vector3.right);
            var right = Place<Obj_StoneWall>(half, at + 2 * Vector3.right);
            // Above sits one cell forward of middle, so it is middle's only neighbour in z.
            var above = Place<Obj_StoneWall>(half, at + Vector3.right + Vector3.forward);
            Run.Type("frames 1");
            middle.DoDamageToSelf(30);
            Run.Type("frames 5");
            Assert.True(middle == null);
            Assert.Equal("wall_broken_right(Clone)", left.m_right.sprite.name);
            Assert.Equal("wall_broken_left(Clone)", right.m_left.sprite.name);
            Assert.Equal("wall_broken_bottom(Clone)", above.m_bottom.sprite.name);
            // Left has no neighbour on its left, so that edge keeps no sprite.
            Assert.Null(left.m_left.sprite);

            Obj_Hook hook = Pick<Obj_Hook>("Hook");
            // The player stands 3.5 to the left of above and half a cell forward, in line with it,
            // so the hook thrown right meets that wall.
            pc.transform.position = above.transform.position + new Vector3(-3.5f, 0, 0.5f);
            Run.Type("drag MoveTouchArea 400 0", "tap Bag");   // thrown right, at the wall
            SpriteRenderer rope = hook.hookRope.GetComponent<SpriteRenderer>();
            float longest = 0;
            // Waits until the rope stops growing, at most 30 frames, so the reading after it is
            // taken once retracting has begun.
            for (int i = 0; i < 30 && rope.size.y >= longest; i++) { longest = rope.size.y; Run.Type("frames 1"); }
            float shorter = rope.size.y;
            Run.Type("frames 6");                        // 0.1 s: 5 ticks of 0.02 s (at most one a frame), 0.1 shorter each
            // Five ticks of 0.1 make 0.5; the range allows for how the ticks fall across frames.
            Assert.InRange(shorter - rope.size.y, 0.45f, 0.65f);
        }

        /// <summary>
        /// GetValue returns an object, and the (int) cast unboxes it, so this throws unless
        /// currentHP holds an int.
        /// </summary>
        static int Hp(Obj_Base_NPC npc) { return (int)npc.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("currentHP").GetValue(); }
    }
}
