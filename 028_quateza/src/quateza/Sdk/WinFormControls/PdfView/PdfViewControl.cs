namespace quateza.Sdk.WinFormControls.PdfView
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Collections.Generic;
    using quateza.Sdk.Utilities.Types;
    using quateza.Sdk.PdfNetUtilities;

    /// <summary>
    /// Shows a loaded PdfDocument as pages stacked top to bottom. Pages are painted in OnPaint from
    /// pdfCanvasses and are never added to Controls. Public members, painting and resizing all lock
    /// on lockObject, so content is never recreated while a paint is running.
    /// </summary>
    public class PdfViewControl : UserControl
    {
        #region Members

        private readonly object lockObject;
        private Point lastMouseDownLocation;
        private double maximumZoom;
        private PdfPageCanvas[] pdfCanvasses;
        private PdfDocument pdfDocument;
        private uint pdfPage;
        private PdfPageManager pdfPageManager;
        private double pdfZoom;
        private int totalContentHeight;
        private int totalContentWidth;

        /// <summary>
        /// The pdf page changed
        /// </summary>
        private EventHandler pdfPageChanged;

        private System.ComponentModel.IContainer components;

        #endregion Members

        #region Constructors and Destructor

        public PdfViewControl()
        {
            // This is created before InitializeComponent because its Size assignment raises
            // OnSizeChanged, which locks on this object.
            lockObject = new object();
            InitializeComponent();
            // Puts the control into the unloaded state: no document, zoom 1.0 and page 0.
            InternalUnload();
        }

        #endregion Constructors and Destructor

        #region Properties

        /// <summary>
        /// Gets or sets the page displayed in the viewer.
        /// Setting the page scrolls the viewer to that pdf page.
        /// </summary>
        public uint PdfPage
        {
            get
            {
                lock (lockObject)
                {
                    return pdfPage;
                }
            }
            set
            {
                lock (lockObject)
                {
                    // When no pdf is loaded, the value is ignored rather than stored.
                    if (PdfLoaded)
                    {
                        ValidatePageNumberOrThrow(value);
                        PdfViewControl thisRef = this;
                        uint thePageNum = value;
                        // This does not raise PdfPageChanged. The next paint may replace the value
                        // with the page that covers most of the view.
                        thisRef.pdfPage = thePageNum;
                        PdfPageCanvas canvasToDisplay = pdfCanvasses[value - 1];
                        // AutoScrollPosition reads back negative offsets but is set with positive
                        // ones, hence the negation.
                        this.AutoScrollPosition = new Point(canvasToDisplay.Location.X,
                                                            canvasToDisplay.Location.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the pdf zoom.
        /// </summary>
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
                // Zero and negative values throw. Values above maximumZoom are clamped instead.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value",
                                                          value,
                                                          String.Format("Zoom value must be greater than 0. Maximum zoom is {0}.",
                                                                        maximumZoom));
                }
                lock (lockObject)
                {
                    pdfZoom = value;
                    if (pdfZoom > maximumZoom)
                    {
                        pdfZoom = maximumZoom;
                    }
                    if (PdfLoaded)
                    {
                        this.SuspendLayout();
                        try
                        {
                            RecreateAllContentAndControls(false);
                            // Pages are laid out at pdfZoom, but the page manager gets at most
                            // half of maximumZoom. For example, with maximumZoom 9 and zoom 6,
                            // layout uses 6 and the manager gets 4.5.
                            pdfPageManager.SetZoomForAllPages(LimitZoomToHalfOfMaximumZoom(pdfZoom));
                        }
                        finally
                        {
                            this.ResumeLayout(true);
                            this.Refresh();
                        }
                    }
                }
            }
        }

        public bool PdfLoaded
        {
            get
            {
                lock (lockObject)
                {
                    return pdfDocument != null;
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Occurs when page of the pdf file has changed.
        /// </summary>
        public event EventHandler PdfPageChanged
        {
            add
            {
                EventHandler newEventHandler;
                EventHandler eventHandler = pdfPageChanged;
                EventHandler comparand;
                do
                {
                    comparand = eventHandler;
                    newEventHandler = (EventHandler)Delegate.Combine(comparand, value);
                    // This is a lock-free update. If another thread changed the handler between
                    // the read and the exchange, the loop retries with the newer value so that
                    // neither change is lost.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref pdfPageChanged, newEventHandler, comparand);
                } while (eventHandler != comparand);
            }
            remove
            {
                EventHandler newEventHandler;
                EventHandler eventHandler = pdfPageChanged;
                EventHandler comparand;
                do
                {
                    comparand = eventHandler;
                    newEventHandler = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref pdfPageChanged, newEventHandler, comparand);
                } while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Raises the pdf page changed event
        /// </summary>
        protected void OnPdfPageChanged()
        {
            if (this.pdfPageChanged != null)
            {
                this.pdfPageChanged(this, EventArgs.Empty);
            }
        }

        #region Protected methods

        /// <summary>
        /// Prevents scrolling to a child control
        /// by returning the current scroll position.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            // Keeps WinForms from jumping the scroll position when a child control gets focus.
            return this.AutoScrollPosition;
        }

        /// <summary>
        /// Limits the given zoom to half of the maximum zoom.
        /// </summary>
        private double LimitZoomToHalfOfMaximumZoom(double zoom)
        {
            double halfOfMaximumZoom = maximumZoom / 2;
            if (zoom > halfOfMaximumZoom)
            {
                zoom = halfOfMaximumZoom;
            }
            return zoom;
        }

        /// <summary>
        /// This method calculates the maximum zoom factor for the loaded pdf pages.
        /// Maximum zoom is calculated so that the total height of all pages including
        /// the distances between them does not exceed the maximum integer value.
        /// </summary>
        private double CalculateMaximumZoomTolimitTo1GigabyteOfBitmapMemory()
        {
            const double maximumZoomValue = 1;
            double newPdfZoom = maximumZoomValue;
            // Tries zooms 1.5 to 9 in steps of 0.5 and stops at the first one whose laid-out
            // height exceeds Int32.MaxValue. If 2.0 fits and 2.5 does not, the result is 1.5. If
            // nothing overflows, the result is 9.
            for (double nextZoom = maximumZoomValue + 0.5; nextZoom <= 9; nextZoom += .5)
            {
                // The 10-pixel gaps above each page and below the last one match
                // distanceBetweenPages in RecreateAllContentAndControls.
                long tempZoomedTotalHeight = 10;
                foreach (PdfPageCanvas canvas in pdfCanvasses)
                {
                    tempZoomedTotalHeight += (canvas.GetPdfPageInNewZoom(nextZoom)).Height;
                    tempZoomedTotalHeight += 10;
                }
                if (tempZoomedTotalHeight > Int32.MaxValue)
                {
                    newPdfZoom -= .5;
                    break;
                }
                newPdfZoom = nextZoom;
            }
            return newPdfZoom;
        }

        /// <summary>
        /// Renders all visible pdf pages on the given graphics object which has to be the graphics of this control.
        /// <br/>
        /// The given rectangle has to contain the client area of this control and is needed as parameter
        /// because the visible area of the control will be read only once during the rendering.
        /// Otherwise the visible area could change during this method invocation on a multithreading application.
        /// <br/>
        /// The visible area has to be given to exactly know which area should be rendered
        /// and to avoid unnecessary rendering.
        /// </summary>
        /// <param name="visibleArea">The visible area which should be rendered.</param>
        /// <param name="visibleAreaGraphics">The graphics object of the visible area to which the pdf bitmaps will be rendered to.</param>
        private void RenderAllVisiblePagesOn(Rectangle visibleArea, Graphics visibleAreaGraphics)
        {
            if (pdfCanvasses == null)
            {
                return;
            }
            foreach (PdfPageCanvas canvas in pdfCanvasses)
            {
                // Page positions are content coordinates. Adding the (non-positive) scroll offset
                // turns them into client coordinates.
                var canvasPageInViewControl = new Rectangle(new Point(canvas.Location.X + this.AutoScrollPosition.X,
                                                                      canvas.Location.Y + this.AutoScrollPosition.Y),
                                                            canvas.SizeInPixel);
                if (visibleArea.IntersectsWith(canvasPageInViewControl))
                {
                    // Drawing is relative to the origin of visibleArea, so a bitmap whose top left
                    // is renderRegion receives the page at the right spot.
                    canvas.RenderOn(visibleAreaGraphics,
                                    new Point(canvasPageInViewControl.Location.X - visibleArea.Location.X,
                                              canvasPageInViewControl.Location.Y - visibleArea.Location.Y));
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //Makes sure rendering is caught by the queue so no rendering can be done
            //while content is recreated and vice versa.
            lock (lockObject)
            {
                // Any PdfPageChanged handlers run here while the lock is held. Monitor locks are
                // reentrant, so a handler on the UI thread can still call the locked members.
                UpdatePdfPage();
                base.OnPaint(e);
                Rectangle visibleArea = new Rectangle(0, 0, this.Width, this.Height);
                RenderAllVisiblePagesOn(visibleArea, e.Graphics);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            //Makes sure rendering is caught by the queue so no rendering can be done
            //while content is recreated and vice versa.
            lock (lockObject)
            {
                this.SuspendLayout();
                try
                {
                    // Pages are centred on the control width, so every resize has to redo the
                    // layout.
                    RecreateAllContentAndControls(false);
                }
                finally
                {
                    this.ResumeLayout(true);
                    this.Refresh();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                lastMouseDownLocation = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                int newAbsoluteX;
                int newAbsoluteY;
                newAbsoluteX = (-this.AutoScrollPosition.X);
                newAbsoluteY = (-this.AutoScrollPosition.Y);
                // Subtracting the mouse delta makes the content follow the pointer. If the view is
                // scrolled 100 down and the mouse moves up 20, the new offset is 120.
                newAbsoluteX = newAbsoluteX - (e.Location.X - lastMouseDownLocation.X);
                newAbsoluteY = newAbsoluteY - (e.Location.Y - lastMouseDownLocation.Y);
                this.AutoScrollPosition = new Point(newAbsoluteX, newAbsoluteY);
                // Each move is measured from the previous move, not from the original press.
                lastMouseDownLocation = e.Location;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            lastMouseDownLocation = Point.Empty;
        }
        #endregion Protected methods

        #region Public methods

        /// <summary>
        /// Notifies the pdf file loading algorithm of starting to cache pdf pages.
        /// For performance reasons call this when you want to cache the pdf pages before displaying them.
        /// </summary>
        public void PdfPageCachingStart()
        {
            // All caching calls do nothing when no pdf is loaded.
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    pdfPageManager.CreatePdfPageCachingWorkerThread();
                }
            }
        }

        /// <summary>
        /// Notifies the pdf file loading algorithm of ending to cache pdf pages.
        /// For performance reasons call this when you want to stop caching the pdf pages before displaying them.
        /// </summary>
        public void PdfPageCachingStop()
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    pdfPageManager.StopPdfPageCachingWorkerThread();
                }
            }
        }

        /// <summary>
        /// Releases the cache if multiple pages were cached over this control.
        /// </summary>
        public void PdfPageCachingRelease()
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    pdfPageManager.ReleaseAllPdfPageCaching();
                }
            }
        }

        /// <summary>
        /// Releases the cache if a page was cached over this control.
        /// </summary>
        public void PdfPageCachingRelease(uint pageNumber)
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    pdfPageManager.ReleasePageCaching(pageNumber);
                }
            }
        }

        /// <summary>
        /// Loads a pdf file into the viewer.
        /// </summary>
        public void LoadPdf(PdfDocument pdf)
        {
            lock (lockObject)
            {
                // The already-loaded check comes before the null check, so a null argument with a
                // pdf loaded reports the loaded state.
                if (PdfLoaded)
                {
                    throw new ApplicationException("a pdf is already loaded. Unload the pdf first when loading another one.");
                }
                if (pdf == null)
                {
                    throw new ArgumentNullException("pdf");
                }
                this.SuspendLayout();
                try
                {
                    PdfViewControl thisRef = this;
                    PdfDocument thePdf = pdf;
                    // This is assigned first so that PdfLoaded is true during the rest of the
                    // loading.
                    this.pdfDocument = thePdf;
                    try
                    {
                        PdfViewControl _thisRef = this;
                        var _pdfPageManager = new PdfPageManager(pdfDocument, pdfDocument.GetPageSizes());
                        _thisRef.pdfPageManager = _pdfPageManager;
                        pdfPageManager.AfterInvalidatePdfPageRendering += pdfPageManager_AfterInvalidatePdfPageRendering;
                        var newCanvasses = new List<PdfPageCanvas>();
                        foreach (PdfPageBitmap pdfBitmap in pdfPageManager.GetPdfPages())
                        {
                            var canvas = new PdfPageCanvas(pdfBitmap);
                            newCanvasses.Add(canvas);
                        }
                        pdfCanvasses = newCanvasses.ToArray();
                        // This needs the canvas array, because the limit is computed from every
                        // page's height.
                        maximumZoom = CalculateMaximumZoomTolimitTo1GigabyteOfBitmapMemory();
                        if (pdfZoom > maximumZoom)
                        {
                            pdfZoom = maximumZoom;
                        }
                        pdfPageManager.SetZoomForAllPages(LimitZoomToHalfOfMaximumZoom(pdfZoom));
                        pdfPageManager.CreatePdfPageCachingWorkerThread();
                        // Passing true skips restoring the scroll position, so a new document
                        // opens at the top.
                        RecreateAllContentAndControls(true);
                        // This is assigned directly, so loading does not raise PdfPageChanged.
                        pdfPage = CalculatePdfPageFromViewingArea();
                    }
                    catch
                    {
                        // Undoes a partial load and returns to the unloaded state before
                        // rethrowing. A failed load therefore leaves PdfLoaded false and allows
                        // another LoadPdf call.
                        if (pdfPageManager != null)
                        {
                            pdfPageManager.AfterInvalidatePdfPageRendering -= pdfPageManager_AfterInvalidatePdfPageRendering;
                            pdfPageManager.StopPdfPageCachingWorkerThread();
                            pdfPageManager = null;
                        }
                        this.Controls.Clear();
                        InternalUnload();
                        throw;
                    }
                }
                finally
                {
                    this.ResumeLayout(true);
                    this.Refresh();
                }
            }
        }

        private void pdfPageManager_AfterInvalidatePdfPageRendering(PdfPageManager pdfPageManager, uint pdfPageNumber)
        {
            if (this.InvokeRequired)
            {
                // The notification can come from the caching worker thread. BeginInvoke does not
                // wait, so that thread is not blocked while the UI thread paints under lockObject.
                this.BeginInvoke(new MethodInvoker(this.Refresh));
            }
            else
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Unloads the loaded displayed pdf.
        /// </summary>
        public void UnloadPdf()
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    try
                    {
                        // The worker is stopped before the canvases and the document are dropped.
                        pdfPageManager.StopPdfPageCachingWorkerThread();
                        this.SuspendLayout();
                        this.Controls.Clear();
                        InternalUnload();
                    }
                    finally
                    {
                        this.ResumeLayout(true);
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves for the given control location the pdf page it refers to.
        /// The control location has to be given relative to the upper left corner.
        /// <br/>
        /// The page numbering starts at 1.
        /// </summary>
        /// <param name="pointInPixelsFromTopLeft">The point in the control, in pixels, relative to the upper left corner.</param>
        /// <returns>The resolved pdf page number or 0 if nothing could be resolved.</returns>
        public uint GetPdfPageNumberForLocation(Point pointInPixelsFromTopLeft)
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    foreach (PdfPageCanvas canvas in pdfCanvasses)
                    {
                        Point scrolledCanvasLocation = new Point(canvas.Location.X + this.AutoScrollPosition.X,
                                                                 canvas.Location.Y + this.AutoScrollPosition.Y);
                        Rectangle canvasRectangleOnControl = new Rectangle(scrolledCanvasLocation,
                                                                           canvas.SizeInPixel);
                        // The first page containing the point wins. Points in the gaps between
                        // pages, or outside all pages, give 0.
                        if (canvasRectangleOnControl.Contains(pointInPixelsFromTopLeft))
                        {
                            return canvas.PdfPageNo;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Resolves for the given control location and convert
        /// it to its pdf location in points. The control location
        /// has to be given relative to the upper left corner.
        /// <br/>
        /// The page numbering starts at 1. If the no pdf is loaded, empty will be returned.
        /// </summary>
        /// <param name="pageNumber">The number of the pdf page to resolve the location from.</param>
        /// <param name="pointInPixelsFromTopLeft">The point in the control, in pixels, relative to the upper left corner.</param>
        /// <returns>The pdf location for the given control location on the given pdf page or empty if nothing could be resolved.</returns>
        public PointD GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(uint pageNumber, Point pointInPixelsFromTopLeft)
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    // Invalid page numbers throw only when a pdf is loaded. Without one, any page
                    // number yields Empty.
                    ValidatePageNumberOrThrow(pageNumber);
                    PdfPageCanvas canvas = pdfCanvasses[pageNumber - 1];
                    Point pointInPdfPage = new Point(pointInPixelsFromTopLeft.X - canvas.Location.X - this.AutoScrollPosition.X,
                                                     pointInPixelsFromTopLeft.Y - canvas.Location.Y - this.AutoScrollPosition.Y);
                    return canvas.GetPdfPageCoordinatesInPointsFromLowerLeftForLocation(pointInPdfPage);
                }
                return PointD.Empty;
            }
        }

        /// <summary>
        /// Resolves for the given pdf location and convert it to its control pixel coordinates.
        /// The points have to be given relative to the lower left corner of a pdf page.
        /// <br/>
        /// The page numbering starts at 1. If the no pdf is loaded, empty will be returned.
        /// </summary>
        /// <param name="pageNumber">The number of the pdf page to resolve the location from.</param>
        /// <param name="pointInPointsFromLowerLeft">The point in the pdf page, in points, relative to the lower left position of the page.</param>
        /// <returns>
        /// The control pixel coordinate for the given pdf point on the given pdf page or empty if nothing could be resolved.
        /// </returns>
        public Point GetPixelCoordinatesFromTopLeftForPdfLocation(uint pageNumber, PointD pointInPointsFromLowerLeft)
        {
            lock (lockObject)
            {
                if (PdfLoaded)
                {
                    ValidatePageNumberOrThrow(pageNumber);
                    PdfPageCanvas canvas = pdfCanvasses[pageNumber - 1];
                    Point canvasLocation = canvas.GetPixelCoordinatesFromTopLeftForPdfLocation(pageNumber,
                                                                                               pointInPointsFromLowerLeft);
                    return new Point(canvasLocation.X + canvas.Location.X + this.AutoScrollPosition.X,
                                     canvasLocation.Y + canvas.Location.Y + this.AutoScrollPosition.Y);
                }
                return Point.Empty;
            }
        }

        /// <summary>
        /// Renders the given control region and returns the bitmap.
        /// Note that the size of the renderRegion can not exceed the current display area, otherwise an exception will
        /// be thrown.
        /// </summary>
        /// <param name="renderRegion">The rectangle in the current display area which should be rendered.</param>
        /// <returns>A bitmap of the given rectangle.</returns>
        public Bitmap RenderPdfInControlRegion(Rectangle renderRegion)
        {
            lock (lockObject)
            {
                Point visibleAreaTopLeft = this.AutoScrollPosition;
                // The allowed area is the whole scrollable content, offset by the current scroll
                // position, not just the client area.
                var visibleArea = new Rectangle(visibleAreaTopLeft.X, visibleAreaTopLeft.Y, this.AutoScrollMinSize.Width, this.AutoScrollMinSize.Height);
                if (!visibleArea.Contains(renderRegion))
                {
                    throw new ArgumentOutOfRangeException("renderRegion", renderRegion,
                                                          "The given render region has to be inside the current visible content area.");
                }
                // The caller owns the returned bitmap and must dispose it. An empty region makes
                // the Bitmap constructor throw.
                Bitmap renderedRegion = new Bitmap(renderRegion.Width, renderRegion.Height);
                using (Graphics graphics = Graphics.FromImage(renderedRegion))
                {
                    // The gaps between pages would otherwise stay transparent.
                    graphics.Clear(this.BackColor);
                    RenderAllVisiblePagesOn(renderRegion, graphics);
                }
                return renderedRegion;
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Lays out every page at pdfZoom and keeps the reader at the same relative position. For
        /// example, scrolled 300 of 1000 pixels becomes 600 of 2000 after the content doubles.
        /// </summary>
        private void RecreateAllContentAndControls(bool startRenderingAllVisiblePages)
        {
            //Position to restore after recreation.
            double scrollPercentageY = totalContentWidth > 0
                                           ? -((double)this.AutoScrollPosition.X / (double)totalContentWidth)
                                           : 0;
            double scrollPercentageX = totalContentHeight > 0
                                           ? -((double)this.AutoScrollPosition.Y / (double)totalContentHeight)
                                           : 0;

            // A ratio can come out negative, for example right after InternalUnload sets the
            // totals to -1, so it is floored at the top.
            scrollPercentageY = Math.Max(0, scrollPercentageY);
            scrollPercentageX = Math.Max(0, scrollPercentageX);

            //Reset first so no scloll bars get created when removing the Controls
            this.AutoScrollPosition = new Point(0, 0);
            this.AutoScrollMinSize = new Size(0, 0);

            // Must match the gap assumed by CalculateMaximumZoomTolimitTo1GigabyteOfBitmapMemory.
            const int distanceBetweenPages = 10;
            int y = distanceBetweenPages;
            this.Controls.Clear();
            totalContentWidth = 0;
            totalContentHeight = 0;
            //resetting is needed for correct calculation of the scroll bar size
            this.VerticalScroll.Value = this.VerticalScroll.Minimum;
            if (pdfCanvasses != null)
            {
                bool isAllPdfPagesLessWidth = true;
                //precalculate width and height of the content for faster iteration below
                foreach (PdfPageCanvas canvas in pdfCanvasses)
                {
                    canvas.SizeInPixel = canvas.GetPdfPageInNewZoom(pdfZoom);

                    if (canvas.SizeInPixel.Width > this.Width)
                    {
                        isAllPdfPagesLessWidth = false;
                    }
                    // The first pass centres on the control width. A page wider than the control
                    // gets a negative x here, which the second pass replaces.
                    int x = ((this.Width - canvas.SizeInPixel.Width) / 2);
                    canvas.Location = new Point(x, y);
                    y += canvas.SizeInPixel.Height;
                    // This ends up as the bottom of the last page, without the trailing gap.
                    totalContentHeight = y;
                    totalContentWidth = Math.Max(totalContentWidth, x + canvas.SizeInPixel.Width);
                    y += distanceBetweenPages;
                }
                // The scrollable size adds two gaps to the width and includes the gap below the
                // last page.
                this.AutoScrollMinSize = new Size(totalContentWidth + 2*distanceBetweenPages, y);
                foreach (PdfPageCanvas canvas in pdfCanvasses)
                {
                    int x = (AutoScrollMinSize.Width - canvas.SizeInPixel.Width)/2;
                    // If every page fits the control width, pages are centred in the scrollable
                    // width. Otherwise they all start at x 0. With a width of 600 and 500-pixel
                    // pages, the first pass gives 50, the scrollable width is 570 and the final x
                    // is 35.
                    canvas.Location = new Point(isAllPdfPagesLessWidth ? x : 0, canvas.Location.Y);
                }
            }

            // Restore position in document
            if (!startRenderingAllVisiblePages)
            {
                // Restoring is skipped on load, so the view stays at the top and no page event is
                // raised from here.
                this.AutoScrollPosition = new Point((int)(scrollPercentageY * totalContentWidth),
                                                    (int)(scrollPercentageX * totalContentHeight));
                UpdatePdfPage();
            }
        }

        private void InternalUnload()
        {
            pdfDocument = null;
            pdfCanvasses = null;
            pdfZoom = 1.0;
            this.AutoScrollPosition = new Point(0, 0);
            this.AutoScrollMinSize = new Size(0, 0);
            // -1 marks "no previous layout", so the next recreation restores to the top.
            totalContentWidth = -1;
            totalContentHeight = -1;
            lastMouseDownLocation = Point.Empty;
            pdfPage = 0;
        }

        private void UpdatePdfPage()
        {
            uint calculatedPdfPage = CalculatePdfPageFromViewingArea();
            if (calculatedPdfPage != pdfPage)
            {
                // PdfPageChanged is raised only when the computed page differs from the stored
                // one.
                pdfPage = calculatedPdfPage;
                OnPdfPageChanged();
            }
        }

        private uint CalculatePdfPageFromViewingArea()
        {
            if (pdfDocument == null)
            {
                return 0;
            }
            //pdf pages are only visible when being inside
            //the height range of the current view area.
            int visibleTopY = -this.AutoScrollPosition.Y;
            int visibleBottomY = visibleTopY + this.Height;
            //keep the first page as initialisation value for selecting the
            //correct page at the end.
            uint determinedPageNumber = 1;
            //stores the percentage of the currently largest visible content for selecting the correspondig pdf page.
            double largestVisibleContentForPage = 0;
            // The page with the largest visible height wins. With a view of 0 to 470, page 1 at 10
            // to 400 shows 390 pixels and page 2 at 410 to 800 shows 60, so page 1 is chosen. If
            // no page is visible, the result stays 1.
            foreach (PdfPageCanvas pdfCanvas in pdfCanvasses)
            {
                int pdfContentTopY = pdfCanvas.Location.Y;
                int pdfContentBottomY = pdfContentTopY + pdfCanvas.SizeInPixel.Height;
                bool topIsVisible = (visibleTopY <= pdfContentTopY && pdfContentTopY <= visibleBottomY);
                bool bottomIsVisible = (visibleTopY <= pdfContentBottomY && pdfContentBottomY <= visibleBottomY);
                if (pdfContentBottomY >= visibleTopY)
                {
                    //all next pages will never be visible, because of the arrangment of
                    //the pdf canvasses.
                    if (pdfContentTopY > visibleBottomY)
                    {
                        break;
                    }
                    int visibleHeight = 0;
                    if (topIsVisible && (bottomIsVisible))
                    {
                        visibleHeight = pdfContentBottomY - pdfContentTopY;
                    }
                    else if (topIsVisible)
                    {
                        visibleHeight = visibleBottomY - pdfContentTopY;
                    }
                    else if (bottomIsVisible)
                    {
                        visibleHeight = pdfContentBottomY - visibleTopY;
                    }
                    else if (pdfContentTopY < visibleTopY && pdfContentBottomY > visibleBottomY)
                    {
                        // The page is taller than the view and covers all of it.
                        visibleHeight = this.Height;
                    }
                    if (visibleHeight > 0)
                    {
                        double visibleHeightPercentageF = (double)visibleHeight / (double)this.Height;
                        // Strictly greater keeps the earlier page when two pages show equal
                        // heights.
                        if (visibleHeightPercentageF > largestVisibleContentForPage)
                        {
                            largestVisibleContentForPage = visibleHeightPercentageF;
                            determinedPageNumber = pdfCanvas.PdfPageNo;
                        }
                    }
                }
            }
            return determinedPageNumber;
        }

        private void ValidatePageNumberOrThrow(uint pageNumber)
        {
            // pdfCanvasses must be non-null, so callers check PdfLoaded first.
            if (pageNumber < 1 || pageNumber > pdfCanvasses.Length)
            {
                throw new ArgumentOutOfRangeException("pageNumber",
                                                      pageNumber,
                                                      String.Format(
                                                          "The page number must be between 1 and {0}. {1} was not valid.",
                                                          pdfCanvasses.Length,
                                                          pageNumber
                                                          )
                    );
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Private methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PdfView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.DoubleBuffered = true;
            this.Name = "PdfView";
            this.Size = new System.Drawing.Size(613, 470);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
