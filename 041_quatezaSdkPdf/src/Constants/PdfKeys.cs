namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Stands in for the missing key class of the signature writer. The names are those of the PDF
    /// signature dictionary (ISO 32000-1, 12.8.1), taken from <see cref="PdfConstants"/>.
    /// </summary>
    internal static class PdfKeys
    {
        public const string Annots = PdfConstants.PdfNameAnnots;
        public const string Ap = PdfConstants.PdfNameAppearance;
        public const string V = PdfConstants.PdfNameV;
        public const string Filter = PdfConstants.PdfNameFilter;
        public const string SubFilter = PdfConstants.PdfNameSubFilter;
        public const string Subtype = PdfConstants.PdfNameSubtype;
        public const string Contents = PdfConstants.PdfNameContents;
        public const string ByteRange = PdfConstants.PdfNameByteRange;
        public const string AdobePpkLite = PdfConstants.PdfNameAdobePpkLite;
        public const string AdbePkcs7Detached = PdfConstants.PdfNameFilterDetached;
        public const string AdbePkcs7Sha1 = PdfConstants.PdfNameFilterSha1;

        /// <summary>
        /// The ByteRange array as it is written over the placeholder, brackets included.
        /// </summary>
        public const string ByteRangeValue = "[{0} {1} {2} {3}]";
        public const string OpenBracket = "[";
        public const string CloseBracket = "]";
        public const string LessThan = "<";
        public const string GreaterThan = ">";
    }
}
