namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// Class to implement Singleton Design Pattern
    /// </summary>
    public class SingletonBase<T> where T : class, new()
    {
        /// <summary>
        /// Static fields exist per closed generic type, so each T gets its own instance and its own
        /// lock.
        /// </summary>
        private static T _singleton = null;
        private static object locker = new object();

        /// <summary>
        /// Instance of object
        /// </summary>
        public static T Instance()
        {
            // The lock ensures concurrent first callers create only one T.
            lock(locker)
            {
                if (_singleton == null)
                {
                    _singleton = new T();
                }
            }
            return _singleton;
        }
    }
}
