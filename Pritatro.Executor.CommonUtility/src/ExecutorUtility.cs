/*
 * Gathers static helpers for the executor. They classify a job from its tasks, map database task
 * types to operation types, format exceptions and error codes, test connection-method bit flags,
 * build backup file paths and start background threads. The class holds no state, so the methods
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Security.SamlCommonUtility;

using DbTaskSummary = Pritatro.CommonCPS.Server.EntityModel.JobSummary.TaskSummary;
using DbType = Pritatro.CommonCPS.Server.CommonDBConstants;


namespace Pritatro.Executor.CommonUtility
{

    public class ExecutorUtility
    {
        /// <summary>
        /// False for null and for Guid.Empty; any other value counts as valid.
        /// </summary>
        public static bool IsValidUuid(Guid? uuid)
        {
            return uuid != null && uuid.Value != default(Guid);
        }

        public static string FormatExpMsg(Exception exp, bool toConsole = true)
        {
            // InnerException is concatenated through its ToString, so a null inner exception
            // leaves that field empty rather than failing.
            string StrExp = "[Message] = " + exp.Message + Environment.NewLine + " || [InnerException] = " + exp.InnerException + Environment.NewLine + " || [StackTrace] = " + exp.StackTrace + Environment.NewLine;
            if (toConsole)
            {
                Console.WriteLine(StrExp);
            }
            return StrExp;
        }

        #region Task type transfer

        /// <summary>
        /// Identify job type based on summarized task type, considering traditional job type requirements (write must after read).
        /// </summary>
        /// <param name="tasks">Task list.</param>
        /// <returns>Job type.</returns>
        public static DbType.JobType IdentifyJobType(IEnumerable<DbTaskSummary> tasks)
        {
            return IdentifyJobType(tasks.Select(t => (int)t.TaskType));
        }

        /// <summary>
        /// Identify job type based on summarized task type, considering traditional job type requirements (write must after read).
        /// </summary>
        /// <param name="taskTypes">Task type list.</param>
        /// <returns>Job type.</returns>
        static DbType.JobType IdentifyJobType(IEnumerable<int> taskTypes)
        {
            // Materialises the sequence once so the two Any scans below do not each re-run a
            // deferred query, such as the Select in the public overload.
            IList<int> oTaskTypes = taskTypes as IList<int> ?? taskTypes.ToList();
            bool hadWriteData = oTaskTypes.Any(t => t == (int)DbType.TaskType.WriteData);
            bool isProvisionData = oTaskTypes.Any(t => t == (int)DbType.TaskType.Provision);
            // Any write or provision task makes the whole job offline, while only reads or an
            // empty list give Network. Example: [ReadData, WriteData] gives OfflineProgram and
            // [ReadData] gives Network.
            if (isProvisionData || hadWriteData)
            {
                return DbType.JobType.OfflineProgram;
            }

            return DbType.JobType.Network;
        }

        public static TaskOpType TaskTypeTransfer(DbType.TaskType type)
        {
            switch (type)
            {
                case DbType.TaskType.ReadData:
                    return TaskOpType.ReadData;
                case DbType.TaskType.WriteData:
                    return TaskOpType.WriteData;
                case DbType.TaskType.Provision:
                    return TaskOpType.Provision;
                // Any database task type without a matching case, including values outside the
                // enum, maps to UnknownType.
                default:
                    return TaskOpType.UnknownType;
            }
        }

        #endregion

        #region Error code transfer
        /// <summary>
        /// Format the error code by adding the error code description.
        /// </summary>
        /// <param name="errorCode">Original error code.</param>
        /// <returns>Formated error code.</returns>
        public static string ShowErrorCode(int errorCode)
        {
            // Prints the number followed by the CommonErrorCode form of that value in parentheses.
            // The cast does not check the value, so any int is accepted.
            return string.Format("{0}({1})", errorCode, (CommonErrorCode)errorCode);
        }
        #endregion

        public static bool IsError(DbType.ConnectionMethod connMethod, CommonErrorCode errorCode)
        {
            return CommonException.IsError(errorCode);
        }

        public static bool CheckForSupportingOfflineProgramming(int connectionMethods)
        {
            // True when either the USB or the RTU physical connection bit is set. Example: a value
            // with only the USB bit gives true, and zero gives false.
            return (connectionMethods & ((int)DbType.ConnectionMethod.PhysicalConnectionUsb | (int)DbType.ConnectionMethod.PhysicalConnectionRtu)) > 0;
        }

        public static string GetBackupFilePath(string baseFolder, string filePath, string jobName)
        {
            // Example: base folder C:\data, file D:\in\cfg.bin and job J1 give
            // C:\data\Backup\J1_cfg.bin, inside the folder that InitBackupFolder prunes.
            String fileName = jobName + "_" + Path.GetFileName(filePath);
            return Path.Combine(Path.Combine(baseFolder, "Backup"), fileName);
        }

        public static string GetDeviceUniqueID(DeviceInfo devInfo)
        {
            // ConnectionInfo must be set even though only RadioID is returned; otherwise the call
            // throws.
            if (devInfo.ConnectionInfo == null)
            {
                throw new CommonException("DP internal error!");
            }
            return devInfo.RadioID;
        }

        public static Thread StartExecutorThread(string name, ThreadStart threadFunc, ICommonLog logger)
        {
            Thread trd = new Thread(threadFunc);
            trd.Name = name;
            // A background thread does not keep the process alive after the foreground threads
            // end. The returned Thread lets callers join or inspect it.
            trd.IsBackground = true;
            trd.Priority = ThreadPriority.Normal;
            trd.Start();
            logger.Loging(name + " Thread Running...... ", LogLevel.Information);
            return trd;
        }

        public static bool IsOSWebsocketSupported()
        {
            return OSUtility.GetOSVersion() >= OSVersionInfo.Windows10;
        }

    }
}
