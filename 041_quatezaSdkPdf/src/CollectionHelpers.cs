using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Stateless byte-array and collection checks. Every helper throws ArgumentNullException on null
/// input instead of treating it as empty.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class CollectionHelpers
{
	internal static bool BytesEqual(byte[] first, byte[] second)
	{
		if (first == null || second == null)
		{
			throw new ArgumentNullException();
		}
		// The same array reference counts as equal without comparing its bytes.
		if (first == second)
		{
			return true;
		}
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A null array throws; only an existing zero-length array returns false.
	/// </summary>
	internal static bool HasElements<T>(T[] array)
	{
		if (array == null)
		{
			throw new ArgumentNullException();
		}
		return array.Length != 0;
	}

	internal static bool HasItems<T>(List<T> list)
	{
		if (list == null)
		{
			throw new ArgumentNullException();
		}
		return list.Count != 0;
	}

	internal static T GetFirstItemOrDefault<T>(List<T> list)
	{
		if (list == null)
		{
			throw new ArgumentNullException();
		}
		if (list.Count > 0)
		{
			return list[0];
		}
		return default(T);
	}
}
