using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// A firmware image to put on a radio: its kind and the file that holds it.
    /// </summary>
    [Serializable]
    public class RadioImage
    {
        public enum UpdateFileType
        {
            FIRMWARE = 0,
            UPD_OTAP_FW_PACK,
            CodeplugVersion,
        }

        public UpdateFileType FileType { get; set; }

        public string FilePath { get; set; }

        public RadioImage()
        {
        }

        public RadioImage(UpdateFileType fileType, string filePath)
        {
            FileType = fileType;
            FilePath = filePath;
        }

        /// <summary>
        /// The first image of the given kind, or null.
        /// </summary>
        public static RadioImage GetImageFromList(List<RadioImage> images, UpdateFileType fileType)
        {
            return images?.FirstOrDefault(i => i.FileType == fileType);
        }
    }
}
