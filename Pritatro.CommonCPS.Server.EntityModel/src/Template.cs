/*
 * Declares the stored template types: Template, which has no members of its own, and two subtypes,
 * of which only APXTemplate adds fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Base of the codeplug templates the RM server stores.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(APXTemplate))]
    [KnownType(typeof(MatrixTemplate))]
    public class Template : IEntity
    {
    }

    /// <summary>
    /// It is listed as a KnownType on Template, so the data contract serializer accepts an
    /// APXTemplate wherever a Template is declared.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class APXTemplate : Template
    {
        [DataMember]
        public List<ASTROVoiceAnnouncement> ASTROVoiceAnnouncements { get; set; }

        [DataMember]
        public List<LanguageSettingDesc> LanguageSetting { get; set; }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixTemplate : Template
    {
    }
}
