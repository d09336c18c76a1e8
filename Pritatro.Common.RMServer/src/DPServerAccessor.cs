/*
 * Wraps calls to a remote RM server for DP write jobs. Each public method opens its own RMClient
 * channel, makes one or a few server calls, and closes the channel in a finally block, so no
 * channel outlives the call. Most methods use DoOpenChannel from the base class, while a few open
 * an explicit HTTP or HTTPS channel. Failure handling differs per method: some log and rethrow,
 * some replace the error with a CommonException carrying ConnectionLost, and some log and return
 * null, false or a partial list, so callers must check for those values. FinishJob and
 * UpdateFWDLProgressJob may first upload PBA data and put the returned file UUID into the same
 * update request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.UIController;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// Inherits channel handling, logging and the package depository from
    /// ExecutorJobServiceAccessor and its RMServerUtility base; every server call goes through the
    /// Methods object of an RMClient.
    /// </summary>
    internal class DPServerAccessor : ExecutorJobServiceAccessor, IDPServerAccessor
    {

        /// <summary>
        /// Private reference to the configuration passed to the constructor; in this class only
        /// ListPendingDPJobs reads it, for WorkItemMaxCount, and a null value makes that method
        /// skip paging entirely.
        /// </summary>
        private readonly AppConfiguration appConfiguration;

        public DPServerAccessor(ChannelManagement channelManagement, GUIClientManager guiClientManager,
            PackagesDepository packagesDepository, AppConfiguration appConfiguration, ICommonLog logger)
            : base(channelManagement, guiClientManager, packagesDepository, appConfiguration, logger)
        {
            this.appConfiguration = appConfiguration;
        }

        /// <summary>
        /// Delete one write jobs for DP with Wrong object name.
        /// </summary>
        /// <param name="jobUuid">Job UUID.</param>
        /// <param name="taskUuid">Write Task UUID.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <returns>Returns To DP UIDL.</returns>
        public byte[] DeleteCompletedTaskFromJob(Guid jobUuid, Guid taskUuid, int sessionId)
        {
            // server starts as null so the finally block can pass it to CloseChannel even when
            // DoOpenChannel throws before assigning it.
            RMClient server = null;

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();

                return server.Methods.DPDeleteCompletedWriteTask(jobUuid, taskUuid, sessionId);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in DeleteCompletedTaskFromJob() - {0}", ex), LogLevel.L6);
                // The original exception is rethrown after logging, so callers see the real
                // failure rather than a null result.
                throw;
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Get all jobs for DP that are in pending isSchedule.
        /// </summary>
        /// <param name="connectionMethods">connection Methods.</param>
        /// <returns>Return a List collection of JobSummary for DP.</returns>
        public List<JobSummary> ListPendingDPJobs(int connectionMethods)
        {
            RMClient server = null;
            List<JobSummary> resultList = new List<JobSummary>();

            // Fixed page size for the paged server query; together with WorkItemMaxCount it
            // decides how many pages are requested.
            const int PageSize = 128;

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();

                if (appConfiguration != null)
                {
                    // Pages are requested starting at Globals.pageIndex while the first item index
                    // of the page is below WorkItemMaxCount. If the loop starts at 0 with
                    // WorkItemMaxCount 300 and every page full, pages 0, 1 and 2 are fetched
                    // (first indexes 0, 128, 256) and page 3 (384) is not, so the result can
                    // exceed the limit by up to one page, giving 384 items here.
                    for (int pageIndex = Globals.pageIndex; pageIndex * PageSize < appConfiguration.WorkItemMaxCount; pageIndex++)
                    {
                        resultList.AddRange(server.Methods.ListPendingDPJobs(connectionMethods, pageIndex, PageSize));

                        // A short page ends paging early: the running total is compared with the
                        // count that full pages would give through this page. Starting at 0, if
                        // page 1 returns 40 items the total is 168, which is below 256, so the
                        // loop stops.
                        if (resultList.Count < (pageIndex + 1) * PageSize)
                        {
                            break;
                        }
                    }
                }

                // Count is nonzero only when the loop ran, which requires appConfiguration to be
                // non-null, so reading WorkItemMaxCount in this log line is covered by that check.
                if (resultList.Count > 0)
                {
                    _logger.Loging(
                        string.Format("[OTAP limit] ListPendingDPJobs(). Downloaded Jobs : {0} / {1}", resultList.Count, appConfiguration.WorkItemMaxCount),
                        LogLevel.L4);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged but not rethrown; the method returns whatever pages were
                // collected before the failure, possibly none, so an empty list does not tell "no
                // jobs" apart from a lost connection.
                _logger.Loging(string.Format("Exception in ListPendingDPJobs(): {0}", ex), LogLevel.L6);
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }

            return resultList;
        }

        /// <summary>
        /// Get all jobs for DP that are in running isSchedule.
        /// </summary>
        /// <returns>Return a List collection of JobSummary for DP.</returns>
        public List<JobSummary> ListRunningOtapJobs()
        {
            RMClient server = null;
            List<JobSummary> resultList = new List<JobSummary>();

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                // On success the server's list replaces the empty default; on failure the
                // exception is logged and replaced by a CommonException with ConnectionLost, so
                // callers never get a partial result.
                resultList = server.Methods.ListRunningOtapJobs();
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Server connection exception occurred when getting running OTAP jobs - {0}", ex), LogLevel.L6);
                throw new CommonException(CommonErrorCode.ConnectionLost);
            }
            finally
            {
                _logger.Loging("CloseChannel(server)", LogLevel.L3);
                CloseChannel(server);
            }

            return resultList;
        }

        /// <summary>
        /// Sends the job UUID and timestamp to the server's MoveDpJobToPending; since any failure
        /// is turned into a CommonException with ConnectionLost, a null result can only come from
        /// the server's own answer.
        /// </summary>
        public JobStatusUpdateResult MoveDpJobToPending(Guid jobUuid, byte[] timeStamp)
        {
            RMClient server = null;
            JobStatusUpdateResult result = null; 

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                result = server.Methods.MoveDpJobToPending(jobUuid, timeStamp);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Server connection exception occurred when getting moving Running job to Pending - {0}", ex), LogLevel.L6);
                throw new CommonException(CommonErrorCode.ConnectionLost);
            }
            finally
            {
                _logger.Loging("CloseChannel(server)", LogLevel.L3);
                CloseChannel(server);
            }

            return result;
        }


        /// <summary>
        /// Get all running FWDL jobs for DP.
        /// </summary>
        /// <returns>Return a List collection of JobSummary for DP.</returns>
        public List<JobSummary> ListRunningFwdlDPJobs()
        {
            RMClient server = null;
            List<JobSummary> resultList = new List<JobSummary>();

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                // Same pattern as ListRunningOtapJobs: on failure the list is discarded and a
                // CommonException with ConnectionLost is thrown.
                resultList = server.Methods.ListRunningFwdlDPJobs();
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("FWDL : Server connection exception occurred when getting active FWDL jobs - {0} ", ex), LogLevel.L6);
                throw new CommonException(CommonErrorCode.ConnectionLost);
            }
            finally
            {
                _logger.Loging("CloseChannel(server)", LogLevel.L3);
                CloseChannel(server);
            }

            return resultList;
        }

        /// <summary>
        /// Get the job summary of a DP job.
        /// </summary>
        /// <param name="jobUuid">Job UUID.</param>
        /// <returns>Return the JobSummary, or null on failure.</returns>
        public JobSummary GetJobSummaryForDP(Guid jobUuid)
        {
            RMClient server = null;
            JobSummary job = null;
            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                job = server.Methods.GetJobSummaryForDP(jobUuid);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a null return means either the server
                // returned null or the call failed.
                _logger.Loging(string.Format("Exception in GetJobSummaryForDP() - {0}", ex), LogLevel.L6);
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }

            return job;
        }

        /// <summary>
        /// Get all the pending and scheduling jobs that is assigned to wired DPWriteManager.
        /// </summary>
        /// <returns>All the pending and scheduling jobs</returns>
        public List<JobSummary> ListWiredPendingAndSchedulingDPJob()
        {
            RMClient server = null;
            List<JobSummary> list = null;

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                list = server.Methods.ListWiredPendingAndSchedulingDPJob();
            }
            catch (Exception ex)
            {
                // As in GetJobSummaryForDP, failures are swallowed; the method then returns null,
                // not an empty list, so callers must check for null.
                _logger.Loging(string.Format("Exception in ListWiredPendingAndSchedulingDPJob() - {0}", ex), LogLevel.L6);
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }
            return list;
        }

        /// <summary>
        /// Query pending job in DataPortability scenario.
        /// </summary>
        /// <param name="idType">The device id type. It could be Object name or RadioID.</param>
        /// <param name="idList">The id collection.</param>
        /// <returns>The query result list.</returns>
        public List<DPJobQueryResult> QueryJobForDevice(DeviceIDType idType, List<string> idList)
        {
            RMClient server = null;

            try
            {
                // Opens an explicit HTTP channel with these fixed arguments instead of using
                // DoOpenChannel.
                server = OpenChannel(ChannelType.HTTP, "", "", "", 0, true, "");

                var records = server.Methods.QueryPendingDPJobByID(idType, idList);
                // A null or empty answer is only logged at L6 and is still returned as is, so
                // callers can receive null; actual exceptions are logged and rethrown.
                if (records == null || records.Count == 0)
                {
                    _logger.Loging("Server Error: DPJobQueryResult == null, something wrong in the server", LogLevel.L6);
                }

                return records;
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in QueryJobForDevice() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Download the RM file content.
        /// </summary>
        /// <param name="fileUUID">The file's uuid.</param>
        /// <returns>Return the RM file content.</returns>
        public byte[] GetRMFileContent(string fileUUID)
        {
            RMClient server = null;

            try
            {
                server = OpenChannel(ChannelType.HTTPS, "", "", "", 0, true, "");
                // Delegates to the base overload that takes the client by ref, so the finally
                // block closes whichever client that overload leaves in server. This method uses
                // HTTPS, whereas DownloadLastPBA makes the same call over HTTP; both return null
                // on any exception.
                return GetRMFileContent(ref server, fileUUID, false);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in DownloadLastPBA() - {0}", ex), LogLevel.L6);
                return null;
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Download xpba/Vlp content for DP job.
        /// </summary>
        /// <param name="pbaFileUuid">The file UUID of xpba or Vlp file.</param>
        /// <param name="taskType">The task type.</param>
        /// <returns>The file content.</returns>
        public byte[] DownloadLastPBA(string pbaFileUuid, TaskOpType taskType)
        {
            RMClient server = null;

            try
            {
                server = OpenChannel(ChannelType.HTTP, "", "", "", 0, true, "");
                // Same download path as GetRMFileContent(string) but over an HTTP channel; any
                // failure is logged and yields null.
                return GetRMFileContent(ref server, pbaFileUuid, false);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in DownloadLastPBA() - {0}", ex), LogLevel.L6);
                return null;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Finish the task
        /// </summary>
        /// <param name="dpJobData">Information about DP job.</param>
        public void FinishJob(UpdateDPJobData dpJobData)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();

                // The three branches differ in what is sent as the update request: an identical
                // write finishes with a null request, a transfer to completed status sends
                // UpdateRequest unchanged without uploading PBA data, and any other finish first
                // uploads XpbaData when it is present.
                if (dpJobData.IsIdenticalWrite)
                {
                    server.Methods.DPFinishJob(new Guid(dpJobData.JobUuid), dpJobData.TimeStamp, null);
                }
                else if (dpJobData.IsTransferJobToCompleteStatus)
                {
                    server.Methods.DPFinishJob(new Guid(dpJobData.JobUuid), dpJobData.TimeStamp, dpJobData.UpdateRequest);
                }
                else
                {
                    if (dpJobData.XpbaData != null)
                    {
                        // The PBA data is stored as an RM file tied to the job over the same open
                        // channel, and its returned UUID is written into UpdateRequest.FileUuid
                        // before DPFinishJob, so the finish request refers to the uploaded file;
                        // the new FileUuid also stays on the caller's dpJobData.
                        dpJobData.UpdateRequest.FileUuid = AddRMFile(server, new Guid(dpJobData.JobUuid), FileType.PBA, dpJobData.XpbaData);
                    }

                    server.Methods.DPFinishJob(new Guid(dpJobData.JobUuid), dpJobData.TimeStamp, dpJobData.UpdateRequest);
                }
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in FinishJob() - {0}", ex), LogLevel.L6);
                // Any failure, including a JobUuid string that new Guid cannot parse, is logged
                // and rethrown.
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Extract the file with specified file name from a zip file.
        /// </summary>
        /// <param name="file">The file name.</param>
        /// <param name="name">The specified file named to extract.</param>
        /// <returns>The file name.</returns>
        private string ExtractFileByName(string file, string name)
        {
            // Extracts the first zip entry whose full path ends with name into the system temp
            // folder and returns the written path, or null when no entry matches.
            string tempPath = Path.GetTempPath();
            string outPutFile = null;

            using (ZipArchive zsVAZip = System.IO.Compression.ZipFile.OpenRead(file))
            {
                foreach (var entry in zsVAZip.Entries)
                {
                    // The suffix test ignores case, so name "a.wav" matches "Sounds/A.WAV" and
                    // also "Sounds/XA.WAV"; the break means only the first matching entry is
                    // extracted.
                    if (entry.FullName.ToUpperInvariant().EndsWith(name.ToUpperInvariant(), StringComparison.OrdinalIgnoreCase))
                    {
                        // entry.Name drops the folder part, so "Sounds/A.WAV" is written as A.WAV
                        // directly in the temp folder, and the true argument overwrites any file
                        // already there.
                        outPutFile = Path.Combine(tempPath, entry.Name);
                        System.IO.Compression.ZipFileExtensions.ExtractToFile(entry, outPutFile, true);
                        break;
                    }
                }
            }

            return outPutFile;
        }

        /// <summary>
        /// Lock the write job for writing.
        /// </summary>
        /// <param name="jobInfo">The job needed to lock.</param>
        /// <returns>Return the status of the result.</returns>
        public bool LockJob(ExecutorJobBase jobInfo)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();
                _logger.Loging("Start Lock DP Job: " + jobInfo.JobUuid.ToString(), LogLevel.L3);
                // Returns the server's lock answer directly; failures, including a null jobInfo
                // after the channel is opened, are logged and rethrown.
                return server.Methods.DPLockJob(jobInfo.JobUuid, jobInfo.TimeStamp);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in LockJob() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Unlock the write job for writing.
        /// </summary>
        /// <param name="jobInfo">The job needed to unlock.</param>
        public void UnlockJob(ExecutorJobBase jobInfo)
        {
            RMClient server = null;
            try
            {
                server = DoOpenChannel();
                _logger.Loging("Start Unlock DP Job: " + jobInfo.JobUuid.ToString(), LogLevel.L3);
                // Sends the same UUID and timestamp pair as LockJob; nothing is returned, so a
                // failed unlock shows up only as an exception.
                server.Methods.DPUnlockJob(jobInfo.JobUuid, jobInfo.TimeStamp);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in UnlockJob() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Start Executing DP job
        /// </summary>
        /// <param name="jobInfo">The Job info</param>
        public JobStatusUpdateResult StartExecutingJob(ExecutorJobBase jobInfo, bool autoRevertJobStatus = true)
        {
            RMClient server = null;
            try
            {
                server = DoOpenChannel();
                _logger.Loging("Start Executing DP Job: " + jobInfo.JobUuid.ToString(), LogLevel.L3);
                // autoRevertJobStatus defaults to true and is forwarded unchanged to DPStartJob
                // together with the job UUID and timestamp.
                return server.Methods.DPStartJob(jobInfo.JobUuid, jobInfo.TimeStamp, autoRevertJobStatus);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in StartExecutingJob() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Rollback DP job
        /// </summary>
        /// <param name="jobInfo">The Job info</param>
        public JobStatusUpdateResult RollbackJob(ExecutorJobBase jobInfo)
        {
            RMClient server = null;
            try
            {
                server = DoOpenChannel();
                _logger.Loging("Rollback DP Job: " + jobInfo.JobUuid.ToString(), LogLevel.L3);
                // Rollback is carried out through the server's DPPendJob call with the job UUID
                // and timestamp, and its result is returned directly.
                return server.Methods.DPPendJob(jobInfo.JobUuid, jobInfo.TimeStamp);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in RollbackJob() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Update Fwdl task.
        /// </summary>
        /// <param name="dpJobData"> DP job data.</param>
        public JobStatusUpdateResult UpdateFWDLProgressJob(UpdateDPJobData dpJobData)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();

                JobStatusUpdateResult result;
                // Unlike FinishJob, an identical write still sends UpdateRequest, and there is no
                // separate branch for a transfer to completed status; otherwise PBA data is
                // uploaded first and its file UUID stored in UpdateRequest.FileUuid, as in
                // FinishJob.
                if (dpJobData.IsIdenticalWrite)
                {
                    result = server.Methods.DPUpdateFWDLProgressJob(new Guid(dpJobData.JobUuid), dpJobData.TimeStamp, dpJobData.UpdateRequest);
                }
                else
                {
                    if (dpJobData.XpbaData != null)
                    {
                        dpJobData.UpdateRequest.FileUuid = AddRMFile(server, new Guid(dpJobData.JobUuid), FileType.PBA, dpJobData.XpbaData);
                    }

                    result =
                        server.Methods.DPUpdateFWDLProgressJob(new Guid(dpJobData.JobUuid), dpJobData.TimeStamp, dpJobData.UpdateRequest);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in DPUpdateFWDLProgressJob() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        public bool CheckRadioFeatures(string radioSN, List<int> featureNames)
        {
            RMClient server = null;

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = OpenChannel(ChannelType.HTTP, "", "", "", 0, true, "");
                return server.Methods.CheckRadioFeatures(radioSN, featureNames);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format(" throw exp in CheckRadioFeatures() radioSN: {0} - {1}", radioSN, ex), LogLevel.L6);
                // Any exception yields false, so false means either the server did not confirm the
                // features or the call failed; the radio serial number is written into the error
                // log.
                return false;
            }
            finally
            {
                _logger.Loging("CheckRadioFeatures:  CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }
        }

        public List<Package> GetVAPacakgesList(PACType pacType)
        {
            RMClient server = null;
            List<Package> packageList = null;

            try
            {
                server = OpenChannel(ChannelType.HTTP, "", "", "", 0, true, "");

                // A null client from OpenChannel is turned into a NullReferenceException before
                // the factory call, and it goes through the same log-and-rethrow path as other
                // failures.
                if (server == null)
                {
                    _logger.Loging("throw new NullReferenceException(iTMServer object initialize failed.);", LogLevel.L3);
                    throw new NullReferenceException("iTMServer object initialize failed.");
                }

                // The factory overload used here does not read pacType and builds an
                // AstroRmServerImplementor with no template, codeplug or device info; packageList
                // stays null only if impl is null.
                IRMServerImplementor impl = RMServerImplementorFactory.Create(server, pacType);

                if (impl != null)
                {
                    // ToList reads the whole voice announcement sequence while the channel is
                    // still open, before the finally block closes it.
                    packageList = impl.ListVoiceAnnouncement().ToList();
                }

                return packageList;
            }
            catch (Exception)
            {
                _logger.Loging("throw", LogLevel.L3);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        /// <summary>
        /// Gets the license.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <param name="response">The response.</param>
        public void GetLicense(string ID, out byte[] response)
        {
            RMClient server = null;
            // response is set to null first so the out parameter is assigned even when
            // DoOpenChannel throws; exceptions are logged and not rethrown, so a null response is
            // the only sign of that failure.
            response = null;

            try
            {
                _logger.Loging("server = OpenChannel(server);", LogLevel.L3);
                server = DoOpenChannel();
                server.Methods.GetLicense(ID, out response);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in ListPendingDPJobs() - {0}", ex), LogLevel.L6);
            }
            finally
            {
                _logger.Loging("CloseChannel(server);", LogLevel.L3);
                CloseChannel(server);
            }
        }

        public IAsyncResult AsyncDownloadPackages(string JobUuid, KeyValuePair<string, DownlaodItemParam>[] itemlist)
        {
            // Hands the job UUID and item list to the package depository and returns its
            // IAsyncResult; no RM channel is opened here.
            return _packagesDepository.Apply(JobUuid, itemlist);
        }

        /// <summary>
        /// Gets the OMAP file uuid that replaces the given CVN file uuid.
        /// </summary>
        public Guid ReplaceCVNWithOMAP(Guid cvnFileUuid)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();
                // Returns the server's OMAP file UUID directly; failures are logged and rethrown.
                return server.Methods.ReplaceCVNWithOMAP(cvnFileUuid);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in ReplaceCVNWithOMAP() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        public bool PerformAutoAddDevice(AutoAddRadioRequest request)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();
                // Returns the server's answer to the auto-add request directly; failures are
                // logged and rethrown.
                return server.Methods.PerformAutoAddDevice(request);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in PerformAutoAddDevice() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }

        public List<string> CheckCanceledOrRemovedJobs(List<string> downloadedStatusOffJobUuids)
        {
            RMClient server = null;

            try
            {
                server = DoOpenChannel();
                // The job UUID strings are passed through as given and the server's list is
                // returned; failures are logged and rethrown.
                return server.Methods.CheckCanceledOrRemovedJobs(downloadedStatusOffJobUuids);
            }
            catch (Exception ex)
            {
                _logger.Loging(string.Format("Exception in CheckCanceledOrRemovedJobs() - {0}", ex), LogLevel.L6);
                throw;
            }
            finally
            {
                CloseChannel(server);
            }
        }
    }
}
