/*
 * Collects the link annotations of a PDF document into PdfLink objects, each pairing where the
 * link sits on its page with where it leads. ParseLinks turns its two flags into a set of allowed
 * action types, walks every page from the first, and hands each valid link annotation to
 * ParseInternalLink together with that set. ParseInternalLink drops actions outside the set,
 * records the link's page index and rectangle, and then builds a target by action kind: a local
 * location for GoTo, a remote id or remote location for GoToR, or a hyperlink for URI. Links it
 * cannot resolve come back as null and are left out of the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using Action = pdftron.PDF.Action;
using Rectangle = pdftron.PDF.Rect;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    internal static class LinkParser
    {
        /// <summary>
        /// withUris admits URI actions and withExternal admits both GoTo and GoToR; with both false
        /// the result is an empty list and no page is read.
        /// </summary>
        public static List<PdfLink> ParseLinks(PDFDoc doc, bool withExternal, bool withUris)
        {
            //set up filter
            List<Action.Type> types = new List<Action.Type>();
            if (withUris)
                types.Add(Action.Type.e_URI);
            if (withExternal)
            {
                types.Add(Action.Type.e_GoTo);
                types.Add(Action.Type.e_GoToR);
            }
            if (types.Count == 0)
                return new List<PdfLink>();
            PageIterator pageIterator = doc.GetPageIterator(1);
            //set up collections
            List<PdfLink> links = new List<PdfLink>();
            // The iterator starts at page 1 and is advanced only after all annotations of the
            // current page are handled, so each page is visited once.
            while (pageIterator.HasNext())
            {
                Page page = pageIterator.Current();
                int cntLinks = page.GetNumAnnots();
                for (int i = 0; i < cntLinks; i++)
                {
                    using (Annot a = page.GetAnnot(i))
                    {
                        // Invalid annotations and every kind other than link are skipped before a
                        // Link wrapper is built around them.
                        if (!a.IsValid() || a.GetType() != Annot.Type.e_Link)
                            continue;
                        // The filter is copied to an array for each annotation; a null return
                        // means the action was filtered out or could not be resolved.
                        PdfLink link = ParseInternalLink(a, page, types.ToArray());
                        if (link != null)
                            links.Add(link);
                    }
                }
                pageIterator.Next();
            }
            return links;
        }
        private static PdfLink ParseInternalLink(Annot a, Page page, Action.Type[] filter)
        {
            using (Link link = new Link(a))
            using (Action linkAction = link.GetAction())
            {
                // A link without a usable action yields null, so it never reaches the result list.
                if (linkAction == null || !linkAction.IsValid())
                    return null;
                bool isGoToR;
                Action.Type actionType = linkAction.GetType();
                // Both GoTo and GoToR take the destination branch below; only URI takes the other
                // one.
                isGoToR = actionType == Action.Type.e_GoToR || actionType == Action.Type.e_GoTo;
                if (!filter.Contains(actionType))
                    return null;
                PdfLink newLink = new PdfLink();
                using (Rectangle linkCoordInPdfUnits = a.GetRect())
                using (Rectangle linkCoordInPdfPoints = PdfNetUtils.GetUnrotatedBboxRect(linkCoordInPdfUnits, page))
                {
                    // Taking the minimum of each coordinate pair gives the lower-left corner even
                    // when the corners are stored in reverse, e.g. x1 = 200 and x2 = 100 give x =
                    // 100.
                    newLink.LinkOrigin = new LinkOrigin
                    {
                        PageNumber = page.GetIndex(),
                        Position = new Utilities.Types.RectangleD(Math.Min(linkCoordInPdfPoints.x1, linkCoordInPdfPoints.x2),
                                                                  Math.Min(linkCoordInPdfPoints.y1, linkCoordInPdfPoints.y2),
                                                                  linkCoordInPdfPoints.Width(), linkCoordInPdfPoints.Height())
                    };
                }
                if (isGoToR)
                    using (Destination d = linkAction.GetDest())
                    {
                        bool hasDestination = d != null && d.IsValid();
                        if (actionType == Action.Type.e_GoTo)
                        {
                            LinkTargetLocation target = new LinkTargetLocation();
                            // The annotation's own LinkId entry wins over the action's NameDest; a
                            // value that is not a string is ignored and leaves Id null.
                            Obj id = (a.GetSDFObj().FindObj("LinkId") ?? linkAction.GetSDFObj().FindObj("NameDest"));
                            if (id != null && id.IsString())
                                target.Id = id.GetAsPDFText();

                            // Without a valid destination the whole link is dropped, even if an id
                            // was found.
                            if (!hasDestination)
                                return null;

                            target.TargetPosition = NavigationUtils.GetTargetLocationFromDestination(d);
                            newLink.LinkTarget = target;
                        }
                        else
                        {
                            string fileName = string.Empty;
                            // The F entry names the target file; when it is absent the document
                            // name stays empty.
                            using (Obj fs = linkAction.GetSDFObj().FindObj("F"))
                                if (fs != null)
                                    using (FileSpec spec = new FileSpec(fs))
                                        fileName = spec.GetFilePath();

                            // A string NameDest makes the link a remote id target, which needs no
                            // valid destination; otherwise a valid destination is required for a
                            // remote location target.
                            using (Obj id = linkAction.GetSDFObj().FindObj("NameDest"))
                                if (id != null && id.IsString())
                                {
                                    //goto number destination
                                    newLink.LinkTarget = new LinkTargetRemoteId
                                    {
                                        RemoteBookmarkId = id.GetAsPDFText(),
                                        DocumentName = fileName
                                    };
                                }
                                else
                                {
                                    if (!hasDestination)
                                        return null;
                                    newLink.LinkTarget = new LinkTargetRemoteLocation
                                    {
                                        DocumentName = fileName,
                                        TargetPosition = NavigationUtils.GetTargetLocationFromDestination(d)
                                    };
                                }
                        }
                    }
                else
                {
                    if (actionType == Action.Type.e_URI)
                    {
                        using (Obj uri = linkAction.GetSDFObj()?.FindObj("URI"))
                            if (uri != null)
                            {
                                // The raw bytes of the URI object are decoded as UTF-8; a missing
                                // or empty URI drops the link.
                                string uriString = System.Text.Encoding.UTF8.GetString(uri.GetBuffer(), 0, uri.Size());
                                if (!string.IsNullOrEmpty(uriString))
                                {
                                    newLink.LinkTarget = new LinkTargetHyperlink
                                    {
                                        Uri = uriString
                                    };
                                }
                                else
                                    return null;
                            }
                            else
                                return null;
                    }
                }
                // Every path that reaches here has set LinkTarget, since the filter can only admit
                // URI, GoTo and GoToR.
                return newLink;
            }
        }
    }
}
