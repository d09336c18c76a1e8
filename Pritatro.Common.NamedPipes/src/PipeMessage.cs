/*
 * Holds the installer hand-off for the updater service, which Serializers turns into pipe bytes
 * with DataContractSerializer.
 */
using System.Runtime.Serialization;

namespace Pritatro.Common.NamedPipes
{
    [DataContract]
    public class PipeMessage : IPipeMessage
    {
        public PipeMessage(string filePath, string arguments, string hash, string executableFileName)
        {
            FilePath = filePath;
            Arguments = arguments;
            Hash = hash;
            ExecutableFileName = executableFileName;
        }

        /// <summary>
        /// DataContractSerializer sets these members on read without running the constructor, so
        /// private setters suffice.
        /// </summary>
        [DataMember]
        public string FilePath { get; private set; }

        [DataMember]
        public string Arguments { get; private set; }

        [DataMember]
        public string Hash { get; private set; }

        [DataMember]
        public string ExecutableFileName { get; private set; }
    }
}
