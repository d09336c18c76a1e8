/*
 * Restricts which types Json.NET may create from type names. A type is bound only when its full
 * name starts with a listed prefix and its assembly name matches the paired entry, or when that
 * entry has no assembly. Generic arguments of the bound type are then checked recursively,
 * allowing primitives, enums, string, decimal, DateTime, Guid and types covered by the same list.
 * Anything else raises JsonSerializationException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace Pritatro.DPCommon.CommonUtility
{
    public class OfflineProgramingSecureSerializationBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (var allowedType in _allowedTypes)
            {
                // Prefix match on the full type name; the trailing dot keeps e.g.
                // "Pritatro.Common.CommonEntityX" out.
                if (typeName.StartsWith(allowedType.Item1))
                {
                    // An entry with an empty assembly accepts any assembly name, as the
                    // Dictionary`2 entry does.
                    if (string.IsNullOrEmpty(allowedType.Item2) || assemblyName.Equals(allowedType.Item2))
                    {
                        // The base binder resolves the type before its arguments are checked; for
                        // example, Dictionary`2 with string and object arguments is refused
                        // because object is not allowed.
                        var type = base.BindToType(assemblyName, typeName);
                        foreach (var arg in type.GetGenericArguments())
                        {
                            if (!IsAllowedArgument(arg))
                                throw new JsonSerializationException("Request type `" + typeName + "` from assembly `" + assemblyName + "` not supported");
                        }
                        return type;
                    }
                }
            }
            throw new JsonSerializationException("Request type `" + typeName + "` from assembly `" + assemblyName + "` not supported");
        }

        private static bool IsAllowedArgument(Type type)
        {
            // These leaf types need no list entry.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(Guid))
                return true;
            // Nested arguments are matched against their own assembly name; for example, a
            // Dictionary of string to List<int> fails because List`1 has no entry.
            var assembly = type.Assembly.GetName().Name;
            foreach (var allowedType in _allowedTypes)
            {
                if (type.FullName != null && type.FullName.StartsWith(allowedType.Item1)
                    && (string.IsNullOrEmpty(allowedType.Item2) || assembly.Equals(allowedType.Item2)))
                {
                    foreach (var arg in type.GetGenericArguments())
                    {
                        if (!IsAllowedArgument(arg))
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Item1 is a prefix of the full type name and Item2 the required assembly simple name; a
        /// namespace may appear twice so that it is accepted from two assemblies.
        /// </summary>
        static readonly List<Tuple<string /*start of type name*/, string /*assembly name*/>> _allowedTypes = new List<Tuple<string, string>>()
        {
            Tuple.Create("Pritatro.Common.CommonEntity.", "CommonEntity"),

            Tuple.Create("Pritatro.CommonCPS.Server.EntityModel.", "EntityModel"),

            Tuple.Create("Pritatro.Common.Proxy.Model.", "ProxyModel"),
            Tuple.Create("Pritatro.Common.Proxy.Model.", "AstroPOP25.ProxyModel"),

            Tuple.Create("Pritatro.Common.Cruncher.Model.", "CruncherModel"),
            Tuple.Create("Pritatro.Common.CruncherModel.", "CruncherModel"),

            Tuple.Create("Pritatro.Common.ProxyCore.Device.", "ProxyModel"),
            Tuple.Create("Pritatro.Common.ProxyCore.Device.", "AstroPOP25.ProxyModel"),

            Tuple.Create("Pritatro.Common.Cruncher.Device.", "CruncherModel"),

            Tuple.Create("Pritatro.Common.Communication.Pba.", "Pba"),

            Tuple.Create("Pritatro.Common.Communication.CommonUtil.", "CommonLib"),

            Tuple.Create("System.Collections.Generic.Dictionary`2", String.Empty),
            Tuple.Create("System.IO.FileInfo", String.Empty),
            Tuple.Create("System.Version", String.Empty)
        };
    }
}
