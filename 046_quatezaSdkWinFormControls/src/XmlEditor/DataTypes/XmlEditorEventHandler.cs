namespace quateza.Sdk.WinFormControls.XmlEditor.DataTypes
{
    /// <summary>
    /// event handler that passes the editor and event specific data
    /// </summary>
    public delegate void XmlEditorEventHandler<T>(XmlEditorControl editor, T data);
}
