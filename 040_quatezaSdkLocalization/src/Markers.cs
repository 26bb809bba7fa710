using System;
using System.Collections.Generic;
using System.Linq;

namespace quateza.Sdk.Localization
{
    /// <summary>
    /// "Simple" version of the <see cref="Marker"/> class holding a
    /// single string value that is returned during localization.
    /// </summary>
    public class SimpleMarker : Marker
    {
        #region Public properties

        /// <summary>
        /// Gets or sets the string value to be returned during localization.
        /// </summary>
        public string Value { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a string representation of this <see cref="SimpleMarker"/> instance
        /// with all (nested) textual references already replaced with their respective
        /// localization values.
        /// </summary>
        /// <param name="languageLookupCallback">A callback function called for marker values
        /// with references to localization values. Parameters are:
        /// <para>* word group identifier</para>
        /// <para>* entry identifier</para>
        /// <para>* replacement values</para>
        /// </param>
        /// <returns>A string representation of the object.</returns>
        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            // The callback is ignored; the value is returned as is, including null.
            return Value;
        }

        #endregion
    }

    /// <summary>
    /// Equivalent to <see cref="string.Format(string,object[])"/>
    /// </summary>
    public class StringFormatMarker : Marker
    {
        #region Constructor

        public StringFormatMarker()
        {
            Parameters = new List<Marker>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the internal string format
        /// </summary>
        public string StringFormatValue { get; set; }

        /// <summary>
        /// Gets or sets the ordered list of parameters for the format
        /// </summary>
        public List<Marker> Parameters { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a string representation of this <see cref="StringFormatMarker"/> instance
        /// with all (nested) textual references already replaced with their respective
        /// localization values.
        /// </summary>
        /// <param name="languageLookupCallback">A callback function called for marker values
        /// with references to localization values. Parameters are:
        /// <para>* word group identifier</para>
        /// <para>* entry identifier</para>
        /// <para>* replacement values</para>
        /// </param>
        /// <returns>A string representation of the object.</returns>
        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            // Parameters are localized first, recursively, so nested markers resolve before
            // formatting.
            var parameters = Parameters.Select(mark => mark.GetLocalization(languageLookupCallback)).ToArray();
            // With no parameters the format string is returned raw, so "{{" stays doubled and
            // "{0}" stays literal instead of throwing.
            if (parameters.Length == 0)
            {
                return StringFormatValue;
            }
            try
            {
                // Extra parameters are ignored by string.Format; a placeholder index beyond the
                // count raises FormatException, caught below.
                return string.Format(StringFormatValue, parameters.ToArray());
            }
            catch (FormatException ex)
            {
                // A bad format is logged and the raw format string is returned, so callers never
                // see the exception.
                SdkLogging.Log("Could not get a string out of format: " + StringFormatValue + " with parameters: " + string.Join(", ", parameters), ex);
                return StringFormatValue;
            }

        }

        #endregion
    }

    /// <summary>
    /// "Full" version of the <see cref="Marker"/> class that is capable of
    /// supporting all the features implemented in the initial version. Operated
    /// using integer-index based syntax.
    /// </summary>
    public class TranslationMarker : Marker
    {
        #region Ctor

        public TranslationMarker()
        {
            Parameters = new List<Marker>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets a string representation of this <see cref="TranslationMarker"/> instance
        /// with all (nested) textual references already replaced with their respective
        /// localization values.
        /// </summary>
        /// <param name="languageLookupCallback">A callback function called for marker values
        /// with references to localization values. Parameters are:
        /// <para>* word group identifier</para>
        /// <para>* entry identifier</para>
        /// <para>* replacement values</para>
        /// </param>
        /// <returns>A string representation of the object.</returns>
        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            // Nested parameters are resolved before the lookup, so the callback gets plain strings
            // in list order as its replacement values.
            var parameters = Parameters.Select(mark => mark.GetLocalization(languageLookupCallback)).ToArray();
            // Null prefix or postfix counts as empty. The callback's result is used as is, and
            // this throws if the callback is null.
            return (Prefix ?? string.Empty) + languageLookupCallback(GroupIdentifier, TransUnitIdentifier, parameters) + (Postfix ?? string.Empty);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the internal group identifier, e.g. an xml parent node
        /// of the requested entry.
        /// </summary>
        /// <value>
        /// The internal parent identifier.
        /// </value>
        public string GroupIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the internal text entry group identifier, e.g. the
        /// <x>id</x> attribute of an XLIFF <trans-unit> node.
        /// </summary>
        /// <value>
        /// The internal text entry identifier.
        /// </value>
        public string TransUnitIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the parameters for replacing the placeholders in the translated
        /// string. Placeholders are for example <0>, <1>, …, which are being replaced with
        /// index based values of this property.
        /// </summary>
        /// <value>
        /// The parameters for replacing the placeholders.
        /// </value>
        public List<Marker> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the prefix used in when combining the outputs of nested items
        /// of this instance.
        /// </summary>
        /// <value>
        /// The prefix.
        /// </value>
        public string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the postfix used in when combining the outputs of nested items
        /// of this instance.
        /// </summary>
        /// <value>
        /// The postfix.
        /// </value>
        public string Postfix { get; set; }

        #endregion
    }
}
