/*
 * Defines the string-valued data contracts returned for groups, radios and jobs. The details nest
 * as a group, then its radios, then each radio's job containers, then each container's job
 * details, and each level is wrapped in a resources object that holds URLs and an Items list. The
 * response classes add paging values from a shared Response base, and the enumeration response
 * returns bare key-value pairs. Many types and members carry Name overrides, so the wire names
 * differ from the C# names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Serialized under the contract name Radio, and every value, including dates and versions, is
    /// a string, so whoever fills it must format those values first.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Radio")]
    public class RadioDetail
    {
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string ModelNumber { get; set; }

        [DataMember]
        public string RadioAlias { get; set; }

        [DataMember]
        public string TemplateName { get; set; }

        [DataMember]
        public string ConfigurationName { get; set; }

        [DataMember]
        public string CodeplugVersion { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }

        [DataMember]
        public string RadioStatus { get; set; }

        [DataMember]
        public string LastJobName { get; set; }

        /// <summary>
        /// Written under the name LastJobStatus, and the next member under LastJobType, so a
        /// JobStatus of "Done" appears as LastJobStatus "Done" in the output.
        /// </summary>
        [DataMember(Name = "LastJobStatus")]
        public string JobStatus { get; set; }

        [DataMember(Name = "LastJobType")]
        public string JobType { get; set; }

        /// <summary>
        /// EmitDefaultValue = false drops this member from the output while it is null, and
        /// IsRequired = false lets incoming data leave it out without an error.
        /// </summary>
        [DataMember(Name = "ProductFamily", IsRequired = false, EmitDefaultValue = false)]
        public string ProductFamily { get; set; }

        [DataMember]
        public string ChangeIndicator { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string LastProgrammedDate { get; set; }

        [DataMember]
        public string PACIdentifier { get; set; }

        [DataMember]
        public string AstroPruchasedFlashCode { get; set; }

        [DataMember]
        public string AstroEnabledFlashCode { get; set; }

        [DataMember]
        public string RadioId { get; set; }

        [DataMember]
        public string Link { get; set; }


        /// <summary>
        /// Holds the radio's job containers under the wire name Jobs, and each container carries
        /// its own job details.
        /// </summary>
        [DataMember(Name = "Jobs")]
        public JobContainerResources JobContainerResources { get; set; }
    }

    [Serializable]
    [DataContract(Name = "Job")]
    public class JobContainerDetail
    {
        /// <summary>
        /// Starts with a resources wrapper whose Urls and Jobs lists are still null, and because
        /// DataContractSerializer skips constructors when reading, a payload without JobDetails
        /// leaves this property null.
        /// </summary>
        public JobContainerDetail()
        {
            JobDetailResources = new JobDetailResources();
        }
        [DataMember]
        public string JobId { get; set; }

        [DataMember]
        public string JobName { get; set; }

        [DataMember]
        public string JobType { get; set; }

        [DataMember]
        public string JobStatus { get; set; }

        [DataMember]
        public string ScheduleStartDate { get; set; }

        [DataMember]
        public string ScheduleEndDate { get; set; }

        [DataMember]
        public string CreatedDate { get; set; }

        /// <summary>
        /// This count and the two after it travel as strings, so callers must parse them before
        /// comparing or adding them.
        /// </summary>
        [DataMember]
        public string JobDetailCount { get; set; }

        [DataMember]
        public string FinishedJobDetailCount { get; set; }

        [DataMember]
        public string FailedJobDetailCount { get; set; }

        [DataMember]
        public string Link { get; set; }

        [DataMember(Name = "JobDetails")]
        public JobDetailResources JobDetailResources { get; set; }
    }


    /// <summary>
    /// Innermost level of the nesting: one job against one radio, with its executed date, status,
    /// error code and reason.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class JobDetail
    {
        [DataMember]
        public string JobDetailId { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string ModelNumber { get; set; }

        [DataMember]
        public string TemplateName { get; set; }

        [DataMember]
        public string ConfigurationName { get; set; }

        [DataMember]
        public string RadioAlias { get; set; }

        [DataMember]
        public string JobType { get; set; }

        [DataMember]
        public string CreatedDate { get; set; }

        [DataMember]
        public string ExecutedDate { get; set; }

        [DataMember]
        public string JobStatus { get; set; }

        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public string Link { get; set; }


        [DataMember]
        public string JobId { get; set; }
    }

    /// <summary>
    /// Flat row form of a job that puts container fields (JobContainerUuid, JobContainerStatus,
    /// JobsCount) beside per-job fields, using Guid, int and DateTime values where the contracts
    /// use strings, and its nullable members may hold no value.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FlatJob
    {
        public Guid Uuid { get; set; }
        public Guid JobContainerUuid { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
        public string TemplateName { get; set; }
        public string ConfigurationName { get; set; }
        public string RadioAlias { get; set; }
        public string JobName { get; set; }
        public int? JobType { get; set; }
        public DateTime? ScheduleStartDate { get; set; }
        public DateTime? ScheduleEndDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ExecutedDate { get; set; }
        public int JobContainerStatus { get; set; }
        public int JobStatus { get; set; }
        public int JobsCount { get; set; }
        public int? ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// Pairs a URL list with the job details serialized as Items, and the same Urls plus Items
    /// shape repeats in the resources classes below.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class JobDetailResources
    {
        [DataMember]
        public List<string> Urls { get; set; }
        [DataMember(Name = "Items")]
        public List<JobDetail> Jobs { get; set; }
    }


    [Serializable]
    [DataContract(Name = "JobResources")]
    public class JobContainerResources
    {
        [DataMember]
        public List<string> Urls { get; set; }
        [DataMember(Name = "Items")]
        public List<JobContainerDetail> Jobs { get; set; }
    }

    /// <summary>
    /// Unlike the other resources classes, holds a single Url and a single GroupDetail under Items
    /// rather than lists.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class GroupResources
    {
        [DataMember]
        public string Url { get; set; }
        [DataMember(Name = "Items")]
        public GroupDetail GroupDetail { get; set; }
    }

    [Serializable]
    [DataContractAttribute]
    public class RadioResources
    {
        [DataMember]
        public List<string> Urls { get; set; }
        [DataMember(Name = "Items")]
        public List<RadioDetail> Radios { get; set; }
    }


    [Serializable]
    [DataContract(Name = "Group")]
    public class GroupDetail
    {
        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string Link { get; set; }

        [DataMember(Name = "Radios")]
        public RadioResources RadioResources { get; set; }
    }

    /// <summary>
    /// Base for the paged responses, and because Total, Count, Offset and Size are strings, numeric
    /// checks on them need parsing first.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Response
    {
        [DataMember]
        public string Total { get; set; }

        [DataMember]
        public string Count { get; set; }

        [DataMember]
        public string Offset { get; set; }

        [DataMember]
        public string Size { get; set; }
    }

    [Serializable]
    [DataContract(Name = "GroupResponse")]
    public class GroupDetailResponse : Response
    {
        /// <summary>
        /// Starts with an empty list so that a response with no groups serializes an empty
        /// collection rather than null, the other response constructors below do the same, and none
        /// of them runs during deserialization.
        /// </summary>
        public GroupDetailResponse()
        {
            GroupDetails = new List<GroupDetail>();
        }

        [DataMember(Name = "Groups")]
        public List<GroupDetail> GroupDetails { get; set; }
    }

    [Serializable]
    [DataContract(Name = "JobResponse")]
    public class JobContainerResponse : Response
    {
        public JobContainerResponse()
        {
            JobContainerDetails = new List<JobContainerDetail>();
        }

        [DataMember(Name = "Jobs")]
        public List<JobContainerDetail> JobContainerDetails { get; set; }
    }


    [Serializable]
    [DataContractAttribute]
    public class JobDetailResponse : Response
    {
        public JobDetailResponse()
        {
            JobDetails = new List<JobDetail>();
        }

        [DataMember]
        public List<JobDetail> JobDetails { get; set; }
    }

    [Serializable]
    [DataContract(Name = "RadioResponse")]
    public class RadioDetailResponse : Response
    {
        public RadioDetailResponse()
        {
            RadioDetails = new List<RadioDetail>();
        }

        [DataMember(Name = "Radios")]
        public List<RadioDetail> RadioDetails { get; set; }
    }

    /// <summary>
    /// Does not derive from Response, so it carries no paging values, only its list serialized as
    /// KeyValuePairs of KeyValue items.
    /// </summary>
    [Serializable]
    [DataContract(Name = "EnumerationResponse")]
    public class EnumeratedDetailResponse
    {
        public EnumeratedDetailResponse()
        {
            Details = new List<EnumeratedDetail>();
        }

        [DataMember(Name = "KeyValuePairs")]
        public List<EnumeratedDetail> Details { get; set; }
    }

    [Serializable]
    [DataContract(Name = "KeyValue")]
    public class EnumeratedDetail
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
