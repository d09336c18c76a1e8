/*
 * Tags a job executor class with the PAC type and connection method it serves, and two tags match
 * when both values are equal. GetAllExecutorType lists concrete IJobExecutor types in the
 * executing assembly without reading this attribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.ProxyCore.Processor
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class JobExecutorCreateAttribute : Attribute
    {
        public PACType PAC { get; private set; }
        public ConnectionMethod ConnectionType { get; private set; }

        public JobExecutorCreateAttribute(PACType pac, ConnectionMethod type)
        {
            PAC = pac;
            ConnectionType = type;
        }

        public override bool Match(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is not JobExecutorCreateAttribute target)
            {
                return false;
            }

            if (this == target)
            {
                return true;
            }

            // Distinct instances with the same PAC and connection method match; the reference
            // check above is only a shortcut.
            return PAC == target.PAC && ConnectionType == target.ConnectionType;
        }

        public static List<Type> GetAllExecutorType()
        {
            var lst = new List<Type>();
            Assembly assembly = Assembly.GetExecutingAssembly();
            var jobExecutorType = typeof(IJobExecutor);
            foreach (var type in assembly.GetTypes())
            {
                // Interfaces and abstract classes are excluded, leaving only instantiable
                // executors, and nothing is filtered by attribute.
                if (jobExecutorType.IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract)
                {
                    lst.Add(type);
                }
            }

            return lst;
        }

    }
}
