using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// The program's image of a radio: its codeplug, the language packs and firmware images to
    /// put on it, and the files a job brings along. Stored as XML (.pba files, and the first part
    /// of an .xpba file).
    /// </summary>
    [Serializable]
    [XmlRoot("Pba")]
    public class PbaObject
    {
        /// <summary>
        /// Format version written into every PBA; a PBA of a newer format is refused when
        /// versions are checked.
        /// </summary>
        public const int CurrentVersion = 1;

        [XmlAttribute]
        public int Version { get; set; } = CurrentVersion;

        public CodeplugData CodeplugData { get; set; } = new CodeplugData();

        public LanguagePackData LanguagePackData { get; set; }

        public UpdateData UpdateData { get; set; } = new UpdateData();

        public List<FileSet> FileSetList { get; set; } = new List<FileSet>();

        public List<IshHeader> ValidationFields { get; set; } = new List<IshHeader>();

        public List<string> ValidationInfos { get; set; } = new List<string>();

        #region Files

        /// <summary>
        /// The files the PBA names but does not hold (name, path), e.g. packages still to be
        /// downloaded.
        /// </summary>
        public Dictionary<string, string> FindFiles()
        {
            var files = new Dictionary<string, string>();
            foreach (var item in FileSetList.SelectMany(s => s.FileItemsList).Where(i => i.Data == null && !String.IsNullOrEmpty(i.FileName)))
            {
                files[item.FileName] = item.FilePath;
            }
            return files;
        }

        /// <summary>
        /// Points the named files at new paths (file name to path).
        /// </summary>
        public void ReplaceFilesPath(Dictionary<string, string> newPaths)
        {
            foreach (var item in FileSetList.SelectMany(s => s.FileItemsList))
            {
                if (item.FileName != null && newPaths.TryGetValue(item.FileName, out var path))
                {
                    item.FilePath = path;
                }
            }
        }

        /// <summary>
        /// Writes the files the PBA holds in memory into the folder and points them there.
        /// Returns whether any file was written.
        /// </summary>
        public bool GenerateFileFromMemory(string folder)
        {
            bool modified = false;
            foreach (var item in FileSetList.SelectMany(s => s.FileItemsList).Where(i => i.Data != null))
            {
                Directory.CreateDirectory(folder);
                item.FilePath = Path.Combine(folder, item.FileName);
                File.WriteAllBytes(item.FilePath, item.Data);
                item.Data = null;
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Adds the firmware (BBF) files (id to path) as the "BBF" file set.
        /// </summary>
        public void AddBBFFilesPath(Dictionary<string, string> idPaths)
        {
            var set = FileSetList.FirstOrDefault(s => s.Name == "BBF");
            if (set == null)
            {
                set = new FileSet { Name = "BBF" };
                FileSetList.Add(set);
            }
            foreach (var idPath in idPaths)
            {
                set.FileItemsList.Add(new FileItem { FileName = idPath.Key, FilePath = idPath.Value });
            }
        }

        /// <summary>
        /// Points the firmware images at new paths (old path to new path).
        /// </summary>
        public void ReplaceFilesPathWithMemoryImages(Dictionary<string, string> newPaths)
        {
            foreach (var image in UpdateData.MemoryImages)
            {
                if (image.FilePath != null && newPaths.TryGetValue(image.FilePath, out var path))
                {
                    image.FilePath = path;
                }
            }
        }

        #endregion

        #region Serialization

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PbaObject));

        /// <summary>
        /// Writes the PBA as XML to the file and returns the number of bytes written.
        /// </summary>
        public long Serialize(string path)
        {
            var bytes = SerializeToBytes();
            File.WriteAllBytes(path, bytes);
            return bytes.LongLength;
        }

        public byte[] SerializeToBytes()
        {
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                return stream.ToArray();
            }
        }

        public static PbaObject DeserializeFrom(string path)
        {
            return DeserializeFromBytes(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Reads a PBA from its XML; with checkVersion a PBA of a newer format than this program
        /// knows is refused.
        /// </summary>
        public static PbaObject DeserializeFromBytes(byte[] data, bool checkVersion = true)
        {
            PbaObject pba;
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    pba = (PbaObject)serializer.Deserialize(stream);
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, "Not a valid PBA", ex);
            }
            if (checkVersion && pba.Version > CurrentVersion)
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, "Unsupported PBA version " + pba.Version);
            }
            return pba;
        }

        #endregion
    }

    [Serializable]
    public class CodeplugData
    {
        public string CPVersion { get; set; }

        public ushort ArchiveSessionID { get; set; }

        public List<DataPartition> DataPartitions { get; set; } = new List<DataPartition>();
    }

    [Serializable]
    public class DataPartition
    {
        public ushort PartitionID { get; set; }

        public string PartitionName { get; set; }

        public List<DataBlock> DataBlocks { get; set; } = new List<DataBlock>();
    }

    /// <summary>
    /// One codeplug block (ISH item) and its bytes.
    /// </summary>
    [Serializable]
    public class DataBlock
    {
        public ushort BlockID { get; set; }

        public ushort BlockType { get; set; }

        public byte[] Data { get; set; }
    }

    /// <summary>
    /// A block named by partition, type and ID, as hash inputs list them.
    /// </summary>
    [Serializable]
    public class DataBlockItem
    {
        public ushort PartitionID { get; set; }

        public ushort BlockType { get; set; }

        public ushort BlockID { get; set; }
    }

    [Serializable]
    public class UpdateData
    {
        public List<RadioImage> MemoryImages { get; set; } = new List<RadioImage>();
    }

    /// <summary>
    /// A named set of files a job carries, e.g. "BBF" for firmware packages.
    /// </summary>
    [Serializable]
    public class FileSet
    {
        public string Name { get; set; }

        public List<FileItem> FileItemsList { get; set; } = new List<FileItem>();
    }

    /// <summary>
    /// A file of a file set: on disk at FilePath, or held in Data until written out.
    /// </summary>
    [Serializable]
    public class FileItem
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }

        public byte[] Data { get; set; }
    }
}
