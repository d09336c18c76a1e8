using System;
using System.Linq.Expressions;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    /// <summary>
    /// Reflection helpers for copying properties and reading property names.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Properties are matched by name; a pair that cannot be copied (a type mismatch, an
        /// indexer or a write-only source) is skipped. Any other exception, such as a null
        /// argument, silently ends the copy. Properties copied before the exception stay set.
        /// </summary>
        public static void copyProperties(Object fromObject, Object toObject)
        {
            try
            {
                foreach (System.Reflection.PropertyInfo fromProperty in fromObject.GetType().GetProperties())
                {
                    System.Reflection.PropertyInfo property = toObject.GetType().GetProperty(fromProperty.Name);
                    if (property != null && fromProperty.CanRead && fromProperty.GetIndexParameters().Length == 0
                        && property.PropertyType.IsAssignableFrom(fromProperty.PropertyType))
                    {
                        // true also accepts non-public setters.
                        if (property.GetSetMethod(true) != null)
                        {
                            property.SetValue(toObject, fromProperty.GetValue(fromObject, null), null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: () =&gt; item.Name returns "Name". A body that is not a plain member access
        /// throws.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return memberExpression.Member.Name;
        }
    }
}
