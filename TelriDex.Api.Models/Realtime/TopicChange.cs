/*
 * Reads a value off a type's attribute, and pairs an old and a new version of a topic item as one
 * change.
 */
using System;
using System.Linq;
using System.Reflection;

namespace TelriDex.Api.Models.Realtime
{
    public static class AttributeExtensions
    {
        public static TValue GetAttributeValue<TAttribute, TValue>(this Type type, Func<TAttribute, TValue> valueSelector)
            where TAttribute : Attribute
        {
            // Inherited attributes count, and only the first match is used. With no match the
            // selector is skipped and default(TValue) is returned, which is null or zero.
            var att = type.GetCustomAttributes(
                typeof(TAttribute), true
                ).FirstOrDefault() as TAttribute;
            if (att != null)
            {
                return valueSelector(att);
            }
            return default(TValue);
        }
    }

    public class TopicChange<T> where T : TopicBase
    {
        public T OldItem { get; set; }
        public T NewItem { get; set; }
    }
}
