namespace quateza.Sdk.Utilities.Font
{
    /// <summary>
    /// A table record of a TrueType file: four tag bytes, checksum, offset and length.
    /// </summary>
    internal struct DataBlock
    {
        public byte[] Data;
        public uint Checksum;
        public uint Offset;
        public uint Length;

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
        public ushort Format;
        public ushort Count;
        public ushort StorageOffset;
    }

    /// <summary>
    /// Six 16-bit words read in a row (the offset table).
    /// </summary>
    internal struct WordSextetOne
    {
        public ushort MajorVersion;
        public ushort MinorVersion;
        public ushort NumTables;
        public ushort SearchRange;
        public ushort EntrySelector;
        public ushort RangeShift;
    }

    /// <summary>
    /// Six 16-bit words read in a row (a name record).
    /// </summary>
    internal struct WordSextetTwo
    {
        public ushort PlatformId;
        public ushort EncodingId;
        public ushort LanguageId;
        public ushort NameId;
        public ushort StringLength;
        public ushort StringOffset;
    }
}
