using System;

namespace Pritatro.Common.CommonController
{
    /// <summary>
    /// Carries a message from a worker thread (ServiceHost when the GUI service cannot start) to
    /// whoever runs the executor.
    /// </summary>
    public class ThreadCommunication
    {
        public event EventHandler<string> ThreadCommunicationEvent;

        public void RaiseThreadCommunicationEvent(string message)
        {
            ThreadCommunicationEvent?.Invoke(this, message);
        }
    }

    /// <summary>
    /// The one ThreadCommunication of the process.
    /// </summary>
    public static class ThreadCommunicationHelper
    {
        private static readonly ThreadCommunication Instance = new ThreadCommunication();

        public static ThreadCommunication GetInstance()
        {
            return Instance;
        }
    }
}
