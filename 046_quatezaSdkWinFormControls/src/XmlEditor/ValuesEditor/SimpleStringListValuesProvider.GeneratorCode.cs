using System;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public partial class SimpleStringListValuesProvider
  {
    /// <summary>
    /// The "values" attribute lists the choices separated by '|'; they become the string array
    /// of the converter constructor, e.g. a|b gives: new String[] { "a", "b" }.
    /// </summary>
    protected override String GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node)
    {
      String[] values = attribute.Value.Split('|');
      for (int i = 0; i < values.Length; i++)
        values[i] = "\"" + XmlEditorGenerator.EscapeString(values[i]) + "\"";
      return "new String[] { " + String.Join(", ", values) + " }";
    }
  }
}
