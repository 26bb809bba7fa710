using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if a provided text name is not known.
    /// </summary>
    public class TranslationNameKeyException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TranslationNameKeyException"/> type.
        /// </summary>
        /// <param name="nameKey">The unknown text name.</param>
        /// <param name="categoryKey">The name of the related category.</param>
        /// <param name="subParentKey">The name of the related sub-parent.</param> 
        /// <param name="parentKey">The name of the related parent.</param>
        /// <param name="message">A user-readable message.</param>
        public TranslationNameKeyException(string nameKey, string categoryKey, string subParentKey, string parentKey, string message)
            : base(string.Format(Quateza.Sdk.Localization_NetStandard.Resources.TranslationNameKeyException_, message, parentKey, subParentKey, categoryKey, nameKey))
        {
            // The keys are stored as passed. GetTextEntry and FromXml pass lower-cased values, so
            // a handler sees the normalized key, not the caller's original casing.
            ParentKey = parentKey;
            CategoryKey = categoryKey;
            NameKey = nameKey;
            SubParentKey = subParentKey;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the category causing this exception.
        /// </summary>
        public string CategoryKey { get; set; }

        /// <summary>
        /// Gets or sets the name causing this exception.
        /// </summary>
        public string NameKey { get; set; }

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
