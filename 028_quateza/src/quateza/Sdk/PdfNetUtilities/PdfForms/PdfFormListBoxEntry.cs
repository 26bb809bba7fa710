using System;
using System.Collections.Generic;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    ///   Represents a single entry of a list box PdfForm item
    /// </summary>
    public class PdfFormListBoxEntry
    {
        /// <summary>
        ///   the particular item in a list
        /// </summary>
        /// <remarks>
        ///   the Key represents the value which is set in the XFDF document
        ///   the Value represents the viewable value printed in the list box
        /// </remarks>
        public KeyValuePair<String, String> ListBoxEntry { get; set; }

        /// <summary>
        ///   flag if list item is selected
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
