using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Class for AttachmentFields
  /// </summary>
  public class AttachmentFields : ConfigElement
  {
    /// <summary>
    /// The name of the XML Element
    /// </summary>
    public const string XmlRoot = "attachmentFields";

    /// <summary>
    /// Lazily parsed content of the element
    /// </summary>
    private LazyElement<AttachmentFieldsImplementation> _lazyElement;

    /// <summary>
    /// Default constructor
    /// </summary>
    public AttachmentFields()
    {
      _lazyElement = new LazyElement<AttachmentFieldsImplementation>();
    }

    /// <summary>
    /// An AttachmentField
    /// </summary>
    public List<AttachmentField> AttachmentList
    {
      // Reading or writing the list forces the lazy parse of the stored XML element.
      get { return _lazyElement.Value.AttachmentList; }
      set { _lazyElement.Value.AttachmentList = value; }
    }

    /// <summary>
    /// Creates the attachment fields from an xml element, parsed on first access
    /// </summary>
    public static AttachmentFields FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
    {
      // The object is created even when root is null; LazyElement decides how to handle it.
      // allowUpdatingFromDocumentField is ignored.
      var attachmentFields = new AttachmentFields
      {
        _lazyElement = new LazyElement<AttachmentFieldsImplementation>(root)
      };
      return attachmentFields;
    }

    /// <summary>
    /// Write this element and its content to xml
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="outputDefinition"></param>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      // Writing goes through the lazy element, which may write without a parse if the list was
      // never touched.
      _lazyElement.AppendToDocument(writer, outputDefinition);
    }
  }
}
