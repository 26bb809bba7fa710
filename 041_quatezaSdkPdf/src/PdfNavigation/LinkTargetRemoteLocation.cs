namespace quateza.Sdk.Pdf.PdfNavigation
{
    /// <summary>
    /// Target in another file addressed by an explicit position.
    /// </summary>
    public class LinkTargetRemoteLocation : ILinkTargetRemote, ILinkTarget, ILinkLocation
    {
        #region Properties
        /// <summary>
        /// location of the link target on this page / document
        /// </summary>
        public TargetPosition TargetPosition { get; set; }

        /// <summary>
        /// File path from the F entry, or empty when absent.
        /// </summary>
        public string DocumentName { get; set; }
        #endregion
    }
}
