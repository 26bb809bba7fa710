/*
 * Hosts a PDF annotation view inside a WinForms panel, where signature fields are placed, edited
 * and saved. LoadDocument creates a fresh view through CreateAnnotationView, opens the bytes held
 * by the PdfSignController given to SetDocumentFile, and restores zoom and scroll from a
 * ViewState. UnloadDocument tears the view down, and GetViewState captures its position for a
 * later reload. Many public methods forward to the annotationView field and do nothing, or return
 * a default, while it is null. Events from the view are relayed to signature handler lists that
 * callers join through lock-free Add/Remove methods, and navigation reports the current page and
 * page count through the page-changed callback. While no view exists, OnPaint draws a hint image
 * and text instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.WinFormControls.Dialogs;
using quateza.Sdk.WinFormControls.Tools;
using quateza.client.Classes.Utils;
using quateza.Sdk.Certificate;
using quateza.client.Classes;
using System.IO;

internal sealed class PdfViewer : ImagePanel
{

    /// <summary>
    /// Callback list that RaisePageChanged invokes with the current page and the page count. It
    /// changes only through AddPageChangedHandler and RemovePageChangedHandler.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfViewer.PageChangedHandler pageChanged;
    /// <summary>
    /// Stored by SetOptions and given to each new view as its context-menu target in
    /// CreateAnnotationView. A manager set after LoadDocument reaches only views created later.
    /// </summary>
    private ControlEnablementManager enablementManager;
    /// <summary>
    /// Opened in LoadDocument from the controller's bytes and password, and disposed and nulled in
    /// UnloadDocument. SaveDocument treats a non-null value as a loaded document.
    /// </summary>
    private PdfDocument pdfDocument;
    /// <summary>
    /// Child control that renders pages and handles interaction. Null means no document is loaded,
    /// and OnPaint then draws the hint.
    /// </summary>
    private PdfAnnotationView annotationView;
    /// <summary>
    /// Raised by OnAnnotationMoved.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureSelected;
    /// <summary>
    /// Raised by OnAnnotationRemoved.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureDeselected;
    /// <summary>
    /// Raised by OnAnnotationChanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureModified;
    /// <summary>
    /// Supplies the PDF bytes, options, signature lists and field names. The constructor sets it to
    /// null, so LoadDocument, HasSignatureNamed, GenerateSignatureName and AddSignatureField need
    /// SetDocumentFile to be called first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSignController signController;
    /// <summary>
    /// Raised by OnAnnotationSelectionChanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureAdded;
    /// <summary>
    /// Raised by the region-selected delegate that CreateAnnotationView attaches.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureActivated;
    /// <summary>
    /// Raised by OnAnnotationDoubleClicked, on the UI thread when marshalling is needed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<ValueEventArgs<SignatureFieldModel>> signatureChanged;
    /// <summary>
    /// The hint image, color, text and font are resolved once in the constructor, used only by
    /// OnPaint and released in the finalizer.
    /// </summary>
    private readonly Image hintImage;
    private readonly Color hintColor;
    private readonly string hintText;
    private readonly Font hintFont;
    /// <summary>
    /// Held as a field so the collection stays alive while hintFont, built from one of its
    /// families, is in use.
    /// </summary>
    private readonly System.Drawing.Text.PrivateFontCollection privateFonts = new System.Drawing.Text.PrivateFontCollection();


    // Delegates
    public delegate void PageChangedHandler(int currentPage, int pageCount);


    /// <summary>
    /// Clears the controller, then resolves the hint resources. The font falls back through four
    /// steps: a font file in the skin directory, then two named families, then this control's own
    /// family at 20 points instead of 22. A failure at any step is caught and the next step is
    /// tried.
    /// </summary>
    public PdfViewer()
    {
        this.SetDocumentFile((PdfSignController)null);
        // The fallback passed here is null, so hintImage can be null.
        hintImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378128224), null);
        hintColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378127537), SkinDocument.TealDark);

        try
        {
            // If the file adds no family, Families[0] throws, and the catch moves on to the first
            // named family.
            privateFonts.AddFontFile(Path.Combine(ClientConstants.DirSkin, StringResolver.GetString(-378127535)));
            hintFont = new Font(privateFonts.Families[0], 22f, FontStyle.Regular);
        }
        catch
        {
            try
            {
                hintFont = new Font(new FontFamily(StringResolver.GetString(-378127492)), 22f, FontStyle.Regular);
            }
            catch
            {
                try
                {
                    hintFont = new Font(new FontFamily(StringResolver.GetString(-378127601)), 22f, FontStyle.Regular);
                }
                catch
                {
                    hintFont = new Font(Font.FontFamily, 20f, FontStyle.Regular);
                }
            }
        }

        // The translated text is computed here once, and this stored string is what OnPaint draws.
        hintText = Translator.Translate(StringResolver.GetString(-378127595));
    }


    /// <summary>
    /// Shared logger for failures in save, load and unload.
    /// </summary>
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(StringResolver.GetString(-378127581));

    /// <summary>
    /// Zoom percentages in ascending order. ZoomIn and ZoomOut scan this array in order, and
    /// CanZoomIn and CanZoomOut treat the first and last entries as its ends.
    /// </summary>
    public static readonly int[] ZoomLevels = new int[]
    {
            25,
            50,
            75,
            100,
            150,
            200,
            300,
            400,
            500
    };


   
    /// <summary>
    /// Adds a handler without a lock. It snapshots the field, builds the combined list, and
    /// publishes it only if the field still holds the snapshot. If another thread changed the field
    /// in between, CompareExchange returns the newer value and the loop retries with it. Every
    /// Add/Remove method below uses the same pattern, as a C# field-like event does.
    /// </summary>
    public void AddPageChangedHandler(PageChangedHandler handler)
    {
        PageChangedHandler current = this.pageChanged;
        PageChangedHandler previous;
        do
        {
            previous = current;
            // Combining with a null list gives the handler itself, and combining with a null
            // handler leaves the list unchanged.
            PageChangedHandler combined = (PageChangedHandler)Delegate.Combine(previous, handler);
            // CompareExchange returns the value it found. Reference equality with the snapshot
            // means no other writer got in between.
            current = Interlocked.CompareExchange<PageChangedHandler>(ref this.pageChanged, combined, previous);
        }
        while ((object)current != previous);
    }

    /// <summary>
    /// Removes the last occurrence of the handler. If the handler is absent, the list is unchanged
    /// and the exchange still succeeds. Removing the only handler leaves the field null.
    /// </summary>
    public void RemovePageChangedHandler(PageChangedHandler handler)
    {
        PageChangedHandler current = this.pageChanged;
        PageChangedHandler previous;
        do
        {
            previous = current;
            PageChangedHandler combined = (PageChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<PageChangedHandler>(ref this.pageChanged, combined, previous);
        }
        while ((object)current != previous);
    }

    /// <summary>
    /// Keeps the manager for the next CreateAnnotationView and also passes it to SignatureOverlay's
    /// static SetControlType.
    /// </summary>
    public void SetOptions(ControlEnablementManager manager)
    {
        this.enablementManager = manager;
        SignatureOverlay.SetControlType(manager);
    }

    /// <summary>
    /// Subscribes to signatureSelected, which fires when the view reports an annotation moved.
    /// </summary>
    public void AddSignatureSelectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureSelected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureSelected, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes from signatureSelected with the same compare-and-swap retry.
    /// </summary>
    public void RemoveSignatureSelectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureSelected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureSelected, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Subscribes to signatureDeselected, which fires when the view reports an annotation removed.
    /// </summary>
    public void AddSignatureDeselectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureDeselected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureDeselected, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes from signatureDeselected.
    /// </summary>
    public void RemoveSignatureDeselectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureDeselected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureDeselected, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Subscribes to signatureModified, which fires when the view reports an annotation changed.
    /// </summary>
    public void AddSignatureModifiedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureModified;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureModified, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }
    /// <summary>
    /// Unsubscribes from signatureModified.
    /// </summary>
    public void RemoveSignatureModifiedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureModified;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureModified, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Returns the view's stroke width, or 0 when no view exists.
    /// </summary>
    public float GetZoomFactor()
    {
        if (this.annotationView != null)
            return this.annotationView.GetStrokeWidth();
        return 0f;
    }
    /// <summary>
    /// Forwards to the view's stroke width. The call is ignored before a document is loaded.
    /// </summary>
    public void SetZoomFactor(float value)
    {
        if (this.annotationView != null)
        {
            this.annotationView.SetStrokeWidth(value);
        }
    }
    /// <summary>
    /// Returns the view's highlight color, or Color.Empty when no view exists.
    /// </summary>
    public Color GetPageColor()
    {
        if (this.annotationView != null)
            return this.annotationView.GetHighlightColor();
        return Color.Empty;
    }
    /// <summary>
    /// Sets the view's highlight color. It has no effect without a view.
    /// </summary>
    public void SetPageColor(Color color)
    {
        if (this.annotationView != null)
        {
            this.annotationView.SetHighlightColor(color);
        }
    }
    /// <summary>
    /// True only when a view exists and it reports that it is drawing.
    /// </summary>
    public bool IsReady()
    {
        return this.annotationView != null && this.annotationView.IsDrawing();
    }
    /// <summary>
    /// True only when a view exists and its typewriter mode is active.
    /// </summary>
    public bool IsDirty()
    {
        return this.annotationView != null && this.annotationView.IsTypewriterActive();
    }

    /// <summary>
    /// Begins drawing on the view, clears the selection and switches to pan mode with interactive
    /// forms off. The document stays loaded; releasing it is UnloadDocument's job.
    /// </summary>
    public void CloseDocument()
    {
        if (this.annotationView != null)
        {
            this.annotationView.BeginDrawing();
            this.SelectSignature(null);
            this.SetEditMode(false);
        }
    }
    /// <summary>
    /// Pairs with CloseDocument. It restores edit mode and returns the strokes collected by
    /// EndDrawing, or null when no view exists.
    /// </summary>
    public ICollection<FreehandStrokeList> GetSignatures()
    {
        if (this.annotationView != null)
        {
            this.SetEditMode(true);
            return this.annotationView.EndDrawing();
        }
        return null;
    }

    /// <summary>
    /// Reports whether the view holds typewriter boxes; false when no view exists.
    /// </summary>
    public bool HasChanges()
    {
        if (this.annotationView != null)
        {
            return this.annotationView.HasTypewriterBoxes();
        }
        return false;
    }
    /// <summary>
    /// Starts typewriter mode on the view and drops the selection. GetAnnotations ends that mode.
    /// </summary>
    public void ClearSelection()
    {
        if (this.annotationView != null)
        {
            this.annotationView.BeginTypewriter();
            this.SelectSignature(null);
        }
    }

    /// <summary>
    /// Ends typewriter mode and returns its annotation configurations, or null when no view exists.
    /// </summary>
    public ICollection<quateza.Sdk.Pdf.PdfAnnotation.TypewriterAnnotationConfiguration> GetAnnotations()
    {
        if (this.annotationView != null)
        {
            return this.annotationView.EndTypewriter();
        }
        return null;
    }

    /// <summary>
    /// Writes edits back to the controller's file only when a document is open, the viewer is not
    /// read-only, and PDFNet reports the document modified. The document is saved linearized into
    /// memory, the bytes replace PdfFile.Data, and WriteBytesToFile persists them. Any exception,
    /// including the one raised here for empty output, is logged as a warning and not rethrown.
    /// </summary>
    public void SaveDocument()
    {
        try
        {
            if (this.pdfDocument != null && !IsReadOnly())
            {
                // The document lock is held for the whole save, and the finally block releases it
                // even when saving throws.
                this.annotationView.DocLock(true);
                try
                {
                    pdftron.PDF.PDFDoc pdfdoc = this.annotationView.GetDoc();
                    // An unchanged document is not rewritten, so the file on disk is left as it
                    // is.
                    if (pdfdoc.IsModified())
                    {
                        byte[] bytes = pdfdoc.Save(pdftron.SDF.SDFDoc.SaveOptions.e_linearized);
                        // Empty output counts as a failure, so the stored bytes are never replaced
                        // with nothing.
                        if (bytes == null || bytes.Length == 0)
                        {
                            throw new ApplicationException(StringResolver.GetString(-378127412));
                        }
                        // Data is replaced first because WriteBytesToFile is then called on the
                        // same PdfFile object.
                        this.GetDocumentFile().PdfFile.Data = bytes;
                        this.GetDocumentFile().PdfFile.WriteBytesToFile();
                    }
                }
                finally
                {
                    this.annotationView.DocUnlock();
                }
            }
        }
        catch (Exception ex)
        {
            PdfViewer.Log.Warn(StringResolver.GetString(-378127398), ex);
        }
    }

    /// <summary>
    /// Needs a loaded view; unlike GetPageSize, it has no null check.
    /// </summary>
    public int GetPageCount()
    {
        return this.annotationView.GetPageCount();
    }

    /// <summary>
    /// Returns the controller set by SetDocumentFile, or null before that.
    /// </summary>
    public PdfSignController GetDocumentFile()
    {
        return this.signController;
    }

    /// <summary>
    /// Only stores the controller. The document is read from it at the next LoadDocument.
    /// </summary>
    public void SetDocumentFile(PdfSignController controller)
    {
        this.signController = controller;
    }

    /// <summary>
    /// Subscribes to signatureAdded, which fires on the view's selection-changed event.
    /// </summary>
    public void AddSignatureAddedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureAdded;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureAdded, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes from signatureAdded.
    /// </summary>
    public void RemoveSignatureAddedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureAdded;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureAdded, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Subscribes to signatureActivated, which fires when the view reports a selected region.
    /// </summary>
    public void AddSignatureActivatedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureActivated;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureActivated, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes from signatureActivated.
    /// </summary>
    public void RemoveSignatureActivatedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureActivated;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureActivated, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Subscribes to signatureChanged, which fires on a double-click in the view.
    /// </summary>
    public void AddSignatureChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Combine(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureChanged, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes from signatureChanged.
    /// </summary>
    public void RemoveSignatureChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.signatureChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> eventHandler;
        do
        {
            eventHandler = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> value = (EventHandler<ValueEventArgs<SignatureFieldModel>>)Delegate.Remove(eventHandler, handler);
            current = Interlocked.CompareExchange(ref this.signatureChanged, value, eventHandler);
        }
        while ((object)current != eventHandler);
    }

    /// <summary>
    /// Returns the view's selected element, or null when nothing is loaded.
    /// </summary>
    public SignatureFieldModel GetSelectedSignature()
    {
        if (this.annotationView != null)
            return this.annotationView.GetSelectedElement();
        return null;
    }
    /// <summary>
    /// Passing null clears the selection; CloseDocument and ClearSelection rely on this.
    /// </summary>
    public void SelectSignature(SignatureFieldModel field)
    {
        if (this.annotationView != null)
        {
            this.annotationView.SetSelectedElement(field);
        }
    }
    /// <summary>
    /// Passes the view's selection-changed event on to signatureAdded subscribers with the same
    /// sender and arguments.
    /// </summary>
    private void OnAnnotationSelectionChanged(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (this.signatureAdded != null)
        {
            this.signatureAdded(sender, e);
        }
    }
    /// <summary>
    /// Passes a double-click on to signatureChanged. When the control is visible and called off its
    /// UI thread, the call is marshalled with the synchronous Invoke. Otherwise it runs on the
    /// calling thread.
    /// </summary>
    private void OnAnnotationDoubleClicked(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (this.signatureChanged != null)
        {
            if (this.Visible && this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate ()
                {
                    this.signatureChanged(sender, e);
                }));
            }
            else
            {
                this.signatureChanged(sender, e);
            }
        }
    }
    /// <summary>
    /// A page change inside the view hides the floating overlay and reports the new page and count.
    /// </summary>
    private void OnCurrentPageChanged(object sender, EventArgs e)
    {
        SignatureOverlay.Hide();
        this.RaisePageChanged();
    }

    /// <summary>
    /// Scrolls only when the field's screen point falls outside a safe rectangle. That rectangle
    /// starts 20 pixels in, and its right and bottom edges sit at the view size minus the field's
    /// zoomed size. With a view of 800 by 600 and a field of 100 by 50 at zoom 2, it spans x 20 to
    /// 600 and y 20 to 500. Any exception, such as a missing view, is swallowed.
    /// </summary>
    public void ScrollToSignature(SignatureFieldModel field, bool center)
    {
        try
        {
            Point point = this.annotationView.GetScreenPoint(field);
            // Width is view width minus zoomed field width minus 20, so the right edge is view
            // width minus zoomed field width.
            Rectangle rectangle = new Rectangle(20, 20, (int)(this.annotationView.GetViewWidth() - (double)field.GetBounds().Width * this.annotationView.GetZoom() - 20.0), (int)(this.annotationView.GetViewHeight() - (double)field.GetBounds().Height * this.annotationView.GetZoom() - 20.0));
            if (!rectangle.Contains(point))
            {
                Rectangle rectangle2 = this.annotationView.GetScreenRect(field);
                if (!center)
                {
                    // Offset is point minus view size plus field screen size, plus 10 horizontally
                    // and 50 vertically. With the example above, a point at x 700 and a field 200
                    // pixels wide on screen give 700 - 800 + 200 + 10 = 110.
                    this.annotationView.OnScroll(point.X - this.annotationView.GetViewWidth() + rectangle2.Width + 10, point.Y - this.annotationView.GetViewHeight() + rectangle2.Height + 50);
                }
                else
                {
                    // Centering swaps the fixed 10 and 50 for half the leftover space. In the
                    // example that is (800 - 200) / 2 = 300, giving a horizontal offset of 400.
                    int offsetX = (this.annotationView.GetViewWidth() - rectangle2.Width) / 2;
                    int offsetY = (this.annotationView.GetViewHeight() - rectangle2.Height) / 2;
                    this.annotationView.OnScroll(point.X - this.annotationView.GetViewWidth() + rectangle2.Width + offsetX, point.Y - this.annotationView.GetViewHeight() + rectangle2.Height + offsetY);
                }
            }
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// Any previous view is unloaded first, so each load gets a new view. The sequence is: point
    /// PDFNet at the assembly directory for resources, create and wire the view, attach the overlay
    /// to its parent, and open the document. Then page info is built, the document is attached, and
    /// the view is configured. Finally the saved zoom and scroll are restored and subscribers are
    /// told the page. On failure the error is logged and shown in a message box, and the new view
    /// stays in place.
    /// </summary>
    public void LoadDocument(ViewState state)
    {
        pdftron.PDFNet.SetResourcesPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

        if (this.annotationView != null)
        {
            this.UnloadDocument();
        }

        this.CreateAnnotationView();

        SignatureOverlay.GetInstance().SetParentControl(this.annotationView.Parent);

        try
        {
            // A null controller throws here and falls into the general catch below, which shows a
            // message box.
            this.pdfDocument = new PdfDocument(this.GetDocumentFile().PdfFile.Data, this.GetDocumentFile().PdfFile.GetPassword());

            this.annotationView.SetPageInfos(new List<PdfAnnotationView.PageInfo>());

            // PDF pages are numbered from 1, so PageInfo entry i-1 describes page i.
            for (int i = 1; i <= this.pdfDocument.NumberOfPages(); i++)
            {
                this.annotationView.GetPageInfos().Add(new PdfAnnotationView.PageInfo(this.pdfDocument.GetPdfDoc().GetPage(i)));
            }

            this.annotationView.Visible = true;

            this.annotationView.SetDoc(this.pdfDocument.GetPdfDoc());

            // Continuous single-page layout, edit mode and hidden built-in chrome are applied
            // before any zoom is restored.
            this.annotationView.SetPagePresentationMode(pdftron.PDF.PDFViewCtrl.PagePresentationMode.e_single_continuous);
            this.SetEditMode(true);
            this.annotationView.ShowNavPanel(false);
            this.annotationView.ShowMenuBar(false);
            this.annotationView.ShowNavToolbar(false);
            this.annotationView.ShowStatusBar(false);
            this.annotationView.ShowToolbar(false);
            this.annotationView.ShowDialogs(false);
            this.annotationView.SetBackgroundColor(this.BackColor);
            this.annotationView.SetDefaultPageColor(SkinDocument.White);

            // Zoom near zero covers both a null state and a new ViewState, whose zoom starts at 0.
            // These fall back to fit-width. A saved zoom switches to fit-height first and then
            // sets the zoom, in the same order as SetZoomLevel and ApplyZoomPercent.
            if (state == null || Math.Abs(state.GetZoom()) < 0.0001)
            {
                this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_width);

            }
            else
            {
                this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_height);
                this.annotationView.SetZoom(state.GetZoom());
            }

            // Scrolls by the negative of the current vertical position, which brings the view to
            // the top before the saved scroll is applied.
            this.annotationView.OnScroll(0, -1 * (int)this.annotationView.GetVScrollPos());

            // Scroll positions were captured together with the zoom in GetViewState, so they are
            // restored only after the zoom is set.
            if (state != null)
            {
                this.annotationView.SetVScrollPos(state.GetVerticalScroll());
                this.annotationView.SetHScrollPos(state.GetHorizontalScroll());
                this.annotationView.SetSelectedHeight(state.GetPageLayout());
            }

            // Gives subscribers the initial page and page count.
            this.RaisePageChanged();
        }
        catch (pdftron.Common.PDFNetException ex)
        {
            PdfViewer.Log.Error(StringResolver.GetString(-378127373), ex);
            // PDFNet errors show only their message; other errors below show the full exception
            // text.
            MessageBoxes.Show(this, ex.Message, StringResolver.GetString(-378142381), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        catch (Exception ex2)
        {
            PdfViewer.Log.Error(StringResolver.GetString(-378127373), ex2);
            MessageBoxes.Show(this, ex2.ToString(), StringResolver.GetString(-378142381), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
    }

    /// <summary>
    /// Read-only when either the global client setting or the document's own options say so. Any
    /// failure, such as a null controller or missing configuration, yields true.
    /// </summary>
    public bool IsReadOnly()
    {
        try
        {
            return AppConfiguration.GlobalConfig.GetClientSettings().GetReadOnlySetting().Value_AsBool || this.GetDocumentFile().Options.IsReadOnly();
        }
        catch
        {
            return true;
        }
    }

    /// <summary>
    /// Editable mode uses the annotation-edit tool and turns interactive forms on unless IsReadOnly
    /// is true. Non-editable mode pans with forms off.
    /// </summary>
    private void SetEditMode(bool editable)
    {
        if (editable)
        {
            this.annotationView.SetToolMode(pdftron.PDF.PDFViewCtrl.ToolMode.e_annot_edit);
            this.annotationView.EnableInteractiveForms(!this.IsReadOnly());
        }
        else
        {
            this.annotationView.SetToolMode(pdftron.PDF.PDFViewCtrl.ToolMode.e_pan);
            this.annotationView.EnableInteractiveForms(false);
        }
    }

    /// <summary>
    /// Returns null when no view exists; LoadDocument treats null as fit-width with no restored
    /// scroll.
    /// </summary>
    public ViewState GetViewState()
    {
        ViewState state = null;
        if (this.annotationView != null)
        {
            state = new ViewState();
            state.SetHorizontalScroll(this.annotationView.GetHScrollPos());
            state.SetVerticalScroll(this.annotationView.GetVScrollPos());
            state.SetZoom(this.annotationView.GetZoom());
            state.SetPageLayout(this.annotationView.GetSelectedHeight());
        }
        return state;
    }
    /// <summary>
    /// Teardown order matters. Under the view's paint lock, the overlay is detached, painting is
    /// suspended, rendering is cancelled, and the document is closed. Boxes are cleared, handlers
    /// are detached, and the view leaves Controls, so no paint or event runs against a closing
    /// document. Bitmap, view and document are then disposed. The overlay is hidden even when
    /// nothing was loaded.
    /// </summary>
    public void UnloadDocument()
    {
        if (this.annotationView != null)
        {
            lock (this.annotationView.GetPaintLock())
            {
                SignatureOverlay.GetInstance().SetParentControl(null);
                this.annotationView.SetPaintSuspended(true);
                this.annotationView.CancelRendering();
                this.annotationView.CloseDoc();
                this.annotationView.ClearTypewriterBoxes();
                this.annotationView.DetachHandlers();
                this.Controls.Remove(this.annotationView);
            }
            this.Update();

            try
            {
                // The cached bitmap is disposed and nulled before the view itself is disposed.
                if (this.annotationView.BitmapCache != null && this.annotationView.BitmapCache.Image != null)
                {
                    this.annotationView.BitmapCache.Image.Dispose();
                    this.annotationView.BitmapCache.Image = null;
                }

                this.annotationView.Dispose();
                this.annotationView = null;

                // A failure disposing the document gets its own log entry and does not skip the
                // nulling of annotationView above.
                if (this.pdfDocument != null)
                {
                    try
                    {
                        this.pdfDocument.Dispose();
                        this.pdfDocument = null;
                    }
                    catch (Exception ex2)
                    {
                        PdfViewer.Log.Error(StringResolver.GetString(-378127467), ex2);
                    }
                }
            }
            catch (Exception ex)
            {
                PdfViewer.Log.Error(StringResolver.GetString(-378127440), ex);
            }
        }
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Turns a wheel notch into a vertical scroll by the negated delta, for example OnScroll(0,
    /// -120) for a delta of 120. It does not call the base handler and ignores input while no view
    /// is visible.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        if (this.annotationView == null || !this.annotationView.Visible)
        {
            return;
        }
        this.annotationView.OnScroll(0, -1 * e.Delta);
        this.RaisePageChanged();
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Compares trimmed, lower-cased names against both the signature models and the plain field
    /// names. For example, " Sig1 " matches "sig1". A null name throws at Trim.
    /// </summary>
    public bool HasSignatureNamed(string name)
    {
        foreach (SignatureFieldModel field in this.GetDocumentFile().AllSignatures)
        {
            if (field.GetName().Trim().ToLower() == name.Trim().ToLower())
            {
                return true;
            }
        }
        // Second pass over the field names that are not signature models.
        IEnumerator<string> enumerator2 = this.GetDocumentFile().FieldNames.GetEnumerator();
        while (enumerator2.MoveNext())
        {
            string fieldName = enumerator2.Current;
            if (fieldName.Trim().ToLower() == name.Trim().ToLower())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the prefix plus the smallest positive number not already used. Used numbers come
    /// from names in both signature lists that start with the test prefix, with the text after
    /// their first five characters parsed as an integer. Names whose remainder does not parse are
    /// skipped. For example, used numbers 1, 2 and 4 give 3.
    /// </summary>
    public string GenerateSignatureName()
    {
        SortedList<int, int> sortedList = new SortedList<int, int>();
        foreach (SignatureFieldModel field in this.GetDocumentFile().AllSignatures)
        {
            string fieldName = field.GetName().Trim().ToLower();
            if (fieldName.StartsWith(StringResolver.GetString(-378127771)))
            {
                try
                {
                    // The ContainsKey check matters because SortedList.Add throws on a duplicate
                    // key. Two names with the same number would otherwise end up in the empty
                    // catch and lose nothing, but the check keeps that path out of it.
                    int number = int.Parse(fieldName.Substring(5).Trim());
                    if (!sortedList.ContainsKey(number))
                    {
                        sortedList.Add(number, number);
                    }
                }
                catch
                {
                }
            }
        }
        foreach (string name in this.GetDocumentFile().FieldNames)
        {
            string normalizedName = name.Trim().ToLower();
            if (normalizedName.StartsWith(StringResolver.GetString(-378127771)))
            {
                try
                {
                    int nameNumber = int.Parse(normalizedName.Substring(5).Trim());
                    if (!sortedList.ContainsKey(nameNumber))
                    {
                        sortedList.Add(nameNumber, nameNumber);
                    }
                }
                catch
                {
                }
            }
        }
        // SortedList lookups are by key, so each candidate costs a binary search.
        int candidate = 1;
        while (candidate != 0)
        {
            if (!sortedList.ContainsKey(candidate))
            {
                return StringResolver.GetString(-378111384) + candidate.ToString();
            }
            candidate++;
        }
        throw new Exception(StringResolver.GetString(-378127751));
    }

    /// <summary>
    /// Builds a view owned by this panel, docked to fill, and wires its events to the relay methods
    /// before adding it to Controls. UnloadDocument reverses this with DetachHandlers and
    /// Controls.Remove. The fixed Size set here is replaced by the fill docking at layout.
    /// </summary>
    private void CreateAnnotationView()
    {
        PdfViewer viewer = this;
        PdfAnnotationView view;
        view = new PdfAnnotationView(this)
        {
            Dock = DockStyle.Fill,
            Location = new Point(0, 0),
            Name = StringResolver.GetString(-378127849),
        };
        view.SetSelectedElement(null);
        view.Size = new Size(771, 408);
        view.TabIndex = 0;
        viewer.annotationView = view;
        this.annotationView.AddItemDoubleClickedHandler(new EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnAnnotationDoubleClicked));
        this.annotationView.AddSelectionChangedHandler(new EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnAnnotationSelectionChanged));
        // Region selections go straight to signatureActivated subscribers without a named relay
        // method.
        this.annotationView.AddRegionSelectedHandler(delegate (object sender, ValueEventArgs<SignatureFieldModel> e)
        {
            if (this.signatureActivated != null)
            {
                this.signatureActivated(sender, e);
            }
        });
        this.annotationView.AddCurrentPageChangedHandler(new EventHandler(this.OnCurrentPageChanged));
        this.annotationView.AddAnnotationMovedHandler(new EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnAnnotationMoved));
        this.annotationView.AddAnnotationRemovedHandler(new EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnAnnotationRemoved));
        this.annotationView.AddAnnotationChangedHandler(new EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnAnnotationChanged));
        // With the panel's own auto-scroll and auto-size off, scrolling happens only inside the
        // docked view.
        this.RightToLeft = RightToLeft.No;
        this.AutoScroll = false;
        this.AutoSize = false;
        this.Controls.Add(this.annotationView);
        this.annotationView.Dock = DockStyle.Fill;
        this.annotationView.Visible = true;
        // Uses whatever manager SetOptions stored before this view was created.
        this.annotationView.SetContextMenuTarget(this.enablementManager);
        this.annotationView.SetPageBorderVisibility(false);
    }
    /// <summary>
    /// Releases the hint font, image and font collection on the finalizer thread.
    /// </summary>
    ~PdfViewer()
    {
        privateFonts?.Dispose();
        hintFont?.Dispose();
        hintImage?.Dispose();
    }

    /// <summary>
    /// Relays a changed annotation to signatureModified.
    /// </summary>
    private void OnAnnotationChanged(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (this.signatureModified != null)
        {
            this.signatureModified(sender, e);
        }
    }
    /// <summary>
    /// Relays a removed annotation to signatureDeselected.
    /// </summary>
    private void OnAnnotationRemoved(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (this.signatureDeselected != null)
        {
            this.signatureDeselected(sender, e);
        }
    }
    /// <summary>
    /// Relays a moved annotation to signatureSelected.
    /// </summary>
    private void OnAnnotationMoved(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (this.signatureSelected != null)
        {
            this.signatureSelected(sender, e);
        }
    }
    /// <summary>
    /// Each navigation method is a no-op without a view. Otherwise it moves the view, reports the
    /// new page, and hides the overlay.
    /// </summary>
    public void GoToNextPage()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.GotoNextPage();
        this.RaisePageChanged();
        SignatureOverlay.Hide();
    }
    public void GoToPreviousPage()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.GotoPreviousPage();
        this.RaisePageChanged();
        SignatureOverlay.Hide();
    }
    public void GoToFirstPage()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.GotoFirstPage();
        this.RaisePageChanged();
        SignatureOverlay.Hide();
    }
    public void GoToLastPage()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.GotoLastPage();
        this.RaisePageChanged();
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Truncates the zoom to a whole percent and tests it against the first level plus 5. A zoom of
    /// 0.30 gives 30, which is not above 30, so false; 0.31 gives true. It has no null check.
    /// </summary>
    public bool CanZoomIn()
    {
        int zoomPercent = (int)(this.annotationView.GetZoom() * 100.0);
        return zoomPercent > PdfViewer.ZoomLevels[0] + 5;
    }
    /// <summary>
    /// Scans from the highest level down and applies the first level more than 5 points below the
    /// current percent. At 100%, levels 500 through 150 fail and 75 &lt; 95 is chosen. The margin
    /// makes 102% skip 100 and land on 75. At 25% nothing matches and the zoom is unchanged.
    /// </summary>
    public void ZoomIn()
    {
        if (this.annotationView == null)
        {
            return;
        }
        int zoomPercent = (int)(this.annotationView.GetZoom() * 100.0);
        for (int i = PdfViewer.ZoomLevels.Length - 1; i >= 0; i--)
        {
            int level = PdfViewer.ZoomLevels[i];
            if (level < zoomPercent - 5)
            {
                this.ApplyZoomPercent(level);
                break;
            }
        }
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// True while the truncated percent is below the last level minus 5, which is 495.
    /// </summary>
    public bool CanZoomOut()
    {
        int zoomPercent = (int)(this.annotationView.GetZoom() * 100.0);
        return zoomPercent < PdfViewer.ZoomLevels[PdfViewer.ZoomLevels.Length - 1] - 5;
    }
    /// <summary>
    /// Scans upward and applies the first level more than 5 points above the current percent. At
    /// 100% this picks 150; at 497% nothing matches.
    /// </summary>
    public void ZoomOut()
    {
        if (this.annotationView == null)
        {
            return;
        }
        int zoomPercent = (int)(this.annotationView.GetZoom() * 100.0);
        for (int i = 0; i < PdfViewer.ZoomLevels.Length; i++)
        {
            int level = PdfViewer.ZoomLevels[i];
            if (level > zoomPercent + 5)
            {
                this.ApplyZoomPercent(level);
                break;
            }
        }
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Switches to fit-width and hides the overlay; no page-changed notification is raised.
    /// </summary>
    public void SetFitWidthMode()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_width);
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Switches to whole-page fit and hides the overlay.
    /// </summary>
    public void SetSinglePageMode()
    {
        if (this.annotationView == null)
        {
            return;
        }
        this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_page);
        SignatureOverlay.Hide();
    }

    /// <summary>
    /// Picks a zoom that brings the field's on-screen size to a target. The defaults are 400 by
    /// 300, capped by the view size. Percentage modes replace the width limit and height modes
    /// replace the height limit. In setWidth mode, a field already at least maxWidth wide or taller
    /// than maxHeight returns false without zooming. For example, in setWidth mode with a view of
    /// 1000 by 800 and a field 200 by 100 on screen at zoom 1, the target is 400 by 200 and the
    /// zoom becomes 2.0.
    /// </summary>
    public bool FitSignatureToView(SignatureFieldModel field, ScaleSettings settings)
    {
        if (this.annotationView == null)
        {
            return false;
        }
        Rectangle fieldRect = this.ToScreenRectangle(field);
        int maxWidth = (400 > this.annotationView.GetViewWidth()) ? this.annotationView.GetViewWidth() : 400;
        int maxHeight = (300 > this.annotationView.GetViewHeight()) ? this.annotationView.GetViewHeight() : 300;
        if (settings.GetPrimaryMode() == ScaleSettings.ScaleMode.zoomToPercentage || settings.GetPrimaryMode() == ScaleSettings.ScaleMode.zoomToPercentageFit)
        {
            maxWidth = this.annotationView.GetViewWidth() * settings.GetPrimaryPercent() / 100;
        }
        if (settings.GetPrimaryMode() == ScaleSettings.ScaleMode.setHeight || settings.GetPrimaryMode() == ScaleSettings.ScaleMode.zoomToPercentageFit)
        {
            maxHeight = this.annotationView.GetViewHeight() * settings.GetPrimarySecondPercent() / 100;
        }
        // Only setWidth mode can bail out here; the other modes always go on to set a zoom.
        if ((fieldRect.Width >= maxWidth || fieldRect.Height > maxHeight) && settings.GetPrimaryMode() == ScaleSettings.ScaleMode.setWidth)
        {
            return false;
        }
        double aspectRatio = (double)fieldRect.Width / (double)fieldRect.Height;
        int targetWidth = maxWidth;
        int targetHeight = (int)((double)targetWidth / aspectRatio);
        if (settings.GetPrimaryMode() == ScaleSettings.ScaleMode.setHeight)
        {
            targetHeight = maxHeight;
        }
        // Keeps the target at least 40 pixels shorter than the view, recomputing the width from
        // the aspect ratio.
        if (targetHeight > this.annotationView.GetViewHeight() - 40)
        {
            targetHeight = this.annotationView.GetViewHeight() - 40;
            targetWidth = (int)((double)targetHeight * aspectRatio);
        }
        // Height-driven modes, or a target taller than the limit, derive the width from the
        // height. Plain zoomToPercentage keeps the width it was given.
        if ((targetHeight > maxHeight || settings.GetPrimaryMode() == ScaleSettings.ScaleMode.setHeight) && settings.GetPrimaryMode() != ScaleSettings.ScaleMode.zoomToPercentage)
        {
            targetWidth = (int)((double)targetHeight * aspectRatio);
        }
        // The field rectangle was measured at the current zoom, so scaling the current zoom by
        // target width over measured width gives the new zoom. The result is capped at 9.
        double zoom = (double)targetWidth / (double)fieldRect.Width * this.GetZoomLevel();
        if (zoom > 9.0)
        {
            zoom = 9.0;
        }
        this.SetZoomLevel(zoom);
        return true;
    }
    /// <summary>
    /// Returns 1.0 when no view exists, so callers scaling by it get no change.
    /// </summary>
    public double GetZoomLevel()
    {
        if (this.annotationView != null)
        {
            return this.annotationView.GetZoom();
        }
        return 1.0;
    }
    /// <summary>
    /// Switches to fit-height before applying the zoom, following the same order as LoadDocument
    /// and ApplyZoomPercent.
    /// </summary>
    public void SetZoomLevel(double zoom)
    {
        if (this.annotationView != null)
        {
            this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_height);
            this.annotationView.SetZoom(zoom);
        }
    }
    /// <summary>
    /// Page numbers are 1-based and checked against the PageInfo count. Out-of-range pages or a
    /// missing view give a size of 0 by 0.
    /// </summary>
    public SizeD GetPageSize(int page)
    {
        if (this.annotationView != null)
        {
            if (page >= 1 && page <= this.annotationView.GetPageInfos().Count)
            {
                return this.annotationView.GetPageSize(page);
            }
        }
        return new SizeD(0.0, 0.0);
    }

    /// <summary>
    /// The null-conditional invoke reads the field once, so a handler removed on another thread
    /// between check and call cannot cause a null call.
    /// </summary>
    private void RaisePageChanged()
    {
        if (this.annotationView != null)
        {
            this.pageChanged?.Invoke(this.annotationView.GetCurrentPage(), this.annotationView.GetPageCount());
        }
    }
    /// <summary>
    /// Keeps the vertical position proportional to the zoom. A scroll of 1000 at zoom 1.0 moving to
    /// 150% becomes 1000 / 1.0 * 1.5 = 1500.
    /// </summary>
    private void ApplyZoomPercent(int percent)
    {
        double vScrollPos = this.annotationView.GetVScrollPos();
        double zoom = this.annotationView.GetZoom();
        double newZoom = (double)percent / 100.0;
        double newScrollPos = vScrollPos / zoom * newZoom;
        this.annotationView.SetPageViewMode(pdftron.PDF.PDFViewCtrl.PageViewMode.e_fit_height);
        this.annotationView.SetZoom(newZoom);
        this.annotationView.SetVScrollPos(newScrollPos);
        SignatureOverlay.Hide();
    }

    /// <summary>
    /// Parses a typed page number and jumps to it. Text that does not parse, zero, negatives and
    /// numbers past the page count all land in the catch, which still raises the page-changed
    /// event. Subscribers then receive the current page again; for example, "abc" or "99" in a
    /// 10-page document leaves the page unchanged.
    /// </summary>
    public void GoToPage(string pageText)
    {
        try
        {
            int pageNumber = int.Parse(pageText);
            if (pageNumber <= 0)
            {
                throw new Exception();
            }
            if (pageNumber > this.annotationView.GetPageCount())
            {
                throw new Exception();
            }
            this.annotationView.SetCurrentPage(pageNumber);
            this.RaisePageChanged();
        }
        catch
        {
            this.RaisePageChanged();
        }
        SignatureOverlay.Hide();
    }
    /// <summary>
    /// Full page rectangle in this panel's coordinates, built from the page size at origin 0,0.
    /// </summary>
    public Rectangle GetPageBounds(int page)
    {
        SizeD sizeD = this.annotationView.GetPageSize(page);
        RectangleD rectangle = new RectangleD(0.0, 0.0, sizeD.Width, sizeD.Height);
        return this.ToScreenRectangle(rectangle, page);
    }
    /// <summary>
    /// Converts page-space bounds to the view's screen rectangle, then shifts by the view's
    /// location so the result is in this panel's coordinates.
    /// </summary>
    public Rectangle ToScreenRectangle(RectangleD bounds, int page)
    {
        Rectangle result = this.annotationView.GetScreenRect(bounds, page);
        result.X += this.annotationView.Location.X;
        result.Y += this.annotationView.Location.Y;
        return result;
    }
    /// <summary>
    /// Uses the field's own bounds and page.
    /// </summary>
    public Rectangle ToScreenRectangle(SignatureFieldModel field)
    {
        return this.ToScreenRectangle(field.GetBounds(), field.GetPage());
    }
    /// <summary>
    /// Builds a default field 150 wide, and 55 high when the requested height is 0 or less, then
    /// places it. The minimum is twice the button-area height plus 2 screen pixels, converted to
    /// page units. If the field is shorter than that, it grows and is placed again. Unlike
    /// AddSignatureField, it is not added to PendingSignatures.
    /// </summary>
    public SignatureFieldModel CreateSignatureField(double height)
    {
        double width = 150;
        double fieldHeight = (height > 0.0) ? height : 55.0;
        SignatureFieldModel field = new SignatureFieldModel(new ParsedSignatureField
        {
            Name = StringResolver.GetString(-378127833)
        });
        this.PlaceSignatureField(field, width, fieldHeight);
        int minHeight = 2 * new FieldLayout(field).GetButtonAreaHeight() + 2;
        Rectangle rectangle = this.ToScreenRectangle(field);
        // Only the height of the placed screen rectangle is replaced, so the conversion below
        // measures the minimum height at the field's own position.
        rectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, minHeight);
        int pageHeight = this.annotationView.ScreenToPageRect(field.GetPage(), rectangle).Height;
        if (fieldHeight < (double)pageHeight)
        {
            fieldHeight = (double)pageHeight;
            this.PlaceSignatureField(field, width, fieldHeight);
        }
        return field;
    }
    /// <summary>
    /// A null or blank name is replaced by GenerateSignatureName. The field is placed, marked
    /// dirty, and appended to the controller's PendingSignatures.
    /// </summary>
    public SignatureFieldModel AddSignatureField(string name, int width, int height)
    {
        if (name == null || name.Trim().Length == 0)
        {
            name = this.GenerateSignatureName();
        }
        SignatureFieldModel field = new SignatureFieldModel(new ParsedSignatureField
        {
            Name = name
        });
        this.PlaceSignatureField(field, (double)width, (double)height);
        field.SetDirty(true);
        this.GetDocumentFile().PendingSignatures.Add(field);
        return field;
    }
    /// <summary>
    /// Targets a point offset into the canvas. The canvas-centering offset (clamped at 0) plus a
    /// tenth of the canvas width gives x, and that tenth plus 10 gives y. With a view 1000 wide and
    /// a canvas 800 wide, the point is (180, 90). A page lookup of -1 means the point hit no page,
    /// so it retries 10 pixels lower.
    /// </summary>
    private void PlaceSignatureField(SignatureFieldModel field, double width, double height)
    {
        int offsetX = (int)((this.annotationView.GetViewWidth() - this.annotationView.GetCanvasWidth()) / 2.0);
        int margin = (int)this.annotationView.GetCanvasWidth() / 10;
        if (offsetX < 0)
        {
            offsetX = 0;
        }
        Point point = new Point(offsetX + margin, margin + 10);
        field.SetPage(this.annotationView.GetPageNumberFromScreenPt((double)point.X, (double)point.Y));
        if (field.GetPage() == -1)
        {
            point.Y += 10;
            field.SetPage(this.annotationView.GetPageNumberFromScreenPt((double)point.X, (double)point.Y));
        }
        // Still no page: use page 1 when the whole canvas fits vertically, otherwise the current
        // page. Bounds are then set directly in page units, at x 65 and y equal to page height
        // minus 35 minus field height, clamped at 0.
        if (field.GetPage() == -1)
        {
            bool fitsInView = this.annotationView.GetViewHeight() > this.annotationView.GetCanvasHeight();
            field.SetPage(fitsInView ? 1 : this.annotationView.GetCurrentPage());
            int left = 65;
            int top = (int)(this.annotationView.GetPageSize(field.GetPage()).Height - 35.0 - height);
            if (top < 0)
            {
                top = 0;
            }
            field.SetBounds(new RectangleD((double)left, (double)top, width, height));
            // Scrolling is needed only when the canvas does not fit, because otherwise page 1 is
            // already fully visible.
            if (!fitsInView)
            {
                this.ScrollToSignature(field, false);
                return;
            }
        }
        else
        {
            // Converts the screen point and size to a rectangle on the hit page. Negative
            // coordinates are clamped to 0 below.
            Rectangle rectangle = this.annotationView.PointToPageRect(field.GetPage(), point, (int)width, (int)height);
            int x = rectangle.X;
            int y = rectangle.Y;
            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            field.SetBounds(new RectangleD((double)x, (double)y, rectangle.Width, rectangle.Height));
            // A field whose Y is smaller than its height is shifted down by one height and
            // scrolled into view.
            if (field.GetBounds().Y < field.GetBounds().Height)
            {
                field.SetBounds(new RectangleD(field.GetBounds().X, field.GetBounds().Y + field.GetBounds().Height, field.GetBounds().Width, field.GetBounds().Height));
                this.ScrollToSignature(field, false);
            }
        }
    }

    /// <summary>
    /// Returns the view's cached bitmap when asked, otherwise renders the page fresh.
    /// </summary>
    public Bitmap RenderPageBitmap(int pageNumber, int size, bool cached)
    {
        if (cached)
        {
            return this.annotationView.GetCachedBitmap(pageNumber, size);
        }
        return this.annotationView.RenderPage(pageNumber, size);
    }

    /// <summary>
    /// Returns value times to over from. For example, 10 from 2 to 3 gives 15; a from of 0 yields
    /// an infinite or NaN double.
    /// </summary>
    public double ScaleValue(double value, double from, double to)
    {
        return to / from * value;
    }

    /// <summary>
    /// Inverse of ScaleValue: value times from over to. For example, 10 from 2 to 3 gives about
    /// 6.67.
    /// </summary>
    public double UnscaleValue(double value, double from, double to)
    {
        return from / to * value;
    }

    /// <summary>
    /// Draws the hint only while no document view exists. It anchors at the horizontal middle of
    /// the main form's content bounds, 2 pixels below their bottom, passing that point through
    /// PointToClient. The image is drawn there, and the word-wrapped text goes to its right in a
    /// 300 by 300 box starting 75 pixels above the image's bottom. Any failure, including a null
    /// image or a missing form, is swallowed so painting goes on.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (this.annotationView != null)
        {
            return;
        }
        try
        {
            MainForm2 mainForm = this.FindForm() as MainForm2;
            if (mainForm == null)
            {
                return;
            }
            Rectangle bounds = mainForm.GetContentBounds();
            Point point = new Point(bounds.X + (int)((double)bounds.Width * 0.5), bounds.Y + bounds.Height + 2);
            Point point2 = this.PointToClient(point);
            e.Graphics.DrawImage(this.hintImage, point2.X, point2.Y, this.hintImage.Width, this.hintImage.Height);
            TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, this.RightToLeft) | TextFormatFlags.WordBreak;
            TextRenderer.DrawText(e.Graphics, this.hintText, this.hintFont, new Rectangle(point2.X + this.hintImage.Width, point2.Y + this.hintImage.Height - 75, 300, 300), this.hintColor, flags);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Plain holder for zoom, scroll positions and the view's selected-height value, captured by
    /// GetViewState and applied by LoadDocument. Every value starts at 0, and a zero zoom makes
    /// LoadDocument fall back to fit-width.
    /// </summary>
    internal sealed class ViewState
    {
        public ViewState()
        {
            this.SetPageLayout(0.0);
            this.SetZoom(0.0);
            this.SetHorizontalScroll(0.0);
            this.SetVerticalScroll(0.0);
        }
        /// <summary>
        /// Holds the value read from the view's GetSelectedHeight and restored through
        /// SetSelectedHeight.
        /// </summary>
        public double GetPageLayout()
        {
            return this.pageLayout;
        }

        public void SetPageLayout(double value)
        {
            this.pageLayout = value;
        }

        public double GetVerticalScroll()
        {
            return this.verticalScroll;
        }

        public void SetVerticalScroll(double value)
        {
            this.verticalScroll = value;
        }

        public double GetHorizontalScroll()
        {
            return this.horizontalScroll;
        }

        public void SetHorizontalScroll(double value)
        {
            this.horizontalScroll = value;
        }

        public double GetZoom()
        {
            return this.zoom;
        }

        public void SetZoom(double value)
        {
            this.zoom = value;
        }

        // Properties
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double pageLayout { get; set; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double verticalScroll { get; set; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double horizontalScroll { get; set; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double zoom { get; set; }
    }
}
