/*
 * Recognises attribute values that start with ##file## or ##fileb64## and attaches
 * FileSelectorEditor to them, with no type converter. The text after the marker becomes the dialog
 * filter, and the marker decides whether the editor stores a path or Base64 file content.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  /// <summary>
  /// Values provider to handle FileSelector-Files
  /// </summary>
  public class FileSelectorValuesProvider : AbstractValuesProvider
  {
    public const String PATTERN = "##file##";
    public const String PATTERNB64 = "##fileb64##";

    public override string[] Usings
    {
      get { return new String[] { "System.Windows.Forms", }; }
    }

    public override string[] Assemblies
    {
      get { return new String[] { }; }
    }

    public override Type UIEditorType
    {
      get { return typeof(FileSelectorEditor); }
    }

    protected override bool HasTypeConverter
    {
      get { return false; }
    }

    public override Boolean HasUIEditor
    {
      get { return true; }
    }

    public override Type TypeConverterType
    {
      get { return null; }
    }

    public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
    {
      if (!String.IsNullOrEmpty(attribute.Value))
      {
        // The Base64 marker is tested first; both checks run on a lower-cased copy, so the markers
        // match in any letter case.
        if (attribute.Value.ToLower().StartsWith(PATTERNB64))
          return true;
        if (attribute.Value.ToLower().StartsWith(PATTERN))
          return true;
      }
      return false;
    }

    protected override String GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
    {
      String b64;
      String filter;

      // The Remove counts equal the marker lengths, 11 for ##fileb64## and 8 for ##file##;
      // "##file##Pictures|*.jpg" leaves the filter "Pictures|*.jpg".
      if (attribute.Value.ToLower().StartsWith(PATTERNB64))
      {
        b64 = "true";
        filter = attribute.Value.Remove(0, 11);
      }
      else
      {
        b64 = "false";
        filter = attribute.Value.Remove(0, 8);
      }

      // An empty remainder, as in a bare "##fileb64##", falls back to "*.*".
      if (filter.Length == 0)
        filter = "*.*";
      filter = "\"" + XmlEditorGenerator.EscapeString(filter) + "\"";

      // Pasted verbatim between the parentheses of the generated base(...) call, matching
      // FileSelectorEditor's (Boolean, String) constructor, e.g. false, "Pictures|*.jpg".
      return b64 + ", " + filter;
    }

    protected override String GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node)
    {
      return null;
    }
  }
}
