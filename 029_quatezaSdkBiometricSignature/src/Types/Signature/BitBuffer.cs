using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class BitBuffer
    {
        private int[] _vals;
        private int _bitsWritten;
        private byte[] _buff;
        private int _byteCount;
        private int _numBitsPacked;

        /// <summary>
        /// The mask is applied after the shift, so a negative value still yields its top 8 bits.
        /// For example, -2 (0xFFFE) gives 0xFF.
        /// </summary>
        public static byte HiByte(short word)
        {
            short sTemp = word;
            sTemp = (short) ((sTemp & 0xFF00) >> 8);
            byte bVal = (byte) sTemp;
            return bVal;
        }

        public static byte LoByte(short word)
        {
            short sTemp = word;
            byte bVal = (byte) (sTemp & 0xFF);
            return bVal;
        }

        /// <summary>
        /// _byteCount is shared by AddVal, GetNextLetter and Pack. Call ResetIndex between uses,
        /// and Init must have sized _vals first.
        /// </summary>
        public void AddVal(int b)
        {
            _vals[_byteCount++] = b;
        }

        /// <summary>
        /// This reads 7 bits from each stored value and rebuilds 8-bit letters with the lowest bit
        /// first, matching the 7-bit grouping used when packing. It moves forward through the
        /// shared _byteCount.
        /// </summary>
        public int GetNextLetter()
        {
            int n;
            int retLetter = 0;
            for(int i = 0; i < 8; i++)
            {
                n = ((_vals[_byteCount] >> _bitsWritten) & 1) != 0 ? 1 : 0;

                _bitsWritten++;
                if(_bitsWritten == 7)
                {
                    _bitsWritten = 0;
                    _byteCount++;
                }

                n = 0xFF & n << i;
                retLetter = retLetter | n;
            }

            retLetter = 0xFF & retLetter;
            return retLetter;
        }

        public void Init(int sz)
        {
            _vals = new int[sz];
        }


        /// <summary>
        /// Each packet becomes 7 bytes (X, Y, pressure and time delta) behind a 2-byte count. The
        /// bits are packed 7 to an output byte, so 56 bits fill exactly 8 bytes per packet. The
        /// extra 8 bytes hold the count and the final partial byte. For example, 10 packets give 16
        /// + 560 = 576 bits, which is about 83 bytes in an 88-byte buffer.
        /// </summary>
        public string Pack(SignaturePacket[] pkt)
        {
            _numBitsPacked = 0;
            _buff = new byte[(pkt.Length + 1) * 8];
            int i;
            byte b;
            string retVal;
            int tm;
            int prevTm;

            short s = (short)pkt.Length;
            PackByte(HiByte(s));
            PackByte(LoByte(s));
            prevTm = 0;
            try
            {
                for(i = 0; i < pkt.Length; i++)
                {
                    SignaturePacket thePkt = pkt[i];
                    // The base time is taken from the first packet with a non-zero time and then
                    // kept, so every time is relative to that packet. For example, times 1000,
                    // 1010 and 1025 are written as 0, 10 and 25.
                    if(prevTm == 0)
                    {
                        prevTm = thePkt.Time;
                    }

                    tm = thePkt.Time - prevTm;

                    // X, Y and the time delta are cut to 16 bits and the pressure to 8 bits.
                    // Larger values lose their upper bits.
                    PackByte(HiByte((short)thePkt.X));
                    PackByte(LoByte((short)thePkt.X));

                    PackByte(HiByte((short)thePkt.Y));
                    PackByte(LoByte((short)thePkt.Y));
                    PackByte((byte)(thePkt.Pressure));
                    PackByte(HiByte((short)tm));
                    PackByte(LoByte((short)tm));
                }
            }
            catch
            {
                throw new Exception("Database error");
            }

            retVal = "";
            // The range runs up to and including _byteCount so that the partly filled last byte is
            // emitted. Each byte becomes two letters counted from 'A'.
            for(i = 0; i <= _byteCount; i++)
            {
                b = _buff[i];
                retVal += ((char)(65 + (b & 0xF))).ToString();
                retVal += ((char)(65 + ((b & 0x70) >> 3))).ToString();
            }

            return retVal;
        }

        public void ResetIndex()
        {
            _byteCount = 0;
        }

        public void SetVal(int i, int b)
        {
            _vals[i] = b;
        }

        /// <summary>
        /// Each buffer byte carries 7 data bits, lowest first, with bit 7 always set. The next byte
        /// is seeded with 128 so that it also has the marker bit.
        /// </summary>
        private void AddBitToByte(byte b)
        {
            b <<= _numBitsPacked;
            _buff[_byteCount] |= b;
            _numBitsPacked++;
            if(_numBitsPacked == 7)
            {
                _buff[_byteCount] |= 128;
                _numBitsPacked = 0;
                _byteCount++;
                _buff[_byteCount] = 128;
            }
        }

        private void PackByte(byte by)
        {
            byte mask = 1;
            int i;
            byte b = by;
            for(i = 0; i < 8; i++)
            {
                AddBitToByte((byte)(b & mask));
                b >>= 1;
            }
        }
    }
}
