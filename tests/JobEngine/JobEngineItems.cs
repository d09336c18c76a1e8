/*
 * Builds the fixtures the job engine tests share: a unit-test configuration, the monitor's GUI
 * manager wired to its client manager, a work item manager, an OTAP work item for a radio id, and
 * the JSON presence notification for that radio. Item and Presence both take the radio's
 * presentity from Presentity, so a notification made for an id names the same device as the item
 * made for that id. Each call returns new objects; only the log is shared.
 */
using System;
using System.Collections.Generic;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Tests.JobEngine
{
    /// <summary>
    /// Work items made the way the work item factory makes them from a server job, and the engine's
    /// managers wired as the container wires them.
    /// </summary>
    internal static class JobEngineItems
    {
        /// <summary>
        /// One log instance handed to every manager and client info that these helpers and the
        /// tests construct.
        /// </summary>
        internal static readonly ICommonLog Log = new SilentLog();

        /// <summary>
        /// PN mode FORCE: the mode in which an OTAP item waits for its radio's presence.
        /// </summary>
        internal static AppConfiguration Config(int executionSlots = 2)
        {
            // executionSlots sets WirelessMaxConcurrentReadWrite; the dispatch test lowers it to 1
            // so only one item may be executing at a time.
            return new AppConfiguration { UnitTestMode = true, WorkItemMaxCount = 4, WirelessMaxConcurrentReadWrite = executionSlots, PNMode = PNMode.FORCE };
        }

        internal static GUIManager Monitor(AppConfiguration config, out GUIClientManager clients)
        {
            // The two managers need each other. The lambda captures this variable rather than its
            // current null value, and Lazy evaluates it only on first use, by which point the next
            // statement has assigned the GUI manager.
            GUIManager gui = null;
            clients = new GUIClientManager(new Lazy<GUIManager>(() => gui), config, Log);
            gui = new GUIManager(clients, Log);
            gui.ListInit();
            return gui;
        }

        internal static DPWorkItemManager Manager(AppConfiguration config)
        {
            GUIManager gui = Monitor(config, out GUIClientManager clients);
            // Only the client manager, GUI manager, config and log are supplied; the remaining
            // constructor arguments are null.
            return new DPWorkItemManager(null, null, clients, gui, config, null, null, null, Log);
        }

        internal static AstroOtapProxyWorkObject Item(AppConfiguration config, string radioId, WorkStatus stage = WorkStatus.Downloading)
        {
            // The radio id also forms the serial number and device id, e.g. "101" gives "SN101".
            IDeviceBase device = new DeviceFactory(config).CreateRadioFromScratch(radioId, "SN" + radioId, ConnectionMethod.OTAP);
            // The job carries one PROGRAM task with fresh ids.
            var job = new JobSummary
            {
                JobUuid = Guid.NewGuid(),
                TimeStamp = new byte[8],
                SerialNumber = "SN" + radioId,
                DeviceID = "SN" + radioId,
                Tasks = new List<JobSummary.TaskSummary> { new JobSummary.TaskSummary { Uuid = Guid.NewGuid(), TaskType = TaskType.PROGRAM } }
            };
            // The item takes the config's PN mode (FORCE from Config), the radio's presentity, the
            // requested stage and the Offering device state.
            var item = AstroOtapProxyWorkObject.CreateAstroOtapProxyWorkObject(ConnectionMethod.OTAP, config.PNMode, job, device,
                Presentity(radioId), new RadioPresenceData(), stage, DeviceState.Offering);
            DPUtility.AssignJobInformationForWorkItem(item, job, Log);
            return item;
        }

        internal static string Presentity(string radioId)
        {
            return "pres:suid.1.1." + radioId + "@agency.test";
        }

        /// <summary>
        /// The presence notification the IMW websocket client raises for one radio.
        /// </summary>
        internal static string Presence(string radioId, string connectionStatus, string ip, string siteId)
        {
            // connectionStatus, ipAddress and siteId are the only varying fields; the tests pass
            // "Active" or "Terminated" as the status.
            return "{\"w-presenceListNotification\":{\"eTag\":\"7\",\"presenceList\":{\"presenceContact\":[{\"presence\":{\"device\":[{\"deviceId\":\""
                + Presentity(radioId) + "\",\"networkAvailability\":{\"network\":[{\"connectionStatus\":\"" + connectionStatus
                + "\",\"ipAddress\":\"" + ip + "\",\"site\":{\"siteId\":\"" + siteId + "\"}}]}}]}}]}}}";
        }
    }
}
