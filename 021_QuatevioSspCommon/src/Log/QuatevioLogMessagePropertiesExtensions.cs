/*
 * Extension methods that treat a list of key/value pairs as a small dictionary of log properties
 * keyed by QuatevioLogPropertyKey. Each lookup scans the list linearly. AddOrUpdate and AddRange
 * are built on ContainsKey, so a key normally holds at most one pair once it is written through
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using quatevio.Sdk.Log4Net;
using quatevio.Sdk.Log4Net.Utils;

namespace Quatevio.Ssp.Common.Log
{
    public static class QuatevioLogMessagePropertiesExtensions
    {
        /// <summary>
        /// Will try removing the old key-value pair and then add the new set.
        /// </summary>
        public static void AddOrUpdate(this ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> properties, QuatevioLogPropertyKey key, string value)
        {
            // Only the first pair with this key is removed. If the plain Add left duplicates, the
            // later ones stay.
            if (properties.ContainsKey(key))
                properties.Remove(properties.FirstOrDefault(kvp => kvp.Key == key));

            properties.Add(key, value);
        }
       

        public static void Add(this ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> properties, QuatevioLogPropertyKey key, string value)
        {
            properties.Add(new KeyValuePair<QuatevioLogPropertyKey, string>(key, value));
        }

        public static bool TryGetValue(this ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> properties, QuatevioLogPropertyKey key, out string value)
        {
            value = null;

            if (!properties.ContainsKey(key))
                return false;

            // ContainsKey has just confirmed a match, so FirstOrDefault cannot fall back to the
            // default pair here.
            value = properties.FirstOrDefault(kvp => kvp.Key == key).Value;
            return true;
        }

        public static bool ContainsKey(this ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> properties, QuatevioLogPropertyKey key)
        {
            return properties.Any(kvp => kvp.Key == key);
        }

        /// <summary>
        /// With overrideDuplicateKeys false, keys already present keep their value. With true,
        /// incoming values replace them.
        /// </summary>
        public static void AddRange(this ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>> source, List<KeyValuePair<QuatevioLogPropertyKey, string>> collection,
            bool overrideDuplicateKeys)
        {
            if (source == null)
                source = new ThreadSafeList<KeyValuePair<QuatevioLogPropertyKey, string>>();

            if (collection == null)
                return;

            // The filter runs lazily, so keys added earlier in this same loop count as present. If
            // "A" appears twice in the collection and override is false, only the first value is
            // kept. If override is true, the last one wins.
            foreach (var kvp in collection.Where(kvp => overrideDuplicateKeys || !source.ContainsKey(kvp.Key)))
                source.AddOrUpdate(kvp.Key, kvp.Value);
        }
    }
}
