/*
 * Holds an identifier, two flags and an XML document. The constructor assigns them through private
 * setters and only the getters are public, so nothing outside the class can change them. The
 * document is kept as a reference, so edits made to it elsewhere show through GetDocument.
 */
using System.Xml;

internal sealed class DocumentInfo
{
    private string identifier;
    private bool isTimestamped;
    private bool isLongTerm;
    private XmlDocument document;

    public DocumentInfo(string identifier, bool isTimestamped, bool isLongTerm, XmlDocument document)
    {
        SetIdentifier(identifier);
        SetIsTimestamped(isTimestamped);
        SetIsLongTerm(isLongTerm);
        SetDocument(document);
    }

    public string GetIdentifier()
    {
        return identifier;
    }

    private void SetIdentifier(string value)
    {
        identifier = value;
    }

    public bool GetIsTimestamped()
    {
        return isTimestamped;
    }

    private void SetIsTimestamped(bool value)
    {
        isTimestamped = value;
    }

    public bool GetIsLongTerm()
    {
        return isLongTerm;
    }

    private void SetIsLongTerm(bool value)
    {
        isLongTerm = value;
    }

    public XmlDocument GetDocument()
    {
        return document;
    }

    private void SetDocument(XmlDocument value)
    {
        document = value;
    }
}
