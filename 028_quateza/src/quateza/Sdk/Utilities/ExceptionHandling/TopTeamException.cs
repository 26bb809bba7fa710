/*
 * Defines an exception whose title and message text are looked up by error id in translations
 * loaded once from English and Japanese XML resources. A static language code, "en" by default and
 * shared by every instance, selects which translation is used. If a lookup fails with one of five
 * known translation-miss exceptions, the text falls back to the error id; any other failure is
 * rethrown.
 */
using System;
using System.Diagnostics;
using quateza.Sdk.Utilities.MultiLanguage;

namespace quateza.Sdk.Utilities.ExceptionHandling
{

    public class TopTeamException : ApplicationException
    {
        #region private variables

        /// <summary>
        /// Shared by every instance and filled only once, in the static constructor.
        /// </summary>
        private static readonly Translations mTranslations;
        private string mErrorId;
        /// <summary>
        /// Static, so changing it affects lookups for every instance, including exceptions that
        /// already exist.
        /// </summary>
        private static string mLanguageShortIso;

        #endregion

        #region constructor

        // .ctor
        static TopTeamException()
        {
            LanguageShortIso = "en";
            mTranslations = new Translations();
            mTranslations.AddTranslation(SdkResources.GetXml(SdkConstants.ErrorResourceNameEn));
            mTranslations.AddTranslation(SdkResources.GetXml(SdkConstants.ErrorResourceNameJa));
        }

        #endregion

        #region properties

        public string ErrorId { get { return mErrorId; } }

        private void SetErrorId(string errorId)
        {
            mErrorId = errorId;
        }

        public static string LanguageShortIso
        {
            get { return mLanguageShortIso; }
            set { mLanguageShortIso = value; }
        }

        /// <summary>
        /// Looked up again on each access, so it reflects the current LanguageShortIso.
        /// </summary>
        public string Title
        {
            [DebuggerStepThrough]
            get { return GetTitle(ErrorId); }
        }

        #endregion

        #region static private methods

        /// <summary>
        /// Looks up the Message entry for errorId. If the translation is missing, it uses
        /// defaultMessage, or "(id)" when that is empty. With errorId "E1", text "Bad {0}" and args
        /// ["x"], the result is "E1 (Bad x)".
        /// </summary>
        private static string GetMessage(string errorId, string defaultMessage, object[] args)
        {
            string message;
            try
            {
                message = mTranslations.GetTextEntry(LanguageShortIso, SdkConstants.Error, SdkConstants.Message, SdkConstants.EnvelopeNameTrustedPkiService, errorId);
            }
            catch (Exception ex)
            {
                if ((ex is Utilities.MultiLanguage.Exceptions.MissingLanguageException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationCategoryKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationNameKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationParentKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationSubParentKeyException))
                {
                    message = string.IsNullOrEmpty(defaultMessage) ? string.Format("({0})", errorId) : defaultMessage;
                }
                else
                {
                    throw;
                }
            }
            // string.Format runs only when args are supplied, so braces in text passed without
            // args are kept literally.
            return string.Format("{0} ({1})", errorId, (args != null && args.Length > 0) ? string.Format(message, args) : message);
        }

        /// <summary>
        /// Looks up the Title entry in the same way as GetMessage. A found title gives "E1
        /// (Title)", but a missing one returns just "(E1)", without the id prefix.
        /// </summary>
        private static string GetTitle(string errorId)
        {
            string title;
            try
            {
                title = mTranslations.GetTextEntry(LanguageShortIso, SdkConstants.Error, SdkConstants.Title, SdkConstants.EnvelopeNameTrustedPkiService, errorId);
            }
            catch (Exception ex)
            {
                if ((ex is Utilities.MultiLanguage.Exceptions.MissingLanguageException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationCategoryKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationNameKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationParentKeyException)
                    || (ex is Utilities.MultiLanguage.Exceptions.TranslationSubParentKeyException))
                {
                    return string.Format("({0})", errorId);
                }
                else
                {
                    throw;
                }
            }            
            return string.Format("{0} ({1})", errorId, title);
        }

        #endregion


    }
}
