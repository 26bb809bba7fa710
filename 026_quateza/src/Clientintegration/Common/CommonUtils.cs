/*
 * Launches the client process on a PDF and chooses a non-colliding output PDF path. OpenClient
 * validates its inputs, then passes the PDF path Base64-encoded after the -b64 marker, followed by
 * any trimmed extra arguments. GetPDFPath derives the PDF name from the document name and appends
 * a GUID until no existing file has that name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace quateza.Clientintegration.Common {
  public static class CommonUtils {
    public const string CLIENT_B64MARK = "-b64";

    public static void OpenClient(string pathToClientExe, string pdfToOpen) {
      OpenClient(pathToClientExe, pdfToOpen, String.Empty);
    }

    public static void OpenClient(string pathToClientExe, string pdfToOpen, string additionalClientArgs) {
      if (String.IsNullOrEmpty(pathToClientExe)) {
        throw new Exception("No EXE path specified");
      }

      if (!File.Exists(pathToClientExe)) {
        throw new Exception("Client exe " + pathToClientExe + " does not exist");
      }

      if (String.IsNullOrEmpty(pdfToOpen)) {
        throw new Exception("no pdf path given");
      }

      if (additionalClientArgs == null) {
        additionalClientArgs = String.Empty;
      }

      additionalClientArgs = additionalClientArgs.Trim();

      // prepare client process
      ProcessStartInfo psi = new ProcessStartInfo();
      psi.FileName = pathToClientExe;
      // Base64 contains no spaces or quotes, so the path survives command-line splitting whatever
      // characters it holds; for a.pdf the arguments are -b64 "YS5wZGY=".
      psi.Arguments = CLIENT_B64MARK + " \"" + System.Convert.ToBase64String(Encoding.UTF8.GetBytes(pdfToOpen)) + "\"";

      if (!String.IsNullOrEmpty(additionalClientArgs)) {
        psi.Arguments += " " + additionalClientArgs;
      }

      // start client process
      Process.Start(psi);
    }

    public static string GetPDFPath(string documentName, string destinationDirectoryPath) {
      if (String.IsNullOrEmpty(documentName)) {
        throw new Exception("documentName is null");
      }

      if (String.IsNullOrEmpty(destinationDirectoryPath)) {
        throw new Exception("destination path is null");
      }

      // For Report.docx in C:\Out the first candidate is C:\Out\Report.pdf.
      string basename = Path.GetFileNameWithoutExtension(documentName);
      string destPDFPath = Path.Combine(destinationDirectoryPath, basename) + ".pdf";
      while (System.IO.File.Exists(destPDFPath)) {
        Guid g = System.Guid.NewGuid();
        // Retries strip one more extension from the base name, so v1.2.docx first tries v1.2.pdf
        // and then v1_ followed by a new GUID and .pdf, looping until a free name is found.
        destPDFPath = Path.Combine(destinationDirectoryPath, Path.GetFileNameWithoutExtension(basename)) + "_" + g.ToString() + ".pdf";
      }
      return destPDFPath;
    }

  }
}
