/*
 * Interface exposing three writable string identifiers of a PBB radio: IMEI, ProductIdentifier and
 * ManufacturerName.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DefineAttributes;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public interface IPBBRadio
    {
        [DataMember]
        string IMEI { get; set; }
        [DataMember]
        string ProductIdentifier { get; set; }
        [DataMember]
        string ManufacturerName { get; set; }
    }
}
