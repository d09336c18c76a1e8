/*
 * Serializable enum of three link kinds, where SINGLESITE is 0 and the default.
 */
using System;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    public enum LinkType
    {
        SINGLESITE,
        PEER,
        MASTER
    }
}
