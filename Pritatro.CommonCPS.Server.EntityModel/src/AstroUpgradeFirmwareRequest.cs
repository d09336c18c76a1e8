/*
 * Serializable data contract for a firmware upgrade request: uuid, serial number, timestamp bytes,
 * a cross flag, LPID and file uuid, with no behaviour of its own.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Common;


namespace Pritatro.CommonCPS.Server.EntityModel {
    [Serializable]
    [DataContract(IsReference = true)]
    public class AstroUpgradeFirmwareRequest {
        [DataMember]
        public Guid Uuid {
            get;set;
        }

        [DataMember]
        public string SerialNumber {
            get;set;
        }

        /// <summary>
        /// The byte array is held as given; this class never reads or copies it.
        /// </summary>
        [DataMember]
        public byte[] Timestamp {
            get;set;
        }

        [DataMember]
        public bool IsCross7_12 {
            get;set;
        }

        [DataMember]
        public string LPID {
            get;set;
        }

        [DataMember]
        public Guid FileUuid {
            get;set;
        }

        
    }
}
