using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Filter data for APX radios, chosen by its runtime type through the KnownType list on the
    /// base class.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXRadioFeatureFilter : RadioFeatureFilter
    {
        /// <summary>
        /// For feature filtering, the flas code of the source and targer codeplugs, if they are different flash code, we will not fiter any radio features
        /// </summary>
        [DataMember]
        public byte[] SourceFlashCode { get; set; }

        /// <summary>
        /// For feature filtering, the flas code of the source and targer codeplugs, if they are different flash code, we will not fiter any radio features
        /// </summary>
        [DataMember]
        public byte[] TargetFlashCode { get; set; }

        /// <summary>
        /// Model number the filter applies to.
        /// </summary>
        [DataMember]
        public string ModelNumber { get; set; }
    }
}
