/*
 * Turns an XML configuration document into C# source text for a WinForms editor. GenerateCode
 * writes the using lines and the opening of a partial class, finds the configuration root by XPath
 * and hands its children to GenCodeForNode. GenCodeForNode recurses through the elements: elements
 * with child elements become List fields plus nested partial classes, and leaf elements become
 * members whose editor code comes from the values or sec provider lists. Every step appends to the
 * single StringBuilder held by a GeneratorContext, so the order of the calls is the order of the
 * output. Leaf values are gathered in a dictionary that is written out as a GuiToElements_ method
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;
using quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
    public class XmlEditorGenerator
    {
        /// <summary>
        /// Names of the XML attributes the generator reads from each element; ATTR_VALUE_ENABLED is
        /// the value that turns a flag attribute on.
        /// </summary>
        public const string ATTR_HIDDEN = "hidden";
        public const string ATTR_READONLY = "readOnly";
        public const string ATTR_VALUES = "values";
        public const string ATTR_EDITOR = "editorType";
        public const string ATTR_ENC = "enc";
        public const string ATTR_REQUIRED = "required";
        public const string ATTR_MULTI = "multi";
        public const string ATTR_VALUE_MULTIFIXED = "fixed";
        public const string ATTR_MULTILINE = "multiLine";
        /// <summary>
        /// Flags are compared with this exact string, so readOnly="true" or hidden="yes" count as
        /// off; only "1" turns them on.
        /// </summary>
        public const string ATTR_VALUE_ENABLED = "1";
        /// <summary>
        /// Both provider lists are set once by the constructor, through private setters, and may be
        /// null; each generator method that reads them returns early or emits nothing when they
        /// are.
        /// </summary>
        private ValuesProviderList _valuesProviderList;
        /// <summary>
        /// Used only for elements carrying the enc attribute, and only when no values or editorType
        /// attribute is present.
        /// </summary>
        private ValuesProviderList _SecProviderList;

        // Used for locking ressources // Thread savety 04.04.2012
        private readonly object lockObject = new object();
        /// <summary>
        /// Either list may be null: GenerateUsings, GenerateValueProviderValueList and
        /// GenerateSecGui each skip a null list.
        /// </summary>
        public XmlEditorGenerator(ValuesProviderList valuesProviderList, ValuesProviderList secProviderList)
        {
            this.ValuesProviderList = valuesProviderList;
            this.SecProviderList = secProviderList;
        }



        public ValuesProviderList ValuesProviderList
        {
            get { return _valuesProviderList; }
            private set { _valuesProviderList = value; }
        }

        public ValuesProviderList SecProviderList
        {
            get { return _SecProviderList; }
            private set { _SecProviderList = value; }
        }

        /// <summary>
        /// Generate C# Code for a class to represent the Xml Document in C# code. Gui element for editing the document will be generated.
        /// </summary>
        /// <param name="xml">The xml document to generate code for.</param>
        /// <param name="xPathConfigRoot">Path in config file relative to current config node for finding configuration element.</param>
        /// <param name="helpTextProvider">Provides help text for fields.</param>
        /// <param name="className">The class name to use in generated C# code.</param>
        /// <param name="readOnly">Whether item should be disabled to user editing.</param>
        /// <returns>C# code.</returns>
        public StringBuilder GenerateCode(XmlDocument xml, string xPathConfigRoot, IHelpTextProvider helpTextProvider, string className, bool readOnly)
        {
            // Block other threads // Thread savety 04.04.2012
            lock (lockObject)
            {

                // The context owns the one StringBuilder that every later step appends to, and it
                // is the builder this method returns; its constructor throws if xml is null or
                // xPathConfigRoot is null or empty.
                GeneratorContext stateObj = new GeneratorContext(xml, xPathConfigRoot, helpTextProvider);
                // Collects, for the top-level class, each leaf member name and the escaped text of
                // its element, filled by GenCodeForNode and written out as the closing
                // GuiToElements_ method.
                Dictionary<string, string> collectionControlSetPropertyCode = new Dictionary<string, string>();

                stateObj.GetCode().AppendLine("using System;");
                stateObj.GetCode().AppendLine("using System.Drawing;");
                stateObj.GetCode().AppendLine("using System.Windows.Forms;");
                stateObj.GetCode().AppendLine("using System.ComponentModel;");
                stateObj.GetCode().AppendLine("using System.Collections.Generic;");
                stateObj.GetCode().AppendLine("using System.Xml;");


                stateObj.GetCode().AppendLine("using System.Xml.XPath;");
                stateObj.GetCode().AppendLine("using System.Collections;");
                stateObj.GetCode().AppendLine("using quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor;");
                stateObj.GetCode().AppendLine("using quateza.Sdk.WinFormControls.XmlEditor.HelpTextSupport;");
                // The using lines are written first, then a cached line, then one line for each
                // using string the providers declare.
                stateObj.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440469563));

                // additional using statemets
                GenerateUsings(ValuesProviderList, stateObj.GetCode());
                // Provider usings are appended unchanged and duplicates are not removed, so a
                // namespace listed by both lists appears twice.
                GenerateUsings(SecProviderList, stateObj.GetCode());

                stateObj.GetCode().AppendLine("");
                stateObj.GetCode().AppendLine("public partial class " + className);
                stateObj.GetCode().AppendLine("{");

                stateObj.GetCode().AppendLine("// See if we are in the designer.");
                stateObj.GetCode().AppendLine("public bool InDesignMode = false;");

                // The XPath is applied to the whole document, and the class header is already in
                // the builder; if nothing matches, the exception below is thrown and the partly
                // built builder is not returned.
                XmlNode eltRoot = xml.SelectSingleNode(stateObj.GetXmlPathConfigRoot());

                if (eltRoot == null)
                {
                    throw new ArgumentException("No root node found for xml editor file");
                }
  

                // Only the root's children are generated; the root element itself produces no
                // member, but className is passed as the parent node name of these first-level
                // members.
                GenCodeForNode(stateObj, collectionControlSetPropertyCode, eltRoot.ChildNodes, readOnly, className);

                // Written after the recursion, so it holds every pair added at this level; nested
                // levels write their own GuiToElements_ methods inside their nested classes.
                stateObj.GetCode().AppendLine("public void GuiToElements_" + className + "()");
                stateObj.GetCode().AppendLine("{");
                stateObj.GetCode().AppendLine("// collection xml element handling");
                stateObj.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470308));
                foreach (KeyValuePair<string, string> kvp in collectionControlSetPropertyCode)
                {
                    // Writes one assignment for each collected pair, key as the member name and
                    // the escaped element text as the right-hand side, in the dictionary's
                    // enumeration order.
                    stateObj.GetCode().AppendLine("" + kvp.Key + " = " + kvp.Value + ".ToArray();");
                }
                stateObj.GetCode().AppendLine("}");
                stateObj.GetCode().AppendLine("}");
                return stateObj.GetCode();
            }
        }

        /// <summary>
        /// Walks one level of sibling nodes. For each name not yet seen it gathers all siblings
        /// with that name, emits either nested classes (child elements present) or leaf members,
        /// and recurses with the effective read-only flag. Leaf pairs go into the dictionary passed
        /// in by the caller, while nested levels use a dictionary of their own.
        /// </summary>
        private void GenCodeForNode(GeneratorContext state, Dictionary<string, string> collectionControlSetPropertyCode, XmlNodeList lstChildMembers, bool controlsReadonly, string parentNodeName)
        {
            // Records the names already handled at this level. Together with
            // CheckForMultipleChilds, which gathers all same-named siblings on first sight, this
            // makes each name generate once.
            List<string> childNames = new List<string>();

            foreach (XmlNode child in lstChildMembers)
            {

                // Comments, names already handled and elements with hidden="1" are skipped; a
                // skipped node is not added to childNames, so a later sibling with the same name
                // is still checked.
                if (CheckifChildMemberShouldBeSkipped(child, childNames))
                {
                    continue;
                }
                bool parentReadOnly = controlsReadonly;



                XmlAttribute xAttReadOnly;

                // Text and other non-element nodes have null Attributes, so every attribute lookup
                // in this method guards against null first.
                if (child.Attributes == null)
                {
                    xAttReadOnly = null;
                }
                else
                {
                    xAttReadOnly = child.Attributes[ATTR_READONLY];
                }
                // Read-only is inherited: once a parent is read-only, a child cannot switch it
                // off, because readOnly="0" only fails to add to the flag.
                parentReadOnly = parentReadOnly || (xAttReadOnly != null && xAttReadOnly.Value == ATTR_VALUE_ENABLED);

                // Check for Multiple elements
                List<XmlNode> lstMembersForMultis;
                bool bIsMulti, bIsMultiFixed;
                // lstMembersForMultis receives every sibling with the same name, or the node alone
                // when it has no parent. For three <port> siblings it holds all three and bIsMulti
                // is true.
                bIsMulti = CheckForMultipleChilds(child, out lstMembersForMultis, out bIsMultiFixed);

                // Branch on whether the first element of the name has element children; the same
                // choice is then used for all its same-named siblings.
                if (CheckForChildElements(child))
                {
                    // Leaf pairs of the nested instance go into a separate dictionary, so they are
                    // written into that instance's own GuiToElements_ method rather than the
                    // enclosing one.
                    Dictionary<string, string> collectionControlSetPropertyCodeMulti = new Dictionary<string, string>();

                    int count = 1;

                    // One List field and one nested class for each same-named sibling, indexed
                    // from 1 to match the name suffix below.
                    while (count <= lstMembersForMultis.Count)
                    {
                        string multiCollectionName = child.Name;
                        if (bIsMulti)
                        {
                            // Multi members get a 1-based suffix: three <server> siblings give
                            // server1, server2, server3; a single element without multi keeps the
                            // bare name.
                            multiCollectionName = string.Format("{0}{1}", child.Name, count);
                        }

                        state.GetCode().AppendLine(string.Format("public List<{0}> {0} = new List<{0}>();", multiCollectionName));

                        // An add-button class is emitted only for multi="1"; multi="fixed" and
                        // multiples found only by counting siblings keep bIsMultiFixed true and
                        // skip it.
                        if (bIsMulti && !bIsMultiFixed)
                        {
                            GenerateGenGuiaddFixed(state.GetCode());
                        }

                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470083));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470139));
                        string helpText = GetHelpTextFor(state, child);
                        // Braces in the help text are doubled because the text is concatenated
                        // into the format string; string.Format turns "{{x}}" back into "{x}"
                        // instead of reading it as a placeholder.
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470034) + helpText.Replace("{", "{{").Replace("}", "}}") + StringResourceCache.GetCachedString(-1440470030), helpText) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470071) + multiCollectionName + StringResourceCache.GetCachedString(-1440470030), multiCollectionName) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470051) + parentNodeName + StringResourceCache.GetCachedString(-1440470030), parentNodeName) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470228));
                        state.GetCode().AppendLine(string.Format(StringResourceCache.GetCachedString(-1440470165), multiCollectionName));
                        state.GetCode().AppendLine("{");
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470193) + multiCollectionName + StringResourceCache.GetCachedString(-1440470187));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471898) + multiCollectionName + StringResourceCache.GetCachedString(-1440471925));
                        state.GetCode().AppendLine("}");
                        state.GetCode().AppendLine("");
                        state.GetCode().AppendLine("public partial class " + multiCollectionName + StringResourceCache.GetCachedString(-1440468332));
                        state.GetCode().AppendLine("{");

                        // Recurses into this particular instance's children, not the first
                        // sibling's, with the inherited read-only flag, and with the unsuffixed
                        // element name as the parent node name.
                        GenCodeForNode(state, collectionControlSetPropertyCodeMulti, lstMembersForMultis[count - 1].ChildNodes, parentReadOnly, child.Name);

                        state.GetCode().AppendLine("public void GuiToElements_" + multiCollectionName + StringResourceCache.GetCachedString(-1440471908));
                        state.GetCode().AppendLine("{");
                        foreach (KeyValuePair<string, string> kvp in collectionControlSetPropertyCodeMulti)
                        {
                            state.GetCode().AppendLine("" + kvp.Key + " = " + kvp.Value + ".ToArray();");
                        }
                        // Cleared after it is written so the next sibling instance starts empty;
                        // without this, Add for the next instance would throw on the repeated
                        // member names.
                        collectionControlSetPropertyCodeMulti.Clear();
                        state.GetCode().AppendLine("}");
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471839));
                        state.GetCode().AppendLine("{");
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471847));
                        state.GetCode().AppendLine("}");
                        state.GetCode().AppendLine("}");
                        count++;
                    }
                } 
                else
                {
                    string childOutputName;
                    // One leaf member for each same-named sibling, named with a 1-based suffix
                    // when the group is multi.
                    for (int i = 1; i <= lstMembersForMultis.Count; i++)
                    {
                        string propertyCode;

                        // Backslashes are escaped before quotes, so the backslash added in front
                        // of a quote is not doubled again.
                        propertyCode = lstMembersForMultis[i-1].InnerText.Replace("\\", "\\\\").Replace("\"", "\\\"");
                        // CRLF is folded to LF first so it yields one line break. For example, the
                        // text a CRLF b becomes a" + Environment.NewLine + "b, meant to sit inside
                        // a quoted literal.
                        propertyCode = propertyCode.Replace("\r\n", "\n").Replace("\r", "\" + Environment.NewLine + \"").Replace("\n", "\" + Environment.NewLine + \"");

                        if (bIsMulti)
                        {
                            childOutputName = string.Format("{0}{1}", child.Name, i);
                        }
                        else
                        {
                            childOutputName = child.Name;
                        }
                        // Dictionary.Add throws ArgumentException on a repeated key, for example
                        // when a multi name like item1 matches a separate element that is
                        // literally named item1.
                        collectionControlSetPropertyCode.Add(childOutputName, propertyCode);

                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440472003) + childOutputName + StringResourceCache.GetCachedString(-1440396055));

                        XmlAttribute xAttMultiLine = child.Attributes != null ? child.Attributes[ATTR_MULTILINE] : null;
                        bool bIsMultiLine = xAttMultiLine != null && xAttMultiLine.Value == ATTR_VALUE_ENABLED;

                        XmlAttribute xAttEnc = child.Attributes != null ? child.Attributes[ATTR_ENC] : null;
                        // Encryption is signalled by the attribute merely being present, whatever
                        // its value, unlike required and multiLine, which need "1".
                        bool bIsEncrypted = xAttEnc != null;

                        XmlAttribute xAttRequired = child.Attributes != null ? child.Attributes[ATTR_REQUIRED] : null;
                        bool bIsRequired = xAttRequired != null && xAttRequired.Value == ATTR_VALUE_ENABLED;

                        // Editor code is emitted only for editable members. The attributes are
                        // tried in a fixed order: add-button for multi="1", then values, then
                        // editorType, then enc, and the first match wins.
                        if (!parentReadOnly)
                        {
                            if (bIsMulti && !bIsMultiFixed)
                            {
                                GenerateGenGuiaddFixed(state.GetCode());
                            } else
                            {
                                XmlAttribute xAttValue = child.Attributes != null ? child.Attributes[ATTR_VALUES] : null;
                                if (xAttValue != null)
                                {
                                    GenerateValueProviderValueList(state.GetCode(), childOutputName, xAttValue, child);
                                }
                                else
                                {
                                    XmlAttribute xAttEditor = child.Attributes != null ? child.Attributes[ATTR_EDITOR] : null;
                                    if (xAttEditor != null)
                                    {
                                        // editorType goes through the same values provider lookup
                                        // as values; which provider answers is up to
                                        // ValuesProviderList.FindProviderFor.
                                        GenerateValueProviderValueList(state.GetCode(), childOutputName, xAttEditor, child);
                                    }
                                    else
                                    {
                                        xAttEnc = child.Attributes != null ? child.Attributes[ATTR_ENC] : null;
                                        if (xAttEnc != null)
                                        {
                                            GenerateSecGui(state.GetCode(), childOutputName, xAttEnc, child);

                                        }
                                    }
                                }
                            }
                        }


                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470083));
                        // An encrypted member gets only the encryption line; the required line is
                        // written only when enc is absent.
                        if (bIsEncrypted)
                        {
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471988));
                        }
                        else if (bIsRequired)
                        {
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471647));
                        }

                        string readOnlyValue = parentReadOnly ? StringResourceCache.GetCachedString(-1440249052) : StringResourceCache.GetCachedString(-1440469658);
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440471579) + readOnlyValue + StringResourceCache.GetCachedString(-1440224114), readOnlyValue) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470071) + childOutputName + StringResourceCache.GetCachedString(-1440470030), childOutputName) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470051) + parentNodeName + StringResourceCache.GetCachedString(-1440470030), parentNodeName) + StringResourceCache.GetCachedString(-1440238110));
                        string helpText = GetHelpTextFor(state, child);
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440470034) + helpText.Replace("{", "{{").Replace("}", "}}") + StringResourceCache.GetCachedString(-1440470030), helpText) + StringResourceCache.GetCachedString(-1440238110));
                        // The escaped element text is written through the same brace-doubling
                        // trick as the help text, so braces in the XML value survive
                        // string.Format.
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440471563) + propertyCode.Replace("{", "{{").Replace("}", "}}") + StringResourceCache.GetCachedString(-1440470030), propertyCode) + StringResourceCache.GetCachedString(-1440238110));
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471585) + childOutputName);
                        state.GetCode().AppendLine("{");
                        state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440470193) + childOutputName + StringResourceCache.GetCachedString(-1440471774));
                        // multiLine="1" selects a longer block of cached lines built around the
                        // member name; any other value selects the single-line form.
                        if (bIsMultiLine)
                        {
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471752));
                            state.GetCode().AppendLine("{");
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471754));
                            state.GetCode().AppendLine("{");
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471687) + string.Format(StringResourceCache.GetCachedString(-1440471717) + childOutputName, childOutputName) + StringResourceCache.GetCachedString(-1440471723));
                            state.GetCode().AppendLine("}");
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471402) + childOutputName + StringResourceCache.GetCachedString(-1440471324));
                            state.GetCode().AppendLine("}");
                        } else 
                        {
                            state.GetCode().AppendLine(StringResourceCache.GetCachedString(-1440471898) + childOutputName + StringResourceCache.GetCachedString(-1440471308));
                        }
                        
                        state.GetCode().AppendLine("}");
                    }
                  }
                // Added after the whole group is processed, so later siblings with this name are
                // skipped by CheckifChildMemberShouldBeSkipped.
                childNames.Add(child.Name);
              }
         }

        /// <summary>
        /// Appends a small partial class with a generated name plus one line referring to it, used
        /// where a multi="1" element needs an add control.
        /// </summary>
        private void GenerateGenGuiaddFixed(StringBuilder code)
        {
            // The "N" format gives 32 hex digits with no hyphens, which can be used in an
            // identifier, and a new GUID on each call keeps repeated button class names from
            // clashing.
            string delitemId = Guid.NewGuid().ToString("N");
            string gDelButtonName = "btn" + delitemId;

            code.AppendLine("");
            code.AppendLine("public partial class " + gDelButtonName + StringResourceCache.GetCachedString(-1440471507));
            code.AppendLine("{");
            code.AppendLine("public void GuiToElements_" + gDelButtonName + StringResourceCache.GetCachedString(-1440471504));
            code.AppendLine(StringResourceCache.GetCachedString(-1440471526));
            code.AppendLine("{");
            code.AppendLine(StringResourceCache.GetCachedString(-1440471476));
            code.AppendLine("}");
            code.AppendLine("}");
            code.AppendLine(StringResourceCache.GetCachedString(-1440238102) + string.Format(StringResourceCache.GetCachedString(-1440469912) + gDelButtonName + StringResourceCache.GetCachedString(-1440469901), gDelButtonName) + StringResourceCache.GetCachedString(-1440238110));
        }

        /// <summary>
        /// Writes each provider's Usings strings exactly as given, one per line, then those of the
        /// default provider; a null list or a null default provider ends the method early.
        /// </summary>
        private void GenerateUsings(ValuesProviderList providerList, StringBuilder code)
        {
            if (providerList == null)
            {
                return;
            }

            foreach (AbstractValuesProvider valuesProvider in providerList)
            {
                string[] ns = valuesProvider.Usings;
                for (int i = 0; i < ns.Length; i++)
                {
                    string usingNamespace = ns[i];
                    code.AppendLine(usingNamespace);
                }
            }

            if (providerList.DefaultValuesProvider == null)
            {
                return;
            }

            string[] nsList = providerList.DefaultValuesProvider.Usings;
            for (int i = 0; i < nsList.Length; i++)
            {
                string usingNamespace = nsList[i];
                code.AppendLine(usingNamespace);
            }
        }



        /// <summary>
        /// Emits nothing when the list is null or when FindProviderFor returns no provider for this
        /// name, attribute and node; otherwise it appends the provider's lines in order.
        /// </summary>
        private void GenerateValueProviderValueList(StringBuilder code, string name, XmlAttribute values, XmlNode xmlNode)
        {
            if (ValuesProviderList == null)
            {
                return;
            }


            AbstractValuesProvider provider = ValuesProviderList.FindProviderFor(name, values, xmlNode);
            if (provider != null)
            {
                foreach (string line in provider.GenerateCode(name, values, xmlNode))
                {
                    code.AppendLine(line);
                }
            }
        }

        /// <summary>
        /// Same pattern as GenerateValueProviderValueList, but it asks the sec provider list with
        /// the enc attribute.
        /// </summary>
        private void GenerateSecGui(StringBuilder code, string name, XmlAttribute enc, XmlNode xmlNode)
            {
                if (SecProviderList == null)
                {
                    return;
                }

                AbstractValuesProvider provider = SecProviderList.FindProviderFor(name, enc, xmlNode);
                if (provider != null)
                {
                    foreach (string line in provider.GenerateCode(name, enc, xmlNode))
                    {
                        code.AppendLine(line);
                    }
                }
            }

        /// <summary>
        /// Returns whether the node is a multi and outputs all same-named siblings. multi="1" gives
        /// multi and not fixed, multi="fixed" gives multi and fixed, and other values are ignored.
        /// More than one same-named sibling also makes it multi while leaving fixed true.
        /// </summary>
        private bool CheckForMultipleChilds(XmlNode xmlNode, out List<XmlNode> lstMembersForMultis, out bool bIsMultiFixed)
        {
            lstMembersForMultis = new List<XmlNode>();
            bIsMultiFixed = true;
            bool bIsMulti = false;
            if (xmlNode.Attributes != null && xmlNode.Attributes.GetNamedItem(ATTR_MULTI) != null)
            {
                if (xmlNode.Attributes[ATTR_MULTI].Value == ATTR_VALUE_ENABLED ||
                    xmlNode.Attributes[ATTR_MULTI].Value == ATTR_VALUE_MULTIFIXED)
                {
                    bIsMulti = true;
                    bIsMultiFixed = (xmlNode.Attributes[ATTR_MULTI].Value != ATTR_VALUE_ENABLED);
                }
            }
            if (xmlNode.ParentNode != null)
            {
                // A relative XPath selects the node's own siblings by name, including the node
                // itself, in document order.
                XmlNodeList childsOfNode = xmlNode.ParentNode.SelectNodes("./" + xmlNode.Name);
                // The sibling count can only add to a multi flag already set by the attribute; a
                // single element with multi="1" stays multi and gets the suffix 1.
                bIsMulti = bIsMulti || (childsOfNode.Count > 1);

                // A lot of child members
                foreach (XmlNode child in childsOfNode)
                {
                    lstMembersForMultis.Add(child);
                }
            }
            else
            {
                // A node whose parent is the document xml body
                lstMembersForMultis.Add(xmlNode);
            }
            return bIsMulti;
        }

        /// <summary>
        /// Checks in order for comments, names already handled at this level, and hidden="1"; the
        /// first that matches skips the node.
        /// </summary>
        private bool CheckifChildMemberShouldBeSkipped(XmlNode child, List<string> childNames)
        {
            // Skip Comments
            if (child.NodeType == System.Xml.XmlNodeType.Comment)
            {
                return true;
            }

            // Skip node which have been added as a multi
            if (childNames.Contains(child.Name))
            {
                return true;
            }


            // Skip hidden elements
            XmlNode attHidden = child.Attributes != null ? child.Attributes.GetNamedItem(ATTR_HIDDEN) : null;
            return (attHidden != null && attHidden.Value == ATTR_VALUE_ENABLED);
        }

        // Routine to escape strings
        public static string EscapeString(string inString)
        {
            // Order matters: backslashes first so later escapes are not doubled. A CR LF pair
            // becomes \r then \n in turn, giving the escape text \r\n.
            return inString.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace(Environment.NewLine, "\\r\\n").Replace("\n", "\\n");
        }
        /// <summary>
        /// True as soon as one direct child is an element; text, comment or empty content returns
        /// false, which makes the node a leaf.
        /// </summary>
        private bool CheckForChildElements(XmlNode xmlNode)
        {
            foreach (XmlNode child in xmlNode.ChildNodes)
            {
                if (child.NodeType == System.Xml.XmlNodeType.Element)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns an empty string when there is no help provider; a non-empty provider result is
        /// escaped for a C# literal, and an empty or null result is returned as the provider gave
        /// it.
        /// </summary>
        private string GetHelpTextFor(GeneratorContext state, XmlNode child)
        {
            string helpText = string.Empty;
            if (state.HelpTextProvider() != null)
            {
                helpText = state.HelpTextProvider().GetHelpTextFor(state.GetXmlDocument(), child);
                if (!String.IsNullOrEmpty(helpText))
                {
                    helpText = EscapeString(helpText);
                }
            }
            return helpText;
        }

        /// <summary>
        /// Holds one generation run's inputs and its output builder. It is created once in
        /// GenerateCode and passed through every recursive call, so all output lands in the same
        /// StringBuilder.
        /// </summary>
        private sealed class GeneratorContext
        {
            private XmlDocument _xmlDocument;
            private string _xPathConfigRoot;
            private IHelpTextProvider _helpTextProvider;
            private StringBuilder _sbCode;

            /// <summary>
            /// The help text provider may be null; the document and XPath are checked here so later
            /// calls can use them without checks.
            /// </summary>
            public GeneratorContext(XmlDocument xmlDocument, string xPathConfigRoot, IHelpTextProvider helpTextProvider)
            {
                if (xmlDocument == null)
                {
                    throw new ArgumentNullException("xmlDocument");
                }

                if (String.IsNullOrEmpty(xPathConfigRoot))
                {
                    throw new ArgumentNullException("xPathConfigRoot");
                }

                SetXmlDocument(xmlDocument);
                SetXmlPathConfigRoot(xPathConfigRoot);
                SetHelpTextProvider(helpTextProvider);
                SetCode(new StringBuilder());
            }

            public XmlDocument GetXmlDocument()
            {
                return this._xmlDocument;
            }
            private void SetXmlDocument(XmlDocument xmlDocument)
            {
                this._xmlDocument = xmlDocument;
            }

            public string GetXmlPathConfigRoot()
            {
                return this._xPathConfigRoot;
            }
            private void SetXmlPathConfigRoot(string xPathConfigRoot)
            {
                this._xPathConfigRoot = xPathConfigRoot;
            }

            public IHelpTextProvider HelpTextProvider()
            {
                return this._helpTextProvider;
            }
            private void SetHelpTextProvider(IHelpTextProvider helpTextProvider)
            {
                this._helpTextProvider = helpTextProvider;
            }

            public StringBuilder GetCode()
            {
                return this._sbCode;
            }
            private void SetCode(StringBuilder code)
            {
                this._sbCode = code;
            }
        }
    }
}
