/*
 * Computes a 32-bit FNV-1a hash over the string's UTF-16 characters. A null string yields 0, and
 * an empty string yields the starting value.
 */
using System;

internal sealed class Fnv1aHash
{
    internal static UInt32 ComputeHash(string dataString)
    {
        const uint FNV_offset_basis_32_native = 2166136261;
        const uint FNV_offset_basis_32_async = 16777619;

        uint hash = 0;

        if (dataString != null)
        {
            hash = FNV_offset_basis_32_native;
            for (int i = 0; i < dataString.Length; i++)
            {
                // Each character is XORed in before the multiply, and the product wraps modulo
                // 2^32.
                hash = (uint)((dataString[i] ^ hash) * FNV_offset_basis_32_async);
            }
        }
        return hash;
    }
}
