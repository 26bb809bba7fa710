/*
 * Packs a byte array into blocks of two kinds. A literal block is a header byte n from 1 to 127
 * followed by n bytes as they are; a run block is a header of count | 0x80 followed by the one
 * repeated byte. Encode walks the input once, switching between literal mode and run mode through
 * useSingleByteHeader. It keeps encodingStartIndex and sequenceLength on the block being gathered.
 * For {1, 2, 2, 2, 3} it yields {1, 1, 0x83, 2, 1, 3}.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Utilities.Compression
{
    public class RunLengthEncoding
    {
        public static byte[] Decode(byte[] encodedData)
        {
            return null;
        }

        /// <summary>
        /// An empty array throws IndexOutOfRangeException at the read of the first byte. Literals
        /// and runs are each capped at 127 bytes, so a run header never exceeds 0xFF.
        /// </summary>
        public static byte[] Encode(byte[] dataToEncode)
        {
            // A single byte becomes a literal block of one: {7} encodes to {1, 7}.
            if (dataToEncode.Length == 1)
                return new byte[] { 1, dataToEncode[0] };

            var encodedData = new List<byte>();
            var lastValue = dataToEncode[0];
            var encodingStartIndex = 0;
            var sequenceLength = 1;
            var useSingleByteHeader = false;

            for (var i = 1; i < dataToEncode.Length; ++i)
            {
                if (!useSingleByteHeader)
                {
                    if (dataToEncode[i] == lastValue)
                    {
                        // A repeat ends the literal block one byte early, because the byte before
                        // i is the first byte of the new run. The shortened literal is written
                        // only if it still holds a byte.
                        var prevSequenceLength = sequenceLength - 1;
                        sequenceLength--;
                        if (prevSequenceLength >= 1)
                        {
                            encodedData.Add((byte)sequenceLength);
                            for (var j = 0; j < sequenceLength; ++j)
                                encodedData.Add(dataToEncode[encodingStartIndex + j]);
                        }

                        encodingStartIndex = i - 1;
                        if (i == dataToEncode.Length - 1)
                        {
                            sequenceLength = 1;
                            // When the repeat is at the last index, i is stepped back so the next
                            // pass revisits it in run mode and flushes the final run there: {5, 5}
                            // encodes to {0x82, 5}.
                            --i;
                        }
                        else
                        {
                            // The run already spans two bytes, i - 1 and i.
                            sequenceLength = 2;
                        }

                        useSingleByteHeader = true;
                    }
                    else
                    {
                        ++sequenceLength;
                        lastValue = dataToEncode[i];
                        // A literal block is flushed when it reaches 127 bytes or the input ends.
                        if (sequenceLength == 127 || i == dataToEncode.Length - 1)
                        {
                            // If the next byte repeats the current one, the current byte is kept
                            // out of this literal so it can start the run that follows.
                            if (i != dataToEncode.Length - 1 && lastValue == dataToEncode[i + 1])
                            {
                                sequenceLength--;
                            }

                            encodedData.Add((byte)sequenceLength);

                            for (var j = 0; j < sequenceLength; ++j)
                                encodedData.Add(dataToEncode[encodingStartIndex + j]);

                            // After a flush the next block starts at i + 1, unless the byte at i
                            // was held back for a run; then it starts at i with one byte already
                            // counted.
                            encodingStartIndex = i + 1;
                            sequenceLength = 0;
                            if (i != dataToEncode.Length - 1 && lastValue == dataToEncode[i + 1])
                            {
                                encodingStartIndex = i;
                                sequenceLength = 1;
                            }
                        }
                    }
                }
                else
                {
                    //single bytes encoding

                    if (dataToEncode[i] != lastValue)
                    {
                        // The run ended at the previous byte, so it is written with the high bit
                        // set, and the differing byte becomes the first byte of a new literal.
                        encodedData.Add((byte)(sequenceLength | 0x80));
                        encodedData.Add(lastValue);
                        sequenceLength = 1;

                        encodingStartIndex = i;
                        lastValue = dataToEncode[i];

                        // A differing byte at the very end has no later pass to flush it, so it is
                        // written at once as a one-byte literal.
                        if (i == dataToEncode.Length - 1)
                        {
                            encodedData.Add(1);
                            encodedData.Add(lastValue);
                        }

                        useSingleByteHeader = false;
                    }
                    else if (++sequenceLength == 127 || i == dataToEncode.Length - 1)
                    {
                        // A run that reaches 127 or the end of input is flushed. If the following
                        // byte still repeats, run mode stays on and counting restarts from zero,
                        // so 130 equal bytes v become {0xFF, v, 0x83, v}.
                        encodedData.Add((byte)(sequenceLength | 0x80));
                        encodedData.Add(lastValue);
                        encodingStartIndex = i + 1;
                        sequenceLength = 0;
                        useSingleByteHeader = false;

                        if (i != dataToEncode.Length - 1 && lastValue == dataToEncode[i + 1])
                        {
                            useSingleByteHeader = true;
                        }
                    }
                }
            }

            return encodedData.ToArray();
        }
    }
}
