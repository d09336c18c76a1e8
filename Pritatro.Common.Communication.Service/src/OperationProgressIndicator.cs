using System;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// Turns a radio's progress fractions into whole percents of the operation for the operation
    /// event handler.
    /// </summary>
    internal class OperationProgressIndicator : IProgressIndicator
    {
        private readonly IOperationServiceEvent _evtHandler;
        private int _scopeIndex;
        private int _scopeCount = 1;

        internal OperationProgressIndicator(IOperationServiceEvent evtHandler)
        {
            _evtHandler = evtHandler;
        }

        public void SetCurrentScope(int index, int count)
        {
            _scopeIndex = index;
            _scopeCount = Math.Max(count, 1);
        }

        public void UpdateProgress(double fraction)
        {
            UpdateProgress(fraction, ProgressStatus.None);
        }

        /// <summary>
        /// E.g. fraction 0.5 in scope 1 of 2 gives 75 percent.
        /// </summary>
        public void UpdateProgress(double fraction, ProgressStatus status)
        {
            fraction = Math.Min(Math.Max(fraction, 0), 1);
            _evtHandler?.OnProgress((int)Math.Round((_scopeIndex + fraction) * 100 / _scopeCount), status);
        }
    }
}
