/*
 * Holds the plain data passed around for package files: the package file itself, details of a PCR
 * firmware and codeplug pair, and PCR firmware contents with their version. It also holds a UI
 * property name constant and a mapping from a UI property to a record set field, with a flag for
 * whether the field is tiered out.
 */
using System.Collections.Generic;
using System.IO;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    public class PackageFileInfo
    {
        public FileInfo pkgFile { get; set; }
    }

    public class PCRFirmwareCodeplugPairPackageFileInfo : PackageFileInfo
    {
        public string XferFolderPath { get; set; } //XferFolder path on RM PC.
        public string AppRegion { get; set; }
        public string GUID { get; set; }
        public string Region { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string[] Path { get; set; } //Path inside Package.
        public string RDate { get; set; }
    }

    public class PCRFirmwareFileInfo : PackageFileInfo
    {
        //key CopyPath.
        public Dictionary<string, byte[]> SubFirmwares { get; set; }

        public BLVersion RMVersion { get; set; }
    }

    public class RMCUIPropertyConstStrings
    {
        /// <summary>
        /// Being const, this value is copied into calling code at compile time.
        /// </summary>
        public const string ASKRequired="ASKRequired";
    }

    public class Desicription_Of_FieldsTierout
    {
        public string UIPropertyName { get; set; }
        public string BLRecSetName { get; set; }
        public string BLFieldName { get; set; }
        public bool TieredOut { get; set; }
    }
}
