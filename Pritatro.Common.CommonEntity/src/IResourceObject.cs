/*
 * Two read-write flags that mark an object as a working or an executing resource; IWorkObject
 * extends it.
 */
namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Resource object interface
    /// </summary>
    public interface IResourceObject
    {
        bool WorkingResource
        {
            get;
            set;
        }

        bool ExecutingResource
        {
            get;
            set;
        }
    }
}
