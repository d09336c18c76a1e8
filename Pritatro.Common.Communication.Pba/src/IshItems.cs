/*
 * Identifies a codeplug block by partition, type and ID, with value equality over all three fields
 * and a hash built from the same three.
 */
using System;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// Names one codeplug block: its partition, type and ID.
    /// </summary>
    [Serializable]
    public class IshHeader
    {
        public ushort Partition { get; set; }

        public ushort IshType { get; set; }

        public ushort IshID { get; set; }

        public IshHeader()
        {
        }

        public IshHeader(ushort partition, ushort type, ushort id)
        {
            Partition = partition;
            IshType = type;
            IshID = id;
        }

        public override bool Equals(object obj)
        {
            return obj is IshHeader other && other.Partition == Partition && other.IshType == IshType && other.IshID == IshID;
        }

        public override int GetHashCode()
        {
            // The ushorts are promoted to int before shifting; for example (1, 2, 3) hashes to
            // 0x01000000 ^ 0x00020000 ^ 3 = 0x01020003.
            return (Partition << 24) ^ (IshType << 16) ^ IshID;
        }
    }
}
