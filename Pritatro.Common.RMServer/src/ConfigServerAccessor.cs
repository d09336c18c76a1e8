/*
 * Short-lived server queries that open their own Share-type channel through
 * ChannelManagement.Open, use it once and tear it down with Close in a finally block. The channel
 * never enters the share pool, since Open is called directly rather than through OpenChannel. Ping
 * turns the outcome into a PingResultEnum, and GetRadioGroupsFromServer returns the server's group
 * list.
 */
namespace Pritatro.Common.RMServer
{
  using Pritatro.CommonCPS.Server.EntityModel;
  using Pritatro.Common.CommonEntity;
  using Pritatro.DPCommon.JobServiceAccessor;
  using System;
  using System.Collections.Generic;
  using System.ServiceModel;
  using JobServiceAccessor = Pritatro.DPCommon.JobServiceAccessor;
  using CommonError = Pritatro.Common.CustomException;

  internal class ConfigServerAccessor : IConfigServerAccessor
  {
    private readonly ChannelManagement _channelManagement;

    public ConfigServerAccessor(ChannelManagement channelManagement)
    {
      _channelManagement = channelManagement;
    }

    /// <summary>
    /// Uses a 60-second send timeout. The result starts as ServerNotAvailable, so a channel that
    /// opens but is not in the Opened state reports that value.
    /// </summary>
    public PingResultEnum Ping(string RMServerIP, string RMSeverPort, string oneTimePassword = "", bool serviceMode = true, string testConnetionAuthMethod = "", string cruncherCpsPath = "")
    {
      var pingresult = PingResultEnum.ServerNotAvailable;
      JobServiceAccessor.RMClient rmClient = null;

      try
      {
        rmClient = _channelManagement.Open(ChannelType.Share, RMServerIP, RMSeverPort, oneTimePassword, 60, serviceMode, testConnetionAuthMethod);
        if (rmClient != null && rmClient.Channel != null)
        {
          if (rmClient.Channel.State == CommunicationState.Opened)
          {
            rmClient.Methods.Ping();
            pingresult = PingResultEnum.Ok;
          }
        }
      }
      catch (CustomException.CommonException exp)
      {
        // Any CommonException whose error code is not matched below stays as Exception.
        pingresult = PingResultEnum.Exception;
        if (exp.ErrorCode == CommonError.CommonErrorCode.ServerNotAvailable)
        {
          pingresult = PingResultEnum.ServerNotAvailable;
        }
        else if (exp.ErrorCode == CommonError.CommonErrorCode.ServiceBusy || exp.ErrorCode == CommonError.CommonErrorCode.PortRefusedDueToLowLevelError)
        {
          //  service busy or failed to connect due to state line closed.
          pingresult = PingResultEnum.BackOffRetry;
        }
      }
      catch (Exception)
      {
        pingresult = PingResultEnum.Exception;
      }
      finally
      {
        // Close accepts null, which covers the case where Open threw before returning a client.
        _channelManagement.Close(rmClient);
      }
      return pingresult;
    }

    /// <summary>
    /// Opens outside service mode; returns null when the channel is not opened, and exceptions
    /// reach the caller after Close.
    /// </summary>
    public List<Pritatro.CommonCPS.Server.EntityModel.Group> GetRadioGroupsFromServer(string ip, string port, string oneTimePassword, string authMethod)
    {
      JobServiceAccessor.RMClient rmClient = null;
      try
      {
        rmClient = _channelManagement.Open(ChannelType.Share, ip, port, oneTimePassword: oneTimePassword, timeoutSeconds: 60, serviceMode: false, testConnectionAuthMethod: authMethod);
        if (rmClient != null && rmClient.Channel != null)
        {
          if (rmClient.Channel.State == CommunicationState.Opened)
          {
            return rmClient.Methods.ListGroups();
          }
        }
        return null;
      }
      finally
      {
        _channelManagement.Close(rmClient);
      }
    }
  }
}
