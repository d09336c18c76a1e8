/*
 * Bundles a job's status result, summary, XPBA bytes, update data and two client event records
 * into one data-contract object that PackageMe writes to a file. IsDataIntact judges completeness
 * and drops the XPBA requirement when the summary's tasks identify an OTAP job. JobUuid, PbaUuid
 * and SerialNumber derive identifiers from whichever members are set, falling back in a fixed
 * order.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.CallBacks;
using Pritatro.DPCommon.CommonUtility;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    // This package is designed to support create a package directly with WL job against ras legacy project
    [Serializable]
    [DataContract(IsReference = true)]
    public class DpTestDataPackage
    {
        [DataMember]
        public CommonCPS.Server.EntityModel.JobStatusUpdateResult JobStatusUpdateResult;

        [DataMember]
        public JobSummary JobSummary;

        [DataMember]
        public byte[] XPbaData;

        [DataMember]
        public UpdateDPJobData UpdateDPJobData;

        [DataMember]
        public ClientEventInfo JobCreatedEventInfo;

        [DataMember]
        public ClientEventInfo JobRunningEventInfo;

        // Indicate if the data in this test package is complete
        public bool IsDataIntact
        {
            get
            {
                // The job type can only be identified when the summary has at least one task; with
                // no tasks the general rule at the end applies.
                if (JobSummary != null && JobSummary.Tasks != null && JobSummary.Tasks.Count > 0)
                {
                    JobType jobType = DPExecutorUtility.IdentifyJobType(JobSummary.Tasks);

                    // An OTAP job counts as complete without XpbaData, while any other identified
                    // type falls through to the stricter check that also needs XpbaData.
                    if (jobType == JobType.OTAP)
                    {
                        return JobStatusUpdateResult != null && JobSummary != null && UpdateDPJobData != null;
                    }
                }
                
                // The two ClientEventInfo fields are not part of either completeness check.
                return JobStatusUpdateResult != null && JobSummary != null && XPbaData != null && UpdateDPJobData != null;
            }
        }

        public Guid JobUuid
        {
            get
            {
                // The status result takes precedence, then the summary, then the update data, and
                // with none set the result is Guid.Empty; the update data's string must parse as a
                // Guid or the Guid constructor throws.
                if (JobStatusUpdateResult != null)
                {
                    return JobStatusUpdateResult.JobUuid;
                }
                else if (JobSummary != null)
                {
                    return JobSummary.JobUuid;
                }
                else if (UpdateDPJobData != null)
                {
                    return new Guid(UpdateDPJobData.JobUuid);
                }
                else 
                {
                    return Guid.Empty;
                }
            }
        }

        public Guid PbaUuid
        {
            get
            {
                if (JobSummary != null)
                {
                    return JobSummary.PbaFileUuid ?? Guid.Empty;
                }
                else
                {
                    // Without a summary a fresh random Guid is returned, so two reads give
                    // different values, whereas a summary with no PBA file yields Guid.Empty.
                    return Guid.NewGuid();
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                if (JobSummary != null)
                {
                    return JobSummary.DeviceID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        public void PackageMe(string filePath)
        {
            // Serializes the whole object, every DataMember field included, into filePath through
            // the data-contract helper.
            SerializationHelper.DataContract_SerializeToFile(this, filePath);
        }
    }
}
