using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if a provided parent name is not known.
    /// </summary>
    public class TranslationParentKeyException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TranslationParentKeyException"/> type.
        /// </summary>
        /// <param name="parentKey">The unknown parent.</param>
        /// <param name="message">A user-readable message.</param>
        public TranslationParentKeyException(string parentKey, string message)
            : base(message + " Unknown (or empty) translation parent key \"" + parentKey)
        {
            // Both parsing (duplicate parent) and lookup (unknown parent) raise this, so the
            // message argument tells the two apart.
            ParentKey = parentKey;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the parent causing this exception.
        /// </summary>
        public string ParentKey { get; set; }

        #endregion
    }
}
