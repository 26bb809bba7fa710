using System.Collections.ObjectModel;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities.Types;

internal sealed class PageRotationOperation : PdfOperationBase {
    public PageRotationOperation(PdfSignController controller) : base(controller.PdfFile, StringResolver.GetString(-378111941)) { }

    protected override object ExecuteOnDocument(PdfDocument pdfDocument, object[] parameters) {
        ReadOnlyCollection<SignatureFieldModel> sigpages = parameters[0] as ReadOnlyCollection<SignatureFieldModel>;

        // All pages are rotated before any field is moved, so field bounds must be recomputed
        // afterwards.
        pdfDocument.RotateAllPages(quateza.Sdk.Utilities.Enumerations.ClockwiseRotation.By90Degrees);

        foreach (SignatureFieldModel sigpage in sigpages) {
            // Fields that are null or whose page is outside 1..NumberOfPages are left unchanged.
            if (sigpage != null && sigpage.GetPage() > 0 && sigpage.GetPage() <= pdfDocument.NumberOfPages()) {

                // The unrotated crop box width becomes the new y range after a quarter turn.
                quateza.Sdk.Utilities.Types.SizeD cropBoxSizeWithoutLandscape = pdfDocument.GetPageSize(sigpage.GetPage()).GetCropBoxSizeInPointsWithoutRotation();

                //Rotate the sigbox parameters for a 90-clock wise rotated worksheet. The x-axis of a landscaped worksheet is defined by the height of a portrait worksheet.
                RectangleD newEsdFieldRect = new RectangleD(
                    sigpage.GetBounds().Y,
                    cropBoxSizeWithoutLandscape.Width - sigpage.GetBounds().X - sigpage.GetBounds().Width,
                    sigpage.GetBounds().Height,
                    sigpage.GetBounds().Width);
                // Example: page width 595, field X=100 Y=50 W=200 H=40 becomes X=50 Y=295 W=40
                // H=200.
                sigpage.SetBounds(newEsdFieldRect);
            }
        }
        return null;
    }

    public void RotatePages(ReadOnlyCollection<SignatureFieldModel> sigpages) {
        // Parameters are passed as an array; ExecuteOnDocument reads the field list from index 0.
        ExecuteWithSave(new object[] { sigpages }, false);
    }
}
