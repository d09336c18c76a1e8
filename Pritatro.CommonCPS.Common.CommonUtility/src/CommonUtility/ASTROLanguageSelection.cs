using System;
using System.Runtime.Serialization;

namespace CommonUtility
{
    /// <summary>
    /// The language pack chosen for a radio's primary codeplug.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ASTROLanguageSelection
    {
    }
}
