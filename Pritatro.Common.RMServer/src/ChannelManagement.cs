/*
 * Keeps WCF client channels to the RM job server: one GUI (main) channel held in a field, plus
 * pools of shared and data channels that are reused by reference count. OpenChannel picks the path
 * by channel type. The pool queries open a new channel while the pool is below its configured
 * maximum, and otherwise hand out the pooled channel with the fewest references.
 * CheckAndKeepChannel pings a candidate and either raises its reference count or aborts it and
 * opens a replacement through Open, which builds the SAML-secured channel, opens it and starts a
 * session. CloseChannel only lowers a reference count, while Close ends the session and tears the
 * channel down.
 */
namespace Pritatro.Common.RMServer
{
  using Pritatro.Common.CommonConfigFiles;
  using Pritatro.Common.CommonEntity;
  using Pritatro.Common.CommonLog;
  using Pritatro.Common.CustomException;
  using Pritatro.DPCommon.CommonUtility;
  using Pritatro.DPCommon.JobServiceAccessor;
  using Pritatro.Security.SamlTokenComponent;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.ServiceModel;
  using System.Threading;
  using JobServiceAccessor = Pritatro.DPCommon.JobServiceAccessor;

  public class ChannelManagement : IDisposable
  {
    /// <summary>
    /// Static, so the numbering continues across instances; Open gives each successfully opened
    /// channel the current value and then increments it.
    /// </summary>
    private static int ChannelIndex = 0;
    /// <summary>
    /// Milliseconds, so QueryDataChannel waits at most 60 seconds for its semaphore.
    /// </summary>
    private static readonly int SEMWaitTimeout = 60000;
    /// <summary>
    /// Static, so the share-pool lock is shared by every instance, not only this one.
    /// </summary>
    private static readonly object locker = new object();
    private readonly CommonConfigFiles.ConfigFileManager _fileManager;
    private readonly AppConfiguration _appConfiguration;
    private readonly ICommonLog _logger;
    private CallbackHandler _callbackHandler;
    /// <summary>
    /// Pooled channels stay listed after callers release them; QueryAvailableChannel may overwrite
    /// an entry in place with a replacement channel.
    /// </summary>
    private List<JobServiceAccessor.RMClient> shareChannelPool = new List<JobServiceAccessor.RMClient>();
    private List<JobServiceAccessor.RMClient> dataChannelPool = new List<JobServiceAccessor.RMClient>();
    private SemaphoreSlim sharedChSem = new SemaphoreSlim(1, 1);
    /// <summary>
    /// One slot, so only one thread at a time can grow or search the data pool.
    /// </summary>
    private SemaphoreSlim dataChSem = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Open assigns this in its finally block, so after a failed GUI open it holds null.
    /// </summary>
    private JobServiceAccessor.RMClient mainChannel;

    public ChannelManagement(AppConfiguration appConfiguration, ConfigFileManager fileManager, ICommonLog logger)
    {
      _appConfiguration = appConfiguration;
      _fileManager = fileManager;
      _logger = logger;
    }

    public JobServiceAccessor.RMClient MainChannel
    {
      get => mainChannel;
    }

    /// <summary>
    /// Returns false when there is no main channel or its ping throws; unlike IsChannelAvailable it
    /// does not check the communication state first.
    /// </summary>
    public bool Testavailble()
    {
      if (this.mainChannel == null)
      {
        return false;
      }

      try
      {
        mainChannel.Methods.Ping();
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// A client counts as available only if its channel is in the Opened state and a ping succeeds;
    /// a null client, a null channel, any other state or a failed ping all give false.
    /// </summary>
    private static bool IsChannelAvailable(JobServiceAccessor.RMClient client)
    {
      var isChannelAvailable = client != null && client.Channel != null
          && client.Channel.State == CommunicationState.Opened;

      if (isChannelAvailable)
      {
        try
        {
          client.Methods.Ping();
        }
        catch
        {
          isChannelAvailable = false;
        }
      }

      return isChannelAvailable;
    }

    /// <summary>
    /// Empty strings and a zero timeout make Open fall back to configured values; a channel type
    /// other than GUI, Share or Data returns null.
    /// </summary>
    public JobServiceAccessor.RMClient OpenChannel(ChannelType channelType, string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true,
        string testConnectionAuthMethod = "")
    {
      JobServiceAccessor.RMClient server = null;

      if (channelType == ChannelType.GUI)
      {
        if (this.mainChannel == null)
        {
          // The placeholder has no channel, so CheckAndKeepChannel finds it unavailable and opens
          // a real GUI channel through Open.
          this.mainChannel = new JobServiceAccessor.RMClient() { ChannelType = ChannelType.GUI };
        }

        server = this.CheckAndKeepChannel(this.mainChannel, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);

        if (server != null)
        {
          this.mainChannel = server;
        }
      }
      else if (channelType == ChannelType.Share)
      {
        server = this.QueryShareChannel(serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);
      }
      else if (channelType == ChannelType.Data)
      {
        server = QueryDataChannel(serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);
      }

      if (server != null)
      {
        _logger.LogTrace(server.GetName() + " was opened by " + server.ReferenceCount);
      }

      return server;
    }

    private JobServiceAccessor.RMClient QueryShareChannel(string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true, string testConnectionAuthMethod = "")
    {
      JobServiceAccessor.RMClient server = null;

      lock (locker)
      {
        try
        {
          // With serviceMode false a new channel is always opened and never pooled, so the caller
          // holds it alone. Example: with a maximum of 3 and 3 pooled channels in service mode,
          // the least-referenced pooled channel is reused instead.
          if (this.shareChannelPool.Count < _appConfiguration.MaxShareChannelCount || !serviceMode)
          {
            server = Open(
                   ChannelType.Share,
                   serverIP,
                   serverPort,
                   oneTimePassword,
                   timeoutSeconds,
                   serviceMode,
                   testConnectionAuthMethod);

            if (serviceMode)
            {
              this.shareChannelPool.Add(server);
            }
          }
          else
          {
            // Passed by ref so the chosen slot can be overwritten with a replacement channel.
            server = QueryAvailableChannel(ref this.shareChannelPool, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);
          }
        }
        finally
        {
          _logger.LogTrace($"Release  Shared Channel : {sharedChSem.CurrentCount}");
        }
      }

      _logger.LogTrace(string.Format(CultureInfo.InvariantCulture, "Total shared channel =  {0}",
          this.shareChannelPool.Count));
      return server;
    }

    private JobServiceAccessor.RMClient QueryDataChannel(string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true, string testConnectionAuthMethod = "")
    {
      JobServiceAccessor.RMClient server = null;

      // Waits up to 60 seconds for the semaphore. If it is not taken in time, no channel is
      // returned and the semaphore is not released.
      if (!dataChSem.Wait(SEMWaitTimeout))
      {
        _logger.LogTrace("Timed out waiting for data channel");
        return null;
      }
      try
      {
        // Example: with a maximum of 2 and one pooled channel, a new channel is opened and added;
        // with two pooled, the least-referenced one is reused.
        if (this.dataChannelPool.Count < _appConfiguration.MaxDataChannelCount)
        {
          server = Open(ChannelType.Data, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);
          this.dataChannelPool.Add(server);
        }
        else
        {
          server = QueryAvailableChannel(ref this.dataChannelPool, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);
        }
      }
      finally
      {
        dataChSem.Release();
      }

      _logger.LogTrace(string.Format(CultureInfo.InvariantCulture, "Total data channel =  {0}", this.dataChannelPool.Count));
      return server;
    }

    /// <summary>
    /// Min and Find select the first channel with the lowest reference count; with counts 2, 1, 1
    /// the channel at index 1 is chosen.
    /// </summary>
    private JobServiceAccessor.RMClient QueryAvailableChannel(ref List<JobServiceAccessor.RMClient> channelPool, string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true, string testConnectionAuthMethod = "")
    {
      JobServiceAccessor.RMClient server = null;
      JobServiceAccessor.RMClient channel = null;
      int index = 0;

      try
      {
        //   find channel with least reference count
        int minRC = channelPool.Min(t => t.ReferenceCount);
        channel = channelPool.Find(t => t.ReferenceCount == minRC);
        index = channelPool.IndexOf(channel);
      }
      catch (Exception exp)
      {
        _logger.Loging("Exception on QueryChannel - " + exp.Message, LogLevel.Error);
        // If that lookup throws, the first pool entry is used instead.
        channel = channelPool[0];
        index = 0;
      }

      server = this.CheckAndKeepChannel(channel, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnectionAuthMethod);

      // Writing the result back keeps a replacement channel in the dead channel's slot, so the
      // pool size does not change.
      channelPool[index] = server;
      return server;
    }

    /// <summary>
    /// Returns the same client with one more reference when it is alive, or else a newly opened
    /// channel of the same type.
    /// </summary>
    private JobServiceAccessor.RMClient CheckAndKeepChannel(JobServiceAccessor.RMClient client, string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true, string testConnectionAuthMethod = "")
    {
      JobServiceAccessor.RMClient server = null;

      if (IsChannelAvailable(client))
      {
        //   increase  reference count
        server = client;
        server.ReferenceCount++;
      }
      else
      {
        if (client != null && client.Channel != null)
        {
          _logger.Loging("Detected one dead channel " + client.GetName(), LogLevel.Debug);
          client.Channel.Abort();

          // The dead channel is always aborted, but Close runs only when no caller still holds a
          // reference to it.
          if (client.ReferenceCount <= 0)
          {
            Close(client);
          }
        }

        _logger.Loging("new  channel after check channel is not available ", LogLevel.Debug);

        // A channel from Open already carries its first reference, so no increment is needed on
        // this path.
        server = Open(
           client.ChannelType,
           serverIP,
           serverPort,
           oneTimePassword,
           timeoutSeconds,
           serviceMode,
           testConnectionAuthMethod);
      }

      return server;
    }

    /// <summary>
    /// For GUI, any existing main channel is closed first, so there is at most one live main
    /// channel.
    /// </summary>
    public JobServiceAccessor.RMClient Open(ChannelType channelType, string serverIP = "", string serverPort = "",
        string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true,
        string testConnectionAuthMethod = "", string cruncherCpsPath = "")
    {
      JobServiceAccessor.RMClient server = null;
      string endPointName = "";
      bool isMainChannel = channelType == ChannelType.GUI;

      if (isMainChannel && this.mainChannel != null)
      {
        this.mainChannel = Close(this.mainChannel);
      }

      try
      {
        _logger.Loging("Openning the channel to RM Server........", LogLevel.Debug);

        // PrepareClientConfigration throws ApplicationException unless the host type is Server;
        // the general catch below turns that into a CustomException.
        PrepareClientConfigration(out Pritatro.CommonCPS.Server.EntityModel.DPInfo dpInfo, out Pritatro.CommonCPS.Server.EntityModel.JPInfo jpInfo,
           isMainChannel || !serviceMode);

        if (isMainChannel)
        {
          // Only the main channel gets a handler that is bound to the current
          // SynchronizationContext and wired to OnServerEvent; other channels get a fresh handler
          // with no subscription.
          _callbackHandler = new CallbackHandler(_appConfiguration, _logger);
          _callbackHandler.SynchronizationContext = SynchronizationContext.Current;
          _callbackHandler.CallbackMsgHandler += new CallbackHandler.ServerEventHandler(this.OnServerEvent);
        }

        var context = new InstanceContext(isMainChannel ? _callbackHandler : new CallbackHandler(_appConfiguration, _logger));

        server = new JobServiceAccessor.RMClient();
        // Empty arguments fall back to the configured server address, port and one-time password.
        serverIP = String.IsNullOrEmpty(serverIP) ? _appConfiguration.RmServerIp : serverIP;
        serverPort = String.IsNullOrEmpty(serverPort) ? _appConfiguration.RmServerPort : serverPort;
        oneTimePassword = String.IsNullOrEmpty(oneTimePassword) ? _appConfiguration.OneTimePassword : oneTimePassword;

        System.Console.WriteLine("Server IP: " + serverIP + ", Server Port: " + serverPort);
        endPointName = @"{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}";

        if (_appConfiguration.ServerHostType == ServerHostType.Server)
        {
          endPointName = @"{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}";
        }

        string authenticationType = string.IsNullOrEmpty(testConnectionAuthMethod) ? _appConfiguration.SelectedAuthMethodFixForDp : testConnectionAuthMethod;
        Boolean isOTP = false;
        // A one-time password login is sent as certificate authentication with the OTP flag set.
        if (authenticationType.Equals("One-Time Password"))
        {
          authenticationType = "Certificate";
          isOTP = true;
        }

        // ushort.Parse limits the port to 0–65535; a non-numeric or out-of-range port throws and
        // reaches the general catch.
        server.Channel = SamlTokenHelper.CreateClientChannelEx<CommonCPS.Server.JobServerContract.IJobServer>(
           endPointName, authenticationType, context, serverIP, Convert.ToInt32(
            ushort.Parse(serverPort, CultureInfo.InvariantCulture)
           ), "JobServer", _appConfiguration.PACsType.ToString().ToUpperInvariant(),
           null, null, isOTP, 0, 0, oneTimePassword
        );

        // Example: timeoutSeconds 60 gives a one-minute send timeout; zero or less keeps the
        // binding's own value.
        if (timeoutSeconds > 0)
        {
          server.Channel.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, timeoutSeconds);
        }

        // If rm client connect to rm server, then need to increase the timeout 
        if (channelType == ChannelType.GUI)
        {
          // For GUI this overrides any timeoutSeconds with 60 seconds.
          server.Channel.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, 60);
        }

        // The channel must be open before CreateChannel builds the proxy and OpenSession is called
        // on it.
        server.Channel.Open();
        server.Methods = server.Channel.CreateChannel();

        if (_appConfiguration.ServerHostType == ServerHostType.Server)
        {
          server.Methods.OpenSession(Globals.clientUUID, dpInfo, isMainChannel);
        }
        else
        {
          server.Methods.OpenSession(Globals.clientUUID, jpInfo, isMainChannel);
        }

        if (server == null || server.Channel == null)
        {
          server = Close(server);
          _logger.Loging("Failed to opened the channel to server.", LogLevel.Debug);
        }
        else if (server.Channel.State != CommunicationState.Opened)
        {
          server = Close(server);
          _logger.Loging("Failed to opened the channel to server.", LogLevel.Debug);
        }
        else
        {
          // A successful open records the type, takes the next global index and adds the first
          // reference.
          server.ChannelType = channelType;
          server.ChannelIndex = ChannelIndex++;
          server.ReferenceCount++;

          var msg = string.Format(CultureInfo.InvariantCulture, "SendTimeout={0}, RcvTimeout={1}, OperationTimeout=x.",
              server.Channel.Endpoint.Binding.SendTimeout.TotalSeconds,
              server.Channel.Endpoint.Binding.ReceiveTimeout.TotalSeconds);
          _logger.Loging("Successfully opened the channel " + server.GetName() + " to server. " + msg, LogLevel.Debug);
          // After a successful connection the stored authentication is switched from one-time
          // password to certificate.
          _fileManager.Change_Auth_FromOTP_ToCert();
        }
      }
      catch (CommonException exp)
      {
        _logger.Loging(DPExecutorUtility.FormatExpMsg(exp), LogLevel.Error);
        server = Close(server);
        throw;
      }
      catch (System.ServiceModel.FaultException<CommonExceptionData> exp)
      {
        _logger.Loging(DPExecutorUtility.FormatExpMsg(exp), LogLevel.Error);
        server = Close(server);
        throw;
      }
      catch (Exception exp)
      {
        _logger.Loging(DPExecutorUtility.FormatExpMsg(exp), LogLevel.Error);
        server = Close(server);
        throw new CustomExp.CustomException<CustomExp.ProxyExp.AdaptorLayerExpArg>(
            new CustomExp.ProxyExp.AdaptorLayerExpArg(CustomExp.ProxyExp.AdaptorName.DpCommon, "OpenChannel(false)", "Failed to connect to server")
        );
      }
      finally
      {
        // Runs on success and on failure; after an exception the server variable is already null
        // from Close, so the main channel is cleared.
        if (isMainChannel)
        {
          this.mainChannel = server;
        }
      }

      return server;
    }

    private CommonCPS.Server.CommonDBConstants.PacIdentifier GetPackIndefier()
    {
      return CommonCPS.Server.CommonDBConstants.PacIdentifier.INVALID_WIN_USERNAME;
    }

    /// <summary>
    /// The client reports its own RM version as the only compatible server version.
    /// </summary>
    private void PrepareClientConfigration(out Pritatro.CommonCPS.Server.EntityModel.DPInfo dpInfo,
       out Pritatro.CommonCPS.Server.EntityModel.JPInfo jpInfo, bool bCheckCompatible)
    {
      dpInfo = new Pritatro.CommonCPS.Server.EntityModel.DPInfo();
      jpInfo = new Pritatro.CommonCPS.Server.EntityModel.JPInfo();
      var version = new Pritatro.CommonCPS.Server.EntityModel.ClientVersion();

      version.ClientRMVersion = Pritatro.CommonCPS.Server.EntityModel.VersionInfoHelper.GetRMVersion();
      version.CompatibleServerRMVersions = new List<string>();
      version.CompatibleServerRMVersions.Add(Pritatro.CommonCPS.Server.EntityModel.VersionInfoHelper.GetRMVersion());
      if (_appConfiguration.ServerHostType == ServerHostType.Server)
      {
        dpInfo.ClientVersion = version;
        dpInfo.ClientId = System.Environment.MachineName;
        dpInfo.Pac = GetPackIndefier();
        dpInfo.ClientType = Pritatro.CommonCPS.Server.CommonDBConstants.ClientType.DP;
        dpInfo.ConnectionMethod = _appConfiguration.ToServerConnectionMethod();
        dpInfo.WorkWithPn = _appConfiguration.PNMode == PNMode.True ? true : false;
        // A blank or unparsable group id gives a null HomeGroupUuid rather than failing the open.
        if (string.IsNullOrWhiteSpace(_appConfiguration.SelectedGroupUuId))
        {
          dpInfo.HomeGroupUuid = null;
        }
        else
        {
          try
          {
            dpInfo.HomeGroupUuid = new Guid(_appConfiguration.SelectedGroupUuId);
          }
          catch
          {
            dpInfo.HomeGroupUuid = null;
          }
        }
        dpInfo.SystemID = _appConfiguration.AstroSystemId;
        dpInfo.CnvGroupNumber = _appConfiguration.AstroCnvGroupSystemNumber;
        dpInfo.SystemType = (int)_appConfiguration.AstroSystemType;
        return;
      }
      throw new ApplicationException();
    }

    /// <summary>
    /// Only the reference count drops; the channel stays open and pooled for reuse, and it can go
    /// to zero or below without being closed here.
    /// </summary>
    public void CloseChannel(JobServiceAccessor.RMClient server)
    {
      if (server != null && server.Channel != null)
      {
        server.ReferenceCount--;
        _logger.LogTrace(server.GetName() + " was closed by " + server.ReferenceCount);
      }
    }

    /// <summary>
    /// A faulted channel is aborted; any other channel that is not already closed has its session
    /// and channel closed, with Abort as the fallback. Returns null every time so callers can write
    /// server = Close(server).
    /// </summary>
    public JobServiceAccessor.RMClient Close(JobServiceAccessor.RMClient server)
    {
      if (server != null)
      {
        if (server.Channel != null)
        {
          if (server.Channel.State == CommunicationState.Faulted)
          {
            try
            {
              server.Channel.Abort();
            }
            catch
            {
              // ignored.
            }
          }
          else
          {
            try
            {
              if (server.Channel.State != CommunicationState.Closed)
              {
                server.Methods.CloseSession();
                server.Channel.Close();
              }
            }
            catch
            {
              server.Channel.Abort();
            }
          }

          server.Channel = null;
          server.Methods = null;
        }
        else
        {
          server.Methods = null;
        }
      }

      server = null;

      return server;
    }

    private void OnServerEvent(Pritatro.CommonCPS.Server.EntityModel.CallBacks.ClientEventInfo e)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Only the two semaphores are disposed here; the main and pooled channels are left to Close.
      sharedChSem?.Dispose();
      dataChSem?.Dispose();
    }
  }
}
