namespace quateza.Sdk.PdfNetUtilities
{
    /// <summary>
    /// List of true type fonts supported by the SDK
    /// </summary>
    public enum SupportedTrueTypeFonts
    {
        /// <summary>
        ///  Arial true type font
        /// </summary>
        Arial,

        /// <summary>
        ///  Courier true type font
        /// </summary>
        Courier,

        /// <summary>
        ///  Times true type font
        /// </summary>
        Times,

        /// <summary>
        /// DroidSerif true type font
        /// </summary>
        DroidSerif,

        /// <summary>
        /// DroidSansMono true type font
        /// </summary>
        DroidSansMono,

        /// <summary>
        /// DroidSans true type font
        /// </summary>
        DroidSans,
    }
}
