/*
 * Bundles a default value, a string-to-ParseResult parser, and an Optional flag that starts true.
 */
using System;

namespace quatevio.Common.Xml.String
{
    public class ValueOptions<T>
    {
        public T DefaultValue { get; set; }

        public Func<string, ParseResult<T>> ParseFunction { get; set; }

        public bool Optional { get; set; } = true;
    }
}
