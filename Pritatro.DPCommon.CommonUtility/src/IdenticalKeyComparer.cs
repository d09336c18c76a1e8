/*
 * Compares IdenticalKey values by serial number and session id, and hashes both parts with XOR, so
 * dictionaries treat equal pairs as one key.
 */
using System.Collections.Generic;

namespace Pritatro.DPCommon.CommonUtility
{
    class IdenticalKeyComparer : IEqualityComparer<IdenticalKey>
    {
        public bool Equals(IdenticalKey x, IdenticalKey y)
        {
            return (x.SerialNumber == y.SerialNumber)
                && (x.SessionId == y.SessionId);
        }

        public int GetHashCode(IdenticalKey obj)
        {
            var hashCode = obj.SerialNumber.GetHashCode() ^ obj.SessionId.GetHashCode();
            return hashCode.GetHashCode();
        }
    }
}
