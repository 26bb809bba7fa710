using System;

namespace quateza.Sdk.Localization.MultiLanguage.Exceptions
{
    /// <summary>
    /// Exception to be thrown if a provided category name is not known.
    /// </summary>
    public class TranslationCategoryKeyException : ApplicationException
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TranslationCategoryKeyException"/> type.
        /// </summary>
        /// <param name="categoryKey">The unknown category.</param>
        /// <param name="subParentKey">The name of the related sub-parent.</param> 
        /// <param name="parentKey">The name of the related parent.</param>
        /// <param name="message">A user-readable message.</param>
        public TranslationCategoryKeyException(string categoryKey, string subParentKey, string parentKey, string message)
            : base(string.Format(Quateza.Sdk.Localization_NetStandard.Resources.TranslationCategoryKeyException_, message, parentKey, subParentKey, categoryKey))
        {
            // The keys are stored as given; lookups pass them already lower-cased, so they match
            // the dictionary keys rather than the caller's spelling.
            ParentKey = parentKey;
            CategoryKey = categoryKey;
            SubParentKey = subParentKey;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the category causing this exception.
        /// </summary>
        public string CategoryKey { get; set; }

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
