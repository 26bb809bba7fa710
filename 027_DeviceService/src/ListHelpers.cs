/*
 * List checks that throw ArgumentNullException for a null list instead of treating it as empty.
 * FirstItemOrDefault returns default(T), such as null or 0, for an empty list.
 */
using System;
using System.Collections.Generic;

internal static class ListHelpers
{
    internal static bool HasItems<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }

        return !(list.Count == 0);
    }

    internal static T FirstItemOrDefault<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }

        if (list.Count > 0)
        {
            return list[0];
        }

        return default;
    }
}
