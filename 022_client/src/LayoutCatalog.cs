using System.Xml;

/// <summary>
/// The layouts of one layouts document: NoteGraphicsTemplate elements under its root, named by
/// their "name" attribute.
/// </summary>
internal sealed class LayoutCatalog
{
    private readonly XmlDocument layouts;

    public LayoutCatalog(XmlDocument layouts)
    {
        this.layouts = layouts;
    }

    /// <summary>
    /// The layout of the given name; null when the document has none of that name.
    /// </summary>
    public SealTemplate GetLayout(string name)
    {
        if (layouts.DocumentElement == null)
            return null;
        foreach (XmlElement layout in layouts.DocumentElement.SelectNodes("NoteGraphicsTemplate"))
            if (layout.GetAttribute("name") == name)
                return new SealTemplate(layout);
        return null;
    }
}
