/*
 * Converts PDF destinations into TargetPosition values and those values into page rectangles.
 * ReadTargetPosition picks, by fit type, which destination array entries hold coordinates, reads
 * each through GetPdfDestNumber and resolves a 1-based page number. TargetPositionToRectangle
 * fills missing edges with defaults and adjusts the vertical value on 90-degree pages.
 */
using System;

using pdftron.PDF;
using pdftron.SDF;

using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfNavigation
{
    public static class NavigationUtils
    {
        /// <summary>
        /// Returns (left, top, width, height); a missing edge pair makes the matching dimension
        /// zero, and a missing Left becomes 0.
        /// </summary>
        public static RectangleD TargetPositionToRectangle(Page page, TargetPosition targetPosition)
        {
            page.GetPageWidth();
            float pageHeight = page.GetPageHeight();

            double left = targetPosition.Left ?? 0.0;

            double width = 0.0;
            double height = 0.0;

            // The vertical value prefers Bottom, then Top, then the page height; height needs
            // both, e.g. Top 700 and Bottom 500 give 200.
            double top;
            if (targetPosition.Bottom != null)
            {
                top = (double)targetPosition.Bottom;
                if (targetPosition.Top != null)
                    height = (float)(targetPosition.Top - targetPosition.Bottom);
            }
            else
            {
                if (targetPosition.Top != null)
                {
                    top = (double)targetPosition.Top;
                }
                else
                {
                    top = pageHeight;
                }
            }

            // Width likewise needs both edges, e.g. Left 72 and Right 300 give 228.
            if (targetPosition.Left != null && targetPosition.Right != null)
                width = (float)(targetPosition.Right - targetPosition.Left);

            var pageRotation = page.GetRotation();

            // Only 90-degree pages mirror the vertical value, e.g. 100 on a 792-high page becomes
            // 692; a value within 0.1 of the height, like the default, stays.
            switch (pageRotation)
            {
                case Page.Rotate.e_90:
                    if (Math.Abs(pageHeight - top) > 0.1)
                        top = pageHeight - top;
                    break;
                case Page.Rotate.e_180:
                case Page.Rotate.e_270:
                    break;
            }

            return new RectangleD(left, top, width, height);
        }

        /// <summary>
        /// The explicit destination object is disposed when reading finishes.
        /// </summary>
        internal static TargetPosition ReadTargetPosition(Destination source)
        {
            using (Obj destObj = source.GetExplicitDestObj())
            {
                Destination.FitType fitType = source.GetFitType();

                float? left = null;
                float? top = null;
                float? bottom = null;
                float? right = null;

                float? zoom = null;

                // Entries 0 and 1 of the destination array are the page and fit name, so
                // coordinates start at index 2; unlisted fit types leave every coordinate null.
                switch (fitType)
                {
                    case Destination.FitType.e_FitH:
                    case Destination.FitType.e_FitBH:
                        top = GetPdfDestNumber(destObj, 2);
                        break;
                    case Destination.FitType.e_FitV:
                    case Destination.FitType.e_FitBV:
                        left = GetPdfDestNumber(destObj, 2);
                        break;
                    // FitR stores left, bottom, right, top at indices 2 to 5.
                    case Destination.FitType.e_FitR:
                        left = GetPdfDestNumber(destObj, 2);
                        bottom = GetPdfDestNumber(destObj, 3);
                        right = GetPdfDestNumber(destObj, 4);
                        top = GetPdfDestNumber(destObj, 5);
                        break;
                    case Destination.FitType.e_XYZ:
                        left = GetPdfDestNumber(destObj, 2);
                        top = GetPdfDestNumber(destObj, 3);
                        zoom = GetPdfDestNumber(destObj, 4);
                        break;
                }

                Page linkedPdfPage = source.GetPage();
                int targetPageNumber = 0;
                // If the page does not resolve, a numeric first array entry supplies the page;
                // otherwise the number stays 0.
                if (linkedPdfPage == null)
                {
                    Obj destInfo = source.GetSDFObj();
                    if (destInfo.IsArray() && destInfo.Size() > 0 && destInfo.GetAt(0).IsNumber())
                        targetPageNumber = (int)destInfo.GetAt(0).GetNumber() + 1; // indices in pdf are 0-based, while the target position is 1-based
                }
                else
                {
                    // A resolved page supplies its own index directly.
                    targetPageNumber = linkedPdfPage.GetIndex();
                }

                var result = new TargetPosition
                {
                    Bottom = bottom,
                    Left = left,
                    Right = right,
                    Top = top,
                    Zoom = zoom,
                    PageNumber = targetPageNumber,
                };

                return result;
            }
        }

        /// <summary>
        /// Returns null when the entry is missing, is not a number, or reading it throws
        /// (which is logged). This means absent or null XYZ values keep the current value.
        /// </summary>
        private static float? GetPdfDestNumber(Obj destObj, int index)
        {
            Obj posObject = null;
            try
            {
                // Indices past the array end yield null rather than an error.
                if (destObj.Size() > index)
                {
                    Obj temp = destObj.GetAt(index);
                    if (temp != null)
                        posObject = temp;
                    if (posObject != null)
                    {
                        if (posObject.IsNumber())
                        {
                            float? value = (float)posObject.GetNumber();
                            return value;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the method falls through to null.
                SdkLogging.Log(StringId.DataAccess_RetrieveFromKnownMemberFailed,
                               e);
            }

            return null;
        }
    }
}
