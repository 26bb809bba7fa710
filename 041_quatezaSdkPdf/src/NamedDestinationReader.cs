/*
 * Collects a PDF's named destinations, each as an id, a page index and a rectangle on that page.
 * It first looks for a name tree under the catalog's Names/Dests entry, and otherwise falls back
 * to a Dests dictionary held directly in the catalog. Both paths walk their entries, skip
 * destinations that are not valid, and convert each target position through NavigationUtils
 * against the destination's page.
 */
using System.Collections.Generic;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.Pdf.PdfNavigation;

/// <summary>
/// Reads the Named Destinations contained within a PDF document.
/// </summary>
internal static class NamedDestinationReader
{
    #region methods

    /// <summary>
    /// Returns information of all named destinations contained in the PDF document.
    /// </summary>
    /// <param name="pdfDoc">The PDFDoc.</param>
    /// <returns>A list of <see cref="NamedDestination" /> contained within the PDF.</returns>
    public static List<NamedDestination> GetNamedDestinations(PDFDoc pdfDoc)
    {
        var destObj = pdfDoc.GetRoot()?.FindObj("Names")?.FindObj("Dests");
        if (destObj == null)
        {
            destObj = pdfDoc.GetRoot()?.FindObj("Dests");
            // Besides a missing entry, a PDF null object also means there are no destinations, so
            // an empty list is returned.
            if (destObj == null || destObj.IsNull())
            {
                return new List<NamedDestination>();
            }
           
            return GetDestsAsNameDictionary(pdfDoc, destObj);
        }
        return GetDestsAsNameTree(pdfDoc, destObj);
    }

    private static List<NamedDestination> GetDestsAsNameTree(PDFDoc pdfDoc, Obj destObj)
    {
        var namedDestinations = new List<NamedDestination>();
        var iterator = new NameTree(destObj).GetIterator();
        while (iterator.HasNext())
        {
            // Name tree keys are strings and are read as text, while the dictionary path reads its
            // keys as names.
            var id = iterator.Key().GetAsPDFText();
            var dest = new Destination(iterator.Value());
            // Advancing here, before the validity check, means an invalid entry is skipped instead
            // of stopping the loop from moving on.
            iterator.Next();

            if (dest.IsValid())
            {
                // The page index is used again to fetch that page, which gives the rectangle
                // conversion its page geometry.
                var pageNum = dest.GetPage().GetIndex();
                namedDestinations.Add(new NamedDestination
                {
                    Id = id,
                    PageNumber = pageNum,
                    Position = NavigationUtils.TargetPositionToRectangle(pdfDoc.GetPage(pageNum), NavigationUtils.ReadTargetPosition(dest))
                });
            }
        }

        return namedDestinations;
    }

    private static List<NamedDestination> GetDestsAsNameDictionary(PDFDoc pdfDoc, Obj dictionaryObj)
    {
        var dictList = new List<NamedDestination>();
        var dictIterator = dictionaryObj.GetDictIterator();
        while (dictIterator.HasNext())
        {
            var dest = new Destination(dictIterator.Value());

            if (dest.IsValid())
            {
                var pageNum = dest.GetPage().GetIndex();
                dictList.Add(new NamedDestination
                {
                    Id = dictIterator.Key().GetName(),
                    PageNumber = pageNum,
                    Position = NavigationUtils.TargetPositionToRectangle(pdfDoc.GetPage(pageNum), NavigationUtils.ReadTargetPosition(dest))
                });
            }
            // Advancing happens whether or not the entry was added, so each dictionary entry is
            // visited exactly once.
            dictIterator.Next();
        }
        return dictList;
    }
    #endregion
}
