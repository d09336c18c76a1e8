namespace Pritatro.Common.Communication
{
    /// <summary>
    /// A message to a radio: encoded into a send buffer, its reply decoded from the bytes that
    /// came back.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Writes the message into the buffer and returns its length.
        /// </summary>
        int BuildCommandMessage(byte[] sendBuffer);

        void DecodeReplyMessage(byte[] replyBuffer, int offset, int length);
    }

    public abstract class BaseMessage : IMessage
    {
        /// <summary>
        /// The reply bytes the message keeps for parsing.
        /// </summary>
        protected byte[] _myReplyBuffer;

        /// <summary>
        /// Milliseconds to wait for the reply.
        /// </summary>
        public int ReadTimeout { get; set; } = 30 * 1000;

        /// <summary>
        /// A message with no encoded form writes nothing.
        /// </summary>
        public virtual int BuildCommandMessage(byte[] sendBuffer)
        {
            return 0;
        }

        public abstract void DecodeReplyMessage(byte[] replyBuffer, int offset, int length);
    }
}
