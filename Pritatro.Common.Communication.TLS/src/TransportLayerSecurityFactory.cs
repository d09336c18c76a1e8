/*
 * Every call returns a new BouncyCastle adapter bound to the given pipe, which starts at TLS 1.0
 * until its version is changed.
 */
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationPipe;

namespace Pritatro.Common.Communication.TLS
{
    public class TransportLayerSecurityFactory
    {
        public static ITransportLayerSecurity Create(ICommunicationPipe pipe)
        {
           return new TransportLayerSecurityBouncyCastleAdapter(pipe);
        }
    }
}
