/*
 * Tests how the work item manager moves OTAP items waiting for radio presence: notifications
 * parsed by ParseReceivedData are applied to buffered items by UpdateBufferedPnWorkList, and
 * GetWorkItemListToDispatcher then hands ready items out, at most one per site at a time and no
 * more executing items than the execution slots allow. Each test builds its manager and items
 * through JobEngineItems.
 */
using System.Linq;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.Model;
using Xunit;
using static Pritatro.Tests.JobEngine.JobEngineItems;

namespace Pritatro.Tests.JobEngine
{
    public class WorkItemManagerTests
    {
        [Fact]
        public void PresenceMakesTheBufferedItemOfThatRadioReady()
        {
            var config = Config();
            var manager = Manager(config);
            var present = Item(config, "101");
            var gone = Item(config, "102");
            Assert.True(manager.AddWorkItem(present));
            Assert.True(manager.AddWorkItem(gone));
            // Before any presence arrives, a buffered item is not ready.
            Assert.False(present.ReadyToWork);

            manager.ParseReceivedData(Presence("101", "Active", "10.1.1.7", "site:asid.1.1.1.7"));
            manager.ParseReceivedData(Presence("102", "Terminated", "10.1.1.8", "site:asid.1.1.1.8"));
            manager.UpdateBufferedPnWorkList();

            Assert.True(present.ReadyToWork);
            Assert.Equal(Pritatro.Common.Proxy.Model.Presence.Present, present.PresenceInfo);
            // The notification's IP address becomes the linked device's LogicID, and its site id
            // is copied onto the item.
            Assert.Equal("10.1.1.7", present.LinkedDevice.LogicID);
            Assert.Equal("site:asid.1.1.1.7", present.SiteId);
            // A Terminated connection status leaves the item not ready.
            Assert.False(gone.ReadyToWork);
        }

        [Fact]
        public void DispatchLetsOneRadioOfASiteThroughAndKeepsToTheExecutionSlots()
        {
            var config = Config(executionSlots: 1);
            var manager = Manager(config);
            var first = Item(config, "201");
            var second = Item(config, "202");
            var elsewhere = Item(config, "203");
            foreach (var item in new[] { first, second, elsewhere })
            {
                manager.AddWorkItem(item);
            }
            manager.ParseReceivedData(Presence("201", "Active", "10.2.0.1", "site:A"));
            manager.ParseReceivedData(Presence("202", "Active", "10.2.0.2", "site:A"));
            manager.ParseReceivedData(Presence("203", "Active", "10.2.0.3", "site:B"));
            manager.UpdateBufferedPnWorkList();

            // 201 and 202 share site:A, so only one of them goes out; 203 on site:B goes too,
            // giving two. A second call returns nothing while the site-A item is out.
            var dispatched = manager.GetWorkItemListToDispatcher();
            Assert.Equal(2, dispatched.Count);
            Assert.Contains(elsewhere, dispatched);
            Assert.Single(dispatched, i => ((AstroOtapProxyWorkObject)i).SiteId == "site:A");
            Assert.Empty(manager.GetWorkItemListToDispatcher());

            // Both come back to be written to their radios; only one execution slot is free.
            foreach (var item in dispatched)
            {
                // Returned as Executing, both now compete for the single execution slot.
                item.WorkStatus = WorkStatus.Executing;
                manager.PushAWorkItemToWaiting(item);
            }
            var executing = manager.GetWorkItemListToDispatcher();
            Assert.Single(executing);
            Assert.Empty(manager.GetWorkItemListToDispatcher());

            // Pushing the executing item back to waiting lets one item be dispatched again.
            manager.PushAWorkItemToWaiting(executing[0]);
            Assert.Single(manager.GetWorkItemListToDispatcher());
        }
    }
}
