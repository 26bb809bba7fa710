/*
 * Extension helpers that throw ArgumentNullException on null input: Any tests a list for elements,
 * FirstOrDefault returns an array's first element or default.
 */
using System;
using System.Collections.Generic;

internal static class CollectionHelpers
{
	internal static bool Any<T>(this List<T> val)
	{
		if (val == null) throw new ArgumentNullException();
		return val.Count != 0;
	}

	internal static T FirstOrDefault<T>(this T[] vec)
	{
		if (vec == null) throw new ArgumentNullException();
		if (vec.Length > 0) return vec[0];
		return default(T);
	}

}
