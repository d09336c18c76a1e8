/*
 * Shared result for one in-flight download. The thread doing the download fills Size and Success,
 * then the event is set so that threads waiting on the same id can read Success.
 */
using System.Threading;

namespace Pritatro.Common.RMServer
{
    class DownloadItemResult
    {
        public DownloadItemResult()
        {
            WaitHandle = new ManualResetEvent(false);
            Success = false;
        }

        public ManualResetEvent WaitHandle
        {
            get;
            private set;
        }

        public bool Success
        {
            get;
            set;
        }

        public int Size
        {
            get;
            set;
        }
    }
}
