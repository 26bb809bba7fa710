/*
 * Extension methods that split an enum value into the members it is made of. GetFlags walks the
 * candidate members from last to first, takes each one whose bits are all still present, and
 * subtracts those bits. If any bits remain it returns nothing; otherwise it returns the matches in
 * ascending order. GetSetFlags offers every defined member, combined ones included, while
 * GetAllFlags offers only single-bit members.
 */
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Extension methods for <see cref="System.Enum"/>.
/// </summary>
internal static class EnumFlags
{
    public static IEnumerable<Enum> GetSetFlags(this Enum input)
    {
        return GetFlags(input, input.GetType().GetEnumValues().Cast<Enum>().ToArray());
    }

    public static IEnumerable<Enum> GetAllFlags(this Enum input)
    {
        return GetFlags(input, GetFlagsAndBits(input.GetType()).ToArray());
    }

    private static IEnumerable<Enum> GetFlags(Enum input, Enum[] flags)
    {
        var inputUInt64 = Convert.ToUInt64(input);
        
        var flagList = new List<Enum>();

        // Example with None=0, A=1, B=2, AB=3 and input 3: GetSetFlags matches AB and stops with
        // nothing left, giving [AB]. GetAllFlags sees only A and B and gives [A, B].
        for (var i = flags.Length - 1; i >= 0; i--)
        {
            var currentFlagValue = Convert.ToUInt64(flags[i]);
            
            // A zero member at index 0 would match any input, so it is skipped here and returned
            // only for a zero input.
            if (i == 0 && currentFlagValue == 0)
            {
                break;
            }

            if ((inputUInt64 & currentFlagValue) != currentFlagValue)
            {
                continue;
            }
            
            flagList.Add(flags[i]);
            
            inputUInt64 -= currentFlagValue;
        }

        if (inputUInt64 != 0L)
        {
            return Enumerable.Empty<Enum>();
        }
        
        if (Convert.ToUInt64(input) != 0L)
        {
            return flagList.Reverse<Enum>();
        }

        if (inputUInt64 == Convert.ToUInt64(input) && flags.Length != 0 && Convert.ToUInt64(flags[0]) == 0)
        {
            return flags.Take(1);
        }

        return Enumerable.Empty<Enum>();
    }

    private static IEnumerable<Enum> GetFlagsAndBits(Type enumType)
    {
        foreach (Enum flag in Enum.GetValues(enumType))
        {
            var flagValue = Convert.ToUInt64(flag);

            if (flagValue == 0)
            {
                continue;
            }

            var num = 1UL;

            while (num < flagValue)
            {
                num <<= 1;
            }

            if (num == flagValue)
            {
                yield return flag;
            }
        }
    }
}
