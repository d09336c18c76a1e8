/*
 * Describes, for one PACType, which field names belong to each SyncDataTypes entry and whether
 * that type is mandatory. The constructor creates both dictionaries empty, but the data contract
 * serializer skips constructors, so in a deserialized instance any member absent from the data
 * stays null.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    [DataContract(IsReference = true)]
    public class SyncTypesDescription
    {
        public SyncTypesDescription()
        {
            this.Types_IfMandatory = new Dictionary<SyncDataTypes, bool>();
            this.TypesFieldsItems = new Dictionary<SyncDataTypes, List<string>>();
        }

        [DataMember]
        public PACType PacType { set; get; }

        [DataMember]
        public Dictionary<SyncDataTypes, List<string>> TypesFieldsItems { set; get; }

        [DataMember]
        public Dictionary<SyncDataTypes, bool> Types_IfMandatory { set; get; }
    }

}
