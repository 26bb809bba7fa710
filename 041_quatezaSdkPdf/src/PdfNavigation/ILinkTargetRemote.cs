/*
 * Adds a settable DocumentName string to ILinkTarget for targets in another document.
 */
using System.Xml.Serialization;
using pdftron.PDF;
using RemoteTarget = pdftron.PDF.PDFDoc;
using quateza.Sdk.Resource;
using quateza.Sdk.Common;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public interface ILinkTargetRemote : ILinkTarget
    {
        string DocumentName { get; set; }
    }
}
