/*
 * Edits an XML document through a property grid. It generates C# source describing the document
 * below an XPath root, compiles that source into an assembly, creates the generated type named by
 * the XML name and shows the instance in the grid. When a value changes in the grid, the changed
 * item's label chain becomes an XPath. The matching node's text or CDATA is overwritten and
 * Editor_Changed is raised. A snapshot of the document's InnerXml and the assembly built in the
 * constructor let ResetXml restore the document and rebuild the grid without compiling again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.XmlEditor.DataTypes;
using quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport;
using quateza.Sdk.WinFormControls.XmlEditor.MultiEditor;
using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
    /// <summary>
    /// Every color property and ResetColorToDefault forward to the hosted grid, so the control
    /// keeps no color state of its own.
    /// </summary>
    public class XmlEditorControl : System.Windows.Forms.UserControl, IColorToDefault
    {
        private XmlEditorControlDisplayStyle defaultDisplayStyle;
        private MultiEditorForm multiEditorForm;
        private XmlDocument document;
        private string xmlName;
        private string xPathConfigRoot;
        private IHelpTextProvider helpTextProvider;
        private ValuesProviderList valuesProviderList;
        private ValuesProviderList secProviderList;
        private object additionalData;
        private bool readOnly;
        /// <summary>
        /// Snapshot of the document's InnerXml taken at construction; ResetXml writes it back.
        /// </summary>
        private string originalXml;
        /// <summary>
        /// Assembly built during construction; ResetXml reuses it and ReloadXml does not replace
        /// it.
        /// </summary>
        private Assembly compiledAssembly;
        private System.ComponentModel.IContainer components;
        private XmlEditorPropertyGrid propertyGrid;

        /// <summary>
        /// The order of steps matters: the name is validated before any state is set, and every
        /// field the code generator reads is assigned before ReloadXml compiles and shows the
        /// editor. A failed generation, compilation or instantiation throws out of the constructor.
        /// </summary>
        public XmlEditorControl(XmlDocument configXml, string name, string xPathConfigRoot, IHelpTextProvider helpTextProvider, XmlEditorControlDisplayStyle defaultDisplayStyle, bool readOnly, ValuesProviderList valuesProviderList, ValuesProviderList secProviderList, object additionalData)
        {
            InitializeComponent();
            ValidateName(name);
            // Overrides the Categorized sort set in InitializeComponent.
            propertyGrid.PropertySort = System.Windows.Forms.PropertySort.CategorizedAlphabetical;
            SetReadOnly(readOnly);
            SetDocument(configXml);
            SetXmlName(name);
            SetXPathConfigRoot(xPathConfigRoot);
            SetHelpTextProvider(helpTextProvider);
            SetValuesProviderList(valuesProviderList);
            SetSecProviderList(secProviderList);
            SetAdditionalData(additionalData);
            SetDefaultDisplayStyle(defaultDisplayStyle);
            // Compiles the current document, shows the resulting object and keeps the assembly for
            // later resets.
            SetCompiledAssembly(ReloadXml(defaultDisplayStyle));
            SetOriginalXml(configXml.InnerXml);
            // Document listeners are attached only after the initial load.
            Document.NodeChanged += new XmlNodeChangedEventHandler(this.OnDocumentNodeChanged);
            Document.NodeInserted += delegate (object sender, XmlNodeChangedEventArgs e) { };
            Document.NodeRemoved += new XmlNodeChangedEventHandler(this.OnDocumentNodeRemoved);
            MultiEditorForm = new MultiEditorForm();
        }

        /// <summary>
        /// Raised from the grid's PropertyValueChanged handler after the XML node has been updated.
        /// </summary>
        public event XmlEditorEventHandler<XmlEditorNodeChangedEventArgs> Editor_Changed;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void FireChangedEvent(XmlEditorNodeChangedEventArgs data)
        {
            if (this.Editor_Changed == null)
            {
                return;
            }
            this.Editor_Changed(this, data);
        }

        public Color HelpForeColor
        {
            get
            {
                return this.propertyGrid.HelpForeColor;
            }
            set
            {
                this.propertyGrid.HelpForeColor = value;
            }
        }

        public Color HelpBackColor
        {
            get
            {
                return this.propertyGrid.HelpBackColor;
            }
            set
            {
                this.propertyGrid.HelpBackColor = value;
            }
        }

        public Color ViewForeColor
        {
            get
            {
                return this.propertyGrid.ViewForeColor;
            }
            set
            {
                this.propertyGrid.ViewForeColor = value;
            }
        }

        public Color ViewBackColor
        {
            get
            {
                return this.propertyGrid.ViewBackColor;
            }
            set
            {
                this.propertyGrid.ViewBackColor = value;
            }
        }

        public Color LineColor
        {
            get
            {
                return this.propertyGrid.LineColor;
            }
            set
            {
                this.propertyGrid.LineColor = value;
            }
        }

        public Color CategoryForeColor
        {
            get
            {
                return this.propertyGrid.CategoryForeColor;
            }
            set
            {
                this.propertyGrid.CategoryForeColor = value;
            }
        }

        /// <summary>
        /// Hides Control.BackColor with 'new', so this sets the grid's background; code that
        /// reaches the control as a Control still gets the base property.
        /// </summary>
        public new Color BackColor
        {
            get
            {
                return this.propertyGrid.BackColor;
            }
            set
            {
                this.propertyGrid.BackColor = value;
            }
        }

        public void ResetColorToDefault()
        {
            this.propertyGrid.ResetColorToDefault();
        }

        public XmlEditorControlDisplayStyle DefaultDisplayStyle
        {
            get
            {
                return this.defaultDisplayStyle;
            }
        }

        private void SetDefaultDisplayStyle(XmlEditorControlDisplayStyle value)
        {
            this.defaultDisplayStyle = value;
        }

        /// <summary>
        /// Created at the end of the constructor and replaceable by callers.
        /// </summary>
        public MultiEditorForm MultiEditorForm
        {
            get
            {
                return this.multiEditorForm;
            }
            set
            {
                this.multiEditorForm = value;
            }
        }

        public XmlDocument Document
        {
            get
            {
                return this.document;
            }
        }

        private void SetDocument(XmlDocument value)
        {
            this.document = value;
        }

        public string XmlName
        {
            get
            {
                return this.xmlName;
            }
        }

        private void SetXmlName(string value)
        {
            this.xmlName = value;
        }

        public string XPathConfigRoot
        {
            get
            {
                return this.xPathConfigRoot;
            }
        }

        private void SetXPathConfigRoot(string value)
        {
            this.xPathConfigRoot = value;
        }

        public IHelpTextProvider HelpTextProvider
        {
            get
            {
                return this.helpTextProvider;
            }
        }

        private void SetHelpTextProvider(IHelpTextProvider value)
        {
            this.helpTextProvider = value;
        }

        /// <summary>
        /// Writes the whole document through an XmlNodeReader as indented text with one tab per
        /// level. Each read builds a new string and leaves the document unchanged.
        /// </summary>
        public string Document_PrettyPrint
        {
            get
            {
                string result;
                using (StringWriter stringWriter = new StringWriter())
                {
                    XmlNodeReader node = new XmlNodeReader(Document);
                    new XmlTextWriter(stringWriter)
                    {
                        Formatting = Formatting.Indented,
                        Indentation = 1,
                        IndentChar = '\t'
                    }.WriteNode(node, true);
                    result = stringWriter.ToString();
                }
                return result;
            }
        }

        public ValuesProviderList ValuesProviderList
        {
            get
            {
                return this.valuesProviderList;
            }
        }

        private void SetValuesProviderList(ValuesProviderList value)
        {
            this.valuesProviderList = value;
        }

        public ValuesProviderList SecProviderList
        {
            get
            {
                return this.secProviderList;
            }
        }

        private void SetSecProviderList(ValuesProviderList value)
        {
            this.secProviderList = value;
        }

        public object AdditionalData
        {
            get
            {
                return this.additionalData;
            }
        }

        private void SetAdditionalData(object value)
        {
            this.additionalData = value;
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
        }

        private void SetReadOnly(bool value)
        {
            this.readOnly = value;
        }

        /// <summary>
        /// Rules for the name: it must be non-empty, its first character must be a letter and every
        /// later character a letter or digit. For example, "Config2" passes, "2Config" fails on its
        /// first character and "My_Config" fails at '_'. The name is later used as the generated
        /// type name, and char.IsLetter also accepts non-Latin letters.
        /// </summary>
        private void ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            int num = 0;
            string text = name;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (num == 0)
                {
                    if (!char.IsLetter(c))
                    {
                        throw new ArgumentException("Name do not start with letter!", "name");
                    }
                }
                else
                {
                    if (!char.IsLetterOrDigit(c))
                    {
                        throw new ArgumentException("Name contain not only letter and digit!", "name");
                    }
                }
                num++;
            }
        }

        private void OnDocumentNodeRemoved(object sender, XmlNodeChangedEventArgs e)
        {
        }

        private void OnDocumentNodeChanged(object sender, XmlNodeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Restores the snapshot XML, then builds a new editor object from the assembly stored at
        /// construction rather than compiling again. The generated type must therefore still fit
        /// the restored document. If no assembly is stored, the grid is left empty.
        /// </summary>
        public void ResetXml(XmlEditorControlDisplayStyle displayStyle)
        {
            this.Document.InnerXml = this.GetOriginalXml();
            // Clears the grid before the new object is shown so the old object is released from
            // it.
            this.propertyGrid.SelectedObject = null;
            if (this.GetCompiledAssembly() != null)
            {
                object obj = this.CreateEditorObject(this.GetCompiledAssembly());
                if (obj != null)
                {
                    this.ShowObject(obj, displayStyle);
                }
            }
        }

        /// <summary>
        /// Regenerates and recompiles from the document's current content and shows the new object.
        /// It returns the assembly but does not store it, so ResetXml still uses the one from
        /// construction.
        /// </summary>
        public Assembly ReloadXml(XmlEditorControlDisplayStyle displayStyle)
        {
            this.propertyGrid.SelectedObject = null;
            Assembly result = this.CompileEditorAssembly();
            if (result != null)
            {
                object obj = this.CreateEditorObject(result);
                if (obj != null)
                {
                    this.ShowObject(obj, displayStyle);
                }
            }
            return result;
        }

        /// <summary>
        /// Collapsed collapses every grid item and ExpandAll expands every one. Any other style
        /// leaves the grid's own default expansion.
        /// </summary>
        private void ShowObject(object editorObject, XmlEditorControlDisplayStyle displayStyle)
        {
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.SelectedObject = editorObject;
            if (displayStyle == XmlEditorControlDisplayStyle.Collapsed)
            {
                this.propertyGrid.CollapseAllGridItems();
                return;
            }
            if (displayStyle != XmlEditorControlDisplayStyle.ExpandAll)
            {
                return;
            }
            this.propertyGrid.ExpandAllGridItems();
        }

        private string GetOriginalXml()
        {
            return this.originalXml;
        }

        private void SetOriginalXml(string value)
        {
            this.originalXml = value;
        }

        private Assembly GetCompiledAssembly()
        {
            return this.compiledAssembly;
        }

        private void SetCompiledAssembly(Assembly value)
        {
            this.compiledAssembly = value;
        }

        /// <summary>
        /// The generator reads the document, root XPath, help provider, name and read-only flag.
        /// The combined assembly definitions of both provider lists are passed to the compiler, and
        /// a null list is simply skipped. An empty generation result or a null compiled assembly
        /// throws ApplicationException.
        /// </summary>
        private Assembly CompileEditorAssembly()
        {
            XmlEditorGenerator xmlEditorGenerator = new XmlEditorGenerator(this.ValuesProviderList, this.SecProviderList);
            StringBuilder stringBuilder = xmlEditorGenerator.GenerateCode(this.Document, this.XPathConfigRoot, this.HelpTextProvider, this.XmlName, this.ReadOnly);
            if (stringBuilder == null || stringBuilder.Length == 0)
            {
                throw new ApplicationException("code generator has not generated code");
            }
            List<string> list = new List<string>();
            if (this.ValuesProviderList != null)
            {
                list.AddRange(this.ValuesProviderList.GetAllAssemblyDefinitions());
            }
            if (this.SecProviderList != null)
            {
                list.AddRange(this.SecProviderList.GetAllAssemblyDefinitions());
            }
            Assembly assembly = new XmlEditorCompiler().Compile(this.XmlName, stringBuilder.ToString(), list.ToArray());
            if (assembly == null)
            {
                throw new ApplicationException("code compiler has not compiled generated code");
            }
            return assembly;
        }

        /// <summary>
        /// Looks up XmlName case-sensitively as the type name. Its public constructor must accept
        /// (this control, AdditionalData). A missing type yields null from CreateInstance, which is
        /// turned into an ApplicationException here.
        /// </summary>
        private object CreateEditorObject(Assembly assembly)
        {
            object obj = assembly.CreateInstance(this.XmlName, false, BindingFlags.Instance | BindingFlags.Public, null, new object[]
            {
                this,
                this.AdditionalData
            }, null, null);
            if (obj == null)
            {
                throw new ApplicationException("Cannot create instance of object");
            }
            return obj;
        }

        private string BuildXPath(PropertyValueChangedEventArgs e)
        {
            List<string> list = new List<string>();
            GridItem changedItem = e.ChangedItem;
            string label;
            int index;
            do
            {
                label = changedItem.Label;
                string number = "";
                // Scans backward and takes the last "__" that has at least one character after it.
                // For "a__b__3" the match is at index 4, which gives the suffix "3" and the label
                // "a__b".
                for (index = label.Length - 1; index >= 0; index--)
                {
                    if (label[index] == '_' && index < label.Length - 2 && label[index + 1] == '_')
                    {
                        string suffix = label.Substring(index + 2);
                        bool isNumber;
                        try
                        {
                            // A parse failure or a negative value leaves the label unchanged, so
                            // "Item__x" and "Item__-1" stay as written.
                            isNumber = (int.Parse(suffix) >= 0);
                        }
                        catch
                        {
                            isNumber = false;
                        }
                        if (isNumber)
                        {
                            number = suffix;
                            label = label.Substring(0, index);
                            break;
                        }
                    }
                }
                // The number is inserted unquoted, so XPath compares it as a number against the
                // attribute.
                list.Add((number.Length <= 0) ? label : (label + "[@number=" + number + "]"));
                changedItem = changedItem.Parent;
            }
            while (changedItem.Parent == null || changedItem.Parent.Parent != null);
            // Steps were collected from leaf to top, so they are appended in reverse to build the
            // path from the root downward.
            StringBuilder stringBuilder = new StringBuilder(this.XPathConfigRoot);
            for (int i = list.Count - 1; i >= 0; i--)
            {
                stringBuilder.Append('/');
                stringBuilder.Append(list[i]);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Logs a key press while no grid item is selected and ignores any failure of that check or
        /// log. The key is always passed on to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            try
            {
                if (this.propertyGrid.SelectedGridItem == null)
                {
                    SdkLogging.Log("Tab on XmlEditor without Gridtitem", null);
                }
            }
            catch (Exception)
            {
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Standard designer cleanup; the components container is disposed only on an explicit
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the docked grid with default colors and attaches the value-changed handler that
        /// writes edits back. That handler converts the new value to a string and turns
        /// whitespace-only text into an empty string. It writes into a first CDATA child when one
        /// exists, otherwise into InnerText, which replaces the node's children. Editor_Changed is
        /// raised even when the XPath matches no node; in that case the node and parent are null
        /// and the old value is empty. The parent node is passed as both the old and the new
        /// parent.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid = new XmlEditorPropertyGrid();
            this.SuspendLayout();
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(247, 244, 239);
            this.propertyGrid.HelpForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(208, 208, 191);
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Margin = new System.Windows.Forms.Padding(0);
            this.propertyGrid.Name = "XmlConfigEditor";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(694, 538);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.Color.White;
            this.propertyGrid.ViewForeColor = System.Drawing.Color.Black;
            this.propertyGrid.PropertyValueChanged += delegate (object sender, PropertyValueChangedEventArgs e)
            {
                string oldValue = string.Empty;
                string newValue = e.ChangedItem.Value.ToString();
                string xPath = this.BuildXPath(e);
                XmlNode xmlNode = this.Document.SelectSingleNode(xPath);
                if (xmlNode != null)
                {
                    if (newValue.Trim().Length <= 0)
                    {
                        newValue = string.Empty;
                    }
                    if (xmlNode.FirstChild != null && xmlNode.FirstChild.NodeType == XmlNodeType.CDATA)
                    {
                        oldValue = xmlNode.FirstChild.Value;
                        xmlNode.FirstChild.Value = newValue;
                    }
                    else
                    {
                        oldValue = xmlNode.InnerText;
                        xmlNode.InnerText = newValue;
                    }
                }
                XmlNode parentNode = (xmlNode != null) ? xmlNode.ParentNode : null;
                this.FireChangedEvent(new XmlEditorNodeChangedEventArgs(xPath, xmlNode, parentNode, parentNode, oldValue, newValue, XmlNodeChangedAction.Change));
            };
            this.AutoScaleDimensions = new System.Drawing.SizeF(7f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid);
            this.Name = "XmlConfigEditor";
            this.Size = new System.Drawing.Size(694, 538);
            this.ResumeLayout(false);
        }
    }
}
