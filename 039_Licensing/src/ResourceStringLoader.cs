/*
 * Returns strings that are stored encrypted in an embedded resource of the executing assembly,
 * keyed by integer id. GetString serves cached values and otherwise calls LoadString. Under a lock
 * on Cache, LoadString opens the resource once, derives assemblyHash from ScrambledSequence, seeks
 * to an offset computed from the id, follows redirect entries, and reads the entry's header, key
 * and bytes. Outside the lock it removes a keystream, may xor in the public key token, may
 * decompress, and decodes the text. Results are interned and cached unless the entry forbids it,
 * and the reader closes once the cache reaches a fixed size.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal static class ResourceStringLoader
{
    /// <summary>
    /// Derived once each time the reader is opened; later loads reuse it to locate entries and to
    /// unmask per-entry keys.
    /// </summary>
    private static int assemblyHash;
    /// <summary>
    /// One key shared by every entry, read from the stream header when the header's size field is
    /// nonzero; otherwise null.
    /// </summary>
    private static byte[] streamKey;
    /// <summary>
    /// Per-entry key length used when there is no shared key: -1 means each entry carries its own
    /// length prefix, and 0 means entries have no key.
    /// </summary>
    private static short keyLength;
    /// <summary>
    /// Adjusted by the static constructor, folded into the hash the first time the reader opens,
    /// then reset to zero.
    /// </summary>
    private static int hashBase;
    /// <summary>
    /// Decoded strings by id; it is also the lock object for every reader access.
    /// </summary>
    private static ConcurrentDictionary<int, string> Cache;
    /// <summary>
    /// Opened lazily on the first load, and closed again once Cache reaches its size limit.
    /// </summary>
    private static ResourceReader reader;
    /// <summary>
    /// Token bytes xored into decrypted data, or null when the assembly has no public key token.
    /// </summary>
    private static byte[] publicKeyToken;
    private static LoadFlags flags;
    /// <summary>
    /// Compared with fixed values in LoadString; its value decides which steps run and what is
    /// returned.
    /// </summary>
    private static int state;

    [Flags]
    private enum LoadFlags
    {
        None = 0,
        Prepared = 16
    }

    /// <summary>
    /// Runs before any load. It creates the cache, sets the Prepared flag that LoadString checks,
    /// and adjusts hashBase, which feeds the first hash derivation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static ResourceStringLoader()
    {
        int seed = -2064552752;
        int mask = 1369450615 ^ seed;

        Cache = new ConcurrentDictionary<int, string>();

        flags |= LoadFlags.Prepared;

        hashBase += -~~-~-(-~-~~(seed + 1232044692 - mask));
    }

    /// <summary>
    /// Lock-free fast path: a cached id returns at once, so an id is decoded at most once while it
    /// stays cached. Otherwise LoadString decodes it and caches it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string value;

        if (Cache.TryGetValue(id, out value))
        {
            return value;
        }

        return LoadString(id, true);
    }

    /// <summary>
    /// The lock covers only stream positioning and reads. Decryption and decoding work on the
    /// locals key, data, header and the state snapshot, which the loop sets before it breaks.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string LoadString(int id, bool cacheResult)
    {
        int seed = 1762663226;
        int mask = 1285291445 ^ seed;
        string result = null;

        byte[] key = null;
        byte[] data = null;
        byte[] token = null;
        int length = 0;
        int header = 0;
        int currentState = 0;
        int expectedState = 0;
        int marker = 0;

        // Repeats once for each redirect, since each redirect replaces id and seeks again.
        for (bool firstPass = true; ; firstPass = false)
        {
            // a redirected id may already be cached
            if (!firstPass && Cache.TryGetValue(id, out result))
            {
                return result;
            }

            lock (Cache)
            {
                int hash;

                // Runs on first use, or after the reader was closed: it opens the resource and
                // computes the per-assembly values.
                if (reader == null)
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    state |= -1131127337 + seed - mask;

                    // resource name is built at runtime
                    var name = new StringBuilder();
                    int part = 231577842 ^ seed ^ mask;
                    name.Append((char)(byte)part).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 16));
                    part = -709925729 + seed + mask;
                    name.Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 24)).Append((char)(byte)part);
                    part = (seed ^ 1285311997) - mask;
                    name.Append((char)(byte)(part >> 8)).Append((char)(byte)part);

                    reader = new ResourceReader(assembly.GetManifestResourceStream(name.ToString()));

                    // The first header value is a masked key size. Nonzero means one key of that
                    // many bytes follows for all entries; zero means a second value supplies
                    // keyLength instead.
                    short keySize = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~(1902396805 + seed + mask)));
                    if (keySize != 0)
                    {
                        streamKey = reader.ReadBytes(keySize);
                    }
                    else
                    {
                        keyLength = (short)(reader.ReadInt16() ^ (short)(-~-~-~~-~(1132748138 - seed ^ mask)));
                    }

                    // Null when the assembly is not signed with a public key.
                    publicKeyToken = GetPublicKeyToken(GetAssemblyName(assembly));

                    // hashBase is consumed here and then zeroed, so it contributes only to this
                    // derivation.
                    hash = hashBase;
                    hash ^= seed + -1042119146 + mask;
                    hashBase = 0;

                    // derive the assembly hash
                    int checksum = hash ^ (1754110626 ^ seed) - mask;
                    int offset = 1902378668 + seed + mask;

                    // The generator yields at most seven values. Each is mixed into checksum, and
                    // after every step offset drifts by checksum's upper bits.
                    var sequence = new SequenceGenerators.ScrambledSequence((1285291447 ^ seed) - mask);
                    sequence.Seed = checksum;
                    IRecordCursor2<int> cursor = ((IRecordSequence<int>)sequence).GetEnumerator();
                    try
                    {
                        while (cursor.MoveNext())
                        {
                            checksum ^= cursor.Current() - offset;
                            offset -= checksum + 3 >> 8;
                        }
                    }
                    finally
                    {
                        // Release runs even if enumeration throws.
                        if (cursor != null)
                        {
                            cursor.Release();
                        }
                    }

                    // The C# remainder takes the sign of checksum times the multiplier, so product
                    // can be negative.
                    int product = checksum * (-1132734744 + seed ^ mask) % (1160479384 - seed + mask);
                    hash ^= (seed + -1133448061 ^ mask) + ~-(-~-~-~~-~((1285291623 ^ seed) - mask));
                    hash ^= -~~-~-~-~(-1774907799 + seed ^ mask);
                    hash = product + hash;
                    assemblyHash = hash;

                    state = state & -1633943237 - seed - mask ^ seed + 1902385339 + mask;
                    // Tests the flag bit set by the static constructor; without it, state is
                    // forced to a fixed value.
                    if (((int)flags & -~-~-~~-~(-1902378566 - seed - mask)) == 0)
                    {
                        state = 1285248527 ^ seed ^ mask;
                    }
                }
                else
                {
                    hash = assemblyHash;
                }

                // For this state value, a fixed three-character string is returned at once,
                // without reading an entry or caching anything.
                if (state == -1132693745 + seed - mask)
                {
                    var chars = new char[3];
                    chars[0] = (char)(1132737795 - seed + mask);
                    chars[1] = '0';
                    chars[2] = (char)((seed ^ 1285291485) - mask);
                    return new string(chars);
                }

                // Entry offset: the id is masked with constants and the assembly hash, so the same
                // id lands elsewhere if the hash differs.
                int position = id ^ 1782305099 - seed + mask ^ hash;
                position ^= (seed ^ 607884500) - mask;
                reader.GetStream().Position = position;

                // read decryption key if not cached
                if (streamKey != null)
                {
                    key = streamKey;
                }
                else
                {
                    short size;
                    // keyLength -1 means a per-entry length prefix, which is itself masked with
                    // the entry position.
                    if (keyLength == -1)
                    {
                        size = (short)(reader.ReadInt16() ^ (seed + 1902398758 ^ mask) ^ position);
                    }
                    else
                    {
                        size = keyLength;
                    }

                    // A size of zero leaves key null.
                    if (size == 0)
                    {
                        key = null;
                    }
                    else
                    {
                        key = reader.ReadBytes(size);
                        // The key is unmasked with the bytes of assemblyHash, cycled
                        // little-endian: i & 3 picks the byte, so i = 5 uses bits 8 to 15.
                        for (int i = 0; i != key.Length; i++)
                        {
                            key[i] ^= (byte)(assemblyHash >> ((i & 3) << 3));
                        }
                    }
                }

                // The header holds the payload length in its masked low bits, plus three flag bits
                // that are read after the lock.
                header = reader.ReadInt32() ^ position ^ ~-(-~-~-~~-~(319281549 - seed - mask)) ^ hash;

                // A fixed header value marks a redirect entry, whose four bytes hold another id.
                if (header == (seed + 1902378551 ^ mask))
                {
                    // entry points to another id
                    byte[] redirect = reader.ReadBytes(4);
                    id = -1088922393 - seed + mask ^ hash;
                    // The bytes are assembled as [2] bits 0-7, [0] bits 8-15, [3] bits 16-23 and
                    // [1] bits 24-31, then xored with the negated derived value.
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
                    continue;
                }

                // State is snapshotted under the lock; marker carries it into the checks made
                // after the lock.
                currentState = state;
                expectedState = seed + -1131129893 - mask;
                marker = currentState - 12;
                length = header & (1130627658 ^ seed ^ mask);
                data = reader.ReadBytes(length);
                token = publicKeyToken;
            }
            break;
        }

        // Three header bits select single-byte decoding, decompression, and skipping the cache.
        bool asciiText = (header & 245105097 - seed - mask) != 0;
        bool compressed = (header & seed + -1855717833 + mask) != 0;
        bool noCache = (header & (211549621 ^ seed) - mask) != 0;

        // decrypt
        byte keyByte = key[1];
        int count = data.Length;
        // Decryption needs a key of at least three bytes. By precedence this is (11 + count) ^
        // (key[1] + 7). Afterwards last carries the previous ciphertext byte, so each output
        // depends on the byte before it.
        byte last = (byte)(11 + count ^ keyByte + 7);
        uint generator = (key[0] | (uint)key[2] << 8) + ((uint)last << 3);
        ushort bits = 0;

        for (int i = 0; i < count; i++)
        {
            // A linear congruential step runs every two bytes. Its upper 16 bits supply the pad:
            // the low byte for even i, the high byte for odd i.
            if ((i & 1) == 0)
            {
                generator = generator * (uint)(-1132950984 + seed ^ mask) + (uint)((seed ^ -1282759922) + mask);
                bits = (ushort)(generator >> 16);
            }

            byte pad = (byte)bits;
            bits >>= 8;
            byte original = data[i];
            // Plain byte = key[1] ^ cipher ^ (previous cipher + 3) ^ pad. Saving original before
            // the overwrite keeps the chain running on ciphertext.
            data[i] = (byte)(keyByte ^ original ^ last + 3 ^ pad);
            last = original;
        }

        // When state equals its expected value, this step runs only if the assembly has a public
        // key token.
        if ((token != null) != (expectedState != currentState))
        {
            for (int i = 0; i < length; i++)
            {
                // Token bytes repeat every eight positions and are rotated left by three before
                // the xor; for example, 0x81 becomes 0x0C.
                byte value = token[i & 7];

                // swap bits
                value = (byte)(value << 3 | value >> 5);

                data[i] = (byte)(data[i] ^ value);
            }
        }

        // uncompress
        byte[] text;
        int textLength;

        if (!compressed)
        {
            text = data;
            textLength = length;
        }
        else
        {
            // The first four bytes give the decompressed length: [2] is bits 0-7, [3] bits 8-15,
            // [0] bits 16-23 and [1] bits 24-31.
            textLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
            text = new byte[textLength];
            Decompress(data, 4, text);
        }

        // Single-byte text widens each byte to a char. Otherwise the bytes are read as UTF-16
        // little-endian, which is also the path taken when marker no longer matches.
        if (asciiText && marker == expectedState - 12)
        {
            var chars = new char[textLength];

            for (int i = 0; i < textLength; i++)
            {
                chars[i] = (char)text[i];
            }

            result = new string(chars);
        }
        else
        {
            result = Encoding.Unicode.GetString(text, 0, text.Length);
        }

        // Marker is shifted by an amount built from its low two bits and compared with a value
        // built the same way from expectedState.
        marker += (-1902378454 - seed ^ mask) + (3 & marker) << 5;

        if (marker != expectedState - 12 + ((1285291060 ^ seed) - mask + (expectedState - 12 & 3) << 5))
        {
            // On a mismatch the decoded text is dropped, and a number built from length, id and
            // marker is formatted with a one-character numeric format string.
            int number = length + id ^ 1133674275 - seed + mask ^ marker & (seed ^ 1285290168 ^ mask);
            var format = new StringBuilder();
            format.Append((char)(byte)(seed + 1902378639 + mask));
            result = number.ToString(format.ToString());
        }

        // Entries flagged no-cache, and calls with cacheResult false, return a new string on each
        // call.
        if (!noCache & cacheResult)
        {
            // Interning makes equal strings share one instance.
            result = string.Intern(result);
            Cache[id] = result;

            // When the cache reaches a fixed count, the stream and keys are released; a later miss
            // reopens the resource.
            if (Cache.Count == (seed ^ 1285291016) - mask)
            {
                // dispose reader

                lock (Cache)
                {
                    // Re-checked under the lock, so the reader is closed only once even if two
                    // threads reach the count.
                    if (reader != null)
                    {
                        reader.Close();
                        reader = null;
                        streamKey = null;
                        publicKeyToken = null;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Falls back to parsing FullName if GetName throws.
    /// </summary>
    private static AssemblyName GetAssemblyName(Assembly assembly)
    {
        AssemblyName result;
        try
        {
            result = assembly.GetName();
        }
        catch
        {
            result = new AssemblyName(assembly.FullName);
        }
        return result;
    }

    /// <summary>
    /// An empty token is normalized to null, so callers only need to test for null.
    /// </summary>
    private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
    {
        var token = assemblyName.GetPublicKeyToken();
        if (token != null)
        {
            if (token.Length == 0)
                token = null;
        }

        return token;
    }

    /// <summary>
    /// Expands an LZ-style stream starting at input[src] until output is full. A control byte
    /// precedes each group of eight items, read from its lowest bit upward: a set bit means a
    /// two-byte back-reference, a clear bit a literal byte.
    /// </summary>
    private static void Decompress(byte[] input, int src, byte[] output)
    {
        var dst = 0;
        var bit = 128;
        var control = 0;
        int outputLength = output.Length;

        while (dst < outputLength)
        {
            // bit starts at 128, so the first shift reaches 0x100 and loads the first control
            // byte.
            if ((bit <<= 1) == 0x100)
            {
                bit = 1;
                control = input[src++];
            }

            if ((control & bit) != 0)
            {
                // Length is the first byte's upper six bits plus 3 (3 to 66); distance is the low
                // ten bits of both bytes (0 to 1023). For bytes 0x09 0x05 this gives count 5 and
                // distance 261.
                int count = (input[src] >> 2) + 3;
                int distance = ((input[src] << 8) | input[src + 1]) & 0x3ff;
                src += 2;

                int from = dst - distance;
                // A distance that reaches before the start of output stops decoding, and the rest
                // of output stays zero.
                if (from < 0)
                {
                    return;
                }

                // Copying byte by byte lets an overlapping reference repeat output it has just
                // written.
                while ((count = count - 1) >= 0 && dst < outputLength)
                {
                    output[dst++] = output[from++];
                }
            }
            else
            {
                output[dst++] = input[src++];
            }
        }
    }

    /// <summary>
    /// Little-endian reader over the resource stream, with one reused four-byte buffer.
    /// </summary>
    private sealed class ResourceReader
    {
        private Stream stream;
        private byte[] buffer;

        public ResourceReader(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            Fill(2);
            return (short)(buffer[0] | (buffer[1] << 8));
        }

        public int ReadInt32()
        {
            Fill(4);
            
            return buffer[0] | (buffer[1] << 0x08) | (buffer[2] << 0x10) | (buffer[3] << 0x18);
        }

        private static void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Fills buffer with exactly count bytes, looping over partial reads, and throws
        /// EndOfStreamException if the stream ends first.
        /// </summary>
        private void Fill(int count)
        {
            int offset = 0, read = 0;

            if (count == 1)
            {
                read = stream.ReadByte();

                if (read == -1)
                {
                    ThrowEndOfStream();
                }

                buffer[0] = (byte)read;
                return;
            }

            do
            {
                read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    ThrowEndOfStream();
                }

                offset += read;
            }
            while (offset < count);
        }

        /// <summary>
        /// Detaches the stream before closing it, so a second call finds it null and does nothing.
        /// </summary>
        public void Close()
        {
            var current = stream;
            stream = null;

            if (current != null)
            {
                current.Close();
            }

            buffer = null;
        }

        /// <summary>
        /// Reads up to count bytes. Unlike Fill, a stream that ends early yields a trimmed array
        /// instead of an exception; a negative count throws.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            var result = new byte[count];
            var total = 0;
            int read;

            do
            {
                read = stream.Read(result, total, count);

                if (read == 0)
                {
                    break;
                }

                total += read;
                count -= read;
            }
            while (count > 0);

            if (total != result.Length)
            {
                var trimmed = new byte[total];
                Buffer.BlockCopy(result, 0, trimmed, 0, total);
                result = trimmed;
            }

            return result;
        }
    }
}
