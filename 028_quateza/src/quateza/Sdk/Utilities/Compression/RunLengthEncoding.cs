/*
 * Run-length encodes bytes into blocks that each start with a header byte. A header below 128
 * counts the literal bytes that follow, and a header of 128 plus n gives one byte to repeat n
 * times. Encode walks the input once, switching between a literal and a repeat state, with index
 * marking where the pending literal block starts and counter its length.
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

        public static byte[] Encode(byte[] dataToEncode)
        {
            // An empty input gives an empty array, and a single byte becomes the literal block [1,
            // byte].
            if (dataToEncode.Length < 2)
                return dataToEncode.Length == 0 ? new byte[0] : new byte[] { 1, dataToEncode[0] };

            int j,k,counter = 0, index = 0;
            List<byte> outputByteList = new List<byte>();
            byte currentByte = dataToEncode[index];
            bool repeat = false;
            counter = 1;
            for (j = 1; j < dataToEncode.Length; j++)
            {
                if (!repeat)
                {
                    // An equal byte starts a repeat: the pending literal block is emitted without
                    // its last byte, which opens the run, so [A, B, B, C] first yields [1, A].
                    if (dataToEncode[j] == currentByte)
                    {
                        counter--;
                        if (counter >= 1)
                        {
                            outputByteList.Add((byte)counter);
                            for (k = 0; k < counter; k++)
                                outputByteList.Add(dataToEncode[index + k]);
                        }
                        index = j - 1;

                        // On the final byte, counter is set to 1 and j stepped back so the next
                        // pass re-reads that byte in repeat state and emits the run; [A, A]
                        // encodes as [130, A].
                        if(j == dataToEncode.Length - 1)
                        {
                            counter = 1;
                            j--;
                        }
                        else
                        {
                            counter = 2;
                        }
                        repeat = true;
                    }
                    else
                    {
                        counter++;
                        currentByte = dataToEncode[j];
                        // Literal blocks are flushed at 127 bytes or at the end, and a byte equal
                        // to the next one is held back to start a run; at the end, [A, B, C] gives
                        // [3, A, B, C].
                        if (counter >= 127 || j == dataToEncode.Length - 1)
                        {
                            if (j != dataToEncode.Length - 1 && currentByte == dataToEncode[j + 1])
                            {
                                counter--;
                            }
                            outputByteList.Add((byte)counter);
                            for (k = 0; k < counter; k++)
                                outputByteList.Add(dataToEncode[index + k]);
                            index = j + 1;
                            counter = 0;
                            if (j != dataToEncode.Length - 1 && currentByte == dataToEncode[j + 1])
                            {index = j; counter = 1; }
                        }
                    }
                }
                else
                {
                    if (dataToEncode[j] != currentByte)
                    {
                        // A differing byte closes the run, so [A, A, A, B] emits 131, A and starts
                        // a literal at j; a last byte is emitted at once, here as 1, B.
                        outputByteList.Add((byte)(counter + 128));
                        outputByteList.Add(currentByte);
                        counter = 1;
                        index = j;
                        currentByte = dataToEncode[j];
                        if (j == dataToEncode.Length - 1)
                        {
                            outputByteList.Add((byte)1);
                            outputByteList.Add(currentByte);
                        }
                        repeat = false;
                    }
                    else
                    {
                        
                        // Runs are cut at 127 repeats, header 255; if the byte continues, repeat
                        // state stays on with counter 0 so the next equal byte counts as 1.
                        if( (counter += 1) >= 127 || j == dataToEncode.Length - 1)
                        {
                            outputByteList.Add((byte)(counter + 128));
                            outputByteList.Add(currentByte);
                            index = j + 1;
                            counter = 0;
                            repeat = false;
                            if (j != dataToEncode.Length - 1 && currentByte == dataToEncode[j + 1])
                                repeat = true;
                        }
                    }

                }
            }

            return outputByteList.ToArray();
        }
    }
}
