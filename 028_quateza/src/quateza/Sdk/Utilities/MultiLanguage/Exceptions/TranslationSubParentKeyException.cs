/*
 * Exception that carries the parent and subparent keys of a translation entry. Translation raises
 * it for a duplicate or missing subparent key. The constructor takes the subparent before the
 * parent, but the message lists the parent first, so "Missing" with parent "menu" and subparent
 * "file" gives "Missing [menu]-[file]".
 */
#region

using System;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage.Exceptions
{
    public class TranslationSubParentKeyException : ApplicationException
    {
        #region Properties

        public string ParentKey
        {
            get
            {
                return this.parentKey;
            }
            set
            {
                this.parentKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string parentKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        public string SubParentKey
        {
            get
            {
                return this.subParentKey;
            }
            set
            {
                this.subParentKey = value;
            }
        }

#pragma warning disable CA2235 // Mark all non-serializable fields
        private string subParentKey;
#pragma warning restore CA2235 // Mark all non-serializable fields

        #endregion

        #region Constructors

        public TranslationSubParentKeyException(string subParentKey, string parentKey, string message)
            : base(string.Format("{0} [{1}]-[{2}]", message, parentKey, subParentKey))
        {
            ParentKey = parentKey;
            SubParentKey = subParentKey;
        }

        #endregion
    }
}
