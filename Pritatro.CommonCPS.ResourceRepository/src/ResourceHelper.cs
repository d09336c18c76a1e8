/*
 * Turns an error ID into a message by reading the public static property of Resources with that
 * name, formatting it with any arguments, and returning the ID itself if anything fails.
 */
namespace Pritatro.CommonCPS.ResourceRepository
{
    using System;
    using System.Globalization;
    using System.Reflection;
    public class ResourceHelper
    {
        public static string GetCommonErrorMessageByID(string errorID, string[] args = default)
        {
            try
            {
                return GetResourceValue(typeof(Resources), errorID, args);
            }
            catch
            {
                // Reached when no property has that name, its value is null, or the text has more
                // placeholders than the given arguments.
                return errorID;
            }

        }

        private static string GetResourceValue(Type resourceType, string errorID, string[] args)
        {
            var resource = resourceType.GetProperty(errorID, BindingFlags.Static | BindingFlags.Public);
            if (args == null || args.Length == 0)
            {
                return resource.GetValue(null).ToString();
            }
            else
            {
                var culture = CultureInfo.InvariantCulture;
                var value = resource.GetValue(null).ToString();
                // Passing the array as object[] makes each string its own format argument, so
                // "Item {0}" with ["42"] gives "Item 42".
                object[] arg = args;
                return string.Format(culture, value, arg);
            }
        }

    }
}
