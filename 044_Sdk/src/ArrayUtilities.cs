/*
 * Two array helpers that throw ArgumentNullException on null input: one reports whether an array
 * is non-empty, the other compares byte arrays first by length and then element by element.
 */
using System;

internal static class ArrayUtilities
{
    internal static bool HasElements<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }

        return array.Length != 0;
    }

    internal static bool ArraysEqual(byte[] first, byte[] second)
    {
        if (first == null || second == null)
        {
            throw new ArgumentNullException();
        }

        // The same reference passed twice counts as equal without a scan.
        if (first == second)
        {
            return true;
        }

        if (first.Length != second.Length)
        {
            return false;
        }

        for (int index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }

        return true;
    }
}
