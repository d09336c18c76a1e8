using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.ProxyCore.FWDL;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Tests.Executor;
using Xunit;
using static Pritatro.Tests.JobEngine.JobEngineItems;

namespace Pritatro.Tests.Firmware
{
    public class FirmwareDownloadTests
    {
        [Fact]
        public void AQueuedRadioGetsAGdgJobThatUploadsItsFirmwareAndStartsTheSession()
        {
            var config = Config();
            var manager = Manager(config);
            var gui = Monitor(config, out var clients);
            // Only the monitor, its clients, the manager and the config are supplied. The other
            // dependencies are passed as null.
            var factory = new DPServiceFactory(new DPProcessorService(null, gui, null, clients, null, manager, config, Log),
                null, manager, null, null, null, config);
            // The firmware file holds the bytes 1, 2, 3, whose Base64 form "AQID" is what the
            // loopback should record as uploaded.
            string firmware = Path.GetTempFileName();
            File.WriteAllBytes(firmware, new byte[] { 1, 2, 3 });
            using (var servers = new GdgPmLoopback())
            {
                var jobs = new GdsJobListManager(null, null, config, factory, Log);
                // Both controllers point at the same loopback port. The GDG controller here gets
                // an HttpClientHandler, while the second test uses a WebRequestHandler.
                jobs.GdgController = new ASTRO_GDS_Controller("dp.test", "http://127.0.0.1", servers.Port, config, Log, new HttpClientHandler());
                jobs.PmController = new ASTRO_PM_Controller("dp.test", "http://127.0.0.1", servers.Port, config, Log);

                // The radio as the executor's DoUpgradeTask queues it, handed on as the GDS listener does.
                var radio = new DeviceInfo { SerialNumber = "SN401", RadioID = "401", ModelNumber = "H98" };
                var item = new GdsJobsQueueItem(radio.SerialNumber, GdsJobsQueue.FindFwFlavorFromFamily("01.02.03", radio.ModelNumber),
                    "R01.02.03", enumLanguagePack.None, "00.00.00", enumGdsQueuedJobType.UDPUpgrade, radio,
                    new List<RadioImage> { new RadioImage(RadioImage.UpdateFileType.FIRMWARE, firmware) }, null);
                // The returned talkgroup number is then used as the key for adding the radio and
                // for looking up the job.
                int talkgroup = jobs.CreateNewJob(item.RadioFW, item.RadioFWVersion, item.RadioLp, item.RadioLpVersion, item.FwMemoryImages, item.FwLangPack);

                Assert.True(jobs.AddRadioToExistingJob(talkgroup, item.devInfo));
                GdsJob job = jobs.GetJob(talkgroup);
                Assert.Equal(enumGdsState.STARTED, job.CurrentGdsState);
                Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), servers.Uploaded);
                // Each value traces back to the loopback's replies: 7001 is the objectId in the
                // data group list, 5 the fileID from /firmware/, 9 the sessionID, and 31 the end
                // of the assignment URL.
                Assert.Equal((7001, 5, 9, 31), (talkgroup, job.GdsFileId, job.GdsJobSessionID, job.DataGroupRadioAssignmentID));
                Assert.Contains(ASTRO_FWDL_XCMPManager.XcmpJobList, x => x.FwdlRadioDeviceInfo.SerialNumber == radio.SerialNumber);
            }
            // XcmpJobList is static, so it is cleared here to keep this radio out of later tests.
            ASTRO_FWDL_XCMPManager.ClearXcmpList();
            File.Delete(firmware);
        }

        [Fact]
        public async Task TheProgramsHandlerFindsTheFirmwareFileAlreadyOnTheGdg()
        {
            using (var servers = new GdgPmLoopback())
            {
                var gdg = new ASTRO_GDS_Controller("dp.test", "http://127.0.0.1", servers.Port, Config(), Log, new WebRequestHandler());
                var job = new GdsJob { FirmwareFlavor = enumFirmwareFlavor.PORTABLE, FirmwareVersion = "R01.02.03", GdsFileId = 5 };

                // The loopback's /firmware/5 reply carries file ID 5 and version "01.02.03", which
                // matches the job's GdsFileId and its "R01.02.03" version once the R is dropped.
                Assert.True(await gdg.GetFirmwareFileInfo(job));
            }
        }

        [Fact]
        public void AfterARestartEveryActiveFirmwareJobIsRebuiltIncludingOneWithNoProgressYet()
        {
            var config = Config();
            config.PNMode = PNMode.ID;
            var server = new RMServerStandIn();
            JobSummary downloaded = server.AddJob("SN402", 402, TaskType.TASK_TYPE_SW_UPGRADE);
            JobSummary servicing = server.AddJob("SN403", 403, TaskType.TASK_TYPE_SW_UPGRADE);
            downloaded.FirmwareVer = servicing.FirmwareVer = "R01.02.03";
            downloaded.JobStatus = JobStatus.FwdlDownloadedToRadio;
            downloaded.FwdlDownloadProgress = 100;
            downloaded.IsFwdlCodeplugWriteCompleted = downloaded.IsFwdlTalkgroupXcmpCompleted = false;
            downloaded.FwdLanguagePack = 0;
            servicing.JobStatus = JobStatus.Servicing; // no progress yet: the progress fields stay empty

            var factory = new DPWorkItemFactory(Manager(config), null, new DeviceFactory(config), config, Log);
            var rebuilt = factory.CreateWorkItemForOrphantFwdlActiveJobs(server);

            // Both jobs are rebuilt: the one downloaded to the radio with 100 percent progress,
            // and the Servicing one whose progress fields are unset.
            Assert.Equal(new[] { "SN402", "SN403" }, rebuilt.Select(w => w.DevInfo.SerialNumber));
        }

        /// <summary>
        /// The GDG and PM REST servers on this machine (plain HTTP on 127.0.0.1), answering the calls
        /// that start a firmware download: the GDG echoes the uploaded file and the session's file and
        /// talkgroup, the PM lists talkgroup 7001 and makes assignment 31.
        /// </summary>
        private sealed class GdgPmLoopback : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            internal readonly string Port;
            internal string Uploaded;

            internal GdgPmLoopback()
            {
                // Binding port 0 lets the system pick a free port. The probe is stopped and the
                // same number is used in the HttpListener prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
                probe.Stop();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                listener.Start();
                // Answers requests one at a time on a background task. GetContext throws once
                // Dispose closes the listener, and the catch ends the loop.
                Task.Run(() => { try { while (true) Answer(listener.GetContext()); } catch (Exception) { } });
            }

            private void Answer(HttpListenerContext context)
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Only bodies starting with "{" are parsed. The PM calls leave sent null, which
                // only the /firmware cases read.
                JObject sent = body.StartsWith("{") ? JObject.Parse(body) : null;
                int status = 200;
                string reply = "";
                // A path not listed here gets status 200 with an empty body.
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/firmware/":
                        Uploaded = (string)sent["rawDataBase64"];
                        // Echoes the firmware type and version from the request back with file ID
                        // 5, and keeps the uploaded Base64 for the test to compare.
                        reply = new JArray(new JObject { ["fileID"] = "5", ["firmwareType"] = sent["firmwareType"], ["version"] = sent["version"] }).ToString();
                        break;
                    case "/firmware/5":
                        reply = new JArray(new JObject { ["fileID"] = "5", ["firmwareType"] = "7", ["version"] = "01.02.03" }).ToString();
                        break;
                    case "/firmware/sessions/":
                        // The new session echoes the request's fileID and resourceID and gets
                        // session ID 9 in status PENDING_START.
                        reply = new JArray(new JObject { ["status"] = "PENDING_START", ["fileID"] = sent["fileID"], ["resourceID"] = sent["resourceID"], ["sessionID"] = "9" }).ToString();
                        break;
                    case "/pm/pmi/versions":
                        reply = "<pmiCommon:databaseVersion>0000000001</pmiCommon:databaseVersion><pmiCommon:dataVersion>00002</pmiCommon:dataVersion>";
                        break;
                    case "/pm/pmi/TrunkingDataGroupList":
                        reply = "<TrunkingDataGroupList xmlns='pmi/xsd'><TrunkingDataGroup><groupId>1</groupId><groupAlias>FWDL</groupAlias><fwdlCapable>true</fwdlCapable>"
                            + "<timestamp>1</timestamp><objectId>7001</objectId><securitygroupRefUri>/pmi/SecurityGroup/1</securitygroupRefUri></TrunkingDataGroup></TrunkingDataGroupList>";
                        break;
                    case "/pm/pmi/DataGroupRadioAssignment":
                        // Answers 201 with a URL whose last segment, 31, becomes the job's
                        // DataGroupRadioAssignmentID.
                        status = 201;
                        reply = "<url xmlns='http://astro25.radiovendor.example/webServiceCommonSchema/xsd'>/pmi/DataGroupRadioAssignment/31</url>";
                        break;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }

            public void Dispose()
            {
                // Closing the listener makes the pending GetContext throw, which ends the
                // background loop.
                listener.Close();
            }
        }
    }
}
