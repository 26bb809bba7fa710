/*
 * Declares reading of an XML element's content as boolean, date-time, double, enum, integer or
 * string, with a plain form and a nullable-or-default form for each typed value.
 */
using System;
using System.Xml.Linq;

namespace quatevio.Common.Xml.Parsing
{
    public interface IXElementParser
    {
        bool GetBool(XElement xElement, bool? defaultValue = default);
        bool? GetNullableBoolOrDefault(XElement xElement, bool? defaultValue = default);
        /// <summary>
        /// The date-time readers take the expected format string, and this plain form has no
        /// default value.
        /// </summary>
        DateTime GetDateTimeUtc(XElement xElement, string dateTimeFormat);
        DateTime? GetNullableDateTimeUtcOrDefault(XElement xElement, string dateTimeFormat, DateTime? defaultValue = default);
        double GetDouble(XElement xElement, double? defaultValue = default);
        double? GetNullableDoubleOrDefault(XElement xElement, double? defaultValue = default);
        TEnum GetEnum<TEnum>(XElement xElement, TEnum? defaultValue = default) where TEnum : struct;
        TEnum? GetNullableEnumOrDefault<TEnum>(XElement xElement, TEnum? defaultValue = default) where TEnum : struct;
        int GetInt(XElement xElement, int? defaultValue = default);
        int? GetNullableIntOrDefault(XElement xElement, int? defaultValue = default);
        string GetStringOrDefault(XElement xElement, bool optional = true, string defaultValue = default);
    }
}
