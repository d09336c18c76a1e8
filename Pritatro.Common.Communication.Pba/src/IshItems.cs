using System;
using System.Collections;
using System.Collections.Generic;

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
            return (Partition << 24) ^ (IshType << 16) ^ IshID;
        }
    }

    [Serializable]
    public class IshItem
    {
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Codeplug blocks keyed by header, in the order they were added.
    /// </summary>
    [Serializable]
    public class IshItemCollection : IEnumerable<KeyValuePair<IshHeader, IshItem>>
    {
        private readonly List<KeyValuePair<IshHeader, IshItem>> items = new List<KeyValuePair<IshHeader, IshItem>>();

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(IshHeader header, IshItem item)
        {
            items.Add(new KeyValuePair<IshHeader, IshItem>(header, item));
        }

        public IEnumerator<KeyValuePair<IshHeader, IshItem>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
