using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport;
using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
    /// <summary>
    /// creates code for using the <see cref="XmlEditorUserControl"/> control for editing
    /// an xsd conforming xml instance
    /// </summary>
    public class XmlEditorGenerator
    {
        /// <summary>
        /// attribute name, if present: item will not be present in editor control
        /// </summary>
        public const string ATTR_HIDDEN = "hidden";

        /// <summary>
        /// attribute name, if attribute is present and value = ATTR_VALUE_ENABLED: items will be present in editor control, but not editable
        /// </summary>
        public const string ATTR_READONLY = "readOnly";

        /// <summary>
        /// attribute name for defining hardcoded values for an item 
        /// </summary>
        public const string ATTR_VALUES = "values";

        /// <summary>
        /// attribute name for defining the editor type for an item.
        /// see <see cref="TextEditorType"/>
        /// </summary>
        public const string ATTR_EDITOR = "editorType";

        /// <summary>
        /// attribute name for defining the encoding type for an item
        /// </summary>
        public const string ATTR_ENC = "enc";

        /// <summary>
        /// attribute name for defining whether an item is mandatory
        /// </summary>
        public const string ATTR_REQUIRED = "required";

        /// <summary>
        /// attribute name for defining whether several instances may be added (where otherwise displayed in a combo box)
        /// </summary>
        public const string ATTR_MULTI = "multi";

        /// <summary>
        /// attribute value for defining whether several instances may be added 
        /// (where otherwise displayed in a combo box) - only permit multiples when they already exist 
        /// (no free adding of new multiples)
        /// </summary>
        public const string ATTR_VALUE_MULTIFIXED = "fixed";

        /// <summary>
        /// attribute name for defining if a textedit item should be displayed as multiline textbox
        /// </summary>
        public const string ATTR_MULTILINE = "multiLine";

        /// <summary>
        /// attribute value for an on/enabled attribute values 
        /// </summary>
        public const string ATTR_VALUE_ENABLED = "1";

        // ---
        private readonly object lockobject = new object();

        /// <summary>
        /// initializes a new instance
        /// </summary>
        /// <param name="valuesProviderList">the initial list of values providers to use with this instance</param>
        /// <param name="secProviderList">the initial list of security providers to use with this instance</param>
        public XmlEditorGenerator(ValuesProviderList valuesProviderList, ValuesProviderList secProviderList)
        {
            this.ValuesProviderList = valuesProviderList;
            this.SecProviderList = secProviderList;
        }


        /// <summary>
        /// gets the list of values providers to use
        /// </summary>
        public ValuesProviderList ValuesProviderList
        {
            get;
            private set;
        }

        /// <summary>
        /// gets the list of security providers to use
        /// </summary>
        public ValuesProviderList SecProviderList
        {
            get;
            private set;
        }

        private void AddUsings(ValuesProviderList vpl, StringBuilder sb)
        {
            if (vpl == null) return;

            foreach (AbstractValuesProvider item in vpl)
            {
                foreach (string use in item.Usings)
                {
                    sb.AppendLine(use);
                }
            }

            // The default provider is handled separately because the enumeration above is not
            // shown to include it.
            if (vpl.DefaultValuesProvider == null) return;
            string[] usings = vpl.DefaultValuesProvider.Usings;
            for (int i = 0; i < usings.Length; i++)
            {
                string use2 = usings[i];
                sb.AppendLine(use2);
            }
        }

        /// <summary>
        /// generates code for using the <see cref="XmlEditorUserControl"/> control for editing
        /// an xsd conforming xml instance
        /// </summary>
        /// <param name="xml">xml structure for which the code should be generated</param>
        /// <param name="xPathConfigRoot">xpath to the root element of the xml structure</param>
        /// <param name="helpTextProvider">the help text support instance</param>
        /// <param name="className">name of the class</param>
        /// <param name="readOnly">configures whether the underlying visual control should be in read only mode</param>
        /// <returns>generated code</returns>
        public StringBuilder GenerateCode(XmlDocument xml, string xPathConfigRoot, IHelpTextProvider helpTextProvider, string className, bool readOnly)
        {

            // Calls are serialized, although each call builds its own GeneratorConfig and
            // StringBuilder.
            lock (this.lockobject)
            {
                GeneratorConfig config = new GeneratorConfig(xml, xPathConfigRoot, helpTextProvider);

                Dictionary<string, string> onLoadCode = new Dictionary<string, string>();

                StringBuilder sb = config.Code;
                sb.AppendLine("using System;");
                sb.AppendLine("using System.Security.Cryptography.X509Certificates;");
                sb.AppendLine("using quateza.Sdk.XmlEditor.ValuesEditor;");
                sb.AppendLine("using quateza.Sdk.WinFormControls.ValueEditor;");
                sb.AppendLine("using quateza.Sdk.WinFormControls.XmlEditor;");
                sb.AppendLine("using quateza.Sdk.Common.Xml;");
                sb.AppendLine("using quateza.Sdk.Crypto.EnvelopedDocument;");
                sb.AppendLine("using quateza.Sdk.Crypto.EnvelopedDocument.Signature;");
                sb.AppendLine("using System.Collections.Generic;");
                sb.AppendLine("using System.Threading.Tasks;");

                // Provider usings are appended after the fixed ones with no check for duplicates,
                // so the same using line can appear more than once.
                AddUsings(this.ValuesProviderList, config.Code);
                AddUsings(this.SecProviderList, config.Code);

                sb.AppendLine("");
                sb.AppendLine("namespace xmlEditorNS");
                sb.AppendLine("{");

                sb.AppendLine("    // -------- auto generated source code --------");

                sb.AppendLine(string.Concat("    public class ", className, " : AbstractXmlEditorWithAttributeSupport"));
                sb.AppendLine("    {");

                // The XPath is evaluated on the whole document; when it matches nothing the method
                // throws, after the usings and class header were already written to the builder.
                XmlNode rootnode = xml.SelectSingleNode(config.xPathConfigRoot);
                if (rootnode == null)
                {
                    throw new ArgumentException("root node not found!");
                }

                CreateCodeRecursive(config, onLoadCode, rootnode.ChildNodes, readOnly, className);

                sb.AppendLine(String.Concat("        public ", className, "()"));
                sb.AppendLine("        {");
                sb.AppendLine("            List<Task> inits = new List<Task>();");
                foreach (var entry in onLoadCode)
                {
                    // Each top-level leaf gets an OnLoad task, and the generated constructor waits
                    // for all of them before it returns.
                    sb.AppendLine(string.Concat("            inits.Add(Task.Run(() => ", entry.Key, "_OnLoad()));"));
                }

                sb.AppendLine("            Task.WaitAll(inits.ToArray());");

                sb.AppendLine("        }");
                sb.AppendLine("    }");
                sb.AppendLine("}");

                return sb;
            }
        }

        private void CreateCodeRecursive(GeneratorConfig config, Dictionary<string, string> onLoadCode, XmlNodeList nodeList, bool readOnly, string parentName)
        {
            // Scoped to one nodeList call, so the same element name under different parents is
            // emitted again in each generated class.
            List<string> createdElementsList = new List<string>();
            foreach (XmlNode node in nodeList)
            {
                XmlNode currentNode = node;
                // Comments, hidden nodes and names already emitted at this level are skipped; a
                // hidden first occurrence is never recorded, so a later visible sibling of that
                // name is still emitted.
                if (this.ShouldSkipNode(currentNode, createdElementsList))
                {
                    continue;
                }

                // A local copy is needed because readOnly must reach the following siblings
                // unchanged; only this node's subtree inherits a readOnly="1".
                bool readOnlyFromParent = readOnly; // don't change readOnly passed as parameter, because we will need it for following sibling xml nodes
                                                    // check if parent element is defined readOnly
                XmlAttribute readOnlyAttr = (readOnlyFromParent == false) && (currentNode.Attributes != null) ?
                    currentNode.Attributes[ATTR_READONLY] : null;
                // Once a parent is read-only, a child's own readOnly attribute is not read, so a
                // child cannot switch editing back on.
                readOnlyFromParent = ((readOnlyFromParent == false) && (readOnlyAttr != null)) ?
                    readOnlyAttr.Value == ATTR_VALUE_ENABLED : readOnlyFromParent;

                // check occurence
                List<XmlNode> siblings = null;
                bool mergeMenu = false;
                bool multiple = GetSiblingsAndMergeMenuFlag(currentNode, ref siblings, ref mergeMenu);
                if (this.HasChildElements(currentNode))
                {
                    // container node: one group per occurrence
                    Dictionary<string, string> childOnLoadCode = new Dictionary<string, string>();

                    for (int occ = 1; occ <= siblings.Count; occ++)
                    {
                        string variableName = currentNode.Name;
                        if (multiple)
                        {
                            // Occurrences are numbered from 1, e.g. three "port" siblings become
                            // port_1, port_2 and port_3.
                            variableName = string.Format("{0}_{1}", currentNode.Name, occ);
                        }

                        config.Code.AppendLine(string.Concat("        public node ", variableName, " = new node(\"", variableName, "\", typeof(", variableName, "_Class))"));

                        if (multiple && (mergeMenu == false))
                        {
                            this.AddRemoveMultiOptions(config.Code);
                        }

                        config.Code.AppendLine("        {");
                        config.Code.AppendLine("            isContainer = true;");
                        config.Code.AppendLine(string.Concat("            label = \"", this.CreateHelpTextCode(config, currentNode), "\";"));
                        config.Code.AppendLine(string.Concat("            name = \"", variableName, "\";"));
                        config.Code.AppendLine(string.Concat("            parent = \"", parentName, "\";"));
                        config.Code.AppendLine("        };");
                        config.Code.AppendLine(string.Concat("        public ", variableName, "_Class ", variableName, "_Editor"));
                        config.Code.AppendLine("    {");
                        config.Code.AppendLine(string.Concat("            get { return this.", variableName, "_editor; }"));
                        config.Code.AppendLine(string.Concat("            set { this.", variableName, "_editor = value; }"));
                        config.Code.AppendLine("    }");
                        config.Code.AppendLine("");

                        config.Code.AppendLine(string.Concat("    public class ", variableName, "_Class : AbstractOnLoadEditor"));
                        config.Code.AppendLine("    {");
                        // Children are generated from the occ-th occurrence but read their
                        // attributes from the first occurrence's children, since the first of each
                        // name is the one not skipped.
                        this.CreateCodeRecursive(config, childOnLoadCode, siblings[occ - 1].ChildNodes, readOnlyFromParent, currentNode.Name);
                        config.Code.AppendLine(string.Concat("        public ", variableName, "_Class()"));
                        config.Code.AppendLine("    {");
                        foreach (KeyValuePair<string, string> entry in childOnLoadCode)
                        {
                            // childOnLoadCode collects the defaults of the leaves directly inside
                            // this container; they are written into the nested class constructor
                            // as verbatim strings.
                            config.Code.AppendLine(string.Concat("            ", entry.Key, ".DefaultValue = @\"", entry.Value, "\";"));
                        }

                        // Cleared so the next occurrence's constructor only lists its own leaves
                        // and does not repeat earlier keys.
                        childOnLoadCode.Clear();
                        config.Code.AppendLine("    }");
                        config.Code.AppendLine("        public void OnLoad()");
                        config.Code.AppendLine("    {");
                        config.Code.AppendLine("            base.OnLoad();");
                        config.Code.AppendLine("    }");
                        config.Code.AppendLine("    }");
                    }
                }
                else
                {
                    // value node: one editable item per occurrence
                    for (int occ = 1; occ <= siblings.Count; occ++)
                    {
                        // InnerText of a value node joins all of its text, which becomes the
                        // default value.
                        string defaultValue = siblings[occ - 1].InnerText;
                        // Double quotes are doubled because the value is emitted inside a verbatim
                        // @"..." literal, e.g. a"b becomes a""b.
                        defaultValue = defaultValue.Replace("\"", "\"\"");

                        string variableName;
                        if (multiple)
                        {
                            variableName = string.Format("{0}_{1}", currentNode.Name, occ);
                        }
                        else
                        {
                            variableName = currentNode.Name;
                        }

                        // Dictionary.Add throws on a duplicate key; the names stay unique because
                        // repeated names are skipped and multiples carry suffixes.
                        onLoadCode.Add(variableName, defaultValue);

                        config.Code.AppendLine(string.Concat("        public leaf ", variableName, " = new leaf()"));

                        XmlAttribute requiredAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_REQUIRED] : null;
                        bool required = (requiredAttr != null) && (requiredAttr.Value == ATTR_VALUE_ENABLED);

                        XmlAttribute editorAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_EDITOR] : null;
                        bool passwordEditor = (editorAttr != null) && (editorAttr.Value != null) &&
                            editorAttr.Value.Equals("password", StringComparison.InvariantCultureIgnoreCase);
                        // Any editorType other than "password" counts as custom, and then none of
                        // the values, enc or sec editor code below is generated.
                        bool customEditor = !string.IsNullOrEmpty(editorAttr != null ? editorAttr.Value : null) && !passwordEditor;

                        XmlAttribute multiLineAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_MULTILINE] : null;
                        bool multiLine = (multiLineAttr != null) && (multiLineAttr.Value == ATTR_VALUE_ENABLED);

                        if (!customEditor)
                        {
                            // When remove options are generated, the values, enc and editor
                            // providers are not used for that item.
                            if (multiple && (mergeMenu == false))
                            {
                                this.AddRemoveMultiOptions(config.Code);
                            }
                            else
                            {
                                // Priority order: values attribute first, then enc, then
                                // editorType through the security providers.
                                XmlAttribute valuesAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_VALUES] : null;
                                if (valuesAttr != null)
                                {
                                    // if node has values attribute, assume values editor
                                    this.CreateValueEditor(config.Code, valuesAttr, currentNode, variableName);
                                }
                                else
                                {
                                    XmlAttribute encAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_ENC] : null;
                                    if (encAttr != null)
                                    {
                                        this.CreateValueEditor(config.Code, encAttr, currentNode, variableName);
                                    }
                                    else
                                    {
                                        XmlAttribute secAttr = (currentNode.Attributes != null) ? currentNode.Attributes[ATTR_EDITOR] : null;
                                        if (secAttr != null)
                                        {
                                            // check for special editor handling (date/time time zone text field etc.)
                                            this.CreateSecEditor(config.Code, secAttr, currentNode, variableName);
                                        }
                                    }
                                }
                            }
                        }

                        config.Code.AppendLine("        {");
                        // Password takes precedence, so multiLine is ignored for a password field.
                        if (passwordEditor)
                        {
                            config.Code.AppendLine("            isPassword = true;");
                        }
                        else if (multiLine)
                        {
                            config.Code.AppendLine("            multiLine = true;");
                        }

                        config.Code.AppendLine(string.Concat("            customEditor = ", customEditor ? "true" : "false", ";"));
                        config.Code.AppendLine(string.Concat("            readOnly = ", readOnlyFromParent ? "true" : "false", ";"));
                        config.Code.AppendLine(string.Concat("            name = \"", variableName, "\";"));
                        config.Code.AppendLine(string.Concat("            parent = \"", parentName, "\";"));
                        config.Code.AppendLine(string.Concat("            label = \"", this.CreateHelpTextCode(config, currentNode), "\";"));
                        config.Code.AppendLine(string.Concat("            defaultValue = @\"", defaultValue, "\";"));
                        config.Code.AppendLine(string.Concat("        }; public leaf Node_", variableName));
                        config.Code.AppendLine("    {");
                        config.Code.AppendLine(string.Concat("            get { return this.", variableName, "; }"));
                        // Only required items get a setter that throws ArgumentNullException for
                        // null.
                        if (required)
                        {
                            config.Code.AppendLine("            set");
                            config.Code.AppendLine("    {");
                            config.Code.AppendLine("                if (value == null)");
                            config.Code.AppendLine("    {");
                            config.Code.AppendLine(string.Concat("                    throw new ArgumentNullException(\"", variableName, "\");"));
                            config.Code.AppendLine("    }");
                            config.Code.AppendLine(string.Concat("                this.", variableName, " = value;"));
                            config.Code.AppendLine("    }");
                        }
                        else
                        {
                            config.Code.AppendLine(string.Concat("            set { this.", variableName, " = value; }"));
                        }

                        config.Code.AppendLine("    }");
                    }
                }

                // Recording the name here makes ShouldSkipNode pass over later same-named
                // siblings, because every occurrence was already emitted from the first one.
                createdElementsList.Add(currentNode.Name);
            }
        }

        private void AddRemoveMultiOptions(StringBuilder sb)
        {
            // A new GUID in "N" format has 32 hex digits without hyphens, so each remove class
            // gets a unique valid identifier, e.g. __fRemove followed by those digits.
            string guid = System.Guid.NewGuid().ToString("N");
            string removeFuncName = "__fRemove" + guid;

            sb.AppendLine("");
            sb.AppendLine(string.Concat("    public class ", removeFuncName, " : AbstractOnChangeEditor"));
            sb.AppendLine("    {");
            sb.AppendLine(string.Concat("        public string remove = ", removeFuncName, ".removeLabel;"));
            sb.AppendLine("        public void OnChange()");
            sb.AppendLine("    {");
            sb.AppendLine("            this.Editor.RemoveMultipleFromParent(this);");
            sb.AppendLine("    }");
            sb.AppendLine("    }");
            sb.AppendLine(string.Concat("    { public AbstractOnChangeEditor remove = new ", removeFuncName, "(null); };"));
        }

        private void CreateValueEditor(StringBuilder sb, XmlAttribute valuesAttr, XmlNode node, string currentEditVariableName)
        {
            if (this.ValuesProviderList == null) return;

            AbstractValuesProvider vp = this.ValuesProviderList.FindProviderFor(currentEditVariableName, valuesAttr, node);

            if (vp != null)
            {
                foreach (string line in vp.GenerateCode(currentEditVariableName, valuesAttr, node))
                {
                    sb.AppendLine(line);
                }
            }
        }

        private void CreateSecEditor(StringBuilder sb, XmlAttribute secAttr, XmlNode node, string currentEditVariableName)
        {
            if (this.SecProviderList == null) return;

            AbstractValuesProvider vp = this.SecProviderList.FindProviderFor(currentEditVariableName, secAttr, node);

            if (vp != null)
            {
                foreach (string line in vp.GenerateCode(currentEditVariableName, secAttr, node))
                {
                    sb.AppendLine(line);
                }
            }
        }

        private bool GetSiblingsAndMergeMenuFlag(XmlNode currentNode, ref List<XmlNode> siblings, ref bool mergeMenu)
        {
            siblings = new List<XmlNode>();
            // Default is true: without a qualifying multi attribute, no remove options are
            // generated for repeated siblings.
            mergeMenu = true;
            bool multiple = false;

            if (currentNode.Attributes != null)
            {
                if (currentNode.Attributes.GetNamedItem(ATTR_MULTI) != null)
                {
                    if (currentNode.Attributes[ATTR_MULTI].Value == ATTR_VALUE_ENABLED ||
                        currentNode.Attributes[ATTR_MULTI].Value == ATTR_VALUE_MULTIFIXED)
                    {
                        multiple = true;
                        // multi="1" clears mergeMenu so each occurrence gets its own remove
                        // option; multi="fixed" keeps it set, so existing multiples are shown but
                        // get no remove option.
                        mergeMenu = (currentNode.Attributes[ATTR_MULTI].Value != ATTR_VALUE_ENABLED); // disable merge menu options
                    }
                }
            }

            if (currentNode.ParentNode != null)
            {
                // Occurrences are gathered by element name under the same parent, so all
                // same-named siblings become numbered items even when they are not adjacent.
                XmlNodeList xnl = currentNode.ParentNode.SelectNodes("./" + currentNode.Name);
                // Two or more same-named siblings make the node multiple even without the multi
                // attribute, so the generated names then get the _1, _2 suffixes.
                multiple |= xnl.Count > 1;
                foreach (XmlNode xn in xnl)
                    siblings.Add(xn);
            } else
            {
                // When the node has a parent, siblings always includes the node itself, so the
                // occurrence loops in CreateCodeRecursive run at least once; a parentless node is
                // its only occurrence.
                siblings.Add(currentNode);
            }

            return multiple;
        }

        private bool ShouldSkipNode(XmlNode node, List<string> elementsCreated)
        {
            if (node.NodeType == XmlNodeType.Comment)
            {
                return true;
            }
            else if (elementsCreated.Contains(node.Name))
            {
                // only create one menue node
                return true;
            }

            // check if node should be skipped
            XmlNode hiddenProperty = (node.Attributes != null) ? node.Attributes.GetNamedItem(ATTR_HIDDEN) : null;
            bool hiddenNode = (hiddenProperty != null) ? hiddenProperty.Value == ATTR_VALUE_ENABLED : false;

            return hiddenNode;
        }

        /// <summary>
        /// escape ' and " chars in string with \'
        /// </summary>
        /// <param name="inString">input string</param>
        /// <returns>string with escaped ' and " chars</returns>
        public static string EscapeString(string inString)
        {
            // Backslashes are escaped first; otherwise the backslashes added for quotes would be
            // doubled again. \r\n pairs and Environment.NewLine become \r\n, and remaining line
            // breaks are escaped as well.
            string result = inString.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "\\r\\n").Replace(Environment.NewLine, "\\r\\n").Replace("\n", "\\n").Replace("\r", "\\r").Replace("'", "\\'");
            
            return result;
        }

        private bool HasChildElements(XmlNode node)
        {
            bool foundXmlElement = false;

            // Only element children count, so a node holding just text or comments is treated as a
            // value node.
            foreach(XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    foundXmlElement = true;
                    break;
                }
            }

            return foundXmlElement;
        }

        private string CreateHelpTextCode(GeneratorConfig config, XmlNode currentNode)
        {
            // description / help text support
            string helptext = string.Empty;
            if (config.HelpTextProvider != null)
            {
                helptext = config.HelpTextProvider.GetHelpTextFor(config.xml, currentNode);
                if (!string.IsNullOrEmpty(helptext))
                {
                    // Escaping is needed because the text is placed inside a regular quoted
                    // literal for label.
                    helptext = EscapeString(helptext);
                }
            }

            return helptext;
        }

        private class GeneratorConfig
        {
            /// <summary>
            /// initializes a new instance
            /// </summary>
            /// <param name="xml">xml structure for which the code should be generated</param>
            /// <param name="xPathConfigRoot">xpath to the root element of the xml structure</param>
            /// <param name="helpTextProvider">the help text support instance</param>
            public GeneratorConfig(XmlDocument xml, string xPathConfigRoot, IHelpTextProvider helpTextProvider)
            {
                if (xml == null)
                {
                    // The message is passed as the parameter name argument of
                    // ArgumentNullException.
                    throw new ArgumentNullException("The parameter xml cannot be null");
                }

                // An empty root path is rejected like null.
                if (string.IsNullOrEmpty(xPathConfigRoot))
                {
                    throw new ArgumentNullException("The parameter xPathConfigRoot cannot be null");
                }

                this.xml = xml;
                this.xPathConfigRoot = xPathConfigRoot;
                this.HelpTextProvider = helpTextProvider;
                this.Code = new StringBuilder();
            }

            /// <summary>
            /// gets the xpath to the root element of the xml structure
            /// </summary>
            public string xPathConfigRoot
            {
                get;
                private set;
            }

            /// <summary>
            /// gets the xml structure for which the code should be generated
            /// </summary>
            public XmlDocument xml
            {
                get;
                private set;
            }

            /// <summary>
            /// gets the help text support instance
            /// </summary>
            public IHelpTextProvider HelpTextProvider
            {
                get;
                private set;
            }

            /// <summary>
            /// gets the generated code
            /// </summary>
            public StringBuilder Code
            {
                get;
                private set;
            }
        }
    }
}
