/*
 * Identifies the adaptor layer that AdaptorLayerExpArg names in its message text.
 */
using System;

namespace Pritatro.Common.CustomExp.ProxyExp
{
    [Serializable]
    public enum AdaptorName
    {
        CCC,
        CMD_CPS,
        iTMServer,
        RMClient,
        DataProvider,
        DPServer,
        DpCommon
    }
}
