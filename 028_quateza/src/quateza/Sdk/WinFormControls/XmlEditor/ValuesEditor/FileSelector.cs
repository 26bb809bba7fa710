/*
 * Lets a generated property pick a file through a modal open-file dialog and store either the
 * chosen path or the file's contents as Base64. FileSelectorValuesProvider claims attribute values
 * starting with ##file## or ##fileb64##, ignoring case. It reads the mode and dialog filter from
 * that value and emits them as constructor arguments for a generated subclass of
 * FileSelectorEditor. That subclass's EditValue then runs the dialog with those settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using System.IO;


namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class FileSelectorEditor : AbstractValuesUITypeEditor
    {
        /// <summary>
        /// Both settings are fixed at construction, since their setters are private.
        /// </summary>
        bool b64Data;
        string filter;
        public FileSelectorEditor(bool b64Data, string filter)
        {
            this.B64Data = b64Data;
            this.Filter = filter;
        }

        public bool B64Data
        {
            get { return this.b64Data; }
            private set { this.b64Data = value; }
        }

        public string Filter
        {
            get { return this.filter; }
            private set { this.filter = value; }
        }

        /// <summary>
        /// On OK, returns Base64 of the whole file when B64Data is set, otherwise the full path. On
        /// Cancel or any exception, including a failed read, it returns the incoming value. The
        /// dialog is disposed on every path and is parented to the form holding XmlEditorControl,
        /// which the generated constructor assigns.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object newValue = null;

            OpenFileDialog dlg = new OpenFileDialog();

            try
            {
                try
                {
                    dlg.Title = "Select";

                    dlg.Filter = this.Filter;
                    dlg.Multiselect = false;
                    dlg.CheckFileExists = true;

                    if (DialogResult.OK == dlg.ShowDialog(XmlEditorControl.FindForm()))
                    {
                        newValue = ((this.B64Data) ? System.Convert.ToBase64String(File.ReadAllBytes(dlg.FileName)) : dlg.FileName);
                        return newValue;
                    }
                }
                catch (System.Exception ex)
                {
                    // The message box shows the exception's full text, then control falls through
                    // to return the old value.
                    System.Windows.Forms.MessageBox.Show(null, "An error occurred!!\n" + ((ex == null) ? (string)null : ex.ToString()), "File selection", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }

                newValue = value;
            }
            finally
            {
                dlg.Dispose();
            }

            return newValue;
        }

        /// <summary>
        /// Modal makes the property grid show a button that opens EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    public class FileSelectorValuesProvider : AbstractValuesProvider
    {
        public const string PATTERN = "##file##";
        public const string PATTERNB64 = "##fileb64##";

        public override string[] Usings
        {
            get { return new string[] { "System.IO" }; }
        }
        public override string[] Assemblies
        {
            get { return new string[0]; }
        }
        public override Type UIEditorType
        {
            get { return typeof(FileSelectorEditor); }
        }
        protected override bool HasTypeConverter
        {
            get { return false; }
        }
        public override bool HasUIEditor
        {
            get { return true; }
        }
        public override Type TypeConverterType
        {
            get { return null; }
        }

        /// <summary>
        /// Matches on a lower-cased prefix; ##fileb64## does not start with ##file## (the seventh
        /// character differs), so each value fits only one pattern, and null or empty values never
        /// match.
        /// </summary>
        public override bool Lookup(string varName, XmlAttribute attribute, XmlNode node)
        {
            if (!string.IsNullOrEmpty(attribute.Value))
            {
                if (attribute.Value.ToLower().StartsWith(FileSelectorValuesProvider.PATTERN))
                {
                    return true;
                }
                else
                {
                    return attribute.Value.ToLower().StartsWith(FileSelectorValuesProvider.PATTERNB64);
                }
            }

            return false;
        }

        protected override string GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            string b64Data;
            string filter;
            // The Base64 pattern is tested first, and whatever follows the prefix becomes the
            // dialog filter; e.g. ##fileb64##Images|*.png yields true, "Images|*.png", while a
            // bare ##file## yields false with the all-files filter.
            if (attribute.Value.ToLower().StartsWith(FileSelectorValuesProvider.PATTERNB64))
            {
                b64Data = "true";
                filter = attribute.Value.Remove(0, FileSelectorValuesProvider.PATTERNB64.Length);
            }
            else
            {
                b64Data = "false";
                filter = attribute.Value.Remove(0, FileSelectorValuesProvider.PATTERN.Length);
            }

            if (filter.Length == 0)
            {
                filter = "All files (*.*)|*.*";
            }
            // The filter is escaped and quoted so it lands in the generated constructor call as a
            // C# string literal.
            filter = @"""" + XmlEditorGenerator.EscapeString(filter) + @"""";
            return b64Data + ", " + filter;
        }
        /// <summary>
        /// Not called, since HasTypeConverter is false.
        /// </summary>
        protected override string GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node)
        {
            return null;
        }
    }

}
