/*
 * Exposes a data folder path and a way to initialise that folder.
 */
namespace Pritatro.DPCommon.CommonCoreInterface
{
    public interface IStorageHelper
    {
        string DataFolder { get; }
        void InitDataFolder();
    }
}
