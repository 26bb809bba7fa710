using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if a provided sub-parent name is not known.
    /// </summary>
    public class TranslationSubParentKeyException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TranslationSubParentKeyException"/> type.
        /// </summary>
        /// <param name="subParentKey">The unknown sub-parent.</param>
        /// <param name="parentKey">The name of the parent.</param>
        /// <param name="message">A user-readable message.</param>
        public TranslationSubParentKeyException(string subParentKey, string parentKey, string message)
            : base(string.Format("{0} Unknown (or empty) translation sub-parent key \"{2}\" for sub-parent \"{1}\".", message, parentKey, subParentKey))
        {
            // The lookup passes lower-cased keys. The parsing code raises this only for a
            // duplicate sub-parent, with the keys already lower-cased.
            ParentKey = parentKey;
            SubParentKey = subParentKey;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the parent causing this exception.
        /// </summary>
        public string ParentKey { get; set; }

        /// <summary>
        /// Gets or sets the sub-parent causing this exception.
        /// </summary>
        public string SubParentKey { get; set; }

        #endregion
    }
}
