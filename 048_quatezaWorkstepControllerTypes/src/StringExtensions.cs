namespace quateza.WorkstepController.Types
{
    internal static class StringExtensions
    {
        /// <summary>
        /// The text with the XML special characters escaped; null stays null.
        /// </summary>
        public static string XmlEncoded(this string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
