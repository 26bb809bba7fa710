/*
 * Collects the values of an enum type by reading its public static fields through reflection, and
 * can drop those whose text mentions unknown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace quateza.WorkstepController.Types {
    public static class EnumUtil
    {
        public static List<T> GetValues<T>(Boolean excludeUnknowns = false) {
            var result = new List<T>();

            // For the enum type
            foreach (var fieldInfo in typeof(T).GetFields(
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)) {

                var value = fieldInfo.GetValue(null);

                // Skip unknown values
                if (excludeUnknowns && value.ToString().ToLower(CultureInfo.InvariantCulture).Contains("unknown")) {
                    continue;
                }

                result.Add((T) value);
            }

            return result;
        }
    }
}
