/*
 * Chooses and runs the factory that builds a job executor for a given PAC type and connection
 * method. At construction, every factory is indexed by each JobExecutorCreateAttribute on its
 * class, so one factory can serve several combinations. Each call to CreateJobExecutor builds a
 * probe attribute from the arguments and needs exactly one registered attribute to match it before
 * the chosen factory creates the executor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.ProxyCore
{
    public class JobExecutorService
    {
        /// <summary>
        /// Keyed by attribute instance; a factory class without the attribute is never registered.
        /// </summary>
        readonly Dictionary<JobExecutorCreateAttribute, IJobExecutorFactory> _factories;

        public JobExecutorService(IEnumerable<IJobExecutorFactory> factories)
        {
            // If two attributes compare equal, ToDictionary throws and the service cannot be
            // built.
            _factories = factories.SelectMany(creator => creator.GetType().GetCustomAttributes<JobExecutorCreateAttribute>(), (factory, attribute) => new { factory, attribute })
                                  .ToDictionary(x => x.attribute, x => x.factory);
        }

        public IJobExecutor CreateJobExecutor(PACType pac, ConnectionMethod connectionType, IWorkObject workObj, IDeviceService deviceService)
        {
            return GetFactory(pac, connectionType).Create(workObj, deviceService);
        }

        IJobExecutorFactory GetFactory(PACType pac, ConnectionMethod connectionType)
        {
            JobExecutorCreateAttribute attrToMatch = new JobExecutorCreateAttribute(pac, connectionType);
            try
            {
                // Single throws when no key matches and also when more than one matches, and both
                // cases end in the same not-found error below.
                var result = _factories.Single(x => x.Key.Match(attrToMatch));
                return result.Value;
            }
            catch (InvalidOperationException)
            {
                throw new CommonException(CommonErrorCode.JOB_EXECUTOR_NOT_FOUND, string.Format("no job executor for PAC {0}, Connection {1}",
                                    pac.ToString(), connectionType.ToString()));

            }
        }
    }
}
