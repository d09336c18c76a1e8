using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// A language pack file: where it comes from and where it goes on the radio.
    /// </summary>
    [Serializable]
    public class LanguagePackBase
    {
        public string sourceFilePath { get; set; }

        public string radioFilePath { get; set; }
    }

    [Serializable]
    public class AstroFilePackInfo : LanguagePackBase
    {
    }

    /// <summary>
    /// The language packs of a PBA.
    /// </summary>
    [Serializable]
    public class LanguagePackData
    {
        [XmlArrayItem(typeof(AstroFilePackInfo))]
        public List<AstroFilePackInfo> LanguagePacks { get; set; } = new List<AstroFilePackInfo>();
    }
}
