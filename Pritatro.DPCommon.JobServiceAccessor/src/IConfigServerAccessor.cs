using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.JobServerContract;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Pritatro.DPCommon.CommonUtility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.PeerResolvers;
using System.ServiceModel.Security;
using System.Xml.Serialization;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    /// <summary>
    /// Server access used for configuration: fetching radio groups and checking that the server can
    /// be reached.
    /// </summary>
    public interface IConfigServerAccessor
    {
        /// <summary>
        /// Get the radio group list from server.
        /// </summary>
        /// <param name="ip">The server ip address.</param>
        /// <param name="port">The port which server is listening.</param>
        /// <param name="authMethod">the authentication method</param>
        /// <returns>The radio groups list retrieved from server.</returns>
        List<Pritatro.CommonCPS.Server.EntityModel.Group> GetRadioGroupsFromServer(String ip, String port, String oneTimePassword, string authMethod);

        /// <summary>
        /// Ping the RM Server
        /// </summary>
        /// <param name="RMServerIP">Reference Manager server IP</param>
        /// <param name="RMSeverPort">reference manager server port number</param>
        /// <param name="oneTimePassword"> User Account One Time Password</param>
        /// <param name="serviceMode">indicates if we are in service mode.</param>
        /// <param name="testConnetionAuthMethod">the verify conenction type, there are 4 options: Default, Username, Original and Plain.</param>
        /// <param name="cruncherCpsPath">the specified cruncher cps path</param>
        /// <returns>A valid ping result of type <see cref="PingResultEnum"/></returns>
        PingResultEnum Ping(string RMServerIP, string RMSeverPort, string oneTimePassword = "", bool serviceMode = true, string testConnetionAuthMethod = "", string cruncherCpsPath = "");

    }
}
