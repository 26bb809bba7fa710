using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Converters;

/// <summary>
/// Configuration wrapper with a special converter for double values.
/// </summary>
/// <seealso cref="ClientConfigFile" />
sealed class XmlConfigWithDouble : ClientConfigFile
{
    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="XmlConfigWithDouble" /> class.
    /// </summary>
    /// <param name="p_RawData">The raw data of the configuration document.</param>
    public XmlConfigWithDouble(XmlDocument p_RawData) : base(p_RawData)
    {
        // Special handling of this specific data type.
        base.RemoveConverter(typeof(double));
        // The default double converter is removed before the custom one is added, so only
        // DoubleConverter handles double values.
        base.AddConverter<double>(new DoubleConverter());
    }
    #endregion
}
