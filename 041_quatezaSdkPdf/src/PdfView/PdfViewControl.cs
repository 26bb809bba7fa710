/*
 * A WinForms scrolling viewer that stacks every page of a loaded PdfDocument vertically as
 * PdfPageItem views and paints them shifted by AutoScrollPosition. LoadPdf creates a PageRenderer,
 * builds one view per rendered page, caps the zoom, starts rendering and lays the pages out
 * through FitPdfPagesToControl. Renderer completion callbacks trigger repaints, marshalled to the
 * UI thread. Zoom changes and resizes re-run the layout while keeping the scroll position
 * proportionally. Each paint recomputes the most visible page and raises PdfPageChanged when it
 * changes. Public members take lockObject, and a loaded document must be removed with UnloadPdf
 * before another can be loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfView
{
  #region [public] {class} PdfViewControl : UserControl
  public class PdfViewControl : UserControl
  {
    #region [private] {fields} ...
    /// <summary>
    /// Serializes access to the document, page views, zoom and paging state across public members,
    /// painting and layout; OnPdfPageRenderComplete does not take it.
    /// </summary>
    private readonly object lockObject;
    /// <summary>
    /// Last pointer location during a left-button drag; each move scrolls by the difference from it
    /// and then replaces it.
    /// </summary>
    private Point scrollingStartPoint;
    /// <summary>
    /// Upper bound for pdfZoom, computed by FindMaximumPossibleCurrentZoom at load; the renderer
    /// itself receives at most half of it.
    /// </summary>
    private double minimumZoom;
    /// <summary>
    /// One view per page in renderer order, indexed by page number minus one; null while nothing is
    /// loaded.
    /// </summary>
    private PdfPageItem[] pdfViews;
    private PdfDocument pdf;
    /// <summary>
    /// One-based number of the page with the largest visible share, or 0 while no document is
    /// loaded.
    /// </summary>
    private int currentPdfPage;
    private PageRenderer pdfRenderer;
    private double pdfZoom;
    /// <summary>
    /// Layout extents in content pixels from the last FitPdfPagesToControl, or -1 after FreePdf;
    /// they turn the scroll position into a ratio and back.
    /// </summary>
    private int maxPdfWidth;
    private int maxPdfHeight;
    private EventHandler pdfPageChanged;
    private IContainer components;
    #endregion


    #region [public] PdfViewControl() : class constructor
    public PdfViewControl()
    {
      lockObject = new object();

      InitializeComponent();

      // Puts the fields into the unloaded state: no pages, zoom 1.0, page 0, scroll origin.
      FreePdf();
    }
    #endregion
    #region [public] int PdfPage { get, set }
    public int PdfPage
    {
      get
      {
        lock (lockObject)
        {
          return currentPdfPage;
        }
      }

      set
      {
        lock (lockObject)
        {
          if (PdfLoaded)
          {
            // Throws for values outside 1 to page count; while nothing is loaded the assignment is
            // ignored.
            CheckPdfPageNumber(value);
            currentPdfPage = value;

            PdfPageItem pdfView = pdfViews[value - 1];
            // PdfPageChanged is not raised here; the next paint recomputes the page from
            // visibility and raises it only if the result differs from value.
            AutoScrollPosition = new Point(pdfView.Offset.X,
                                           pdfView.Offset.Y);
          }
        }
      }
    }
    #endregion
    #region [public] double PdfZoom { get, set }
    public double PdfZoom
    {
      get
      {
        lock (lockObject)
        {
          return pdfZoom;
        }
      }

      set
      {
        // Zero and negative values are rejected before locking; values above minimumZoom are
        // capped once a document is loaded (LoadPdf caps a value set before), not rejected.
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException(nameof(PdfZoom),
                                                value,
                                                $"The zoom size must be > 1.0 and <= {minimumZoom}.");
        }

        lock (lockObject)
        {
          pdfZoom = value;
          if (PdfLoaded && pdfZoom > minimumZoom)
          {
            pdfZoom = minimumZoom;
          }

          if (PdfLoaded)
          {
            // The layout sizes views with the full pdfZoom, but the renderer gets it through
            // ReducePdfZoomIfNecessary, so with minimumZoom 4.0 and zoom 3.0 the views use 3.0 and
            // the renderer 2.0.
            SuspendLayout();
            try
            {
              FitPdfPagesToControl(false);
              pdfRenderer.SetZoom(ReducePdfZoomIfNecessary(pdfZoom));
            }
            finally
            {
              ResumeLayout(true);
              Refresh();
            }
          }
        }
      }
    }
    #endregion
    #region [public] bool PdfLoaded { get }
    public bool PdfLoaded
    {
      get
      {
        lock (lockObject)
        {
          return pdf != null;
        }
      }
    }
    #endregion


    #region [public] {event} EventHandler PdfPageChanged
    public event EventHandler PdfPageChanged
    {
      add
      {
        // Compare-and-swap loop: if another thread replaced the delegate between the read and the
        // exchange, it retries with the newer value.
        EventHandler value2;
        EventHandler comparand = pdfPageChanged;
        do
        {
          value2 = comparand;
          EventHandler value3 = (EventHandler) Delegate.Combine(value2, value);
          comparand =
            System.Threading.Interlocked.CompareExchange(ref pdfPageChanged, value3, value2);
        } while ((object) comparand != (object) value2);
      }

      remove
      {
        EventHandler value2;
        EventHandler comparand = pdfPageChanged;
        do
        {
          value2 = comparand;
          EventHandler value3 = (EventHandler) Delegate.Remove(value2, value);
          comparand =
            System.Threading.Interlocked.CompareExchange(ref pdfPageChanged, value3, value2);
        } while ((object) comparand != (object) value2);
      }
    }
    #endregion
    #region [protected] void OnPdfPageChanged() : <EventHandler PdfPageChanged>
    /// <summary>
    /// Reached from FindCurrentPdfPage, so handlers run during painting or layout while lockObject
    /// is held.
    /// </summary>
    protected void OnPdfPageChanged()
    {
      if (pdfPageChanged != null)
      {
        pdfPageChanged(this, EventArgs.Empty);
      }
    }
    #endregion


    #region [protected] Point ScrollToControl(Control activeControl) { virtual; override }
    protected override Point ScrollToControl(Control activeControl)
    {
      // avoid automatic scrolling to the active control

      return AutoScrollPosition;
    }
    #endregion


    #region [private] void CheckPdfPageNumber(int pdfPageNumber)
    private void CheckPdfPageNumber(int pdfPageNumber)
    {
      // Valid page numbers run from 1 to pdfViews.Length; callers check PdfLoaded first, so
      // pdfViews is not null here.
      if (pdfPageNumber < 1 || pdfPageNumber > pdfViews.Length)
      {
        throw new ArgumentOutOfRangeException(nameof(pdfPageNumber),
                                              pdfPageNumber,
                                              $"The Pdf page must be a value between 1 and {pdfViews.Length}, but is {pdfPageNumber}");
      }
    }
    #endregion
    #region [private] double ReducePdfZoomIfNecessary(double currentZoom)
    private double ReducePdfZoomIfNecessary(double currentZoom)
    {
      // Example: minimumZoom 3.0 caps the render zoom at 1.5, while smaller values pass through
      // unchanged.
      double maximumZoom = minimumZoom / 2.0;
      return currentZoom > maximumZoom ? maximumZoom : currentZoom;
    }
    #endregion
    #region [private] double FindMaximumPossibleCurrentZoom()
    /// <summary>
    /// Tries zooms 1.5, 2.0, up to 9.0 and measures the total stacked height; if the pages still
    /// fit at 9.0, it returns 9.0.
    /// </summary>
    private double FindMaximumPossibleCurrentZoom()
    {
      // The maximum zoom size is the one where the total client-control size
      // for the current zoom is as close as possible below the int.MaxValue
      // pixels limit.

      const double maximumPotentialZoom = 9.0;
      long sizeInPixels;
      const int sizeLimitInPixels = int.MaxValue;

      double maximumPossibleZoom = 1.0;
      for (double currentZoom = 1.5;
           currentZoom <= maximumPotentialZoom;
           currentZoom += 0.5)
      {
        // Uses the same 10-pixel top margin and 10-pixel gap after each page as
        // FitPdfPagesToControl.
        sizeInPixels = 10;
        foreach (PdfPageItem pdfView in pdfViews)
        {
          sizeInPixels += pdfView.CalculateViewSizeForPdfRenderZoom(currentZoom).Height;

          sizeInPixels += 10;
        }

        if (sizeInPixels > sizeLimitInPixels)
        {
          // Returns one step below the last zoom that fit: fitting at 1.5 and 2.0 but overflowing
          // at 2.5 gives 1.5, and overflowing already at 1.5 gives 0.5.
          maximumPossibleZoom -= 0.5;
          break;
        }

        maximumPossibleZoom = currentZoom;
      }

      return maximumPossibleZoom;
    }
    #endregion


    #region [protected] void OnPaint(PaintEventArgs e) : <Control>
    protected override void OnPaint(PaintEventArgs e)
    {
      lock (lockObject)
      {
        // Runs before drawing so the stored page and any PdfPageChanged match the scroll position
        // being painted.
        FindCurrentPdfPage();

        base.OnPaint(e);

        // A request region at the client origin makes DrawPdfPages place each page at its client
        // position.
        Rectangle clientRegion = new Rectangle(0, 0, Width, Height);
        DrawPdfPages(clientRegion, e.Graphics);
      }
    }
    #endregion
    #region [protected] void OnSizeChanged(EventArgs e) : <Control>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      lock (lockObject)
      {
        SuspendLayout();
        try
        {
          // Page offsets depend on Width, so a resize re-centers pages and restores the
          // proportional scroll position.
          FitPdfPagesToControl(false);
        }
        finally
        {
          ResumeLayout(true);
          Refresh();
        }
      }
    }
    #endregion
    #region [protected] void OnMouseDown(MouseEventArgs e) : <Control>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      if (e.Button == MouseButtons.Left)
      {
        scrollingStartPoint = e.Location;
      }
    }
    #endregion
    #region [protected] void OnMouseMove(MouseEventArgs e) : <Control>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (e.Button == MouseButtons.Left)
      {
        // AutoScrollPosition reads as zero or negative, so negating gives content coordinates;
        // subtracting the pointer delta moves content with the pointer, e.g. scroll -200 and a
        // 30-pixel drag down yields content 170.
        int contentX = -AutoScrollPosition.X;
        int contentY = -AutoScrollPosition.Y;

        contentX -= (e.Location.X - scrollingStartPoint.X);
        contentY -= (e.Location.Y - scrollingStartPoint.Y);

        AutoScrollPosition = new Point(contentX, contentY);

        scrollingStartPoint = e.Location;
      }
    }
    #endregion
    #region [protected] void OnMouseUp(MouseEventArgs e) : <Control>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Clearing the start point ends the drag; a later move without a new left press measures
      // from the origin.
      scrollingStartPoint = Point.Empty;
    }
    #endregion


    #region [public] void PdfPageCachingStart()
    /// <summary>
    /// Caching methods forward to the renderer and do nothing while no document is loaded.
    /// </summary>
    public void PdfPageCachingStart()
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          pdfRenderer.Start();
        }
      }
    }
    #endregion
    #region [public] void PdfPageCachingStop()
    public void PdfPageCachingStop()
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          pdfRenderer.Stop();
        }
      }
    }
    #endregion
    #region [public] void PdfPageCachingRelease()
    public void PdfPageCachingRelease()
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          pdfRenderer.ClearAll();
        }
      }
    }
    #endregion
    #region [public] void PdfPageCachingRelease(int pageNumber)
    public void PdfPageCachingRelease(int pageNumber)
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          // The page number goes to the renderer without CheckPdfPageNumber.
          pdfRenderer.ClearPage(pageNumber);
        }
      }
    }
    #endregion


    #region [public] void LoadPdf(PdfDocument pdf)
    public void LoadPdf(PdfDocument pdf)
    {
      lock (lockObject)
      {
        // The already-loaded check runs before the null check, so a second call fails even with a
        // null argument.
        if (PdfLoaded)
        {
          throw new ApplicationException("This VB control already has a PDF loaded." +
                                         Environment.NewLine +
                                         "Please call 'UnloadPDF()' first.");
        }

        if (pdf == null)
        {
          throw new ArgumentNullException(nameof(pdf));
        }

        SuspendLayout();
        try
        {
          this.pdf = pdf;

          try
          {
            pdfRenderer = new PageRenderer(this.pdf, this.pdf.GetPageSizes());
            // Subscribing before Start makes every completed page trigger a repaint.
            pdfRenderer.AddPageRendered(OnPdfPageRenderComplete);

            List<PdfPageItem> pageItems = new List<PdfPageItem>();
            foreach (SignatureImage page in pdfRenderer.GetPages())
            {
              pageItems.Add(new PdfPageItem(page));
            }

            pdfViews = pageItems.ToArray();

            // Needs pdfViews, because it measures every page at candidate zooms.
            minimumZoom = FindMaximumPossibleCurrentZoom();
            // A zoom set while nothing was loaded skipped the cap in the PdfZoom setter, so it is
            // capped here.
            if (pdfZoom > minimumZoom)
            {
              pdfZoom = minimumZoom;
            }

            pdfRenderer.SetZoom(ReducePdfZoomIfNecessary(pdfZoom));

            pdfRenderer.Start();

            // True skips restoring the scroll position and FindCurrentPdfPage, so no
            // PdfPageChanged is raised; the page is stored directly below.
            FitPdfPagesToControl(true);

            currentPdfPage = FindCurrentPdfPageIndex();
          }
          catch
          {
            // Rolls back to the unloaded state so a later LoadPdf passes the PdfLoaded check, then
            // rethrows the original exception.
            if (pdfRenderer != null)
            {
              pdfRenderer.RemovePageRendered(OnPdfPageRenderComplete);
              pdfRenderer.Stop();
              pdfRenderer = null;
            }

            Controls.Clear();
            FreePdf();

            throw;
          }
        }
        finally
        {
          // Layout resumes and the control repaints whether loading succeeded or failed.
          ResumeLayout(true);
          Refresh();
        }
      }
    }
    #endregion
    #region [private] void OnPdfPageRenderComplete(PageRenderer renderer, int pageNumber)
    private void OnPdfPageRenderComplete(PageRenderer renderer, int pageNumber)
    {
      // The renderer may report from another thread; BeginInvoke posts Refresh to the UI thread
      // without blocking the renderer.
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(Refresh));
      }
      else
      {
        Refresh();
      }
    }
    #endregion
    #region [public] void UnloadPdf()
    public void UnloadPdf()
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          try
          {
            // Stops rendering before FreePdf drops the document and page views that paint and
            // layout read.
            pdfRenderer.Stop();

            SuspendLayout();
            Controls.Clear();
            FreePdf();
          }
          finally
          {
            ResumeLayout(true);
            Refresh();
          }
        }
      }
    }
    #endregion


    #region [public] int GetPdfPageNumberForLocation(Point pointInPixelsFromTopLeft)
    /// <summary>
    /// Hit test in client coordinates: each page rectangle is its layout offset plus
    /// AutoScrollPosition; the first containing page wins, and gaps, margins or no document give 0.
    /// </summary>
    public int GetPdfPageNumberForLocation(Point pointInPixelsFromTopLeft)
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          PdfPageItem[] pdfViews = this.pdfViews;

          for (int pageIndex = 0; pageIndex < pdfViews.Length; pageIndex++)
          {
            PdfPageItem pdfView = pdfViews[pageIndex];
            Point offset = new Point(pdfView.Offset.X + AutoScrollPosition.X,
                                     pdfView.Offset.Y + AutoScrollPosition.Y);

            Rectangle pageRect = new Rectangle(new Point(offset.X, offset.Y), pdfView.Size);

            if (pageRect.Contains(pointInPixelsFromTopLeft))
            {
              return pdfView.PdfPageNumber;
            }
          }
        }

        return 0;
      }
    }
    #endregion
    #region [public] PointD GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(int pageNumber, Point pointInPixelsFromTopLeft)
    public PointD GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(int pageNumber,
                                                                        Point pointInPixelsFromTopLeft)
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          CheckPdfPageNumber(pageNumber);

          PdfPageItem pdfView = pdfViews[pageNumber - 1];
          // Turns the client point into a page-relative pixel point, e.g. offset (50,10), scroll
          // (0,-300) and point (100,400) give (50,690); the page view converts that into points.
          Point pointInPixelsFromPageTopLeftPoint = new Point(pointInPixelsFromTopLeft.X - pdfView.Offset.X - AutoScrollPosition.X,
                                                              pointInPixelsFromTopLeft.Y - pdfView.Offset.Y - AutoScrollPosition.Y);

         PointD pageCoordinates = pdfView.GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(pointInPixelsFromPageTopLeftPoint);
          return pageCoordinates;
        }

        // Without a document the result is PointD.Empty, not an exception.
        return PointD.Empty;
      }
    }
    #endregion
    #region [public] Point GetPixelCoordinatesFromTopLeftForPdfLocation(int pageNumber, PointD pointInPointsFromLowerLeft)
    public Point GetPixelCoordinatesFromTopLeftForPdfLocation(int pageNumber, PointD pointInPointsFromLowerLeft)
    {
      lock (lockObject)
      {
        if (PdfLoaded)
        {
          CheckPdfPageNumber(pageNumber);

          PdfPageItem pdfView = pdfViews[pageNumber - 1];
          Point pointInPixelsFromPageTopLeftPoint =
            pdfView.GetPixelCoordinatesFromTopLeftForPdfLocation(pageNumber,
                                                                 pointInPointsFromLowerLeft);
          // Offset plus AutoScrollPosition (zero or negative) gives client coordinates.
          return new Point(pointInPixelsFromPageTopLeftPoint.X + pdfView.Offset.X + AutoScrollPosition.X,
                           pointInPixelsFromPageTopLeftPoint.Y + pdfView.Offset.Y + AutoScrollPosition.Y);
        }

        // Without a document the result is Point.Empty, not an exception.
        return Point.Empty;
      }
    }
    #endregion
    #region [public] Bitmap RenderPdfInControlRegion(Rectangle renderRegion)
    public Bitmap RenderPdfInControlRegion(Rectangle renderRegion)
    {
      lock (lockObject)
      {
        // The scrollable content in client coordinates starts at the zero-or-negative scroll
        // position and spans AutoScrollMinSize; the region must lie entirely inside it.
        Rectangle virtualPageRegion = new Rectangle(AutoScrollPosition.X,
                                                    AutoScrollPosition.Y,
                                                    AutoScrollMinSize.Width,
                                                    AutoScrollMinSize.Height);
        if (!virtualPageRegion.Contains(renderRegion))
        {
          throw new ArgumentOutOfRangeException(nameof(renderRegion),
                                                renderRegion,
                                                "The specified render region is not part of the virtual page.");
        }

        // The caller owns the returned bitmap and must dispose it.
        var imageToCopyPdfInto = new Bitmap(renderRegion.Width, renderRegion.Height);
        using (Graphics graph = Graphics.FromImage(imageToCopyPdfInto))
        {
          graph.Clear(BackColor);
          // DrawPdfPages subtracts the region's location, so the region's top-left becomes the
          // bitmap origin over the BackColor fill.
          DrawPdfPages(renderRegion, graph);
        }

        return imageToCopyPdfInto;
      }
    }
    #endregion


    #region [private] void FitPdfPagesToControl(bool isFirstTimeCall)
    private void FitPdfPagesToControl(bool isFirstTimeCall)
    {
      // Saves the scroll position as a share of the old extents, e.g. 500 of maxPdfHeight 2000
      // gives 0.25; the positive-extent check covers the -1 left by FreePdf.
      double horizontalScrollbarPositionFactor = maxPdfWidth > 0 ? -AutoScrollPosition.X / (double) maxPdfWidth : 0.0;
      double verticalScrollbarPositionFactor = maxPdfHeight > 0 ? -AutoScrollPosition.Y / (double) maxPdfHeight : 0.0;

      horizontalScrollbarPositionFactor = Math.Max(0.0, horizontalScrollbarPositionFactor);
      verticalScrollbarPositionFactor = Math.Max(0.0, verticalScrollbarPositionFactor);

      // Resets scrolling before the extents are rebuilt so the new AutoScrollMinSize starts from
      // the origin.
      AutoScrollPosition = new Point(0, 0);
      AutoScrollMinSize = new Size(0, 0);

      // always initialize the first Y-offset kind of near the top
      int offsetY = 10;

      Controls.Clear();
      maxPdfWidth = 0;
      maxPdfHeight = 0;

      VerticalScroll.Value = VerticalScroll.Minimum;

      if (pdfViews != null)
      {
        bool isHorizontallyCentered = true;
        foreach (PdfPageItem pdfView in pdfViews)
        {
          // Each view is resized for pdfZoom, so the offsets below reflect the current zoom.
          pdfView.Resize(pdfView.CalculateViewSizeForPdfRenderZoom(pdfZoom));

          Size size = pdfView.Size;
          // A single page wider than the control turns off centering for all pages.
          if (size.Width > Width)
          {
            isHorizontallyCentered = false;
          }

          // First pass centers within the control width (negative when wider) only to measure
          // maxPdfWidth; the second pass replaces X.
          int offsetX = (Width - size.Width) / 2;
          pdfView.Offset = new Point(offsetX, offsetY);

          offsetY = pdfView.Offset.Y + size.Height;
          // maxPdfHeight is the bottom of the last page without its trailing gap, while offsetY
          // ends up including it.
          maxPdfHeight = offsetY;
          maxPdfWidth = Math.Max(maxPdfWidth, offsetX + size.Width);

          offsetY += 10;
        }

        // Example: Width 600 and a 400-pixel page give first offset 100, maxPdfWidth 500, scroll
        // width 520, and second-pass offset (520-400)/2 = 60.
        AutoScrollMinSize = new Size(maxPdfWidth + 20,
                                     offsetY);

        foreach (PdfPageItem renderedPdfView in pdfViews)
        {
          int offsetX;
          offsetX = (isHorizontallyCentered
                      ? (AutoScrollMinSize.Width - renderedPdfView.Size.Width) / 2
                      : 0);

          renderedPdfView.Offset = new Point(offsetX,
                                             renderedPdfView.Offset.Y);
        }
      }

      // Multiplies the saved shares by the new extents, e.g. 0.25 of a height that grew to 4000
      // scrolls to 1000.
      if (!isFirstTimeCall)
      {
        // restore the approximate previous scroll bar positions

        AutoScrollPosition = new Point((int) (horizontalScrollbarPositionFactor * maxPdfWidth),
                                       (int) (verticalScrollbarPositionFactor * maxPdfHeight));

        // Refreshes the current page after the layout change and raises PdfPageChanged if it
        // differs.
        FindCurrentPdfPage();
      }
    }
    #endregion
    #region [private] void FreePdf()
    /// <summary>
    /// Leaves pdfRenderer untouched; LoadPdf's rollback and UnloadPdf stop it before calling this.
    /// </summary>
    private void FreePdf()
    {
      pdf = null;

      pdfViews = null;

      pdfZoom = 1.0;

      AutoScrollPosition = new Point(0, 0);
      AutoScrollMinSize = new Size(0, 0);

      maxPdfWidth = -1;
      maxPdfHeight = -1;

      scrollingStartPoint = Point.Empty;
      currentPdfPage = 0;
    }
    #endregion
    #region [private] void FindCurrentPdfPage()
    private void FindCurrentPdfPage()
    {
      int page = FindCurrentPdfPageIndex();
      if (page != currentPdfPage)
      {
        currentPdfPage = page;
        OnPdfPageChanged();
      }
    }
    #endregion
    #region [private] int FindCurrentPdfPageIndex()
    private int FindCurrentPdfPageIndex()
    {
      // no PDF → first exit
      if (pdf == null)
      {
        return 0;
      }

      //  Find the page number with the largest vertical share
      //  of the visible client area.

      // calculate PdfViewControl viewing area
      int pdfViewControlTop = -AutoScrollPosition.Y;
      // Visible content range from the scroll offset down one control height.
      int pdfViewControlBottom = pdfViewControlTop + Height;

      // Page 1 is returned when no page has a positive visible height.
      int foundPdfPageNumber = 1;
      double foundPdfVisibilityAreaRatio = 0.0;
      foreach (PdfPageItem pdfView in pdfViews)
      {
        int pdfViewTop = pdfView.Offset.Y;
        int pdfViewBottom = pdfViewTop + pdfView.Size.Height;

        // PdfViewControl range test
        bool isPdfViewTopAfterPdfViewControlTop = pdfViewControlTop <= pdfViewTop && pdfViewTop <= pdfViewControlBottom;
        bool isPdfViewBottomAfterPdfViewControlTop = pdfViewControlTop <= pdfViewBottom && pdfViewBottom <= pdfViewControlBottom;

        // page lies above the visible area → skip it
        if (pdfViewBottom < pdfViewControlTop)
        {
          continue;
        }

        if (pdfViewTop > pdfViewControlBottom)
        {
          //  page and all following pages lie below the visible area
          break;
        }

        {
          //  determine visible area of the current pdf page
          int visibleAreaIntersectionHeight = 0;
          // Example: Height 500 viewing 1000 to 1500; a page at 600 to 1100 shows 100 pixels and
          // the next at 1110 to 1610 shows 390, so the later page wins.
          if (isPdfViewTopAfterPdfViewControlTop && isPdfViewBottomAfterPdfViewControlTop)
          {
            // pdf page view range is enclosed in PdfViewControl view range
            visibleAreaIntersectionHeight = pdfViewBottom - pdfViewTop;
          }
          else if (isPdfViewTopAfterPdfViewControlTop)
          {
            // top of pdf view is visible in PdfViewControl view
            visibleAreaIntersectionHeight = pdfViewControlBottom - pdfViewTop;
          }
          else if (isPdfViewBottomAfterPdfViewControlTop)
          {
            // bottom of pdf view is visible in PdfViewControl view
            visibleAreaIntersectionHeight = pdfViewBottom - pdfViewControlTop;
          }
          else if (pdfViewTop < pdfViewControlTop && pdfViewBottom > pdfViewControlBottom)
          {
            // pdf view range fully encloses PdfViewControl view range
            visibleAreaIntersectionHeight = Height;
          }

          // Only a strictly larger share replaces the candidate, so on a tie the earlier page
          // stays.
          if (visibleAreaIntersectionHeight > 0)
          {
            double pdfVisibilityAreaRatio = visibleAreaIntersectionHeight / (double) Height;

            // save maximum visibility ratio (if two pdf views are equally visible → simply use the first one)
            if (pdfVisibilityAreaRatio > foundPdfVisibilityAreaRatio)
            {
              foundPdfVisibilityAreaRatio = pdfVisibilityAreaRatio;
              foundPdfPageNumber = pdfView.PdfPageNumber;
            }
          }
        }
      }

      return foundPdfPageNumber;
    }
    #endregion
    #region [private] void DrawPdfPages(Rectangle clientRequestRegion,
    private void DrawPdfPages(Rectangle clientRequestRegion,
                              Graphics graphToDrawPdfIn)
    {
      if (pdfViews == null)
      {
        return;
      }

      Point offset;
      foreach (PdfPageItem pdfView in pdfViews)
      {
        offset = pdfView.Offset;
        int offsetX = offset.X + AutoScrollPosition.X;
        offset = pdfView.Offset;
        int offsetY = offset.Y + AutoScrollPosition.Y;
        Rectangle pageRect = new Rectangle(new Point(offsetX, offsetY), pdfView.Size);

        // Only pages intersecting the requested region are drawn; the rest are skipped.
        if (clientRequestRegion.IntersectsWith(pageRect))
        {
          {
            // Draws relative to the request region, which equals the client position for OnPaint
            // and the bitmap position for RenderPdfInControlRegion.
            pdfView.DrawPdfViewInGraphics(graphToDrawPdfIn,
                                          new Point(pageRect.Location.X - clientRequestRegion.Location.X,
                                                    pageRect.Location.Y - clientRequestRegion.Location.Y));
          }
        }
      }
    }
    #endregion


    #region [protected] void Dispose(bool disposing) : <Control>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        lock (lockObject)
        {
          if (pdfRenderer != null)
          {
            // Detaches the repaint callback and stops the renderer before the base class releases
            // the control.
            pdfRenderer.RemovePageRendered(OnPdfPageRenderComplete);
            pdfRenderer.Stop();
          }
        }
      }

      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion


    #region [private] void InitializeComponent()
    /// <summary>
    /// AutoScroll enables the AutoScrollMinSize and AutoScrollPosition that the layout relies on;
    /// DoubleBuffered limits flicker from the frequent Refresh calls.
    /// </summary>
    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // PdfViewControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoScroll = true;
      DoubleBuffered = true;
      Name = "PdfViewControl";
      Size = new Size(613, 470);
      ResumeLayout(false);
    }
    #endregion
  }
  #endregion
}
