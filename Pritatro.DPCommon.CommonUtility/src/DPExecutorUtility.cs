/*
 * Static helpers with no shared state: checking a Guid, turning exceptions into log text with an
 * optional console echo, deriving a JobType from task types, mapping CommonDBConstants task types
 * to TaskOpType, naming error codes, building backup file paths and choosing the identifier string
 * for a device.
 */
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Pritatro.DPCommon.CommonUtility
{
    public class DPExecutorUtility
    {
        /// <summary>
        /// Rejects both a missing value and Guid.Empty.
        /// </summary>
        public static bool IsValidUuid(Guid? uuid)
        {
            if (!uuid.HasValue)
            {
                return false;
            }

            if (uuid.Value == Guid.Empty)
            {
                return false;
            }

            return true;
        }

        public static string FormatExpMsg(Exception exp, bool toConsole = true)
        {
            // Concatenating exp.InnerException uses its ToString, so the inner exception's type,
            // message and stack appear in full; a null inner exception leaves that segment empty.
            string msg = "[Message] = " + exp.Message + Environment.NewLine +
                " || [InnerException] = " + exp.InnerException + Environment.NewLine + 
                " || [StackTrace] = " + exp.StackTrace + Environment.NewLine;
            if (toConsole)
            {
                Console.WriteLine(msg);
            }
            return msg;
        }

        public static string FormatCommonExceptionMsg(Exception exp, bool toConsole = true)
        {
            // Walks to the innermost exception so the report names the root cause rather than the
            // first wrapper.
            Exception exp_inner = exp;
            while (exp_inner.InnerException != null)
            {
                exp_inner = exp_inner.InnerException;
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Message] = " + exp.Message);
            // Only the outer message and stack trace are printed directly; the innermost exception
            // appears through its ToString, which also covers its own stack.
            builder.AppendLine(" || [InnerException] = " + exp_inner);
            builder.AppendLine(" || [StackTrace] = " + exp.StackTrace);
            string msg = builder.ToString();

            if (toConsole)
            {
                Console.WriteLine(msg);
            }
            return msg;
        }

        public static JobType IdentifyJobType(IEnumerable<Task> tasks)
        {
            // Both public overloads reduce their tasks to integer task types, so one rule set
            // decides the job type for either input.
            return IdentifyJobType(tasks.Select(t => t.TaskType));
        }

        public static JobType IdentifyJobType(IEnumerable<JobSummary.TaskSummary> tasks)
        {
            return IdentifyJobType(tasks.Select(t => (int)t.TaskType));
        }

        private static JobType IdentifyJobType(IEnumerable<int> taskTypes)
        {
            // The sequence is materialised once because it may be scanned up to three times below.
            IList<int> arrTaskType = taskTypes as IList<int> ?? taskTypes.ToList();
            bool hasRead = arrTaskType.Any(t => t == (int)TaskType.READ);

            bool hasProgram = arrTaskType.Any(t => t == (int)TaskType.PROGRAM);

            // Read or program tasks take priority over a CST read: for example, {READ, READ_CST}
            // gives RD and {PROGRAM, RESET_REBOOT} gives RDREBOOT.
            if (hasProgram || hasRead)
            {
                bool hasReset_Reboot = arrTaskType.Any(t => t == (int)TaskType.RESET_REBOOT);

                if (hasReset_Reboot)
                    return JobType.RDREBOOT;
                else
                    return JobType.RD;
            }
            else
            {
                // A reset-reboot with no read or program task ends up here and yields NONE unless
                // a CST read is also present.
                bool hasCST = arrTaskType.Any(t => t == (int)TaskType.READ_CST);

                if (hasCST)
                    return JobType.READ_CST;
                else
                    return JobType.NONE;
            }
        }

        /// <summary>
        /// COMPARE_SUMMARY maps to READ_H, and any type not listed, including values outside the
        /// enum, falls back to RESET_REBOOT.
        /// </summary>
        public static Common.CommonEntity.TaskOpType TaskTypeTransfer(Pritatro.CommonCPS.Server.CommonDBConstants.TaskType type)
        {
            switch (type)
            {
                case Pritatro.CommonCPS.Server.CommonDBConstants.TaskType.RESET_REBOOT:
                    return Common.CommonEntity.TaskOpType.RESET_REBOOT;
                case Pritatro.CommonCPS.Server.CommonDBConstants.TaskType.READ:
                    return Common.CommonEntity.TaskOpType.READ;
                case Pritatro.CommonCPS.Server.CommonDBConstants.TaskType.PROGRAM:
                    return Common.CommonEntity.TaskOpType.PROGRAM;
                case Pritatro.CommonCPS.Server.CommonDBConstants.TaskType.COMPARE_SUMMARY:
                    return Common.CommonEntity.TaskOpType.READ_H;
                case Pritatro.CommonCPS.Server.CommonDBConstants.TaskType.READ_CST:
                    return Common.CommonEntity.TaskOpType.READ_CST;
                default:
                    return Common.CommonEntity.TaskOpType.RESET_REBOOT;
            }
        }

        public static string ShowErrorCode(int errorCode)
        {
            // Prints the number and then its CommonErrorCode name; a value with no enum member
            // prints as the number twice, in the form N(N).
            return string.Format("{0}({1})", errorCode, (CommonErrorCode)errorCode);
        }

        public static string GetBackupFilePath(string baseFolder, string filePath, ExecutorJobType jobType)
        {
            var backupFileName  = jobType.ToString() + "_" + Path.GetFileName(filePath);            
            // Only the file-name part of filePath is kept, and the Backup folder is not created
            // here; for example, job name Job1, file C:\data\cfg.bin and base D:\dp give
            // D:\dp\Backup\Job1_cfg.bin.
            return Path.Combine(Path.Combine(baseFolder , "Backup"), backupFileName);
        }

        public static string GetBackupFilePath(string baseFolder, string filePath, string jobName)
        {
            var backupFileName = jobName + "_" + Path.GetFileName(filePath);
            return Path.Combine(Path.Combine(baseFolder, "Backup"), backupFileName);
        }

        public static string RemoveInvalidCharsForFileName(string fileName)
        {
            // Invalid characters are dropped rather than replaced, so "a:b?c" becomes "abc".
            return new string(fileName.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
        }

        public static string GetDeviceUniqueID(Pritatro.Common.Communication.CommonUtil.DeviceInfo devInfo)
        {
            string strDvcID = string.Empty;

            // A missing ConnectionInfo is treated as an internal error because the connection type
            // decides which identifier is returned.
            if(devInfo.ConnectionInfo == null)
            {
                throw new Pritatro.Common.CustomException.CommonException("DP internal error!");
            }

            // These four connection types identify the device by SerialNumber; every other
            // connection type uses RadioID.
            if (devInfo.ConnectionInfo.ConnectionType == Pritatro.Common.Communication.CommonUtil.ConnectionType.USBBB ||
                devInfo.ConnectionInfo.ConnectionType == Pritatro.Common.Communication.CommonUtil.ConnectionType.MMC ||
                devInfo.ConnectionInfo.ConnectionType == Pritatro.Common.Communication.CommonUtil.ConnectionType.Bootstrap ||
                devInfo.ConnectionInfo.ConnectionType == ConnectionType.CPS_LOCAL_USB)
            {
                strDvcID = devInfo.SerialNumber;
            }
            else
            {
               strDvcID = devInfo.RadioID;
            }

            return strDvcID;
        }
    }
}
