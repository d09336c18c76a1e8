namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Reply record for a firmware session. It carries the file details together with the session
    /// id, the chosen resource, the status and the start and end times, all as strings.
    /// </summary>
    public class ASTRO_FWDL_GdsSessionReply
    {
        public ASTRO_FWDL_GdsSessionReply()
        {

        }

        /// <summary>
        /// firmware file name
        /// </summary>
        public string filename { get; set; }

        /// <summary>
        /// firmware file version
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// firmware type
        /// </summary>
        public string firmwareType { get; set; }

        /// <summary>
        /// md5 check sum on the file
        /// </summary>
        public string md5Checksum { get; set; }

        /// <summary>
        /// timestamp when the file was uploaded.
        /// </summary>
        public string uploadTime { get; set; }

        /// <summary>
        /// unique identifier for the uploaded firmware file.
        /// </summary>
        public string fileID { get; set; }

        /// <summary>
        /// unique identifier for the session
        /// </summary>
        public string sessionID { get; set; }

        /// <summary>
        /// resource identifier selected by the user
        /// </summary>
        public string resourceID { get; set; }

        /// <summary>
        /// current status of the session
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// timestamp when the session started
        /// </summary>
        public string startedOn { get; set; }

        /// <summary>
        /// timestamp when the session ended
        /// </summary>
        public string endedOn { get; set; }
    }
}
