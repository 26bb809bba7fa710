/*
 * Packs signature packets into a letter string, and separately reads bytes back from an int array
 * filled by Init, AddVal and SetVal. Pack writes the packet count, then for each packet its X, Y,
 * pressure and time relative to an earlier packet. Each byte is spread bit by bit, seven bits per
 * packed byte, and every packed byte becomes two letters. Pack and the reading methods share the
 * index field, and Pack does not reset it; ResetIndex sets it back to zero.
 */
using System;
using quateza.Sdk.Certification;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class BitBuffer
    {
      private int[] values;
      private int readBit;
      private byte[] packed;
      private int index;
      private int writeBit;

        /// <summary>
        /// Returns bits 8 to 15 of the word, so 0x1234 gives 0x12.
        /// </summary>
        public static byte HiByte(short word)
        {
            var val = word;
            var b = (byte) ((val & 0xFF00) >> 8);

            return b;
        }

        /// <summary>
        /// The cast keeps only the low 8 bits, so 0x1234 gives 0x34.
        /// </summary>
        public static byte LoByte(short word)
        {
            var val = word;
            var b = (byte) val;
            return b;
        }

        public void AddVal(int b)
        {
            var ind = this.index;
            this.values[ind] = b;
            this.index = ind + 1;
        }

        /// <summary>
        /// Builds one byte, least significant bit first, from bits 0 to 6 of the current values
        /// entry. After 7 bits it moves to the next entry, so a byte can span two entries.
        /// </summary>
        public int GetNextLetter()
        {
            int returnCode;
            var _by = 0;
            for (var i1 = 0; i1 < 8; i1++)
            {
                returnCode = ((this.values[(this.index)] & (1 << this.readBit)) == 0) ? 0 : 1;
                this.readBit++;
                if (this.readBit == 7)
                {
                    this.readBit = 0;
                    this.index++;
                }
                returnCode = ((255) & (returnCode << i1));
                _by = _by | returnCode;
            }
            return (255) & _by;
        }

        public void Init(int sz)
        {
          this.values = new int[sz];
        }

        public string Pack(SignaturePacket[] pkt)
        {
          this.writeBit = 0;
          // Each packet adds 7 bytes (56 bits), which fill 8 packed bytes at 7 bits each. The
          // header's 16 bits need 3 bytes, which fit in the extra 8.
          packed = new byte[(pkt.Length + 1)*8];
            var returnCode = string.Empty;

        
            var prevtime = 0;
            var hp = (short) pkt.Length;

            PushByte(HiByte(hp));
            
            PushByte(LoByte(hp));

            try
            {
                for (var i = 0; i < pkt.Length; i++)
                {
                    var sp = pkt[i];
                    // Times are relative to the first nonzero time seen; while prevtime is still
                    // 0, each packet's time becomes the new base.
                    if (prevtime == 0)
                    {
                        prevtime = sp.Time;
                    }
                    var time = sp.Time - prevtime;

                    PushByte(HiByte((short)sp.X));
                    PushByte(LoByte((short)sp.X));

                    PushByte(HiByte((short)sp.Y));
                    PushByte(LoByte((short)sp.Y));

                    PushByte((byte)(sp.Pressure));
                    PushByte(HiByte((short)time));
                    PushByte(LoByte((short)time));
                }
            }
            catch
            {
                // Any exception in the loop is replaced by a new Exception with a cached message.
                throw new Exception(StringResourceCache.GetCachedString(-1440394024));
            }

           
         
            // The loop runs up to index inclusive, so the partly filled last byte is also emitted.
            for (var i = 0; i <= this.index; i++)
            {
                var nByte = this.packed[i];
                // Two letters per byte counted from 'A'. The low nibble gives 'A' to 'P', and bits
                // 4 to 6 shifted by 3 give even steps, so 0x95 gives 'F' then 'C'. Bit 7 is not
                // encoded.
                returnCode += (char)(0x41 + (nByte & 0x0F));

                returnCode += (char)(0x41 + ((nByte & 0x70) >> 3));
            }

            return returnCode;
        }

        public void ResetIndex()
        {
           this.index = 0;
        }

        public void SetVal(int i, int b)
        {
            this.values[i] = b;
        }

        private void PushBit(byte a2) {
            // Bits go in at positions 0 to 6. After the seventh, the byte gets its high bit set
            // and the next byte starts out as 128.
            a2 = (byte) (a2 <<  writeBit);
            
            this.packed[this.index] |= a2;
            this.writeBit++;
            if (this.writeBit == 7) 
            {
                this.packed[this.index] |= (byte)128;
                
                this.writeBit = 0;
                this.index++;
                this.packed[this.index] = (byte)128;
            }
        }

        private void PushByte(byte a) {
            var mask = a;
            // Pushes the byte's bits from least to most significant.
            for (var idx = 0; idx < 8; idx++) 
            {
                this.PushBit((byte) ((int) (mask) & 1));
                mask = (byte) (((int) mask) >> 1);
            }
        }
    }
}
