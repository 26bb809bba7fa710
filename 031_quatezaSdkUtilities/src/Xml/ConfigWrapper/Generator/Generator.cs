using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using Microsoft.CSharp;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.Exceptions;

namespace quateza.Sdk.Utilities.Xml.ConfigWrapper.Generator
{
  /// <summary>
  /// defines the functions for generation of code that handles an xml config file
  /// </summary>
  public static class Generator
  {
    /// <summary>
    /// based on the structure of a given xml file this class will try to generate a .net class
    /// that handles the structure of the xml file.
    /// </summary>
    /// <param name="xmlToWrap">the xml document that gives the structure of the config file (that shall be used later on)</param>
    /// <param name="baseXPathOfXml">The root node of the config file. This is the part of the XML that we are going to wrap with .net classes.</param>
    /// <param name="outClassName">The class name of the generated class.</param>
    /// <param name="outNamespace">The namespace in which the generated class is contained.</param>
    /// <returns>result of generation</returns>
    public static GeneratorResult WrapXmlToCS(XmlDocument xmlToWrap, string baseXPathOfXml, string outClassName, string outNamespace)
    {
      // Any failure during generation, including the missing base node, reaches the caller wrapped
      // in a ConfigWrapperGeneratorException with the original as inner exception.
      try
      {
        var result = WrapXmlToCSPrivate(xmlToWrap, outClassName, outNamespace, baseXPathOfXml);
        return result;
      }
      catch (Exception ex)
      {
        throw new ConfigWrapperGeneratorException("An exception occurred while generating .net code from xml document.", ex);
      }
    }

    /// <summary>
    /// Declares a nested class ConfigName deriving from ConfigBase, plus a field m_Name and a
    /// read-only property Name returning it. When a creation method is given, it also emits the
    /// assignment that builds the instance from this, the literal base path and XmlSourceDocument.
    /// </summary>
    private static CodeTypeDeclaration AddConfigNode(CodeTypeDeclaration inBase, string name, CodeMemberMethod toAddCreation, string basePath)
    {
      CodeTypeDeclaration configNodeClass = new CodeTypeDeclaration("Config" + name);
      configNodeClass.IsClass = true;
      configNodeClass.BaseTypes.Add(typeof(ConfigBase));
      inBase.Members.Add(configNodeClass);

      CodeMemberField configNodeMember = new CodeMemberField("Config" + name, "m_" + name);
      inBase.Members.Add(configNodeMember);

      CodeMemberProperty configNodeProp = new CodeMemberProperty();
      configNodeProp.Name = name;
      configNodeProp.Attributes = MemberAttributes.Public;
      configNodeProp.HasGet = true;
      configNodeProp.HasSet = false;
      configNodeProp.Type = new CodeTypeReference("Config" + name);
      configNodeProp.GetStatements.Add(new CodeMethodReturnStatement(
        new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name)));

      inBase.Members.Add(configNodeProp);

      if (toAddCreation != null)
      {
        // The base path is emitted as a string literal, so the generated object is bound to the
        // XPath known at generation time.
        toAddCreation.Statements.Add(
          new CodeAssignStatement(
            new CodeFieldReferenceExpression(
              new CodeThisReferenceExpression(),
              "m_" + name),
            new CodeObjectCreateExpression("Config" + name,
                                            new CodeExpression[] { new CodeSnippetExpression("this"), new CodePrimitiveExpression(basePath), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "XmlSourceDocument") }))
          );
      }
      return configNodeClass;
    }

    /// <summary>
    /// Same shape as AddConfigNode, but the generated constructor call passes the element name
    /// itself as the path, so the child is located relative to its parent.
    /// </summary>
    private static CodeTypeDeclaration AddConfigNodeToConfigNode(CodeTypeDeclaration inBase, string name, CodeConstructor toAddCreation)
    {
      CodeTypeDeclaration configNodeClass = new CodeTypeDeclaration("Config" + name);
      configNodeClass.IsClass = true;
      configNodeClass.BaseTypes.Add(typeof(ConfigBase));
      inBase.Members.Add(configNodeClass);

      CodeMemberField configNodeMember = new CodeMemberField("Config" + name, "m_" + name);
      inBase.Members.Add(configNodeMember);

      CodeMemberProperty configNodeProp = new CodeMemberProperty();
      configNodeProp.Name = name;
      configNodeProp.Attributes = MemberAttributes.Public;
      configNodeProp.HasGet = true;
      configNodeProp.HasSet = false;
      configNodeProp.Type = new CodeTypeReference("Config" + name);
      configNodeProp.GetStatements.Add(new CodeMethodReturnStatement(
        new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name)));

      inBase.Members.Add(configNodeProp);

      if (toAddCreation != null)
      {
        // The name is pasted into quotes unescaped, so it must already be valid inside a C# string
        // literal; XML element names always are.
        toAddCreation.Statements.Add(
          new CodeAssignStatement(
            new CodeFieldReferenceExpression(
              new CodeThisReferenceExpression(),
              "m_" + name),
            new CodeObjectCreateExpression("Config" + name,
                                            new CodeExpression[] { new CodeThisReferenceExpression(), new CodeSnippetExpression("\"" + name + "\""), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "XmlSourceDocument") }))
          );
      }
      return configNodeClass;
    }

    /// <summary>
    /// Every generated node class gets this public constructor forwarding all three arguments to
    /// the ConfigBase constructor; the returned constructor is where child creation statements get
    /// appended.
    /// </summary>
    private static CodeConstructor GenerateConfigNodeSubConstructor(CodeTypeDeclaration inBase)
    {
      CodeConstructor constructorClass = new CodeConstructor();
      constructorClass.Attributes = MemberAttributes.Public;
      constructorClass.Parameters.Add(new CodeParameterDeclarationExpression(typeof(ConfigBase), "configBase"));
      constructorClass.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), "xPath"));
      constructorClass.Parameters.Add(new CodeParameterDeclarationExpression(typeof(XmlDocument), "xmlDocument"));

      //Call base constructor here
      constructorClass.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("configBase"));
      constructorClass.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("xPath"));
      constructorClass.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("xmlDocument"));

      inBase.Members.Add(constructorClass);
      return constructorClass;
    }

    /// <summary>
    /// A leaf element becomes a ConfigNode field and property instead of its own class, created
    /// relative to this with the element name as path.
    /// </summary>
    private static void AddConfigPropNode(string name, CodeTypeDeclaration inBase, CodeConstructor toAddCreation)
    {
      CodeMemberField configNodeProp = new CodeMemberField(typeof(ConfigNode), "m_" + name);
      inBase.Members.Add(configNodeProp);

      CodeMemberProperty configNodeNameProp = new CodeMemberProperty();
      configNodeNameProp.Name = name;
      configNodeNameProp.Attributes = MemberAttributes.Public;
      configNodeNameProp.HasGet = true;
      configNodeNameProp.HasSet = false;
      configNodeNameProp.Type = new CodeTypeReference(typeof(ConfigNode));
      configNodeNameProp.GetStatements.Add(new CodeMethodReturnStatement(
        new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name)));

      inBase.Members.Add(configNodeNameProp);

      toAddCreation.Statements.Add(
        new CodeAssignStatement(
          new CodeFieldReferenceExpression(
            new CodeThisReferenceExpression(),
            "m_" + name),
          new CodeObjectCreateExpression(typeof(ConfigNode),
                                          new CodeExpression[] { new CodeThisReferenceExpression(), new CodeSnippetExpression("\"" + name + "\""), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "XmlSourceDocument") }))
        );
    }

    private static CodeTypeDeclaration AddConfigFileType(CodeTypeDeclaration inBase, string name)
    {
      CodeTypeDeclaration configContainerClass = new CodeTypeDeclaration("Config" + name + "Base");
      configContainerClass.IsClass = true;
      configContainerClass.BaseTypes.Add(typeof(ConfigBase));
      inBase.Members.Add(configContainerClass);

      return configContainerClass;
    }

    /// <summary>
    /// Emits a property class that derives from the type declared by toAddTo;
    /// that base type is only referenced here by name, so it has to be declared when the
    /// generated code compiles.
    /// </summary>
    private static CodeTypeDeclaration AddConfigFileContainer(CodeTypeDeclaration inBase, CodeTypeDeclaration toAddTo,
                                                              string name, CodeConstructor toAddCreation)
    {
      CodeTypeDeclaration configContainerClass = new CodeTypeDeclaration("Config" + name);
      configContainerClass.IsClass = true;
      configContainerClass.BaseTypes.Add(new CodeTypeReference(toAddTo.Name));
      inBase.Members.Add(configContainerClass);


      CodeMemberField configContainerMember = new CodeMemberField("Config" + name, "m_" + name);
      inBase.Members.Add(configContainerMember);

      CodeMemberProperty configContainerProp = new CodeMemberProperty();
      configContainerProp.Name = name;
      configContainerProp.Attributes = MemberAttributes.Public;
      configContainerProp.HasGet = true;
      configContainerProp.HasSet = false;
      configContainerProp.Type = new CodeTypeReference("Config" + name);
      configContainerProp.GetStatements.Add(new CodeMethodReturnStatement(
        new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + name)));

      inBase.Members.Add(configContainerProp);

      toAddCreation.Statements.Add(
        new CodeAssignStatement(
          new CodeFieldReferenceExpression(
            new CodeThisReferenceExpression(),
            "m_" + name),
          new CodeObjectCreateExpression("Config" + name, new CodeExpression[] { new CodeThisReferenceExpression(), new CodeSnippetExpression("\"" + name + "\""), new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "XmlSourceDocument") }))
        );

      return configContainerClass;
    }

    /// <summary>
    /// Returns true when every non-comment child is text, so an element holding only text or
    /// whitespace counts as a leaf. An element with no children also returns true.
    /// </summary>
    private static bool HasOnlyWhitespaceAndOneChild(XmlNode node)
    {
      XmlNode last = null;
      foreach (XmlNode child in node.ChildNodes)
      {
        if (child is XmlComment)
          continue; //ignore them in that case

        // last is only used for the type check below; the method never counts children, so several
        // text nodes still give true.
        last = child;

        if (!(last is XmlText))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Recursively turns each child element into either a nested class (elements with element
    /// children) or a ConfigNode property (leaves). Only the first occurrence of each element name
    /// is used, so repeated siblings produce a single member.
    /// </summary>
    private static void WalkNodes(XmlNode currentNode, CodeTypeDeclaration inBase, CodeConstructor toAppendCreation)
    {
      List<string> addedNodes = new List<string>();
      foreach (XmlNode curNode in currentNode.ChildNodes)
      {
        // Text and comment nodes share names such as "#text", which go into the list too, but they
        // are skipped before any member is generated.
        if (curNode is XmlText || curNode is XmlComment) //ignore them in that case
        {
          addedNodes.Add(curNode.Name);
          continue;
        }

        if (curNode.HasChildNodes &&
            !HasOnlyWhitespaceAndOneChild(curNode) &&
            !addedNodes.Contains(curNode.Name))
        {
          // The cw_class_type marker makes the element's structure a separately named type, with a
          // property class deriving from it, instead of one nested class.
          if (curNode.Attributes["cw_class_type"] != null &&
              curNode.Attributes["cw_class_type"].Value == "config_element")
          {
            //has the same name as the class so cannot walk the same way
            CodeTypeDeclaration subContainer = AddConfigFileType(inBase, curNode.Name);
            CodeConstructor subConstructor = GenerateConfigNodeSubConstructor(subContainer);
            WalkNodes(curNode, subContainer, subConstructor);

            // Ordering matters: the subtype must be fully walked before the container that derives
            // from it is added, and the container still needs the three-argument constructor that
            // the generated creation statement calls.
            GenerateConfigNodeSubConstructor(AddConfigFileContainer(inBase, subContainer, curNode.Name, toAppendCreation));
          }
          else
          {
            CodeTypeDeclaration subContainer = AddConfigNodeToConfigNode(inBase, curNode.Name, toAppendCreation);
            CodeConstructor subConstructor = GenerateConfigNodeSubConstructor(subContainer);
            WalkNodes(curNode, subContainer, subConstructor);
          }
        }
        else
        {
          if (!addedNodes.Contains(curNode.Name))
          {
            AddConfigPropNode(curNode.Name, inBase, toAppendCreation);
          }
        }

        // Recorded after handling, so a later sibling of the same name is skipped in both
        // branches.
        addedNodes.Add(curNode.Name);
      }
    }

    /// <summary>
    /// Builds the whole compile unit: a root class deriving from ConfigFile, a Save override, an
    /// XmlSourceDocument property, and a nested tree of classes mirroring the node chosen by
    /// baseXPathOfXml.
    /// </summary>
    private static GeneratorResult WrapXmlToCSPrivate(XmlDocument xmlToWrap, String outClassName, String outNamespace, string baseXPathOfXml)
    {
      CodeNamespace workingNamespace = new CodeNamespace(outNamespace);

      //Add namespace imports here
      workingNamespace.Imports.Add(new CodeNamespaceImport("System"));
      workingNamespace.Imports.Add(new CodeNamespaceImport("System.IO"));
      workingNamespace.Imports.Add(new CodeNamespaceImport("System.Text"));
      workingNamespace.Imports.Add(new CodeNamespaceImport("System.Xml"));
      workingNamespace.Imports.Add(new CodeNamespaceImport("quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes"));

      //Setup root code container for file
      CodeCompileUnit workingUnit = new CodeCompileUnit();
      workingUnit.Namespaces.Add(workingNamespace);

      // The timestamp makes output differ on every run, even for identical input.
      CodeCommentStatement commentDate = new CodeCommentStatement("This source file was automatically generated by xml2cs on " + System.DateTime.Now);
      workingNamespace.Comments.Add(commentDate);

      //The root config class
      CodeTypeDeclaration workingClass = new CodeTypeDeclaration(outClassName);
      workingClass.IsClass = true;
      workingClass.BaseTypes.Add(typeof(ConfigFile));
      workingNamespace.Types.Add(workingClass);

      //Class constructor here
      CodeConstructor workingConstructor = new CodeConstructor();
      workingConstructor.Attributes = MemberAttributes.Public;
      workingConstructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(XmlDocument), "xmlSourceDocument"));

      //Call base constructor here
      workingConstructor.BaseConstructorArgs.Add(new CodeVariableReferenceExpression("xmlSourceDocument"));
      // The XPath is emitted as a literal, so the generated class always wraps the same node path
      // used at generation time.
      workingConstructor.BaseConstructorArgs.Add(new CodePrimitiveExpression(baseXPathOfXml));

      workingClass.Members.Add(workingConstructor);

      //Create method for save to xml here
      CodeMemberMethod workingSaveMethod = new CodeMemberMethod();
      // Node creation statements are appended to this Save method body, not to the constructor, so
      // the generated members stay null until Save runs.
      workingSaveMethod.Attributes = MemberAttributes.Family | MemberAttributes.Override;
      workingSaveMethod.Name = "Save";
      workingClass.Members.Add(workingSaveMethod);

      //Create XmlDocument reference property here
      CodeMemberProperty workingXmlSourceDocumentProperty = new CodeMemberProperty();
      workingXmlSourceDocumentProperty.Attributes = MemberAttributes.Family | MemberAttributes.Override;
      workingXmlSourceDocumentProperty.Name = "XmlSourceDocument";
      workingXmlSourceDocumentProperty.Type = new CodeTypeReference(typeof(XmlDocument));
      workingXmlSourceDocumentProperty.GetStatements.Add(new CodeMethodReturnStatement(
        new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_xmlSource")));

      workingClass.Members.Add(workingXmlSourceDocumentProperty);

      //Walk to node and generate accessors
      XmlNode toWrap = xmlToWrap.SelectSingleNode(baseXPathOfXml);
      if (toWrap == null)
        throw new ConfigWrapperGeneratorException("Cannot generate code. There is no xml node defined by '"+ baseXPathOfXml + "'");

      // The top node class is named ConfigXmlSourceDocument and is created from the literal base
      // path rather than a relative name.
      CodeTypeDeclaration config = AddConfigNode(workingClass, "XmlSourceDocument", workingSaveMethod, baseXPathOfXml);
      CodeConstructor saveConstructor = GenerateConfigNodeSubConstructor(config);
      WalkNodes(toWrap, config, saveConstructor);

      //Report generation result of quateza.Sdk.Utilities.Xml.ConfigWrapper.Generator
      return new GeneratorResult(xmlToWrap, workingUnit);
    }
  }

  /// <summary>
  /// represents a  generator result for code generation from an xmldocument for quateza.Sdk.Utilities.Xml.ConfigWrapper.Generator
  /// </summary>
  public class GeneratorResult
  {
    XmlDocument m_SourceXml;
    CodeCompileUnit m_GeneratedCode;

    /// <summary>
    /// instatiate a generator result for an xml source and the characteristics of the generated code file
    /// </summary>
    /// <param name="sourceXml">the xml document that was basis for the generation</param>
    /// <param name="generatedCode">generated code file</param>
	  public GeneratorResult(XmlDocument sourceXml, CodeCompileUnit generatedCode)
    {
      SourceXml = sourceXml;
      GeneratedCode = generatedCode;
    }

    /// <summary>
    /// gets the xml document that was generated as a code file
    /// </summary>
    public XmlDocument SourceXml
    {
      get { return m_SourceXml; }
      private set { m_SourceXml = value; }
    }

    /// <summary>
    /// gets the generated code as codedom code file 
    /// </summary>
    public CodeCompileUnit GeneratedCode
    {
      get { return m_GeneratedCode; }
      private set { m_GeneratedCode = value; }
    }

    /// <summary>
    /// translates the generated code from xml document into pure c# source code in text form
    /// </summary>
    /// <returns>the generated code file</returns>
    public string CodeToCSString()
    {
      // Renders the CodeDom tree as C# text with two-space indentation; nothing is compiled here.
      CSharpCodeProvider p = new CSharpCodeProvider();

      StringBuilder output = new StringBuilder();

      //generating the CS files
      TextWriter outputWriter = new StringWriter(output);
      System.CodeDom.Compiler.CodeGeneratorOptions options = new System.CodeDom.Compiler.CodeGeneratorOptions();
      options.IndentString = "  ";
      p.GenerateCodeFromCompileUnit(GeneratedCode, outputWriter, options);
      return output.ToString();
    }
  }
}
