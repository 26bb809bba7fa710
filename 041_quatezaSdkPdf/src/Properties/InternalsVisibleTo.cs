using System.Runtime.CompilerServices;

// The engine classes PdfDocument hands its work to are internal; the tests drive them directly,
// behind the licence gate of PdfDocument's static constructor.
[assembly: InternalsVisibleTo("quateza.Sdk.Pdf.Tests")]
