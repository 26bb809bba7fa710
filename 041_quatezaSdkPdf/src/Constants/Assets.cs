namespace quateza.Sdk.Resource
{
    /// <summary>
    /// Names of the SDK resources the PDF writer draws (read through SdkResources).
    /// </summary>
    internal static class Assets
    {
        /// <summary>
        /// Content stream of the paperclip icon.
        /// </summary>
        public const string paperclip = "paperclip";
    }
}
