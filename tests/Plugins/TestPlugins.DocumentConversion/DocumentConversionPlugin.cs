using System;
using System.Text;
using System.Threading.Tasks;

namespace TestPlugins
{
    // Test plugin standing in for a document converter: writes the text of a .txt document onto
    // a one-page PDF; other extensions are refused.
    public class DocumentConversionPlugin
    {
        public Task<byte[]> ConvertDocument(byte[] documentContent, string fileExtension)
        {
            if (!string.Equals(fileExtension, ".txt", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("cannot convert " + fileExtension);
            }
            string text = Encoding.ASCII.GetString(documentContent).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            string content = "BT /F1 12 Tf 72 720 Td (" + text + ") Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new StringBuilder();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.AppendFormat("{0:D10} 00000 n \n", pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n{1}trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{2}\n%%EOF\n", objects.Length + 1, offsets, xref);
            return Task.FromResult(Encoding.ASCII.GetBytes(pdf.ToString()));
        }
    }
}
