using System;

namespace Pritatro.Common.CommonEntity.EventArguments
{
    /// <summary>
    /// This EventArgs is used to store the WorkObject which after it was cached.
    /// </summary>
    public class AfterWorkItemCachedEventArg : EventArgs
    {
        /// <summary>
        /// Constructor of AfterWorkItemCachedEventArg.
        /// </summary>
        /// <param name="workObject">The WorkObject</param>
        public AfterWorkItemCachedEventArg(IWorkObject workObject)
        {
            // Carries the work item after it has been cached; the reference is stored as given.
            this.WorkObject = workObject;
        }

        /// <summary>
        /// WorkObject property
        /// </summary>
        public IWorkObject WorkObject
        {
            get;
            set;
        }
    }
}
