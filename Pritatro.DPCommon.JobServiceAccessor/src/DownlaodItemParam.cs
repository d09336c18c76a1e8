/*
 * Mutable settings for one item to download; NeedPersistent starts true, while the other
 * properties keep their type defaults until set.
 */
namespace Pritatro.DPCommon.JobServiceAccessor
{
    public class DownlaodItemParam
    {
        public DownlaodItemParam()
        {
            NeedPersistent = true;
        }

        public int Size { get; set; }
        public string CacheCode { get; set; }
        public bool NeedCacheCode { get; set; }
        public bool NeedPersistent { get; set; }
    }
}
