/*
 * Carries a feature's name and free-text comments as an entity that can cross service calls, and
 * IsReference = true writes a shared instance once and refers to it elsewhere.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.CallBacks;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class ApplicationFeatureSummary : IEntity
    {
        [DataMember]
        public string FeatureName { get; set; }

        [DataMember]
        public string Comments { get; set; }
    }
}
