/*
 * Checks the EventManager bus: listeners added to an event hear each dispatch until removed, and
 * the assertion fixes their order. Adding an event twice keeps its listeners, and removing the
 * event silences later dispatches.
 */
using System.Collections;
using System.Collections.Generic;
using Multiverse.LORLEDOR;
using UnityEngine;
using Xunit;

namespace LORLEDOR.Tests.Systems {
    public class EventManagerTests : World {
        [Fact]
        public void ListenersHearDispatchesUntilRemoved() {
            // The return value is ignored and the bus is read through EventManager.Instance, so
            // the test relies on Create leaving Instance set to this manager.
            Create<EventManager>("EventManager");
            EventManager bus = EventManager.Instance;
            var heard = new List<string>();
            EventListenerDelegate first = args => heard.Add("first " + args["n"]);
            EventListenerDelegate second = args => heard.Add("second " + args["n"]);

            bus.AddEvent("Break");
            bus.AddEventListener("Break", first);
            bus.AddEventListener("Break", second);
            bus.DispatchEvent("Break", new Hashtable { { "n", 1 } });
            bus.RemoveEventListener("Break", second);
            bus.DispatchEvent("Break", new Hashtable { { "n", 2 } });

            // On the first dispatch second is heard before first, so the later listener runs
            // first; after its removal only first hears the second dispatch.
            Assert.Equal(new[] { "second 1", "first 1", "first 2" }, heard);
        }

        [Fact]
        public void AddingAnEventAgainKeepsItsListeners() {
            EventManager bus = Create<EventManager>("EventManager");
            int calls = 0;
            bus.AddEvent("Kill");
            bus.AddEventListener("Kill", _ => calls++);
            // Adding a known event again must not reset it, or calls would stay 0.
            bus.AddEvent("Kill");
            bus.DispatchEvent("Kill", null);
            bus.RemoveEvent("Kill");
            // After RemoveEvent nothing hears this dispatch, so calls stays at 1.
            bus.DispatchEvent("Kill", null);
            Assert.Equal(1, calls);
        }
    }
}
