/*
 * Builds a CodeDom model of C# wrapper classes from the shape of an XML document, to be rendered
 * as source text later. WrapXmlToCS hands off to GenerateCodeFromXmlDocument, which sets up the
 * output namespace and a top-level class derived from ConfigFile, finds the search root by XPath
 * and then lets GenerateConfigWrapperConfigEntry walk the element tree recursively. Each child
 * element turns into a nested ConfigBase-derived class, a list class or a ConfigNode leaf. Each of
 * these is exposed through a backing field and a read-only property, and a creation statement is
 * added to the parent's constructor or, for the root, to its GetInstance method. GeneratorResult
 * carries the finished compile unit and renders it with the C# provider.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.CSharp;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Generator
{
	public static class Generator
	{
		/// <summary>
		/// Names used inside the emitted code, in field order: the backing-field prefix, the
		/// context-node property read when creating children, the three constructor parameter
		/// names, the attribute that marks an element as a list, and the root member name; all are
		/// read from StringResourceCache at type initialisation.
		/// </summary>
		private static readonly string _backFieldPrefix = StringResourceCache.GetCachedString(-1440427900);
		private static readonly string _propertyContextNodeName = StringResourceCache.GetCachedString(-1440467244);
		private static readonly string _constructorParentName = StringResourceCache.GetCachedString(-1440467422);
		private static readonly string _constructorXpathString = StringResourceCache.GetCachedString(-1440467395);
		private static readonly string _constructorPathContextNode = StringResourceCache.GetCachedString(-1440467447);
		private static readonly string _xmlConfigWrapperListAttributeName = StringResourceCache.GetCachedString(-1440467030);
		private static readonly string _rootNodeName = StringResourceCache.GetCachedString(-1440468807);

		/// <summary>
		/// Note the argument order differs from GenerateCodeFromXmlDocument. Any failure below
		/// reaches the caller wrapped in a new ConfigWrapperGeneratorException with the original as
		/// InnerException, including the missing-search-root exception raised inside and XPath
		/// errors from SelectSingleNode.
		/// </summary>
		public static GeneratorResult WrapXmlToCS(XmlDocument xmlToWrap, string baseXPathOfXml, string outClassName, string outNamespace)
		{
			GeneratorResult result;
			try
			{
				result = GenerateCodeFromXmlDocument(xmlToWrap, outClassName, outNamespace, baseXPathOfXml);
			}
			catch (Exception e)
			{
				throw new ConfigWrapperGeneratorException("Something failed during generation of the config wrapper code", e);
			}

			return result;
		}

		/// <summary>
		/// Overload used for the root: adds nested class ConfigWrapper&lt;propertyName&gt; :
		/// ConfigBase inside codeTypeDeclaration, plus a backing field and a get-only property. It
		/// then appends to codeMemberMethod the statement that instantiates the class with this,
		/// the XPath as a C# literal and the parent's context-node property.
		/// </summary>
		private static CodeTypeDeclaration GeneratePathEntryClass(CodeTypeDeclaration codeTypeDeclaration, string propertyName, CodeMemberMethod codeMemberMethod, string currentXpathFromLast)
		{
			CodeTypeDeclaration codeTypeDeclarationOut = new CodeTypeDeclaration("ConfigWrapper" + propertyName);
			codeTypeDeclarationOut.IsClass = true;
			codeTypeDeclarationOut.BaseTypes.Add(new CodeTypeReference(typeof(ConfigBase)));
			codeTypeDeclaration.Members.Add(codeTypeDeclarationOut);

			CodeMemberField field = new CodeMemberField("ConfigWrapper" + propertyName, _backFieldPrefix + propertyName);
			codeTypeDeclaration.Members.Add(field);

			CodeMemberProperty property = new CodeMemberProperty();
			property.Name = propertyName;
			property.Attributes = MemberAttributes.Public;
			property.HasGet = true;
			property.HasSet = false;
			property.Type = new CodeTypeReference("ConfigWrapper" + propertyName);
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName)));
			codeTypeDeclaration.Members.Add(property);

			if (codeMemberMethod != null)
			{
				// Backslashes are doubled before quotes are escaped, so the backslashes added for
				// quotes are not doubled again; e.g. //a[@k="x\y"] becomes the literal
				// "//a[@k=\"x\\y\"]".
				codeMemberMethod.Statements.Add(
						new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName),
								new CodeObjectCreateExpression("ConfigWrapper" + propertyName, new CodeExpression[] { new CodeSnippetExpression("this"),
										new CodeSnippetExpression("\"" + currentXpathFromLast.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""),
										new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), _propertyContextNodeName) })));
			}

			return codeTypeDeclarationOut;
		}
		/// <summary>
		/// Overload for nested elements: emits the same class, field and property. The creation
		/// statement goes into the parent's constructor and passes the bare element name where the
		/// root overload passes its XPath.
		/// </summary>
		private static CodeTypeDeclaration GeneratePathEntryClass(CodeTypeDeclaration codeTypeDeclaration, string propertyName, CodeConstructor codeConstructor)
		{
			CodeTypeDeclaration codeTypeDeclarationOut = new CodeTypeDeclaration("ConfigWrapper" + propertyName);

			codeTypeDeclarationOut.IsClass = true;
			codeTypeDeclarationOut.BaseTypes.Add(new CodeTypeReference(typeof(ConfigBase)));
			codeTypeDeclaration.Members.Add(codeTypeDeclarationOut);

			CodeMemberField field = new CodeMemberField("ConfigWrapper" + propertyName, _backFieldPrefix + propertyName);
			codeTypeDeclaration.Members.Add(field);

			CodeMemberProperty property = new CodeMemberProperty();
			property.Name = propertyName;
			property.Attributes = MemberAttributes.Public;
			property.HasGet = true;
			property.HasSet = false;
			property.Type = new CodeTypeReference("ConfigWrapper" + propertyName);
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName)));
			codeTypeDeclaration.Members.Add(property);

			if (codeConstructor != null)
			{
				codeConstructor.Statements.Add(
						new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName),
								new CodeObjectCreateExpression("ConfigWrapper" + propertyName, new CodeThisReferenceExpression(),
										new CodeSnippetExpression("\"" + propertyName + "\""),
										new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), _propertyContextNodeName))));
			}

			return codeTypeDeclarationOut;
		}

		/// <summary>
		/// Adds the public (ConfigBase, string, XmlDocument) constructor that forwards all three
		/// arguments to the base in order, matching the three-argument creation expressions emitted
		/// for the generated classes; the returned constructor then collects the creation
		/// statements of that class's own children.
		/// </summary>
		private static CodeConstructor GeneratePathEntryClassConstructor(CodeTypeDeclaration codeTypeDeclaration)
		{
			CodeConstructor codeConstructor = new CodeConstructor();
			codeConstructor.Attributes = MemberAttributes.Public;
			codeConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ConfigBase), _constructorParentName));
			codeConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), _constructorXpathString));
			codeConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(XmlDocument), _constructorPathContextNode));
			codeConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression(_constructorParentName));
			codeConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression(_constructorXpathString));
			codeConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression(_constructorPathContextNode));

			codeTypeDeclaration.Members.Add(codeConstructor);
			return codeConstructor;
		}
		/// <summary>
		/// Emits a leaf: a field and get-only property of type ConfigNode named after the element,
		/// created in currentConstructor from this, the element name and the context-node property;
		/// no nested class is generated.
		/// </summary>
		private static void GeneratePathEntryNode(string outClassName, CodeTypeDeclaration propertyClassDeclarationRoot, CodeConstructor currentConstructor)
		{
			CodeMemberField field = new CodeMemberField(typeof(ConfigNode), _backFieldPrefix + outClassName);
			propertyClassDeclarationRoot.Members.Add(field);

			CodeMemberProperty property = new CodeMemberProperty();
			property.Name = outClassName;
			property.Attributes = MemberAttributes.Public;
			property.HasGet = true;
			property.HasSet = false;
			property.Type = new CodeTypeReference(typeof(ConfigNode));
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + outClassName)));
			propertyClassDeclarationRoot.Members.Add(property);

			currentConstructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + outClassName),
					new CodeObjectCreateExpression(typeof(ConfigNode), new CodeThisReferenceExpression(), new CodeSnippetExpression("\"" + outClassName + "\""), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), _propertyContextNodeName))));
		}

		/// <summary>
		/// Creates only the nested entry class for a list element; unlike GeneratePathEntryClass it
		/// adds no field or property, because the parent exposes the list through
		/// GenerateListEntryClass instead.
		/// </summary>
		private static CodeTypeDeclaration GenerateListRootNode(CodeTypeDeclaration propertyClassDeclarationRoot, string propertyName)
		{
			CodeTypeDeclaration propertyEntryClassDeclaration = new CodeTypeDeclaration("ConfigWrapper" + propertyName);
			propertyEntryClassDeclaration.IsClass = true;
			propertyEntryClassDeclaration.BaseTypes.Add(new CodeTypeReference(typeof(ConfigBase)));
			propertyClassDeclarationRoot.Members.Add(propertyEntryClassDeclaration);

			return propertyEntryClassDeclaration;
		}
		/// <summary>
		/// The list class derives from the generic list type closed over the entry class, which the
		/// generated code must resolve through its imports.
		/// </summary>
		private static CodeTypeDeclaration GenerateListEntryClass(CodeTypeDeclaration codeTypeDeclaration, CodeTypeDeclaration propertyEntryClassDeclaration, string propertyName, CodeConstructor codeConstructorm)
		{
			// The list class is nested beside the entry class in the parent, and the parent's
			// field, property and constructor assignment all refer to ConfigWrapperList<name>, not
			// to the entry class.
			CodeTypeDeclaration propertyListClassDeclaration = new CodeTypeDeclaration("ConfigWrapperList" + propertyName);
			propertyListClassDeclaration.IsClass = true;
			propertyListClassDeclaration.BaseTypes.Add(new CodeTypeReference("ConfigWrapperListGeneric", new CodeTypeReference(propertyEntryClassDeclaration.Name)));
			codeTypeDeclaration.Members.Add(propertyListClassDeclaration);

			CodeMemberField field = new CodeMemberField("ConfigWrapperList" + propertyName, _backFieldPrefix + propertyName);
			codeTypeDeclaration.Members.Add(field);

			CodeMemberProperty property = new CodeMemberProperty();
			property.Name = propertyName;
			property.Attributes = MemberAttributes.Public;
			property.HasGet = true;
			property.HasSet = false;
			property.Type = new CodeTypeReference("ConfigWrapperList" + propertyName);
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName)));
			codeTypeDeclaration.Members.Add(property);

			codeConstructorm.Statements.Add(
					new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _backFieldPrefix + propertyName),
							new CodeObjectCreateExpression("ConfigWrapperList" + propertyName, new CodeThisReferenceExpression(), new CodeSnippetExpression("\"" + propertyName + "\""), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), _propertyContextNodeName))));
			return propertyListClassDeclaration;
		}

		/// <summary>
		/// True when every child is text or a comment, and also when there are no children, since
		/// the loop then never runs; any element child yields false.
		/// </summary>
		private static bool IsTextNode(XmlNode node)
		{
			XmlNode prevNode = null;
			foreach (XmlNode childNode in node.ChildNodes)
			{
				prevNode = childNode;
				if (prevNode is XmlComment)
				{
					continue;
				}
				if (!(prevNode is XmlText))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Recursive walk: for each child of node it picks the shape, adds members to
		/// currentCodeTypeDeclaration and creation statements to currentConstructor. processedNodes
		/// holds sibling names already handled, so three &lt;Item&gt; siblings yield one member,
		/// and the first occurrence alone decides whether it is a class, a list or a leaf.
		/// </summary>
		private static void GenerateConfigWrapperConfigEntry(XmlNode node, CodeTypeDeclaration currentCodeTypeDeclaration, CodeConstructor currentConstructor)
		{
			XmlNode prevNode = null;
			List<string> processedNodes = new List<string>();
			foreach (XmlNode childNode in node.ChildNodes)
			{
				prevNode = childNode;
				if (prevNode is XmlText || prevNode is XmlComment)
				{
					continue;
				}

				// Element-content branch: HasChildNodes excludes empty elements and IsTextNode
				// excludes text-only ones; both of those fall to the leaf branch below.
				if (prevNode.HasChildNodes && !IsTextNode(prevNode) && !processedNodes.Contains(prevNode.Name))
				{
					// The list marker must equal "true" exactly; any other value, such as "True",
					// or a missing attribute gives an ordinary nested class.
					if (prevNode.Attributes[_xmlConfigWrapperListAttributeName] != null && prevNode.Attributes[_xmlConfigWrapperListAttributeName].Value == "true")
					{
						// create a list of that case
						CodeTypeDeclaration codeTypeDeclaration = GenerateListRootNode(currentCodeTypeDeclaration, prevNode.Name);

						// should apply for all the list entries
						CodeConstructor codeConstructor = GeneratePathEntryClassConstructor(codeTypeDeclaration);
						// The list element's own children become the members of the entry class,
						// created through the entry class's constructor.
						GenerateConfigWrapperConfigEntry(prevNode, codeTypeDeclaration, codeConstructor);

						CodeTypeDeclaration typeDeclaration = GenerateListEntryClass(currentCodeTypeDeclaration, codeTypeDeclaration, prevNode.Name, currentConstructor);
						// The list class gets the same three-parameter constructor as the other
						// generated classes, matching the creation expression
						// GenerateListEntryClass placed in the parent.
						CodeConstructor innerConstructor = GeneratePathEntryClassConstructor(typeDeclaration);
					}
					else
					{
						CodeTypeDeclaration codeTypeDeclaration = GeneratePathEntryClass(currentCodeTypeDeclaration, prevNode.Name, currentConstructor);

						CodeConstructor codeConstructor = GeneratePathEntryClassConstructor(codeTypeDeclaration);
						// Recurse with the new class and its constructor as the current targets,
						// so grandchildren nest one level deeper.
						GenerateConfigWrapperConfigEntry(prevNode, codeTypeDeclaration, codeConstructor);
					}
				}
				else if (!processedNodes.Contains(prevNode.Name))
				{
					GeneratePathEntryNode(prevNode.Name, currentCodeTypeDeclaration, currentConstructor);
				}

				// Recorded after either branch and for skipped duplicates too, so the name stays
				// marked for the remaining siblings.
				processedNodes.Add(prevNode.Name);
			}
		}

		/// <summary>
		/// Builds the compile unit: the namespace with imports and a header comment, then the
		/// top-level class with a constructor passing the document and search XPath to the base. It
		/// adds the overridden root method and property, and finally the tree below the search
		/// root.
		/// </summary>
		private static GeneratorResult GenerateCodeFromXmlDocument(XmlDocument xmlToWrap, string outClassName, string outNamespace, string searchXpath)
		{
			DateTime now = DateTime.Now;

			// Create the target namespace.
			CodeNamespace outNamespaceCodeDom = new CodeNamespace(outNamespace);

			outNamespaceCodeDom.Imports.Add(new CodeNamespaceImport("System.Xml"));
			outNamespaceCodeDom.Imports.Add(new CodeNamespaceImport("System"));
			outNamespaceCodeDom.Imports.Add(new CodeNamespaceImport("System.Text"));
			outNamespaceCodeDom.Imports.Add(new CodeNamespaceImport("quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes"));
			outNamespaceCodeDom.Imports.Add(new CodeNamespaceImport("quateza.Sdk.Utilities.Xml.ConfigWrapper.Lib"));

			CodeCompileUnit compileUnit = new CodeCompileUnit();
			compileUnit.Namespaces.Add(outNamespaceCodeDom);

			// The header text includes the local time of generation, so the rendered source
			// differs from run to run even for the same input.
			CodeCommentStatement commentCodeHeader = new CodeCommentStatement("Generated via ConfigWrapper on " + now);
			outNamespaceCodeDom.Comments.Add(commentCodeHeader);

			// Classes get added to the namespace after all child members have been defined.
			CodeTypeDeclaration customXmlClass = new CodeTypeDeclaration(outClassName);
			customXmlClass.IsClass = true;
			customXmlClass.BaseTypes.Add(new CodeTypeReference(typeof(ConfigFile)));
			// Adding the class now works because members added later are still in the same object
			// graph when CodeToCSString renders it.
			outNamespaceCodeDom.Types.Add(customXmlClass);

			CodeConstructor newConstructor = new CodeConstructor();
			newConstructor.Attributes = MemberAttributes.Public;
			newConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(XmlDocument), "xmlDocument"));
			newConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("xmlDocument"));
			// Same escaping as the root creation statement, so the XPath survives as a valid C#
			// string literal.
			newConstructor.BaseConstructorArgs.Add(new CodeSnippetExpression("\"" + searchXpath.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""));
			customXmlClass.Members.Add(newConstructor);

			CodeMemberMethod method = new CodeMemberMethod();
			// Protected override with no parameters and a void return; the root
			// GeneratePathEntryClass call fills its body with the statement creating the root
			// wrapper.
			method.Attributes = MemberAttributes.Family | MemberAttributes.Override;
			method.Name = _rootNodeName + "GetInstance";
			customXmlClass.Members.Add(method);

			CodeMemberProperty property = new CodeMemberProperty();
			property.Attributes = MemberAttributes.Family | MemberAttributes.Override;
			property.Name = _rootNodeName;
			property.Type = new CodeTypeReference(typeof(ConfigBase));
			// Returns this.<root>Calculated, which in the rendered code resolves to the public
			// property GeneratePathEntryClass adds for the root wrapper.
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), _rootNodeName + "Calculated")));
			customXmlClass.Members.Add(property);

			// here we start to analyze the xml in contrast to the selected search node xpath
			XmlNode searchRoot = xmlToWrap.SelectSingleNode(searchXpath);
			// The XPath must select a node in xmlToWrap, otherwise generation stops before any
			// wrapper class is built; only the first match is used.
			if (searchRoot == null)
			{
				// check if node exists
				throw new ConfigWrapperGeneratorException("The provided searching XPath '" + searchXpath + "' does not give any results");
			}

			// The root wrapper class is named after the root member plus "Calculated" and is
			// created inside GetInstance with the full search XPath instead of an element name.
			CodeTypeDeclaration codeTypeDeclaration = GeneratePathEntryClass(customXmlClass, _rootNodeName + "Calculated", method, searchXpath);
			CodeConstructor codeConstructor = GeneratePathEntryClassConstructor(codeTypeDeclaration);
			GenerateConfigWrapperConfigEntry(searchRoot, codeTypeDeclaration, codeConstructor);

			return new GeneratorResult(xmlToWrap, compileUnit);
		}
	}

	/// <summary>
	/// Pairs the source document with the generated compile unit; both are set once in the
	/// constructor.
	/// </summary>
	public class GeneratorResult
	{
		public GeneratorResult(XmlDocument sourceXml, CodeCompileUnit generatedCode)
		{
			this.SourceXml = sourceXml;
			this.GeneratedCode = generatedCode;
		}

		public XmlDocument SourceXml { get; private set; }
		public CodeCompileUnit GeneratedCode { get; private set; }

		/// <summary>
		/// Renders GeneratedCode as C# source with tab indentation, collecting the text in the
		/// StringBuilder behind the StringWriter.
		/// </summary>
		public string CodeToCSString()
		{
			CSharpCodeProvider cSharp = new CSharpCodeProvider();

			StringBuilder fileContentOut = new StringBuilder();
			using (StringWriter sw = new StringWriter(fileContentOut))
			{
				// Specify code generation options.
				CodeGeneratorOptions generatorOptions = new CodeGeneratorOptions();
				generatorOptions.IndentString = "\t";

				cSharp.GenerateCodeFromCompileUnit(this.GeneratedCode, sw, generatorOptions);
				string ret = fileContentOut.ToString();
				return ret;
			}
		}
	}
}
