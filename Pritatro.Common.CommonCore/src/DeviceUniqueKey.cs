using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.Common.CommonCore
{
    /// <summary>
    /// Key of a work item in the work item manager's dictionaries: two keys with the same id type and
    /// id are the same key.
    /// </summary>
    [Serializable]
    public class DeviceUniqueKey : IEquatable<DeviceUniqueKey>
    {
        public DeviceIDType IdType { get; set; }
        public string Id { get; set; }

        public bool Equals(DeviceUniqueKey other)
        {
            return other != null && IdType == other.IdType && string.Equals(Id, other.Id, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceUniqueKey);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((int)IdType * 397) ^ (Id != null ? Id.GetHashCode() : 0);
            }
        }
    }
}
