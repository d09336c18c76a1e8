using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Filter data for Matrix radios; it has the same members as PBBRadioFeatureFilter, so a change
    /// to one may need the same change in the other.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixRadioFeatureFilter : RadioFeatureFilter
    {
        /// <summary>
        /// We can have input model type, feature request, stream cfs, cps, ric ... etc.
        /// </summary>
        [DataMember]
        public List<RadioFeatureRequest> FeatureRequest { get; set; }

        /// <summary>
        /// Model type used to choose the matching features.
        /// </summary>
        [DataMember]
        public int CfsModelType { get; set; }
    }
}
