namespace quateza.Sdk.Utilities.Font
{
    /// <summary>
    /// A table record of a TrueType file: four tag bytes, checksum, offset (Salt) and length (Flags).
    /// </summary>
    internal struct DataBlock
    {
        public byte[] Data;
        public uint Checksum;
        public uint Salt;
        public uint Flags;

        public void InitializeData()
        {
            Data = new byte[4];
        }
    }

    /// <summary>
    /// Three 16-bit words read in a row (the name table header).
    /// </summary>
    internal struct WordTriple
    {
        public ushort Part1;
        public ushort Part2;
        public ushort Part3;
    }

    /// <summary>
    /// Six 16-bit words read in a row (the offset table).
    /// </summary>
    internal struct WordSextetOne
    {
        public ushort Part1;
        public ushort Part2;
        public ushort Part3;
        public ushort Part4;
        public ushort Part5;
        public ushort Part6;
    }

    /// <summary>
    /// Six 16-bit words read in a row (a name record).
    /// </summary>
    internal struct WordSextetTwo
    {
        public ushort Part1;
        public ushort Part2;
        public ushort Part3;
        public ushort Part4;
        public ushort Part5;
        public ushort Part6;
    }
}
