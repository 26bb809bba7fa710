/*
 * Carries the URI text read from a link's URI action.
 */
using System;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public class LinkTargetHyperlink : ILinkTarget
    {
        #region Properties

        /// <summary>
        /// Reference to website
        /// </summary>
        public string Uri { get; set; }

        #endregion
    }
}
