/*
 * Holds process-wide settings for RM storage. The static constructor creates a Storage folder
 * under the proxy folder, and StorageJobFolder creates per-job subfolders on demand. It also
 * exposes the channel count and the key constant that PackageCrypto derives keys from.
 */
using System.IO;

using Pritatro.Executor.CommonUtility;

namespace Pritatro.Common.RMServer
{
    public class Configuration
    {
        public static readonly int ChannleCount = 2;
        private static string storage = null;
        internal const string CrytoKey = "CRYPTO_KEY_PLACEHOLDER";
        private const string STORAGE_NAME = "Storage";
        /// <summary>
        /// Runs once before any member of Configuration is used, so Storage exists before anything
        /// reads it. If it throws, every later use of the type fails with
        /// TypeInitializationException.
        /// </summary>
        static Configuration()
        {
            storage = Path.Combine(EnvironmentHelper.ProxyFolder, STORAGE_NAME);

            if (!Directory.Exists(storage))
            {
                Directory.CreateDirectory(storage);
            }
        }
        /// <summary>
        /// Store the temporary files
        /// </summary>
        public static string Storage
        {
            get { return storage; }
        }

        /// <summary>
        /// Creates the folder when needed and returns its path, so repeated calls for the same id
        /// return the same path.
        /// </summary>
        public static string StorageJobFolder(string JobUuid)
        {
            var folder = Path.Combine(Storage, JobUuid);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }

        public static int AmountOfChannels
        {
            get { return ChannleCount; }
        }
    }
}
