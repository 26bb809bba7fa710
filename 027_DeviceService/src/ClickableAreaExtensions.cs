/*
 * Draws a set of positioned elements onto a Graphics surface and builds the screen regions that
 * respond to clicks. Non-null elements are sorted and drawn in that order. Each enabled element
 * that overlaps the visible window yields areas whose AreaClicked event forwards to one of the two
 * caller-supplied delegates. List boxes and expanded combo boxes give one area per item row for
 * the selection handler, and other elements give one area for the element handler.
 */
using quateza.DeviceService.DataTypes.Types.DocView;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types;
using System.Linq;

public static class ClickableAreaExtensions
{
    public delegate void ElementClickHandler(object sender, FieldKind kind, string name);

    public delegate void SelectionClickHandler(object sender, FieldKind kind, string elementId, string itemId);

    public static void CollectClickableAreas(
        this Graphics g,
        IEnumerable<PositionedElement_v1> elements,
        out IEnumerable<ClickableArea> areas,
        Rectangle? visibleWindowArea,
        ElementClickHandler clickableElement,
        SelectionClickHandler clickableChoiceElement,
        Point? screenOffsets,
        Size? displaySize)
    {
        // The out parameter is assigned on every path, so a null Graphics or element sequence
        // yields an empty result rather than null.
        IList<ClickableArea> clickableAreas = new List<ClickableArea>();
        if (g != null && elements != null)
        {
            // First sort the elements
            List<PositionedElement_v1> sortedElements = elements.Where(x => x != null).ToList();
            // Sorting relies on the elements' own comparison, and the draw order it sets also
            // fixes the order of the returned areas, which is reversed at the end.
            sortedElements.Sort();

            // Then iterate over the sorted list and compute the clickable areas
            foreach (PositionedElement_v1 element in sortedElements)
            {
                // Every non-null element is drawn, even a disabled one or when no visible window
                // is given. Draw also reports the screen rectangle the element occupies, which the
                // clipping below uses.
                element.Draw(g, screenOffsets ?? Point.Empty, out Rectangle displayRect, displaySize);
                if (element.Enabled && visibleWindowArea != null)
                {
                    // Handle list boxes and expanded combo boxes item by item
                    if (element is ListBox_v1 || ((element as ComboBox_v1)?.Expanded ?? false))
                    {
                        // Without a selection handler these elements get no areas at all; they do
                        // not fall back to the element handler.
                        if (clickableChoiceElement == null)
                            continue;

                        AbstractSelectionElement_v1 absElement = (element as AbstractSelectionElement_v1);
                        List<SelectionItem_v1> items = absElement.Items?.Where(x => x != null).ToList();
                        if (items == null || items.Count() == 0)
                            continue;
                        int itemHeight = absElement.GetItemRowHeight();
                        for (int i = 0; i < items.Count; i++)
                        {
                            // Rows are stacked from the element's top edge: with displayRect.Y at
                            // 100 and a row height of 20, item 2 covers Y 140 to 160 across the
                            // full element width.
                            Rectangle clickArea = new Rectangle(displayRect.X, displayRect.Y + (i * itemHeight), displayRect.Width, itemHeight);
                            clickArea.Intersect(visibleWindowArea.Value);
                            // Rectangle.Intersect leaves Rectangle.Empty when the row lies wholly
                            // outside the visible window, so scrolled-off rows get no area.
                            if (clickArea != Rectangle.Empty)
                            {
                                string itemID = items[i]?.ItemId;
                                ClickableArea ca = new ClickableArea()
                                {
                                    Name = element.Id + StringResolver.Resolve(-135337900) + itemID,
                                    Area = clickArea,
                                    NeedsSignatureData = false,
                                };
                                // itemID is declared inside the loop, so each handler captures its
                                // own row's id.
                                ca.AreaClicked += (o, c) =>
                                {
                                    clickableChoiceElement(o, element.GetElementKind(), element.Id, itemID);
                                };
                                clickableAreas.Add(ca);
                            }
                        }

                        continue;
                    }

                    // Handle all other cases
                    if (clickableElement == null)
                        continue;

                    displayRect.Intersect(visibleWindowArea.Value);
                    if (displayRect != Rectangle.Empty)
                    {
                        ClickableArea area = new ClickableArea()
                        {
                            Name = element.Id,
                            Area = displayRect,
                            NeedsSignatureData = false,
                        };
                        area.AreaClicked += (o, c) =>
                        {
                            // The name passed on here comes from the event's second argument, not
                            // from element.Id captured at creation.
                            clickableElement(o, element.GetElementKind(), c.Name);
                        };
                        clickableAreas.Add(area);
                    }
                }
            }
        }

        // Reversing puts the areas of the last-drawn elements, those painted on top, first.
        areas = clickableAreas.Reverse();
    }
}
