/*
 * Shows a PDF in a PDFTron viewer control and draws signature fields, form fields, freehand ink
 * strokes and floating text boxes over the rendered pages. Mouse input takes one of two paths. In
 * drawing mode, presses and drags build GraphicsPath strokes in page coordinates, grouped by page.
 * Otherwise a click hit-tests signature fields to select one, and the shared SignatureOverlay or a
 * FieldPanelController context menu forwards move, remove and change actions as this control's
 * events. OnPaint lets the base class render the pages, then draws the overlays and repositions
 * the floating panels. All page/screen conversions read the PageInfo list, so SetPageInfos must be
 * called before painting or hit-testing, because GetPageInfo indexes that list by page number
 * minus one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using log4net;
using pdftron.PDF;
using quateza.client.Classes.Utils.Extensions;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;
using Point = System.Drawing.Point;
using Rect = pdftron.PDF.Rect;

/// <summary>
/// Control que muestra el documento PDF con sus campos de firma y
/// de formulario, y permite al usuario seleccionar y mover campos,
/// dibujar a mano alzada y añadir anotaciones de texto.
/// </summary>
internal sealed class PdfAnnotationView : PDFViewCtrl
{
    /// <summary>
    /// Logger de la clase
    /// </summary>
    static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378128077));

    /// <summary>
    /// Single-entry cache slot holding one rendered page bitmap and the page number and pixel width
    /// it was rendered for; GetCachedBitmap locks on this object while reading or replacing it.
    /// </summary>
    public sealed class PageBitmap
    {
        public Bitmap Image;
        public int PageNumber;
        public int Width;
    }

    /// <summary>
    /// Medidas, recorte y rotación de una página.
    /// </summary>
    public sealed class PageInfo
    {
        /// <summary>
        /// Page width and height in points, read once from the page when the PageInfo is built.
        /// </summary>
        private SizeD size;
        /// <summary>
        /// Lower-left x of the crop box; the coordinate conversions add or subtract it to move
        /// between crop-relative and media coordinates.
        /// </summary>
        private double cropX;
        private double cropY;
        /// <summary>
        /// Page rotation; each coordinate conversion picks its formula from this value.
        /// </summary>
        private Page.Rotate rotation;

        /// <summary>
        /// Copies the size, the crop-box origin and the rotation out of the PDFTron page. Later
        /// changes to the page are not reflected until a new PageInfo is built.
        /// </summary>
        public PageInfo(Page page)
        {
            SetSize(new SizeD(page.GetPageWidth(), page.GetPageHeight()));
            Rect cropBox = page.GetCropBox();
            SetCropX(cropBox.x1);
            SetCropY(cropBox.y1);
            SetRotation(page.GetRotation());
        }

        public SizeD GetSize() => size;

        private void SetSize(SizeD value) => size = value;

        public double GetCropX() => cropX;

        private void SetCropX(double value) => cropX = value;

        public double GetCropY() => cropY;

        private void SetCropY(double value) => cropY = value;

        public Page.Rotate GetRotation() => rotation;

        private void SetRotation(Page.Rotate value) => rotation = value;
    }

    /// <summary>
    /// Public, and also used as the lock object in GetCachedBitmap, so any outside code that
    /// touches it should hold the same lock.
    /// </summary>
    public PageBitmap BitmapCache = new PageBitmap();

    /// <summary>
    /// The field colors are resolved from the skin once in the constructor and stay fixed for the
    /// life of the control.
    /// </summary>
    private readonly Color formFieldFillColor;
    private readonly Color formFieldBorderColor;
    private readonly Color requiredFormFieldBorderColor;
    private readonly Color signedFieldFillColor;
    private readonly Color signedFieldBorderColor;
    private readonly Color unsignedFieldFillColor;
    private readonly Color unsignedFieldBorderColor;
    private readonly Color requiredFieldBorderColor;
    private readonly Color selectedFieldBorderColor;

    private Color highlightColor = Color.Red;                           // Color de la marca dibujada con el estilete.
    private float strokeWidth = 1.0f;                                   // Grosor de la marca dibujada con el estilete.
    private bool isDrawing;                                             // Modo de dibujo activo.
    /// <summary>
    /// Keyed by one-based page number. It stays null until the first stroke of a drawing session,
    /// and EndDrawing sets it back to null after handing the strokes out.
    /// </summary>
    public Dictionary<int, FreehandStrokeList> InkStrokesByPage;        // Líneas dibujadas por página
    private GraphicsPath currentPath = null;                            // Linea que se está arrastrando en el modo de dibujado.
    private bool typewriterActive;                                      // Anotaciones de texto habilitadas.
    private double selectedHeight;                                      // Alto de la fuente para la siguiente anotaciones de texto.
    private List<FieldLayout> typewriterBoxes = new List<FieldLayout>(); // Controles de entrada de texto.
    /// <summary>
    /// Holds page-space coordinates, not screen pixels, because OnMouseDown and OnMouseMove convert
    /// before storing.
    /// </summary>
    private PointF dragStart;                                           // Punto inicial al arrastrar.
    private PointF dragCurrent;                                         // Actual punto durante el drag.
    /// <summary>
    /// Fixed at mouse-down, so a drag that crosses onto another page still converts its points
    /// against the page where the stroke started.
    /// </summary>
    private int drawingPage;                                            // Página en la que se dibuja.
    private SignatureFieldModel selectedElement;                        // Campo de firma seleccionado.
    /// <summary>
    /// Index i holds the page numbered i + 1; GetPageInfo depends on this order.
    /// </summary>
    private List<PageInfo> pageInfos;                                   // Medidas de cada página.

    private readonly FieldPanelController contextMenu;                           // Menú contextual de los campos de firma.
    private readonly PdfViewer viewer;                                  // Visor que contiene el documento.
    /// <summary>
    /// These multicast delegates are changed only through the Add/Remove methods below, which swap
    /// them with Interlocked.CompareExchange.
    /// </summary>
    private EventHandler<ValueEventArgs<SignatureFieldModel>> annotationChanged;
    private EventHandler<ValueEventArgs<SignatureFieldModel>> annotationRemoved;
    private EventHandler<ValueEventArgs<SignatureFieldModel>> annotationMoved;
    private EventHandler<ValueEventArgs<SignatureFieldModel>> regionSelected;
    private EventHandler<ValueEventArgs<SignatureFieldModel>> selectionChanged;
    private EventHandler<ValueEventArgs<SignatureFieldModel>> itemDoubleClicked;
    private EventHandler currentPageChanged;
    /// <summary>
    /// The visible page range last reported by the viewer's current-page callback; it is only
    /// stored here and exposed through the getters.
    /// </summary>
    private int visiblePageFrom;
    private int visiblePageTo;
    /// <summary>
    /// Set while a background thread is raising itemDoubleClicked, so repeated double clicks do not
    /// start overlapping threads.
    /// </summary>
    private bool doubleClickRunning;
    /// <summary>
    /// Read by OnPaint under paintLock; when true, only the base viewer paints and every overlay is
    /// skipped.
    /// </summary>
    private bool paintSuspended;
    /// <summary>
    /// Object that OnPaint locks while drawing overlays, exposed by GetPaintLock so outside code
    /// can pause painting consistently with SetPaintSuspended.
    /// </summary>
    private object paintLock;

    /// <summary>
    /// Inicializa el visualizador de PDF.
    /// </summary>
    /// <param name="pdfViewer"></param>
    public PdfAnnotationView(PdfViewer pdfViewer)
    {
        // Preparar el estado.
        SetPaintLock(new object());
        // Painting of overlays is enabled from the start.
        SetPaintSuspended(false);

        // Preparar el visualizador PDF.
        viewer = pdfViewer;
        // Hides the viewer's built-in dialogs, panels and bars, leaving only the page canvas.
        this.ShowDialogs(false);
        ShowNavPanel(false);
        ShowMenuBar(false);
        ShowNavToolbar(false);
        ShowStatusBar(false);
        ShowToolbar(false);
        // Double buffering reduces flicker from the overlays that OnPaint redraws on every paint.
        DoubleBuffered = true;
        // Turning progressive rendering off and caching on makes the viewer paint pages whole
        // instead of in partial passes.
        this.SetProgressiveRendering(false);
        this.SetCaching(true);

        // Menú contextual de los campos de firma.
        contextMenu = new FieldPanelController(this);
        // The context menu's first, second and third actions are raised as moved, removed and
        // changed events, the same mapping used for the overlay's own menu below.
        contextMenu.AddFirstActionHandler((object sender, ValueEventArgs<SignatureFieldModel> e) =>
        {
            if (annotationMoved != null)
                annotationMoved.Invoke(sender, e);
        });
        contextMenu.AddSecondActionHandler((object sender, ValueEventArgs<SignatureFieldModel> e) =>
        {
            if (annotationRemoved != null)
                annotationRemoved.Invoke(sender, e);
        });
        contextMenu.AddThirdActionHandler((object sender, ValueEventArgs<SignatureFieldModel> e) =>
        {
            if (annotationChanged != null)
                annotationChanged.Invoke(sender, e);
        });

        // Suscribir los handlers a los métodos de la clase.
        SignatureOverlay.GetInstance().AddDoubleClicked(OnOverlayDoubleClicked);
        // SignatureOverlay is a process-wide singleton, so these subscriptions outlive this
        // control; DetachHandlers removes exactly these six.
        SignatureOverlay.GetInstance().AddCloseValidator(OnOverlayMoved);
        SignatureOverlay.GetInstance().AddCloseClicked(RaiseAnnotationMoved);
        SignatureOverlay.GetInstance().GetContextMenu().AddFirstActionHandler(RaiseAnnotationMoved);
        SignatureOverlay.GetInstance().GetContextMenu().AddSecondActionHandler(RaiseAnnotationRemoved);
        SignatureOverlay.GetInstance().GetContextMenu().AddThirdActionHandler(RaiseAnnotationChanged);

        // Seguir los cambios de página.
        SetCurrentPageHandler(OnCurrentPageChanged, null);

        // Only the two Teal-based fill colors are forced to this alpha. The signed fill and all
        // border colors keep whatever alpha the skin lookup returns.
        byte max = 76;  // 0.3 opacity of 255.

        // Colores de los campos.
        formFieldFillColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126654), SkinDocument.Teal).ToColorWithFixedAlpha(max);       // Relleno de campo de formulario.
        formFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126610), SkinDocument.SlateGray);                         // Borde de campo de formulario.
        requiredFormFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126604), SkinDocument.Red);                       // Borde de campo de formulario requerido.
        signedFieldFillColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126694), Color.Transparent);                              // Fondo de campo de firma firmado.
        unsignedFieldFillColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126687), SkinDocument.Teal).ToColorWithFixedAlpha(max);   // Fondo de campo de firma no firmado.
        signedFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128054), SkinDocument.SlateGray);                       // Borde de campo de firma firmado.
        unsignedFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128019), SkinDocument.SlateGray);                     // Borde de campo de firma no firmado.
        requiredFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128014), SkinDocument.Red);                           // Borde de campo de firma requerido.
        selectedFieldBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128081), SkinDocument.TealDarker);                    // Borde de campo de firma seleccionado.
    }

    /// <summary>
    /// Adds a handler without a lock. CompareExchange stores the combined delegate only if the
    /// field still holds the value read, and otherwise returns the newer value so the loop retries
    /// on it. A null handler leaves the list unchanged.
    /// </summary>
    public void AddAnnotationChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            // CompareExchange returns the value it found; if that differs from original, another
            // thread changed the field in between and the combine is redone.
            current = System.Threading.Interlocked.CompareExchange(ref annotationChanged, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Removes the last occurrence of the handler with the same retry loop. An absent handler
    /// leaves the list unchanged, and removing the only handler leaves the field null, which the
    /// raise sites check for.
    /// </summary>
    public void RemoveAnnotationChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref annotationChanged, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap add as AddAnnotationChangedHandler, applied to the removed event.
    /// </summary>
    public void AddAnnotationRemovedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationRemoved;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref annotationRemoved, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, applied to the removed event.
    /// </summary>
    public void RemoveAnnotationRemovedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationRemoved;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref annotationRemoved, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap add, applied to the moved event.
    /// </summary>
    public void AddAnnotationMovedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationMoved;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref annotationMoved, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, applied to the moved event.
    /// </summary>
    public void RemoveAnnotationMovedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = annotationMoved;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref annotationMoved, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap add, applied to the event that OnOverlayMoved raises after each
    /// overlay move check.
    /// </summary>
    public void AddRegionSelectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = regionSelected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref regionSelected, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, applied to the region-selected event.
    /// </summary>
    public void RemoveRegionSelectedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = regionSelected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref regionSelected, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap add, applied to the event SetSelectedElement raises when the selected
    /// field reference changes.
    /// </summary>
    public void AddSelectionChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = selectionChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref selectionChanged, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, applied to the selection event.
    /// </summary>
    public void RemoveSelectionChangedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = selectionChanged;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref selectionChanged, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap add, applied to the double-click event, which is raised on a worker
    /// thread by RaiseItemDoubleClicked or on the overlay's thread by OnOverlayDoubleClicked.
    /// </summary>
    public void AddItemDoubleClickedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = itemDoubleClicked;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemDoubleClicked, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, applied to the double-click event.
    /// </summary>
    public void RemoveItemDoubleClickedHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = itemDoubleClicked;
        EventHandler<ValueEventArgs<SignatureFieldModel>> original;
        do
        {
            original = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref itemDoubleClicked, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Lista con la información de cada página
    /// </summary>
    /// <returns>Lista con la información de cada página</returns>
    public List<PageInfo> GetPageInfos() => pageInfos;

    /// <summary>
    /// Nueva lista con la información de cada página
    /// </summary>
    /// <param name="infos"></param>
    public void SetPageInfos(List<PageInfo> infos) => pageInfos = infos;

    /// <summary>
    /// Obtiene el tamaño de una página del documento pdf.
    /// </summary>
    /// <param name="pageNumber">Número de página</param>
    /// <returns>Tamaño de la página</returns>
    public SizeD GetPageSize(int pageNumber)
    {
        // The size is in points as captured by PageInfo, in the page's unrotated width and height.
        return GetPageInfo(pageNumber).GetSize();
    }

    /// <summary>
    /// Obtiene la información de una página.
    /// </summary>
    /// <param name="pageNumber">Número de página</param>
    /// <returns>Información de la página</returns>
    public PageInfo GetPageInfo(int pageNumber)
    {
        // pageNumber is one-based. Zero or a number past the list's end throws
        // ArgumentOutOfRangeException, and a list that was never set throws
        // NullReferenceException.
        return GetPageInfos()[pageNumber - 1];
    }

    /// <summary>
    /// Devuelve true si está en modo de dibujo
    /// </summary>
    public bool IsDrawing()
    {
        return isDrawing;
    }

    /// <summary>
    /// Obtiene el color del dibujado
    /// </summary>
    public Color GetHighlightColor()
    {
        return highlightColor;
    }

    /// <summary>
    /// Asigna el color del dibujado
    /// </summary>
    public void SetHighlightColor(Color color)
    {
        highlightColor = color;
    }

    /// <summary>
    /// Devuelve el tamaño del pincel de la marca
    /// </summary>
    /// <returns>tamaño del pincel de la marca</returns>
    public float GetStrokeWidth()
    {
        return strokeWidth;
    }

    /// <summary>
    /// Declara el tamaño del pincel de la marca
    /// </summary>
    public void SetStrokeWidth(float width)
    {
        strokeWidth = width;
    }

    /// <summary>
    /// Calling this while already drawing throws. Focus is taken so the control receives the
    /// following mouse input.
    /// </summary>
    public void BeginDrawing()
    {
        if (isDrawing)
            throw new ApplicationException(StringResolver.GetString(-378127907));
        isDrawing = true;
        Focus();
    }

    /// <summary>
    /// Calling this when not drawing throws. Returns one stroke list per page that got at least one
    /// stroke, in dictionary enumeration order, or an empty list if nothing was drawn, and then
    /// clears the stored strokes.
    /// </summary>
    public System.Collections.Generic.ICollection<FreehandStrokeList> EndDrawing()
    {
        if (!isDrawing)
            throw new ApplicationException(StringResolver.GetString(-378127875));
        isDrawing = false;
        var strokes = new List<FreehandStrokeList>();
        if (InkStrokesByPage != null)
        {
            strokes.AddRange(InkStrokesByPage.Select(entry => entry.Value));
            InkStrokesByPage = null;
        }
        // Update only repaints regions that are already invalidated, synchronously; it does not
        // invalidate anything itself.
        Update();
        return strokes;
    }

    /// <summary>
    /// Indica si se pueden escribir anotaciones de texto.
    /// </summary>
    public bool IsTypewriterActive()
    {
        return typewriterActive;
    }

    /// <summary>
    /// Each call adds another text box, so boxes accumulate across calls until EndTypewriter or
    /// ClearTypewriterBoxes.
    /// </summary>
    public void BeginTypewriter()
    {
        typewriterActive = true;
        if (typewriterBoxes == null)
            typewriterBoxes = new List<FieldLayout>();
        AddTypewriterBox();
        Focus();
    }

    /// <summary>
    /// Detaches every box from its parent control and empties the list, but keeps the list
    /// instance. The typewriter mode flag is left as it is.
    /// </summary>
    public void ClearTypewriterBoxes()
    {
        if (typewriterBoxes == null)
            return;
        foreach (var box in typewriterBoxes)
            box.GetParentControl().Controls.Remove(box);
        typewriterBoxes.Clear();
    }

    public bool HasTypewriterBoxes()
    {
        return typewriterBoxes != null && typewriterBoxes.Count > 0;
    }

    /// <summary>
    /// Turns every box with text into an annotation configuration on its page and discards empty
    /// boxes. Every box, empty or not, is unsubscribed, hidden, detached from its parent and
    /// dropped from the list, so a second call returns an empty collection.
    /// </summary>
    public ICollection<TypewriterAnnotationConfiguration> EndTypewriter()
    {
        typewriterActive = false;
        var drawnAnnotations = new List<TypewriterAnnotationConfiguration>();
        foreach (var box in typewriterBoxes)
        {
            if (!string.IsNullOrEmpty(box.GetText()))
            {
                // The box's text height is in screen pixels, so dividing by zoom gives points. For
                // example, 26 px at zoom 2 gives 13 pt, and the 1.3 factor below raises that to
                // 16.9 pt.
                var fontSize = box.GetTextFontHeight() / GetZoom();

                // Aumentar tamaño de fuente
                fontSize *= 1.3;
                // ScreenToPageRect returns page coordinates whose origin is the lower-left corner,
                // which is why its X and Y go straight into PositionInLowerLeft.
                var pageRect = ScreenToPageRect(box.GetPayload().GetPage(), box.GetTextBounds());
                // The constructor gets placeholder arguments, and every property the annotation
                // needs is then set one by one below.
                var annotation = new TypewriterAnnotationConfiguration(0, default(PointD), null, null, default(quateza.Sdk.Utilities.Enumerations.HorizontalAlignment), null, null);
                ((AnnotationConfiguration)annotation).PageNumber = box.GetPayload().GetPage();
                annotation.PositionInLowerLeft = new PointD(pageRect.X, pageRect.Y);
                annotation.Size = new SizeD(pageRect.Width, pageRect.Height);
                annotation.Text = box.GetText();
                annotation.TextAlign = quateza.Sdk.Utilities.Enumerations.HorizontalAlignment.Left;
                annotation.TypewriterAnnotationFontSettings = new TypewriterAnnotationFont(default(Color), null, 0, false, false)
                {
                    FontName = StringResolver.GetString(-378113299),
                    FontStyleBold = false,
                    FontStyleItalic = false,
                    TextColor = SkinDocument.Ink,
                    FontSize = fontSize
                };
                drawnAnnotations.Add(annotation);
            }
            // Removes the move validator so the hidden box no longer triggers
            // ValidateTypewriterBoxMove.
            box.RemoveCloseValidator(OnTypewriterBoxMoved);
            box.Visible = false;
            box.SetParentControl(null);
        }
        typewriterBoxes.Clear();
        return drawnAnnotations;
    }

    /// <summary>
    /// Right-button presses are ignored here; OnMouseClick handles them to show the context menu.
    /// In drawing mode a press opens a new stroke. Otherwise the base viewer sees the press only
    /// when it does not land on a signature field. Any exception is logged and not rethrown.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
            return;

        try
        {
            if (IsDrawing())
            {
                Focus();
                // A point off every page yields a value below 1, so the stroke falls back to the
                // current page.
                drawingPage = GetPageNumberFromScreenPt(e.X, e.Y);
                if (drawingPage < 1)
                    drawingPage = GetCurrentPage();

                if (InkStrokesByPage == null)
                    InkStrokesByPage = new Dictionary<int, FreehandStrokeList>();
                FreehandStrokeList path;
                if (!InkStrokesByPage.ContainsKey(drawingPage))
                {
                    path = new FreehandStrokeList(drawingPage);
                    InkStrokesByPage.Add(drawingPage, path);
                }
                else
                    path = InkStrokesByPage[drawingPage];

                // Each press starts its own path, appended to the page's list; OnMouseMove and
                // OnMouseUp add its segments.
                currentPath = new GraphicsPath();
                path.Add(currentPath);

                var x = (double)e.X;
                var y = (double)e.Y;
                // ConvScreenPtToPagePt rewrites x and y in place from screen pixels to page
                // coordinates of drawingPage.
                ConvScreenPtToPagePt(ref x, ref y, drawingPage);
                dragStart.X = (float)x;
                dragStart.Y = (float)y;

                // Mouse capture makes OnMouseUp arrive even if the button is released outside the
                // control, and OnMouseUp treats Capture as the sign that a stroke is open.
                Capture = true;
            }
            else if (HitTestElement(e.Location) == null)
            {
                base.OnMouseDown(e);
            }
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378127999), ex);
        }
    }

    /// <summary>
    /// Height in points for the next typewriter box; ValidateTypewriterBoxMove updates it from the
    /// last box that was accepted.
    /// </summary>
    public double GetSelectedHeight() => selectedHeight;

    public void SetSelectedHeight(double height) => selectedHeight = height;

    /// <summary>
    /// Asks the viewer for a field model sized by the selected height and does nothing if it
    /// returns null. The box is hosted in this control's Parent so it floats above the page canvas,
    /// placed at the field's screen rectangle, given the cut-out page background, and wired for
    /// close and move checks.
    /// </summary>
    private void AddTypewriterBox()
    {
        var field = viewer.CreateSignatureField(GetSelectedHeight());
        if (field == null)
            return;

        var constraint = GetScreenRect(field);
        var input = new FieldLayout(field);
        input.SetParentControl(Parent);
        var box = input;
        box.AddCloseClicked(OnTypewriterBoxClosed);
        box.SetBoundsAndShow(constraint);
        // This can throw ArgumentException when the field's bounds fall outside its page; see
        // UpdatePanelBackground.
        UpdatePanelBackground(box);
        box.BringToFront();
        box.Visible = true;
        box.AddCloseValidator(OnTypewriterBoxMoved);
        if (typewriterBoxes == null)
            typewriterBoxes = new List<FieldLayout>();
        typewriterBoxes.Add(box);
        box.AutoScaleMode = AutoScaleMode.None;
        box.FocusText();
    }

    /// <summary>
    /// Adds segments only between a drawing-mode press and its release, because currentPath is null
    /// at any other time. Otherwise the move goes to the base viewer.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsDrawing() && currentPath != null)
        {
            var x = (double)e.X;
            var y = (double)e.Y;
            ConvScreenPtToPagePt(ref x, ref y, drawingPage);
            dragCurrent.X = (float)x;
            dragCurrent.Y = (float)y;

            // Each segment passes page Y as the first coordinate and page X as the second, the
            // same axis order OnMouseUp uses and the order in which ScreenToPageRect reads points
            // from the inverted device transform.
            currentPath.AddLine(dragStart.Y, dragStart.X, dragCurrent.Y, dragCurrent.X);

            // El siguiente segmento del trazo parte del punto actual.
            dragStart.X = dragCurrent.X;
            dragStart.Y = dragCurrent.Y;

            // Invalidates the whole control, so OnPaint redraws every visible stroke including the
            // new segment.
            Invalidate();
        }
        else
        {
            base.OnMouseMove(e);
        }
    }

    /// <summary>
    /// Right-button releases are ignored, matching OnMouseDown. In drawing mode, Capture marks an
    /// open stroke: its last segment runs to the release point and the stroke is closed. Otherwise
    /// the base viewer sees the release only away from signature fields.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
            return;
        if (IsDrawing() && Capture)
        {
            var x = (double)e.X;
            var y = (double)e.Y;
            ConvScreenPtToPagePt(ref x, ref y, drawingPage);
            currentPath.AddLine(dragStart.Y, dragStart.X, (float)y, (float)x);
            Invalidate();

            // Setting currentPath to null stops OnMouseMove from extending this stroke until the
            // next press.
            currentPath = null;
            Capture = false;
            Invalidate();
        }
        else if (HitTestElement(e.Location) == null)
        {
            base.OnMouseUp(e);
        }
    }

    public SignatureFieldModel GetSelectedElement()
    {
        return selectedElement;
    }

    /// <summary>
    /// Asigna el campo de firma que está seleccionado.
    /// </summary>
    /// <param name="field">Campo de firma</param>
    public void SetSelectedElement(SignatureFieldModel field)
    {
        // In drawing mode only clearing (null) is accepted, and a new selection is ignored.
        // selectionChanged fires only when the reference changes. The overlay is shown only for a
        // field whose GetDirty is true; for null or for a field that is not dirty, the overlay is
        // hidden.
        if (!IsDrawing() || field == null)
        {
            var changed = selectedElement != field;
            selectedElement = field;
            if (changed && selectionChanged != null)
            {
                selectionChanged.Invoke(this, new ValueEventArgs<SignatureFieldModel>(field));
                // Update repaints already-invalidated areas at once, so the selection change is
                // painted before the caller goes on.
                Update();
            }
            if (field != null && field.GetDirty())
            {
                //force section cursor ui refresh (even if it already was present due to an empty signature etc.)
                ShowOverlayFor(field);

                // The background is refreshed after ShowOverlayFor so the overlay shows the page
                // content under its new position.
                UpdatePanelBackground(SignatureOverlay.GetInstance());
            }
            else
                SignatureOverlay.Hide();
        }
    }

    /// <summary>
    /// Builds the panel's background by cutting the payload field's area out of a bitmap of its
    /// page and outlining that page's form fields and other signature fields on it. The payload
    /// bounds are treated as points with an upper-left origin, and bounds that are negative, empty,
    /// or past the page edge throw ArgumentException. A null panel, a null payload or a null
    /// document does nothing.
    /// </summary>
    private void UpdatePanelBackground(ResizableDragPanel panel)
    {
        if (panel == null || panel.GetPayload() == null || GetDoc() == null)
            return;

        var pageNumber = panel.GetPayload().GetPage();

        // Location and size from the latest drag&drop coordinates
        var location = panel.GetPayload().GetBounds().Location;
        var size = panel.GetPayload().GetBounds().Size;

        // Page size in points, the same units as the payload bounds checked below.
        var pageSize = GetPageSize(pageNumber);
        if (location.X < 0 || location.Y < 0 || size.Width <= 0 || size.Height <= 0)
            throw new ArgumentException(StringResolver.GetString(-378127937));
        if (location.X + size.Width > pageSize.Width)
            throw new ArgumentException(StringResolver.GetString(-378128277));
        if (location.Y + size.Height > pageSize.Height)
            throw new ArgumentException(StringResolver.GetString(-378128356));

        // Convert point from upper left to lower left
        var locationLL = new PointD(location.X, pageSize.Height - location.Y - size.Height);

        // Get the PDF background to calculate the DPI
        var pageRect = GetScreenRect(new RectangleD(0.0, 0.0, pageSize.Width, pageSize.Height), pageNumber);
        var bitmap = GetCachedBitmap(pageNumber, pageRect.Width);
        // The DPI comes from the bitmap's pixel width and the page width in points, and converts
        // the point-based location and size to bitmap pixels.
        var dpi = MetricConversion.GetDpi(bitmap.Width, pageSize.Width);

        // Calculate the area of the background to cut out
        var locationInPixel = MetricConversion.PointsToPixels(locationLL, dpi);
        var sizeInPixel = MetricConversion.PointsToPixels(size, dpi);
        // Math.Max keeps the crop at least 1 by 1 pixel, so a field that rounds to zero width or
        // height still gives Clone a non-empty rectangle.
        var crop = new Rectangle((int)locationInPixel.X, (int)locationInPixel.Y, Math.Max((int)sizeInPixel.Width, 1), Math.Max((int)sizeInPixel.Height, 1));

        // Cut the area
        using (Bitmap cut = bitmap.Clone(crop, bitmap.PixelFormat))
        {
            using (Graphics g = Graphics.FromImage(cut))
            {
                // draw Field
                int offsetX = crop.X + pageRect.X;
                int offsetY = crop.Y + pageRect.Y;
                // form fields on the same page
                DrawFormFields(g, f => f.PageNumber == pageNumber, true, offsetX, offsetY);
                // other signature fields on the same page
                DrawSignatureFields(g, other => !string.IsNullOrEmpty(other?.GetName()) && other.GetPage() == pageNumber && !other.GetName().Equals(panel.GetPayload()?.GetName()), true, offsetX, offsetY);
            }

            // Set backgrount with cut area
            panel.SetBackgroundImage(cut);
        }
    }

    /// <summary>
    /// Same compare-and-swap add as the field events, for the plain page-change event.
    /// </summary>
    public void AddCurrentPageChangedHandler(EventHandler handler)
    {
        EventHandler current = currentPageChanged;
        EventHandler original;
        do
        {
            original = current;
            EventHandler updated = (EventHandler)System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref currentPageChanged, updated, original);
        }
        while (current != original);
    }

    /// <summary>
    /// Same compare-and-swap remove, for the page-change event.
    /// </summary>
    public void RemoveCurrentPageChangedHandler(EventHandler handler)
    {
        EventHandler current = currentPageChanged;
        EventHandler original;
        do
        {
            original = current;
            EventHandler updated = (EventHandler)System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref currentPageChanged, updated, original);
        }
        while (current != original);
    }

    public int GetVisiblePageFrom() => visiblePageFrom;

    public void SetVisiblePageFrom(int page) => visiblePageFrom = page;

    public int GetVisiblePageTo() => visiblePageTo;

    public void SetVisiblePageTo(int page) => visiblePageTo = page;

    /// <summary>
    /// Viewer callback registered in the constructor with null data. It stores the reported visible
    /// range, then raises currentPageChanged.
    /// </summary>
    private void OnCurrentPageChanged(int pageFrom, int pageTo, object data)
    {
        SetVisiblePageFrom(pageFrom);
        SetVisiblePageTo(pageTo);
        if (currentPageChanged != null)
            currentPageChanged.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Removes the six subscriptions the constructor added on the SignatureOverlay singleton. The
    /// handlers on contextMenu are not touched because that menu belongs to this control.
    /// </summary>
    public void DetachHandlers()
    {
        SignatureOverlay.GetInstance().RemoveDoubleClicked(OnOverlayDoubleClicked);
        SignatureOverlay.GetInstance().RemoveCloseValidator(OnOverlayMoved);
        SignatureOverlay.GetInstance().RemoveCloseClicked(RaiseAnnotationMoved);
        SignatureOverlay.GetInstance().GetContextMenu().RemoveFirstActionHandler(RaiseAnnotationMoved);
        SignatureOverlay.GetInstance().GetContextMenu().RemoveSecondActionHandler(RaiseAnnotationRemoved);
        SignatureOverlay.GetInstance().GetContextMenu().RemoveThirdActionHandler(RaiseAnnotationChanged);
    }

    /// <summary>
    /// Private forwarders passed to the singleton as method groups; delegates built from the same
    /// method and instance compare equal, so DetachHandlers can remove them.
    /// </summary>
    private void RaiseAnnotationChanged(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (annotationChanged != null)
            annotationChanged.Invoke(sender, e);
    }

    private void RaiseAnnotationRemoved(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (annotationRemoved != null)
            annotationRemoved.Invoke(sender, e);
    }

    private void RaiseAnnotationMoved(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (annotationMoved != null)
            annotationMoved.Invoke(sender, e);
    }

    /// <summary>
    /// Acts only when a field is selected. The handlers run on a new thread and off the UI thread,
    /// so any control access inside them needs marshalling. The flag blocks a second thread until
    /// the first finishes, and if the thread cannot start the flag is reset and the error is
    /// logged.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        try
        {
            if (GetSelectedElement() != null && !doubleClickRunning)
            {
                doubleClickRunning = true;
                try
                {
                    new Thread(RaiseItemDoubleClicked).Start();
                }
                catch
                {
                    doubleClickRunning = false;
                    throw;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378128330), ex);
        }
    }

    /// <summary>
    /// The selected field is read when the thread runs, not when the click happened, so a selection
    /// change in between reaches the handlers. The finally block clears the flag even when a
    /// handler throws.
    /// </summary>
    private void RaiseItemDoubleClicked()
    {
        try
        {
            if (itemDoubleClicked != null)
                itemDoubleClicked.Invoke(this, new ValueEventArgs<SignatureFieldModel>(GetSelectedElement()));
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378128160), ex);
        }
        finally
        {
            doubleClickRunning = false;
        }
    }

    /// <summary>
    /// Selecciona el campo de firma bajo el cursor
    /// y muestra el menú contextual con el botón derecho.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        // The base handler runs first. Outside drawing mode, any click selects the signature field
        // under the cursor, or clears the selection on empty space, and a right click on a field
        // then opens the context menu.
        base.OnMouseClick(e);
        if (!IsDrawing())
        {
            var hit = HitTestElement(e.Location);
            SetSelectedElement(hit);
            if (e.Button == MouseButtons.Right && GetSelectedElement() != null)
                contextMenu.Show(this, e.Location);
        }
    }

    /// <summary>
    /// Close validator for the overlay; returning false also snaps the overlay back. The move is
    /// accepted only if the overlay's top-left lies on a page, a resize is at least 50 by 50 screen
    /// pixels, and the rectangle converted to page space fits inside that page. The field then gets
    /// the new page and bounds.
    /// </summary>
    private bool ValidateOverlayMove(bool checkSize, SignatureOverlay overlay, SignatureFieldModel field)
    {
        var pageNumber = GetPageNumberFromScreenPt(overlay.Location.X, overlay.Location.Y);
        // No page under the overlay's top-left corner, so the overlay is rebuilt at the field's
        // stored position.
        if (pageNumber == -1)
        {
            ShowOverlayFor(field);
            return false;
        }

        // The 50-pixel minimum is in screen pixels and is checked only when checkSize is set; the
        // page check above runs before it.
        if (checkSize && (overlay.Bounds.Width < 50 || overlay.Bounds.Height < 50))
        {
            var rect = GetScreenRect(overlay.GetPayload());
            overlay.SetBoundsAndShow(rect);
            return false;
        }

        var sizeD = GetPageSize(pageNumber);
        var pageRect = ScreenToPageRect(pageNumber, overlay.Bounds);
        // The page limit is truncated to whole points, so a 595.28 pt width allows up to 595;
        // Contains requires the whole rectangle to lie inside.
        var constraint = new Rectangle(0, 0, (int)sizeD.Width, (int)sizeD.Height);

        if (!constraint.Contains(pageRect))
        {
            ShowOverlayFor(field);
            return false;
        }

        field.SetPage(pageNumber);
        field.SetBounds(new RectangleD(pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height));
        // If the model keeps a width or height different from what was requested, the overlay is
        // rebuilt from the stored bounds so it matches the field.
        if (Math.Abs(pageRect.Width - field.GetBounds().Width) > 0.001 || Math.Abs(pageRect.Height - field.GetBounds().Height) > 0.001)
        {
            SignatureOverlay.Hide();
            ShowOverlayFor(field);
            return false;
        }
        UpdatePanelBackground(SignatureOverlay.GetInstance());
        Update();
        return true;
    }

    /// <summary>
    /// Same checks as ValidateOverlayMove for a typewriter box, except that the size check needs a
    /// width of at least 50 pixels and a text height above 1. A rejected move restores the box from
    /// its payload. An accepted one also sets the height used for the next box.
    /// </summary>
    private bool ValidateTypewriterBoxMove(bool checkSize, FieldLayout box)
    {
        if (box == null)
            return false;

        var pageNumber = GetPageNumberFromScreenPt(box.Location.X, box.Location.Y);
        if (pageNumber == -1)
        {
            var rect = GetScreenRect(box.GetPayload());
            box.SetBoundsAndShow(rect);
            return false;
        }

        if (checkSize && (box.Bounds.Width < 50 || box.GetTextSize().Height <= 1))
        {
            var rect = GetScreenRect(box.GetPayload());
            box.SetBoundsAndShow(rect);
            return false;
        }

        var sizeD = GetPageSize(pageNumber);
        var pageRect = ScreenToPageRect(pageNumber, box.Bounds);
        var constraint = new Rectangle(0, 0, (int)sizeD.Width, (int)sizeD.Height);

        if (!constraint.Contains(pageRect))
        {
            var rect = GetScreenRect(box.GetPayload());
            box.SetBoundsAndShow(rect);
            return false;
        }

        box.GetPayload().SetPage(pageNumber);
        box.GetPayload().SetBounds(new RectangleD(pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height));
        if (Math.Abs(pageRect.Width - box.GetPayload().GetBounds().Width) > 0.001 || Math.Abs(pageRect.Height - box.GetPayload().GetBounds().Height) > 0.001)
        {
            var rect = GetScreenRect(box.GetPayload());
            box.SetBoundsAndShow(rect);
            return false;
        }
        SetSelectedHeight(box.GetPayload().GetBounds().Height);
        UpdatePanelBackground(box);
        Update();
        return true;
    }

    /// <summary>
    /// Maps a rectangle given in the page's unrotated coordinates into its rotated frame using the
    /// page's own size. For example, on a 612 by 792 page rotated 90 degrees, (10, 20, 110, 70)
    /// becomes (792 - 70, 10, 792 - 20, 110) = (722, 10, 772, 110). Any other rotation value
    /// throws.
    /// </summary>
    public static Rect RotateRect(Page page, Rect rect)
    {
        var pageWidth = page.GetPageWidth();
        var pageHeight = page.GetPageHeight();
        switch (page.GetRotation())
        {
            case Page.Rotate.e_90:
                return new Rect(pageHeight - rect.y2, rect.x1, pageHeight - rect.y1, rect.x2);
            case Page.Rotate.e_180:
                return new Rect(pageWidth - rect.x2, pageHeight - rect.y2, pageWidth - rect.x1, pageHeight - rect.y1);
            case Page.Rotate.e_270:
                return new Rect(rect.y1, pageWidth - rect.x2, rect.y2, pageWidth - rect.x1);
            case Page.Rotate.e_0:
                return rect;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Renders one page at the given pixel width, with the height taken from the page's aspect
    /// ratio: a 612 by 792 page at width 600 gives (int)(1.294 × 600) = 776. The document lock is
    /// held during the render and released in finally. The caller owns the returned bitmap.
    /// </summary>
    public Bitmap RenderPage(int pageNumber, int width)
    {
        DocLock(true);
        try
        {
            var page = GetDoc().GetPage(pageNumber);
            using (var draw = new PDFDraw())
            {
                var ratio = page.GetPageHeight() / page.GetPageWidth();
                var height = (int)(ratio * width);
                draw.SetImageSize(width, height);
                return draw.GetBitmap(page);
            }
        }
        finally
        {
            DocUnlock();
        }
    }

    /// <summary>
    /// Keeps one rendered page at a time and renders again only when the page number or the width
    /// changes. The old bitmap is disposed on replacement, so callers must not keep a returned
    /// bitmap past a call for another page or width, and must not dispose it themselves.
    /// </summary>
    public Bitmap GetCachedBitmap(int pageNumber, int width)
    {
        lock (BitmapCache)
        {
            if (BitmapCache.Image == null || BitmapCache.PageNumber != pageNumber || BitmapCache.Width != width)
            {
                if (BitmapCache.Image != null)
                {
                    BitmapCache.Image.Dispose();
                    BitmapCache.Image = null;
                }
                BitmapCache.PageNumber = pageNumber;
                BitmapCache.Width = width;
                BitmapCache.Image = RenderPage(pageNumber, width);
            }
            return BitmapCache.Image;
        }
    }

    /// <summary>
    /// A sender that is not a FieldLayout becomes null, which ValidateTypewriterBoxMove rejects.
    /// </summary>
    private bool OnTypewriterBoxMoved(object sender, bool checkSize, SignatureFieldModel field)
    {
        return ValidateTypewriterBoxMove(checkSize, sender as FieldLayout);
    }

    /// <summary>
    /// regionSelected is raised after every check, whether or not the move was accepted, and the
    /// check's result is then returned to the overlay.
    /// </summary>
    private bool OnOverlayMoved(object sender, bool checkSize, SignatureFieldModel field)
    {
        var result = ValidateOverlayMove(checkSize, sender as SignatureOverlay, field);
        if (regionSelected != null)
            regionSelected.Invoke(sender, new ValueEventArgs<SignatureFieldModel>(field));
        return result;
    }

    /// <summary>
    /// Forwards double clicks on the overlay straight to itemDoubleClicked on the overlay's calling
    /// thread, unlike OnMouseDoubleClick, which uses a worker thread.
    /// </summary>
    private void OnOverlayDoubleClicked(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        if (itemDoubleClicked != null)
            itemDoubleClicked.Invoke(sender, e);
    }

    /// <summary>
    /// Forza la actualización de la interfaz de usuario del cursor de la sección, incluso si ya estaba presente debido a una firma vacía, etc.
    /// </summary>
    /// <param name="field"></param>
    private void ShowOverlayFor(SignatureFieldModel field)
    {
        // Hiding first makes Show reposition the overlay even when it is already showing this same
        // field.
        SignatureOverlay.Hide();
        var bounds = GetScreenRect(field);
        SignatureOverlay.Show(bounds, field);
    }

    /// <summary>
    /// Dibuja los campos de formulario del documento.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="filter"></param>
    /// <param name="outlineOnly"></param>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    private void DrawFormFields(Graphics graphics, Func<quateza.Sdk.Pdf.PdfForms.PdfForm, bool> filter, bool outlineOnly, int offsetX, int offsetY)
    {
        // Si no hay ningún campo que dibujar, nos vamos
        if (viewer.IsReadOnly() || viewer.GetDocumentFile().Options.GetFormsResult() == null || viewer.GetDocumentFile().Options.GetFormsResult().PdfForms == null)
            return;

        // One brush serves every field, while the pen is built per field because its color depends
        // on whether the field is required.
        using (var brush = new SolidBrush(formFieldFillColor))
        {
            // Recorremos los campos visibles y editables del documento pdf
            foreach (var form in viewer.GetDocumentFile().Options.GetFormsResult().PdfForms.Where(f => f != null && !f.IsReadonly && !f.IsHidden && (filter == null || filter(f))))
            {
                // Se añade un pincel para el borde externo de cada campo
                using (var pen = new Pen(form.IsRequired ? requiredFormFieldBorderColor : formFieldBorderColor, 1f))
                {
                    // Se indica el tipo de línea que se dibujará en cada campo
                    pen.DashStyle = DashStyle.Solid;

                    // Los botones de opción se dibujan como elipse y el resto de campos como rectángulo
                    var bounds = GetScreenRect(new RectangleD(form.Position.X, form.Position.Y, form.Size.Width, form.Size.Height), form.PageNumber);
                    // GetScreenRect gives control coordinates; the offsets move them into the
                    // target surface, and are zero when drawing straight onto the control.
                    bounds.X -= offsetX;
                    bounds.Y -= offsetY;
                    var radioButton = form as quateza.Sdk.Pdf.PdfForms.PdfFormRadioButton;
                    if (radioButton != null && !radioButton.HasCheckBoxAppearance)
                    {
                        if (!outlineOnly)
                            graphics.FillEllipse(brush, bounds);
                        graphics.DrawEllipse(pen, bounds);
                    }
                    else
                    {
                        if (!outlineOnly)
                            graphics.FillRectangle(brush, bounds);
                        graphics.DrawRectangle(pen, bounds);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Paint suspension affects only the overlays drawn in OnPaint; the base viewer keeps rendering
    /// pages.
    /// </summary>
    public bool IsPaintSuspended() => paintSuspended;

    public void SetPaintSuspended(bool suspended) => paintSuspended = suspended;

    public object GetPaintLock() => paintLock;

    private void SetPaintLock(object value) => paintLock = value;

    /// <summary>
    /// Actualización de la página de firma.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            base.OnPaint(e);
            lock (GetPaintLock())
            {
                if (IsPaintSuspended())
                    return;

                // Se actualizarían todos los campos de firma del documento
                DrawSignatureFields(e.Graphics, null, false, 0, 0);
                // Se actualizarían todas las líneas dibujadas a estilete en las correspondientes páginas del documento
                DrawInkStrokes(e.Graphics);
                // Se actualizarían los campos de formulario
                DrawFormFields(e.Graphics, null, false, 0, 0);
                if (typewriterBoxes != null)
                {
                    // Boxes that are being dragged or resized keep their own position, so
                    // repainting does not pull them away from the cursor.
                    foreach (var source in typewriterBoxes.Where(i => i != null && !i.IsInteracting()))
                    {
                        Rectangle bounds = GetScreenRect(source.GetPayload());
                        source.SetBoundsAndShow(bounds);
                    }
                }
                if (SignatureOverlay.IsVisible() && SignatureOverlay.GetInstance().GetPayload() != null && !SignatureOverlay.GetInstance().IsInteracting())
                {
                    var bounds = GetScreenRect(SignatureOverlay.GetInstance().GetPayload());
                    SignatureOverlay.GetInstance().SetBoundsAndShow(bounds);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378128229), ex);
        }
    }

    /// <summary>
    /// Dibuja los trazos a mano alzada de las páginas visibles del documento
    /// </summary>
    /// <param name="graphics"></param>
    private void DrawInkStrokes(Graphics graphics)
    {
        // Each page's strokes are drawn through that page's device transform, which maps the
        // stored page coordinates onto the screen, so strokes follow zoom and scroll. The pen
        // width is also scaled by that transform: width 1 at zoom 2 draws about 2 pixels. Saving
        // and restoring the Graphics state keeps the transform from affecting later drawing.
        if (InkStrokesByPage != null)
        {
            var pagePresentationMode = GetPagePresentationMode();
            var currentPage = GetCurrentPage();
            foreach (var path in InkStrokesByPage)
            {
                var key = path.Key;
                // Because && binds tighter than ||, single-page mode draws only the current page
                // and facing mode the current page and the next one. Every other presentation mode
                // draws strokes on all pages.
                if (pagePresentationMode == PagePresentationMode.e_single_page && key != currentPage || pagePresentationMode == PagePresentationMode.e_facing && key != currentPage && key != currentPage + 1)
                    continue;

                var state = graphics.Save();
                var deviceTransform = GetDeviceTransform(key);
                graphics.MultiplyTransform(deviceTransform);
                var value = path.Value;
                using (var pen = new Pen(GetHighlightColor(), GetStrokeWidth()))
                    foreach (var path2 in value)
                        graphics.DrawPath(pen, path2);
                graphics.Restore(state);
            }
        }
    }

    /// <summary>
    /// Dibuja los campos de firma de la página actual y sus contiguas,
    /// con colores según estén firmados, seleccionados o sean requeridos.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="filter"></param>
    /// <param name="outlineOnly"></param>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    private void DrawSignatureFields(Graphics graphics, Func<SignatureFieldModel, bool> filter, bool outlineOnly, int offsetX, int offsetY)
    {
        // Draws only fields on the current page or the pages right before and after it. The field
        // the overlay is being dragged or resized for is skipped because the overlay shows it. A
        // field whose rectangle cannot be computed or drawn is skipped and the rest still draw.
        foreach (var field in viewer.GetDocumentFile().AllSignatures.Where(f => filter == null || filter(f)))
        {
            if (field.GetPage() >= GetCurrentPage() - 1 && field.GetPage() <= GetCurrentPage() + 1)
            {
                var isOverlayField = SignatureOverlay.IsVisible() && SignatureOverlay.GetInstance().GetPayload() == field;
                if (isOverlayField && SignatureOverlay.GetInstance().IsInteracting())
                    continue;

                try
                {
                    var bounds = GetScreenRect(field);
                    // Shrinking by one pixel keeps the outline inside the field, since
                    // DrawRectangle covers width + 1 by height + 1 pixels.
                    bounds = new Rectangle(bounds.X - offsetX, bounds.Y - offsetY, bounds.Width - 1, bounds.Height - 1);
                    var boundsColor = field.IsSigned() ? signedFieldFillColor : unsignedFieldFillColor;
                    // Priority for the border color: signed, then the overlay's field, then
                    // required, then unsigned. For example, an unsigned required field under the
                    // overlay gets the selected color.
                    var boundLineColor = field.IsSigned() ? signedFieldBorderColor : isOverlayField ? selectedFieldBorderColor : field.IsFieldRequired() ? requiredFieldBorderColor : unsignedFieldBorderColor;
                    if (!outlineOnly)
                    {
                        using (var brush = new SolidBrush(boundsColor))
                            graphics.FillRectangle(brush, bounds);
                    }
                    using (var pen = new Pen(boundLineColor, 2))
                    {
                        pen.DashStyle = field.IsFieldRequired() ? DashStyle.Solid : DashStyle.Dash;
                        pen.Alignment = PenAlignment.Inset;
                        graphics.DrawRectangle(pen, bounds);
                    }
                    if (!field.IsSigned() && !outlineOnly)
                        WatermarkRenderer.DrawWatermark(graphics, bounds);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Uses the field's stored bounds and page.
    /// </summary>
    public Rectangle GetScreenRect(SignatureFieldModel field)
    {
        return GetScreenRect(field.GetBounds(), field.GetPage());
    }

    /// <summary>
    /// The size is scaled only by zoom and truncated: 100 by 50 points at zoom 1.5 gives 150 by 75
    /// pixels. The position comes from GetScreenPoint.
    /// </summary>
    public Rectangle GetScreenRect(RectangleD rect, int pageNumber)
    {
        double zoom = GetZoom();
        Point point = GetScreenPoint(rect, pageNumber);
        int width = (int)((double)rect.Width * zoom);
        int height = (int)((double)rect.Height * zoom);
        return new Rectangle(point.X, point.Y, width, height);
    }

    /// <summary>
    /// Posición de cada campo de firma, en función de el número de página en el que se encuentra.
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="pageNumber"></param>
    /// <returns></returns>
    public Point GetScreenPoint(RectangleD rect, int pageNumber)
    {
        double x = 0.0;
        double y = 0.0;
        PageInfo info = GetPageInfo(pageNumber);
        SizeD sizeD = info.GetSize();
        if (info.GetRotation() == Page.Rotate.e_0)
        {
            x = rect.X + info.GetCropX();
            y = rect.Y + rect.Height + info.GetCropY();
        }
        else if (info.GetRotation() == Page.Rotate.e_90)
        {
            x = sizeD.Height - rect.Y - rect.Height - info.GetCropX();
            y = rect.X + info.GetCropY();
        }
        else if (info.GetRotation() == Page.Rotate.e_180)
        {
            x = sizeD.Width - rect.X;
            y = sizeD.Height - rect.Y - rect.Height;
        }
        else if (info.GetRotation() == Page.Rotate.e_270)
        {
            x = rect.Y + rect.Height;
            y = sizeD.Width - rect.X;
        }
        ConvPagePtToScreenPt(ref x, ref y, pageNumber);
        return new Point((int)Math.Floor(x), (int)Math.Floor(y));
    }

    public Point GetScreenPoint(SignatureFieldModel field)
    {
        return GetScreenPoint(field.GetBounds(), field.GetPage());
    }

    /// <summary>
    /// Converts one screen point through the inverted device transform and builds a page rectangle
    /// of the given width and height from it, following the same rotation cases as ScreenToPageRect
    /// but without measuring extents. An unknown rotation returns an empty rectangle.
    /// </summary>
    public Rectangle PointToPageRect(int pageNumber, Point location, int width, int height)
    {
        Matrix deviceTransform = GetDeviceTransform(pageNumber);
        deviceTransform.Invert();

        var points = new Point[]
        {
            new Point(location.X, location.Y)
        };
        deviceTransform.TransformPoints(points);
        PageInfo info = GetPageInfo(pageNumber);
        SizeD sizeD = info.GetSize();
        Rectangle result;
        switch (info.GetRotation())
        {
        case Page.Rotate.e_0:
            result = new Rectangle(points[0].Y - (int)info.GetCropX(), points[0].X - height - (int)info.GetCropY(), width, height);
            break;
        case Page.Rotate.e_90:
            result = new Rectangle(points[0].X - (int)info.GetCropY(), (int)(sizeD.Height - points[0].Y - height) + (int)info.GetCropX(), width, height);
            break;
        case Page.Rotate.e_180:
            result = new Rectangle((int)((double)sizeD.Width - (double)points[0].Y), (int)((double)sizeD.Height - (double)points[0].X - (double)height), width, height);
            break;
        case Page.Rotate.e_270:
            result = new Rectangle((int)((double)sizeD.Width - (double)points[0].X), points[0].Y - height, width, height);
            break;
        default:
            result = default(Rectangle);
            break;
        }
        return result;
    }

    /// <summary>
    /// Converts a screen rectangle back to page coordinates with a lower-left origin by pushing its
    /// two corners through the inverted device transform. At rotation 0 the page X is the
    /// transformed Y minus the crop X, and the page Y is the transformed X minus the height extent
    /// minus the crop Y. The points are integers, so results are whole points. An unknown rotation
    /// returns an empty rectangle.
    /// </summary>
    public Rectangle ScreenToPageRect(int pageNumber, Rectangle rect)
    {
        Matrix deviceTransform = GetDeviceTransform(pageNumber);
        deviceTransform.Invert();
        var points = new Point[]
        {
            new Point(rect.X, rect.Y),
            new Point(rect.X + rect.Width, rect.Y + rect.Height)
        };
        deviceTransform.TransformPoints(points);
        // extentY is the page-space extent along transformed Y and extentX along transformed X. Their
        // roles as width and height swap with rotation.
        int extentY = Math.Abs(points[1].Y - points[0].Y);
        int extentX = Math.Abs(points[1].X - points[0].X);
        PageInfo info = GetPageInfo(pageNumber);
        SizeD sizeD = info.GetSize();
        Rectangle result;
        switch (info.GetRotation())
        {
        case Page.Rotate.e_0:
            result = new Rectangle(points[0].Y - (int)info.GetCropX(), points[0].X - extentX - (int)info.GetCropY(), extentY, extentX);
            break;
        case Page.Rotate.e_90:
            result = new Rectangle(points[0].X - (int)info.GetCropY(), (int)(sizeD.Height - points[0].Y - extentY) + (int)info.GetCropX(), extentX, extentY);
            break;
        case Page.Rotate.e_180:
            result = new Rectangle((int)((double)sizeD.Width - (double)points[0].Y), (int)((double)sizeD.Height - (double)points[0].X - (double)extentX), extentY, extentX);
            break;
        case Page.Rotate.e_270:
            result = new Rectangle((int)((double)sizeD.Width - (double)points[0].X), points[0].Y - extentY, extentX, extentY);
            break;
        default:
            result = default(Rectangle);
            break;
        }
        return result;
    }

    /// <summary>
    /// Searches every signature field on every page. The first unsigned field under the point wins
    /// at once; if only signed fields are hit, the first of those is returned; with no hit the
    /// result is null.
    /// </summary>
    internal SignatureFieldModel HitTestElement(Point location)
    {
        SignatureFieldModel signedHit = null;
        foreach (var field in viewer.GetDocumentFile().AllSignatures)
        {
            if (GetScreenRect(field).Contains(location))
            {
                if (!field.IsSigned())
                    return field;
                if (signedHit == null)
                    signedHit = field;
            }
        }
        return signedHit;
    }

    /// <summary>
    /// Quita el cuadro de texto que se ha cerrado.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnTypewriterBoxClosed(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        var box = sender as FieldLayout;
        if (box == null || box.GetParentControl() == null)
            return;

        box.GetParentControl().Controls.Remove(box);
        typewriterBoxes.Remove(box);
    }

    // Scrolls the view so that the given canvas point is at its top left.
    public void OnScroll(int x, int y)
    {
        SetHScrollPos(x);
        SetVScrollPos(y);
    }

    /// <summary>
    /// Applies the enablement manager only to this control's own field context menu, not to the
    /// overlay's menu.
    /// </summary>
    public void SetContextMenuTarget(ControlEnablementManager manager)
    {
        contextMenu.SetPermissions(manager);
    }
}
