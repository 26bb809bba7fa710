/*
 * Walks every page of a PDFDoc and turns each valid link annotation whose action is of a requested
 * kind into a PdfLink model. CollectLinks builds the set of wanted action types from its two flags
 * and passes each link annotation to GetLink. GetLink records where the link sits on its page and
 * reads its target, which is one of three kinds: a named or positional destination in this
 * document, a named or positional destination in another file, or a URI. GetLink signals "skip" by
 * returning null, so the result holds only resolvable links, ordered by page and then by
 * annotation index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Pdf.PdfNavigation;
using Action = pdftron.PDF.Action;

internal static class PdfLinkReader
{
    /// <summary>
    /// Retrieves all the links from this document.
    /// </summary>
    /// <returns>A list of links.</returns>
    public static List<PdfLink> CollectLinks(PDFDoc doc, bool includeBookmarks, bool includeHyperlinks)
    {
        // Hyperlinks map to URI actions, and bookmarks map to both local GoTo and remote GoToR
        // actions; links with any other action type are never reported.
        var interestingDestinations = new List<Action.Type>();
        if (includeHyperlinks)
        {
            interestingDestinations.Add(Action.Type.e_URI);
        }
        if (includeBookmarks)
        {
            interestingDestinations.Add(Action.Type.e_GoTo);
            interestingDestinations.Add(Action.Type.e_GoToR);
        }

        var links = new List<PdfLink>();
        // With both flags false, no page is read and an empty list is returned.
        if (interestingDestinations.Count == 0)
            return links;


        var pageIterator = doc.GetPageIterator();
        while (pageIterator.HasNext())
        {
            Page page = pageIterator.Current();
            int numAnnots = page.GetNumAnnots();
            for (int i = 0; i < numAnnots; i++)
            {
                using Annot annot = page.GetAnnot(i);
                // GetType here is the annotation API's own method returning Annot.Type, so only
                // link annotations reach GetLink.
                if (annot.IsValid() && annot.GetType() == Annot.Type.e_Link)
                {
                    var link = GetLink(annot, page, interestingDestinations.ToArray());
                    if (link != null)
                        links.Add(link);
                }
            }
            // The iterator advances only here, after all annotations of the current page are
            // processed.
            pageIterator.Next();
        }

        return links;
    }

    /// <summary>
    /// Gets the model data for a link.
    /// </summary>
    private static PdfLink GetLink(Annot annot, Page page, Action.Type[] interestingDestinations)
    {
        // Returns null to tell CollectLinks to drop the annotation: on an invalid action, an
        // unwanted action type, an unresolvable destination, or a missing or empty URI.
        using var link = new Link(annot);
        using Action action = link.GetAction();
        if (!action.IsValid())
            return null;

        var actionType = action.GetType();
        if (!interestingDestinations.Contains(actionType))
            return null;

        var result = new PdfLink();

        using (var linkRect = annot.GetRect())
        using (var asTuple = PdfUtilities.ToUnrotatedRect(linkRect, page))
        {
            // Taking the minimum of each corner pair makes the origin independent of the order in
            // which the unrotated rectangle stores its corners.
            result.LinkOrigin = new LinkOrigin()
            {
                PageNumber = page.GetIndex(),
                Position = new quateza.Sdk.Utilities.Types.RectangleD(Math.Min(asTuple.x1, asTuple.x2), Math.Min(asTuple.y1, asTuple.y2), asTuple.Width(), asTuple.Height())
            };
        }

        if (actionType == Action.Type.e_GoTo)
        {
            using Destination dest = action.GetDest();
            var destinationExists = dest.IsValid();
            var target = new LinkTargetLocation();
            // The link's own Dest entry is preferred over the action's D entry, and the Id is kept
            // only when the object is a string. An invalid destination still drops the link even
            // when an Id was found.
            var idObject = link.GetSDFObj().FindObj("Dest") ?? action.GetSDFObj().FindObj("D");
            if (idObject != null && idObject.IsString())
            {
                target.Id = idObject.GetAsPDFText();
            }
            if (!destinationExists)
            {
                return null;
            }
            target.TargetPosition = NavigationUtils.ReadTargetPosition(dest);
            result.LinkTarget = target;
        }
        else if (actionType == Action.Type.e_GoToR)
        {
            using Destination dest = action.GetDest();
            var destinationExists = dest.IsValid();
            var filename = string.Empty;
            // Without an F entry the document name stays an empty string.
            using (Obj fileSpecObject = action.GetSDFObj().FindObj("F"))
            {
                if (fileSpecObject != null)
                {
                    using var fileSpec = new FileSpec(fileSpecObject);
                    filename = fileSpec.GetFilePath();
                }
            }

            using Obj targetObject = action.GetSDFObj().FindObj("D");

            // A string D entry is a named target in the remote file and is used regardless of the
            // destination's validity; only the positional form requires a valid destination.
            if (targetObject != null && targetObject.IsString())
            {
                result.LinkTarget = new LinkTargetRemoteId()
                {
                    RemoteBookmarkId = targetObject.GetAsPDFText(),
                    DocumentName = filename
                };
            }
            else
            {
                if (!destinationExists)
                {
                    return null;
                }

                result.LinkTarget = new LinkTargetRemoteLocation()
                {
                    DocumentName = filename,
                    TargetPosition = NavigationUtils.ReadTargetPosition(dest)
                };
            }
        }
        else if (actionType == Action.Type.e_URI)
        {
            using Obj uriObject = action.GetSDFObj()?.FindObj("URI");
            if (uriObject == null)
                return null;
            // The raw URI bytes are decoded as UTF-8 over exactly Size() bytes; a missing or empty
            // URI drops the link.
            string uri = Encoding.UTF8.GetString(uriObject.GetBuffer(), 0, uriObject.Size());
            if (string.IsNullOrEmpty(uri))
                return null;
            result.LinkTarget = new LinkTargetHyperlink()
            {
                Uri = uri
            };
        }
        return result;
    }
}
