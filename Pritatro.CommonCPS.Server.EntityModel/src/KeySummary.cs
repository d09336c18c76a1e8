using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A key as a job carries it; the RM server fills it, the device programmer passes it on.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class KeySummary : IEntity
    {
    }
}
