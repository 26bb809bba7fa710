/*
 * Helpers for key lookup in key-value lists and duplicate-free adds.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Helper methods to work with collections.
    /// </summary>
    public static class ListExtensions
    {
        public static TV GetFirstValueOrDefault<T, TV>(this List<KeyValuePair<T, TV>> list, string key)
        {
            // Returns default(TV) for a null list or no match; otherwise the first matching pair's
            // value, so later duplicates are ignored.
            return list != null && list.Any(p => p.Key.Equals(key))
                ? list.First(p => p.Key.Equals(key)).Value
                : default(TV);
        }

        public static void AddIfNotContains<T>(this List<T> list, T key)
        {
            if (!list.Contains(key))
            {
                list.Add(key);
            }
        }
    }
}
