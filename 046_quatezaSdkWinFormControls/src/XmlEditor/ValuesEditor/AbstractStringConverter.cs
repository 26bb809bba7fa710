/*
 * A string converter base that makes each subclass supply the XmlEditorControl it serves and an
 * untyped data object for it.
 */
using System.ComponentModel;

namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class AbstractStringConverter : StringConverter
    {
        #region properties

        protected abstract XmlEditorControl XmlEditorControl { get; }

        protected abstract object XmlEditorControlData { get; }

        #endregion properties
    }
}
