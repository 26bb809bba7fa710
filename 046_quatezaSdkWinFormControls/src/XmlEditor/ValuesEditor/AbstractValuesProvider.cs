using System;
using System.Collections.Generic;
using System.Xml;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
  /// <summary>
  /// Provider for UIEditors or TypeConverters for editable parameter values
  /// </summary>
  public abstract class AbstractValuesProvider
  {
    /// <summary>
    /// Add usings as needed, default is not to use additional usings
    /// </summary>
    public abstract String[] Usings
    { get; }

    /// <summary>
    /// Add assemblies as needed, default is not to use additional assemblies
    /// </summary>
    public abstract String[] Assemblies
    { get; }

    /// <summary>
    /// Lookup the provider returning true if the attribute is editable by this provider instance
    /// </summary>
    public abstract Boolean Lookup(String varName, XmlAttribute attribute, XmlNode node);

    /// <summary>
    /// Determines if the provider has a UIEditor or not
    /// </summary>
    public abstract Boolean HasUIEditor
    { get; }

    /// <summary>
    /// Returns the editor type, must return null if HasUIEditor returns false
    /// </summary>
    public abstract Type UIEditorType
    { get; }

    /// <summary>
    /// Generates constructor method parameters for the editor type, null if not needed
    /// </summary>
    protected abstract String GeneratorCode_EditorCtorParams(String varName, XmlAttribute attribute, XmlNode node);

    /// <summary>
    /// Determines if the provider has a TypeConverter or not
    /// </summary>
    protected abstract Boolean HasTypeConverter
    { get; }

    /// <summary>
    /// Returns the TypeConverter type, must return null if HasTypeConverter returns false
    /// </summary>
    public abstract Type TypeConverterType
    { get; }

    /// <summary>
    /// Generates constructor method parameters for the TypeConverter type, null if not needed
    /// </summary>
    protected abstract String GeneratorCode_TypeConverterCtorParams(String varName, XmlAttribute attribute, XmlNode node);

    protected String Snippet_XmlEditorControlProperty()
    {
      return " XmlEditorControl = data;";
    }

    protected String Snippet_XmlEditorControlDataProperty()
    {
      return " XmlEditorControlData = data;";
    }

    /// <summary>
    /// Each call appends a fresh GUID in "n" format (32 hex digits, no hyphens), so generating code
    /// for the same attribute twice never gives clashing class names.
    /// </summary>
    protected String GetClassName(Type type, String varName)
    {
      return GetClassName(type.Name, varName);
    }

    protected String GetClassName(String name, String varName)
    {
      return "assembly_" + name + "_for_" + varName + Guid.NewGuid().ToString("n");
    }

    /// <summary>
    /// Returns C# source lines: first one derived class for each enabled editor or converter, then
    /// the attribute lines that refer to those classes, always in that order. Both types are
    /// checked before any line is emitted.
    /// </summary>
    public String[] GenerateCode(String varName, XmlAttribute attribute, XmlNode node)
    {
      String editorTypeInstance = String.Empty;
      String typeConverterInstance = String.Empty;
      List<String> result = new List<String>();

      // Prepare UIEditor code
      if (HasUIEditor)
      {
        if (UIEditorType == null)
          throw new ApplicationException("UIEditorType == null");
        // A subclass check, so AbstractValuesUITypeEditor itself is rejected and only a type
        // derived from it passes.
        if (!UIEditorType.IsSubclassOf(typeof(AbstractValuesUITypeEditor)))
          throw new ApplicationException("TypeConverterType is not derived from System.ComponentModel.TypeConverter");
        editorTypeInstance = GetClassName(UIEditorType, varName);
      }

      // Prepare TypeConverter code
      if (HasTypeConverter)
      {
        if (TypeConverterType == null)
          throw new ApplicationException("TypeConverterType == null");
        if (!TypeConverterType.IsSubclassOf(typeof(AbstractStringConverter)))
          throw new ApplicationException("TypeConverterType is not derived from AbstratModelStringConverter");
        typeConverterInstance = GetClassName(TypeConverterType, varName);
      }

      // Now generate the class
      if (HasUIEditor)
      {
        result.Add(" ");
        result.Add(" public class " + editorTypeInstance + ":" + UIEditorType.Name);
        result.Add(" {");
        // The parameterless constructor bakes the per-attribute arguments into the base call. A
        // null or empty parameter string gives a plain base() call, since concatenating null adds
        // nothing.
        result.Add("  public " + editorTypeInstance + "()   : base(" + GeneratorCode_EditorCtorParams(varName, attribute, node) + ")  { }");

        result.Add(Snippet_XmlEditorControlProperty());
        result.Add(Snippet_XmlEditorControlDataProperty());

        result.Add(" }");
      }

      if (HasTypeConverter)
      {
        result.Add(" ");
        result.Add(" public class " + typeConverterInstance + ":" + TypeConverterType.Name);
        result.Add(" {");
        result.Add("  public " + typeConverterInstance + "()   : base(" + GeneratorCode_TypeConverterCtorParams(varName, attribute, node) + ")  { }");

        result.Add(Snippet_XmlEditorControlProperty());
        result.Add(Snippet_XmlEditorControlDataProperty());

        result.Add(" }");
      }

      if (HasUIEditor)
      {
        // Refers to the generated class by its bare name, which resolves only where the class
        // above is emitted into the same generated source.
        result.Add(" [System.ComponentModel.EditorAttribute(typeof(" + String.Format(" " + editorTypeInstance + " ", editorTypeInstance) + "), typeof(System.Drawing.Design.UITypeEditor))] ");
      }

      if (HasTypeConverter)
      {
        result.Add(" [System.ComponentModel.TypeConverter(typeof(" + typeConverterInstance + "))] ");
      }

      return result.ToArray();
    }
  }
}
