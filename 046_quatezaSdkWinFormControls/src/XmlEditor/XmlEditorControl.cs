/*
 * Shows an XmlDocument in a property grid by generating source code from the document, compiling
 * it into an assembly and showing an instance of the class named by XmlName, built with this
 * control and the additional data. The constructor stores every setting first, builds the view,
 * then snapshots the document's InnerXml so ResetXml can restore it and rebuild from the cached
 * assembly without compiling again. When the user edits a grid value, the chain of grid item
 * labels becomes an XPath under XPathConfigRoot. The matching node's text is overwritten and
 * Editor_Changed reports the path with the old and new values. The color properties only forward
 * to the grid.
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

using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.XmlEditor.DataTypes;
using quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport;
using quateza.Sdk.WinFormControls.XmlEditor.MultiEditor;
using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;


namespace quateza.Sdk.WinFormControls.XmlEditor
{
    public class XmlEditorControl : UserControl, IColorToDefault
    {
        /// <summary>
        /// Raised by the grid edit handler after each value change, whether or not the computed
        /// path found a node.
        /// </summary>
        public event XmlEditorEventHandler<XmlEditorNodeChangedEventArgs> Editor_Changed;
        /// <summary>
        /// Public, so callers outside the control can raise the event too; the null check skips the
        /// call when nothing is subscribed.
        /// </summary>
        public void FireChangedEvent(XmlEditorNodeChangedEventArgs data)
        {
            if (this.Editor_Changed != null)
            {
                this.Editor_Changed(this, data);
            }
        }

        #region " VIEWS DEFINITION "

        /// <summary>
        /// These color properties keep no state of their own; each get and set goes straight to the
        /// property grid.
        /// </summary>
        public Color HelpForeColor { get { return this.propertyPanel.HelpForeColor; } set { this.propertyPanel.HelpForeColor = value; } }
        public Color HelpBackColor { get { return this.propertyPanel.HelpBackColor; } set { this.propertyPanel.HelpBackColor = value; } }
        public Color ViewForeColor { get { return this.propertyPanel.ViewForeColor; } set { this.propertyPanel.ViewForeColor = value; } }
        public Color ViewBackColor { get { return this.propertyPanel.ViewBackColor; } set { this.propertyPanel.ViewBackColor = value; } }
        public Color LineColor { get { return this.propertyPanel.LineColor; } set { this.propertyPanel.LineColor = value; } }
        public Color CategoryForeColor { get { return this.propertyPanel.CategoryForeColor; } set { this.propertyPanel.CategoryForeColor = value; } }
        /// <summary>
        /// Declared with new, so code holding this control as a Control or UserControl reads and
        /// writes the control's own BackColor, not the grid's.
        /// </summary>
        public new Color BackColor { get { return this.propertyPanel.BackColor; } set { this.propertyPanel.BackColor = value; } }

        public void ResetColorToDefault()
        {
            this.propertyPanel.ResetColorToDefault();
        }

        #endregion


        #region " DEFAULT DISPLAY STYLE "

        /// <summary>
        /// Set once in the constructor; ResetXml and ReloadXml take their own style argument rather
        /// than reading this.
        /// </summary>
        private XmlEditorControlDisplayStyle containerDefaultDisplayStyle;
        public XmlEditorControlDisplayStyle DefaultDisplayStyle
        {
            get { return this.containerDefaultDisplayStyle; }
        }
        private void SetDefaultDisplayStyle(XmlEditorControlDisplayStyle value)
        {
            this.containerDefaultDisplayStyle = value;
        }

        #endregion


        #region " MULTI EDITOR FORM DEFINITION "

        private MultiEditorForm multiEditorForm = null;
        /// <summary>
        /// The constructor assigns a fresh form at its end, replacing anything set earlier.
        /// </summary>
        public MultiEditorForm MultiEditorForm { get { return this.multiEditorForm; } set { this.multiEditorForm = value; } }

        #endregion


        #region " DOCUMENT DEFINITION "

        /// <summary>
        /// The caller's instance itself; grid edits write straight into it and ResetXml overwrites
        /// its InnerXml.
        /// </summary>
        private XmlDocument containerDocument;
        public XmlDocument Document { get { return this.containerDocument; } }
        private void SetDocument(XmlDocument configXml)
        {
            this.containerDocument = configXml;
        }

        #endregion


        #region " COMPONENT FIGURE EDITOR CONTROL NAME "
        /// <summary>
        /// Checked by ValidateName, then used both as the compiled assembly's name and as the type
        /// name instantiated from it.
        /// </summary>
        private string containerXmlName;
        public string XmlName { get { return this.containerXmlName; } }
        private void SetXmlName(string name)
        {
            this.containerXmlName = name;
        }
        #endregion


        #region " X-PATH CONFIG ROOT "

        /// <summary>
        /// Prefix of every XPath built by CreateXpath, so it must select the element whose children
        /// match the top grid labels.
        /// </summary>
        private string containerXPathConfigRoot;
        public string XPathConfigRoot { get { return this.containerXPathConfigRoot; } }
        private void SetXPathConfigRoot(string xPathConfigRoot)
        {
            this.containerXPathConfigRoot = xPathConfigRoot;
        }

        #endregion


        #region " HELP TEXT PROVIDER "

        private IHelpTextProvider containerHelpTextProvider;
        public IHelpTextProvider HelpTextProvider { get { return this.containerHelpTextProvider; } }
        private void SetHelpTextProvider(IHelpTextProvider helpTextProvider)
        {
            this.containerHelpTextProvider = helpTextProvider;
        }

        #endregion


        #region " CONTAINER DOCUMENT PRETTY PRINT "

        /// <summary>
        /// Built fresh on each read: the whole document is written with one tab per nesting level.
        /// </summary>
        public string Document_PrettyPrint
        {
            get
            {
                using (System.IO.StringWriter sw = new System.IO.StringWriter())
                using (XmlNodeReader xr = new XmlNodeReader(this.Document))
                using (XmlTextWriter xw = new XmlTextWriter(sw))
                {
                    xw.Formatting = Formatting.Indented;
                    xw.Indentation = 1;
                    xw.IndentChar = '\t';
                    xw.WriteNode(xr, true);

                    return sw.ToString();
                }
            }
        }

        #endregion

        #region " VALUES LISTS "

        /// <summary>
        /// May be null; when present it goes to the code generator and its assembly definitions
        /// become compiler references.
        /// </summary>
        private ValuesProviderList containerValuesProviderList;
        public ValuesProviderList ValuesProviderList { get { return this.containerValuesProviderList; } }
        private void SetValuesProviderList(ValuesProviderList valuesProviderList)
        {
            this.containerValuesProviderList = valuesProviderList;
        }

        /// <summary>
        /// Handled exactly like ValuesProviderList: may be null, passed to the generator, and its
        /// assemblies are referenced.
        /// </summary>
        private ValuesProviderList containerSecProviderList;
        public ValuesProviderList SecProviderList { get { return this.containerSecProviderList; } }
        private void SetSecProviderList(ValuesProviderList secProviderList)
        {
            this.containerSecProviderList = secProviderList;
        }

        #endregion


        #region " ADDITIONAL DATA "

        /// <summary>
        /// Passed as the second constructor argument of every display object.
        /// </summary>
        private object containerAdditionalData;
        public object AdditionalData { get { return this.containerAdditionalData; } }
        private void SetAdditionalData(object additionalData)
        {
            this.containerAdditionalData = additionalData;
        }

        #endregion


        #region " READ ONLY "

        /// <summary>
        /// Only given to the code generator; nothing in this class locks the grid itself.
        /// </summary>
        private bool readonlyValue;
        public bool ReadOnly { get { return this.readonlyValue; } }
        private void SetReadOnly(bool readOnly)
        {
            this.readonlyValue = readOnly;
        }

        #endregion

        /// <summary>
        /// Assigned only by the constructor; ResetXml reuses it, and a later public ReloadXml call
        /// returns its new assembly without storing it here.
        /// </summary>
        private System.Reflection.Assembly UIAssembly
        {
            get { return this.uiAssembly; }
            set { this.uiAssembly = value; }
        }


        #region " CONTROL CONSTRUCTOR "

        /// <summary>
        /// Every setting is stored before ReloadXml because generation reads them through the
        /// properties. The original XML is captured only after the first build succeeds.
        /// </summary>
        public XmlEditorControl(XmlDocument configXml, string name, string xPathConfigRoot, IHelpTextProvider helpTextProvider,
                                XmlEditorControlDisplayStyle defaultDisplayStyle, bool readOnly, ValuesProviderList valuesProviderList,
                                ValuesProviderList secProviderList, object additionalData)
        {
            this.InitializeComponent();

            this.ValidateName(name);

            // Replaces the Categorized sort set in InitializeComponent.
            this.propertyPanel.PropertySort = System.Windows.Forms.PropertySort.CategorizedAlphabetical;

            this.SetReadOnly(readOnly);
            this.SetDocument(configXml);
            this.SetXmlName(name);
            this.SetXPathConfigRoot(xPathConfigRoot);
            this.SetHelpTextProvider(helpTextProvider);
            this.SetValuesProviderList(valuesProviderList);
            this.SetSecProviderList(secProviderList);
            this.SetAdditionalData(additionalData);
            this.SetDefaultDisplayStyle(defaultDisplayStyle);

            // Throws ApplicationException if generation, compilation or instance creation fails,
            // so construction fails with it.
            this.UIAssembly = this.ReloadXml(defaultDisplayStyle);
            this.SetOriginalXml(configXml.InnerXml);

            this.Document.NodeChanged += new System.Xml.XmlNodeChangedEventHandler((sender, e) => { });
            this.Document.NodeInserted += new System.Xml.XmlNodeChangedEventHandler(this.Document_NodeInserted);
            this.Document.NodeRemoved += new System.Xml.XmlNodeChangedEventHandler((sender, e) => { });

            // The form is created after the view is built, so it is still null while the display
            // object's constructor runs.
            this.MultiEditorForm = new MultiEditorForm();
        }

        #endregion


        #region " SUPPORTING METHODS "

        /// <summary>
        /// The first character must be a letter and every later one a letter or digit. "Config1"
        /// passes, "1Config" fails on its first character and "my_cfg" fails on the underscore.
        /// Null or empty throws ArgumentNullException.
        /// </summary>
        private void ValidateName(String name)
        {
            if (String.IsNullOrEmpty(name))
                throw new System.ArgumentNullException(Resource_Table.XmlEditorControl_NameIsEmpty);

            int index = 0;
            foreach (char character in name)
            {
                if (index == 0)
                {
                    if (!Char.IsLetter(character))
                    {
                        throw new ArgumentException(Resource_Table.XmlEditorControl_NameFirstLetterNotAlphabetic, Resource_Table.XmlEditorControl_Name);
                    }
                }
                else
                {
                    if (!Char.IsLetterOrDigit(character))
                    {
                        throw new ArgumentException(Resource_Table.XmlEditorControl_NameNotValid, Resource_Table.XmlEditorControl_Name);
                    }
                }
                index++;
            }
        }

        #endregion

        #region " EVENTS "

        private void Document_NodeInserted(object sender, System.Xml.XmlNodeChangedEventArgs e) { }

        #endregion

        #region " VIEWS AND REFRESHMENT METHODS "

        /// <summary>
        /// Replacing InnerXml discards every edit made since construction. The new display object
        /// comes from the cached assembly without regenerating, so it sees the restored document.
        /// With no cached assembly the grid is just left empty.
        /// </summary>
        public void ResetXml(XmlEditorControlDisplayStyle displayStyle)
        {
            this.Document.InnerXml = this.GetOriginalXml();
            this.propertyPanel.SelectedObject = null;

            if (UIAssembly != null)
            {
                object displayObject = this.CreateDisplayObject(UIAssembly);

                if (displayObject != null)
                {
                    DisplayObject(displayObject, displayStyle);
                }
            }
        }

        /// <summary>
        /// Regenerates and recompiles from the document's current content. The grid is cleared
        /// first, so if any step throws it stays empty.
        /// </summary>
        public Assembly ReloadXml(XmlEditorControlDisplayStyle displayStyle)
        {
            this.propertyPanel.SelectedObject = null;
            Assembly uiAssembly = this.CreateUIFromXML();
            if (uiAssembly != null)
            {
                object displayObject = this.CreateDisplayObject(uiAssembly);
                if (displayObject != null)
                {
                    DisplayObject(displayObject, displayStyle);
                }
            }

            return uiAssembly;
        }

        /// <summary>
        /// Toolbar and command pane are hidden on every display. Styles other than CollapseAll and
        /// ExpandAll keep the grid's own expansion.
        /// </summary>
        private void DisplayObject(Object displayObject, XmlEditorControlDisplayStyle displayStyle)
        {
            this.propertyPanel.ToolbarVisible = false;
            this.propertyPanel.CommandsVisibleIfAvailable = false;
            this.propertyPanel.SelectedObject = displayObject;

            switch (displayStyle)
            {
                case XmlEditorControlDisplayStyle.CollapseAll:
                    this.propertyPanel.CollapseAllGridItems();
                    break;
                case XmlEditorControlDisplayStyle.ExpandAll:
                    this.propertyPanel.ExpandAllGridItems();
                    break;
            }
        }

        #endregion


        #region " VIEW GENERATION "

        /// <summary>
        /// Holds the document's InnerXml taken right after the first build; only ResetXml reads it
        /// back.
        /// </summary>
        private string containerOriginalXml;
        private string GetOriginalXml()
        {
            return this.containerOriginalXml;
        }
        private void SetOriginalXml(string originalXmlValue)
        {
            this.containerOriginalXml = originalXmlValue;
        }

        private System.Reflection.Assembly uiAssembly;

        /// <summary>
        /// Each failing step throws instead of returning null. References from both lists are
        /// concatenated in order, with duplicates kept.
        /// </summary>
        private Assembly CreateUIFromXML()
        {
            XmlEditorGenerator generator = new XmlEditorGenerator(this.ValuesProviderList, this.SecProviderList);
            StringBuilder sourceCode = generator.GenerateCode(this.Document, this.XPathConfigRoot, this.HelpTextProvider, this.XmlName, this.ReadOnly);
            if ((sourceCode == null) ||
                (sourceCode.Length == 0))
            {
                throw new ApplicationException(Resource_Table.XmlEditorControl_SourceCodeGenerationFailed);
            }

            List<string> referencedAssemblies = new List<string>();
            if (this.ValuesProviderList != null)
            {
                referencedAssemblies.AddRange(this.ValuesProviderList.GetAllAssemblyDefinitions());
            }
            if (this.SecProviderList != null)
            {
                referencedAssemblies.AddRange(this.SecProviderList.GetAllAssemblyDefinitions());
            }

            XmlEditorCompiler compiler = new XmlEditorCompiler();
            Assembly uiAssembly = compiler.Compile(this.XmlName, sourceCode.ToString(), referencedAssemblies.ToArray());
            if (uiAssembly == null)
            {
                throw new ApplicationException(Resource_Table.XmlEditorControl_AssemblyCompilationFailed);
            }

            return uiAssembly;
        }

        /// <summary>
        /// The type lookup is case-sensitive and needs a public instance constructor accepting this
        /// control and the additional data. A type not found yields null and so the exception
        /// below.
        /// </summary>
        private object CreateDisplayObject(Assembly uiAssembly)
        {
            object displayObject = uiAssembly.CreateInstance(this.XmlName, false,
                BindingFlags.Instance | BindingFlags.Public, null,
                new object[] { this, this.AdditionalData }, null, null);
            if (displayObject == null)
            {
                throw new ApplicationException(Resource_Table.XmlEditorControl_DisplayObjectCreationFailed);
            }

            return displayObject;
        }

        #endregion


        #region " XML EDITING  "

        private string CreateXpath(PropertyValueChangedEventArgs e)
        {
            string currentLabel;
            List<string> pathParts = new List<string>();

            GridItem rootGridItem = e.ChangedItem;
            do
            {
                currentLabel = rootGridItem.Label;

                string syntheticID = String.Empty;
                // Scans from the end so the last "__" followed by at least one character is tried
                // first. A suffix that fails to parse or is negative is skipped and the scan
                // continues leftward. "a__b__7" yields label "a__b" and id "7".
                for (int i = currentLabel.Length - 1; i >= 0; i--)
                {
                    if (currentLabel[i] == '_' &&
                        i < currentLabel.Length - 2 &&
                        currentLabel[i + 1] == '_')
                    {
                        string syntheticEndSubstr = currentLabel.Substring(i + 2);
                        bool isSynthetic;
                        // Parse failures and overflow both land in the catch and mark the suffix
                        // as not an id.
                        try
                        {
                            isSynthetic = int.Parse(syntheticEndSubstr) >= 0;
                        }
                        catch
                        {
                            isSynthetic = false;
                        }
                        if (isSynthetic)
                        {
                            syntheticID = syntheticEndSubstr;
                            currentLabel = currentLabel.Substring(0, i);
                            break;
                        }
                    }
                }
                // Labels are used verbatim as XPath steps, so they must be valid element names
                // once any id suffix is removed.
                pathParts.Add(syntheticID.Length > 0 ? currentLabel + "[@id=\"" + syntheticID + "\"]" : currentLabel);

                rootGridItem = rootGridItem.Parent;
            }
            while (rootGridItem.Parent == null ||
                   rootGridItem.Parent.Parent != null);

            StringBuilder path = new StringBuilder(this.XPathConfigRoot);
            // Parts were gathered from leaf to top, so they are appended in reverse.
            for (int i = pathParts.Count - 1; i >= 0; i--)
            {
                path.Append('/');
                path.Append(pathParts[i]);
            }

            return path.ToString();
        }

        /// <summary>
        /// Only the first node matching the path is updated.
        /// </summary>
        private void propertyPanel_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            string oldValue = String.Empty;
            string newValue = e.ChangedItem.Value.ToString();
            string path = this.CreateXpath(e);

            XmlNode xmlNode = this.Document.SelectSingleNode(path);
            if (xmlNode != null)
            {
                // A value of only whitespace, such as "   ", is stored as an empty string; other
                // values keep their surrounding whitespace.
                if (newValue.Trim().Length <= 0)
                {
                    newValue = String.Empty;
                }

                // A leading CDATA section keeps its type, and only its value is replaced; any
                // other children are left as they are.
                if ((xmlNode.FirstChild != null) &&
                    (xmlNode.FirstChild.NodeType == System.Xml.XmlNodeType.CDATA))
                {
                    oldValue = xmlNode.FirstChild.Value;
                    xmlNode.FirstChild.Value = newValue;
                }
                else
                {
                    // Setting InnerText replaces all of the node's children with a single text
                    // node.
                    oldValue = xmlNode.InnerText;
                    xmlNode.InnerText = newValue;
                }
            }

            // The event is raised even when the path matched nothing, and then the node and its
            // parent are passed as null.
            XmlNode parentNode = (xmlNode != null) ? xmlNode.ParentNode : null;
            this.FireChangedEvent(new XmlEditorNodeChangedEventArgs(path, xmlNode, parentNode, parentNode, oldValue, newValue, System.Xml.XmlNodeChangedAction.Change));
        }

        #endregion


        #region " EVENTS "

        /// <summary>
        /// Only logs when no grid item is selected, swallowing any exception. Key handling always
        /// continues to the base class.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            try
            {
                if(this.propertyPanel.SelectedGridItem == null)
                {
                    string message = Resource_Table.XmlEditorControl_SelectedGridItemNull;
                    SdkLogging.Log(message, null);
                }
            }
            catch(Exception)
            {

            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the grid's starting colors and sort and connects its PropertyValueChanged event to
        /// the edit handler. The constructor must call this first, because everything else uses the
        /// grid it creates.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyPanel = new quateza.Sdk.WinFormControls.XmlEditor.XmlEditorPropertyGrid();
            this.SuspendLayout();
            // 
            // propertyPanel
            // 
            this.propertyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyPanel.HelpBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(244)))), ((int)(((byte)(239)))));
            this.propertyPanel.HelpForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.propertyPanel.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(191)))));
            this.propertyPanel.Location = new System.Drawing.Point(0, 0);
            this.propertyPanel.Margin = new System.Windows.Forms.Padding(0);
            this.propertyPanel.Name = "propertyPanel";
            this.propertyPanel.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyPanel.Size = new System.Drawing.Size(694, 538);
            this.propertyPanel.TabIndex = 0;
            this.propertyPanel.ToolbarVisible = false;
            this.propertyPanel.ViewBackColor = System.Drawing.Color.White;
            this.propertyPanel.ViewForeColor = System.Drawing.Color.Black;
            this.propertyPanel.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyPanel_PropertyValueChanged);
            // 
            // XmlEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyPanel);
            this.Name = "XmlEditorControl";
            this.Size = new System.Drawing.Size(694, 538);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The single child control, docked to fill; all display and color properties act on it.
        /// </summary>
        private XmlEditorPropertyGrid propertyPanel;
    }
}
