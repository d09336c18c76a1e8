/*
 * Windows service that waits on a named pipe for an install request, checks the package's SHA-256
 * against the hash carried in the message, unpacks a .zip package and starts the named installer
 * with the runas verb. The pipe server that raised a message is disposed after handling it, and
 * listening resumes either at once when the installer could not be started, or from the
 * installer's Exited handler. LaunchProcess stores the unpack folder and component name in fields
 * that the Exited handler later reads to copy InstallShield.log into the log folder. All logging
 * goes through LogEvent, which swallows its own failures.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.IO.Compression;
using Pritatro.Common.LogUtility;
using Pritatro.Common.NamedPipes;

namespace RMUpdaterService
{
    internal partial class RMUpdaterService : ServiceBase
    {
        private const string EventLogSource = "Pritatro RM Updater Service";
        private  const string LoggerName = "RMUS_Logger";
        /// <summary>
        /// Replaced by a new instance each time RunUpdaterService succeeds; null until the first
        /// successful start.
        /// </summary>
        private NamedPipeServer _pipeServer;
        /// <summary>
        /// Last deserialized request; cleared in OnStop.
        /// </summary>
        private IPipeMessage _message;
        private Process _installProcess;

        /// <summary>
        /// Set by LaunchProcess and read later by CopyInstallShieldLogToLogDirectory from the
        /// installer's Exited handler.
        /// </summary>
        private string subFolderPath;
        private string installComponentName;

        /// <summary>
        /// RunUpdaterService logs rather than throws, so OnStart returns normally even when the
        /// pipe server could not be created.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            LogEvent("Prepare to start the service.", LoggingLevel.Info);
            this.RunUpdaterService();
            LogEvent("Service is ready to start.", LoggingLevel.Info);
        }

        /// <summary>
        /// Only the pipe server and message are released; a running installer process is not
        /// touched.
        /// </summary>
        protected override void OnStop()
        {
            LogEvent("Prepare to stop the service.", LoggingLevel.Info);
            if (this._pipeServer != null)
            {
                this._pipeServer.DisposeEx();
                LogEvent("Disposed the pipe connection.", LoggingLevel.Info);
            }
            this._message = null;
            LogEvent("Service is ready to stop.", LoggingLevel.Info);
        }

        /// <summary>
        /// Console runner: with runAsService false it blocks for one key press, and only Q calls
        /// OnStop; any other key simply returns.
        /// </summary>
        public void RunService(bool runAsService)
        {
            try
            {
                this.RunUpdaterService();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            if (!runAsService)
            {
                Console.WriteLine("Press <Q> to terminate the services.");
                if (Console.ReadKey().Key.Equals(ConsoleKey.Q))
                {
                    this.OnStop();
                }
            }
        }

        /// <summary>
        /// Creates a server on the fixed pipe name and subscribes to its messages; called at start
        /// and again whenever listening must resume. If construction throws, the error is logged
        /// and _pipeServer keeps its previous value.
        /// </summary>
        private void RunUpdaterService()
        {
            try
            {
                LogEvent("Initialize pipserver", LoggingLevel.Info);
                this._pipeServer = new NamedPipeServer("PritatroRMNamedPipe", EventLogSource);
                LogEvent("Initialize pipserver finished", LoggingLevel.Info);
                this._pipeServer.MessageReceived += this.pipeServer_MessageReceived;
            }
            catch (Exception ex)
            {
                LogEvent(ex);
            }
        }

        private void pipeServer_MessageReceived(object sender, MessageEventArgs args)
        {
            LogEvent("Event received by RM Updater Service.", LoggingLevel.Info);
            this._message = Serializers.DeserializeMessage(args.Message);
            bool isProcessStart = this.LaunchProcess(_message);
            // Only the server that raised the event is disposed. When the installer started,
            // listening resumes from InstallFinishedEvtHandler once it exits; otherwise a new
            // server is created right away.
            if (sender == this._pipeServer)
            {
                this._pipeServer.DisposeEx();
                LogEvent("The current message pip has been disposed.", LoggingLevel.Debug);
                if (!isProcessStart)
                {
                    this.RunUpdaterService();
                }
            }
        }

        /// <summary>
        /// Returns true only when the installer process was started; every other path logs and
        /// returns false, and exceptions such as an unreadable package are caught and logged here.
        /// </summary>
        private bool LaunchProcess(IPipeMessage message)
        {
            bool result = false;
            try
            {
                using (FileStream hashStream = new FileStream(message.FilePath, FileMode.Open, FileAccess.Read))
                {
                    using (SHA256 shaM = SHA256.Create())
                    {
                        // The hash is SHA-256 of the whole file, Base64-encoded, compared
                        // case-sensitively with message.Hash.
                        if (!Convert.ToBase64String(shaM.ComputeHash(hashStream)).Equals(message.Hash))
                        {
                            LogEvent("Installation file is corrupt. " +
                                    "Reinstall RM Server with auto-update feature. If you continue to get this message, please contact Customer Service.", LoggingLevel.Info);
                            return result;
                        }
                    }
                }

                if (File.Exists(message.FilePath))
                {
                    // Only paths ending in .zip with that exact lower case are installed.
                    if (message.FilePath.EndsWith(".zip"))
                    {
                        // Example: for C:\Upd\Comp.zip, nameStart is 7 and the last dot is at 11,
                        // so the component name is Comp and the folder path is C:\Upd\ including
                        // the trailing separator.
                        var nameStart = message.FilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1;
                        installComponentName = message.FilePath.Substring(nameStart, message.FilePath.LastIndexOf(".") - nameStart);
                        var exeFolderPath = message.FilePath.Substring(0, nameStart);
                        var executeFilePath = string.Empty;
                        // If the package folder already has any subdirectory, the first one
                        // returned is used and nothing is extracted; otherwise the zip is unpacked
                        // into a new folder.
                        var subDirectoryEntries = Directory.GetDirectories(exeFolderPath);
                        if (subDirectoryEntries.Length == 0)
                        {
                            var subFolderName = Guid.NewGuid().ToString();
                            // No separator is inserted, so the folder sits beside the zip and is
                            // named Comp followed directly by the GUID.
                            subFolderPath = exeFolderPath + installComponentName + subFolderName;
                            executeFilePath = Path.Combine(subFolderPath, message.ExecutableFileName);
                            ZipFile.ExtractToDirectory(message.FilePath, subFolderPath);
                            try
                            {
                                // A permission failure is only logged; the installation still goes
                                // ahead.
                                GrantAccesToDirectory(subFolderPath);
                            }
                            catch (Exception ex)
                            {
                                LogEvent("Grant access to install files directory failed. " +
                                                        LoggerUtil.ExportExceptionInfo(ex));
                            }
                        }
                        else
                        {
                           subFolderPath = subDirectoryEntries.First();
                           executeFilePath = Path.Combine(subFolderPath, message.ExecutableFileName);
                        }
                        if (File.Exists(executeFilePath))
                        {
                            // runas requests elevation, and /debuglog is appended to the arguments
                            // from the message.
                            var startinfo = new ProcessStartInfo(executeFilePath, message.Arguments + " /debuglog") { Verb = "runas" };
                            // EnableRaisingEvents is needed for Exited to fire, and that handler
                            // is what resumes listening after a successful launch.
                            this._installProcess = new Process { StartInfo = startinfo, EnableRaisingEvents = true };
                            this._installProcess.Exited += this.InstallFinishedEvtHandler;
                            result = _installProcess.Start();
                            LogEvent("Start installation using file: " + executeFilePath + "with parameters " + message.Arguments);
                        }
                        else
                        {
                            LogEvent("Error cannot finding installation file: " + executeFilePath);
                        }
                    }
                    else
                    {
                        LogEvent("Installation file has wrong format. Reinstall RM Server with auto-update feature. If you continue to get this message, please contact Customer Service.", LoggingLevel.Error);
                       
                    }
                }
                else
                {
                    LogEvent("Installation package " + message.FilePath + " could not be found.", LoggingLevel.Error);

                }


            }
            catch (Exception ex)
            {
                LogEvent(ex, LoggingLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Adds an Allow rule for the well-known World SID with ReadAndExecute, inherited by
        /// subfolders and files; InheritOnly means the rule applies to the children but not to the
        /// directory itself.
        /// </summary>
        private void GrantAccesToDirectory(string path)
        {
            FileSystemAccessRule fsAccessRule = new FileSystemAccessRule(
              new SecurityIdentifier(WellKnownSidType.WorldSid, null),
              FileSystemRights.ReadAndExecute,
              InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
              PropagationFlags.InheritOnly,
              AccessControlType.Allow);

            DirectoryInfo DirInfo = new DirectoryInfo(path);
            DirectorySecurity DirSecurity = DirInfo.GetAccessControl();
            DirSecurity.AddAccessRule(fsAccessRule);
            DirInfo.SetAccessControl(DirSecurity);
        }

        /// <summary>
        /// Runs when the installer exits, after its log has been copied. Exit code 0 creates a
        /// fresh pipe server via RunUpdaterService, while any other code calls
        /// InitiateNamedPipeServer on the existing _pipeServer.
        /// </summary>
        private void InstallFinishedEvtHandler(object sender, EventArgs e)
        {
            Process installProcess = sender as Process;
            CopyInstallShieldLogToLogDirectory();
            if (installProcess.ExitCode == 0)
            {
                LogEvent("The previous installation finished and open the name pipe again");
                this.RunUpdaterService();
            }
            else
            {
                LogEvent("Update service was unable to start installation, thread exited with code: " + installProcess.ExitCode);
                this._pipeServer.InitiateNamedPipeServer();
            }
        }

        /// <summary>
        /// Copies InstallShield.log from the unpack folder into the current log folder, named
        /// component name plus InstallShield.log, e.g. CompInstallShield.log. An existing copy is
        /// never overwritten, the log folder is created if needed, and copy failures are only
        /// logged.
        /// </summary>
        private void CopyInstallShieldLogToLogDirectory()
        {
            var installShieldLogFileName = "InstallShield.log";
            var logFolder = LoggerUtil.GetCurrentLogFolderPath(LogManager.LogDirectory);
            var newPathName = Path.Combine(logFolder, installComponentName + installShieldLogFileName);

            if (File.Exists(newPathName))
            {
                return;
            }

            var sourcePath = Path.Combine(this.subFolderPath, installShieldLogFileName);
            if (File.Exists(sourcePath))
            {
                try
                {
                    if (!Directory.Exists(logFolder))
                    {
                        Directory.CreateDirectory(logFolder);
                    }
                    File.Copy(sourcePath, newPathName);
                }
                catch (Exception e)
                {
                    LogEvent("Copy " + installShieldLogFileName + " file to Log directory failed. " +
                                LoggerUtil.ExportExceptionInfo(e));

                }
            }
            else
            {
                LogEvent("File " + installShieldLogFileName +" does not exist.");
            }
        }

        /// <summary>
        /// Exception details are formatted by LoggerUtil; any failure while logging is swallowed so
        /// it cannot interrupt the caller.
        /// </summary>
        private void LogEvent(Exception e, LoggingLevel level = LoggingLevel.Error)
        {
            try
            {
                var logger = LogManager.GetLogger(LoggerName);
                logger.WriteEventEntry(LoggerUtil.ExportExceptionInfo(e), level);
            }
            catch { }
        }

        /// <summary>
        /// Same swallowing rule as the exception overload, writing plain text at the given level.
        /// </summary>
        private void LogEvent(string content, LoggingLevel level = LoggingLevel.Info)
        {
            try
            {
                var logger = LogManager.GetLogger(LoggerName);
                logger.WriteEventEntry(content, level);
            }
            catch { }
        }
    }
}
