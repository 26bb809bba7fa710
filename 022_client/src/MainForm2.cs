/*
 * Builds the main document window: the constructor wires up the designer-created controls,
 * localizes their texts and tooltips through Translator with keys taken from StringResolver, and
 * reads skin images and configuration flags that decide which toolbar parts and layout rows
 * appear. A colour and level picker hosted in a drop-down feeds page colour and zoom factor into
 * the PdfViewer, both on every change and once at startup, so the viewer starts in step with the
 * picker. The passed-in file path and file list are only stored in readonly fields here; loading
 * work is left to the Shown handler and to a BackgroundWorker whose handlers are attached in the
 * constructor. Dragging over the form is accepted only while the open-file control is enabled and
 * the first dropped path exists and has the expected ending.
 */
using System;
using System.Management;
using log4net;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using quateza.client.Classes;

internal sealed partial class MainForm2 : BaseForm {
   /// <summary>
   /// Argument a goes to BaseForm and is also asked for its activation result, which adds the trial
   /// suffix to the title; b and g are kept as InitialFilePath and InitialFiles.
   /// InitializeComponent must run before any control is touched, because the control fields stay
   /// null until it creates them.
   /// </summary>
   public MainForm2(PendingRequest a, String b, String[] g) : base(a) {
      log.Debug(StringResolver.GetString(-378091872));
      InitializeComponent();
      // Both widths are read straight from the designer's column styles before ApplyLayout runs
      // further down, and the int cast truncates, so a designed width of 180.6 is stored as 180.
      CollapsedWidth = (int)LayoutPanel.ColumnStyles[0].Width;
      ExpandedWidth = (int)LayoutPanel.ColumnStyles[1].Width;
      // Captured once into a readonly field, so later resizing of ContentContainer does not change
      // gridWidth.
      gridWidth = ContentContainer.Width;
      // Together these settings allow one selection only, and that file and its folder must
      // already exist; name validation is switched off.
      openFileDialog.ValidateNames = false;
      openFileDialog.CheckFileExists = true;
      openFileDialog.CheckPathExists = true;
      openFileDialog.Multiselect = false;
      ApplyToolbarState();
      SignatureTree.RightToLeft = RightToLeft.Inherit;
      // With RightToLeft set to Inherit, the getter returns the parent's effective value, so the
      // tree mirrors its layout only when that value resolves to Yes.
      SignatureTree.RightToLeftLayout = (SignatureTree.RightToLeft == RightToLeft.Yes);
      editMode.DropDownMenu = colorPickerMenu;
      // Both handlers ignore sender and read the picker's current value, so whichever control
      // raised the event, the viewer gets the latest colour or level.
      colorPickerMenu.GetHostedControl().AddSelectedColorChanged(delegate (Object sender, EventArgs e) {
         DocumentView.SetPageColor(colorPickerMenu.GetHostedControl().GetSelectedColor());
      });
      colorPickerMenu.GetHostedControl().AddSelectedLevelChanged(delegate (Object sender, EventArgs e) {
         DocumentView.SetZoomFactor(colorPickerMenu.GetHostedControl().GetLevel());
      });
      // The change events fire only on later changes, so the current colour and level are pushed
      // once here; without these two calls the viewer would keep its own defaults until the user
      // first touches the picker.
      DocumentView.SetPageColor(colorPickerMenu.GetHostedControl().GetSelectedColor());
      DocumentView.SetZoomFactor(colorPickerMenu.GetHostedControl().GetLevel());
      editMode.SetActive(false);
      // The undo button and the refresh menu item share one MouseDown handler.
      undoButton.MouseDown += OnLeftMouseDown;
      refreshMenuItem.MouseDown += OnLeftMouseDown;
      // Each tooltip and caption is looked up by a pair of keys, a common first key plus a
      // per-control second key; the zoom and page navigation buttons use a different first key
      // from the document actions.
      toolTip.SetToolTip(openFileButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093235)));
      toolTip.SetToolTip(copySignButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093232)));
      toolTip.SetToolTip(pasteSignButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093194)));
      toolTip.SetToolTip(undoButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093291)));
      toolTip.SetToolTip(saveFileButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093254)));
      toolTip.SetToolTip(saveButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093089)));
      toolTip.SetToolTip(openDocumentButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093086)));
      toolTip.SetToolTip(signingSequenceButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093182)));
      toolTip.SetToolTip(discardButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093147)));
      toolTip.SetToolTip(attachFileButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093492)));
      toolTip.SetToolTip(zoomInButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093477)));
      toolTip.SetToolTip(zoomOutButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093443)));
      toolTip.SetToolTip(singlePageButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093561)));
      toolTip.SetToolTip(fitWidthButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093525)));
      toolTip.SetToolTip(previousPageButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093362)));
      toolTip.SetToolTip(nextPageButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093359)));
      toolTip.SetToolTip(lastPageButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093324)));
      toolTip.SetToolTip(firstPageButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093409)));
      toolTip.SetToolTip(rotatePagesButton, Translator.Translate(StringResolver.GetString(-378127581), StringResolver.GetString(-378093405)));
      toolTip.SetToolTip(editMode, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092730)));
      toolTip.SetToolTip(textAnnotationButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092691)));
      licenseMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092684));
      enrollmentMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092794));
      // This caption is the only one here that uses the single-key overload of Translate.
      closePdfMenuItem.Text = Translator.Translate(StringResolver.GetString(-378092777));
      settingsMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092766));
      refreshMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092596));
      logFileMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092583));
      openLinkMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092565));
      toolTip.SetToolTip(issueReportButton, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092549)));
      openFileButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092642));
      saveFileButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092631));
      saveButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092618));
      undoButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092991));
      signingSequenceButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092946));
      copySignButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092935));
      pasteSignButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093049));
      editMode.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378093010));
      textAnnotationButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092995));
      securityMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092852));
      attachFileButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092840));
      passwordProtectMenuItem.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092817));
      discardButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092802));
      openDocumentButton.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092915));
      bigLeftButtonTextLabel.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092907));
      leftButtonTextLabel.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092867));
      // A missing setting (null) counts as allowed. Only a present setting whose Value_AsBool is
      // false makes canOpen false.
      bool canOpen = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__naf360cd32634503095855556() == null || AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__naf360cd32634503095855556().Value_AsBool;
      // The enrollment menu item needs all three conditions at once: opening allowed, the second flag
      // off, and the global check returning true.
      enrollmentMenuItem.Enabled = canOpen && !AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__na5e543258a342289d19ab625().Value_AsBool && AppConfiguration.GlobalConfig.HasSigningCertificate();
      // Each image is looked up by key with null as the fallback, so any of these six fields can
      // be null when the skin lacks that entry.
      ReadyImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090170), null);
      ConnectedImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090139), null);
      DisconnectedImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090225), null);
      MouseImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090198), null);
      TabletImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090185), null);
      PadImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090025), null);
      // The first custom button's caption comes straight from configuration and is not translated.
      customAction1Button.Text = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__n11342109020b72157b1bed41().__n9d0f2f30a38643cb4403fe88().Value;
      // A custom action counts as configured only when its string value has at least one
      // character; an empty string removes the button below.
      bool hasCustomAction2 = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__ndd415c87338a4c82723cabdf().__n336667d49524174137fd9036().Value.Length > 0;
      bool hasCustomAction1 = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__n11342109020b72157b1bed41().__n336667d49524174137fd9036().Value.Length > 0;
      if (!hasCustomAction1) {
         // Besides removing the button, column 4 is switched to an absolute width of 0 so the
         // toolbar leaves no empty gap where the button was.
         customAction1Button.Parent.Controls.Remove(customAction1Button);
         topToolbarLayout.ColumnStyles[4].SizeType = SizeType.Absolute;
         topToolbarLayout.ColumnStyles[4].Width = 0;
      }
      if (!hasCustomAction2) {
         // Only the button is removed here; column 4 of topToolbarLayout is collapsed to zero width when
         // the first custom action button is missing, so when the second one is missing its slot
         // keeps whatever column width the layout gives it.
         customAction2Button.Parent.Controls.Remove(customAction2Button);
      }
      // Five images are added in a fixed order, so they sit at indexes 0 to 4 and any code that
      // picks tree images by index depends on this order. ItemHeight 24 matches the 24×24 image
      // size so rows fit their icons.
      SignatureTree.ImageList = new ImageList() {
         ImageSize = new Size(24, 24),
         ColorDepth = ColorDepth.Depth32Bit
      };
      SignatureTree.ImageList.Images.Add(SkinDocument.GetImageOrDefault(StringResolver.GetString(-378089992), null));
      SignatureTree.ImageList.Images.Add(SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090092), null));
      SignatureTree.ImageList.Images.Add(SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090055), null));
      SignatureTree.ImageList.Images.Add(SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090408), null));
      SignatureTree.ImageList.Images.Add(SkinDocument.GetImageOrDefault(StringResolver.GetString(-378090370), null));
      SignatureTree.ItemHeight = 24;
      // The font family name comes from StringResolver; the size is 9.25 points.
      SignatureTree.Font = new Font(StringResolver.GetString(-378131058), (float)9.25, FontStyle.Regular);
      InitialFilePath = b;
      InitialFiles = g;
      // BaseTitle is static, so this assignment replaces the shared value each time a form is
      // built; the += steps then append to that fresh value, and titles do not pile up across
      // instances. Example: the translated name, then the separator string, then the trial suffix
      // only when the activation result is Trial.
      BaseTitle = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378131266));
      BaseTitle += StringResolver.GetString(-378137893);
      if (a.GetDataItem() == ActivationResult.Trial) {
         BaseTitle += Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378090494));
      }
      Text = BaseTitle;
      // The format string gets Environment.NewLine as argument 0 and the version string as
      // argument 1.
      versionLabel.Text = string.Format(StringResolver.GetString(-378090477), Environment.NewLine, AppConfiguration.GetVersionString());
      ApplyLayout();
      // When this flag is set, the first three layout rows get height 0 so their contents are
      // hidden while the controls stay in place.
      if (AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__nb73a7868510644bac75bb333().Value_AsBool) {
         LayoutPanel.RowStyles[0].Height = 0;
         LayoutPanel.RowStyles[1].Height = 0;
         LayoutPanel.RowStyles[2].Height = 0;
      }
      // When this flag is set, the context menu button is hidden rather than removed.
      if (AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__nd2a519636f9fb41c22163bab().Value_AsBool) {
         contextMenuButton.Visible = false;
      }
      // HandleLoad runs on Shown, after the window has first been displayed, not while the
      // constructor is running.
      Shown += HandleLoad;
      DocumentView.AddSignatureAddedHandler(OnViewerSignatureAdded);
      DocumentView.AddSignatureChangedHandler(OnViewerSignatureChanged);
      // A single BackgroundWorker instance serves this work; BackgroundWorker throws if
      // RunWorkerAsync is called while it is still busy, so only one run can be active at a time.
      SaveWorker.DoWork += DoBackgroundOpen;
      SaveWorker.RunWorkerCompleted += OnOpenCompleted;
      // AllowDrop must be true, otherwise Windows Forms raises neither DragEnter nor DragDrop on
      // the form.
      AllowDrop = true;
      DragDrop += OnFileDropped;
      // Effect starts at None and becomes Link only if every check passes, so any failure path
      // leaves the drop refused. Only files[0] is examined; its name is trimmed and lower-cased
      // before the suffix test, so "Doc.PDF " style casing and padding still match a lower-case
      // suffix.
      DragEnter += delegate (Object sender, DragEventArgs e) {
         try {
            e.Effect = DragDropEffects.None;
            if (EnablementManager.GetControlEnabled(ControlEnablementManager.ControlType.OpenFile)) {
               // Errors while reading the dropped data, such as a cast failure when the data is
               // not a string array, are caught here and leave Effect at None without logging.
               // Errors outside this block are logged.
               try {
                  String[] files = (String[])e.Data.GetData(DataFormats.FileDrop);
                  if (files != null && files.Length > 0) {
                     if (!String.IsNullOrEmpty(files[0]) && File.Exists(files[0]) && files[0].Trim().ToLower().EndsWith(StringResolver.GetString(-378111622))) {
                        e.Effect = DragDropEffects.Link;
                     }
                  }
               } catch {
               }
            }
         } catch (Exception ex) {
            log.Error(StringResolver.GetString(-378085290), ex);
         }
      };
      // ResetView is called last, after every handler is attached and the layout has been applied.
      ResetView();
   }

   /// <summary>
   /// One static logger is shared by all instances; its name comes from StringResolver.
   /// </summary>
   private static readonly log4net.ILog log = log4net.LogManager.GetLogger(StringResolver.GetString(-378140970));
   /// <summary>
   /// This static initial value is used only until a constructor overwrites it.
   /// </summary>
   private static String BaseTitle = StringResolver.GetString(-378141305);

   private ToolTip toolTip;
   private OpenFileDialog openFileDialog;
   private SaveFileDialog saveFileDialog;
   private PdfViewer DocumentView;
   private HoverImageLabel statusLabel;
   private SignatureTreeView SignatureTree;
   private ActionMenu contextMenu;
   private ToolStripMenuItem enrollmentMenuItem;
   private ToolStripMenuItem settingsMenuItem;
   private ToolStripMenuItem refreshMenuItem;
   private ToolStripMenuItem logFileMenuItem;
   private ColumnLayout topToolbarLayout;
   private ColumnLayout LayoutPanel;
   private HoverImageLabel versionLabel;
   private ImagePanel topStripePanel;
   private ImagePanel dividingLine;
   private ImagePanel logoPanel;
   private ImagePanel naviButtonPanel;
   private ImagePanel topDividingLine;
   private ImagePanel contentFrame;
   private StateImageButton openFileButton;
   private StateImageButton saveFileButton;
   private StateImageButton saveButton;
   private StateImageButton undoButton;
   private StateImageButton copySignButton;
   private StateImageButton pasteSignButton;
   private StateImageButton textAnnotationButton;
   private StateImageButton attachFileButton;
   private StateImageButton openDocumentButton;
   private StateImageButton discardButton;
   private StateImageButton signingSequenceButton;
   private DropDownImageButton contextMenuButton;
   private StatefulImageButton editMode;
   private StateImageButton UserConfigPanel;
   private StateImageButton UserConfigNotice;
   private StateImageButton issueReportButton;
   private HoverImageLabel DeviceLabel;
   private ImagePanel bigLeftButtonTextShadow;
   private ImagePanel naviButtonDescPanel;
   private ImagePanel bigLeftButtonTextPanel;
   private ImagePanel leftButtonTextPanel;
   private HoverImageLabel bigLeftButtonTextLabel;
   private ImagePanel bigLeftButtonTextHover;
   private ImagePanel leftButtonTextHover;
   private HoverImageLabel leftButtonTextLabel;
   private ToolStripMenuItem closePdfMenuItem;
   private ImagePanel treeContainer;
   private ImagePanel contentPanel;
   private StyledFlowPanel ContentContainer;
   private StateImageButton firstPageButton;
   private StateImageButton previousPageButton;
   private StateImageButton nextPageButton;
   private StateImageButton lastPageButton;
   private StateImageButton fitWidthButton;
   private StateImageButton singlePageButton;
   private StateImageButton zoomOutButton;
   private StateImageButton zoomInButton;
   private StateImageButton rotatePagesButton;
   private ColumnLayout toolLayout;
   private BorderedTextBox pageNumberBox;
   private StateImageButton customAction2Button;
   private ImagePanel deviceStatusPanel;
   private ImagePanel DevicePicture;
   private ToolStripMenuItem securityMenuItem;
   private ToolStripMenuItem passwordProtectMenuItem;
   private ColumnLayout topToolbarWrapper;
   private ImagePanel docPanelToolbar;
   private ImagePanel signPanelToolbar;
   private ImagePanel leftButtonShadow;
   private ImagePanel statusLeftPanel2;
   private ImagePanel PreviewPicture;
   private ToolStripMenuItem licenseMenuItem;
   private StateImageButton customAction1Button;
   private ToolStripMenuItem openLinkMenuItem;
   /// <summary>
   /// Set once in the constructor from the designer's column styles and never changed afterwards.
   /// </summary>
   private readonly int CollapsedWidth;
   private readonly int ExpandedWidth;
   private readonly int gridWidth;
   /// <summary>
   /// No value is assigned in the constructor, so it starts at the type's default.
   /// </summary>
   private SignTaskHandler.TaskStatusInfo CurrentStatus;
   /// <summary>
   /// These images come from the skin in the constructor and can be null when the skin has no entry
   /// for their key.
   /// </summary>
   private readonly Image ConnectedImage;
   private readonly Image ReadyImage;
   private readonly Image DisconnectedImage;
   private readonly Image MouseImage;
   private readonly Image TabletImage;
   private readonly Image PadImage;

   private IContainer components = null;
   /// <summary>
   /// Set from the constructor arguments b and g; the null initializers are replaced on every
   /// construction.
   /// </summary>
   private readonly String InitialFilePath = null;
   private readonly String[] InitialFiles = null;
   /// <summary>
   /// Consulted in DragEnter to decide whether opening a file is currently allowed.
   /// </summary>
   private readonly ControlEnablementManager EnablementManager = new ControlEnablementManager();
   /// <summary>
   /// Created at field initialization, before the constructor body runs, so it already exists when
   /// it is assigned as editMode's drop-down and its events are hooked.
   /// </summary>
   private readonly HostedControlToolStrip colorPickerMenu = new HostedControlToolStrip();
   /// <summary>
   /// Starts as null.
   /// </summary>
   private PdfViewer.ViewState SavedViewState = null;
   /// <summary>
   /// Both flags start as false.
   /// </summary>
   private bool fitWidthButtonEnabled = false;
   private bool singlePageButtonEnabled = false;
   /// <summary>
   /// Created with the form; its DoWork and RunWorkerCompleted handlers are attached in the
   /// constructor.
   /// </summary>
   private readonly BackgroundWorker SaveWorker = new BackgroundWorker();
   /// <summary>
   /// Volatile, so a write from one thread is visible to reads on other threads without stale
   /// cached values.
   /// </summary>
   private volatile bool isBusy = false;

   /// <summary>
   /// The standard dispose pattern: the designer's components container is disposed only on an
   /// explicit Dispose (disposing true) and only if it was created. The base call always runs.
   /// </summary>
   protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
         components.Dispose();
      }
      base.Dispose(disposing);
   }
}
