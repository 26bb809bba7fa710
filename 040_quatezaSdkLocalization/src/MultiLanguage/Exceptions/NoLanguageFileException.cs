using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if an xml document is no language file.
    /// </summary>
    public class NoLanguageFileException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="NoLanguageFileException"/> type.
        /// </summary>
        /// <param name="message">A user-readable message.</param>
        public NoLanguageFileException(string message)
            : base(message)
        {
        }
    }
}
