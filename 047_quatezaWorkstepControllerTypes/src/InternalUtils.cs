/*
 * Adds a dictionary extension that inserts a key or overwrites its existing value, so callers
 * avoid the exception Add throws on a duplicate key.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types
{
    internal static class InternalUtils
    {
        public static void AddOrUpdate<T, TV>(this IDictionary<T, TV> dictionary, T key, TV value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }
    }
}
