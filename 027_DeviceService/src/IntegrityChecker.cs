/*
 * Computes a 64-bit fingerprint from this assembly's public key token, its simple name and
 * metadata tokens of its own nested types, and keeps the result enciphered in a static TeaCipher
 * between calls. ComputeFingerprint, Decrypt and Encrypt each first check the calling assembly and
 * a stack frame through IsCallerTrusted; on failure they return a fixed value or do nothing. The
 * seed providers feed type tokens through HashMixer, so the value changes whenever those tokens
 * change. lock(_cipher) keeps one thread computing or storing at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class IntegrityChecker
{
    private static TeaCipher _cipher = new TeaCipher();

    /// <summary>
    /// NoInlining keeps this a real stack frame, which both GetCallingAssembly and the fixed frame
    /// depth in CheckCallStack rely on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeFingerprint()
    {
        // Another calling assembly or a failed stack check returns 0 and leaves the cache
        // untouched.
        if (Assembly.GetCallingAssembly() != typeof(IntegrityChecker).Assembly || !IsCallerTrusted())
        {
            return 0L;
        }
        lock (_cipher)
        {
            long fingerprint = _cipher.Decrypt();
            // A decrypted zero is read as nothing stored yet, so the hash is built and enciphered;
            // otherwise the stored value is returned as is.
            if (fingerprint == 0L)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                List<byte> data = new List<byte>();
                AssemblyName name;
                try
                {
                    name = executingAssembly.GetName();
                }
                catch
                {
                    // If GetName throws, the name is parsed from FullName instead.
                    name = new AssemblyName(executingAssembly.FullName);
                }
                byte[] publicKeyToken = name.GetPublicKeyToken();
                // An empty token is treated like a missing one, so an assembly without a token
                // adds no token bytes.
                if (publicKeyToken != null && publicKeyToken.Length == 0)
                {
                    publicKeyToken = null;
                }
                if (publicKeyToken != null)
                {
                    data.AddRange(publicKeyToken);
                }
                data.AddRange(Encoding.Unicode.GetBytes(name.Name));
                int typeToken = GetToken(typeof(IntegrityChecker));
                int seed = Seed1Provider.Compute();
                // Type-token and seed bytes are interleaved in a fixed order (token bits 16-23,
                // seed 0-7, token 8-15, seed 16-23, and so on), and reordering them changes the
                // result.
                data.Add((byte)(typeToken >> 16)); data.Add((byte)seed);
                data.Add((byte)(typeToken >> 8)); data.Add((byte)(seed >> 16));
                data.Add((byte)(typeToken >> 24)); data.Add((byte)(seed >> 8));
                data.Add((byte)typeToken); data.Add((byte)(seed >> 24));
                int count = data.Count;
                ulong hash = 0;
                // Each byte is added and mixed in with wrapping shifts, then zeroed in the list;
                // the three steps after the loop finish the mixing.
                for (int i = 0; i != count; ++i)
                {
                    hash += data[i];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    data[i] = 0;
                }
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                // unchecked reinterprets the unsigned hash as signed, and the XOR that follows is
                // part of the value stored in the cipher.
                fingerprint = unchecked((long)hash);
                fingerprint ^= -1431952409073433652L;
                _cipher.Encrypt(fingerprint);
            }
            return fingerprint;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCallerTrusted()
    {
        if (!CheckCallStack())
        {
            return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool CheckCallStack()
    {
        StackTrace trace = new StackTrace();
        // Frame 0 is this method, 1 is IsCallerTrusted and 2 the method that called it, so frame 3
        // is that method's caller; adding or removing a frame in this chain changes which method
        // is checked.
        StackFrame frame = trace.GetFrame(3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        Type declaringType = method == null ? null : method.DeclaringType;
        // A missing frame or method, no declaring type, a RuntimeMethodHandle frame or a type from
        // another assembly all fail.
        if (declaringType == typeof(RuntimeMethodHandle))
        {
            return false;
        }
        if (declaringType == null)
        {
            return false;
        }
        if (declaringType.Assembly != typeof(IntegrityChecker).Assembly)
        {
            return false;
        }
        return true;
    }

    private static int GetToken(Type type)
    {
        return type.MetadataToken;
    }

    /// <summary>
    /// The providers combine only type tokens and constants, so each Compute returns the same value
    /// within one build. Calls run Seed1 to Seed4 to Seed5, which uses Seed6 and Seed3; Seed3 uses
    /// Seed2, which calls no other Compute, so the recursion ends.
    /// </summary>
    private sealed class Seed1Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix3(HashMixer.Mix2(GetToken(typeof(Seed3Provider)), HashMixer.Mix3(GetToken(typeof(Seed1Provider)), GetToken(typeof(Seed5Provider)))), Seed4Provider.Compute());
        }
    }

    /// <summary>
    /// Each mixer wraps on overflow under unchecked, so every pair of ints is accepted.
    /// </summary>
    private static class HashMixer
    {
        internal static int Mix1(int a, int b)
        {
            return unchecked(a ^ (b + 1507111151));
        }

        internal static int Mix2(int a, int b)
        {
            return unchecked((a - 1370644971) ^ (b - 1507798157));
        }

        internal static int Mix3(int a, int b)
        {
            return unchecked(a ^ ((b - 822187934) ^ (a - b)));
        }
    }

    private sealed class Seed2Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix3(GetToken(typeof(Seed2Provider)), HashMixer.Mix1(GetToken(typeof(Seed1Provider)), HashMixer.Mix2(GetToken(typeof(Seed3Provider)), HashMixer.Mix3(GetToken(typeof(Seed6Provider)), HashMixer.Mix1(GetToken(typeof(Seed5Provider)), GetToken(typeof(Seed4Provider)))))));
        }
    }

    private sealed class Seed3Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix1(GetToken(typeof(Seed6Provider)), GetToken(typeof(Seed2Provider)) ^ HashMixer.Mix2(GetToken(typeof(Seed3Provider)), HashMixer.Mix3(GetToken(typeof(Seed4Provider)), Seed2Provider.Compute())));
        }
    }

    private sealed class Seed4Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix1(GetToken(typeof(Seed4Provider)), HashMixer.Mix3(HashMixer.Mix2(GetToken(typeof(Seed5Provider)), GetToken(typeof(Seed1Provider))), HashMixer.Mix3(GetToken(typeof(Seed6Provider)) ^ 1446670795, Seed5Provider.Compute())));
        }
    }

    private sealed class Seed5Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix2(HashMixer.Mix2(Seed6Provider.Compute(), HashMixer.Mix1(GetToken(typeof(Seed5Provider)), Seed3Provider.Compute())), GetToken(typeof(Seed4Provider)));
        }
    }

    /// <summary>
    /// Stores a long as two enciphered ints and returns it through Decrypt; both directions run 32
    /// rounds with a four-word key built locally and zeroed after use.
    /// </summary>
    private sealed class TeaCipher
    {
        private const int KeyWord0 = 0x00000000;
        private const int KeyWord1 = 0x00000000;
        private const int KeyWord2 = 0x00000000;
        private const int KeyWord3 = 0x00000000;

        /// <summary>
        /// Enciphered low and high 32 bits of the stored value.
        /// </summary>
        private int _low;
        private int _high;

        internal TeaCipher()
        {
            // Asks Encrypt to store 0L as the starting state, which ComputeFingerprint reads after
            // decryption.
            Encrypt(0L);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long Decrypt()
        {
            // A wrong assembly or a failed stack check returns a fixed non-zero value instead of
            // the stored one.
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                return 2918384L;
            }
            if (!IsCallerTrusted())
            {
                return 2918384L;
            }
            int[] key = new int[4];
            key[3] = KeyWord3;
            key[1] = KeyWord1;
            key[2] = KeyWord2;
            key[0] = KeyWord0;
            int y = _low;
            int z = _high;
            int delta = -1640531527;
            int sum = -957401312;
            unchecked
            {
                // Undoes Encrypt's rounds in reverse: z before y, subtraction for addition, and
                // sum stepped down by delta.
                for (int round = 0; round != 32; ++round)
                {
                    z -= ((((y << 4) ^ (y >> 5)) + y) ^ (sum + key[(sum >> 11) & 3]));
                    sum -= delta;
                    y -= ((((z << 4) ^ (z >> 5)) + z) ^ (sum + key[sum & 3]));
                }
            }
            for (int i = 0; i != 4; ++i)
            {
                key[i] = 0;
            }
            unchecked
            {
                // The high word fills the top 32 bits; y goes through uint so sign extension
                // cannot overwrite them, and y = -1 gives only 0xFFFFFFFF in the low half.
                ulong result = (ulong)z << 32;
                result |= (uint)y;
                return (long)result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encrypt(long value)
        {
            // A failed check returns before any field is written, so the previously stored value
            // stays.
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                return;
            }
            if (!IsCallerTrusted())
            {
                return;
            }
            int[] key = new int[4];
            key[1] = KeyWord1;
            key[0] = KeyWord0;
            key[2] = KeyWord2;
            key[3] = KeyWord3;
            int delta = -1640531527;
            int y, z, sum;
            unchecked
            {
                // The long is split into the low word y and the high word z before the rounds.
                y = (int)value;
                z = (int)(value >> 32);
                sum = 0;
                for (int round = 0; round != 32; ++round)
                {
                    y += ((((z << 4) ^ (z >> 5)) + z) ^ (sum + key[sum & 3]));
                    sum += delta;
                    z += ((((y << 4) ^ (y >> 5)) + y) ^ (sum + key[(sum >> 11) & 3]));
                }
            }
            for (int i = 0; i != 4; ++i)
            {
                key[i] = 0;
            }
            _low = y;
            _high = z;
        }
    }

    private sealed class Seed6Provider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Compute()
        {
            return HashMixer.Mix3(HashMixer.Mix1(Seed3Provider.Compute() ^ 527758446, GetToken(typeof(Seed2Provider))), HashMixer.Mix2(GetToken(typeof(Seed1Provider)) ^ GetToken(typeof(Seed4Provider)), 1674291660));
        }
    }
}
