/*
 * Pairs a message with an executor id. Building and decoding are forwarded unchanged to the
 * wrapped message, so the wrapper adds only the id.
 */
namespace Pritatro.Common.Communication
{
    public class MultiPipeMessageWrapper : BaseMessage
    {
        public int ExecutorID { get; private set; }
        public IMessage Message { get; private set; }
        public MultiPipeMessageWrapper(int executorID, IMessage wrappedMessage)
        {
            ExecutorID = executorID;
            this.Message = wrappedMessage;
        }

        public override int BuildCommandMessage(byte[] sendBuffer)
        {
            return Message.BuildCommandMessage(sendBuffer);
        }

        public override void DecodeReplyMessage(byte[] replyBuffer, int offset, int length)
        {
            Message.DecodeReplyMessage(replyBuffer, offset, length);
        }
    }
}
