using System.Xml;

/// <summary>
/// Carries the values of an older global configuration into the current one.
/// </summary>
/// <seealso cref="ConfigFileMerger" />
sealed class XmlConfigMerger : ConfigFileMerger
{
    public XmlConfigMerger(string p_RawData) : base(p_RawData)
    {
    }

    protected override string GetVersionXPath()
    {
        return SIGNificantConfigConstants.NODE_PATH_VERSION;
    }

    protected override void MergeDocuments(string oldVersion, XmlDocument oldDocument, XmlDocument currentDocument)
    {
        MergeNode(currentDocument.DocumentElement, oldDocument);
    }
}
