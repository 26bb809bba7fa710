/*
 * Extension helpers for dictionaries: insert-or-replace of a single entry, merging a second
 * dictionary into the first with a choice for clashing keys, and a lookup that falls back to a
 * supplied value.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Utilities.Extensions
{
    public static class DictionaryExtensions
    {
        public static void AddOrUpdate<T, TV>( this IDictionary<T, TV> dictionary, T key, TV value )
        {
            // Replaces the value when the key exists and adds it otherwise, so unlike Add alone it
            // never throws on a duplicate key.
            if ( dictionary.ContainsKey( key ) )
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add( key, value );
            }
        }

        public static void AddRange<T, TV>( this Dictionary<T, TV> source, Dictionary<T, TV> collection, bool overrideDuplicateKeys = true )
        {
            if ( source == null )
            {
                source = new Dictionary<T, TV>();
            }

            if ( collection == null )
            {
                return;
            }

            foreach ( var item in collection )
            {
                // New keys are always added; an existing key is overwritten only when
                // overrideDuplicateKeys is true, so with false the value already in the first
                // dictionary wins.
                if ( !source.ContainsKey( item.Key ) )
                {
                    source.Add( item.Key, item.Value );
                }
                else
                {
                    if ( overrideDuplicateKeys )
                    {
                        source[item.Key] = item.Value;
                    }
                }
            }
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            if (dictionary.TryGetValue(key, out value))
            {
                // A key that is present but holds null also yields defaultValue; for example, a
                // stored null string with defaultValue "x" returns "x".
                return value ?? defaultValue;
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
