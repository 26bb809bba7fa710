namespace quateza.Sdk.WinFormControls.XmlEditor
{
    #region enums

    /// <summary>
    /// can be used to expand/collapse all elements
    /// </summary>
    public enum XmlEditorControlDisplayStyle
    {
        /// <summary>
        /// collapse all elements
        /// </summary>
        CollapseAll,

        /// <summary>
        /// expand all elements
        /// </summary>
        ExpandAll,

        /// <summary>
        /// default: keep the status of each element
        /// </summary>
        Default
    }

    #endregion enums
}
