using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    /// <summary>
    /// Reference-preserving data contract, so shared object graphs survive serialization.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class UpdateDPJobData
    {
        /// <summary>
        /// The connection method is stored both here and on the request so that the two start out
        /// equal.
        /// </summary>
        public UpdateDPJobData(ConnectionMethod connectionType)
        {
            UpdateRequest = new UpdateJobRequest();
            // Setting one of them later does not update the other.
            connectionMethod = connectionType;
            UpdateRequest.ConnectionMethod = connectionType;
        }

        [DataMember]
        public string JobUuid { get; set; }

        [DataMember]
        public byte[] TimeStamp { get; set; }

        [DataMember]
        public UpdateJobRequest UpdateRequest { get; set; }

        [DataMember]
        public byte[] XpbaData { get; set; }

        // indicate if the reported software version in the write-back is an identical version,
        // which means it happens when we write back with switch over only and without updating the software version
        [DataMember]
        public bool IsIdenticalWrite { get; set; }

        // indicate if we do the switch over only
        [DataMember]
        public bool IsSwitchOverOnly { get; set; }

        // indicate if we do the ConnectionSwitchBackDPComplete status or RadioConnectedDPComplete status
        [DataMember]
        public ConnectionMethod connectionMethod { get; set; }

        //only DpOta
        [DataMember]
        public bool IsTransferJobToCompleteStatus { get; set; }

    }
}
