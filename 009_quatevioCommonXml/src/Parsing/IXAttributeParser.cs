/*
 * Declares reading of a single XML attribute as text, boolean, double, integer or enum, each
 * taking an optional default value.
 */
using System.Xml.Linq;

namespace quatevio.Common.Xml.Parsing
{
    public interface IXAttributeParser
    {
        string GetValueOrDefault(XAttribute xAttribute, bool optional = true, string defaultValue = default);
        /// <summary>
        /// The typed getters return plain values, while the OrDefault forms return nullable ones.
        /// </summary>
        bool GetBool(XAttribute xAttribute, bool? defaultValue = default);
        bool? GetBoolOrDefault(XAttribute xAttribute, bool? defaultValue = default);
        double GetDouble(XAttribute xAttribute, double? defaultValue = default);
        double? GetDoubleOrDefault(XAttribute xAttribute, double? defaultValue = default);
        TEnum? GetEnumOrDefault<TEnum>(XAttribute xAttribute, TEnum? defaultValue = null) where TEnum : struct;
        int GetInt(XAttribute xAttribute, int? defaultValue = null);
        int? GetIntOrDefault(XAttribute xAttribute, int? defaultValue = null);
    }
}
