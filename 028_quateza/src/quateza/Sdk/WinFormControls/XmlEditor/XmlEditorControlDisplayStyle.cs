namespace quateza.Sdk.WinFormControls.XmlEditor
{
    /// <summary>
    /// Display style for a particular display of the XmlEditorControl.
    /// </summary>
	public enum XmlEditorControlDisplayStyle
	{
		/// <summary>
		/// Every node in the tree will be collapsed when this style is set.
		/// </summary>
		CollapseAll,
		/// <summary>
		/// Every node in the tree will be expanded when this style is set.
		/// </summary>
		ExpandAll,
		/// <summary>
		/// First two nodes of the tree will be expanded when this style is set.
		/// </summary>
		Default
	}
}
