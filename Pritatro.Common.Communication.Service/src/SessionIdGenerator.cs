using System.Collections.Generic;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// Keeps the IDs of the open radio sessions, so no two open sessions share one.
    /// </summary>
    public class SessionIdGenerator
    {
        private ushort _next = 1;

        public static SessionIdGenerator Instance { get; } = new SessionIdGenerator();

        /// <summary>
        /// The IDs in use.
        /// </summary>
        public HashSet<ushort> GetSessionID { get; } = new HashSet<ushort>();

        /// <summary>
        /// Takes the radio's own session ID when it gave a free one, otherwise the next free ID
        /// (never 0).
        /// </summary>
        public ushort Allocate(ushort radioSessionID)
        {
            lock (GetSessionID)
            {
                if (radioSessionID != 0 && GetSessionID.Add(radioSessionID))
                {
                    return radioSessionID;
                }
                while (_next == 0 || !GetSessionID.Add(_next))
                {
                    _next++;
                }
                return _next++;
            }
        }

        public void Release(ushort sessionID)
        {
            lock (GetSessionID)
            {
                GetSessionID.Remove(sessionID);
            }
        }
    }
}
