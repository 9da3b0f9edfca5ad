/*
 * Checks the component registry behind GameEntry. After a Shutdown empties it, new components can
 * be found by generic type, by Type, by short name or by full name. A second component of the same
 * type does not replace the first.
 */
using Multiverse.Tools;
using UnityEngine;
using Xunit;

namespace LORLEDOR.Tests.Tools {
    public class GameEntryTests : World {
        class ToolA : TopestComponent { }
        class ToolB : TopestComponent { }

        [Fact]
        public void ComponentsRegisterInAwakeAndAreFoundByTypeAndName() {
            // Shutdown comes first so that components left by an earlier test cannot answer these
            // lookups.
            GameEntry.Shutdown(ShutdownType.None);
            var a = Create<ToolA>("A");
            var b = Create<ToolB>("B");
            var second = Create<ToolA>("A2");

            Assert.Same(a, GameEntry.GetComponent<ToolA>());
            Assert.Same(b, GameEntry.GetComponent(typeof(ToolB)));
            Assert.Same(b, GameEntry.GetComponent("ToolB"));
            Assert.Same(a, GameEntry.GetComponent(typeof(ToolA).FullName));
            // ToolA was created twice, and the lookup still returns the first one, A, not A2.
            Assert.NotSame(second, GameEntry.GetComponent<ToolA>());

            GameEntry.Shutdown(ShutdownType.None);
            Assert.Null(GameEntry.GetComponent<ToolA>());
        }
    }
}
