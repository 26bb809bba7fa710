using System.Xml;
using quateza.Sdk.Utilities.Xml;

/// <summary>
/// Configuration wrapper for SIGNificant Client settings.
/// </summary>
/// <seealso cref="ConfigFileMerger" />
sealed class XmlNodeReplacer : ConfigFileMerger
{
    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="XmlNodeReplacer"/> class.
    /// </summary>
    /// <param name="p_RawData">The raw configuration data.</param>
    public XmlNodeReplacer(string p_RawData) : base(p_RawData)
    {
    }
    #endregion

    #region ConfigFileMerger override

    /// <summary>
    /// Gets the default config.
    /// </summary>
    protected override string GetVersionXPath()
    {
        return SIGNificantClient.DEFAULT_CONFIG_NAME;
    }

    /// <summary>
    /// Merges the custom configuration with the default one.
    /// </summary>
    /// <param name="configDataTablet">The configuration version.</param>
    /// <param name="p_DefaultRawData">The default raw data.</param>
    /// <param name="p_CustomRawData">The custom raw data.</param>
    protected override void MergeDocuments(string configDataTablet, XmlDocument p_DefaultRawData, XmlDocument p_CustomRawData)
    {
        // Configurations at or below the tablet activation version are left unchanged.
        if (IsVersionAtMost(configDataTablet, (string) SIGNificantConfigConstants.ACTIVATE_TABLET))
        {
            return;
        }

        // System tablet handling
        XmlNode customUnitNode = p_CustomRawData.SelectSingleNode(SIGNificantConfigConstants.NODE_PATH_SYSTEM_DEVICE_DETECTION);
        XmlNode sdnode = p_DefaultRawData.SelectSingleNode(SIGNificantConfigConstants.NODE_PATH_SYSTEM_DEVICE_DETECTION);

        // The merge is skipped unless both documents have the device detection node and the custom
        // one has a parent.
        if (customUnitNode == null || sdnode == null || customUnitNode.ParentNode == null ||
            sdnode.ParentNode == null)
        {
            return;
        }
        XmlNode parent = customUnitNode.ParentNode;
        // handle it special
        parent.RemoveChild(customUnitNode);
        // The custom device detection node is replaced by a deep copy of the default one, appended
        // as the parent's last child; ImportNode is needed because the node belongs to another
        // document.
        parent.AppendChild(p_CustomRawData.ImportNode(sdnode, true));
    }
    #endregion
}
