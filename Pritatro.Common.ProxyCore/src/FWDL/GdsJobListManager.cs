/*
 * Tracks group firmware-download jobs, each identified by its talkgroup ID, and coordinates them
 * with the GDG and PM controllers and the work item manager. A new job reuses a matching NEW,
 * STARTED or READY job when one exists; otherwise it takes an Available talkgroup from a
 * dictionary refreshed from the PM trunking list and marks it Active. Adding a radio starts the
 * job on the GDG (file check or upload, then broadcast), registers the radio with PM and queues an
 * XCMP item. Progress reports flow back through UpdateFWDLJobWithRadioProgressAsync to the server,
 * and removing the last radio stops and deletes the job, which frees its talkgroup. ReCreateNewJob
 * rebuilds jobs after a restart by matching persisted work objects against active and inactive GDG
 * sessions. The job list and the talkgroup dictionary are instance fields, but the locks guarding
 * them are static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.RMServer;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;

using DPCommonUtility = Pritatro.DPCommon.CommonUtility;


namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Each instance builds its own controllers, job list and talkgroup dictionary in the
    /// constructor. The static locks below therefore serialize work across all instances, not just
    /// within one.
    /// </summary>
    [Serializable()]
    public class GdsJobListManager
    {
        /// <summary>
        /// Available marks a talkgroup that GetNextGdsTalkgroupID may hand to a new job. Active
        /// marks one already assigned to a job; removeTalkGroupToTalkGroupDictionary keeps Active
        /// entries even after PM stops listing them.
        /// </summary>
        public enum TalkgroupAvailability { Available, Active, Unknown };

        //lock objects
        static object InstanceLock = new object();
        /// <summary>
        /// Held around every read or change of GdsJobList made through the list helpers (GetJob,
        /// AddJobtoList, CountJobs, ListOfGdsJobs and the like).
        /// </summary>
        static object GdsListLock = new object();
        /// <summary>
        /// Held for availability and security URI reads and updates on Talkgroups, so a talkgroup
        /// is not handed out while another thread is changing it.
        /// </summary>
        static object TalkGroupListLock = new object();
        /// <summary>
        /// Serializes progress uploads, so only one radio's progress is built and sent to the
        /// server at a time.
        /// </summary>
        static object ProgressUpdateLock = new object();


        /// <summary>
        /// Jobs are looked up by GdsTalkGroupID, and GetJob returns the first job with that ID.
        /// ListOfGdsJobs hands out a copy instead of this collection.
        /// </summary>
        private ObservableCollection<GdsJob> GdsJobList;


        private IASTRO_GDS_Controller gdgController;
        private IASTRO_PM_Controller pmController;
        /// <summary>
        /// Maps talkgroup ID to its availability and PM security group URI. Entries are added or
        /// refreshed from the PM trunking list, and they are dropped only when PM no longer lists
        /// them and they are not Active.
        /// </summary>
        private Dictionary<int, TalkgroupValues> Talkgroups;
        /// <summary>
        /// The trunking list from the last successful PM query. populateTalkgroupsFromPM uses it to
        /// add and prune dictionary entries.
        /// </summary>
        private ASTRO_FWDL_TrunkingDataGroupList trunkingList;
        protected IServiceFactory _serviceFactory;

        protected IJobService _dpJobService;
        private readonly PackagesDepository _packagesDepository;
        protected ICommonLog _logger;

        public GdsJobListManager(PackagesDepository packagesDepository, IDPJobService jobService, AppConfiguration appConfiguration, IServiceFactory serviceFactory, ICommonLog logger)
        {
            GdsJobList = new ObservableCollection<GdsJob>();


            _dpJobService = jobService;
            _serviceFactory = serviceFactory;
            _logger = logger;


            // The local fully qualified domain name is passed to both controllers.
            string myFQDN = DPCommonUtility.FullyQualifiedDomainName.GetFQDN();
            Talkgroups = new Dictionary<int, TalkgroupValues>();

            string gdg_ip = "";
            string gdg_port = "";
            string pm_ip = "";
            string pm_port = "";

            try
            {
                //initialize the gds connection information
                SSLMangrComp.PNConnectionInfo conInfoGDG = Pritatro.Common.Proxy.CCCAdapter.DPDeviceService.GetPnConnetionInfor(appConfiguration.GDGName, "", SSLMangrComp.Packets.SubscriptionType.APPLICATION);

                string Controller_IP = "https://";
                string Controller_IP_Str = "";

                if (conInfoGDG != null)
                {
                    Controller_IP_Str = conInfoGDG.PNConnectionConfig.hostName.ToString();
                    gdg_port = conInfoGDG.PNConnectionConfig.PnPort.ToString();
                }

                // Concatenation runs even when the connection info was null, so the controller
                // still gets a scheme-only URL rather than an empty string.
                gdg_ip = Controller_IP + Controller_IP_Str;

                //initialize the pm connection information
                SSLMangrComp.PNConnectionInfo conInfoPM = Pritatro.Common.Proxy.CCCAdapter.DPDeviceService.GetPnConnetionInfor(appConfiguration.PMName, "", SSLMangrComp.Packets.SubscriptionType.APPLICATION);

                string Controller_IP_PM = "https://";
                string Controller_IP_Str_PM = "";

                if (conInfoPM != null)
                {
                    Controller_IP_Str_PM = conInfoPM.PNConnectionConfig.hostName.ToString();
                    pm_port = conInfoPM.PNConnectionConfig.PnPort.ToString();
                }

                // Same scheme-plus-host rule as the GDG URL, applied to the PM connection info.
                pm_ip = Controller_IP_PM + Controller_IP_Str_PM;

                gdgController = new ASTRO_GDS_Controller(myFQDN, gdg_ip, gdg_port, appConfiguration, _logger);
                pmController = new ASTRO_PM_Controller(myFQDN, pm_ip, pm_port, appConfiguration, _logger);
            }
            catch (Exception ex)
            {
                // Any exception is only logged. Whichever controller had not yet been assigned
                // keeps its default value until the GdgController or PmController setter replaces
                // it.
                _logger.Loging(string.Format("FWDL : Exception occurred when connecting to GDG or PM"), LogLevel.ERROR);
            }            

            // Assigned outside the try, so the package store is kept even when controller setup
            // fails. ClearFiles uses it to drop temporary packages.
            _packagesDepository = packagesDepository;
        }

        /// <summary>
        /// The setter lets the PM controller be swapped after construction. Every PM call in this
        /// class goes through the field this property wraps.
        /// </summary>
        public IASTRO_PM_Controller PmController
        {
            get { return pmController; }
            set { pmController = value; }
        }

        /// <summary>
        /// The setter lets the GDG controller be swapped after construction. Every GDG call in this
        /// class goes through the field this property wraps.
        /// </summary>
        public IASTRO_GDS_Controller GdgController
        {
            get { return gdgController; }
            set { gdgController = value; }
        }

        /// <summary>
        /// Returns a snapshot taken under GdsListLock. Callers can iterate it while other threads
        /// add or remove jobs, but changes made after the call are not reflected.
        /// </summary>
        public List<GdsJob> ListOfGdsJobs
        {
            get
            {
                lock (GdsListLock)
                {
                    return GdsJobList.ToList();

                }
            }

        }

        /// <summary>
        /// Any failure while fetching the trunking list is turned into a CommonException with
        /// kErrDpFwdlTalkgroupListEmpty, which CreateNewJob and ReCreateNewJob rethrow. On success,
        /// each listed talkgroup is inserted as Available or has only its security URI refreshed.
        /// Talkgroups missing from the list are then pruned unless they are Active.
        /// </summary>
        public void populateTalkgroupsFromPM()
        {
            try
            {
                _logger.Loging("FWDL : Attempting to populate talkgroups from PM", LogLevel.INFORMATIONAL);
                trunkingList = pmController.populateTrunkingList();
            }catch(Exception ex)
            {
                _logger.Loging(string.Format("FWDL : Exception occurred when connecting to PM"), LogLevel.ERROR);
                //DP is unable to connect to PM
                throw new CommonException(CommonErrorCode.kErrDpFwdlTalkgroupListEmpty);
            }

            foreach (TrunkingDataGroupListTrunkingDataGroup trunkDataGroupListData in trunkingList)
            {
                // SetTalkGroupValues keeps the current availability of an existing key, so an
                // Active talkgroup stays Active across refreshes.
                SetTalkGroupValues(trunkDataGroupListData.objectId, TalkgroupAvailability.Available, trunkDataGroupListData.securitygroupRefUri);
            }

            removeTalkGroupToTalkGroupDictionary(trunkingList);
        }

        /// <summary>
        /// Inserts only when the key is new. A duplicate talkgroup keeps its first value, and the
        /// call is silently ignored.
        /// </summary>
        public void AddTalkGroupToTalkGroupDictionary(int tg, TalkgroupValues tgValues)
        {

            if (!Talkgroups.ContainsKey(tg))
            {
                Talkgroups.Add(tg, tgValues);
            }
        }

        public void removeTalkGroupToTalkGroupDictionary(ASTRO_FWDL_TrunkingDataGroupList trunkingTalkgroupList)
        {
            // Iterates over a ToList copy because removing from a Dictionary while enumerating it
            // directly would throw InvalidOperationException.
            foreach (KeyValuePair<int, TalkgroupValues> dataGroupList in Talkgroups.ToList())
            {
                // Active talkgroups survive even when PM drops them, so a running job keeps the
                // talkgroup it was given.
                if (!trunkingTalkgroupList.ContainsTalkgroup(trunkingTalkgroupList, dataGroupList.Key) && dataGroupList.Value.availability != TalkgroupAvailability.Active)
                {
                    Talkgroups.Remove(dataGroupList.Key);
                }
            }
        }

        /// <summary>
        /// Returns false only for a null job. There is no duplicate check, so the same job or
        /// talkgroup can be listed twice.
        /// </summary>
        public bool AddJobtoList(GdsJob job)
        {
            if (job == null)
            {
                return false;
            }
        
            lock (GdsListLock)
            {
                GdsJobList.Add(job);
            }
            return true;
        }

        /// <summary>
        /// A job is removed only when it has no radios left. In that case its talkgroup is first
        /// set back to Available with an empty security URI, so GetNextGdsTalkgroupID can reuse it.
        /// Returns false when radios remain or when the job was not in the list.
        /// </summary>
        public bool RemoveJobfromList(GdsJob job)
        {
            if (job== null)
            {
                return false;
            }
            //Before removing group update the talkgroup value in the dictionary.
            if(job.RadioList.Count()==0)
            {
                lock(TalkGroupListLock)
                {
                    // Indexing Talkgroups throws KeyNotFoundException if the job's talkgroup is
                    // not a key in the dictionary.
                    Talkgroups[job.GdsTalkGroupID].availability = TalkgroupAvailability.Available;
                    Talkgroups[job.GdsTalkGroupID].securitygroupRefUri = "";
                }

                lock (GdsListLock)
                {
                    return GdsJobList.Remove(job);
                }
            }
            return false;
           
        }

        /// <summary>
        /// Reads the count under the same lock as the writers, so the value is consistent at the
        /// moment of the call.
        /// </summary>
        public int CountJobs()
        {
            lock (GdsListLock)
            {
                return GdsJobList.Count;
            }
        }

        /// <summary>
        /// Returns the first Available key in the dictionary's enumeration order. It returns 0 when
        /// none is Available, and CreateNewJob then builds its job with talkgroup 0.
        /// </summary>
        public int GetNextGdsTalkgroupID()
        {
            lock (TalkGroupListLock)
            {
                foreach (KeyValuePair<int, TalkgroupValues> entry in Talkgroups)
                {
                    if (entry.Value.availability.Equals(TalkgroupAvailability.Available))
                    {
                        return entry.Key;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string when the talkgroup is unknown, for example talkgroup 0 when no
        /// key 0 exists.
        /// </summary>
        public string getSecurityRefUriFromTalkgroupList(int talkgroupID)
        {
            string refUri = "";

            lock (TalkGroupListLock)
            {
                if (Talkgroups.Count > 0 && Talkgroups.ContainsKey(talkgroupID))
                {
                    refUri = Talkgroups[talkgroupID].securitygroupRefUri;
                }

                
            }

            return refUri;
        }

        // Creates  new gds job and places job in list
        public int CreateNewJob(enumFirmwareFlavor fw, string fw_version, enumLanguagePack lp = enumLanguagePack.NONE, string lp_version = "00.00.00", List<RadioImage> fwFiles = null, List<LanguagePackBase> langPackFiles = null)
        {

            // The lookup, talkgroup refresh and creation all run under GdsListLock. Two callers
            // asking for the same firmware and language pack therefore get the same talkgroup
            // instead of two jobs. The default language pack NONE with version "00.00.00" must
            // also match the stored job for it to be reused.
            GdsJob existingJob = new GdsJob();

            _logger.Loging(string.Format("FWDL : Create New GDG job : FW flavor {0}, FW version {1}, Language Pack {2}, Languagepack version {3}", fw, fw_version, lp, lp_version), LogLevel.INFORMATIONAL);

            //if existing job is present in the list with the same firmware and language pack versions that is Waiting or Active, reuse it
            lock (GdsListLock)
            {

                // FirstOrDefault examines only the first matching job. If that job is CANCELED or
                // COMPLETE, a new job is created even when a later matching job is NEW.
                if ((existingJob = (from x in GdsJobList
                                    where x.FirmwareFlavor == fw
                                    && x.FirmwareVersion == fw_version
                                    && x.LanguagePack == lp
                                    && x.LanguagePackVersion == lp_version
                                    select x).FirstOrDefault()) != null)
                {
                    if (existingJob.CurrentGdsState == enumGdsState.NEW
                        || existingJob.CurrentGdsState == enumGdsState.STARTED
                        || existingJob.CurrentGdsState == enumGdsState.READY)
                    {
                        _logger.Loging(string.Format("FWDL : Found the existing GDG job with talkgroup ID: {0} and current state: {1}", existingJob.GdsTalkGroupID, existingJob.CurrentGdsState), LogLevel.INFORMATIONAL);
                        return existingJob.GdsTalkGroupID;
                    }
                }

                try
                {
                    // Refreshes the talkgroups before picking one, so newly provisioned PM
                    // talkgroups become available. Only the empty-list error code is rethrown; any
                    // other CommonException is swallowed and creation continues with the current
                    // dictionary.
                    populateTalkgroupsFromPM();
                }
                catch (CommonException e)
                {
                    if (e.ErrorCode == CommonErrorCode.kErrDpFwdlTalkgroupListEmpty)
                    {
                        throw e;
                    }
                }

                //create new gds item
                GdsJob newGdgsJob = new GdsJob();
                newGdgsJob.FirmwareFlavor = fw;
                newGdgsJob.FirmwareVersion = fw_version;
                newGdgsJob.LanguagePack = lp;
                newGdgsJob.LanguagePackVersion = lp_version;

                //get talkgroup
                newGdgsJob.GdsTalkGroupID = GetNextGdsTalkgroupID();

                //Set the upgrade images to be sent on radio reprogramming
                newGdgsJob.UpgradeImages = fwFiles;
                // Images and language packs are kept on the job for the later GDG upload. Both
                // stay null when the caller passes none.
                newGdgsJob.LangPacks = langPackFiles;

                // The URI is read after the talkgroup is chosen. For talkgroup 0, or any ID not in
                // the dictionary, it is an empty string.
                newGdgsJob.pmSecurityRefUri = getSecurityRefUriFromTalkgroupList(newGdgsJob.GdsTalkGroupID);

                //add job to list
                if (enumGdsState.NEW == newGdgsJob.MoveNext(enumGdsAction.Start))
                {
                    // Reached only when the Start action leaves the job in NEW; otherwise the job
                    // is neither listed nor marked Active, but its talkgroup is still returned.
                    // AddJobtoList fails only for null, so this newly built job is always listed.
                    if (!AddJobtoList(newGdgsJob))
                    {
                        newGdgsJob.GdsTalkGroupID = 0;
                    }


                    //make the talkgroup active
                    SetTalkGroupAvailability(newGdgsJob.GdsTalkGroupID, TalkgroupAvailability.Active);
                }
                //return the talkgroup
                return newGdgsJob.GdsTalkGroupID;
            }
        }

        /// <summary>
        /// Rebuilds the job list from the work objects persisted before a restart; an empty list
        /// does nothing. Radios whose codeplug write had not completed are grouped by talkgroup and
        /// reported as failed. Radios past that step join an already rebuilt STARTED job, an active
        /// GDG session or a restarted inactive session, or they fall back to a failed job.
        /// Afterwards every job with an assignment ID is synced with PM.
        /// </summary>
        public void ReCreateNewJob(List<AstroOtapProxyWorkObject> fwdlActiveJobs)
        {
            if (fwdlActiveJobs.Count > 0)
            {
                // Both lists start empty, so if the GDG queries below fail, each radio takes the
                // fallback paths instead of throwing on null.
                List<ASTRO_FWDL_GdsSessionReply> gdg_newSessionsList = new List<ASTRO_FWDL_GdsSessionReply>();
                List<ASTRO_FWDL_GdsSessionReply> gdg_inactiveSessionsList = new List<ASTRO_FWDL_GdsSessionReply>();

                //Populate Talkgroups from PM and GDG 
                try
                {
                    populateTalkgroupsFromPM();
                }catch(CommonException e)
                {
                    // Every CommonException is logged, but only the empty talkgroup list error
                    // stops the rebuild.
                    _logger.Loging(string.Format("FWDL : Exception occurred when populating talkgroups from PM"), LogLevel.ERROR);
                    if (e.ErrorCode == CommonErrorCode.kErrDpFwdlTalkgroupListEmpty)
                    {
                        throw e;
                    }
                }

                try
                {
                    // Blocks on both GDG queries. If the first succeeds and the second throws, the
                    // active sessions are kept and the inactive list stays empty.
                    gdg_newSessionsList = gdgController.getAllActiveJobsFromGDG().Result;
                    gdg_inactiveSessionsList = gdgController.getAllInActiveJobsFromGDG().Result;

                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred when recreating jobs and getting active or inactive GDG jobs."), LogLevel.ERROR);
                }

                foreach (AstroOtapProxyWorkObject workObj in fwdlActiveJobs)
                {
                    GdsJob recreatedJob = null;
                    // Work objects without a JobSummary are skipped entirely and get no failure
                    // report.
                    if (workObj.JobSummary != null)
                    {
                        // An empty IsFwdlCodeplugWriteCompleted counts as not completed.
                        if (!workObj.JobSummary.IsFwdlCodeplugWriteCompleted.GetValueOrDefault())
                        {
                            //stage 2 not complete
                            DeviceInfo recreatedDevinfo = new DeviceInfo();
                            try
                            {
                                // If cloning throws, the radio carries on as a blank DeviceInfo,
                                // and the log line shows that blank object's fields.
                                recreatedDevinfo = recreatedDevinfo.CloneDevInfo(workObj.DevInfo);
                                recreatedDevinfo.GdgJobRadioStatusInfo.RadioJobState = GdgJobRadioState.FAILED;
                            }
                            catch (Exception ex)
                            {
                                _logger.Loging(string.Format("FWDL : Exception occurred when copying Device Information on restarting the DP for Radio S/N: {0} ID: {1}", recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID), LogLevel.ERROR);

                            }

                            // GroupDataJobId doubles as the talkgroup ID. Radios from the same
                            // persisted job therefore collect in the job rebuilt earlier in this
                            // loop.
                            recreatedJob = GetJob((int)workObj.JobSummary.GroupDataJobId);
                            // The stored flavor type is translated with the int mapping below; for
                            // example, 9 becomes SECURE_N. If no job is found, or the version or
                            // flavor differs, a fresh job is built instead.
                            if (recreatedJob != null && recreatedJob.FirmwareVersion == workObj.JobSummary.FirmwareVer && recreatedJob.FirmwareFlavor == TranslateEnumFirmwareFlavor((int)workObj.JobSummary.FwdlFirmwareFlavorType))
                            {
                                //the latest job already added in this iteration
                                recreatedJob.RadioList.Add(recreatedDevinfo.SerialNumber, recreatedDevinfo);
                            }
                            else
                            {
                                //this if the first job of this fw version recreated
                                recreatedJob = CreateRestartedGdsJob(workObj);
                                // The failed clone is kept in the job's radio list, so the job is
                                // not empty, and RemoveJobfromList will not drop it while the
                                // radio is there.
                                recreatedJob.RadioList.Add(recreatedDevinfo.SerialNumber, recreatedDevinfo);

                                if (!AddJobtoList(recreatedJob))
                                {
                                    _logger.Loging(string.Format("FWDL : Could not add Job with TG: {0} on the GDG for DP restart for Radio S/N: {1} ID: {2}", recreatedJob.GdsTalkGroupID, recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID), LogLevel.INFORMATIONAL);

                                }
                            }
                            // The failure is reported for the original DevInfo, not the clone. The
                            // report itself runs in a background task.
                            RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                        }
                        else
                        {
                            //stage 2 complete
                            recreatedJob = GetJob((int)workObj.JobSummary.GroupDataJobId);
                            // A job rebuilt earlier in this pass and already STARTED takes the
                            // radio directly, with no GDG session lookup.
                            if (recreatedJob != null && recreatedJob.CurrentGdsState == enumGdsState.STARTED)
                            {
                                //job restarted in stage 2
                                if (!AddRecreatedRadioToExistingJob(workObj, recreatedJob.GdsTalkGroupID))
                                {
                                    RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                }
                            }
                            else
                            {


                                //Attempt to resume 

                                bool bJobExists = true;

                                //active gdg job
                                if (gdg_newSessionsList.Count > 0)
                                {
                                    // bJobExists stays true until an active session matches this
                                    // radio. Once one matches, the inactive-session search below
                                    // is skipped.
                                    foreach (ASTRO_FWDL_GdsSessionReply newGdgSession in gdg_newSessionsList)
                                    {
                                        // The first matching active session wins, and the loop
                                        // breaks after handling it.
                                        if (RadioMatchesGdgJob(newGdgSession, workObj))
                                        {
                                            bJobExists = false;
                                            GdsJob recreatedGdgJobNew = CreateRestartedGdsJob(workObj);
                                            int firmwareType = 0;
                                            // When firmwareType does not parse as an integer, the
                                            // job keeps the flavor it was created with.
                                            if (int.TryParse(newGdgSession.firmwareType, out firmwareType))
                                            {
                                                recreatedGdgJobNew.FirmwareFlavor = TranslateEnumFirmwareFlavor(firmwareType);
                                            }
                                            int gdsFileId = 0;
                                            int gdsSessionID = 0;
                                            // The file and session IDs are copied only when they
                                            // parse. Otherwise they keep the values set by
                                            // CreateRestartedGdsJob.
                                            if (int.TryParse(newGdgSession.fileID, out gdsFileId))
                                            {
                                                recreatedGdgJobNew.GdsFileId = gdsFileId;
                                            }
                                            if (int.TryParse(newGdgSession.sessionID, out gdsSessionID))
                                            {
                                                recreatedGdgJobNew.GdsJobSessionID = gdsSessionID;
                                            }

                                            // The security URI comes from the dictionary that was
                                            // just refreshed from PM.
                                            recreatedGdgJobNew.pmSecurityRefUri = getSecurityRefUriFromTalkgroupList(recreatedGdgJobNew.GdsTalkGroupID);

                                            bool bjobRecreated = false;
                                            // The job goes through Start and then ActionComplete,
                                            // the same state pair StartJob uses. No upload or
                                            // broadcast call is made here, because the GDG session
                                            // is already running.
                                            if (enumGdsState.NEW == recreatedGdgJobNew.MoveNext(enumGdsAction.Start))
                                            {
                                                // bjobRecreated first holds the list-add result and
                                                // is then overwritten by the radio-attach result.
                                                // Either failure leads to the radio being reported
                                                // as failed.
                                                if (bjobRecreated = AddJobtoList(recreatedGdgJobNew))
                                                {
                                                    recreatedGdgJobNew.MoveNext(enumGdsAction.ActionComplete); //pretend we have started the job
                                                    bjobRecreated = AddRecreatedRadioToExistingJob(workObj, recreatedGdgJobNew.GdsTalkGroupID);
                                                }
                                            }
                                            if (!bjobRecreated)
                                            {
                                                RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                            }
                                            // The talkgroup is marked Active whether or not the
                                            // rebuild succeeded, which keeps it out of the pool
                                            // for new jobs.
                                            SetTalkGroupAvailability(recreatedGdgJobNew.GdsTalkGroupID, TalkgroupAvailability.Active); //set talkgroup active in list
                                            break;
                                        }
                                    }
                                }

                                if (bJobExists)
                                {
                                    bool bJobRestarted = false;
                                    //inactive gdg job
                                    if (gdg_inactiveSessionsList.Count > 0)
                                    {
                                        // Tracks whether any inactive session matched. If none
                                        // did, the radio is failed after the loop.
                                        bool inactivejobfound = false;
                                        foreach (ASTRO_FWDL_GdsSessionReply inactiveGdgSession in gdg_inactiveSessionsList)
                                        {
                                            if (RadioMatchesGdgJob(inactiveGdgSession, workObj))
                                            {
                                                inactivejobfound = true;
                                                GdsJob recreatedGdgJobInactive = CreateRestartedGdsJob(workObj);
                                                int firmwareType = 0;
                                                if (int.TryParse(inactiveGdgSession.firmwareType, out firmwareType))
                                                {
                                                    recreatedGdgJobInactive.FirmwareFlavor = TranslateEnumFirmwareFlavor(firmwareType);
                                                }
                                                int gdsFileId = 0;
                                                int gdsSessionID = 0;
                                                if (int.TryParse(inactiveGdgSession.fileID, out gdsFileId))
                                                {
                                                    recreatedGdgJobInactive.GdsFileId = gdsFileId;
                                                }
                                                if (int.TryParse(inactiveGdgSession.sessionID, out gdsSessionID))
                                                {
                                                    recreatedGdgJobInactive.GdsJobSessionID = gdsSessionID;
                                                }

                                                // The URI is looked up before the broadcast restart,
                                                // so the job carries it when it is handed to the
                                                // GDG.
                                                recreatedGdgJobInactive.pmSecurityRefUri = getSecurityRefUriFromTalkgroupList(recreatedGdgJobInactive.GdsTalkGroupID);
                                                try
                                                {
                                                    // The broadcast is restarted first, and the job is
                                                    // rebuilt only when the GDG accepts it. A thrown
                                                    // exception leaves bJobRestarted false.
                                                    bJobRestarted = gdgController.StartGdgBroadcast(recreatedGdgJobInactive).Result;
                                                }catch(Exception ex)
                                                {
                                                    _logger.Loging(string.Format("FWDL : Exception occured restarting inactive job"), LogLevel.ERROR);
                                                }

                                                if (bJobRestarted)
                                                {
                                                    bool bJobRecreated = false;
                                                    _logger.Loging(string.Format("FWDL : Restarted Inactive Job with TG: {0} on the GDG", recreatedGdgJobInactive.GdsTalkGroupID), LogLevel.INFORMATIONAL);

                                                    // This mirrors the active-session path: Start, list,
                                                    // ActionComplete, then attach the radio.
                                                    if (enumGdsState.NEW == recreatedGdgJobInactive.MoveNext(enumGdsAction.Start))
                                                    {
                                                        if (bJobRecreated = AddJobtoList(recreatedGdgJobInactive))
                                                        {
                                                            recreatedGdgJobInactive.MoveNext(enumGdsAction.ActionComplete); //pretend we have started the job
                                                            bJobRecreated = AddRecreatedRadioToExistingJob(workObj, recreatedGdgJobInactive.GdsTalkGroupID);
                                                        }
                                                    }
                                                    if (!bJobRecreated)
                                                    {
                                                        RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                                    }
                                                    SetTalkGroupAvailability(recreatedGdgJobInactive.GdsTalkGroupID, TalkgroupAvailability.Active); //set talkgroup active in list
                                                    break;
                                                }

                                                // Reached only when the broadcast restart failed.
                                                // The radio is reported as failed and the search
                                                // stops at this first match.
                                                RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                                _logger.Loging(string.Format("FWDL : Exception occurred when trying to restart an inactive GDG job with TG: {0}", recreatedGdgJobInactive.GdsTalkGroupID), LogLevel.ERROR);

                                                break;
                                            }
                                        }
                                        // No inactive session matched this radio's talkgroup,
                                        // version and flavor.
                                        if (!inactivejobfound)
                                        {
                                            RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                        }
                                    }
                                    else
                                    {
                                        //recreate job without check with gdg because GDG fail

                                        DeviceInfo recreatedDevinfo = new DeviceInfo();
                                        // Used whenever there are no inactive sessions, including
                                        // when the GDG query threw. The job is listed with a
                                        // FAILED clone of the radio, and then the original radio
                                        // is reported as failed.
                                        GdsJob recreatedJobCheckProgressGDGfail = CreateRestartedGdsJob(workObj);

                                        try
                                        {
                                            recreatedDevinfo = recreatedDevinfo.CloneDevInfo(workObj.DevInfo);
                                            recreatedDevinfo.GdgJobRadioStatusInfo.RadioJobState = GdgJobRadioState.FAILED;
                                        }
                                        catch (Exception ex)
                                        {
                                            _logger.Loging(string.Format("FWDL : Exception occurred when copying Device Information on restarting the DP for Radio S/N: {0} ID: {1}", recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID), LogLevel.ERROR);

                                        }
                                        // The clone is stored so the rebuilt job is not empty; it
                                        // still holds its talkgroup until the radio is removed.
                                        recreatedJobCheckProgressGDGfail.RadioList.Add(recreatedDevinfo.SerialNumber, recreatedDevinfo);
                                        if (!AddJobtoList(recreatedJobCheckProgressGDGfail))
                                        {
                                            _logger.Loging(string.Format("FWDL : Could not add Job with TG: {0} on the GDG for DP restart for Radio S/N: {1} ID: {2}", recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID, recreatedJobCheckProgressGDGfail.GdsTalkGroupID), LogLevel.INFORMATIONAL);

                                        }

                                        RadioJobFailed(workObj.DevInfo, CommonErrorCode.kErrDpFwdlDpRestarted);
                                    }

                                }
                            }
                            
                        }
                    }
                }

                // After all radios are placed, each job whose assignment ID is not -1 is re-sent
                // to PM as an add. The returned ID is discarded, and a failure only logs for that
                // job before the loop moves on.
                foreach (GdsJob job in GdsJobList)
                {
                    try
                    {
                        //sync with PM
                        if (job.DataGroupRadioAssignmentID != -1)
                        {
                            _ = pmController.AddRemoveRadio(job, false).Result;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(string.Format("FWDL : Exception occurred syncing DataGroupAssignment in PM {0}", job.DataGroupRadioAssignmentID), LogLevel.ERROR);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a job skeleton from the persisted summary. Talkgroup, assignment ID, version and
        /// language pack are copied, and the image lists are left empty because the files are
        /// already on the GDG. Flavor is not set here; callers fill it in from the GDG session
        /// where they have one. With no JobSummary, a default GdsJob is returned.
        /// </summary>
        public GdsJob CreateRestartedGdsJob(AstroOtapProxyWorkObject workObj)
        {
            _logger.Loging(string.Format("FWDL : Creating restarted GDS Job for Radio S/N: {0} ID: {1}", workObj.DevInfo.SerialNumber, workObj.DevInfo.RadioID), LogLevel.INFORMATIONAL);

            GdsJob result = new GdsJob();
            if (workObj != null && workObj.JobSummary != null)
            {
                result.FirmwareVersion = workObj.JobSummary.FirmwareVer;
                // A missing language pack value is read as 0, which maps to NONE.
                result.LanguagePack = TranslateEnumLanguagePack(workObj.JobSummary.FwdLanguagePack.GetValueOrDefault());
                result.LanguagePackVersion = workObj.JobSummary.FwdLanguagePackVersion;
                // The persisted group data job ID becomes the talkgroup ID, so GetJob can find
                // this job by it.
                result.GdsTalkGroupID = (int)workObj.JobSummary.GroupDataJobId;
                result.DataGroupRadioAssignmentID = (int)workObj.JobSummary.DataGroupRadioAssignmentID;
                result.UpgradeImages = new List<RadioImage>(); //for restarted job, not needed as files are already staged
                result.LangPacks = new List<LanguagePackBase>();
            }

            return result;
        }

        /// <summary>
        /// Matches a GDG session to a radio on three text comparisons. resourceID must equal
        /// GroupDataJobId as text; version must equal FirmwareVer without its first character, so
        /// "X1.2" is compared as "1.2"; and firmwareType must equal the stored flavor type as text,
        /// so 9 is compared as "9".
        /// </summary>
        public bool RadioMatchesGdgJob(ASTRO_FWDL_GdsSessionReply gdgJob, AstroOtapProxyWorkObject workObj)
        {
            bool bRadioMatchesJob = false;
            if (gdgJob.resourceID == workObj.JobSummary.GroupDataJobId.ToString() && gdgJob.version == workObj.JobSummary.FirmwareVer.Substring(1))
            {
                if (gdgJob.firmwareType == workObj.JobSummary.FwdlFirmwareFlavorType.ToString())
                {
                    bRadioMatchesJob = true;
                }
            }
            return bRadioMatchesJob;
        }

        /// <summary>
        /// Maps the GDG numeric type to a flavor. Only 7, 9, 11 and 13 are recognized; every other
        /// value gives NONE.
        /// </summary>
        public enumFirmwareFlavor TranslateEnumFirmwareFlavor(int gdgFirmwareType)
        {
            enumFirmwareFlavor flavor = enumFirmwareFlavor.NONE;
            switch (gdgFirmwareType)
            {
                case 7:
                    flavor = enumFirmwareFlavor.SECURE;
                    break;
                case 9:
                    flavor = enumFirmwareFlavor.SECURE_N;
                    break;
                case 11:
                    flavor = enumFirmwareFlavor.ENH_SECURE_80MHZ;
                    break;
                case 13:
                    flavor = enumFirmwareFlavor.ENH_SECURE_25KHZ;
                    break;
                default:
                    break;
            }
            return flavor;
        }

        /// <summary>
        /// The inverse of the mapping above; for example, SECURE_N gives 9, which maps back to
        /// SECURE_N. NONE and any unlisted flavor give 0.
        /// </summary>
        public int TranslateEnumFirmwareFlavor(enumFirmwareFlavor gdgFirmwareFlavor)
        {
            int flavor = 0;
            switch (gdgFirmwareFlavor)
            {
                case enumFirmwareFlavor.ENH_SECURE_25KHZ:
                    flavor = 13;
                    break;
                case enumFirmwareFlavor.SECURE_N:
                    flavor = 9;
                    break;
                case enumFirmwareFlavor.ENH_SECURE_80MHZ:
                    flavor = 11;
                    break;
                case enumFirmwareFlavor.SECURE:
                    flavor = 7;
                    break;
                default:
                    break;
            }
            return flavor;
        }

        /// <summary>
        /// Values 0 to 7 map to NONE and the seven language packs. Any other value also gives NONE.
        /// </summary>
        public enumLanguagePack TranslateEnumLanguagePack(int lp)
        {
            enumLanguagePack result = enumLanguagePack.NONE;
            switch (lp)
            {
                case 0:
                    result = enumLanguagePack.NONE;
                    break;
                case 1:
                    result = enumLanguagePack.LANGUAGE_PACK_ONE;
                    break;
                case 2:
                    result = enumLanguagePack.LANGUAGE_PACK_TWO;
                    break;
                case 3:
                    result = enumLanguagePack.LANGUAGE_PACK_THREE;
                    break;
                case 4:
                    result = enumLanguagePack.LANGUAGE_PACK_FOUR;
                    break;
                case 5:
                    result = enumLanguagePack.LANGUAGE_PACK_FIVE;
                    break;
                case 6:
                    result = enumLanguagePack.LANGUAGE_PACK_SIX;
                    break;
                case 7:
                    result = enumLanguagePack.LANGUAGE_PACK_SEVEN;
                    break;
                default:
                    break;
            }
            return result;
        }

        // gets Firmware_Version and returns GDG TGID for same firmware_version
        public ushort GetGdgTalkGroupForJobType(enumFirmwareFlavor fw, string fw_version, enumLanguagePack lp, string lp_version)
        {
            // Unlike CreateNewJob, this ignores job state, so the talkgroup of a CANCELED or
            // COMPLETE job can be returned. It returns 0 when nothing matches.
            GdsJob existingJob = null;
            UInt16 TGID = 0;

            lock (GdsListLock)
            {
                existingJob = (from x in GdsJobList
                               where x.FirmwareFlavor == fw
                               && x.FirmwareVersion == fw_version
                               && x.LanguagePack == lp
                               && x.LanguagePackVersion == lp_version
                               select x).FirstOrDefault();

                // The cast keeps only the low 16 bits in the default unchecked context; for
                // example, talkgroup 70000 would become 4464.
                if (existingJob != null)
                    TGID = (ushort)existingJob.GdsTalkGroupID;
            }

            return TGID;
        }

        /// <summary>
        /// Returns false without contacting the GDG when the job is missing or already STARTED,
        /// CANCELED or COMPLETE. Otherwise it checks for the firmware file or uploads it, then
        /// starts the broadcast, then records the start time. The job advances with ActionComplete
        /// only when every step succeeded.
        /// </summary>
        public bool StartJob(int nGdsTalkgroupID)
        {
            bool bOK = true;
            GdsJob gdsJob = GetJob(nGdsTalkgroupID);
            if (gdsJob == null)
            {
                return false;
            }
            if (enumGdsState.STARTED == gdsJob.CurrentGdsState
                || enumGdsState.CANCELED == gdsJob.CurrentGdsState
                || enumGdsState.COMPLETE == gdsJob.CurrentGdsState)
            {
                //job already started or canceled or finished
                return false;
            }

            //as per spec order is..
            //First upload file if we don't have dataset id upload file.
            bool fileFound = false;
            // A GdsFileId of 0 skips the lookup and forces an upload. A known ID is checked on the
            // GDG first, and any failure in that check also leads to an upload.
            if (gdsJob.GdsFileId != 0)
            {
                try
                {
                    fileFound = gdgController.GetFirmwareFileInfo(gdsJob).Result;
                }catch(Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred getting FW file info for current job"), LogLevel.ERROR);
                    fileFound = false;
                }
            }

            // When the file is already on the GDG, bOK stays true and the upload is skipped.
            if (!fileFound)
            {
                try
                {
                    bOK = gdgController.UploadFirmwareFile(gdsJob).Result;
                }catch(Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred uploading FW file info for current job"), LogLevel.ERROR);
                    bOK = false;
                }
            }

            //second start gds broadcast
            if (bOK)
            {
                try
                {
                    bOK = gdgController.StartGdgBroadcast(gdsJob).Result;
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred starting broadcast for current job"), LogLevel.ERROR);
                    bOK = false;

                }
                
            }

            //finally move job to started state
            if (bOK)
            {
                // The last update time starts equal to the start time.
                gdsJob.GdsJobStartTime = DateTime.Now;
                gdsJob.GdsJobLastUpdateTime = gdsJob.GdsJobStartTime;
            }

            // Because && short-circuits, MoveNext runs only when bOK is true. On failure the job
            // keeps its state, and the caller receives false.
            return bOK && enumGdsState.STARTED == gdsJob.MoveNext(enumGdsAction.ActionComplete);
        }

        /// <summary>
        /// Refuses only CANCELED or COMPLETE jobs. Job state is not changed here; the result is the
        /// GDG's answer, and an exception from the task surfaces as AggregateException through
        /// Result.
        /// </summary>
        public bool StopJob(int nGdsTG)
        {
            GdsJob gdsJob = GetJob(nGdsTG);
            if (gdsJob == null)
            {
                return false;
            }
            if (enumGdsState.CANCELED == gdsJob.CurrentGdsState
                || enumGdsState.COMPLETE == gdsJob.CurrentGdsState)
            {
                //job already canceled or finished
                return false;
            }

            return gdgController.StopGdgBroadcast(gdsJob).Result;
        }

        /// <summary>
        /// Deletes only CANCELED or COMPLETE jobs. RemoveJobfromList also requires the radio list
        /// to be empty, so a finished job that still holds radios stays listed.
        /// </summary>
        public bool DeleteJob(int nGdsTG)
        {
            GdsJob gdsJob = GetJob(nGdsTG);
            if (gdsJob == null)
            {
                return false;
            }

            return (enumGdsState.CANCELED == gdsJob.CurrentGdsState
                || enumGdsState.COMPLETE == gdsJob.CurrentGdsState)
                && RemoveJobfromList(GetJob(nGdsTG));
        }

        /// <summary>
        /// The state change is synchronous, while handling the radios runs in a background task.
        /// The method returns true as soon as the job is found, before any radio is processed.
        /// </summary>
        public bool FailJob(int nGdsTG)
        {
            GdsJob gdsJob = GetJob(nGdsTG);

            if (gdsJob == null)
            {
                return false;
            }

            // The job is moved to its failed state before the background task starts, so the task
            // sees a job that is already failed.
            gdsJob.MoveNext(enumGdsAction.FAIL);

            //Run in new task so that radio thread itself need not wait to delete files
            Task.Run(() => FailAllRadiosForFailedJob(gdsJob));

            return true;
        }

        private void FailAllRadiosForFailedJob(GdsJob job)
        {
            // Remove each radio 
            if (job.RadioList.Count > 0) 
            {
                //iterate over a copy because the radio list is updated while removing radios
                foreach (var radio in new Dictionary<string, DeviceInfo>(job.RadioList)) { 
                    // TRANSFERRED radios are removed with a RESET request, which skips the cancel
                    // XCMP message but still clears the radio's files and PM assignment. All other
                    // radios are reported as failed, and that report can remove them later through
                    // UploadErrorCodeAsync.
                    if (radio.Value.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.TRANSFERRED)
                    {
                        // ready to send messages to the radio so just do it here
                        RemoveRadioFromExistingJob(job.GdsTalkGroupID, radio.Value, enumGdsQueuedJobType.RESET);
                    }
                    else
                    {
                        RadioJobFailed(radio.Value, CommonErrorCode.kErrDpFwdlUpgradeRadioFailedCompletion);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no job has the talkgroup. When several do, the first in list order is
        /// returned.
        /// </summary>
        public GdsJob GetJob(int nGdsTalkgroupID)
        {
            GdsJob matchingJob = null;
            lock (GdsListLock)
            { 
                matchingJob = (from x in GdsJobList
                               where x.GdsTalkGroupID == nGdsTalkgroupID
                               select x).FirstOrDefault();
            }
                return matchingJob;
        }

        /// <summary>
        /// The Int32 branch matches the GDG session ID, not the talkgroup. Null or any other type
        /// returns an empty list. The LINQ queries are lazy, so they run when the caller enumerates
        /// them, after the lock has been released.
        /// </summary>
        public IEnumerable<GdsJob> GetJobs(object param)
        {
            IEnumerable<GdsJob> jobsFound = new List<GdsJob>();
            lock (GdsListLock)
            { 
                if (param is Int32)
                {
                    return from x in GdsJobList where x.GdsJobSessionID == (int)(param) select x;
                } 
                if (param is enumGdsState)
                {
                    return (from x in GdsJobList where x.CurrentGdsState == (enumGdsState)param select x);
                }
                if (param is enumFirmwareFlavor)
                {
                    return from x in GdsJobList where x.FirmwareFlavor == (enumFirmwareFlavor)param select x;
                }
                if (param is enumLanguagePack)
                {
                    return from x in GdsJobList where x.LanguagePack == (enumLanguagePack)param select x;
                }
            }
            return jobsFound;

        }

        /// <summary>
        /// Returns false for a missing job, null radio or empty serial. Otherwise the radio is
        /// added, the job is started if it is not STARTED, the radio is registered with PM, and an
        /// XCMP item is queued when PM returns a positive assignment ID. Returns true only when the
        /// radio is still listed and the job is STARTED.
        /// </summary>
        public bool AddRadioToExistingJob(int nGdsTG, DeviceInfo devInfo)
        {
            bool result = true;
            GdsJob gdsJob = GetJob(nGdsTG);
            if (gdsJob == null || devInfo == null || string.IsNullOrEmpty(devInfo.SerialNumber))
            {
                return false;
            }

            // Creates a status object when the radio has none, so the flavor and PM fields below
            // can be written.
            if (devInfo.GdgJobRadioStatusInfo == null)
            {
                devInfo.GdgJobRadioStatusInfo = new GdgJobRadioStatus();
            }
            // The flavor is stored as the GDG number, for example 11 for ENH_SECURE_80MHZ.
            devInfo.GdgJobRadioStatusInfo.FirmwareFlavorType = TranslateEnumFirmwareFlavor(gdsJob.FirmwareFlavor);
            gdsJob.RadioList.Add(devInfo.SerialNumber, devInfo);
            if (enumGdsState.STARTED != gdsJob.CurrentGdsState)
            {
                // Adding a radio is what starts a NEW or READY job, so the first radio triggers
                // the file upload and the broadcast.
                result = StartJob(nGdsTG);
            }

            if (result)
            {

                _logger.Loging(string.Format("FWDL : Radio {0} added to GDG Job for TalkGroup: {1} FirmwareVersion {2} ", devInfo.SerialNumber, gdsJob.GdsTalkGroupID, gdsJob.FirmwareVersion), LogLevel.INFORMATIONAL);

                
                // This event is set as soon as the job is running, before PM registration and
                // before the XCMP item is queued.
                Globals.GdsFwdlXcmpJobRadioEvent.Set();

                try
                {
                    if (gdsJob.DataGroupRadioAssignmentID != -1)
                    {
                        // The job's assignment ID is replaced by the PM result, and both IDs are
                        // copied onto the radio's status. With an ID of -1, PM is skipped, and the
                        // -1 later fails the radio.
                        gdsJob.DataGroupRadioAssignmentID = pmController.AddRemoveRadio(gdsJob, false).Result;

                        devInfo.GdgJobRadioStatusInfo.FwdlGroupDataJobId = gdsJob.GdsTalkGroupID;
                        devInfo.GdgJobRadioStatusInfo.DataGroupRadioAssignmentID = gdsJob.DataGroupRadioAssignmentID;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred deleting failed job from PM for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.ERROR);
                }

                if (devInfo?.SerialNumber != null && devInfo?.RadioID != null)
                {
                    _logger.Loging(string.Format("FWDL : Checking if datagroupassignment is greater than 0 to schedule xcmp message. DataGroupAssignmentID: {0} S/N: {1} ID: {2}", gdsJob.DataGroupRadioAssignmentID.ToString(), devInfo.SerialNumber, devInfo.RadioID), LogLevel.DBG);
                }
                // Only a positive assignment ID leads to XCMP programming. Zero or a negative
                // value, including a skipped or failed PM call, fails the radio with
                // kErrDpFwdlXCMPPowerupDelayExceeded.
                if (gdsJob.DataGroupRadioAssignmentID > 0)
                {
                    if (devInfo?.SerialNumber != null)
                    {
                        _logger.Loging(string.Format("FWDL : About to:  UpdateWorkObjDevInfoGdgJobRadioStatusInfo for  S/N: {0} ", devInfo.SerialNumber), LogLevel.DBG);
                    }

                    ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).UpdateWorkObjDevInfoGdgJobRadioStatusInfo(devInfo);
                    
                    if (devInfo?.SerialNumber != null)
                    {
                        _logger.Loging(string.Format("FWDL : About to: UpdateFWDLJobWithRadioProgress for S/N: {0} ", devInfo.SerialNumber), LogLevel.DBG);
                    }
                    // Sends a first progress reading right after the talkgroup request, so the
                    // server sees the radio in the job.
                    UpdateFWDLJobWithRadioProgressAsync(devInfo, gdsJob); // to update the first reading after TG request

                    XCMPQueueItem xcmpItem = new XCMPQueueItem(gdsJob.FirmwareVersion,
                                                    (UInt16)gdsJob.GdsTalkGroupID,
                                                    devInfo,
                                                    gdsJob.FirmwareFlavor,
                                                    gdsJob.LanguagePackVersion,
                                                    gdsJob.LanguagePack);
                    // The attempt time is stamped at queueing.
                    xcmpItem.LastXcmpProgramAttempt = System.DateTime.Now;
                    _logger.Loging(string.Format("FWDL : About to AddXcmpQueueItemToXcmpJobList: Radio {0} to XCMPQueue:  FirmwareVersion {1} ", devInfo.SerialNumber, gdsJob.FirmwareVersion), LogLevel.DBG);
                    ASTRO_FWDL_XCMPManager.AddXcmpQueueItemToXcmpJobList(xcmpItem, _logger);
                }
                else
                {
                    _logger.Loging(string.Format("FWDL : Failing radio because datagroupassignment is less than or equal to 0. DataGroupAssignmentID: {0} S/N: {1} ID: {2}", gdsJob.DataGroupRadioAssignmentID.ToString(), devInfo.SerialNumber, devInfo.RadioID), LogLevel.DBG);
                    RadioJobFailed(devInfo, CommonErrorCode.kErrDpFwdlXCMPPowerupDelayExceeded);
                }

            }
            else
            {
                // A failed start fails the whole job, including this radio, which was already
                // added. Later radios cannot join it while it stays failed.
                FailJob(nGdsTG); //invalidate job and all radios in job list - reject no more radios
            }

            // Also false when the start succeeded but a later step removed the radio, for example
            // through a failure report.
            return gdsJob.RadioList.ContainsKey(devInfo.SerialNumber)
                && enumGdsState.STARTED == gdsJob.CurrentGdsState;
        }

        /// <summary>
        /// Attaches a radio restored after a restart without starting the job or calling PM. An
        /// XCMP item is queued only when the talkgroup XCMP step had not completed. Returns false
        /// when the job is missing or when adding or queueing throws.
        /// </summary>
        public bool AddRecreatedRadioToExistingJob(AstroOtapProxyWorkObject workObj, int jobID)
        {
            bool result = false;
            GdsJob gdsJob = GetJob(jobID);
            if (gdsJob != null)
            {
                DeviceInfo recreatedDevinfo = new DeviceInfo();
                
                try
                {
                    // If cloning throws, a blank DeviceInfo is used, and it is listed under its
                    // own serial.
                    recreatedDevinfo = recreatedDevinfo.CloneDevInfo(workObj.DevInfo);
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred when copying Device Information on restarting the DP for Radio S/N: {0} ID: {1}", recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID), LogLevel.ERROR);

                }

                try
                {   
                    // The clone is listed, so later updates to the work object's DevInfo do not
                    // change this entry through the clone.
                    gdsJob.RadioList.Add(recreatedDevinfo.SerialNumber, recreatedDevinfo);

                    // An empty IsFwdlTalkgroupXcmpCompleted counts as not completed.
                    if (!workObj.JobSummary.IsFwdlTalkgroupXcmpCompleted.GetValueOrDefault())
                    {
                        XCMPQueueItem xcmpItem = new XCMPQueueItem(gdsJob.FirmwareVersion,
                                                    (UInt16)gdsJob.GdsTalkGroupID,
                                                    recreatedDevinfo,
                                                    gdsJob.FirmwareFlavor,
                                                    gdsJob.LanguagePackVersion,
                                                    gdsJob.LanguagePack);
                        xcmpItem.LastXcmpProgramAttempt = System.DateTime.Now;
                        ASTRO_FWDL_XCMPManager.AddXcmpQueueItemToXcmpJobList(xcmpItem, _logger);
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred when adding to XCMPList on restarting the DP for Radio S/N: {0} ID: {1}", recreatedDevinfo.SerialNumber, recreatedDevinfo.RadioID), LogLevel.ERROR);

                }
            }
            return result;

        }

        /// <summary>
        /// Removes a radio from its job's list and from the XCMP job list. For CANCEL or MONITOR,
        /// it also sends a cancel XCMP when the radio had locked on. It then clears the radio's
        /// files and PM assignment. When the job becomes empty, a CANCELED job is deleted, and a
        /// STARTED job is stopped and then deleted. Returns false for a missing job, null radio or
        /// empty serial.
        /// </summary>
        public bool RemoveRadioFromExistingJob(int nGdsTG, DeviceInfo devInfo, enumGdsQueuedJobType GdsJobQueueType)
        {
            DeviceInfo tempDevInfo;
            GdsJob gdsJob = GetJob(nGdsTG);
            if (gdsJob == null || devInfo == null || string.IsNullOrEmpty(devInfo.SerialNumber))
            {
                return false;
            }

            if (gdsJob.RadioList.ContainsKey(devInfo.SerialNumber))
            {
                // Existing comment covers why; note that the CloneDevInfo result replaces devInfo,
                // so the rest of the method works on the stored radio's status, not the caller's.
                if (GdsJobQueueType == enumGdsQueuedJobType.CANCEL) //cancel request, need to clone the radio info from the RadioList to get radio job status info for reset xcmp message
                {
                    // TryGetValue cannot miss here, because ContainsKey was just checked.
                    gdsJob.RadioList.TryGetValue(devInfo.SerialNumber, out tempDevInfo);
                    devInfo = devInfo.CloneDevInfo(tempDevInfo);
                }

                gdsJob.RadioList.Remove(devInfo.SerialNumber);

                // An XCMP item with the same job fields as when it was queued is used to find and
                // remove the radio's pending entry.
                XCMPQueueItem xcmpItem = new XCMPQueueItem(gdsJob.FirmwareVersion,
                                                    (UInt16)gdsJob.GdsTalkGroupID,
                                                    devInfo,
                                                    gdsJob.FirmwareFlavor,
                                                    gdsJob.LanguagePackVersion,
                                                    gdsJob.LanguagePack);
                ASTRO_FWDL_XCMPManager.RemoveXcmpQueueItemFromXcmpJobList(xcmpItem);

                IWorkObject iWorkObj = new AstroOtapProxyWorkObject(ConnectionMethod.HTTP);
                // Replaces the placeholder with the buffered work object for this radio. The
                // result may be null when the radio is not buffered.
                iWorkObj = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(xcmpItem.FwdlRadioDeviceInfo);
                
                // send Radio_ResetChannel xcmp message for cancel and failed job, can still be heard in GDG
                if (GdsJobQueueType == enumGdsQueuedJobType.CANCEL || GdsJobQueueType == enumGdsQueuedJobType.MONITOR)
                {
                    try
                    {
                        // && binds tighter than ||, so the message is sent either when the status
                        // says the talkgroup XCMP completed or when the buffered work object has a
                        // pending XCMP task.
                        if (devInfo?.GdgJobRadioStatusInfo != null && devInfo.GdgJobRadioStatusInfo.IsXcmpTalkGroupCompleted
                           || (iWorkObj != null && ((AstroOtapProxyWorkObject)iWorkObj).pendingXcmpTask)) //radio has locked on to tg for fwdl
                        {
                            ASTRO_FWDL_XCMPManager.AddXcmpQueueItemForCancelFirmwareDownloadToXcmpJobList(xcmpItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(string.Format("FWDL : Exception occurred sending reset XCMP for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.ERROR);
                    }
                } 

                if (iWorkObj != null)
                {
                    // Files are cleared only when a buffered work object exists, because the file
                    // names come from its JobUuid and file info.
                    ClearFiles((AstroOtapProxyWorkObject)iWorkObj);
                } 

                try
                {
                    // Only a positive assignment ID is removed from PM. The returned value
                    // replaces the job's ID.
                    if (gdsJob.DataGroupRadioAssignmentID > 0)
                    {
                        gdsJob.DataGroupRadioAssignmentID = pmController.AddRemoveRadio(gdsJob, true).Result;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred deleting failed job from PM for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.ERROR);

                }

                _logger.Loging(string.Format("FWDL : Radio, Serial Number: {0} removed from GDG Job ", devInfo.SerialNumber), LogLevel.INFORMATIONAL);
            }

            // This also runs when the serial was not in the list, so a call for an unknown radio
            // can still stop and delete an empty job.
            if (gdsJob.RadioList.Count == 0)
            {
                if (gdsJob.CurrentGdsState == enumGdsState.CANCELED)
                {
                    DeleteJob(nGdsTG);
                }
                else if (gdsJob.CurrentGdsState == enumGdsState.STARTED)
                {
                    // The job is deleted only after the broadcast stops. DeleteJob still requires
                    // CANCELED or COMPLETE, so a job that stays STARTED is kept.
                    if (StopJob(nGdsTG))
                    {
                        DeleteJob(nGdsTG);
                    }
                }
            }

            // Returns true whenever the serial is absent afterwards, including when it was never
            // listed.
            return !gdsJob.RadioList.ContainsKey(devInfo.SerialNumber);
        }

        /// <summary>
        /// Finds the first job holding the radio's serial and removes the radio from it. The lock
        /// is released before the removal runs. When no job holds it, talkGroup stays 0, so the
        /// removal looks up talkgroup 0 and returns false unless a job is listed there.
        /// </summary>
        public bool RemoveRadio(DeviceInfo devInfo, enumGdsQueuedJobType GdsJobQueueType)
        {
            int talkGroup = 0;
            lock (GdsListLock)
            {
                foreach (GdsJob job in GdsJobList)
                {
                    if (devInfo != null && !string.IsNullOrEmpty(devInfo.SerialNumber) && job.RadioList.ContainsKey(devInfo.SerialNumber))
                    {
                        talkGroup = job.GdsTalkGroupID;
                        break;
                    }
                }
            }
            return RemoveRadioFromExistingJob(talkGroup, devInfo, GdsJobQueueType);
        }

        /// <summary>
        /// The stored radio is replaced only when it is already in the job. The PM removal and the
        /// progress update run whether or not it was found. Returns false for an unknown job, an
        /// empty serial or an unlisted radio.
        /// </summary>
        public bool UpdateGdgJobRadioState(int nGdsTG, DeviceInfo devInfo)
        {
            bool bRadioFound = false;

            GdsJob gdsJob = GetJob(nGdsTG);

            if (gdsJob == null || string.IsNullOrEmpty(devInfo.SerialNumber))
            {
                return bRadioFound;
            }
            //For radios not already part of group list - not added
            if (gdsJob.RadioList.ContainsKey(devInfo.SerialNumber))
            {
                gdsJob.RadioList[devInfo.SerialNumber] = devInfo;

                bRadioFound = true;
            }

            // A radio that is COMPLETED, TRANSFERRED or FAILED no longer needs the data group, so
            // the job is removed from PM for every one of these states unless its ID is -1.
            if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.COMPLETED || devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.TRANSFERRED || devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.FAILED)
            {
                try
                {
                    if (gdsJob.DataGroupRadioAssignmentID != -1)
                    {
                        _ = pmController.AddRemoveRadio(gdsJob, true).Result;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("FWDL : Exception occurred deleting Failed, Completed, or Transferred Job from PM for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.ERROR);

                }
            }

            // Always forwards the radio's state, so the server sees every transition, including
            // failures.
            UpdateFWDLJobWithRadioProgressAsync(devInfo, gdsJob);

            return bRadioFound;
        }

        /// <summary>
        /// Does nothing when the radio has no buffered work object. Otherwise the error code is set
        /// synchronously, and the upload runs in a background task. The catch only covers
        /// scheduling the task; exceptions thrown inside UploadErrorCodeAsync stay on that task.
        /// </summary>
        public void RadioJobFailed(DeviceInfo devInfo, CommonErrorCode errCode)
        {
            AstroOtapProxyWorkObject proxyWorkObj = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(devInfo);


            if (proxyWorkObj != null)
            {
                proxyWorkObj.ErrorCode = errCode;
                try
                {
                    Task.Run(() => UploadErrorCodeAsync(proxyWorkObj));
                }
                catch (Exception ex)
                {
                    _logger.Loging(string.Format("Error occurred when failing job for Radio S/N: {0} ID: {1}", proxyWorkObj.DevInfo.SerialNumber, proxyWorkObj.DevInfo.RadioID), LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Acts only when the work item has a JobUuid. The serial is converted in place on the
        /// shared work object before the error code is uploaded. A normal job's radio is then
        /// removed with MONITOR, which can send a cancel XCMP; a restart job's work item is removed
        /// from the manager instead. Exceptions are rethrown unchanged.
        /// </summary>
        public void UploadErrorCodeAsync(Pritatro.Common.CommonEntity.IWorkObject workItem)
        {
            try
            {

                if (!string.IsNullOrEmpty(workItem.JobUuid))
                {

                    ((workItem as AstroOtapProxyWorkObject)).DevInfo.SerialNumber = GdsJobsQueue.ConvertSerialNumberToUniCode(((workItem as AstroOtapProxyWorkObject)).DevInfo.SerialNumber, _logger);

                    _dpJobService.UploadErrorCode(workItem, workItem.ErrorCode);
                    if ((workItem as AstroOtapProxyWorkObject)?.DevInfo?.SerialNumber != null)
                    {
                        _logger.Loging(string.Format("After UploadErrorCode (dpJobService) for Radio S/N: {0}", (workItem as AstroOtapProxyWorkObject).DevInfo.SerialNumber), LogLevel.DBG);
                    }

                    //if the job is a fwdl restart job then we should leave it in the buffer, otherwise clear it out to free memory.
                    if (!(workItem as AstroOtapProxyWorkObject).DevInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob)
                    {
                        // MONITOR requests a cancel XCMP for radios that had locked on, then
                        // clears files and the PM assignment.
                        RemoveRadio((workItem as AstroOtapProxyWorkObject).DevInfo, enumGdsQueuedJobType.MONITOR);
                    }
                    

                    if ((workItem as AstroOtapProxyWorkObject).DevInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob)
                    {
                        ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).RemoveWorkItemForFwdlCancelledOrFailedJob(workItem as AstroOtapProxyWorkObject);
                    }

                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A job with no radios counts as all transferred and returns true.
        /// </summary>
        public bool checkIfAllRadiosAreInTransferredState(GdsJob job)
        {
            bool allRadiosTransferred = true;
            foreach (KeyValuePair<string, DeviceInfo> devInfo in job.RadioList)
            {
                if (devInfo.Value.GdgJobRadioStatusInfo.RadioJobState != GdgJobRadioState.TRANSFERRED)
                {
                    allRadiosTransferred = false;
                    break;
                }

            }

            return allRadiosTransferred;
        }

        /// <summary>
        /// Runs synchronously under ProgressUpdateLock and does nothing when the radio is not
        /// buffered. A FAILED radio is handed to RadioJobFailed. Otherwise a request is built and
        /// sent, and the job may then be stopped or a reset queued. Note that a COMPLETED radio
        /// without an updated codeplug is rewritten to TRANSFERRED on the caller's DeviceInfo
        /// before the upload.
        /// </summary>
        public void UpdateFWDLJobWithRadioProgressAsync(DeviceInfo devInfo, GdsJob job)
        {
            lock (ProgressUpdateLock)
            {
                UpdateDPJobData reqData;
                AstroOtapProxyWorkObject proxyWorkObj = new AstroOtapProxyWorkObject(ConnectionMethod.HTTP);
                proxyWorkObj = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(devInfo);
                _logger.Loging(string.Format("FWDL: Updating FWDL Job with progress for Radio SN {0} ID: {1}", proxyWorkObj?.DevInfo?.SerialNumber, proxyWorkObj?.DevInfo?.RadioID), LogLevel.INFORMATIONAL);
                if (proxyWorkObj != null)
                {
                    // This request is used only for the timestamp decode below; the non-failed
                    // path replaces it with the request built by the work item manager.
                    reqData = new UpdateDPJobData(ConnectionMethod.HTTP)
                    {
                        JobUuid = proxyWorkObj.DevInfo.GdgJobRadioStatusInfo.ServerJobGuid,
                        TimeStamp = proxyWorkObj.DevInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp
                    };
                    
                    try
                    {
                        // The first eight bytes of TimeStamp are read as an Int64 binary DateTime.
                        // Any failure, such as a null or short array, is only logged, and the
                        // update continues.
                        DateTime timestamp = DateTime.FromBinary(BitConverter.ToInt64(reqData.TimeStamp, 0));
                        string timestampString = $"{timestamp.Year}-{timestamp.Month:D2}-{timestamp.Day:D2} {timestamp.Hour:D2}:{timestamp.Minute:D2}:{timestamp.Second:D2} {timestamp.Millisecond:D3}";
                    }
                    catch(Exception exTime)
                    {
                        _logger.Loging(string.Format("FWDL Debug Timestamp stuff error: {0} {1}", exTime , exTime.Source), LogLevel.ERROR);
                    }
                    if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.FAILED)
                    {
                        // The failure is reported with the radio's own FailureErrorCode, and no
                        // progress request is sent.
                        RadioJobFailed(devInfo, devInfo.GdgJobRadioStatusInfo.FailureErrorCode);
                        return;
                    }
                    else
                    {
                        // The request is rebuilt from the buffered work object before the state
                        // rewrite and flag changes below are applied to it.
                        reqData = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).CreateJobRequestForFwdl(proxyWorkObj);
                        if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.COMPLETED && devInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated == false)
                        {
                            // A codeplug that is not yet updated means only the transfer is done.
                            // Because of this rewrite, the COMPLETED branches below only ever see
                            // radios whose codeplug is updated.
                            devInfo.GdgJobRadioStatusInfo.RadioJobState = GdgJobRadioState.TRANSFERRED;
                        }

                        if (devInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob)
                        {
                            reqData.UpdateRequest.IsFwdlRestartJob = devInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob;
                            // The codeplug flag comes from the buffered work object, not from the
                            // devInfo argument.
                            reqData.UpdateRequest.IsFWDLCodeplugWriteComplete = proxyWorkObj.DevInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated;
                        }
                        if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.COMPLETED && devInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated)
                        {
                            // A null FwdlGroupDataJobId tells the server the radio has left the
                            // group job.
                            reqData.UpdateRequest.isGdgJobCompleted = true;
                            reqData.UpdateRequest.FwdlGroupDataJobId = null; //Reset group data job id because the job is completed
                        }
                        try
                        {
                            // Upload errors are logged, and processing continues, so the stop and
                            // reset steps still run.
                            _logger.Loging(string.Format("FWDL: Attempting to update download progress on server for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.INFORMATIONAL);
                            ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).UpdateFWDLWithRadioProgress(proxyWorkObj, reqData);
                        }
                        catch (Exception ex)
                        {
                            _logger.Loging(string.Format("FWDL: Exception occurred updating download progress on server for Radio S/N: {0} ID: {1}", devInfo.SerialNumber, devInfo.RadioID), LogLevel.ERROR);
                        }

                        if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.TRANSFERRED)
                        {
                            // The broadcast is stopped once every listed radio is TRANSFERRED.
                            // StopJob's result is ignored, and the job state is left unchanged.
                            if (checkIfAllRadiosAreInTransferredState(job))
                            {
                                StopJob(job.GdsTalkGroupID);
                            }
                        }
                        else if (devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.COMPLETED)
                        {
                            GdsJobsQueueItem theQueueItem = new GdsJobsQueueItem(devInfo.SerialNumber, job.FirmwareFlavor, job.FirmwareVersion, job.LanguagePack, job.LanguagePackVersion, enumGdsQueuedJobType.RESET, devInfo, null, null);
                            // The reset is queued only while both the listener and monitor threads
                            // are alive; otherwise it is dropped.
                            if (GdsJobsQueue.bGdsListenerThreadAlive && GdsJobsQueue.bGdsMonitorThreadAlive)
                            {
                                //if done with codeplug programming, send reset through radio queue
                                GdsJobsQueue.EnqueueGdsJob(theQueueItem);
                                Globals.GdsJobRadioEvent.Set();
                            }

                        }
                        if(devInfo.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.COMPLETED && devInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated)
                        {
                            var serverJob = ((IDPWorkItemManager)_serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(devInfo);
                            if(serverJob != null)
                            {
                                // A completed radio's work item is looked up again and removed,
                                // which frees it from the buffered list.
                                _serviceFactory.GetWorkItemManager().RemoveWorkItem((IWorkObject)serverJob);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes a radio's cached and staged files. The upload cache file is at
        /// ProxyFolder/uploadRetryProxyCacheFiles/&lt;JobUuid&gt;.pcp; for example, JobUuid "abc"
        /// gives "abc.pcp". The BBF image named in the PBA file is deleted, followed by the PBA
        /// file itself, the device info file and any temporary packages for the JobUuid.
        /// </summary>
        private void ClearFiles(AstroOtapProxyWorkObject item)
        {
            _logger.Loging("End Processing: Clear Files.", LogLevel.DBG);

            string fqFileName = Path.Combine(Pritatro.Executor.CommonUtility.EnvironmentHelper.ProxyFolder,
                                        "uploadRetryProxyCacheFiles",
                                        item.JobUuid + ".pcp");
            if (File.Exists(fqFileName))
                File.Delete(fqFileName);
            // Runs whether or not the file existed, so the cache list drops the name either way.
            CacheUploadFileList.RemoveUploadCacheFile(fqFileName);

            if (item.HavePBA)
            {
                if (item.PbaFileInfo.Exists)
                {
                    //Delete BBF file in PBA object.
                    try
                    {
                        PbaObject pbaObj = PbaObject.DeserializeFrom(item.PbaFileInfo.FullName);
                        // Only the first BBF file set, and only its first file item, is deleted.
                        if (pbaObj.FileSetList.Count(m => m.Name == "BBF") > 0)
                        {
                            FileSet bbfFileSet = pbaObj.FileSetList.First(m => m.Name == "BBF");
                            if (bbfFileSet.FileItemsList.Count > 0 && File.Exists(bbfFileSet.FileItemsList[0].FilePath))
                            {
                                File.Delete(bbfFileSet.FileItemsList[0].FilePath);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(string.Format("FWDL : Exception occurred clearing FW files"), LogLevel.ERROR);
                    }


                    // This delete is outside the try, so it runs even when reading the BBF entry
                    // failed, and an exception here propagates to the caller.
                    File.Delete(item.PbaFileInfo.FullName);
                }
            }

            if (item.HaveDeviceInfo)
            {
                if (item.DeviceFileInfo.Exists)
                    File.Delete(item.DeviceFileInfo.FullName);
            }
            
            PackagesDepository _radioPackages = _packagesDepository;
            if (_radioPackages != null)
            {
                // Temporary packages are keyed by JobUuid, so an empty ID skips the cleanup.
                if (!string.IsNullOrEmpty(item.JobUuid))
                {
                    _radioPackages.ClearTemporary(item.JobUuid);
                }
                    
            }
        }
        /// <summary>
        /// For an existing talkgroup, only the security URI is replaced and the availability is
        /// left unchanged. A new talkgroup is added with the given availability and URI.
        /// </summary>
        public void SetTalkGroupValues(int talkgroup,
            TalkgroupAvailability avail, string securitygroupRefUri)
        {
            TalkgroupValues temp = new TalkgroupValues(avail, securitygroupRefUri);

            lock (TalkGroupListLock)
            {
                if (Talkgroups.ContainsKey(talkgroup))
                {
                    Talkgroups[talkgroup].securitygroupRefUri = temp.securitygroupRefUri;
                }
                else
                {
                    Talkgroups.Add(talkgroup, temp);
                }
            }
        }

        /// <summary>
        /// Unknown talkgroups are ignored; for example, talkgroup 0 returned when none was
        /// Available changes nothing unless 0 is a key.
        /// </summary>
        public void SetTalkGroupAvailability(int talkgroup,
            TalkgroupAvailability avail)
        {
            lock (TalkGroupListLock)
            {
                if (Talkgroups.ContainsKey(talkgroup))
                {
                    Talkgroups[talkgroup].availability = avail;
                }
            }
        }
    }
}
