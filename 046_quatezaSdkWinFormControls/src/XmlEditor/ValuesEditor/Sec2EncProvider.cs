/*
 * Claims attributes whose value is exactly the marker ##sec2-enc## and attaches Sec2TypeConverter,
 * built with a parameterless base call; no UI editor is generated. It is the only entry of
 * GetDefaultSecProviderList.
 */
using System;
using X = System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public class Sec2EncProvider : AbstractValuesProvider
  {
    protected override bool HasTypeConverter
    {
      get { return true; }
    }

    public override bool HasUIEditor
    {
      get { return false; }
    }

    public override Type TypeConverterType
    {
      get { return typeof(Sec2TypeConverter); }
    }

    public override Type UIEditorType
    {
      get { return null; }
    }

    public override string[] Usings
    {
      get { return new String[] { "System.Windows.Forms", }; }
    }

    public override string[] Assemblies
    {
      get { return new String[] { }; }
    }

    protected override String GeneratorCode_EditorCtorParams(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      return null;
    }

    protected override String GeneratorCode_TypeConverterCtorParams(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      // An empty string makes the generated constructor call plain base(); the null from the
      // editor method is never used because HasUIEditor is false.
      return String.Empty;
    }

    public override bool Lookup(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      // Surrounding spaces and letter case are ignored, so " ##SEC2-ENC## " matches, but any extra
      // text after the marker does not.
      return (attribute.Value.Trim().ToLower() == "##sec2-enc##");
    }
  }
}
