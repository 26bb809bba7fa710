/*
 * Reads the named destinations of a PDF document into a list of NamedDestination entries with
 * name, page number and position. ParseNamedDestinations looks first for the Dests name tree under
 * the catalog's Names dictionary and, if it is missing, for a Dests dictionary on the catalog
 * itself; with neither it returns an empty list. Both readers turn each value into a Destination,
 * skip invalid ones, and compute the position with NavigationUtils from the destination's fit
 * parameters.
 */
using System.Collections.Generic;
using pdftron.PDF;
using pdftron.SDF;
using Rectangle = pdftron.PDF.Rect;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    internal static class NamedDestinationsParser
    {
        public static List<NamedDestination> ParseNamedDestinations(PDFDoc doc)
        {
            //newer PDF versions: destinations are linked in a NameTree
            Obj nameTreeDestinations = doc.GetRoot()?.FindObj("Names")?.FindObj("Dests");
            if (nameTreeDestinations == null)
            {
                //older PDF versions: destinations are linked directly by the root dictionary
                nameTreeDestinations = doc.GetRoot()?.FindObj("Dests");
                if (nameTreeDestinations == null || nameTreeDestinations.IsNull())
                    return new List<NamedDestination>();

                return GetNamedDestinationsFromRootDictionary(doc, nameTreeDestinations);
            }
            return GetNamedDestinationsFromNameTree(doc, nameTreeDestinations);
        }
        private static List<NamedDestination> GetNamedDestinationsFromNameTree(PDFDoc doc, Obj nameTreeDestinations)
        {
            List<NamedDestination> result = new List<NamedDestination>();
            NameTreeIterator i = new NameTree(nameTreeDestinations).GetIterator();
            while(i.HasNext())
            {
                string key = i.Key().GetAsPDFText();
                Destination destination = new Destination(i.Value());
                // The iterator moves on before the checks below, so their continue statements
                // cannot revisit the same entry.
                i.Next();

                if (!destination.IsValid())
                    continue;

                Page p = destination.GetPage();
                int pageNumber = p.GetIndex();
                //the parsed page might be a reference to an external document
                if (pageNumber <= 0 || pageNumber > doc.GetPageCount())
                    continue;

                // The Page object from the destination is passed on directly, whereas the
                // dictionary reader looks the page up again by its number.
                result.Add(new NamedDestination {
                    Id = key,
                    PageNumber = pageNumber,
                    Position = NavigationUtils.TargetPositionToRectangle(p, NavigationUtils.GetTargetLocationFromDestination(destination))
                });
            }
            return result;
        }
        private static List<NamedDestination> GetNamedDestinationsFromRootDictionary(PDFDoc doc, Obj nameTreeDestinations)
        {
            List<NamedDestination> result = new List<NamedDestination>();
            // Keys here are PDF names, read with GetName, while name tree keys are strings read as
            // PDF text; entries in this dictionary get no page range check.
            DictIterator i = nameTreeDestinations.GetDictIterator();
            while (i.HasNext())
            {
                Destination destination = new Destination(i.Value());
                if (destination.IsValid())
                {
                    int pageNumber = destination.GetPage().GetIndex();
                    result.Add(new NamedDestination
                    {
                        Id = i.Key().GetName(),
                        PageNumber = pageNumber,
                        Position = NavigationUtils.TargetPositionToRectangle(doc.GetPage(pageNumber), NavigationUtils.GetTargetLocationFromDestination(destination))
                    });
                }
                i.Next();
            }
            return result;
        }
    }
}
