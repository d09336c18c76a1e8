/*
 * Serializable data contract holding codeplugs keyed by integer index, with file paths,
 * firmware-compatible paths and aliases in separate dictionaries, plus an active index and the
 * primary codeplug's language pack selection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CommonUtility
{
    [Serializable]
    [DataContract]
    public class MultiCodeplugInfo
    {
        [DataMember]
        public int ActiveCodeplugIndex;
        [DataMember]
        public IDictionary<int /* Index */, string /* File Path */> Codeplugs;
        [DataMember]
        public IDictionary<int /* Index */, string /* File Path */> FirmwareCompatibleCodeplugs;
        [DataMember]
        public IDictionary<int /* Index */, string /* Alias */> CodeplugAliases;
        [DataMember]
        public ASTROLanguageSelection PrimaryCodeplugLanguagePack;
    }
}
