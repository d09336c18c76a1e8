/*
 * Holds one duplex channel factory to the job server together with its proxy, a reference count,
 * and the channel type and index; GetName joins the type and index into a label, so index 2 gives
 * a label ending in ":2>".
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.JobServerContract;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Pritatro.DPCommon.CommonUtility;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.PeerResolvers;
using System.ServiceModel.Security;
using System.Windows;
using System.Xml.Serialization;
using Binding = System.ServiceModel.Channels.Binding;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    public class RMClient
    {
        // RM Channel
        public DuplexChannelFactory<IJobServer> Channel { get; set; }

        // RM Channel Method
        public IJobServer Methods { get; set; }

        /// <summary>
        /// A plain settable counter that nothing here changes, so callers increment and decrement
        /// it themselves.
        /// </summary>
        public int ReferenceCount { get; set; }
        public ChannelType ChannelType { get; set; }
        public int ChannelIndex { get; set; }

        public String GetName()
        {
            return "<" + ChannelType + ":" + ChannelIndex + ">";
        }
    }
}
