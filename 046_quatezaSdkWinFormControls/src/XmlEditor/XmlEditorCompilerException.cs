/*
 * Raised when generated source fails to compile; it keeps the full source text and the compiler's
 * complete diagnostic collection, warnings included, beside the error summary, so callers can show
 * or log the exact code that failed.
 */
using System;
using System.CodeDom.Compiler;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
  public class XmlEditorCompilerException : ApplicationException
  {
    private String source;
    private CompilerErrorCollection errorCollection;

    public XmlEditorCompilerException(String message, String source, CompilerErrorCollection errorCollection)
      : base(message)
    {
      this.SourceCode_init(source);
      this.CompilerErrors_init(errorCollection);
    }

    public String SourceCode
    {
      get { return source; }
    }

    private void SourceCode_init(String value)
    {
      this.source = value;
    }

    public CompilerErrorCollection CompilerErrors
    {
      get { return errorCollection; }
    }

    private void CompilerErrors_init(CompilerErrorCollection value)
    {
      this.errorCollection = value;
    }
  }
}
