using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Enhanced.Mobile.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The public properties of an object, such as new { childId, rollId }, as name and text
        /// pairs for a query string or form; properties that are null are left out, and so is a
        /// null object. A sequence of string pairs, such as a Dictionary&lt;string, string&gt;, is
        /// taken as it is.
        /// </summary>
        public static IDictionary<string, string> ToSimplePropertyDictionary(this object source)
        {
            if (source == null)
            {
                return new Dictionary<string, string>();
            }

            if (source is IEnumerable<KeyValuePair<string, string>> keyValuePairs)
            {
                return keyValuePairs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }

            return source.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => new { p.Name, Value = p.GetValue(source) })
                .Where(p => p.Value != null)
                .ToDictionary(p => p.Name, p => System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }
    }
}
