using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// <para>This class will be used to filter the product's feature licenses we get from PL or Falcon</para>
    /// <para>PL: we will filter APX features by current Astro Firmware</para>
    /// <para>Falcon: we will filter Matrix features by existing codeplug (non-Cis, Ric, or Cps type). We also check Volume block No. from previous codeplug</para>
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(APXRadioFeatureFilter))]
    [KnownType(typeof(MatrixRadioFeatureFilter))]
    [KnownType(typeof(PBBRadioFeatureFilter))]
    public abstract class RadioFeatureFilter
    { }
}
