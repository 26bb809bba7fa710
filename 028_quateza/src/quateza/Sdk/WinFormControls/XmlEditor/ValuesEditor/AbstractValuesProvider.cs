/*
 * Turns an XML attribute into C# source lines that give a generated property a custom WinForms UI
 * editor, a type converter, or both. A concrete provider uses the abstract members to say which
 * kinds it supplies, which base type each uses and what constructor arguments to pass.
 * GenerateCode checks those types, then emits one sealed subclass per kind whose constructor
 * forwards the arguments to its base. It ends with the attribute lines that point at those
 * subclasses. Usings and Assemblies carry what the generated code needs to compile, and Lookup
 * decides whether a provider applies to an attribute at all.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml.Serialization;
using quateza;


namespace quateza.Sdk.WinFormControls.XmlEditor.ValuesEditor
{
    public abstract class AbstractValuesProvider
    {

        //
        // Every class that derives from AbstractValuesProvider has to implement these things, so that
        // the XmlEditorGenerator can easily generated code for the derived instances.
        //

        // -------------- abstract mehtods & properties
        public abstract string[] Usings
        {
            get;
        }
        public abstract string[] Assemblies
        {
            get;
        }
        /// <summary>
        /// Returns true when this provider should handle the attribute.
        /// ValuesProviderList.FindProviderFor takes the first provider whose Lookup is true, so a
        /// provider that always answers true shadows every later one.
        /// </summary>
        public abstract bool Lookup(string varName, XmlAttribute attribute, XmlNode node);

        public abstract bool HasUIEditor
        {
            get;
        }
        public abstract System.Type UIEditorType
        {
            get;
        }
        /// <summary>
        /// Returns the text placed verbatim between the parentheses of base(...) in the generated
        /// editor constructor; GenerateCode calls it only when HasUIEditor is true.
        /// </summary>
        protected abstract string GeneratorCode_EditorCtorParams(string varName, XmlAttribute attribute, XmlNode node);

        protected abstract bool HasTypeConverter
        {
            get;
        }
        public abstract System.Type TypeConverterType
        {
            get;
        }
        /// <summary>
        /// Returns the text placed verbatim inside base(...) of the generated converter
        /// constructor; GenerateCode calls it only when HasTypeConverter is true.
        /// </summary>
        protected abstract string GeneratorCode_TypeConverterCtorParams(string varName, XmlAttribute attribute, XmlNode node);
        // ------ end of abstract stuff      

        // ------ code parts for ui editors and typeconverters
        // these code parts are needed for code generation
        protected string Snippet_XmlEditorControlProperty()
        {
            // Both snippets are pasted into the generated constructor bodies, so the name
            // editTarget and the properties XmlEditorControl and XmlDataNodeRequestor must be
            // reachable from the generated subclass through its base type; the is-checks leave a
            // property untouched when editTarget is not of that type.
            return @"			if (editTarget is XmlEditor.XmlEditorControl)
			{
				this.XmlEditorControl = (XmlEditor.XmlEditorControl)editTarget;
			}";
        }
        protected string Snippet_XmlEditorControlDataProperty()
        {
            return @"			if (editTarget is XmlEditor.IAbstractXmlDataNodeRequestor)
			{
				this.XmlDataNodeRequestor = (XmlEditor.IAbstractXmlDataNodeRequestor)editTarget;
			}";
        }

        protected string GetClassName(Type type, string varName)
        {
            return GetClassName(type.Name, varName);
        }
        protected string GetClassName(string name, string varName)
        {
            // A fresh Guid in N format (32 hex digits, no dashes) keeps names distinct even when
            // the same type and variable are generated twice; e.g. type FileSelectorEditor and
            // varName path give _FileSelectorEditor_path followed by 32 hex digits.
            Guid guid = Guid.NewGuid();
            return "_" + name + "_" + varName + guid.ToString("N");
        }

        /// <summary>
        /// Gets code parts for the aboth defined abstract methods and properties
        /// These parts are needed for the build-in code generation
        /// </summary>
        /// <param name="varName">the name of the variable in the VariableSection</param>
        /// <param name="attribute">the attribute the control</param>
        /// <param name="node">The node of the control</param>
        /// <returns>The generated source code lines</returns>
        public string[] GenerateCode(string varName, XmlAttribute attribute, XmlNode node)
        {
            // These stay empty when a kind is not supplied and are only read under the matching
            // Has flag.
            string uiEditorClassName = string.Empty, typeConverterClassName = string.Empty;
            List<string> sourceCode = new List<string>();

            // Both type checks run before any line is emitted, so a misconfigured provider throws
            // without producing partial output.
            if (HasUIEditor)
            {
                if (UIEditorType == null)
                {
                    throw new System.ApplicationException("UIEditorType musnt be NULL!");
                }
                // IsSubclassOf is false for the type itself, so the editor must be a strict
                // subclass of AbstractValuesUITypeEditor, not that class.
                if (!UIEditorType.IsSubclassOf(typeof(AbstractValuesUITypeEditor)))
                {
                    throw new System.ApplicationException("UIEditorType is wrong! Have to be derived from AbstractValuesUITypeEditor.");
                }

                uiEditorClassName = GetClassName(this.UIEditorType, varName);
            }
            if (HasTypeConverter)
            {
                if (this.TypeConverterType == null)
                {
                    throw new System.ApplicationException("TypeConverterType musnt be NULL!");
                }
                if (!this.TypeConverterType.IsSubclassOf(typeof(AbstractStringConverter)))
                {
                    throw new System.ApplicationException("TypeConverterType is wrone! Have to be derived from AbstractStringConverter.");
                }

                typeConverterClassName = GetClassName(this.TypeConverterType, varName);
            }

            if (HasUIEditor)
            {
                sourceCode.Add(@"#region E D I T O R ");
                // The base is named by its short Name, so the generated source compiles only where
                // that type's namespace is in scope.
                sourceCode.Add(string.Format(@"	sealed class {0} : {1}", uiEditorClassName, UIEditorType.Name));
                sourceCode.Add(@"	{");
                sourceCode.Add(string.Format(@"		public {0}() : base({1})", uiEditorClassName, GeneratorCode_EditorCtorParams(varName, attribute, node)));
                sourceCode.Add(@"		{");
                sourceCode.Add(Snippet_XmlEditorControlProperty());
                sourceCode.Add(Snippet_XmlEditorControlDataProperty());
                sourceCode.Add(@"		}");
                sourceCode.Add(@"	}");
                sourceCode.Add(@"#endregion");
            }
            if (this.HasTypeConverter)
            {
                // The converter region reuses the editor region's label.
                sourceCode.Add(@"#region E D I T O R ");
                sourceCode.Add(string.Format(@"	sealed class {0} : {1}", typeConverterClassName, TypeConverterType.Name));
                sourceCode.Add(@"	{");
                sourceCode.Add(string.Format(@"		public {0}() : base({1})", typeConverterClassName, GeneratorCode_TypeConverterCtorParams(varName, attribute, node)));
                sourceCode.Add(@"		{");
                sourceCode.Add(Snippet_XmlEditorControlProperty());
                sourceCode.Add(Snippet_XmlEditorControlDataProperty());
                sourceCode.Add(@"		}");
                sourceCode.Add(@"	}");
                sourceCode.Add(@"#endregion");
            }
            // The attribute lines come after both class regions, as the last entries of the array,
            // and name the generated classes rather than the provider's base types, so the
            // constructor arguments chosen for this attribute take effect.
            if (this.HasUIEditor)
            {
                // The resulting line reads [Editor(typeof(<generated class>),
                // typeof(System.Drawing.Design.UITypeEditor))].
                sourceCode.Add(@"	[Editor(" + string.Format(@"typeof(" + uiEditorClassName + ")", uiEditorClassName) + ", typeof(System.Drawing.Design.UITypeEditor))]");
            }
            if (this.HasTypeConverter)
            {
                sourceCode.Add(@"	[TypeConverter(typeof(" + typeConverterClassName + "))]");
            }

            return sourceCode.ToArray();
        }
    }
}
