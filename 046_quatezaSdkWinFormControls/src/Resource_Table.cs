namespace quateza.Sdk.WinFormControls
{
    /// <summary>
    /// Texts of the XML editor. Their resource is not in the repository: each text is its name.
    /// </summary>
    internal static class Resource_Table
    {
        internal static string XmlEditorControl_NameIsEmpty => nameof(XmlEditorControl_NameIsEmpty);
        internal static string XmlEditorControl_NameFirstLetterNotAlphabetic => nameof(XmlEditorControl_NameFirstLetterNotAlphabetic);
        internal static string XmlEditorControl_Name => nameof(XmlEditorControl_Name);
        internal static string XmlEditorControl_NameNotValid => nameof(XmlEditorControl_NameNotValid);
        internal static string XmlEditorControl_SourceCodeGenerationFailed => nameof(XmlEditorControl_SourceCodeGenerationFailed);
        internal static string XmlEditorControl_AssemblyCompilationFailed => nameof(XmlEditorControl_AssemblyCompilationFailed);
        internal static string XmlEditorControl_DisplayObjectCreationFailed => nameof(XmlEditorControl_DisplayObjectCreationFailed);
        internal static string XmlEditorControl_SelectedGridItemNull => nameof(XmlEditorControl_SelectedGridItemNull);
    }
}
