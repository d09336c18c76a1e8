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

        public long radioFileSize { get; set; }
    }

    [Serializable]
    public class FilePackInfo : LanguagePackBase
    {
    }

    /// <summary>
    /// An ASTRO radio's language pack file (the RM server client looks packs up by its radio file name).
    /// </summary>
    [Serializable]
    public class AstroFilePackInfo : FilePackInfo
    {
    }

    /// <summary>
    /// The language packs of a PBA and the room for them on the radio.
    /// </summary>
    [Serializable]
    public class LanguagePackData
    {
        [XmlArrayItem(typeof(FilePackInfo))]
        public List<FilePackInfo> LanguagePacks { get; set; } = new List<FilePackInfo>();

        public long AvailableSpace { get; set; }

        public string ModelType { get; set; }
    }
}
