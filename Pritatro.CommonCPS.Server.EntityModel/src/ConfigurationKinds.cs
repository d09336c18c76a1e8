using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    // The configuration kinds of each product family (see Configuration's known types).

    [Serializable]
    [DataContract(IsReference = true)]
    public class APXConfiguration : Configuration
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class PBBConfiguration : Configuration
    {
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class MatrixConfiguration : Configuration
    {
    }
}
