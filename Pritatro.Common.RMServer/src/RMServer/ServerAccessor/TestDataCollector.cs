/*
 * Captures job data as test files, but only while a flag file exists on the local disk. Output
 * goes to a dated, per-machine folder on a network share that GetOutPutFolder resolves. Each
 * Collect method checks the flag, then serializes its input with DataContract serialization under
 * a name made of the job uuid and a type-specific extension. Failures are either written to a side
 * .txt file or swallowed. CollectDpJobFinishData reads the summary, executing-status and
 * created/running event files that the other methods wrote, deletes them and bundles them into one
 * DpTestDataPackage, so those calls must come first for the package to be complete.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Executor.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel.CallBacks;

namespace RMServer.ServerAccessor
{
    public class TestDataCollector
    {
        private static bool Collect_Event = true;
        public static string ClientEventInfo_Ext = "." + typeof(ClientEventInfo).Name;
        public static string JobStatusUpdateResult_Ext = "." + typeof(JobStatusUpdateResult).Name;
        /// <summary>
        /// Extensions are composed so that file names line up with what CollectDpJobFinishData
        /// looks for. A job-created event file ends in .JobCreated.ClientEventInfo.
        /// </summary>
        public static string JobCreateEvent_Ext = ".JobCreated" + ClientEventInfo_Ext;
        public static string JobRunningEvent_Ext = ".JobRunning" + ClientEventInfo_Ext;
        public static string Executing_Ext = ".Executing";
        public static string RollbackJob_Ext = ".RollbackJob";

        public static void CollectPendingDPJobData(JobSummary jobSummary)
        {
            // The flag is checked first, so with no flag file nothing touches the output folder.
            if (!File.Exists(CollectFlagFile)) return;
            
            var folder = GetOutPutFolder();
            // This is the same file name that CollectDPJobData uses with count 0, so each call
            // overwrites the other's file.
            var outputFilePath = Path.Combine(folder, jobSummary.JobUuid.ToString() + TestConstants.JobSummary_Ext);
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                SerializationHelper.DataContract_Serialize(outputFilePath, jobSummary);
            }
            catch (Exception e)
            {
                // The error text goes beside the intended file, and only when the folder exists,
                // because writing it would otherwise fail too.
                if (Directory.Exists(folder)) File.WriteAllText(outputFilePath + ".txt", e.Message);
            }
        }

        public static void CollectDPJobData(JobSummary jobSummary, int count = 0)
        {
            if (!File.Exists(CollectFlagFile)) return;
            
            var folder = GetOutPutFolder();
            var outputFilePath = string.Empty;
            // Count 0 keeps the plain uuid name that CollectDpJobFinishData reads. Count 2 gives
            // uuid_2 plus the summary extension, which the finish step does not pick up.
            if (count == 0)
            {
                outputFilePath = Path.Combine(folder, jobSummary.JobUuid.ToString() + TestConstants.JobSummary_Ext);
            }
            else
            {
                outputFilePath = Path.Combine(folder, jobSummary.JobUuid.ToString() + "_" + count.ToString() + TestConstants.JobSummary_Ext);
            }
                       
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                SerializationHelper.DataContract_Serialize(outputFilePath, jobSummary);
            }
            catch (Exception e)
            {
                if (Directory.Exists(folder)) File.WriteAllText(outputFilePath + ".txt", e.Message);
            }
        }

        public static void CollectRMFileData(string fileUUID, byte[] fileContent)
        {
            if (!File.Exists(CollectFlagFile)) return;
            
            var folder = GetOutPutFolder();
            // RM file bytes are written unchanged, named by the file uuid plus .RMFile.
            var outputFilePath = Path.Combine(folder, fileUUID + ".RMFile");
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.WriteAllBytes(outputFilePath, fileContent);
            }
            catch (Exception e)
            {
                File.WriteAllText(outputFilePath + ".txt", e.Message);
            }
        }

        public static void CollectLastPBAData(string pbaFileUuid, byte[] pba)
        {
            if (!File.Exists(CollectFlagFile)) return;
            
            var folder = GetOutPutFolder();
            // The last PBA bytes are written unchanged, named by the PBA file uuid plus .LastPBA.
            var outputFilePath = Path.Combine(folder, pbaFileUuid + ".LastPBA");
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.WriteAllBytes(outputFilePath, pba);
            }
            catch (Exception e)
            {
                if (Directory.Exists(folder)) File.WriteAllText(outputFilePath + ".txt", e.Message);
            }
        }

        public static void CollectDpJobFinishData(UpdateDPJobData dpJobData)
        {
            try
            {
                // The flag check sits inside the try, so not even a failure there reaches the
                // caller.
                if (!File.Exists(CollectFlagFile)) return;
                
                var dpTestDataPackage = new DpTestDataPackage();
                var folder = GetOutPutFolder();
                dpTestDataPackage.UpdateDPJobData = dpJobData;
                // Each input file is deleted after it is read, so calling this twice for one job
                // only finds a summary on the first call.
                var jobsummaryFile = Path.Combine(folder, dpJobData.JobUuid + TestConstants.JobSummary_Ext);
                if (File.Exists(jobsummaryFile))
                {
                    dpTestDataPackage.JobSummary = SerializationHelper.DataContract_DeSerialize<JobSummary>(jobsummaryFile);
                    File.Delete(jobsummaryFile);
                }

                var jobstatus_ExecutingFile = Path.Combine(folder, dpJobData.JobUuid + Executing_Ext + JobStatusUpdateResult_Ext);
                if (File.Exists(jobstatus_ExecutingFile))
                {
                    dpTestDataPackage.JobStatusUpdateResult = SerializationHelper.DataContract_DeSerialize<JobStatusUpdateResult>(jobstatus_ExecutingFile);
                    File.Delete(jobstatus_ExecutingFile);
                }

                var JobCreatedEventFile = Path.Combine(folder, dpJobData.JobUuid + JobCreateEvent_Ext);
                if (File.Exists(JobCreatedEventFile))
                {
                    dpTestDataPackage.JobCreatedEventInfo = SerializationHelper.DataContract_DeSerialize<ClientEventInfo>(JobCreatedEventFile);
                    File.Delete(JobCreatedEventFile);
                }

                var JobRunningEventFile = Path.Combine(folder, dpJobData.JobUuid + JobRunningEvent_Ext);
                if (File.Exists(JobRunningEventFile))
                {
                    dpTestDataPackage.JobRunningEventInfo = SerializationHelper.DataContract_DeSerialize<ClientEventInfo>(JobRunningEventFile);
                    File.Delete(JobRunningEventFile);
                }

                // Without a saved summary no package is written, but the status and event files
                // read above have already been deleted.
                if (dpTestDataPackage.JobSummary != null)
                {
                    var jobType = DPExecutorUtility.IdentifyJobType(dpTestDataPackage.JobSummary.Tasks);
                    // Writes uuid.txt holding the serial number and the job type separated by a
                    // tab.
                    File.WriteAllText(Path.Combine(folder, dpTestDataPackage.JobSummary.JobUuid.ToString() + ".txt"), string.Format(CultureInfo.InvariantCulture, "{0}\t{1}", dpTestDataPackage.JobSummary.SerialNumber, jobType.ToString()));
                    
                    // Only single jobs carry the XPBA data into the package.
                    if (jobType == JobType.Single)
                        dpTestDataPackage.XPbaData = dpJobData.XpbaData;
                    
                    SerializationHelper.DataContract_Serialize(Path.Combine(folder, dpJobData.JobUuid + ".DpTestDataPackage"), dpTestDataPackage);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void CollectJobExecutingStatusData(JobStatusUpdateResult updateResult)
        {
            try
            {
                if (!File.Exists(CollectFlagFile)) return;
                
                var folder = GetOutPutFolder();
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // The executing-status file is named uuid.Executing.JobStatusUpdateResult, which
                // is the name CollectDpJobFinishData later folds into the package.
                SerializationHelper.DataContract_Serialize(Path.Combine(folder, updateResult.JobUuid.ToString() + Executing_Ext + JobStatusUpdateResult_Ext), updateResult);
            }
            catch (Exception)
            {
            }
        }

        public static void CollectJobRollbackStatusData(JobStatusUpdateResult result)
        {
            try
            {
                if (!File.Exists(CollectFlagFile)) return;
                
                var folder = GetOutPutFolder();
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // Rollback status files get .RollbackJob instead, and the finish step does not
                // read them.
                SerializationHelper.DataContract_Serialize(Path.Combine(folder, result.JobUuid.ToString() + RollbackJob_Ext + JobStatusUpdateResult_Ext), result);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collection is switched on by creating this file. Its existence is checked on every call,
        /// so toggling takes effect without a restart.
        /// </summary>
        private static string CollectFlagFile = @"c:\Let_me_help_you_collect_JPDP_TestData";
        public static string GetOutPutFolder()
        {
            // The folder name ends in the current date as eight digits, year, month and day, so
            // each day's data goes to its own folder.
            string folder = @"\\testdata-host.example\ProxyTestData\" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

            try
            {
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // Below the date folder, each machine writes into a subfolder named after it.
                folder = Path.Combine(folder, System.Environment.MachineName);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                return folder;
            }
            catch (Exception)
            {
                // If the share cannot be reached or created, files go to the user's application
                // data folder instead, with no date or machine subfolders.
                return Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            }
        }

        public static void Collect_ClientEventInfo(ClientEventInfo clientEventInfo)
        {
            if (!File.Exists(CollectFlagFile)) return;
            if (!Collect_Event) return;

            var folder = GetOutPutFolder();
            // Only the first event entry is inspected. Null info, a null entry list or null args
            // end the call without writing.
            var eventArgs = clientEventInfo?.EventEntries?[0].EventArgs;
            if (eventArgs == null) return;
            var targetValue = eventArgs as string;
            // String args are used as the name as they are. A List<JobSummary> gives its first
            // job's uuid, and a JobSummary gives its own uuid.
            if (targetValue == null)
            {
                if (eventArgs is List<JobSummary>)
                    targetValue = (eventArgs as List<JobSummary>)[0].JobUuid.ToString();
                if (eventArgs is JobSummary)
                    targetValue = (eventArgs as JobSummary).JobUuid.ToString();
            }
            // Any other args type gets UnknowType, the type name and a new GUID, so repeated
            // events never share a file.
            var fileName = targetValue ?? "UnknowType." + eventArgs.GetType().Name + "." + Guid.NewGuid();
            // A JobSummary arg with event type JobCreated yields uuid.JobCreated.ClientEventInfo,
            // the name CollectDpJobFinishData reads later.
            var filePath = Path.Combine(folder, fileName + "." + clientEventInfo.EventEntries[0].EventType.ToString() + ClientEventInfo_Ext);
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                SerializationHelper.DataContract_Serialize(filePath, clientEventInfo);
            }
            catch (Exception e)
            {
                if (Directory.Exists(folder)) File.WriteAllText(filePath + ".txt", e.Message);
            }
        }
        internal static void Collect_GetJobSummaryForDP(JobSummary jobSummary)
        {
            // Writes the same file as CollectPendingDPJobData, but the outer try also swallows
            // failures from the flag check and from GetOutPutFolder.
            try
            {
                if (!File.Exists(CollectFlagFile)) return;
                
                var folder = GetOutPutFolder();
                var outputFilePath = Path.Combine(folder, jobSummary.JobUuid.ToString() + TestConstants.JobSummary_Ext);
                try
                {
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    SerializationHelper.DataContract_Serialize(outputFilePath, jobSummary);
                }
                catch (Exception e)
                {
                    if (Directory.Exists(folder)) File.WriteAllText(outputFilePath + ".txt", e.Message);
                }
            }
            catch
            { }
        }
    }
}
