/*
 * Attaches SimpleStringListTypeConverter and no UI editor to every attribute, since Lookup accepts
 * anything. GetDefaultValuesProviderList sets it as the default provider, so it covers attributes
 * that no listed provider claims.
 */
using System;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public partial class SimpleStringListValuesProvider : AbstractValuesProvider
  {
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
      get { return null; }
    }

    protected override bool HasTypeConverter
    {
      get { return true; }
    }

    public override Boolean HasUIEditor
    {
      get { return false; }
    }

    public override Type TypeConverterType
    {
      get { return typeof(SimpleStringListTypeConverter); }
    }

    public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
    {
      // Because it matches everything, adding it to a provider list instead of using it as the
      // default would hide every provider after it.
      return true;
    }

    protected override String GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
    {
      return String.Empty;
    }
  }
}
