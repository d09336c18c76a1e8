/*
 * One file entry in a job's JobContent.Files list.
 */
namespace Pritatro.Common.Communication.AmpRequest.Models
{
    public class FileDescription
    {
        public string FileName { get; set; }
        public FileType FileType { get; set; }
        public string Metadata { get; set; }
    }
}
