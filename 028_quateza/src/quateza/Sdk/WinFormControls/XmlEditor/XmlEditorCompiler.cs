/*
 * Compiles generated C# source into an in-memory assembly with the CodeDOM C# provider and reports
 * failures as XmlEditorCompilerException. The reference list always includes several framework
 * assemblies and the assembly containing this class. That lets generated code derive from its
 * value editor and converter base types.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Reflection;
using System.Text;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
    /// <summary>
    /// Compiles generated source code into an assembly
    /// </summary>
    [Serializable()]
    public class XmlEditorCompiler
    {
        /// <summary>
        /// Compiles source code into an in-memory assembly
        /// </summary>
        /// <param name="className">The class name.</param>
        /// <param name="source">The source code.</param>
        /// <param name="assemblies">Additional referenced assemblies.</param>
        /// <returns>The assembly object</returns>
        public Assembly Compile(string className, string source, string[] assemblies)
        {
            List<string> asm = new List<string>();

            asm.Add("System.dll");
            asm.Add("System.Core.dll");
            asm.Add("System.Data.dll");
            asm.Add("System.Data.DataSetExtensions.dll");
            asm.Add("System.Windows.Forms.dll");
            // CodeBase is a file URI, and LocalPath turns it into a plain file path the compiler
            // accepts as a reference.
            asm.Add(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            if (assemblies != null)
                asm.AddRange(assemblies);

            CompilerParameters cp = new CompilerParameters(asm.ToArray());
            cp.GenerateExecutable = false;
            // No DLL is written to disk; the compiled assembly is loaded and returned directly.
            cp.GenerateInMemory = true;
            cp.CompilerOptions = "/unsafe /optimize";

            CompilerResults cr = (new CSharpCodeProvider()).CompileAssemblyFromSource(cp, new string[] { source });
            if ((cr.Errors.HasErrors == false))
            {
                asm.Clear();
                return cr.CompiledAssembly;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < cr.Errors.Count; i++)
                {
                    if (!cr.Errors[i].IsWarning)
                    {
                        sb.AppendLine(string.Format("{0}: Line {1} - {2} ", cr.Errors[i].ErrorNumber, cr.Errors[i].Line, cr.Errors[i].ErrorText));
                    }
                }
                throw new XmlEditorCompilerException("Error while compiling the XmlEditorGenerator-Assembly:" +
                    Environment.NewLine + ((sb == null) ? (string)null : sb.ToString()), source, cr.Errors);
            }
        }
    }


    /// <summary>
    /// Carries the compiled source and the compiler's diagnostics, so a caller can match each
    /// reported line number to the generated text.
    /// </summary>
    public class XmlEditorCompilerException : System.ApplicationException
    {
        string source = null;
        public XmlEditorCompilerException(string message, string source, CompilerErrorCollection errorCollection) : base(message)
        {
            this.SourceCode = source;
            this.CompilerErrors = errorCollection;
        }

        public string SourceCode
        {
            get { return this.source; }
            private set { this.source = value; }
        }

        CompilerErrorCollection comperr = null;

        public CompilerErrorCollection CompilerErrors
        {
            get { return this.comperr; }
            private set { this.comperr = value; }
        }
    }
}
