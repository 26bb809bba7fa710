/*
 * Returns strings by integer id, serving repeats from a concurrent cache and decoding misses from
 * a manifest resource stream. The first miss opens the stream, reads its header and derives a
 * stream key that every later id reuses. Each id then becomes a stream position holding an entry
 * key, a flags word and encoded bytes. Reads happen under a lock on the cache, while decoding,
 * optional decompression and text conversion run outside it on local copies. Results are interned
 * and cached, and the stream is closed once the cache reaches a fixed size.
 */
#pragma warning disable 1591

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringResourceCache
{
	[Flags]
	private enum CacheOptions
	{
		None = 0,
		Enabled = 16
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringResourceCache()
	{
		int seed = -650191833, offset = -381330311 + seed;
		cache = new ConcurrentDictionary<int, string>();
		options = CacheOptions.Enabled | options;
		seedValue += ~-~-(-~~-(-~~(697789509 - seed - offset)));
	}

	static int state;
	static short keyLength;
	static int streamKey;
	static int seedValue;

	static byte[] publicKeyToken;
	static BinaryResourceReader reader;
	static byte[] sharedKey;
	static ConcurrentDictionary<int, string> cache;
	static CacheOptions options;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetCachedString(int id)
	{
		// Lock-free fast path; only misses reach the stream reader.
		if (cache.TryGetValue(id, out var s))
		{
			return s;
		}
		else
		{
			return DecryptString(id, true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string DecryptString(int id, bool store)
	{
		int seed = -1396961854;
		int mix = seed ^ -694868188;
		string s;
		int key, position, flags, length, currentState, check, marker;
		byte[] keyBytes, data, token;
		bool checkCache = false;

		for (;;)
		{
			// Set only after a redirect, so a redirected id that is already cached returns without
			// another read.
			if (checkCache && cache.TryGetValue(id, out s))
				return s;

			// The reader's stream position is shared, so every seek and read for an id stays
			// inside this lock.
			lock (cache)
			{
				if (reader == null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					Assembly.GetCallingAssembly();
					state |= 850097502 - seed + mix;

					var sb = new StringBuilder();
					int part;
					part = seed ^ -158267612 ^ mix;
					sb.Append((char)part).Append((char)(part >> 16));
					part = 1189828780 - seed - mix;
					sb.Append((char)part).Append((char)(part >> 16));
					part = -115480739 + seed + mix;
					sb.Append((char)part).Append((char)(part >> 16));
					part = -158136538 ^ seed ^ mix;
					sb.Append((char)(part >> 16)).Append((char)part);
					part = -848478939 + seed - mix;
					sb.Append((char)part);

					var stream = assembly.GetManifestResourceStream(sb.ToString());

					reader = new BinaryResourceReader(stream);

					// A nonzero header gives the length of one key shared by all entries. Zero
					// means the next value is the per-entry key length, kept in keyLength.
					short header = (short)(reader.ReadInt16() ^ (short)~-~-(-~~-~(848469866 - seed ^ mix)));
					if (header != 0)
						sharedKey = reader.ReadBytes(header);
					else
						keyLength = (short)(reader.ReadInt16() ^ (short)(-~~-~-(-~-~~((seed ^ 694869157) + mix))));

					publicKeyToken = GetPublicKeyToken(GetAssemblyName(assembly));

					key = seedValue;
					key ^= -818880124 - seed ^ mix;
					seedValue = 0;
					long ticks = aa.lh();
					key ^= (int)(uint)ticks;
					key ^= (seed ^ 265971243) + mix;

					int step = -848487015 + seed - mix;
					int hash = (seed ^ -470133996 ^ mix) + key ^ 1299183187 - seed + mix;
					var generator = new am.ar(seed + -652556458 | mix);
					generator.ng = hash;
					bk<int> values = ((au<int>)generator).GetEnumerator();
					try
					{
						while (values.__na0351c13391322fcf92fc029())
						{
							int value = values.__n77c0487241392320c1307c7e();
							hash ^= value - step;
							step -= 3 + hash >> 8;
						}
					}
					finally
					{
						if (values != null)
							values.__n6bfbfe12e06defbe08beb2aa();
					}

					int product = (652561421 - seed ^ mix) * hash % ((734146245 ^ seed) + mix);
					key ^= ~-~-(-~~-~-~(-33901713 + seed ^ mix));
					key += product;
					// The derived key is stored so that later misses skip this setup and take the
					// else branch.
					streamKey = key;
					state = state & 920991770 - seed - mix ^ (seed + -848485728 ^ mix);

					if (((int)options & ~-~-(-~-~~-~(848487114 - seed | mix))) == 0)
					{
						state = -694842210 ^ seed ^ mix;
					}
				}
				else
				{
					key = streamKey;
				}

				if (state == seed + -848443170 - mix)
				{
					var chars = new char[3];
					chars[0] = (char)((694868144 ^ seed) + mix);
					chars[1] = '0';
					chars[2] = (char)(seed + -848487044 - mix);

					return new string(chars);
				}

				// The id and stream key select a byte offset, so the stream must support seeking.
				position = id ^ (-1916768690 - seed ^ mix) ^ key;
				position ^= (943581193 ^ seed) + mix;

				reader.GetStream().Position = position;

				if (sharedKey != null)
					keyBytes = sharedKey;
				else
				{
					short len;

					// A keyLength of -1 means each entry starts with its own length, masked with
					// its position.
					if (keyLength == -1)
						len = (short)(reader.ReadInt16() ^ 652563182 - seed - mix ^ position);
					else
						len = keyLength;

					if (len == 0)
						keyBytes = null;
					else
					{
						keyBytes = reader.ReadBytes(len);
						// Each key byte is XORed with one byte of streamKey chosen by j mod 4: j =
						// 0 uses bits 0 to 7, and j = 5 uses bits 8 to 15.
						for (int j = 0; j != keyBytes.Length; j++) keyBytes[j] ^= (byte)(((uint)streamKey) >> ((3 & j) << 3));
					}
				}

				flags = reader.ReadInt32() ^ position ^ ~-~-(-~~-~-~((2344017 ^ seed) + mix)) ^ key;
				// A redirect entry holds a four-byte id that replaces id before the loop retries.
				// Its bytes 2, 0, 3 and 1 run from least to most significant, and the value is
				// XORed with -id.
				if (flags == (848487130 - seed | mix))
				{
					var redirect = reader.ReadBytes(4);
					id = (-206443169 ^ seed) + mix ^ key;
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					checkCache = true;
					continue;
				}

				check = 653111330 - seed ^ mix;
				currentState = state;
				marker = currentState - 12;
				// The low bits of flags give the payload length; the bits tested below select text
				// form, compression and caching.
				length = flags & ((647309095 ^ seed) - mix);
				data = reader.ReadBytes(length);
				token = publicKeyToken;
			}
			break;
		}

		bool ascii = (flags & -1298996516 - seed + mix) != 0;
		bool compressed = (flags & (-157997276 ^ seed ^ mix)) != 0;
		bool skipCache = (flags & 421185368 + seed + mix) != 0;

		// The entry key needs at least three bytes: byte 1 is a salt, and bytes 0 and 2 seed the
		// generator.
		byte salt = keyBytes[1];
		int count = data.Length;
		byte previous = (byte)(count + 11 ^ salt + 7);
		uint rng = (keyBytes[0] | (uint)keyBytes[2] << 8) + ((uint)previous << 3);
		ushort bits = 0;

		for (int i = 0; i < count; i++)
		{
			// The 32-bit generator steps once per byte pair; its high 16 bits give the key byte
			// for the even index, then for the odd one.
			if ((i & 1) == 0)
			{
				rng = rng * (uint)((-695180511 ^ seed) - mix) + (uint)(650887655 - seed ^ mix);
				bits = (ushort)(rng >> 16);
			}

			byte k = (byte)bits;
			bits >>= 8;

			var val = data[i];

			// Addition binds tighter than XOR, so this computes salt ^ val ^ (3 + previous) ^ k.
			// Because previous keeps the encoded byte, each output depends on the input byte
			// before it.
			data[i] = (byte)(salt ^ val ^ 3 + previous ^ k);

			previous = val;
		}

		// Comparing two bools with != acts as XOR: the token mask applies when exactly one of
		// "token present" and "state differs from check" is true.
		if (token != null != !(currentState == check))
		{
			for (int i = 0; i < length; i++)
			{
				byte x = token[7 & i];
				x = (byte)(x << 3 | x >> 5);
				data[i] = (byte)(data[i] ^ x);
			}
		}

		byte[] result;
		int size;
		if (!compressed)
		{
			result = data;
			size = length;
		}
		else
		{
			// Compressed payloads start with the output size, whose bytes 2, 3, 0 and 1 run from
			// least to most significant, followed by the packed data.
			size = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
			result = new byte[size];
			Decompress(data, 4, result);
		}

		// The byte path maps each byte to the char with the same code, from 0 to 255. Otherwise
		// the bytes are read as little-endian UTF-16.
		if (ascii && marker == check - 12)
		{
			var ch = new char[size];

			for (int i = 0; i < size; i++) ch[i] = (char)result[i];

			s = new string(ch);
		}
		else
		{
			s = Encoding.Unicode.GetString(result, 0, result.Length);
		}

		marker += (seed ^ 694868059) + mix + (marker & 3) << 5;

		// When the adjusted marker differs from the same adjustment applied to check - 12, the
		// text is replaced by a number formatted with a one-character format string.
		if (marker != check - 12 + (652556583 - seed - mix + (check - 12 & 3) << 5))
		{
			int value = id + length ^ -651619888 + seed + mix ^ marker & (seed ^ -694869463 ^ mix);
			var format = new StringBuilder();
			int formatChar = seed + -652556368 + mix;
			format.Append((char)(byte)formatChar);

			s = value.ToString(format.ToString());
		}

		// The & operator evaluates both sides; either a cleared store argument or the skip bit
		// keeps the string out of the cache.
		if (!skipCache & store)
		{
			s = String.Intern(s);
			cache[id] = s;

			if (cache.Count == (-694859667 ^ seed) - mix)
			{
				lock (cache)
				{
					// With reader set to null, a later miss reopens the stream through the
					// first-call path.
					reader.CloseStream();
					reader = null;
					sharedKey = null;
					publicKeyToken = null;
				}
			}
		}
		return s;
	}

	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try { return assembly.GetName(); }
		catch { return new AssemblyName(assembly.FullName); }
	}

	private static byte[] GetPublicKeyToken(AssemblyName name)
	{
		var token = name.GetPublicKeyToken();
		if (token != null)
			if (token.Length == 0)
				token = null;
		return token;
	}

	/// <summary>
	/// Each control byte supplies eight flags, lowest bit first; control starts at 128 so that the
	/// first shift reads a control byte. A set flag means a two-byte back-reference: 0x08 0x05
	/// gives count (8 &gt;&gt; 2) + 3 = 5 and offset 0x805 &amp; 0x3ff = 5. It copies byte by byte,
	/// so overlapping runs repeat. A clear flag copies one literal byte.
	/// </summary>
	private static void Decompress(byte[] source, int sourceIndex, byte[] destination)
	{
		int destinationIndex = 0;
		int control;
		int control16 = 0;

		for (control = 1 << 7; destinationIndex < destination.Length;)
		{
			if ((control <<= 1) == 0x100)
			{
				control = 1;
				control16 = source[sourceIndex++];
			}

			if ((control16 & control) != 0) {
				int count = (source[sourceIndex] >> 2) + 3;
				int offset = ((source[sourceIndex] << 8) | source[sourceIndex + 1]) & 0x3ff;

				sourceIndex += 2;

				int dictionarySource = destinationIndex - offset;

				// A reference before the start of the output ends decoding, leaving the rest of
				// the output zero.
				if (dictionarySource < 0) {
					break;
				}
				for (; --count >= 0 && destinationIndex < destination.Length; )
					destination[destinationIndex++] = destination[dictionarySource++];
			}
			else {
				destination[destinationIndex++] = source[sourceIndex++];
			}
		}
	}

	private sealed class BinaryResourceReader
	{
		public BinaryResourceReader(Stream stream)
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
			return (short)((buffer[0]) | (((buffer[1]) << 8)));
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | ((buffer[1]) << 8) | ((buffer[2]) << 16) | ((buffer[3]) << 24);
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops until count bytes are in the buffer and throws at end of stream; a count of 1 uses
		/// ReadByte instead.
		/// </summary>
		private void FillBuffer(int count)
		{
			int index = 0, read = 0;
			if (count == 1)
			{
				read = stream.ReadByte();
				if (read == -1) ThrowEndOfStream();
				buffer[0] = (byte)read;
				return;
			}
			do
			{
				read = stream.Read(buffer, index, count - index);
				if (read == 0) ThrowEndOfStream();
				index += read;
			}
			while (index < count);
		}

		public void CloseStream()
		{
			Stream current;
			current = stream;
			stream = null;
			if (current != null)
				current.Close();

			buffer = null;
		}

		/// <summary>
		/// Unlike FillBuffer, this method stops quietly at end of stream and returns a shorter
		/// array.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
				throw new ArgumentOutOfRangeException();
			var bytes = new byte[count];
			int total = 0;
			do
			{
				int read = stream.Read(bytes, total, count);
				if (read == 0) break;
				total += read;
				count -= read;
			}
			while (count > 0);
			if (total != bytes.Length)
			{
				var trimmed = new byte[total];
				Buffer.BlockCopy(bytes, 0, trimmed, 0, total);
				bytes = trimmed;
			}
			return bytes;
		}


		private Stream stream;
		private byte[] buffer;
	}
}
