namespace quateza.Sdk.PdfNetUtilities
{
    /// <summary>
    ///Contains information for PDFTron TypewriterAnnotation.
    /// </summary>
    public class TypewriterAnnotationInformation : AnnotationInformation
    {
        #region Properties
        /// <summary>
        /// Null until assigned. Empty or null text is stored unchanged.
        /// </summary>
        private string m_Text;
        /// <summary>
        ///Text to be displayed in TypewriterAnnotation.
        /// </summary>
        public string Text
        {
            get { return m_Text; }

            set { m_Text = value; }
        }
        #endregion
    }
}
