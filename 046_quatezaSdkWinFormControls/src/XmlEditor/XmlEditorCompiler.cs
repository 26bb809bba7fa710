/*
 * Compiles generated C# source into an in-memory library assembly with CSharpCodeProvider.
 * References are a fixed set of framework assemblies, this assembly's own file and any extra names
 * the caller passes, such as those gathered by GetAllAssemblyDefinitions. On success the compiled
 * assembly is returned; otherwise every non-warning error is listed in the message of an
 * XmlEditorCompilerException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
  [Serializable]
  public class XmlEditorCompiler
  {
    public Assembly Compile(String className, String source, String[] assemblies)
    {
      List<String> assemblyFilenames = new List<string>();

      assemblyFilenames.Add("System.dll");
      assemblyFilenames.Add("System.Drawing.dll");
      assemblyFilenames.Add("System.Windows.Forms.dll");
      assemblyFilenames.Add("System.Xml.dll");
      assemblyFilenames.Add("Microsoft.JScript.dll");
      // Referencing this assembly lets generated classes derive from the base editors and
      // converters declared here; CodeBase is a URI, so it is turned into a local file path.
      assemblyFilenames.Add(new Uri(
          System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);

      if (assemblies != null)
        assemblyFilenames.AddRange(assemblies);

      CompilerParameters parameters = new CompilerParameters(
          assemblyFilenames.ToArray())
      {
        GenerateExecutable = false,
        GenerateInMemory = true,
        CompilerOptions = "/target:library /nologo /platform:anycpu"
      };

      CompilerResults compResults = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, new String[] { source });

      // Warnings alone do not fail the compile; only entries counted as errors reach the
      // exception.
      if (!compResults.Errors.HasErrors)
      {
        assemblyFilenames.Clear();
        return compResults.CompiledAssembly;
      }
      else
      {
        StringBuilder errorBuilder = new StringBuilder();
        for (Int32 i = 0; i < compResults.Errors.Count; i++)
        {
          if (!compResults.Errors[i].IsWarning)
          {
            // Each error line has the form "number) Line n: text", with the line number taken from
            // the generated source.
            errorBuilder.AppendLine(String.Format("{0}) Line {1}: {2}",
                compResults.Errors[i].ErrorNumber,
                compResults.Errors[i].Line,
                compResults.Errors[i].ErrorText));
          }
        }

        throw new XmlEditorCompilerException("Generated source-code could not be compiled!" + Environment.NewLine + errorBuilder.ToString(),
          source, compResults.Errors);
      }
    }
  }
}
