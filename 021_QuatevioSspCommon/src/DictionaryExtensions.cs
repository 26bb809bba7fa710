/*
 * Extension helpers that add or overwrite dictionary entries, one key at a time or by merging
 * another dictionary.
 */
using System.Collections.Generic;

namespace Quatevio.Ssp.Common
{
    public static class DictionaryExtensions
    {
        public static void AddOrUpdate<T, TV>(this IDictionary<T, TV> dictionary, T key, TV value)
        {
            // Overwrites an existing key instead of letting Add throw on a duplicate.
            if (dictionary.ContainsKey(key))
                dictionary[key] = value;
            else
                dictionary.Add(key, value);
        }

        public static void AddRange<T, TV>(this Dictionary<T, TV> source, Dictionary<T, TV> collection,
            bool overrideDuplicateKeys)
        {
            if (source == null)
                source = new Dictionary<T, TV>();

            if (collection == null)
                return;

            foreach (var item in collection)
            {
                // New keys are added; an existing key keeps its value unless overrideDuplicateKeys
                // is true, so false means first value wins.
                if (!source.ContainsKey(item.Key))
                    source.Add(item.Key, item.Value);
                else if (overrideDuplicateKeys)
                    source[item.Key] = item.Value;
            }
        }
    }
}
