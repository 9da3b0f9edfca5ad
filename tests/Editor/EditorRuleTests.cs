using Multiverse.LORLEDOR;
using UnityEngine;
using Xunit;
using static LORLEDOR.Tests.Editor.EditorStage;

namespace LORLEDOR.Tests.Editor {
    /// <summary>The rules the editor's jobs rest on: wall autotiling (DrawFunctionality.TileCorrection) and
    /// undo/redo (CacheManager with the Operation_* records).</summary>
    public class EditorRuleTests : World {
        /// <summary>A wall takes the piece its four neighbours call for, and so do the neighbours, when one is
        /// drawn or erased.</summary>
        [Fact]
        public void WallsTakeThePieceTheirNeighboursCallFor() {
            Open();
            Pick("Wall", Wall);
            Click(5, 5);
            Assert.Equal(Cells((5, 5, "Single")), Walls());
            Drag(4, 5, 6, 5);                                  // across the lone wall: it is left as it was
            Drag(5, 4, 5, 6);
            Assert.Equal(Cells((5, 5, "X"), (4, 5, "Horizontal_Left"), (6, 5, "Horizontal_Right"),
                               (5, 4, "Vertical_Bottom"), (5, 6, "Vertical_Top")), Walls());
            Click(5, 6, "LeftShift");
            Assert.Equal("T_N", Walls()[new Vector2(5, 5)]);
            Click(4, 5, "LeftShift");
            Click(7, 4);
            Click(6, 4);
            Assert.Equal(Cells((5, 5, "Corner_NW"), (6, 5, "Corner_NE"), (5, 4, "Corner_SW"), (6, 4, "T_S"), (7, 4, "Horizontal_Right")), Walls());
            Click(5, 5, "LeftShift");
            Assert.Equal(Cells((6, 5, "Vertical_Top"), (5, 4, "Horizontal_Left"), (6, 4, "T_S"), (7, 4, "Horizontal_Right")), Walls());
            Assert.Empty(Run.Exceptions());
        }

        /// <summary>An erased lone wall (no neighbour to correct) comes back on undo and goes again on redo; a new
        /// action drops the redo steps and destroys the pieces only they held; the undo stack keeps ten steps.</summary>
        [Fact]
        public void UndoBringsBackAnErasedLoneWall_ANewActionDropsRedo_TheStackKeepsTen() {
            Open();
            Pick("Wall", Wall);
            Click(8, 8);
            LORLEDOR_Object lone = WallAt(8, 8);
            Click(8, 8, "LeftShift");
            Run.Type("key Z");
            Assert.Equal("Single", Walls()[new Vector2(8, 8)]);
            Run.Type("key Y");
            Assert.False(Walls().ContainsKey(new Vector2(8, 8)));

            Run.Type("key Z", "key Z");                         // the erase and the draw
            Assert.False(lone.gameObject.activeSelf);
            Click(5, 5);
            Assert.Equal(0, Redos);
            Run.Type("frames 1");
            Assert.True(lone == null);                          // held only by the dropped redo step
            for (int i = 0; i < 10; i++) Click(i, 7);
            Assert.Equal(10, Undos);
            Assert.Empty(Run.Exceptions());
        }
    }
}
