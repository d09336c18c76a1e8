using System;
using System.Collections.Generic;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.Model;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.ProxyCore
{
    /// <summary>
    /// This class is designed to control work/execution resource in DP, Definition of Work is polling
    /// and check off time for OTAP phones, Definition of execution is actual Read/write 
    /// </summary>
    public class DPWorkResource : Pritatro.DPCommon.CommonCoreInterface.IWorkResource
    {
        #region Fields
        /// <summary>
        /// Private class variable for critical section
        /// </summary>
        private readonly object _criticalSection;

        /// <summary>
        /// Private class variable for available wireless read/write executions
        /// </summary>
        private int _wirelessRWCount;

        /// <summary>
        /// Private class variable for available active workitems
        /// </summary>
        private int _maxActiveWorkItemCount;

        /// <summary>
        /// Private Dictionary to keep individual count
        /// </summary>
        private Dictionary<ConnectionMethod, int> _rwMaxCountDic;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor DPWorkResource
        /// </summary>
        /// <param name="appConfiguration">Collection of all to store all config props at Application level</param>
        public DPWorkResource(AppConfiguration appConfiguration)
        {
            _criticalSection = new object();

            // These fields hold the slots still free, not fixed maximums. With WorkItemMaxCount of
            // 3, three grants succeed and later ones return false until a release.
            _maxActiveWorkItemCount = appConfiguration.WorkItemMaxCount;
            _wirelessRWCount = appConfiguration.WirelessMaxConcurrentReadWrite;

            _rwMaxCountDic = new Dictionary<Pritatro.CommonCPS.Server.CommonDBConstants.ConnectionMethod, int>();
            // The per-method OTA limit starts at the same value as the overall wireless pool.
            _rwMaxCountDic.Add(ConnectionMethod.OTA, _wirelessRWCount);
        }
        #endregion

        #region Work Resource Related Methods
        /// <summary>
        /// The method is used to obtain work resource for job polling
        /// </summary>
        /// <param name="workObj">Object use to sync proxyworkitem</param>
        /// <returns>True if the work resource was obtained</returns>
        public bool GetWorkResource(IWorkObject workObj)
        {
            bool retVal = false;

            // A null argument also fails this type test, so null and foreign objects raise the
            // same error.
            if (!(workObj is AstroOtapProxyWorkObject))
            {
                throw new CommonException(CommonErrorCode.General_Scheduler_Null_Work_Object, "Null work object found");
            }

            lock (_criticalSection)
            {
                if (_maxActiveWorkItemCount > 0)
                {
                    retVal = true;
                    // The flag is set inside the lock together with the decrement, so release sees
                    // the same state the grant left.
                    workObj.WorkingResource = true;
                    _maxActiveWorkItemCount--;
                }
            }

            return retVal;
        }

        /// <summary>
        /// This method is called to release the workresource
        /// </summary>
        /// <param name="workObj">WorkObject</param>
        public void ReleaseWorkResource(IWorkObject workObj)
        {
            if (!(workObj is AstroOtapProxyWorkObject))
            {
                throw new CommonException(CommonErrorCode.General_Scheduler_Null_Work_Object, "Null work object found");
            }

            lock (_criticalSection)
            {
                // Only an object that is holding a slot returns one, so a second release cannot
                // push the count past its configured maximum.
                if (workObj.WorkingResource)
                {
                    workObj.WorkingResource = false;
                    _maxActiveWorkItemCount++;
                }
            }
        }
        #endregion

        #region Execution Resource Related Methods
        /// <summary>
        /// The method is used to obtain execution resource for proxyexecutor
        /// </summary>
        /// <param name="workObj">Object use to sync proxyworkitem</param>
        /// <returns>True if the execution resource was obtained</returns>
        public bool GetExecutiongResource(IWorkObject workObj)
        {
            // The cast gives null for a wrong type, but the check below throws before the result
            // is used.
            AstroOtapProxyWorkObject proxyWorkObject = workObj as AstroOtapProxyWorkObject;

            if (!(workObj is AstroOtapProxyWorkObject))
            {
                throw new CommonException(CommonErrorCode.General_Scheduler_Null_Work_Object, "Null work object found");
            }

            ConnectionMethod key = proxyWorkObject.ConnectionType;

            // OTC connections are counted under the Wireless key, not their own.
            if (key == ConnectionMethod.OTC)
            {
                key = ConnectionMethod.Wireless;
            }

            lock (_criticalSection)
            {
                // A grant needs a free slot both for this connection method and in the overall
                // wireless pool, and it takes one from each. With both limits at 4, four OTA
                // sessions use up both counters and a fifth gets false.
                if (_rwMaxCountDic[key] > 0 && _wirelessRWCount > 0)
                {
                    workObj.ExecutingResource = true;
                    _rwMaxCountDic[key] = _rwMaxCountDic[key] - 1;
                    _wirelessRWCount = _wirelessRWCount - 1;                    
                    return true;
                }
            }            

            return false;
        }

        /// <summary>
        /// This method is called to release the execution resource
        /// </summary>
        /// <param name="workObj">WorkObject</param>
        public void ReleaseExecutingResource(IWorkObject workObj)
        {
            AstroOtapProxyWorkObject proxyWorkObject = workObj as AstroOtapProxyWorkObject;

            if (!(workObj is AstroOtapProxyWorkObject))
            {
                throw new CommonException(CommonErrorCode.General_Scheduler_Null_Work_Object, "Null work object found");
            }

            ConnectionMethod key = proxyWorkObject.ConnectionType;

            // OTC connections are counted under the Wireless key, not their own.
            if (key == ConnectionMethod.OTC)
            {
                key = ConnectionMethod.Wireless;
            }

            lock (_criticalSection)
            {
                // Release is guarded by the flag, so releasing twice, or releasing an object that
                // never got a slot, gives nothing back and the counters never rise above what was
                // granted.
                if (workObj.ExecutingResource)
                {
                    // The slot goes back to both the per-method counter and the overall pool,
                    // matching the two decrements made when it was granted.
                    _rwMaxCountDic[key] = _rwMaxCountDic[key] + 1;
                    _wirelessRWCount = _wirelessRWCount + 1;
                    workObj.ExecutingResource = false;
                }
            }
        }
        #endregion

        #region Job Polling Status
        /// <summary>
        /// The method is used to check whether work item resources are free for job polling
        /// </summary>
        /// <returns>True if a work item resource is available</returns>
        public bool HasFreeResourcesForJobPolling()
        {
            #region Check work item resources
            lock (_criticalSection)
            {
                // The answer can be out of date once the lock is released, so a later
                // GetWorkResource call can still return false.
                if (_maxActiveWorkItemCount > 0)
                {
                    return true;
                }
            }
            #endregion

            return false;
        }
        #endregion
    }
}
