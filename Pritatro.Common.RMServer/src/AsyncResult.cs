/*
 * Implements IAsyncResult on top of a ManualResetEvent that starts unsignaled. Complete signals
 * the event, and AsyncState carries an object that this assembly sets. Callers either wait on
 * AsyncWaitHandle or poll IsCompleted, and Dispose releases the event.
 */
using System;
using System.Threading;

namespace Pritatro.Common.RMServer
{
    public class AsyncResult : IAsyncResult, IDisposable
    {
        private object _obj;
        private ManualResetEvent _event;
        private bool disposed;

        public AsyncResult()
        {
            _obj = null;
            _event = new ManualResetEvent(false);
        }

        internal void Complete()
        {
            if (_event != null)
            {
                _event.Set();
            }
        }

        public object AsyncState
        {
            get
            {
                return _obj;
            }
            internal set
            {
                _obj = value;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                return _event;
            }
        }

        public bool CompletedSynchronously
        {
            get
            {
                // Completion is always reported as asynchronous, even when Complete ran before the
                // caller checked.
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                // A zero timeout makes WaitOne a non-blocking test of whether Complete has already
                // run.
                return _event.WaitOne(0, false);
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns a repeated Dispose into a no-op. After disposal, waiting on
            // AsyncWaitHandle or reading IsCompleted touches a closed event.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (_event != null)
                    {
                        _event.Dispose();
                    }
                }

                disposed = true;
            }
        }

        #endregion
    }
}
