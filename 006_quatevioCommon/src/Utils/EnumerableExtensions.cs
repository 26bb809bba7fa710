/*
 * Adds a ForEach extension that runs an action on each element of any sequence, in enumeration
 * order.
 */
using System;
using System.Collections.Generic;

namespace quatevio.Common.Utils
{
    public static class EnumerableExtensions
    {

        public static void ForEach<T>(this System.Collections.Generic.IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var obj in enumerable)
            {
                action(obj);
            }
        }

    }

}
