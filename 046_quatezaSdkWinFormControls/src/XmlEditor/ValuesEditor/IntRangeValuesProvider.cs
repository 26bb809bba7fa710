/*
 * Matches attribute values written as "min..max" and attaches IntRangeTypeConverter, passing the
 * two numbers as constructor arguments; no UI editor is generated.
 */
using System;
using
X = System.
    Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  public class IntRangeValuesProvider : AbstractValuesProvider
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
      get { return typeof(IntRangeTypeConverter); }
    }

    /// <summary>
    /// Splits on "..", and succeeds only with exactly two parts that both parse as Int32 after
    /// trimming: "1..10" succeeds, "1..5..9" and "a..3" fail. On failure min and max may be partly
    /// overwritten, so callers should trust them only when it returns true.
    /// </summary>
    private Boolean GetLimits(String s, ref Int32 min, ref Int32 max)
    {
      String[] parts = s.Split(new String[] { "..", }, StringSplitOptions.None);
      if (parts.Length != 2)
        return false;

      min = 0;
      max = 0;
      try { min = Int32.Parse(parts[0].Trim()); }
      catch { return false; }
      try { max = Int32.Parse(parts[1].Trim()); }
      catch { return false; }

      return true;
    }

    public override bool Lookup(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      Int32 v1 = 0, v2 = 0;
      // Only the attribute value decides the match; varName and node are not used.
      return GetLimits(attribute.Value, ref v1, ref v2);
    }

    protected override String GeneratorCode_EditorCtorParams(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      return String.Empty;
    }

    protected override String GeneratorCode_TypeConverterCtorParams(string varName, X.XmlAttribute attribute, X.XmlNode node)
    {
      Int32 v1 = 0, v2 = 0;
      // The result is ignored here because Lookup already accepted this same value; " -5 .. 20 "
      // yields the parameter text "-5, 20".
      GetLimits(attribute.Value, ref v1, ref v2);

      return v1.ToString() + ", " + v2.ToString();
    }
  }
}
