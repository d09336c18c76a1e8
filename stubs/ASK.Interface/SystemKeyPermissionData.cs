// Stand-in for the outside ASK.Interface library: only the type that 030's IRMServiceManagement.UpLoadSystemKeys
// names in its signature. No code of the project reads or writes its members, so it carries none.
using System.Runtime.Serialization;

namespace ASK.Interface
{
    /// <summary>
    /// System key permission record sent to the RM server (data contract)
    /// </summary>
    [DataContract]
    public class SystemKeyPermissionData
    {
    }
}
