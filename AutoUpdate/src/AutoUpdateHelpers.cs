/*
 * Fetches an update package, checks that it is newer than the running assembly, and saves it in a
 * fresh GUID subfolder under the TEMP AutoUpdate folder. The package comes either as a stream from
 * the discovery service (GetFile) or over HTTP, using parallel byte ranges or one stream
 * (GetFileByHttp). The download's hash is compared with the server's value, and the result is
 * returned as an AutoUpgradeFile whose path and arguments StartCpsInstallation can launch. Callers
 * normally get a client from GetChannel before downloading, and progress reaches them as
 * DownloadStatus objects through IProgress, ending with ForceFinish. The rest covers
 * process-instance checks, an administrator check, an msiserver check and age-based cleanup of the
 * download folder, with results written to the Windows event log.
 */
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Threading;
using Pritatro.Common.CustomException;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Diagnostics;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.CommonCPS.Server.RMDiscoveryServiceInterface;
using Pritatro.Security.SamlTokenComponent;

using System.ServiceModel;
using System.Security.Principal;
using System.Security.AccessControl;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Security;

namespace AutoUpdate
{
    /// <summary>
    /// Progress snapshot handed to IProgress callbacks; in range downloads Offset is the part's
    /// start byte, which the multi-part aggregator uses as a key.
    /// </summary>
    public class DownloadStatus
    {
        public DownloadStatus()
        {
            this.Offset = 0;
            this.TotalSize = 0;
            this.DownloadedSize = 0;
            this.EstimateRemainingTime = new TimeSpan(0, 0, 0);
        }

        public long Offset { get; set; }
        public long TotalSize { get; set; }
        public long DownloadedSize { get; set; }
        public TimeSpan EstimateRemainingTime { get; set; }
        public String Speed { get; set; }

        /// <summary>
        /// Speed is in MiB per second and the estimate assumes the average rate so far holds.
        /// Example: 8 MiB after 4 seconds of a 20 MiB file gives Speed "2.000" and (20 − 8) MiB / 2
        /// MiB/s = 6 seconds remaining.
        /// </summary>
        public void Update(DateTime startTime, long currentLength, long totalLength, long offset)
        {
            TimeSpan duration = DateTime.Now - startTime;
            DownloadedSize = currentLength;
            TotalSize = totalLength;
            Offset = offset;
            // Invariant culture keeps a dot as the decimal separator whatever the machine locale
            // is.
            Speed = Convert.ToDouble(DownloadedSize / 1024d / 1024d / duration.TotalSeconds).ToString("0.000", CultureInfo.InvariantCulture);
            double estimateSeconds = (TotalSize - DownloadedSize) / (DownloadedSize / duration.TotalSeconds);
            EstimateRemainingTime = TimeSpan.FromSeconds(estimateSeconds);
        }

        /// <summary>
        /// Multiplies before dividing so integer truncation happens last: 1 of 3 bytes gives 33.
        /// TotalSize must be non-zero, and ForceFinish's 1/1 gives 100.
        /// </summary>
        public int GetPercentage() { return (int)(DownloadedSize * 100 / TotalSize); }

        /// <summary>
        /// One shared instance, reported from the finally blocks of GetFile and GetFileByHttp so
        /// listeners see 100% whether the download succeeded or failed.
        /// </summary>
        public static DownloadStatus ForceFinish = new DownloadStatus { Offset = 0, DownloadedSize = 1, TotalSize = 1, EstimateRemainingTime = new TimeSpan(0, 0, 0) };
    }

    public class AutoUpgradeFile
    {
        public string FilePath { get; set; }
        public string CommandLineArguments { get; set; }
        public string Hash { get; set; }
        public string ExecutableFileName { get; set; }
    }

    public class AutoUpdateHelper
    {
        /// <summary>
        /// Read once, when the type is initialised; every download subfolder and the age-based
        /// cleanup work under this path.
        /// </summary>
        public static string AutoUpdateDir = Environment.GetEnvironmentVariable("TEMP") + "\\AutoUpdate";
        /// <summary>
        /// Holds the factory from the most recent GetChannel call; each call replaces it.
        /// </summary>
        public static ChannelFactory<IRMServiceManagement> channel = null;
        /// <summary>
        /// One client shared by the HEAD probe, the range requests and the single-stream download.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        private const string EVENT_LOG_SOURCE = "Pritatro RM Autoupdate Helper";

        /// <summary>
        /// Builds a SAML-secured channel factory for the discovery service and returns a proxy from
        /// it; the proxy is what GetFile and GetFileByHttp take as discoveryClient.
        /// </summary>
        public static IRMServiceManagement GetChannel(string currentUserType, string authType, string discoveryHost, int discoveryPort, string svcType = "RMDiscoveryServer", string pac = "", string userName = null, SecureString pswd = null, bool activating = false)
        {
            channel = SamlTokenHelper.CreateClientChannelEx2<IRMServiceManagement>(
                currentUserType,
                authType,
                discoveryHost,
                discoveryPort,
                svcType,
                pac,
                userName,
                pswd,
                activating);

            return channel.CreateChannel();
        }

        /// <summary>
        /// Creates the parent folder with an ACL giving the current user full control. It returns
        /// the folder's full path even if the folder already exists, and any failure becomes a
        /// CommonException with the create-folder code.
        /// </summary>
        private static string CreateParentDownloadDir()
        {
            try
            {
                var security = GetSecuritySettings();
                var autoUpdateDir = Directory.CreateDirectory(AutoUpdateDir, security);
                return autoUpdateDir.FullName;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.AutoUpdateCreateNewFolder, Resources.AutoUpdate_Create_DownloadFolder_Error, e);
            }
        }

        /// <summary>
        /// A new GUID folder per download keeps two downloads of the same file name from touching
        /// each other's files.
        /// </summary>
        private static string CreateCurrentDownloadSubDir(string parentDir)
        {
            try
            {
                var security = GetSecuritySettings();
                var autoUpdateDir = Directory.CreateDirectory(Path.Combine(parentDir, Guid.NewGuid().ToString()), security);
                return autoUpdateDir.FullName;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.AutoUpdateCreateNewFolder, Resources.AutoUpdate_Create_DownloadFolder_Error, e);
            }
        }

        /// <summary>
        /// File.Delete does nothing when the file is absent, so callers can use this before
        /// creating a file. Other failures are wrapped in the delete-file error code.
        /// </summary>
        private static void DeleteDownloadedFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.AutoUpdateDeleteDownloadFile, Resources.AutoUpdate_DeleteExistingDownloadFile_Error, e);
            }
        }

        /// <summary>
        /// Reports only when the whole-number percentage changes, which caps reports at about one
        /// per percent. Example: total 1000, previous 9, current 12 gives 0 versus 1, so it reports
        /// and returns true. The return value does not depend on whether a reporter was given, and
        /// totalLength must be non-zero.
        /// </summary>
        private static bool UpdateDownloadStatus(DateTime startTime, long previousLength, long currentLength, long totalLength, long offset, IProgress<DownloadStatus> progressReport = null)
        {
            int previousProgress = (int)(previousLength * 100 / totalLength);
            int progressPercentage = (int)(currentLength * 100 / totalLength);

            if (previousProgress != progressPercentage)
            {
                if (progressReport != null)
                {
                    var downloadStatus = new DownloadStatus();
                    downloadStatus.Update(startTime, currentLength, totalLength, offset);

                    progressReport.Report(downloadStatus);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the stream into filePath starting at byte start, in 2 KiB reads, optionally
        /// feeding each chunk to the hash. FileShare.Write lets several range parts keep the same
        /// file open and write to their own positions at once.
        /// </summary>
        private static async Task DownloadDataFromStream(Stream inputStream, string filePath, CancellationTokenSource token, long length, long start = 0, HashAlgorithm hash = null, IProgress<DownloadStatus> progressReport = null)
        {
            var startTime = DateTime.Now;
            long previousLength = 0;

            byte[] buffer = new byte[1024 * 2];

            using (var fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write))
            {
                fileStream.Position = start;
                while (true)
                {
                    // A fresh timer source each pass, so the 10-second limit applies to every
                    // single read rather than to the whole download.
                    CancellationTokenSource timeoutCTS = new CancellationTokenSource();

                    try
                    {
                        Task<int> readingTask = inputStream.ReadAsync(buffer, 0, 1024 * 2, token.Token);
                        var timeoutTask = Task.Delay(10000, timeoutCTS.Token);

                        // Races the read against the delay. If the delay finishes first, the read
                        // counts as stalled.
                        if (await Task.WhenAny(readingTask, timeoutTask) == readingTask)
                        {
                            // Stops the pending delay now that the read has won.
                            timeoutCTS.Cancel();

                            var read = await readingTask;
                            if (read == 0)
                            {
                                // A read of zero means end of stream. Finalising with an empty
                                // block makes hash.Hash readable by the caller.
                                hash?.TransformFinalBlock(buffer, 0, 0);
                                break;
                            }

                            hash?.TransformBlock(buffer, 0, read, null, 0);
                            await fileStream.WriteAsync(buffer, 0, read, token.Token);

                            // Bytes written by this call only, so for a range part progress counts
                            // from its own start rather than from the file's beginning.
                            long currentLength = fileStream.Position - start;
                            UpdateDownloadStatus(startTime, previousLength, currentLength, length, start, progressReport);

                            previousLength = currentLength;
                        }
                        else
                        {
                            // GetPartOfFileByHttp retries on this exception type; in GetFile and
                            // the single-stream path it is wrapped as a connect failure.
                            throw new System.TimeoutException("Timeout in Read from Network Stream.");
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancels the timer so no delay is left pending when cancellation unwinds
                        // the loop.
                        timeoutCTS.Cancel();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Download path through the discovery service. Any error from the service call is reported
        /// as "no newer version", and so is a version that is not higher than this assembly's.
        /// After that, the streamed file is hashed with SHA-256 and compared, as Base64, with the
        /// server's hash. Cancellation deletes the partial file and rethrows, while other stream
        /// errors become connect failures.
        /// </summary>
        public static async Task<AutoUpgradeFile> GetFile(string clientName, string pac, IRMServiceManagement discoveryClient, CancellationTokenSource token, IProgress<DownloadStatus> progressReport = null)
        {
            try
            {
                AutoUpgradeFile returnAutoUpgradeFile = new AutoUpgradeFile();

                FileRequest request = new FileRequest();
                request.FileName = clientName;
                request.PAC = pac;

                FileReply reply;

                try
                {
                    reply = discoveryClient.GetFileContentEnhancement(request);
                }
                catch (Exception e)
                {
                    throw new CommonException(CommonErrorCode.AutoUpdateNoNewerVersion, Resources.No_Newer_Version_Found, e);
                }

                if (!CompareUpgradePackageVersiontoLocal(reply.Version))
                {
                    throw new CommonException(CommonErrorCode.AutoUpdateNoNewerVersion, Resources.No_Newer_Version_Found);
                }

                string filePath = PrepareFileLocation(reply.FileName);

                // Requires more than three times the file size free on the target drive, as
                // IsFreeSpaceOnDisk checks. A 100 MB package needs over 300 MB.
                if (!IsFreeSpaceOnDisk(reply.FileLength, filePath))
                {
                    var errorMessage = string.Format(Resources.RMSU_Error_NotEnoughDiskSpace, $"{reply.FileLength} bytes are required.");
                    throw new CommonException(CommonErrorCode.AutoUpdateNotEnoughDiskSpace, errorMessage);
                }

                using (Stream inputStream = reply.ReplyFileStream)
                {
                    using (HashAlgorithm hash = SHA256.Create())
                    {
                        try
                        {
                            // Starts at offset 0. The hash is fed chunk by chunk during the copy,
                            // so the file is not read a second time.
                            await DownloadDataFromStream(inputStream, filePath, token, reply.FileLength, hash: hash, progressReport: progressReport);
                        }
                        catch (OperationCanceledException)
                        {
                            DeleteDownloadedFile(filePath);
                            throw;
                        }
                        catch (Exception e)
                        {
                            throw new CommonException(CommonErrorCode.AutoUpdateConnectToServerFailed, Resources.Connect_To_Server_Failed, e);
                        }

                        // Available only because DownloadDataFromStream finalised the hash when it
                        // reached the end of the stream.
                        returnAutoUpgradeFile.Hash = Convert.ToBase64String(hash.Hash);

                        // An ordinal string comparison of the two Base64 digests; any difference
                        // raises the authentication-failed code.
                        if (reply.Hash != returnAutoUpgradeFile.Hash)
                        {
                            throw new CommonException(CommonErrorCode.AutoUpdateAuthenticationFailed, ResourceHelper.GetCommonErrorMessageByID(CommonErrorCode.AutoUpdateAuthenticationFailed.ToString(), null));
                        }

                        returnAutoUpgradeFile.FilePath = filePath;
                        returnAutoUpgradeFile.CommandLineArguments = reply.CommandLineArguments;
                        returnAutoUpgradeFile.ExecutableFileName = reply.ExecutableName;
                    }
                }

                return returnAutoUpgradeFile;
            }
            finally
            {
                // Runs on success and on every exception, so a progress UI always receives a final
                // 100%.
                progressReport?.Report(DownloadStatus.ForceFinish);
            }
        }

        /// <summary>
        /// Checks the drive holding filePath's root, for example C:\ for a path under the TEMP
        /// folder.
        /// </summary>
        private static bool IsFreeSpaceOnDisk(long fileLength, string filePath)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(filePath));
            return drive.AvailableFreeSpace > (fileLength * 3);
        }

        /// <summary>
        /// Sends a HEAD request and treats the URL as range-capable only if the Accept-Ranges
        /// header lists "bytes".
        /// </summary>
        private static async Task<bool> CheckIfUrlSupportsMultiPartDownload(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Head, url);
            var prechecRsponse = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

            return prechecRsponse.Headers.AcceptRanges.Contains("bytes");
        }

        /// <summary>
        /// Downloads one byte range into the shared file. Timeouts, IO errors and HTTP errors are
        /// retried with a 5-second pause: the counter reaches 11 on the eleventh failure, so there
        /// are at most eleven attempts. Any exception that escapes cancels the shared token, which
        /// stops the sibling parts.
        /// </summary>
        private static async Task GetPartOfFileByHttp(string url, string filePath, long start, long end, CancellationTokenSource token, IProgress<DownloadStatus> progressReport = null)
        {
            try
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                        {
                            request.Headers.Add("Range", $"bytes={start}-{end}");

                            using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token.Token))
                            {
                                // A non-success status throws HttpRequestException, which counts
                                // as a retryable failure.
                                response.EnsureSuccessStatusCode();

                                using (Stream iStream = await response.Content.ReadAsStreamAsync())
                                {
                                    // Passes start as the offset, so this part's progress reports
                                    // carry its key for the aggregator.
                                    await DownloadDataFromStream(iStream, filePath, token, end - start, start, progressReport: progressReport);
                                    // Leaves the retry loop once the range has been fully copied.
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e) when (e is System.TimeoutException || e is IOException || e is HttpRequestException)
                    {
                        retries += 1;
                        if (retries > 10)
                        {
                            throw;
                        }

                        // The pause observes the token. If it is cancelled during the wait, the
                        // OperationCanceledException is not in the filter and reaches the outer
                        // catch.
                        await Task.Delay(5000, token.Token);
                    }
                }
            }
            catch
            {
                // Cancelling the shared source makes every other part fail fast, so Task.WhenAll
                // completes without waiting for them.
                token.Cancel();
                throw;
            }
        }

        /// <summary>
        /// Hashes the whole file from disk. Parts finish in any order, so no single running hash
        /// can follow the bytes in sequence.
        /// </summary>
        private static byte[] CalculateHash(HashAlgorithm hash, string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                return hash.ComputeHash(stream);
            }
        }

        /// <summary>
        /// Splits the file into fixed-size ranges fetched at once, then hashes the finished file
        /// with MD5 and returns the Base64 digest. Partitions are four per core, capped at 32: 4
        /// cores give 16 and 8 cores give 32.
        /// </summary>
        public static async Task<string> GetFileByHttpMultiThread(string url, string filePath, long fileLength, CancellationTokenSource token, IProgress<DownloadStatus> progressReport = null)
        {
            int partitionsCount = Math.Min(Environment.ProcessorCount * 4, 32);

            var startTime = DateTime.Now;
            // Maps each part's start offset to the bytes that part has written; summing the values
            // gives overall progress.
            Dictionary<long, long> partialDownloaded = new Dictionary<long, long>();
            var progress = new Progress<DownloadStatus>(value =>
                {
                    // Progress callbacks can run on thread-pool threads at the same time, so
                    // reading and updating the map happens under one lock.
                    lock (partialDownloaded)
                    {
                        long previousProgress = partialDownloaded.Values.Sum();
                        partialDownloaded[value.Offset] = value.DownloadedSize;
                        long currnetProgress = partialDownloaded.Values.Sum();
                        // Percentages are computed against the whole file length, so the caller
                        // sees one combined progress stream.
                        UpdateDownloadStatus(startTime, previousProgress, currnetProgress, fileLength, 0, progressReport);
                    }
                }
            );

            // Raises the per-host connection limit for this URL so the parallel range requests can
            // run at the same time rather than queueing.
            ServicePointManager.FindServicePoint(new Uri(url)).ConnectionLimit = partitionsCount + 2;

            List<Task> downloadTasks = new List<Task>();

            // Integer division can leave a remainder. Example: length 1000 with 16 partitions
            // gives chunk 62, starts at 0, 62 … 992, which is 17 parts, the last covering
            // 992–1000.
            var partitionChunk = fileLength / partitionsCount;

            for (long i = 0; i < fileLength; i += partitionChunk)
            {
                var capturei = i;
                var end = Math.Min(capturei + partitionChunk, fileLength);

                // Every part shares one token, so one part's final failure or a caller's cancel
                // stops them all.
                downloadTasks.Add(GetPartOfFileByHttp(url, filePath, capturei, end, token, progress));
            }

            try
            {
                await Task.WhenAll(downloadTasks);

                using (HashAlgorithm hash = MD5.Create())
                {
                    return Convert.ToBase64String(CalculateHash(hash, filePath));
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled download leaves a partly written file, which is removed before
                // rethrowing.
                DeleteDownloadedFile(filePath);
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.AutoUpdateConnectToServerFailed, Resources.Connect_To_Server_Failed, e);
            }
        }

        /// <summary>
        /// Fallback when the server does not advertise byte ranges: one stream, hashed with MD5 as
        /// it is written. The stream is opened with a blocking .Result outside the try, so a
        /// failure there is not converted to a CommonException.
        /// </summary>
        public static async Task<string> GetFileByHttpSingleThread(string url, string filePath, long fileLength, CancellationTokenSource token, IProgress<DownloadStatus> progressReport = null)
        {
            using (Stream iStream = client.GetStreamAsync(url).Result)
            {
                using (HashAlgorithm hash = MD5.Create())
                {
                    try
                    {
                        await DownloadDataFromStream(iStream, filePath, token, fileLength, hash: hash, progressReport: progressReport);
                        // hash.Hash is set because DownloadDataFromStream finalised it at the end
                        // of the stream.
                        return Convert.ToBase64String(hash.Hash);
                    }
                    catch (OperationCanceledException)
                    {
                        DeleteDownloadedFile(filePath);
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new CommonException(CommonErrorCode.AutoUpdateConnectToServerFailed, Resources.Connect_To_Server_Failed, e);
                    }
                }
            }
        }

        /// <summary>
        /// HTTP download path. The service supplies a URL, version, length and expected hash. The
        /// version must be higher than this assembly's, and the file is then fetched in ranges or
        /// as one stream depending on the HEAD probe. An empty expected hash is rejected just like
        /// a mismatch.
        /// </summary>
        public static async Task<AutoUpgradeFile> GetFileByHttp(string clientName, string pac, string family, IRMServiceManagement discoveryClient, CancellationTokenSource token, IProgress<DownloadStatus> progressReport = null)
        {
            try
            {
                AutoUpgradeFile returnAutoUpgradeFile = new AutoUpgradeFile();

                FileLinkRequest request = new FileLinkRequest();
                request.FileName = clientName;
                request.PAC = pac;
                request.Family = family;

                FileLinkReply installerLink;
                try
                {
                    installerLink = discoveryClient.GetInstallerLink(request);
                }
                catch (Exception e)
                {
                    throw new CommonException(CommonErrorCode.AutoUpdateNoNewerVersion, Resources.No_Newer_Version_Found, e);
                }

                if (!CompareUpgradePackageVersiontoLocal(installerLink.Version))
                {
                    throw new CommonException(CommonErrorCode.AutoUpdateNoNewerVersion, Resources.No_Newer_Version_Found);
                }

                string filePath = PrepareFileLocation(installerLink.FileName);

                // The probe only decides which strategy to use; both return a Base64 MD5 digest of
                // the file.
                if (await CheckIfUrlSupportsMultiPartDownload(installerLink.Url))
                {
                    returnAutoUpgradeFile.Hash = await GetFileByHttpMultiThread(installerLink.Url, filePath, installerLink.FileLength, token, progressReport);
                }
                else
                {                    
                    returnAutoUpgradeFile.Hash = await GetFileByHttpSingleThread(installerLink.Url, filePath, installerLink.FileLength, token, progressReport);
                }

                // Compares against the MD5 digest returned by either download strategy.
                if (string.IsNullOrEmpty(installerLink.Hash) || installerLink.Hash != returnAutoUpgradeFile.Hash)
                {
                    throw new CommonException(CommonErrorCode.AutoUpdateAuthenticationFailed,
                        ResourceHelper.GetCommonErrorMessageByID(CommonErrorCode.AutoUpdateAuthenticationFailed.ToString(), null));
                }

                returnAutoUpgradeFile.FilePath = filePath;
                returnAutoUpgradeFile.CommandLineArguments = installerLink.CommandLineArguments;
                returnAutoUpgradeFile.ExecutableFileName = installerLink.ExecutableName;

                return returnAutoUpgradeFile;
            }
            finally
            {
                // Same guarantee as in GetFile: listeners always end at 100%.
                progressReport?.Report(DownloadStatus.ForceFinish);
            }
        }

        /// <summary>
        /// Creates the parent and a new GUID subfolder, then an empty file at the target path.
        /// Dispose releases the handle straight away so the download streams can reopen the file
        /// for writing.
        /// </summary>
        private static string PrepareFileLocation(string fileName)
        {
            var filePath = Path.Combine(CreateCurrentDownloadSubDir(CreateParentDownloadDir()), fileName);
            // The subfolder is new, so normally nothing is there to delete; File.Delete is silent
            // in that case.
            DeleteDownloadedFile(filePath);

            File.Create(filePath).Dispose();

            return filePath;
        }

        /// <summary>
        /// Starts the installer and returns without waiting. Disposing the Process object frees
        /// only the local handle and leaves the launched process running. A missing file raises the
        /// file-not-found code instead.
        /// </summary>
        public static void StartCpsInstallation(string filePath, string commandLineArguments)
        {
            if (File.Exists(filePath))
            {
                var startInfo = new ProcessStartInfo(filePath, commandLineArguments);

                var process = new Process { StartInfo = startInfo };
                using (process)
                {
                    try
                    {
                        process.Start();
                    }
                    catch (Exception e)
                    {
                        throw new CommonException(CommonErrorCode.AutoUpdateStartInstallationFailed, Resources.Starting_Installation_Failed, e);
                    }
                }
            }
            else
            {
                throw new CommonException(CommonErrorCode.AutoUpdateFileNotFound, ResourceHelper.GetCommonErrorMessageByID(CommonErrorCode.AutoUpdateFileNotFound.ToString(), null));
            }
        }

        /// <summary>
        /// Checks membership in the built-in Administrators group, looked up by its well-known SID
        /// so localised group names do not matter. Any exception during the lookup yields false.
        /// </summary>
        public static bool CheckIfUserIsAdmin()
        {
            bool bIsAdmin = false;
            try
            {
                using (var pc = new PrincipalContext(ContextType.Machine, null))
                {
                    UserPrincipal up = UserPrincipal.Current;
                    var sidBuiltinAdmins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).ToString();
                    GroupPrincipal adminGroup = GroupPrincipal.FindByIdentity(pc, sidBuiltinAdmins);

                    if (up.IsMemberOf(adminGroup))
                    {
                        bIsAdmin = true;
                    }
                }
            }
            catch
            {
                bIsAdmin = false;
            }
            return bIsAdmin;
        }

        /// <summary>
        /// Kills only processes with both the same process name and the same executable path,
        /// skipping the current process by Id.
        /// </summary>
        public static void KillAllOtherInstancesOfCurrentProcess()
        {
            var currentProcess = Process.GetCurrentProcess();
            var thisProcessName = currentProcess.MainModule.FileName;

            var processes = Process.GetProcessesByName(currentProcess.ProcessName);
            for (int i = 0; i < processes.Length; i++)
            {
                if (processes[i].MainModule.FileName.Equals(thisProcessName) && currentProcess.Id != processes[i].Id)
                {
                    processes[i].Kill();
                }
            }
        }

        /// <summary>
        /// Uses the same match as KillAllOtherInstancesOfCurrentProcess but only counts, for
        /// example to decide whether this process should go on.
        /// </summary>
        public static int DetectAllOtherInstancesOfCurrentProcess()
        {
            int numberOfProcess = 0;
            var currentProcess = Process.GetCurrentProcess();
            var thisProcessName = currentProcess.MainModule.FileName;
            var processes = Process.GetProcessesByName(currentProcess.ProcessName);

            for (int i = 0; i < processes.Length; i++)
            {
                if (processes[i].MainModule.FileName.Equals(thisProcessName) && currentProcess.Id != processes[i].Id)
                {
                    numberOfProcess++;
                }
            }

            return numberOfProcess;
        }

        /// <summary>
        /// Reads the accepted-control flags of the msiserver service. It reports true only when the
        /// service accepts shutdown but not stop, and false when the service is not found.
        /// </summary>
        public static bool CheckIfOtherInstallationIsInProgress()
        {
            var msiServiceCpntroller = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.Equals("msiserver"));
            if (msiServiceCpntroller == null)
            {
                return false;
            }

            return msiServiceCpntroller.CanShutdown && !msiServiceCpntroller.CanStop;
        }

        public static bool CompareUpgradePackageVersiontoLocal(string upgradePackageVersion)
        {
            bool bNewCpsPackageExist = false;
            Version version;

            try
            {
                version = new Version(upgradePackageVersion);
            }
            catch
            {
                throw new CommonException(CommonErrorCode.InvalidVersionFormat,
                          ResourceHelper.GetCommonErrorMessageByID(CommonErrorCode.InvalidVersionFormat.ToString(), null));
            }

            Version thisAppVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (version > thisAppVersion)
            {
                bNewCpsPackageExist = true;
            }
            return bNewCpsPackageExist;
        }

        /// <summary>
        /// Builds the ACL used for both download folders: full control for the current user,
        /// inherited by files and subfolders. NoPropagateInherit limits the inheritance to direct
        /// children only.
        /// </summary>
        private static DirectorySecurity GetSecuritySettings()
        {
            var security = new DirectorySecurity();
            SecurityIdentifier currentUser;
            using (var identity = WindowsIdentity.GetCurrent())
            {
                currentUser = identity.User;
            }
            security.AddAccessRule(new FileSystemAccessRule(
                            currentUser,
                             FileSystemRights.FullControl,
                             InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                             PropagationFlags.NoPropagateInherit,
                     AccessControlType.Allow));
            return security;
        }

        /// <summary>
        /// Logs the full exception text, stack trace included.
        /// </summary>
        static void LogEvent(Exception exp, bool isError)
        {
            LogEvent(exp.ToString(), isError);
        }

        /// <summary>
        /// Errors go out as Error entries and everything else as Information. Any failure to write,
        /// such as a source that cannot be used, is swallowed so that logging never breaks the
        /// caller.
        /// </summary>
        static void LogEvent(string eventString, bool isError)
        {
            try
            {
                string source = EVENT_LOG_SOURCE;
                EventLogEntryType eventType;

                if (isError)
                {
                    eventType = EventLogEntryType.Error;
                }
                else
                {
                    eventType = EventLogEntryType.Information;
                }

                EventLog.WriteEntry(source, eventString, eventType);
            }
            catch { }
        }

        /// <summary>
        /// Removes top-level files and subfolders under AutoUpdateDir created before now plus the
        /// given hours, so the offset is expected to be negative. Example: −24 removes anything
        /// created more than a day ago. Each entry is handled on its own, so one failure is logged
        /// and the rest still go.
        /// </summary>
        public static void DeleteAutoUpdateOutdatedFiles(double offsetHoursToDelete)
        {
            const string hasNoDownloadedFolderMessage = "Autoupdate folder doesn't exist in client machine.";

            try
            {
                var dirInfo = new DirectoryInfo(AutoUpdateDir);
                // A positive offset moves the cutoff into the future and would match nearly
                // everything.
                var deletionTime = DateTime.Now.AddHours(offsetHoursToDelete);

                if (dirInfo.Exists)
                {
                    var filesInDir = dirInfo.GetFiles();
                    foreach (var file in filesInDir)
                    {
                        RemoveFileOlderThan(file, deletionTime);
                    }

                    var subDirsInDir = dirInfo.GetDirectories();
                    foreach (var subDir in subDirsInDir)
                    {
                        RemoveDirectoryOlderThan(subDir, deletionTime);
                    }
                }
                else
                {
                    LogEvent(hasNoDownloadedFolderMessage, false);
                }
            }
            catch(Exception e)
            {
                LogEvent(e, true);
            }
        }

        /// <summary>
        /// Compares creation time, not last write time. A delete failure is logged as an error and
        /// not rethrown.
        /// </summary>
        private static void RemoveFileOlderThan(FileInfo file, DateTime deletionTime)
        {
            try
            {
                if (file.CreationTime < deletionTime)
                {
                    file.Delete();
                    LogEvent("Autoupdate file " + file.Name + " is deleted successfully.", false);
                }
            }
            catch (Exception e)
            {
                LogEvent(e, true);
            }
        }

        /// <summary>
        /// Deletes the whole folder tree recursively, with the same creation-time rule and error
        /// logging as files.
        /// </summary>
        private static void RemoveDirectoryOlderThan(DirectoryInfo dir, DateTime deletionTime)
        {
            try
            {
                if (dir.CreationTime < deletionTime)
                {
                    dir.Delete(true);
                    LogEvent("Autoupdate folder " + dir.Name + " is deleted successfully.", false);
                }
            }
            catch (Exception e)
            {
                LogEvent(e, true);
            }
        }
    }
}
