/*
 * Defines the ping outcome codes, the connection-change event signature and the executor-side job
 * service contract for reporting failed jobs, listing kettle keys, probing server availability and
 * connecting; implementers raise ServerConnectEventHandler with ServerConnectEventArgs.
 */
using System;
using System.Collections.Generic;


using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.JobServerContract;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.ServiceModel.Configuration;
using System.ServiceModel.PeerResolvers;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Microsoft.Win32;
using Pritatro.DPCommon.CommonUtility;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    public enum PingResultEnum
    {
        SUCCESS = 0,
        FAILED = 1,
        SERVER_CLIENT_RM_VERSION_INCOMPATIBLE = 2,
        SERVER_CLIENT_CPS_VERSION_INCOMPATIBLE = 3,
        SERVER_CLIENT_VERSION_INCOMPATIBLE = 4,
        FAILED_CERTIFICATION = 5,
        /// <summary>
        /// The value 6 is not defined, so the codes jump from 5 to 7.
        /// </summary>
        CONFIGURED_CERTIFICATE_TYPE_NOT_FOUND = 7,
        INVALID_APPCONFIG_CERTIFICATES_SECTION = 8,
        AMBIGUOUS_CERTIFICATES_FOUND = 9,
        /// <summary>
        /// Ok and Exception are aliases holding the values 0 and 1, so comparisons cannot tell them
        /// from SUCCESS and FAILED, and ToString may print either name.
        /// </summary>
        Ok = SUCCESS,
        Exception = FAILED,
        ServerNotAvailable = 10,
        BackOffRetry = 11
    }
    
    public delegate void ServerConnectEvent(object sender, ServerConnectEventArgs e);

    public interface IExecutorJobService
    {
        void JobFailed(Guid jobUuid, CommonErrorCode errorCode);

        List<KeyValuePair<int, long>> ListOTAPKeyKettle();   
        Dictionary<string, string> ListPreSharedKeyKettle();

        bool Testavailble();
        bool CheckServerAvailable();
        bool Connect();

        event ServerConnectEvent ServerConnectEventHandler;
    }
}
