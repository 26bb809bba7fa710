/*
 * Returns strings by integer id, decoding them from an embedded manifest resource on a cache miss
 * and caching most results. The first miss opens the resource under a lock, reads key material
 * from its header, takes the assembly's public key token and derives decodeKey from seed and an
 * IntSequence run. Each entry is found by mixing the id with the key state and may redirect to
 * another id. Its bytes are unmasked with a rolling generator, can be XORed with the token, can be
 * decompressed, and become ASCII or UTF-16 text. Once the cache reaches 46 entries the stream and
 * key material are released.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class ResourceStrings
{
  /// <summary>
  /// Set during the first initialization; later misses read it back to place entries and unmask
  /// per-entry key bytes.
  /// </summary>
  private static int decodeKey;
  /// <summary>
  /// Non-null only when the header gives a non-zero shared key length; otherwise each entry has its
  /// own key bytes.
  /// </summary>
  private static byte[] globalKey;
  /// <summary>
  /// Per-entry key length when there is no shared key; -1 means each entry stores its own masked
  /// length.
  /// </summary>
  private static short keyLength;
  private static int seed;
  /// <summary>
  /// Maps id to decoded string and also serves as the lock object for the reader state.
  /// </summary>
  private static ConcurrentDictionary<int, string> cache;
  private static ResourceReader reader;
  private static byte[] publicKeyToken;
  private static DecodeOptions options;
  private static int modeFlags;

  /// <summary>
  /// Prepares the cache and the Enabled option and adds to seed, which the first decode consumes
  /// and then sets to zero.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  static ResourceStrings()
  {
    cache = new ConcurrentDictionary<int, string>();
    options |= DecodeOptions.Enabled;
    seed += -275831063;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  internal static string GetString(int id)
  {
    string text;
    // A hit returns without taking the lock; a miss decodes and asks for the result to be cached.
    return !cache.TryGetValue(id, out text) ? DecodeString(id, true) : text;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static string DecodeString(int id, bool cacheResult)
  {
    int keyA = -536875834;
    int keyB = 1128618069 - keyA;
    string result = null;
    bool redirected = false;
    int state;
    byte[] keyBytes;
    byte[] data;
    byte[] token;
    int entryFlags;
    int length;
    int modeBase;
    int modeSnapshot;
    int check;
    // The loop repeats only for redirect entries; each later pass checks the cache for the new id
    // before locking again.
    while (true)
    {
      if (redirected && cache.TryGetValue(id, out result))
        return result;
      lock (cache)
      {
        // All reader and key fields are set under the lock, so only one thread opens the stream.
        if (reader == null)
        {
          Assembly assembly = Assembly.GetExecutingAssembly();
          modeFlags |= (-2090988473 + keyA) ^ keyB;
          StringBuilder nameBuilder = new StringBuilder();
          int part = (keyA ^ 259198264) - keyB;
          // The resource name is built one character at a time from bytes of computed integers.
          nameBuilder.Append((char) (byte) part).Append((char) (byte) (part >> 24)).Append((char) (byte) (part >> 8)).Append((char) (byte) (part >> 16));
          part = -16771090 + keyA + keyB;
          nameBuilder.Append((char) (byte) (part >> 16)).Append((char) (byte) (part >> 8)).Append((char) (byte) (part >> 24)).Append((char) (byte) part);
          part = (1128618180 - keyA) ^ keyB;
          nameBuilder.Append((char) (byte) part);
          reader = new ResourceReader(assembly.GetManifestResourceStream(nameBuilder.ToString()));
          // The header starts with a masked 16-bit length: non-zero means shared key bytes follow,
          // zero means a second masked 16-bit value gives the per-entry key length.
          short globalKeyLength = (short) (reader.ReadInt16() ^ (short) (-((keyA ^ 1128641007) + keyB)));
          if (globalKeyLength != 0)
            globalKey = reader.ReadBytes(globalKeyLength);
          else
            keyLength = (short) (reader.ReadInt16() ^ (short) (-((2092620456 - keyA) ^ keyB) - 2));
          AssemblyName assemblyName = GetAssemblyName(assembly);
          publicKeyToken = GetPublicKeyToken(assemblyName);
          state = seed;
          seed = 0;
          state ^= -742127960 + keyA - keyB;
          int mixed = state ^ (keyA ^ 1621826624 ^ keyB);
          int limit = mixed;
          int step = 1128618186 - keyA - keyB;
          IElementEnumerator<int> values = ((IElementSequence<int>) new SequenceGenerators.IntSequence((keyA ^ 1128626345) + keyB) { Limit = limit }).GetEnumerator();
          try
          {
            // Each value from the sequence is folded into mixed, and step shrinks by a shifted
            // form of the running result.
            while (values.MoveNext())
            {
              int value = values.Current();
              mixed ^= value - step;
              step -= (mixed + 3) >> 8;
            }
          }
          finally
          {
            // Releases the enumerator even if MoveNext throws.
            if (values != null)
              values.Release();
          }
          int scrambled = mixed * (1128623362 - keyA - keyB) % ((1100877464 ^ keyA) + keyB);
          state ^= 1129333127 - keyA - keyB - (keyA - 1128618378 + keyB) - 3;
          state ^= -((11156775 ^ keyA) - keyB) - 2;
          state = scrambled + state;
          decodeKey = state;
          modeFlags = (modeFlags & (keyA - 860182755 + keyB)) ^ (-1128620595 ^ keyA ^ keyB);
          if ((options & DecodeOptions.Enabled) == 0)
            modeFlags = (1128639739 - keyA) ^ keyB;
        }
        else
        {
          state = decodeKey;
        }
        // When modeFlags holds this value, a fixed three-character string is returned without
        // reading any entry.
        if (modeFlags == -1128574107 + keyA + keyB)
        {
          char[] chars = new char[3];
          chars[0] = (char) (keyA ^ -1128626415 ^ keyB);
          chars[1] = '0';
          chars[2] = (char) (1128618157 - keyA - keyB);
          result = new string(chars);
          return result;
        }
        // An id is not a stream offset; it is XORed with constants and the key state to get the
        // entry's position.
        int position = id ^ (keyA ^ 2003755219 ^ keyB) ^ state;
        position ^= 1793393076 - keyA - keyB;
        reader.GetStream().Position = position;
        if (globalKey != null)
        {
          keyBytes = globalKey;
        }
        else
        {
          // A stored length is unmasked with the entry position as well, so the same bytes decode
          // differently at another offset.
          short entryKeyLength = keyLength == -1 ? (short) (reader.ReadInt16() ^ (-1128630280 + keyA + keyB) ^ position) : keyLength;
          if (entryKeyLength == 0)
          {
            keyBytes = null;
          }
          else
          {
            keyBytes = reader.ReadBytes(entryKeyLength);
            for (int index = 0; index != keyBytes.Length; index = 1 + index)
              keyBytes[index] ^= (byte) (decodeKey >> ((3 & index) << 3));
          }
        }
        // The unmasked flags word holds the data length in its low bits and the option bits tested
        // after the lock.
        entryFlags = reader.ReadInt32() ^ position ^ (1 - (1458045505 ^ keyA ^ keyB)) ^ state;
        if (entryFlags == 1128618067 - keyA - keyB)
        {
          byte[] redirect = reader.ReadBytes(4);
          id = (-764927324 + keyA + keyB) ^ state;
          // The four redirect bytes form the new id with byte 1 highest, then bytes 3, 0 and 2.
          id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
          redirected = true;
          continue;
        }
        modeBase = (-1130227501 ^ keyA) - keyB;
        modeSnapshot = modeFlags;
        check = modeSnapshot - 12;
        length = entryFlags & (keyA - 860182614 + keyB);
        data = reader.ReadBytes(length);
        // Shared values are copied into locals here, so the decoding below runs without holding
        // the lock.
        token = publicKeyToken;
      }
      break;
    }
    bool asciiText = (entryFlags & ((keyA ^ 1018857289) - keyB)) != 0;
    bool compressed = (entryFlags & ((keyA + 1665498825) ^ keyB)) != 0;
    bool skipCache = (entryFlags & ((keyA ^ 2092599113) - keyB)) != 0;
    byte seedByte = keyBytes[1];
    int dataLength = data.Length;
    byte previous = (byte) ((dataLength + 11) ^ (7 + seedByte));
    uint generator = (keyBytes[0] | (uint) keyBytes[2] << 8) + ((uint) previous << 3);
    ushort randomBits = 0;
    // The generator advances on even indexes; the even byte uses the low byte of its top 16 bits
    // and the next odd byte the high byte. Each output byte also mixes in the previous ciphertext
    // byte, so decoding must run in order from index 0.
    for (int index = 0; index < dataLength; index = 1 + index)
    {
      if ((1 & index) == 0)
      {
        generator = generator * (uint) ((1128666424 - keyA) ^ keyB) + (uint) ((1126096882 ^ keyA) + keyB);
        randomBits = (ushort) (generator >> 16);
      }
      byte randomByte = (byte) randomBits;
      randomBits >>= 8;
      byte encrypted = data[index];
      data[index] = (byte) (seedByte ^ encrypted ^ (3 + previous) ^ randomByte);
      previous = encrypted;
    }
    if ((token != null) != (modeBase != modeSnapshot))
    {
      for (int index = 0; index < length; index++)
      {
        byte tokenByte = token[index & 7];
        // Each token byte is rotated left by 3 bits, cycling through 8 token bytes: 0xA1 becomes
        // 0x0D.
        tokenByte = (byte) (tokenByte << 3 | tokenByte >> 5);
        data[index] ^= tokenByte;
      }
    }
    byte[] plain;
    int plainLength;
    if (!compressed)
    {
      plain = data;
      plainLength = length;
    }
    else
    {
      // Compressed data starts with the output length, byte 1 highest, then bytes 0, 3 and 2;
      // compressed bytes follow at offset 4.
      plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
      plain = new byte[plainLength];
      Decompress(data, 4, plain);
    }
    // The ASCII path maps each byte to one char; every other case decodes the buffer as UTF-16
    // little-endian.
    if (asciiText && check == modeBase - 12)
    {
      char[] chars = new char[plainLength];
      for (int index = 0; index < plainLength; index = 1 + index)
        chars[index] = (char) plain[index];
      result = new string(chars);
    }
    else
    {
      result = Encoding.Unicode.GetString(plain, 0, plain.Length);
    }
    check += (((-2092597462 + keyA) ^ keyB) + (check & 3)) << 5;
    // Both sides apply the same transform, so they match while modeFlags still equals the value
    // captured as modeBase; otherwise the text is replaced by a number formatted with a
    // one-character format string.
    if (check != modeBase - 12 + ((1128618196 - keyA - keyB + ((modeBase - 12) & 3)) << 5))
    {
      int fallback = (length + id) ^ (-1127681501 + keyA + keyB) ^ (check & (1128619362 - keyA - keyB));
      StringBuilder formatBuilder = new StringBuilder();
      int formatChar = (keyA ^ 1128626191) + keyB;
      formatBuilder.Append((char) (byte) formatChar);
      result = fallback.ToString(formatBuilder.ToString());
    }
    // Skipped when the entry's flag bit is set or the caller passed false; otherwise the string is
    // interned before caching.
    if (!skipCache & cacheResult)
    {
      result = string.Intern(result);
      cache[id] = result;
      // Fires only when an insert makes the count exactly 46; decodeKey stays set after the
      // release.
      if (cache.Count == 46)
      {
        lock (cache)
        {
          if (reader != null)
          {
            reader.CloseStream();
            reader = null;
            globalKey = null;
            publicKeyToken = null;
          }
        }
      }
    }
    return result;
  }

  /// <summary>
  /// If GetName throws, the name is parsed from FullName.
  /// </summary>
  private static AssemblyName GetAssemblyName(Assembly assembly)
  {
    AssemblyName assemblyName;
    try
    {
      AssemblyName name = assembly.GetName();
      assemblyName = name;
    }
    catch
    {
      AssemblyName fallbackName = new AssemblyName(assembly.FullName);
      assemblyName = fallbackName;
    }
    return assemblyName;
  }

  private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
  {
    byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
    // An empty token becomes null, so the token step above only has to test for null.
    if (publicKeyToken != null && publicKeyToken.Length == 0)
      publicKeyToken = null;
    return publicKeyToken;
  }

  /// <summary>
  /// Unpacks LZ-style data: a flag byte covers the next eight items, and a set bit marks a 2-byte
  /// back-reference. Its top 6 bits plus 3 give the length (3 to 66) and the low 10 bits the
  /// distance. Example: 0x0C 0x05 copies 6 bytes from 5 back. Copying goes byte by byte, so an
  /// overlapping run repeats itself. A distance before the output start ends decoding early,
  /// leaving the rest zero.
  /// </summary>
  private static void Decompress(byte[] input, int inputPosition, byte[] output)
  {
    int outputPosition = 0;
    // Starting at 128 makes the first shift reach 256, which reads the first flag byte.
    int mask = 128;
    int flagByte = 0;
    int outputLength = output.Length;
    while (outputPosition < outputLength)
    {
      if ((mask <<= 1) == 256)
      {
        mask = 1;
        flagByte = input[inputPosition++];
      }
      if ((flagByte & mask) != 0)
      {
        int count = (input[inputPosition] >> 2) + 3;
        int distance = (input[inputPosition] << 8 | input[inputPosition + 1]) & 1023;
        inputPosition += 2;
        int source = outputPosition - distance;
        if (source < 0)
          return;
        while (--count >= 0 && outputPosition < outputLength)
          output[outputPosition++] = output[source++];
      }
      else
      {
        output[outputPosition++] = input[inputPosition++];
      }
    }
  }

  /// <summary>
  /// Reads little-endian integers and byte blocks from the resource stream through a 4-byte scratch
  /// buffer.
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
      FillBuffer(2);
      return (short) (buffer[0] | buffer[1] << 8);
    }

    public int ReadInt32()
    {
      FillBuffer(4);
      return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
    }

    private static void ThrowEndOfStream()
    {
      throw new EndOfStreamException();
    }

    /// <summary>
    /// Loops until count bytes arrive and throws EndOfStreamException if the stream ends first;
    /// count must not exceed 4.
    /// </summary>
    private void FillBuffer(int count)
    {
      int offset = 0;
      int read = 0;
      if (count == 1)
      {
        read = stream.ReadByte();
        if (read == -1)
          ThrowEndOfStream();
        buffer[0] = (byte) read;
        return;
      }
      do
      {
        read = stream.Read(buffer, offset, count - offset);
        if (read == 0)
          ThrowEndOfStream();
        offset += read;
      }
      while (offset < count);
    }

    public void CloseStream()
    {
      // The field is cleared before closing, so a second call closes nothing.
      Stream current = stream;
      stream = null;
      if (current != null)
        current.Close();
      buffer = null;
    }

    /// <summary>
    /// A stream that ends early yields a shorter array instead of an exception; only a negative
    /// count throws.
    /// </summary>
    public byte[] ReadBytes(int count)
    {
      if (count < 0)
        throw new ArgumentOutOfRangeException();
      byte[] bytes = new byte[count];
      int total = 0;
      do
      {
        int read = stream.Read(bytes, total, count);
        if (read == 0)
          break;
        total += read;
        count -= read;
      }
      while (count > 0);
      if (total != bytes.Length)
      {
        byte[] trimmed = new byte[total];
        Buffer.BlockCopy(bytes, 0, trimmed, 0, total);
        bytes = trimmed;
      }
      return bytes;
    }
  }
}
