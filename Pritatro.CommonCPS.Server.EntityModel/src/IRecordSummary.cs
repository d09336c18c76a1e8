/*
 * Common summary shape for records: a name, a string UUID, comments, the last modified date, a
 * byte-array timestamp and an RSExtentions extension.
 */
using System;
using System.ServiceModel;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [ServiceContract]
    public interface IRecordSummary
    {
        string SetName { get; set; }

        string UUID { get; set; }

        string Comments { get; set; }

        DateTime LastModifiedDate { get; set; }

        byte[] Timestamp { get; set; }

        RSExtentions Extention { get; set; }
    }
}
