using System.IO;

namespace Pritatro.Common.Communication.CommunicationPipe
{
    /// <summary>
    /// A link to a radio (USB, serial, TCP, OTAP) carrying raw bytes.
    /// </summary>
    public interface ICommunicationPipe
    {
        bool IsOpen { get; }

        /// <summary>
        /// The link as a stream, or null when it has none; then data goes through SendData and
        /// ReceiveData.
        /// </summary>
        Stream GetStream();

        void OpenPort(int timeout);

        void ClosePort();

        void SendData(byte[] buffer, int offset, int count);

        /// <summary>
        /// The next bytes the radio sent.
        /// </summary>
        byte[] ReceiveData();
    }
}
