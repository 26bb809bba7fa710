/*
 * Exception that carries the parent key of a translation entry. The message is the given text
 * followed by " [" and the key, so "Missing" with key "menu" gives "Missing [menu".
 */
#region

using System;

#endregion

namespace quateza.Sdk.Utilities.MultiLanguage.Exceptions
{
    public class TranslationParentKeyException : ApplicationException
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

        #endregion

        #region Constructors

        public TranslationParentKeyException(string parentKey, string message)
            : base(message + " [" + parentKey)
        {
            ParentKey = parentKey;
        }

        #endregion
    }
}
