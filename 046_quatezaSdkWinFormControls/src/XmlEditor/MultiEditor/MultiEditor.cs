using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using quateza.Sdk.WinFormControls.XmlEditor.DataTypes;

namespace quateza.Sdk.WinFormControls.XmlEditor.MultiEditor
{
    /// <summary>
    /// Provides the elements needed to generates editors in a PropertyGrid based on XmlEditor control parameters. The properties that will be listed are those for which the attribute MultiEditor is set. Each property item will have an expand button ("..") to modify the underlaying Xml data. A PropertyChanged event is raised when saving back the changes done by users to the Xml data.
    /// </summary>
    public abstract class MultiEditor : UITypeEditor
    {
        /// <summary>
        /// Implementing methods should return a reference to the XmlEditor control this MultiEditor can interact with.
        /// </summary>
        /// <returns>XmlEditor reference.</returns>
        protected abstract XmlEditorControl GetEditor();

        /// <summary>
        /// Turns the property being edited into an XPath under the editor's config root. Names come
        /// from the property type and its declaring types, moving outward. A trailing "__N" becomes
        /// the index [N].
        /// </summary>
        private String GetMultiEditorRelatedPath(ITypeDescriptorContext context, IServiceProvider provider)
        {
            String propertyName;
            int index;

            List<String> classNames = new List<String>();
            
            Type type = context.PropertyDescriptor.PropertyType;

            while (type != null)
            {
                // A string property has no type of its own to name, so the step uses the
                // provider's SettingName, and the walk continues from the component type.
                if (type == typeof(string))
                {
                    type = context.PropertyDescriptor.ComponentType;

                    propertyName = (string)provider.GetType().GetProperty("SettingName").GetValue(provider, null);
                }
                else
                {
                    propertyName = type.UnderlyingSystemType.Name;

                    // remove the E_Type ending if any (usually used for enumeratives)
                    propertyName = propertyName.Replace("E_Type", String.Empty);

                    // Moves to the enclosing type. The loop ends when there is no declaring type.
                    type = type.DeclaringType;
                }

                // handle the __Index suffix if existant
                String suffix = String.Empty;
                // Scans from the end for "__" followed by at least one character. The suffix is
                // taken only if it parses as a non-negative integer, so "Item__2" becomes
                // "Item[2]".
                for (index = propertyName.Length - 1; index >= 0; index--)
                {
                    if (propertyName[index] == '_' && index < propertyName.Length - 2 && propertyName[index + 1] == '_')
                    {
                        String potentialSuffix = propertyName.Substring(index + 2);

                        bool valid;
                        try
                        {
                            valid = Int32.Parse(potentialSuffix) >= 0;
                        }
                        catch
                        {
                            valid = false;
                        }

                        if (valid)
                        {
                            suffix = potentialSuffix;
                            propertyName = propertyName.Substring(0, index);
                            break;
                        }
                    }
                }

                classNames.Add(suffix.Trim().Length > 0 ? propertyName + '[' + suffix + ']' : propertyName);
            }

            StringBuilder xpathBuilder = new StringBuilder(GetEditor().XPathConfigRoot);

            // Starts at Count-2, which skips the last name collected: the outermost type.
            for (int i = classNames.Count - 2; i >= 0; i--)
            {
                xpathBuilder.Append('/');
                xpathBuilder.Append(classNames[i]);
            }

            return xpathBuilder.ToString();
        }

        /// <summary>This method is called automatically by the system when the user presses the button shown in an expandable property. We have to override this method to do our hting.
        /// Edits the specified object's value using the editor style indicated by the <see cref="GetEditStyle"/> method.</summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            if (GetEditor() != null)
            {
                String relatedXPath = GetMultiEditorRelatedPath(context, provider);

                MultiEditorForm form = GetEditor().MultiEditorForm;

                // Nothing changes unless the dialog returns OK, which only Add and Remove set.
                if (form.ShowDialog(GetEditor().FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    // x path returns a node list, always selecting now the first item of the list
                    XmlNode node = GetEditor().Document.SelectSingleNode(relatedXPath);
                    
                    int nbElements = node != null && node.ParentNode != null ? node.ParentNode.SelectNodes("*[name()='" + node.Name + "']").Count : 0;

                    if (node != null && node.ParentNode != null)
                    {
                        if (form.Action == MultiEditorForm.ActionEnum.Add)
                        {
                            // The new element is appended last, so its position is one more than
                            // the current count of same-named siblings.
                            String newXPath = relatedXPath.Substring(0, relatedXPath.LastIndexOf('/')) + "/" + node.Name + "[" + (nbElements + 1) + "]";

                            // A deep copy, so the new entry starts with the same children and
                            // values as the selected one.
                            XmlNode clone = node.CloneNode(true);

                            node.ParentNode.AppendChild(clone);

                            // Reloads the view before raising the event, so handlers see the
                            // updated tree.
                            GetEditor().ReloadXml(GetEditor().DefaultDisplayStyle);
                            
                            GetEditor().FireChangedEvent(new XmlEditorNodeChangedEventArgs(newXPath, clone, null, clone.ParentNode, String.Empty, String.Empty, XmlNodeChangedAction.Insert));
                        }
                        else if (form.Action == MultiEditorForm.ActionEnum.Remove)
                        {
                            // The parent is kept before removal, because the removed node no
                            // longer has a parent afterwards.
                            XmlNode parent = node.ParentNode;

                            // Only removes the entry when another one with the same name remains;
                            // the last instance is never removed.
                            if (nbElements > 1)
                            {
                                node.ParentNode.RemoveChild(node);

                                GetEditor().ReloadXml(GetEditor().DefaultDisplayStyle);

                                GetEditor().FireChangedEvent(new XmlEditorNodeChangedEventArgs(relatedXPath, node, parent, null, String.Empty, String.Empty, XmlNodeChangedAction.Remove));
                            }
                        }
                    }
                }
            }

            // return the unchanged value, this will be handled by the internal mechanisms of the component this editor is attached to
            return value;
        }

        /// <summary>This method is called by the system to determine what kind of UI it should display when the user attempts to edit the "value" property of one of the elements in the listbox. Since we don't want to handle the "value" property directly, we must return false here, because we don't support any UI for editing the value property directly.
        /// Gets the editor style used by the <see cref="EditValue"/> method.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> enumeration value that indicates the style of editor used by the <see cref="EditValue(ITypeDescriptorContext,IServiceProvider,object)"/> method. If the <see cref="UITypeEditor"/> does not support this method, then the method will indicate no further services are offered by returning "None".
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show the "..." button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
