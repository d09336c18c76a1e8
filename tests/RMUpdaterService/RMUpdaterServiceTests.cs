/*
 * Drives the updater service end to end as its host and the device programmer would. Each test
 * instance takes the machine-wide turn, makes a fresh drop folder and starts the service by
 * reflection; Dispose stops it and frees the turn. Packages are zips holding a compiled setup.exe
 * that records its arguments, and they are sent over the named pipe with a Base64 SHA-256 hash.
 * Outcomes are judged by polling the drop folder and the service log past the length read before
 * start.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Microsoft.CSharp;
using Pritatro.Common.LogUtility;
using Pritatro.Common.NamedPipes;
using Xunit;

namespace Pritatro.Tests.RMUpdaterService
{
    /// <summary>
    /// Runs the updater service as the service host does (OnStart/OnStop) and hands it packages
    /// over the pipe as the device programmer does.
    /// </summary>
    [Collection("Log directory")]
    public class RMUpdaterServiceTests : IDisposable
    {
        // The pipe name is fixed, so test runs on one machine take turns: a listening loopback port
        // is the turn, freed even when a run dies.
        readonly TcpListener turn = TakeTurn();
        readonly string drop = Path.Combine(Path.GetTempPath(), "rmus-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The type is loaded by its assembly-qualified name and needs a parameterless constructor;
        /// field initializers run in order, so the turn is already held here.
        /// </summary>
        readonly object service = Activator.CreateInstance(Type.GetType("RMUpdaterService.RMUpdaterService, RMUpdaterService"));

        /// <summary>
        /// Read before OnStart in the constructor, so Substring(logStart) skips lines that earlier
        /// runs wrote to the same log file.
        /// </summary>
        readonly int logStart = Log().Length;

        public RMUpdaterServiceTests()
        {
            Directory.CreateDirectory(drop);
            service.GetType().GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new string[0] });
        }

        public void Dispose()
        {
            // OnStop and Dispose come before turn.Stop, so the next run cannot start while this
            // service still holds the pipe.
            service.GetType().GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            ((IDisposable)service).Dispose();
            turn.Stop();
        }

        static TcpListener TakeTurn()
        {
            for (int i = 0; ; i++)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 47033);
                try
                {
                    listener.Start();
                    return listener;
                }
                catch (SocketException) when (i < 1200)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void MatchingZip_IsUnpackedAndRunWithDebuglog()
        {
            string zip = MakeInstaller("RMServerSetup");

            Send(zip, Hash(zip), "setup.exe");

            string ran = WaitFor(() => Directory.GetFiles(drop, "args.txt", SearchOption.AllDirectories).FirstOrDefault());
            // The service passes the message's "/s" and adds "/debuglog".
            Assert.Equal("/s /debuglog", File.ReadAllText(ran));
            // Waiting for the pipe to reopen keeps Dispose from stopping the service mid-install.
            WaitFor(() => Log().Substring(logStart).Contains("open the name pipe again") ? "" : null);
        }

        [Fact]
        public void WrongHashOrNotZip_IsRefusedAndServiceKeepsListening()
        {
            string zip = MakeInstaller("Corrupt");
            // A hash that cannot match the zip's digest.
            Send(zip, "AAAA", "setup.exe");
            WaitFor(() => Log().Substring(logStart).Contains("Installation file is corrupt") ? "" : null);
            // The service listens again on a new pipe once the refusal is handled.
            WaitFor(() => Log().Substring(logStart).Split(new[] { "Initialize pipserver finished" }, StringSplitOptions.None).Length > 2 ? "" : null);

            string text = Path.Combine(drop, "notes.txt");
            File.WriteAllText(text, "not an installer");
            Send(text, Hash(text), "setup.exe");
            WaitFor(() => Log().Substring(logStart).Contains("Installation file has wrong format") ? "" : null);

            // Neither refused package was unpacked, so the drop holds only files.
            Assert.Empty(Directory.GetDirectories(drop));
        }

        static void Send(string path, string hash, string exe)
        {
            using (NamedPipeClient client = new NamedPipeClient("PritatroRMNamedPipe"))
            {
                // PipeMessage takes the package path, installer arguments, hash and the executable
                // to run inside the zip.
                client.SendMessage(Serializers.SerializeMessage(new PipeMessage(path, "/s", hash, exe)));
            }
        }

        static string Log()
        {
            string file = Path.Combine(LoggerUtil.GetCurrentLogFolderPath(LogManager.LogDirectory), "RMUS_Logger.log");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        static string Hash(string path)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // A 32-byte digest encodes to 44 Base64 characters.
                return Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(path)));
            }
        }

        /// <summary>A zip holding setup.exe, which writes the arguments it was given to args.txt beside itself.</summary>
        string MakeInstaller(string name)
        {
            string pkg = Path.Combine(Path.GetTempPath(), "rmus-pkg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pkg);
            // The compiled Main writes beside its own base directory, so args.txt appears wherever
            // the service unpacks the zip.
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(pkg, "setup.exe") },
                "class Setup { static void Main(string[] a) { System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"args.txt\"), string.Join(\" \", a)); } }");
            Assert.False(built.Errors.HasErrors);
            string zip = Path.Combine(drop, name + ".zip");
            // The staging folder sits outside the drop, so the drop gains only the zip, with
            // setup.exe at its root.
            ZipFile.CreateFromDirectory(pkg, zip);
            Directory.Delete(pkg, true);
            return zip;
        }

        static string WaitFor(Func<string> found)
        {
            // 300 polls at 100 ms give about 30 seconds; null means not yet, while an empty string
            // counts as found.
            for (int i = 0; i < 300; i++)
            {
                string result = found();
                if (result != null)
                {
                    return result;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException();
        }
    }
}
