/*
 * Carries the raw bytes of one pipe message to MessageReceived handlers.
 */
using System;

namespace Pritatro.Common.NamedPipes
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(byte[] message)
        {
            Message = message;
        }

        public byte[] Message { get; }
    }
}
