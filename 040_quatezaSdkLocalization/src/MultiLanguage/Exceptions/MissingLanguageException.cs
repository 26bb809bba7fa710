using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if no translation is available for a language.
    /// </summary>
    public class MissingLanguageException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MissingLanguageException"/> type.
        /// </summary>
        /// <param name="message">A user-readable message.</param>
        public MissingLanguageException(string message)
            : base(message)
        {
        }
    }
}
