namespace quateza.Sdk.WinFormControls.XmlEditor.DataTypes
{
    /// <summary>
    /// Delegate type for thread-safe access to Control members
    /// </summary>
    /// <typeparam name="T">Data type of <paramref name="data"/>.</typeparam>
    /// <param name="editor">Current <see cref="XmlEditorControl"/> object.</param>
    /// <param name="data">Owner object.</param>
    /// <returns><c>void</c></returns>
    public delegate void XmlEditorEventHandler<T>(XmlEditorControl editor, T data);
}
