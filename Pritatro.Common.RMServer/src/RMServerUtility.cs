/*
 * Wraps the remote-server client for derived job classes: it opens and closes channels, uploads
 * files in fixed-size blocks, and downloads files block by block with retries, SHA-256 checks and
 * an optional disk cache. When opening a channel fails with the incompatible-component error, it
 * runs an auto-update. That path clears old downloads, checks the updater service and the server's
 * upgrade info, downloads the package, and hands it to the updater service over a named pipe.
 * Channels passed by reference may be replaced during retries, so callers must keep using the
 * returned reference. The auto-update state lives in instance fields, but the lock around it is
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Linq;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Common.CommonEntity;
using Pritatro.Executor.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CommonLog;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.NamedPipes;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.Common.UIController;
using AutoUpdate;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Security.SamlCommonUtility;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Security.SamlTokenComponent;
using ProxyExp = Pritatro.Common.CustomExp.ProxyExp;

namespace Pritatro.Common.RMServer
{
    using Constants = Pritatro.Security.SamlCommonUtility.Constants;
    using Serializers = Pritatro.Common.NamedPipes.Serializers;

    /// <summary>
    /// Derived classes use the protected helpers, and only this class calls the private auto-update
    /// and retry members. Dispose releases only the named-pipe client that auto-update may have
    /// created.
    /// </summary>
    internal abstract class RMServerUtility : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Static, so at most one auto-update runs at a time across every instance of every derived
        /// class in the process.
        /// </summary>
        private static readonly Object autoUpdateLock = new Object();
        /// <summary>
        /// Also static; it guards the move of a finished temporary file onto its cache name so
        /// concurrent downloads of the same file do not interleave their moves.
        /// </summary>
        private static readonly Object cacheLock = new Object();

        /// <summary>
        /// The single GUI entry for the current auto-update job, created only when GUI clients are
        /// connected.
        /// </summary>
        GuiStatusInfo _autoUpdateInfo;
        /// <summary>
        /// Holds the entries pushed to GUI clients during a download; the progress callback updates
        /// its last item. It is null outside an auto-update run.
        /// </summary>
        List<GuiStatusInfo> _autoUpdateChangedGuiItemList;
        NamedPipeClient _pipeClient = null;
        /// <summary>
        /// This field, the port below and _fileAttrib remember the last server a package was
        /// downloaded from. A repeat incompatibility with the same server and a still-present file
        /// then skips the download.
        /// </summary>
        private string _workingServerIp = string.Empty;
        private string _workingServerPort = string.Empty;
        AutoUpgradeFile _fileAttrib = null;

        private readonly ChannelManagement _channelManagement;
        private readonly GUIClientManager _guiClientManager;
        protected readonly PackagesDepository _packagesDepository;
        private readonly AppConfiguration _appConfiguration;
        private const string UpdaterServiceName = "RMUpdaterService";

        #endregion

        protected readonly ICommonLog _logger;

        /// <summary>
        /// Only stores the injected collaborators; nothing is validated or opened here.
        /// </summary>
        public RMServerUtility(ChannelManagement channelManagement, GUIClientManager guiClientManager, PackagesDepository packagesDepository, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _channelManagement = channelManagement;
            _guiClientManager = guiClientManager;
            _packagesDepository = packagesDepository;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        /// <summary>
        /// Opens a channel through ChannelManagement with the given overrides. Empty strings and
        /// zero are passed through unchanged.
        /// </summary>
        internal RMClient OpenChannel(ChannelType channelType = ChannelType.DPRPType, string serverIP = "", string serverPort = "", string oneTimePassword = "", int timeoutSeconds = 0, bool serviceMode = true, string testConnetionAuthMethod = "")
        {
            try
            {
                var rmClient = _channelManagement.OpenChannel(channelType, serverIP, serverPort, oneTimePassword, timeoutSeconds, serviceMode, testConnetionAuthMethod);

                // After a successful open while the connection flag says disconnected, this
                // signals the connection monitor so it can notice the recovered link.
                if (false == Globals.bRMServerConnected)
                    Globals.ServerConnectionMonitorEvent.Set();

                return rmClient;
            }
            catch (CommonException ex)
            {
                // Only the incompatible-component error starts an auto-update; other
                // CommonExceptions and every non-CommonException propagate untouched.
                if (ex.ErrorCode == CommonErrorCode.RM_IncompatibleComponentError)
                {
                    try
                    {
                        // Runs the whole update under the shared lock, so a second failing open on
                        // another thread waits rather than starting a parallel download.
                        lock (autoUpdateLock)
                        {
                            HandleAutoUpdate(serviceMode, serverIP, serverPort, testConnetionAuthMethod);
                        }
                    }
                    catch (Exception e)
                    {
                        // An update failure is logged and swallowed so the caller still sees the
                        // original incompatibility.
                        _logger.Loging(e);
                    }
                }
                // Rethrows the original exception with its stack trace, even after a successful
                // update, so the open still counts as failed.
                throw;
            }
        }

        internal void CloseChannel(RMClient server)
        {
            _channelManagement.CloseChannel(server);
        }   

        /// <summary>
        /// Runs synchronously on the caller's thread, including the package download. Most failures
        /// are logged rather than thrown. The GUI list is cleared when the run ends, except on the
        /// early returns at the service checks.
        /// </summary>
        private void HandleAutoUpdate(bool serviceMode, string serverIP, string serverPort, string authMethod)
        {
            // Each progress report writes the percentage onto the last GUI entry and broadcasts
            // the list to all clients.
            var progress = new Progress<DownloadStatus>(value =>
            {
                if (_autoUpdateChangedGuiItemList != null && _autoUpdateChangedGuiItemList.Count > 0)
                {
                    _autoUpdateChangedGuiItemList[_autoUpdateChangedGuiItemList.Count - 1].Progress = value.GetPercentage();
                }
                _guiClientManager.NotifyAllClients(_autoUpdateChangedGuiItemList);
            }); ;
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(AutoUpdateHelper.AutoUpdateDir);
                // The offset is added to the current time to form the cutoff. With -24, anything
                // created before the same moment a day ago is removed.
                double duration = _appConfiguration.OffsetHoursToDelete;
                _logger.Loging("Delete duration is " + duration, LogLevel.DEBUG);

                if (dirInfo.Exists)
                {
                    // Each file and subdirectory is deleted in its own try, so one locked entry
                    // does not stop the cleanup of the rest.
                    foreach (FileInfo fi in dirInfo.GetFiles())
                    {
                        try
                        {
                            if (fi.CreationTime < DateTime.Now.AddHours(duration))
                                fi.Delete();
                        }
                        catch (Exception e)
                        {
                            _logger.Loging(e);
                        }
                    }

                    foreach (DirectoryInfo subdir in dirInfo.GetDirectories())
                    {
                        try
                        {
                            if (subdir.CreationTime < DateTime.Now.AddHours(duration))
                                subdir.Delete(true);
                        }
                        catch (Exception e)
                        {
                            _logger.Loging(e);
                        }
                    }
                }

                // The flag is set before the service checks, so it is true even when the update
                // stops because the updater service is missing or stopped.
                Globals.autoUpdatedStarted = true;
                var serviceInstalled = ServiceController.GetServices()
                                                                .FirstOrDefault(s => s.ServiceName == UpdaterServiceName);

                if (serviceInstalled == null)
                {
                    _logger.Loging("RMUpdaterService service is not installed. The auto-update feature is not available in DP/JP client.", LogLevel.WARNING);
                    return;
                }
                else if (serviceInstalled.Status.Equals(ServiceControllerStatus.Stopped) || serviceInstalled.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    _logger.Loging("RMUpdaterService service is installed but not started. Please start the service to enable the auto-update feature.", LogLevel.WARNING);
                    return;
                }
                string certificateFriendlyName = "{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}";
                string environmentId = "POP25DP";
                string userName = _appConfiguration.PACsType.ToString();

                if (serviceMode)
                {
                    // The configured auth method is used only in service mode when none was
                    // supplied; otherwise the argument is used as given.
                    authMethod = string.IsNullOrEmpty(authMethod) ? _appConfiguration.SelectedAuthMethod : authMethod;
                }

                // Empty server and port fall back to the configured RM server. A non-numeric port
                // makes Convert.ToInt32 throw, which the general catch below logs.
                serverIP = string.IsNullOrEmpty(serverIP) ? _appConfiguration.RmServerIp : serverIP;
                serverPort = string.IsNullOrEmpty(serverPort) ? _appConfiguration.RmServerPort : serverPort;
                UpgradePathInfo upgradeInfo = SamlTokenHelper.GetUpgradePathInfo(certificateFriendlyName, authMethod, serverIP, Convert.ToInt32(serverPort, NumberFormatInfo.InvariantInfo), userName, null, null);
                // The update continues only when the server reports AutoUpdate as exactly "1". A
                // null info, a null field or any other value ends the run.
                if (upgradeInfo?.AutoUpdate == null || !upgradeInfo.AutoUpdate.Equals("1"))
                {
                    _logger.Loging("Auto-update feature is not supported in RM Server. Unable to install new version.", LogLevel.WARNING);
                    _autoUpdateChangedGuiItemList = null;
                    return;
                }

                // Generate a GuiStatusInfo for the auto-update job so that download progress can be reported to managed clients.
                if (_guiClientManager.HaveAnyClient)
                {
                    _autoUpdateChangedGuiItemList = new List<GuiStatusInfo>();
                    var autoUpdateJobUuid = Guid.NewGuid();

                    _autoUpdateInfo = new GuiStatusInfo(
                                autoUpdateJobUuid, GuiStatusInfo.GuiState.Queued, GuiStatusInfo.TaskType.RMUpgrade,
                                string.Empty, string.Empty, 0, DateTime.Now, DateTime.Now, DateTime.Now,
                                0, string.Empty, string.Empty, ConnectionMethod.RMClient, string.Empty, 0, true, string.Empty);

                    _autoUpdateChangedGuiItemList.Add(_autoUpdateInfo);
                }

                // The download is skipped only when the server and port match the last successful
                // download (ignoring case) and that file still exists on disk.
                if (serverIP.Equals(_workingServerIp, StringComparison.OrdinalIgnoreCase) && serverPort.Equals(_workingServerPort, StringComparison.OrdinalIgnoreCase) && File.Exists(_fileAttrib?.FilePath))
                {
                    _logger.Loging("Client is connecting to same incompatible server, don't download again.", LogLevel.INFO);
                }
                else
                {
                    _logger.Loging("It is the first time for this client to connect to this incompatible server, autoupgrade will be started.", LogLevel.INFO);

                    var downdloadRMC = AutoUpdateHelper.GetChannel(certificateFriendlyName, authMethod, serverIP, Convert.ToInt32(serverPort, NumberFormatInfo.InvariantInfo), "RMDiscoveryServer", userName, null, null);

                    // Blocks until the asynchronous download finishes. The new token source is
                    // never cancelled, so the download cannot be stopped from here.
                    _fileAttrib = AutoUpdateHelper.GetFile(environmentId, userName, downdloadRMC, new System.Threading.CancellationTokenSource(), progress).GetAwaiter().GetResult();
                }

                // The server is remembered only after the file exists, so a failed download is
                // retried on the next incompatibility with the same server.
                if (File.Exists(_fileAttrib?.FilePath))
                {
                    _logger.Loging("File downloaded successfully.", LogLevel.INFO);
                    _workingServerIp = serverIP;
                    _workingServerPort = serverPort;

                    // The service list is read again because the service may have stopped or been
                    // removed during the download.
                    serviceInstalled = ServiceController.GetServices()
                                                        .FirstOrDefault(s => s.ServiceName == UpdaterServiceName);

                    if (serviceInstalled != null)
                    {
                        // The package is handed over only while the service is Running; in any
                        // other state it stays on disk and nothing is sent.
                        if (serviceInstalled.Status.Equals(ServiceControllerStatus.Running))
                        {
                            _logger.Loging("Prepare to send the download file to updater service.", LogLevel.INFO);
                            SendMessageToUpgrade(_fileAttrib.FilePath, _fileAttrib.CommandLineArguments, _fileAttrib.Hash, _fileAttrib.ExecutableFileName);
                            _logger.Loging("Sent the download file to updater service.", LogLevel.INFO);
                        }
                    }
                    else
                    {
                        _logger.Loging("RM Updater Server was shut down after the downloading was started.", LogLevel.INFO);
                    }
                }
            }
            catch (CommonException comEx)
            {
                _logger.Loging(comEx);
            }
            catch (Exception ex)
            {
                _logger.Loging(ex);
            }
            _autoUpdateChangedGuiItemList = null;
        }

        /// <summary>
        /// Opens a channel with all defaults and wraps any failure, including the rethrown
        /// incompatibility after an auto-update attempt, in an adaptor-layer exception naming
        /// OpenChannel.
        /// </summary>
        protected RMClient DoOpenChannel()
        {
            try
            {
                return OpenChannel();
            }
            catch (Exception ex)
            {
                string errMsg = DPExecutorUtility.FormatExpMsg(ex);
                throw new CustomException<ProxyExp.AdaptorLayerExpArg>(new ProxyExp.AdaptorLayerExpArg(ProxyExp.AdaptorName.RMClient, "OpenChannel", errMsg));
            }
        }

        /// <summary>
        /// Returns the digest as 64 uppercase hex characters. Each byte is formatted as two
        /// lowercase digits, so 0xAB gives "ab", and the whole string is uppercased at the end.
        /// </summary>
        private static string GetSha256HashCode(byte[] data)
        {
            using (SHA256 mySHA256 = new SHA256CryptoServiceProvider())
            {
                byte[] arrayResult = mySHA256.ComputeHash(data);
                string ret = "";
                foreach (byte b in arrayResult)
                {
                    ret += b.ToString("x2", CultureInfo.InvariantCulture);
                }
                return ret.ToUpperInvariant();
            }
        }

        /// <summary>
        /// The enhancement method ---- Add Big File
        /// </summary> 
        protected Guid AddRMFile(RMClient server, Guid JobUuid, FileType fileType, byte[] fileData)
        {
            // The hex SHA-256 digest of the whole file is computed once and sent with every block
            // so the server can check the assembled file.
            string md5hash = GetSha256HashCode(fileData);
            Guid fileUuid = Guid.NewGuid();
            int offset = 0;

            // 300K for per one time.
            while (offset + Constants.RMFILE_BLOCK_SIZE < fileData.Length)
            {
                byte[] blockData = new byte[Constants.RMFILE_BLOCK_SIZE];
                Array.Copy(fileData, offset, blockData, 0, Constants.RMFILE_BLOCK_SIZE);

                server.Methods.AddFileEnhancement(JobUuid, fileType, fileUuid, offset, blockData, Constants.RMFILE_BLOCK_SIZE, fileData.Length, md5hash);

                offset += Constants.RMFILE_BLOCK_SIZE;
            }

            // An empty array sends nothing, yet a new file identifier is still returned.
            int leftLength = fileData.Length - offset;
            if (leftLength > 0)
            {
                byte[] blockData = new byte[leftLength];
                Array.Copy(fileData, offset, blockData, 0, leftLength);
                _logger.Loging("server.Methods.AddFileEnhancement(fileType, fileUuid, offset, blockData, leftLength, fileData.Length, md5hash)", LogLevel.DEBUG);
                var rmFileAdded = server.Methods.AddFileEnhancement(JobUuid, fileType, fileUuid, offset, blockData, leftLength, fileData.Length, md5hash);
                // Only the last call's result is checked, and a null result is just logged; the
                // identifier is returned either way.
                if (rmFileAdded == null)
                {
                    _logger.Loging("Server Add File Failed!!!", LogLevel.DEBUG);
                }
            }
            return fileUuid;
        }

        // Enhancement: Pull the configuration file if need cache!!!
        private byte[] GetRMFileFromCache(ref RMClient server, string jobUuid, string fileUuid, bool needCacheCode = false)
        {
            RMFile rmFile = GetRMFile(ref server, fileUuid);

            var params4Process = new[]
                {
					new KeyValuePair<string, DownlaodItemParam>(fileUuid, new DownlaodItemParam
                    {
                        Size = 0,
                        NeedPersistent = false,
                        NeedCacheCode = needCacheCode,
                        CacheCode = rmFile.CacheCode
                    }),
                };

            var result = _packagesDepository.Apply(jobUuid, params4Process);

            // Blocks the calling thread until the depository signals completion; there is no
            // timeout.
            result.AsyncWaitHandle.WaitOne();

            // The async state carries either a CommonException, which is rethrown, or the list of
            // downloaded byte arrays.
            var error = result.AsyncState;
            if (error is CommonException)
            {
                _logger.Loging(string.Format(CultureInfo.InvariantCulture, "[GetRMFileFromCache] Error State - [{0}]", error.ToString()), LogLevel.FATAL);
                throw (CommonException)error;
            }

            // Note: The result is List<byte[]>, though we only put one RM File into result, but we still need to get the first item from the result.
            var packages = (List<byte[]>)result.AsyncState;
            if (packages == null || packages.Count < 1)
            {
                throw new Exception("Download Cache File Failed.");
            }

            // Only the first array is returned, because exactly one file was requested.
            return packages[0];
        }

        /// <summary>
        /// Tries the metadata call up to three times, five seconds apart. Since server is passed by
        /// reference, a channel reopened here replaces the caller's.
        /// </summary>
        private RMFile GetRMFile(ref RMClient server, string fileUuid)
        {
            RMFile rmFile = null;
            int retryTime = 3;
            while (retryTime > 0)
            {
                try
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "server.Methods.GetFile {0} start", fileUuid.ToString()), LogLevel.DEBUG);
                    rmFile = server.Methods.GetFile(new Guid(fileUuid));
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "server.Methods.GetFile {0} end", fileUuid.ToString()), LogLevel.DEBUG);
                    break;
                }
                catch (FaultException)
                {
                    throw;
                }
                catch (CommunicationException e)
                {
                    _logger.Loging(e.Message, LogLevel.DEBUG);
                    _logger.Loging("Channel Exception: server.Methods.GetFile(fileUuid); Will retry later!", LogLevel.DEBUG);
                    // A communication failure leaves the channel unusable, so it is closed and a
                    // fresh one opened. If OpenChannel itself throws, that exception escapes the
                    // retry loop.
                    this.CloseChannel(server);
                    server = OpenChannel();

                    retryTime--;
                    // The counter starts at 3, so the third failure throws and at most two
                    // reopen-and-wait cycles happen.
                    if (retryTime <= 0)
                    {
                        _logger.Loging("CommunicationException still happend after tried 3 times to call 'server.Methods.GetFile(fileUuid)', job shall be failed! ", LogLevel.DEBUG);
                        throw new CustomException<ProxyExp.AdaptorLayerExpArg>(new ProxyExp.AdaptorLayerExpArg(ProxyExp.AdaptorName.RMClient, "server.Methods.GetFile", "Failed to connect to server"));
                    }

                    Thread.Sleep(5000);

                }
                catch (Exception e)
                {
                    _logger.Loging(e.Message, LogLevel.DEBUG);
                    _logger.Loging("Non-Fault/Communication Exception : server.Methods.GetFile(fileUuid); Will retry later!", LogLevel.DEBUG);

                    // Other errors are retried on the same channel, without reopening it.
                    retryTime--;
                    if (retryTime <= 0)
                    {
                        _logger.Loging("non-specfic exception still happend after tried 3 times to call 'server.Methods.GetFile(fileUuid)', job shall be failed! ", LogLevel.DEBUG);
                        throw new CustomException<ProxyExp.AdaptorLayerExpArg>(new ProxyExp.AdaptorLayerExpArg(ProxyExp.AdaptorName.RMClient, "server.Methods.GetFile", "Failed to connect to server"));
                    }

                    Thread.Sleep(5000);
                }
            }
            return rmFile;
        }

        /// <summary>
        /// Downloads the file's content into a buffer sized from the metadata. With needCache it
        /// first tries a local copy named after the identifier and cache code, and stores a fresh
        /// download under that name. A server that changes the cache code therefore produces a new
        /// cache file rather than reusing the old one.
        /// </summary>
        protected byte[] GetRMFileContent(ref RMClient server, string fileUuid, bool needCache = false)
        {
            try
            {
                int offset = 0;

                RMFile rmFile = GetRMFile(ref server, fileUuid);
                // Length must have a value here; a null length throws before anything is read.
                byte[] data = new byte[rmFile.Length.Value];
                string tmpFilename = Path.Combine(Configuration.Storage, "_tmp_" + Guid.NewGuid().ToString());
                string cacheFilename = Path.Combine(Configuration.Storage, "cc_" + fileUuid.ToString() + "_" + rmFile.CacheCode);
                // On a cache hit the content is read from disk and no hash check is done.
                if (needCache == true && File.Exists(cacheFilename))
                {
                    using (FileStream reader = new FileStream(cacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        reader.Read(data, 0, (int)rmFile.Length.Value);
                    }
                    Console.WriteLine("Configuartion cache hit!");
                }
                else
                {
                    // The offset advances by the size of each returned block rather than the
                    // requested size, so the server may return shorter blocks.
                    while (offset < rmFile.Length)
                    {
                        // Each block gets its own three attempts. A reopened channel persists for
                        // later blocks and is handed back to the caller through the ref parameter.
                        int retryTime = 3;
                        byte[] blockData = null;
                        while (retryTime > 0)
                        {
                            try
                            {
                                blockData = server.Methods.GetFileContentEnhancement(rmFile, offset, Constants.RMFILE_BLOCK_SIZE);
                                break;
                            }
                            catch (FaultException)
                            {
                                throw;
                            }
                            catch (CommunicationException e)
                            {
                                _logger.Loging(e.Message, LogLevel.DEBUG);
                                _logger.Loging("CommunicationException : server.Methods.GetFileContentEnhancement(rmFile, offset, Constants.RMFILE_BLOCK_SIZE); Will retry later!", LogLevel.DEBUG);
                                CloseChannel(server);
                                server = OpenChannel();
                                retryTime--;

                                if (retryTime <= 0)
                                {
                                    _logger.Loging("CommunicationException still happend after tried 3 times to call 'server.Methods.GetFileContentEnhancement(rmFile, offset, Constants.RMFILE_BLOCK_SIZE)', job shall be failed! ", LogLevel.DEBUG);
                                    throw new CustomException<ProxyExp.AdaptorLayerExpArg>(new ProxyExp.AdaptorLayerExpArg(ProxyExp.AdaptorName.RMClient, "server.Methods.GetFileContentEnhancement", "Failed to connect to server"));
                                }

                                Thread.Sleep(5000);
                            }
                            catch (Exception e)
                            {
                                _logger.Loging(e.Message, LogLevel.DEBUG);
                                _logger.Loging("Time out : server.Methods.GetFileContentEnhancement(rmFile, offset, Constants.RMFILE_BLOCK_SIZE); Will retry later!", LogLevel.DEBUG);
                                retryTime--;

                                if (retryTime <= 0)
                                {
                                    _logger.Loging("non-specific exception still happend after tried 3 times to call 'server.Methods.GetFileContentEnhancement(rmFile, offset, Constants.RMFILE_BLOCK_SIZE)', job shall be failed! ", LogLevel.DEBUG);
                                    throw new CustomException<ProxyExp.AdaptorLayerExpArg>(new ProxyExp.AdaptorLayerExpArg(ProxyExp.AdaptorName.RMClient, "server.Methods.GetFileContentEnhancement", "Failed to connect to server"));
                                }

                                Thread.Sleep(5000);
                            }
                        }



                        // An empty block would leave the offset unchanged and loop forever, so it
                        // is treated as an error.
                        if (blockData.Length == 0)
                        {
                            _logger.Loging("Get a zero length data from server by calling GetFileContentEnhancement", LogLevel.DEBUG);
                            _logger.Loging("File UUId is:" + fileUuid, LogLevel.DEBUG);
                            _logger.Loging("File Length is:" + rmFile.Length.Value.ToString(), LogLevel.DEBUG);
                            throw new Exception("Return 0 byte from GetFileContentEnhancement");
                        }

                        // Array.Copy throws if the server returns more bytes than remain in the
                        // buffer.
                        Array.Copy(blockData, 0, data, offset, blockData.Length);
                        offset += blockData.Length;
                    }

                    // check sha256hash
                    if (!string.IsNullOrWhiteSpace(rmFile.HashCode))
                    {
                        string sha256Hash = GetSha256HashCode(data);
                        if (!rmFile.HashCode.Equals(sha256Hash, StringComparison.OrdinalIgnoreCase))
                        {
                            _logger.Loging(string.Format(CultureInfo.InvariantCulture, "FileData is invalid. RMFile.HashCode: {0} sha256Hash: {1}", rmFile.HashCode, sha256Hash), LogLevel.FATAL);
                            throw new Exception("FileData is invalid from GetFileContentEnhancement.");
                        }
                    }

                    // cache file
                    try
                    {
                        if (needCache == true)
                        {
                            // The content is written under a unique temporary name first, so the
                            // cache name only ever points at a complete file.
                            using (FileStream writer = new FileStream(tmpFilename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
                            {
                                writer.Write(data, 0, (int)rmFile.Length.Value);
                            }
                            lock(cacheLock)
                            {
                                // File.Move throws if the cache file already exists; that is
                                // caught below like any other cache error.
                                File.Move(tmpFilename, cacheFilename);
                            }
                            Console.WriteLine("Configuartion cached");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A caching failure only produces a warning, and the downloaded content is
                        // still returned.
                        Console.WriteLine("Warning: file cache failed: " + ex.Message);
                        _logger.Loging("Warning: file cache failed: " + ex.Message, LogLevel.DEBUG);
                        // never mind, not a big problem
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                // Every error is logged and rethrown unchanged with its original stack trace.
                _logger.Loging("Exception happend in GetRMFile()", LogLevel.DEBUG);
                _logger.Loging(ex.Message, LogLevel.DEBUG);
                throw;
            }
        }

        /// <summary>
        /// Logs the failure with its formatted error code at fatal level, then reports it to the
        /// server. An exception from the server call reaches the caller.
        /// </summary>
        protected void JobFailedWithErrorCode(RMClient server, Guid jobUuid, int errorCode)
        {
            _logger.Loging(string.Format(CultureInfo.InvariantCulture,
                                              "Updating failed job [ {0} ] Error code [ {1} ] to server.",
                                              jobUuid.ToString(),
                                              ExecutorUtility.ShowErrorCode(errorCode)), LogLevel.FATAL);
            server.Methods.JobFailed(jobUuid, errorCode);
        }

        /// <summary>
        /// Replaces any earlier pipe connection with a new client, then sends the serialized
        /// package details: path, arguments, hash and executable name. No failure here reaches the
        /// caller.
        /// </summary>
        private void SendMessageToUpgrade(string filePath, string arguments, string hash, string executableFileName)
        {
            try
            {
                _pipeClient?.DropConnection();
                _pipeClient = new NamedPipeClient("PritatroRMNamedPipe");

                byte[] messageBytes = Serializers.SerializeMessage(new PipeMessage(filePath, arguments, hash, executableFileName));

                _logger.Loging("Start to send message to server.", LogLevel.INFO);
                _pipeClient.SendMessage(messageBytes);
                _logger.Loging("Sent Finished", LogLevel.INFO);
            }
            catch (CommonException ex)
            {
                // The CommonException message is used as a resource identifier to look up the
                // logged text.
                _logger.Loging(ResourceHelper.GetCommonErrorMessageByID(ex.Message), LogLevel.FATAL);
            }
            catch
            {
                // Any other failure logs the generic named-pipe task failure message.
                _logger.Loging(ResourceHelper.GetCommonErrorMessageByID(CommonErrorCode.Mot_NamedPipeTaskFailure.ToString()), LogLevel.FATAL);
            }
        }

        #region Dispose

        /// <summary>
        /// Standard dispose pattern; the finalizer is suppressed because the object has already
        /// been cleaned up.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The pipe client is disposed whether or not disposing is true. Derived classes overriding
        /// this should call the base method so the pipe is still released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _pipeClient?.Dispose();
        }

        #endregion
    }
}
