/*
 * Places a visible signature by page, size and position, with the units and reference corner those
 * numbers are measured in.
 */
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Pdf.PdfSignature;

public class SignatureLocation
{
    public int Page { get; set; }

    public SizeD SignatureSize { get; set; }

    public PointD SignaturePosition { get; set; }

    public MetricUnits MetricUnits { get; set; }

    public ReferenceCorner ReferenceCorner { get; set; }
}
