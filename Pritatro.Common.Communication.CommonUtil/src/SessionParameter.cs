namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// What a radio session is opened with: the session it follows, whether it is an archive
    /// (radio management) session, and the pre-shared key for TLS-PSK radios.
    /// </summary>
    public class SessionParameter
    {
        public ushort PreviousSessionID { get; set; }

        public bool ArchiveSession { get; set; }

        public string Psk { get; set; }

        public SessionParameter(ushort previousSessionID, bool archiveSession, string psk = null)
        {
            PreviousSessionID = previousSessionID;
            ArchiveSession = archiveSession;
            Psk = psk;
        }
    }
}
