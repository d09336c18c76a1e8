/*
 * Keeps one IAccessor per type, a DynamicAccessor<T> closed over that type, in a static
 * thread-safe dictionary that both overloads share.
 */
using System;
using System.Collections.Concurrent;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public sealed class AccessorFactory
    {
        private static ConcurrentDictionary<Type, IAccessor> classAccessors
            = new ConcurrentDictionary<Type, IAccessor>();

        public static IAccessor BuildAccessor<T>()
        {
            var objType = typeof(T);

           // GetOrAdd keeps the first accessor stored for a type, so later calls through either
           // overload return that instance.
           return classAccessors.GetOrAdd(objType,
                                           Activator.CreateInstance(typeof(DynamicAccessor<>).MakeGenericType(objType)) as IAccessor);
        }

        public static IAccessor BuildAccessor(System.Type type)
        {
            return classAccessors.GetOrAdd(type,
                Activator.CreateInstance(typeof(DynamicAccessor<>).MakeGenericType(type)) as IAccessor);
        }
    }
}
