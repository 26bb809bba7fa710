/*
 * Represents a composite format template whose parameters are themselves markers. Localizing it
 * localizes every parameter first, then fills the template with string.Format, and falls back to
 * the raw template on error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace quateza.Sdk.Localization
{
    public class StringFormatMarker : Marker
    {
        public StringFormatMarker()
        {
            this.Parameters = new List<Marker>();
        }

        public string StringFormatValue { get; set; }
        public List<Marker> Parameters { get; set; }

        public override string GetLocalization(Func<string, string, string[], string> languageLookupCallback)
        {
            var parameters = this.Parameters.Select(i => i.GetLocalization(languageLookupCallback)).ToArray();
            // With no parameters the template is returned untouched, so placeholders such as "{0}"
            // stay as literal text.
            if (parameters.Length == 0)
            {
                return this.StringFormatValue;
            }

            try
            {
                return string.Format(this.StringFormatValue, parameters.ToArray());
            }
            catch (FormatException exception)
            {
                // A template that asks for more arguments than it is given, for example "{0} {1}"
                // with one parameter, is logged and returned unformatted.
                SdkLogging.Log("Do not get solution for error of template parsing: " + this.StringFormatValue + ". Template strings: " + String.Join("; ", parameters), exception);
                return this.StringFormatValue;
            }
        }
    }
}
