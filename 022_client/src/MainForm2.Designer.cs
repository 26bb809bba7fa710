internal sealed partial class MainForm2 : BaseForm
{
	private void InitializeComponent()
	{
		   this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.topToolbarLayout = new ColumnLayout();
            this.customAction1Button = new StateImageButton();
            this.editMode = new StatefulImageButton();
            this.discardButton = new StateImageButton();
            this.signingSequenceButton = new StateImageButton();
            this.undoButton = new StateImageButton();
            this.openDocumentButton = new StateImageButton();
            this.openFileButton = new StateImageButton();
            this.attachFileButton = new StateImageButton();
            this.saveButton = new StateImageButton();
            this.saveFileButton = new StateImageButton();
            this.textAnnotationButton = new StateImageButton();
            this.copySignButton = new StateImageButton();
            this.pasteSignButton = new StateImageButton();
            this.DocumentView = new PdfViewer();
            this.versionLabel = new HoverImageLabel();
            this.SignatureTree = new SignatureTreeView();
            this.statusLabel = new HoverImageLabel();
            this.contextMenu = new ActionMenu(this.components);
            this.closePdfMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.securityMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.passwordProtectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enrollmentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLinkMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LayoutPanel = new ColumnLayout();
            this.PreviewPicture = new ImagePanel();
            this.statusLeftPanel2 = new ImagePanel();
            this.topToolbarWrapper = new ColumnLayout();
            this.signPanelToolbar = new ImagePanel();
            this.docPanelToolbar = new ImagePanel();
            this.leftButtonShadow = new ImagePanel();
            this.deviceStatusPanel = new ImagePanel();
            this.DeviceLabel = new HoverImageLabel();
            this.DevicePicture = new ImagePanel();
            this.toolLayout = new ColumnLayout();
            this.rotatePagesButton = new StateImageButton();
            this.firstPageButton = new StateImageButton();
            this.previousPageButton = new StateImageButton();
            this.zoomInButton = new StateImageButton();
            this.issueReportButton = new StateImageButton();
            this.zoomOutButton = new StateImageButton();
            this.singlePageButton = new StateImageButton();
            this.fitWidthButton = new StateImageButton();
            this.lastPageButton = new StateImageButton();
            this.nextPageButton = new StateImageButton();
            this.pageNumberBox = new BorderedTextBox();
            this.customAction2Button = new StateImageButton();
            this.bigLeftButtonTextShadow = new ImagePanel();
            this.treeContainer = new ImagePanel();
            this.contentPanel = new ImagePanel();
            this.ContentContainer = new StyledFlowPanel();
            this.contextMenuButton = new DropDownImageButton();
            this.contentFrame = new ImagePanel();
            this.topStripePanel = new ImagePanel();
            this.dividingLine = new ImagePanel();
            this.logoPanel = new ImagePanel();
            this.naviButtonPanel = new ImagePanel();
            this.topDividingLine = new ImagePanel();
            this.UserConfigPanel = new StateImageButton();
            this.naviButtonDescPanel = new ImagePanel();
            this.UserConfigNotice = new StateImageButton();
            this.bigLeftButtonTextPanel = new ImagePanel();
            this.bigLeftButtonTextHover = new ImagePanel();
            this.bigLeftButtonTextLabel = new HoverImageLabel();
            this.leftButtonTextPanel = new ImagePanel();
            this.leftButtonTextLabel = new HoverImageLabel();
            this.leftButtonTextHover = new ImagePanel();
            this.topToolbarLayout.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.LayoutPanel.SuspendLayout();
            this.topToolbarWrapper.SuspendLayout();
            this.deviceStatusPanel.SuspendLayout();
            this.toolLayout.SuspendLayout();
            this.treeContainer.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.naviButtonDescPanel.SuspendLayout();
            this.bigLeftButtonTextPanel.SuspendLayout();
            this.leftButtonTextPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 2200;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "AllFiles|*.*";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.CheckPathExists = false;
            this.saveFileDialog.Filter = "AllFiles|*.*";
            this.saveFileDialog.OverwritePrompt = false;
            // 
            // topToolbarLayout
            // 
            this.topToolbarLayout.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.topToolbarLayout.AutoSize = true;
            this.topToolbarLayout.BackColor = SkinDocument.White;
            this.topToolbarLayout.SetBackColorKey("TopToolBar");
            this.topToolbarLayout.ColumnCount = 16;
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.topToolbarLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.topToolbarLayout.Controls.Add(this.openFileButton, 0, 0);
            this.topToolbarLayout.Controls.Add(this.saveFileButton, 1, 0);
            this.topToolbarLayout.Controls.Add(this.saveButton, 2, 0);
            this.topToolbarLayout.Controls.Add(this.undoButton, 3, 0);
            this.topToolbarLayout.Controls.Add(this.customAction1Button, 4, 0);
            this.topToolbarLayout.Controls.Add(this.signingSequenceButton, 6, 0);
            this.topToolbarLayout.Controls.Add(this.copySignButton, 8, 0);
            this.topToolbarLayout.Controls.Add(this.pasteSignButton, 9, 0);
            this.topToolbarLayout.Controls.Add(this.textAnnotationButton, 10, 0);
            this.topToolbarLayout.Controls.Add(this.editMode, 11, 0);
            this.topToolbarLayout.Controls.Add(this.attachFileButton, 12, 0);
            this.topToolbarLayout.Controls.Add(this.openDocumentButton, 13, 0);
            this.topToolbarLayout.Controls.Add(this.discardButton, 15, 0);
            this.topToolbarLayout.ForeColor = SkinDocument.Ink;
            this.topToolbarLayout.SetForeColorKey("LeftToRight");
            this.topToolbarLayout.Location = new System.Drawing.Point(88, 0);
            this.topToolbarLayout.Margin = new System.Windows.Forms.Padding(0);
            this.topToolbarLayout.Name = "TopToolbarLayout";
            this.topToolbarLayout.RowCount = 1;
            this.topToolbarLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.topToolbarLayout.Size = new System.Drawing.Size(875, 75);
            this.topToolbarLayout.TabIndex = 30;
            // 
            // customAction1Button
            // 
            this.customAction1Button.BackColor = SkinDocument.White;
            this.customAction1Button.SetNormalCaption("TopToolBar");
            this.customAction1Button.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonScan.Image"))));
            this.customAction1Button.SetCheckedCaption("TopButtonScan");
            this.customAction1Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customAction1Button.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonScan.ImageOver"))));
            this.customAction1Button.SetFocusCaption("TopButtonScan_ImageOver");
            this.customAction1Button.Location = new System.Drawing.Point(240, 0);
            this.customAction1Button.Margin = new System.Windows.Forms.Padding(0);
            this.customAction1Button.Name = "TopButtonScan";
            this.customAction1Button.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonScan.ImageOverToDisabled"))));
            this.customAction1Button.SetDisabledCaption("TopButtonScan_ImageOverToDisabled");
            this.customAction1Button.Size = new System.Drawing.Size(65, 75);
            this.customAction1Button.TabIndex = 35;
            this.customAction1Button.Text = "Scan";
            this.customAction1Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.customAction1Button.SetDisabledTextColor(SkinDocument.Silver);
            this.customAction1Button.SetPressedCaption("TimelessBitmap16pt");
            this.customAction1Button.SetNormalTextColor(SkinDocument.Ink);
            this.customAction1Button.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.customAction1Button.UseVisualStyleBackColor = false;
            this.customAction1Button.Click += new System.EventHandler((a, b) =>
				{
					this.CommitPendingEdits(false);
					AppConfigFile.AppConfigSection.ServiceSettings.EndpointSettings endpoint = AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetEndpointSettings();
					this.RunWithStatus(endpoint.GetNode5().Value, endpoint.GetNode6().Value, endpoint.GetNode3().Value, endpoint.GetNode4().Value_AsBool, endpoint.GetNode7().Value);
				});
            // 
            // editMode
            // 
            this.editMode.BackColor = SkinDocument.White;
            this.editMode.SetNormalCaption("TopToolBar");
            this.editMode.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonPrint.Image"))));
            this.editMode.SetCheckedCaption("TopButtonPrint");
            this.editMode.SetSuppressDropDown(false);
            this.editMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editMode.SetDropDownBelow(true);
            this.editMode.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonPrint.ImageOver"))));
            this.editMode.SetFocusCaption("TopButtonPrint_ImageOver");
            this.editMode.Location = new System.Drawing.Point(570, 0);
            this.editMode.Margin = new System.Windows.Forms.Padding(0);
            this.editMode.DropDownMenu = null;
            this.editMode.Name = "TopButtonPrint";
            this.editMode.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonPrint.ImageOverToDisabled"))));
            this.editMode.SetDisabledCaption("TopButtonPrint_ImageOverToDisabled");
            this.editMode.Size = new System.Drawing.Size(65, 75);
            this.editMode.TabIndex = 12;
            this.editMode.Text = "Print";
            this.editMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editMode.SetDisabledTextColor(SkinDocument.Silver);
            this.editMode.SetPressedCaption("TimelessBitmap16pt");
            this.editMode.SetNormalTextColor(SkinDocument.Ink);
            this.editMode.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.editMode.SetActive(false);
            this.editMode.UseVisualStyleBackColor = false;
            this.editMode.Click += new System.EventHandler(this.OnApplyClicked);
            // 
            // discardButton
            // 
            this.discardButton.BackColor = SkinDocument.White;
            this.discardButton.SetNormalCaption("TopToolBar");
            this.discardButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonSetting.Image"))));
            this.discardButton.SetCheckedCaption("TopButtonSetting");
            this.discardButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.discardButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonSetting.ImageOver"))));
            this.discardButton.SetFocusCaption("TopButtonSetting_ImageOver");
            this.discardButton.Location = new System.Drawing.Point(765, 0);
            this.discardButton.Margin = new System.Windows.Forms.Padding(0);
            this.discardButton.Name = "TopButtonSetting";
            this.discardButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonSetting.ImageOverToDisabled"))));
            this.discardButton.SetDisabledCaption("TopButtonSetting_ImageOverToDisabled");
            this.discardButton.Size = new System.Drawing.Size(65, 75);
            this.discardButton.TabIndex = 39;
            this.discardButton.Text = "Settings";
            this.discardButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.discardButton.SetDisabledTextColor(SkinDocument.Silver);
            this.discardButton.SetPressedCaption("TimelessBitmap16pt");
            this.discardButton.SetNormalTextColor(SkinDocument.Ink);
            this.discardButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.discardButton.UseVisualStyleBackColor = false;
            this.discardButton.Click += new System.EventHandler(this.OnDeleteClicked);
            // 
            // signingSequenceButton
            // 
            this.signingSequenceButton.BackColor = SkinDocument.White;
            this.signingSequenceButton.SetNormalCaption("TopToolBar");
            this.signingSequenceButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonOCR.Image"))));
            this.signingSequenceButton.SetCheckedCaption("TopButtonOCR");
            this.signingSequenceButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signingSequenceButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonOCR.ImageOver"))));
            this.signingSequenceButton.SetFocusCaption("TopButtonOCR_ImageOver");
            this.signingSequenceButton.Location = new System.Drawing.Point(315, 0);
            this.signingSequenceButton.Margin = new System.Windows.Forms.Padding(0);
            this.signingSequenceButton.Name = "TopButtonOCR";
            this.signingSequenceButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonOCR.ImageOverToDisabled"))));
            this.signingSequenceButton.SetDisabledCaption("TopButtonOCR_ImageOverToDisabled");
            this.signingSequenceButton.Size = new System.Drawing.Size(65, 75);
            this.signingSequenceButton.TabIndex = 35;
            this.signingSequenceButton.Text = "OCR";
            this.signingSequenceButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.signingSequenceButton.SetDisabledTextColor(SkinDocument.Silver);
            this.signingSequenceButton.SetPressedCaption("TimelessBitmap16pt");
            this.signingSequenceButton.SetNormalTextColor(SkinDocument.Ink);
            this.signingSequenceButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.signingSequenceButton.UseVisualStyleBackColor = false;
            this.signingSequenceButton.Click += new System.EventHandler(this.OnStartSigningSequenceClicked);
            // 
            // undoButton
            // 
            this.undoButton.BackColor = SkinDocument.White;
            this.undoButton.SetNormalCaption("TopToolBar");
            this.undoButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonSign.Image"))));
            this.undoButton.SetCheckedCaption("TopButtonSign");
            this.undoButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.undoButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonSign.ImageOver"))));
            this.undoButton.SetFocusCaption("TopToolBarButton1.ImageOver");
            this.undoButton.Location = new System.Drawing.Point(180, 0);
            this.undoButton.Margin = new System.Windows.Forms.Padding(0);
            this.undoButton.Name = "TopButtonSign";
            this.undoButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonSign.ImageOverToDisabled"))));
            this.undoButton.SetDisabledCaption("TopToolBarButton1.ImageOverToDisabled");
            this.undoButton.Size = new System.Drawing.Size(65, 75);
            this.undoButton.TabIndex = 34;
            this.undoButton.Text = "Sign";
            this.undoButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.undoButton.SetDisabledTextColor(SkinDocument.Silver);
            this.undoButton.SetPressedCaption("TimelessBitmap16pt");
            this.undoButton.SetNormalTextColor(SkinDocument.Ink);
            this.undoButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.undoButton.UseVisualStyleBackColor = false;
            this.undoButton.Click += new System.EventHandler(this.OnUndoRequested);
            // 
            // openDocumentButton
            // 
            this.openDocumentButton.BackColor = SkinDocument.White;
            this.openDocumentButton.SetNormalCaption("TopToolBar");
            this.openDocumentButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonSignbox.Image"))));
            this.openDocumentButton.SetCheckedCaption("TopButtonSignbox");
            this.openDocumentButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openDocumentButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonSignBox.ImageOver"))));
            this.openDocumentButton.SetFocusCaption("TopButtonSignature.ImageOver");
            this.openDocumentButton.Location = new System.Drawing.Point(690, 0);
            this.openDocumentButton.Margin = new System.Windows.Forms.Padding(0);
            this.openDocumentButton.Name = "TopButtonSignbox";
            this.openDocumentButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonSignature.ImageOverToDisabled"))));
            this.openDocumentButton.SetDisabledCaption("TopButtonSignature.ImageOverToDisabled");
            this.openDocumentButton.Size = new System.Drawing.Size(65, 75);
            this.openDocumentButton.TabIndex = 38;
            this.openDocumentButton.Text = "Signbox";
            this.openDocumentButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openDocumentButton.SetDisabledTextColor(SkinDocument.Silver);
            this.openDocumentButton.SetPressedCaption("TimelessBitmap16pt");
            this.openDocumentButton.SetNormalTextColor(SkinDocument.Ink);
            this.openDocumentButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.openDocumentButton.UseVisualStyleBackColor = false;
            this.openDocumentButton.Click += new System.EventHandler(this.OnOpenDocumentRequested);
            // 
            // openFileButton
            // 
            this.openFileButton.BackColor = SkinDocument.White;
            this.openFileButton.SetNormalCaption("TopToolBar");
            this.openFileButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.Image"))));
            this.openFileButton.SetCheckedCaption("TopButtonNew");
            this.openFileButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openFileButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.ImageOver"))));
            this.openFileButton.SetFocusCaption("TopButtonNew_ImageOver");
            this.openFileButton.Location = new System.Drawing.Point(0, 0);
            this.openFileButton.Margin = new System.Windows.Forms.Padding(0);
            this.openFileButton.Name = "TopButtonNew";
            this.openFileButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.ImageOverToDisabled"))));
            this.openFileButton.SetDisabledCaption("TopButtonNew_ImageOverToDisabled");
            this.openFileButton.Size = new System.Drawing.Size(65, 75);
            this.openFileButton.TabIndex = 31;
            this.openFileButton.Text = "New";
            this.openFileButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openFileButton.SetDisabledTextColor(SkinDocument.Silver);
            this.openFileButton.SetPressedCaption("TimelessBitmap16pt");
            this.openFileButton.SetNormalTextColor(SkinDocument.Ink);
            this.openFileButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.openFileButton.UseVisualStyleBackColor = false;
            this.openFileButton.Click += (a, b) =>
				{
					this.CommitPendingEdits(false);
					this.OpenDocument(null);
				};
            // 
            // attachFileButton
            // 
            this.attachFileButton.BackColor = SkinDocument.White;
            this.attachFileButton.SetNormalCaption("TopToolBar");
            this.attachFileButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonShare.Image"))));
            this.attachFileButton.SetCheckedCaption("TopButtonShare");
            this.attachFileButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attachFileButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonShare.ImageOver"))));
            this.attachFileButton.SetFocusCaption("TopButtonShare.ImageOver");
            this.attachFileButton.Location = new System.Drawing.Point(630, 0);
            this.attachFileButton.Margin = new System.Windows.Forms.Padding(0);
            this.attachFileButton.Name = "TopButtonShare";
            this.attachFileButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonShare.ImageOverToDisabled"))));
            this.attachFileButton.SetDisabledCaption("TopButtonShare.ImageOverToDisabled");
            this.attachFileButton.Size = new System.Drawing.Size(65, 75);
            this.attachFileButton.TabIndex = 37;
            this.attachFileButton.Text = "Sychronize";
            this.attachFileButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.attachFileButton.SetDisabledTextColor(SkinDocument.Silver);
            this.attachFileButton.SetPressedCaption("TimelessBitmap16pt");
            this.attachFileButton.SetNormalTextColor(SkinDocument.Ink);
            this.attachFileButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.attachFileButton.UseVisualStyleBackColor = false;
            this.attachFileButton.Click += new System.EventHandler(this.OnAttachFileClicked);
            // 
            // saveButton
            // 
            this.saveButton.BackColor = SkinDocument.White;
            this.saveButton.SetNormalCaption("TopToolBar");
            this.saveButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpen.Image"))));
            this.saveButton.SetCheckedCaption("TopButtonOpen");
            this.saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.saveButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpen.ImageOver"))));
            this.saveButton.SetFocusCaption("TopButtonOpen_ImageOver");
            this.saveButton.Location = new System.Drawing.Point(120, 0);
            this.saveButton.Margin = new System.Windows.Forms.Padding(0);
            this.saveButton.Name = "TopButtonOpen";
            this.saveButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpen.ImageOverToDisabled"))));
            this.saveButton.SetDisabledCaption("TopButtonOpen_ImageOverToDisabled");
            this.saveButton.Size = new System.Drawing.Size(65, 75);
            this.saveButton.TabIndex = 33;
            this.saveButton.Text = "Open";
            this.saveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveButton.SetDisabledTextColor(SkinDocument.Silver);
            this.saveButton.SetPressedCaption("TimelessBitmap16pt");
            this.saveButton.SetNormalTextColor(SkinDocument.Ink);
            this.saveButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.saveButton.UseVisualStyleBackColor = false;
            this.saveButton.Click += new System.EventHandler(this.OnSaveRequested);
            // 
            // saveFileButton
            // 
            this.saveFileButton.BackColor = SkinDocument.White;
            this.saveFileButton.SetNormalCaption("TopToolBar");
            this.saveFileButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.Image"))));
            this.saveFileButton.SetCheckedCaption("TopButtonOpenFile");
            this.saveFileButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.saveFileButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.ImageOver"))));
            this.saveFileButton.SetFocusCaption("TopButtonOpenFile_ImageOver");
            this.saveFileButton.Location = new System.Drawing.Point(60, 0);
            this.saveFileButton.Margin = new System.Windows.Forms.Padding(0);
            this.saveFileButton.Name = "TopButtonOpenFile";
            this.saveFileButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.ImageOverToDisabled"))));
            this.saveFileButton.SetDisabledCaption("TopButtonOpenFile_ImageOverToDisabled");
            this.saveFileButton.Size = new System.Drawing.Size(65, 75);
            this.saveFileButton.TabIndex = 32;
            this.saveFileButton.Text = "Open File";
            this.saveFileButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveFileButton.SetDisabledTextColor(SkinDocument.Silver);
            this.saveFileButton.SetPressedCaption("TimelessBitmap16pt");
            this.saveFileButton.SetNormalTextColor(SkinDocument.Ink);
            this.saveFileButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.saveFileButton.UseVisualStyleBackColor = false;
            this.saveFileButton.Click += (a, b) =>
				{
					this.CommitPendingEdits(false);
					this.SaveDocumentAs();
				};
            // 
            // textAnnotationButton
            // 
            this.textAnnotationButton.BackColor = SkinDocument.White;
            this.textAnnotationButton.SetNormalCaption("TopToolBar");
            this.textAnnotationButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonCopyToClipboard.Image"))));
            this.textAnnotationButton.SetCheckedCaption("TopButtonCopyDataToClipboard");
            this.textAnnotationButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textAnnotationButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonCopyToClipboard.ImageOver"))));
            this.textAnnotationButton.SetFocusCaption("TopButtonCopyDataToClipboard_ImageOver");
            this.textAnnotationButton.Location = new System.Drawing.Point(510, 0);
            this.textAnnotationButton.Margin = new System.Windows.Forms.Padding(0);
            this.textAnnotationButton.Name = "TopButtonCopyDataToClipboard";
            this.textAnnotationButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonCopyToClipboard.ImageOverToDisabled"))));
            this.textAnnotationButton.SetDisabledCaption("TopButtonCopyDataToClipboard_ImageOverToDisabled");
            this.textAnnotationButton.Size = new System.Drawing.Size(65, 75);
            this.textAnnotationButton.TabIndex = 34;
            this.textAnnotationButton.Text = "Clipboard";
            this.textAnnotationButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textAnnotationButton.SetDisabledTextColor(SkinDocument.Silver);
            this.textAnnotationButton.SetPressedCaption("TimelessBitmap16pt");
            this.textAnnotationButton.SetNormalTextColor(SkinDocument.Ink);
            this.textAnnotationButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.textAnnotationButton.UseVisualStyleBackColor = false;
            this.textAnnotationButton.Click += new System.EventHandler(this.OnSaveClicked);
            // 
            // copySignButton
            // 
            this.copySignButton.BackColor = SkinDocument.White;
            this.copySignButton.SetNormalCaption("TopToolBar");
            this.copySignButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonSaveSigRequestToClipboard.Image"))));
            this.copySignButton.SetCheckedCaption("TopButtonSaveSigRequestToClipboard");
            this.copySignButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copySignButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonSaveSigRequestToClipboard.ImageOver"))));
            this.copySignButton.SetFocusCaption("TopButtonSaveSigRequestToClipboard_ImageOver");
            this.copySignButton.Location = new System.Drawing.Point(390, 0);
            this.copySignButton.Margin = new System.Windows.Forms.Padding(0);
            this.copySignButton.Name = "TopButtonSaveSigRequestToClipboard";
            this.copySignButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonSaveSigRequestToClipboard.ImageOverToDisabled"))));
            this.copySignButton.SetDisabledCaption("TopButtonSaveSigRequestToClipboard_ImageOverToDisabled");
            this.copySignButton.Size = new System.Drawing.Size(65, 75);
            this.copySignButton.TabIndex = 32;
            this.copySignButton.Text = "Copy";
            this.copySignButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copySignButton.SetDisabledTextColor(SkinDocument.Silver);
            this.copySignButton.SetPressedCaption("TimelessBitmap16pt");
            this.copySignButton.SetNormalTextColor(SkinDocument.Ink);
            this.copySignButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.copySignButton.UseVisualStyleBackColor = false;
            this.copySignButton.Click += (a, b) =>
            {
                this.CommitPendingEdits(false);
                this.AddSignature(null, string.Empty, string.Empty, AppConfiguration.GlobalConfig.GetCopySignMethod(), false, string.Empty);
                this.EnablementManager.RefreshStates();
            };
            // 
            // pasteSignButton
            // 
            this.pasteSignButton.BackColor = SkinDocument.White;
            this.pasteSignButton.SetNormalCaption("TopToolBar");
            this.pasteSignButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenSigRequestFromClipboard.Image"))));
            this.pasteSignButton.SetCheckedCaption("TopButtonOpenSigRequestFromClipboard");
            this.pasteSignButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pasteSignButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenSigRequestFromClipboard.ImageOver"))));
            this.pasteSignButton.SetFocusCaption("TopButtonOpenSigRequestFromClipboard_ImageOver");
            this.pasteSignButton.Location = new System.Drawing.Point(450, 0);
            this.pasteSignButton.Margin = new System.Windows.Forms.Padding(0);
            this.pasteSignButton.Name = "TopButtonOpenSigRequestFromClipboard";
            this.pasteSignButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenSigRequestFromClipboard.ImageOverToDisabled"))));
            this.pasteSignButton.SetDisabledCaption("TopButtonOpenSigRequestFromClipboard_ImageOverToDisabled");
            this.pasteSignButton.Size = new System.Drawing.Size(65, 75);
            this.pasteSignButton.TabIndex = 33;
            this.pasteSignButton.Text = "Paste";
            this.pasteSignButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pasteSignButton.SetDisabledTextColor(SkinDocument.Silver);
            this.pasteSignButton.SetPressedCaption("TimelessBitmap16pt");
            this.pasteSignButton.SetNormalTextColor(SkinDocument.Ink);
            this.pasteSignButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.pasteSignButton.UseVisualStyleBackColor = false;
            this.pasteSignButton.Click += (a, b) =>
            {
                this.CommitPendingEdits(false);
                this.AddSignature(null, string.Empty, string.Empty, AppConfiguration.GlobalConfig.GetPasteSignMethod(), false, string.Empty);
                this.EnablementManager.RefreshStates();
            };
            // 
            // DocumentView
            // 
            this.DocumentView.BackColor = SkinDocument.OffWhite;
            this.DocumentView.SetBackColorKey("TabPageSignature");
            this.DocumentView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("touchableSignatureControl1.BackgroundImage")));
            this.DocumentView.SetImageKey("DocumentPictureBox");
            this.DocumentView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DocumentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DocumentView.ForeColor = SkinDocument.Ink;
            this.DocumentView.SetForeColorKey("LeftToRight");
            this.DocumentView.SetPageColor(System.Drawing.Color.Empty);
            this.DocumentView.SetZoomFactor(0F);
            this.DocumentView.Location = new System.Drawing.Point(312, 87);
            this.DocumentView.Margin = new System.Windows.Forms.Padding(0);
            this.DocumentView.Name = "DocumentPictureBox";
            this.DocumentView.SetDocumentFile(null);
            this.LayoutPanel.SetRowSpan(this.DocumentView, 8);
            this.DocumentView.SelectSignature(null);
            this.DocumentView.Size = new System.Drawing.Size(1002, 597);
            this.DocumentView.TabIndex = 12;
            this.DocumentView.SetZoomLevel(1D);
            this.DocumentView.AddPageChangedHandler(new PdfViewer.PageChangedHandler(this.UpdatePageNavigation));
            this.DocumentView.AddSignatureSelectedHandler(new System.EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnViewerSignatureSelected));
            this.DocumentView.AddSignatureDeselectedHandler(new System.EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnViewerSignatureDeselected));
            this.DocumentView.AddSignatureModifiedHandler(new System.EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnViewerSignatureModified));
            this.DocumentView.AddSignatureActivatedHandler(new System.EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnViewerSignatureActivated));
            // 
            // versionLabel
            // 
            this.versionLabel.BackColor = SkinDocument.White;
            this.versionLabel.SetBackColorName("LeftToolbar");
            this.versionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionLabel.ForeColor = SkinDocument.Ink;
            this.versionLabel.SetForeColorName("LeftToRight");
            this.versionLabel.Location = new System.Drawing.Point(0, 633);
            this.versionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.versionLabel.Name = "HeaderLeftPanelButtonStamp";
            this.versionLabel.Size = new System.Drawing.Size(250, 51);
            this.versionLabel.TabIndex = 2;
            this.versionLabel.Text = "Stamp";
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SignatureTree
            // 
            this.SignatureTree.BackColor = SkinDocument.White;
            this.SignatureTree.SetBackColorKey("LeftToolBar");
            this.SignatureTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SignatureTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SignatureTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.SignatureTree.ForeColor = SkinDocument.Ink;
            this.SignatureTree.SetForeColorKey("LeftToRight");
            this.SignatureTree.HideSelection = false;
            this.SignatureTree.SetSelectionColor(SkinDocument.OffWhite);
            this.SignatureTree.SetHighlightColorKey("TreeControl");
            this.SignatureTree.Location = new System.Drawing.Point(10, 10);
            this.SignatureTree.Margin = new System.Windows.Forms.Padding(0);
            this.SignatureTree.Name = "tvDocumentTreeControl";
            this.SignatureTree.SetDocument(null);
            this.SignatureTree.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SignatureTree.Size = new System.Drawing.Size(230, 138);
            this.SignatureTree.TabIndex = 7;
            this.SignatureTree.AddItemsRequested(new System.EventHandler<ValueEventArgs<System.Collections.Generic.List<SignatureFieldModel>>>(this.OnSignItemsRequested));
            this.SignatureTree.AddUnsignedRequested(new System.EventHandler<ValueEventArgs<System.Collections.Generic.List<SignatureFieldModel>>>(this.OnMultiDeleteRequested));
            this.SignatureTree.AddItemActivated(new System.EventHandler<ValueEventArgs<SignatureFieldModel>>(this.OnShowSignatureRequested));
            this.SignatureTree.AddExportRequested(new System.EventHandler<ValueEventArgs<string>>(this.OnRotateDocumentRequested));
            this.SignatureTree.AddImportRequested(new System.EventHandler<ValueEventArgs<string>>(this.OnOpenFileRequested));
            this.SignatureTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnSignatureSelected);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.BackColor = SkinDocument.White;
            this.statusLabel.SetBackColorName("LeftToolBar");
            this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusLabel.ForeColor = SkinDocument.Ink;
            this.statusLabel.SetForeColorName("LeftToRight");
            this.statusLabel.Location = new System.Drawing.Point(0, 553);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.statusLabel.Name = "HeaderLeftPanelLabelDetail";
            this.statusLabel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 1);
            this.statusLabel.Size = new System.Drawing.Size(250, 50);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.Visible = false;
            this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.75F, System.Drawing.FontStyle.Regular);
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.statusLabel.TextChanged += new System.EventHandler(this.OnLabelTextChanged);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closePdfMenuItem,
            this.securityMenuItem,
            this.passwordProtectMenuItem,
            this.enrollmentMenuItem,
            this.settingsMenuItem,
            this.licenseMenuItem,
            this.refreshMenuItem,
            this.logFileMenuItem,
            this.openLinkMenuItem});
            this.contextMenu.Name = "cmsTopbarNewMenu";
            this.contextMenu.ShowImageMargin = false;
            this.contextMenu.Size = new System.Drawing.Size(126, 202);
            this.contextMenu.Text = "_";
            // 
            // closePdfMenuItem
            // 
            this.closePdfMenuItem.Name = "closePdfMenuItem";
            this.closePdfMenuItem.Size = new System.Drawing.Size(125, 22);
            this.closePdfMenuItem.Text = "New Document";
            this.closePdfMenuItem.Click += new System.EventHandler(this.OnClearAllClicked);
            // 
            // securityMenuItem
            // 
            this.securityMenuItem.Name = "printMenuItem";
            this.securityMenuItem.Size = new System.Drawing.Size(125, 22);
            this.securityMenuItem.Text = "New Signpad";
            this.securityMenuItem.Click += new System.EventHandler(this.OnOpenSecurityClicked);
            // 
            // passwordProtectMenuItem
            // 
            this.passwordProtectMenuItem.Name = "exitMenuItem";
            this.passwordProtectMenuItem.Size = new System.Drawing.Size(125, 22);
            this.passwordProtectMenuItem.Text = "Save Document";
            this.passwordProtectMenuItem.Click += (a, b) =>
				{
					try
					{
						this.CommitPendingEdits(false);
						PasswordConfirmDialog dialog = new PasswordConfirmDialog(this.GetSession());
						if (dialog.ShowWithOverlay(this) == System.Windows.Forms.DialogResult.OK)
						{
							this.PersistDocumentState();
							this.GetSession().GetPdf().PasswordProtect(dialog.GetPassword());
							this.GetSession().GetPdf().PdfFile.WriteBytesToFile();
							this.ResetView();
							this.QueueSave(null);
						}
					}
					catch (System.Exception ex)
					{
						log.Error("Could not create PDF reader.", ex);
						System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace);
					}
				};
            // 
            // enrollmentMenuItem
            // 
            this.enrollmentMenuItem.Name = "openMenuItem";
            this.enrollmentMenuItem.Size = new System.Drawing.Size(125, 22);
            this.enrollmentMenuItem.Text = "Open Document";
            this.enrollmentMenuItem.Click += (a, b) =>
				{
					this.CommitPendingEdits(false);
					this.StartSignatureCapture();
				};
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Name = "fileMenuItem";
            this.settingsMenuItem.Size = new System.Drawing.Size(125, 22);
            this.settingsMenuItem.Text = "Settings";
            this.settingsMenuItem.Click += new System.EventHandler(this.OnSettingsRequested);
            // 
            // licenseMenuItem
            // 
            this.licenseMenuItem.Name = "viewMenuItem";
            this.licenseMenuItem.Size = new System.Drawing.Size(125, 22);
            this.licenseMenuItem.Text = "Force Update";
            this.licenseMenuItem.Click += (a, b) =>
				{
					try
					{
						LicenseForm licenseForm = new LicenseForm(this.GetSession());
						licenseForm.ShowWithOverlay(this);
						if (licenseForm.IsLicenseChanged())
						{
							quateza.Sdk.WinFormControls.Dialogs.MessageBoxes.Show(this, Translator.Translate("frmXGui", "Es wird beim nchsten Start eine erneute Anfrage nach einem Update gesendet."), Translator.Translate("Forced Update"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
						}
					}
					catch (System.Exception ex)
					{
						log.Error("Could not create PDF reader.", ex);
						System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace);
					}
				};
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "optionsMenuItem";
            this.refreshMenuItem.Size = new System.Drawing.Size(125, 22);
            this.refreshMenuItem.Text = "About";
            this.refreshMenuItem.Click += new System.EventHandler(this.OnRefreshRequested);
            // 
            // logFileMenuItem
            // 
            this.logFileMenuItem.Name = "aboutMenuItem";
            this.logFileMenuItem.Size = new System.Drawing.Size(125, 22);
            this.logFileMenuItem.Text = "Exit";
            this.logFileMenuItem.Click += (a, b) =>
				{
					this.CommitPendingEdits(false);
					this.OpenLogFile();
				};
            // 
            // openLinkMenuItem
            // 
            this.openLinkMenuItem.Name = "windowMenuItem";
            this.openLinkMenuItem.Size = new System.Drawing.Size(125, 22);
            this.openLinkMenuItem.Text = "LogReader";
            this.openLinkMenuItem.Click += new System.EventHandler(this.OnOpenLinkClicked);
            // 
            // LayoutPanel
            // 
            this.LayoutPanel.BackColor = SkinDocument.LightGray;
            this.LayoutPanel.SetBackColorKey("Main");
            this.LayoutPanel.ColumnCount = 5;
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.LayoutPanel.Controls.Add(this.PreviewPicture, 1, 9);
            this.LayoutPanel.Controls.Add(this.statusLeftPanel2, 1, 10);
            this.LayoutPanel.Controls.Add(this.topToolbarWrapper, 2, 1);
            this.LayoutPanel.Controls.Add(this.signPanelToolbar, 1, 5);
            this.LayoutPanel.Controls.Add(this.docPanelToolbar, 1, 7);
            this.LayoutPanel.Controls.Add(this.leftButtonShadow, 1, 6);
            this.LayoutPanel.Controls.Add(this.deviceStatusPanel, 0, 9);
            this.LayoutPanel.Controls.Add(this.toolLayout, 4, 3);
            this.LayoutPanel.Controls.Add(this.bigLeftButtonTextShadow, 1, 4);
            this.LayoutPanel.Controls.Add(this.treeContainer, 0, 5);
            this.LayoutPanel.Controls.Add(this.contentPanel, 0, 7);
            this.LayoutPanel.Controls.Add(this.versionLabel, 0, 10);
            this.LayoutPanel.Controls.Add(this.contextMenuButton, 4, 1);
            this.LayoutPanel.Controls.Add(this.contentFrame, 3, 2);
            this.LayoutPanel.Controls.Add(this.topStripePanel, 0, 0);
            this.LayoutPanel.Controls.Add(this.dividingLine, 2, 2);
            this.LayoutPanel.Controls.Add(this.logoPanel, 0, 1);
            this.LayoutPanel.Controls.Add(this.naviButtonPanel, 1, 1);
            this.LayoutPanel.Controls.Add(this.topDividingLine, 0, 2);
            this.LayoutPanel.Controls.Add(this.UserConfigPanel, 1, 3);
            this.LayoutPanel.Controls.Add(this.DocumentView, 3, 3);
            this.LayoutPanel.Controls.Add(this.statusLabel, 0, 8);
            this.LayoutPanel.Controls.Add(this.naviButtonDescPanel, 0, 3);
            this.LayoutPanel.Controls.Add(this.bigLeftButtonTextPanel, 0, 4);
            this.LayoutPanel.Controls.Add(this.leftButtonTextPanel, 0, 6);
            this.LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LayoutPanel.ForeColor = SkinDocument.Ink;
            this.LayoutPanel.SetForeColorKey("LeftToRight");
            this.LayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.LayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.LayoutPanel.Name = "MainLayout";
            this.LayoutPanel.RowCount = 11;
            this.LayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.None;
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.LayoutPanel.SetRowSpan(this.contentPanel, 2);
            this.LayoutPanel.SetRowSpan(this.docPanelToolbar, 2);
            this.LayoutPanel.Size = new System.Drawing.Size(1374, 684);
            this.LayoutPanel.TabIndex = 5;
            // 
            // PreviewPicture
            // 
            this.PreviewPicture.BackColor = SkinDocument.White;
            this.PreviewPicture.SetBackColorKey("ToolStrip");
            this.PreviewPicture.SetImageKey(string.Empty);
            this.PreviewPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.PreviewPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreviewPicture.ForeColor = SkinDocument.Ink;
            this.PreviewPicture.SetForeColorKey("LeftToRight");
            this.PreviewPicture.Location = new System.Drawing.Point(250, 603);
            this.PreviewPicture.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.PreviewPicture.Name = "StatusLeftPanel1";
            this.PreviewPicture.Size = new System.Drawing.Size(60, 30);
            this.PreviewPicture.TabIndex = 42;
            // 
            // statusLeftPanel2
            // 
            this.statusLeftPanel2.BackColor = SkinDocument.White;
            this.statusLeftPanel2.SetBackColorKey("LeftToolbar");
            this.statusLeftPanel2.SetImageKey(string.Empty);
            this.statusLeftPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusLeftPanel2.ForeColor = SkinDocument.Ink;
            this.statusLeftPanel2.SetForeColorKey("LeftToRight");
            this.statusLeftPanel2.Location = new System.Drawing.Point(250, 633);
            this.statusLeftPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.statusLeftPanel2.Name = "StatusLeftPanel2";
            this.statusLeftPanel2.Size = new System.Drawing.Size(60, 51);
            this.statusLeftPanel2.TabIndex = 42;
            // 
            // topToolbarWrapper
            // 
            this.topToolbarWrapper.AutoScroll = true;
            this.topToolbarWrapper.BackColor = SkinDocument.White;
            this.topToolbarWrapper.SetBackColorKey("TopToolBar");
            this.topToolbarWrapper.ColumnCount = 3;
            this.topToolbarWrapper.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.topToolbarWrapper.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.topToolbarWrapper.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.topToolbarWrapper.Controls.Add(this.topToolbarLayout, 1, 0);
            this.topToolbarWrapper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topToolbarWrapper.ForeColor = SkinDocument.Ink;
            this.topToolbarWrapper.SetForeColorKey("LeftToRight");
            this.topToolbarWrapper.Location = new System.Drawing.Point(312, 10);
            this.topToolbarWrapper.Margin = new System.Windows.Forms.Padding(0);
            this.topToolbarWrapper.Name = "pnlTopToolBarWrapper";
            this.topToolbarWrapper.RowCount = 1;
            this.topToolbarWrapper.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.topToolbarWrapper.Size = new System.Drawing.Size(this.topToolbarLayout.Size.Width, this.topToolbarLayout.Size.Height);
            this.topToolbarWrapper.TabIndex = 31;
            this.LayoutPanel.SetColumnSpan(this.topToolbarWrapper, 2);
            // 
            // signPanelToolbar
            // 
            this.signPanelToolbar.BackColor = SkinDocument.White;
            this.signPanelToolbar.SetBackColorKey("LeftToolBar");
            this.signPanelToolbar.SetImageKey(string.Empty);
            this.signPanelToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signPanelToolbar.ForeColor = SkinDocument.Ink;
            this.signPanelToolbar.SetForeColorKey("LeftToRight");
            this.signPanelToolbar.Location = new System.Drawing.Point(250, 187);
            this.signPanelToolbar.Margin = new System.Windows.Forms.Padding(0);
            this.signPanelToolbar.Name = "LeftSignPanelLeftToolBar";
            this.signPanelToolbar.Size = new System.Drawing.Size(60, 158);
            this.signPanelToolbar.TabIndex = 41;
            // 
            // docPanelToolbar
            // 
            this.docPanelToolbar.BackColor = SkinDocument.White;
            this.docPanelToolbar.SetBackColorKey("LeftToolBar");
            this.docPanelToolbar.SetImageKey(string.Empty);
            this.docPanelToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.docPanelToolbar.ForeColor = SkinDocument.Ink;
            this.docPanelToolbar.SetForeColorKey("LeftToRight");
            this.docPanelToolbar.Location = new System.Drawing.Point(250, 395);
            this.docPanelToolbar.Margin = new System.Windows.Forms.Padding(0);
            this.docPanelToolbar.Name = "LeftDocPanelLeftToolbar";
            this.LayoutPanel.SetRowSpan(this.docPanelToolbar, 2);
            this.docPanelToolbar.Size = new System.Drawing.Size(60, 208);
            this.docPanelToolbar.TabIndex = 41;
            // 
            // leftButtonShadow
            // 
            this.leftButtonShadow.BackColor = SkinDocument.White;
            this.leftButtonShadow.SetBackColorKey("LeftToolBar");
            this.leftButtonShadow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("LeftToolBar.BackgroundImage")));
            this.leftButtonShadow.SetImageKey("LeftToolbarHeaderLeftButtonShadow");
            this.leftButtonShadow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.leftButtonShadow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButtonShadow.ForeColor = SkinDocument.Ink;
            this.leftButtonShadow.SetForeColorKey("LeftToRight");
            this.leftButtonShadow.Location = new System.Drawing.Point(250, 346);
            this.leftButtonShadow.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.leftButtonShadow.Name = "ToolbarHeaderLeftButtonShadow";
            this.leftButtonShadow.Size = new System.Drawing.Size(60, 48);
            this.leftButtonShadow.TabIndex = 41;
            // 
            // deviceStatusPanel
            // 
            this.deviceStatusPanel.BackColor = SkinDocument.White;
            this.deviceStatusPanel.SetBackColorKey("ToolStrip");
            this.deviceStatusPanel.SetImageKey(string.Empty);
            this.deviceStatusPanel.Controls.Add(this.DeviceLabel);
            this.deviceStatusPanel.Controls.Add(this.DevicePicture);
            this.deviceStatusPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceStatusPanel.ForeColor = SkinDocument.Ink;
            this.deviceStatusPanel.SetForeColorKey("LeftToRight");
            this.deviceStatusPanel.Location = new System.Drawing.Point(0, 603);
            this.deviceStatusPanel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.deviceStatusPanel.Name = "LeftStatusPanel";
            this.deviceStatusPanel.Size = new System.Drawing.Size(250, 30);
            this.deviceStatusPanel.TabIndex = 1;
            // 
            // DeviceLabel
            // 
            this.DeviceLabel.AutoEllipsis = true;
            this.DeviceLabel.BackColor = SkinDocument.White;
            this.DeviceLabel.SetBackColorName("ToolStrip");
            this.DeviceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeviceLabel.ForeColor = SkinDocument.Ink;
            this.DeviceLabel.SetForeColorName("LeftToRight");
            this.DeviceLabel.Location = new System.Drawing.Point(0, 0);
            this.DeviceLabel.Margin = new System.Windows.Forms.Padding(0);
            this.DeviceLabel.Name = "lblStatusBarLeftPanelMessage";
            this.DeviceLabel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.DeviceLabel.Size = new System.Drawing.Size(190, 30);
            this.DeviceLabel.TabIndex = 6;
            this.DeviceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DevicePicture
            // 
            this.DevicePicture.BackColor = SkinDocument.White;
            this.DevicePicture.SetBackColorKey("ToolStrip");
            this.DevicePicture.SetImageKey(string.Empty);
            this.DevicePicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.DevicePicture.Dock = System.Windows.Forms.DockStyle.Right;
            this.DevicePicture.ForeColor = SkinDocument.Ink;
            this.DevicePicture.SetForeColorKey("LeftToRight");
            this.DevicePicture.Location = new System.Drawing.Point(190, 0);
            this.DevicePicture.Margin = new System.Windows.Forms.Padding(0);
            this.DevicePicture.Name = "LeftStatusBarTextLength";
            this.DevicePicture.Size = new System.Drawing.Size(60, 30);
            this.DevicePicture.TabIndex = 7;
            // 
            // toolLayout
            // 
            this.toolLayout.BackColor = SkinDocument.White;
            this.toolLayout.SetBackColorKey("TopToolBar");
            this.toolLayout.ColumnCount = 1;
            this.toolLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.toolLayout.Controls.Add(this.issueReportButton, 0, 1);
            this.toolLayout.Controls.Add(this.firstPageButton, 0, 3);
            this.toolLayout.Controls.Add(this.previousPageButton, 0, 4);
            this.toolLayout.Controls.Add(this.pageNumberBox, 0, 5);
            this.toolLayout.Controls.Add(this.nextPageButton, 0, 6);
            this.toolLayout.Controls.Add(this.lastPageButton, 0, 7);
            this.toolLayout.Controls.Add(this.fitWidthButton, 0, 9);
            this.toolLayout.Controls.Add(this.singlePageButton, 0, 10);
            this.toolLayout.Controls.Add(this.zoomOutButton, 0, 12);
            this.toolLayout.Controls.Add(this.zoomInButton, 0, 13);
            this.toolLayout.Controls.Add(this.rotatePagesButton, 0, 15);
            this.toolLayout.Controls.Add(this.customAction2Button, 0, 17);
            this.toolLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolLayout.ForeColor = SkinDocument.Ink;
            this.toolLayout.SetForeColorKey("LeftToRight");
            this.toolLayout.Location = new System.Drawing.Point(1314, 87);
            this.toolLayout.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.toolLayout.Name = "rightToolBar";
            this.toolLayout.RowCount = 19;
            this.LayoutPanel.SetRowSpan(this.toolLayout, 8);
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.toolLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.toolLayout.Size = new System.Drawing.Size(60, 615);
            this.toolLayout.TabIndex = 44;
            // 
            // rotatePagesButton
            // 
            this.rotatePagesButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rotatePagesButton.BackColor = SkinDocument.White;
            this.rotatePagesButton.SetNormalCaption("TopToolBar");
            this.rotatePagesButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRotateLeft.Image"))));
            this.rotatePagesButton.SetCheckedCaption("RightPanelButtonRotateLeft");
            this.rotatePagesButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRotateLeft.ImageOver"))));
            this.rotatePagesButton.SetFocusCaption("RightPanelButtonRotateLeft.ImageOver");
            this.rotatePagesButton.Location = new System.Drawing.Point(14, 482);
            this.rotatePagesButton.Margin = new System.Windows.Forms.Padding(0);
            this.rotatePagesButton.Name = "RightPanelButtonRotateLeft";
            this.rotatePagesButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRotateLeft.ImageOverToDisabled"))));
            this.rotatePagesButton.SetDisabledCaption("RightPanelButtonRotateLeft.ImageOverToDisabled");
            this.rotatePagesButton.Size = new System.Drawing.Size(32, 32);
            this.rotatePagesButton.TabIndex = 43;
            this.rotatePagesButton.SetDisabledTextColor(SkinDocument.Silver);
            this.rotatePagesButton.SetPressedCaption("TimelessBitmap16pt");
            this.rotatePagesButton.SetNormalTextColor(SkinDocument.Ink);
            this.rotatePagesButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.rotatePagesButton.UseVisualStyleBackColor = false;
            this.rotatePagesButton.Click += new System.EventHandler(this.OnRotatePagesClicked);
            // 
            // firstPageButton
            // 
            this.firstPageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.firstPageButton.BackColor = SkinDocument.White;
            this.firstPageButton.SetNormalCaption("TopToolBar");
            this.firstPageButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPrev.Image"))));
            this.firstPageButton.SetCheckedCaption("RightPanelButtonPrev");
            this.firstPageButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPrev.ImageOver"))));
            this.firstPageButton.SetFocusCaption("RightPanelButtonPrev.ImageOver");
            this.firstPageButton.Location = new System.Drawing.Point(14, 82);
            this.firstPageButton.Margin = new System.Windows.Forms.Padding(0);
            this.firstPageButton.Name = "RightPanelButtonPrev";
            this.firstPageButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPrev.ImageOverToDisabled"))));
            this.firstPageButton.SetDisabledCaption("RightPanelButtonPrev.ImageOverToDisabled");
            this.firstPageButton.Size = new System.Drawing.Size(32, 32);
            this.firstPageButton.TabIndex = 35;
            this.firstPageButton.SetDisabledTextColor(SkinDocument.Silver);
            this.firstPageButton.SetPressedCaption("TimelessBitmap16pt");
            this.firstPageButton.SetNormalTextColor(SkinDocument.Ink);
            this.firstPageButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.firstPageButton.UseVisualStyleBackColor = false;
            this.firstPageButton.Click += new System.EventHandler(this.OnFirstPageClicked);
            // 
            // previousPageButton
            // 
            this.previousPageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.previousPageButton.BackColor = SkinDocument.White;
            this.previousPageButton.SetNormalCaption("TopToolBar");
            this.previousPageButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonNext.Image"))));
            this.previousPageButton.SetCheckedCaption("RightPanelButtonNext");
            this.previousPageButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonNext.ImageOver"))));
            this.previousPageButton.SetFocusCaption("RightPanelButtonNext.ImageOver");
            this.previousPageButton.Location = new System.Drawing.Point(14, 122);
            this.previousPageButton.Margin = new System.Windows.Forms.Padding(0);
            this.previousPageButton.Name = "RightPanelButtonNext";
            this.previousPageButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonNext.ImageOverToDisabled"))));
            this.previousPageButton.SetDisabledCaption("RightPanelButtonNext.ImageOverToDisabled");
            this.previousPageButton.Size = new System.Drawing.Size(32, 32);
            this.previousPageButton.TabIndex = 36;
            this.previousPageButton.SetDisabledTextColor(SkinDocument.Silver);
            this.previousPageButton.SetPressedCaption("TimelessBitmap16pt");
            this.previousPageButton.SetNormalTextColor(SkinDocument.Ink);
            this.previousPageButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.previousPageButton.UseVisualStyleBackColor = false;
            this.previousPageButton.Click += new System.EventHandler(this.OnPreviousPageClicked);
            // 
            // zoomInButton
            // 
            this.zoomInButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.zoomInButton.BackColor = SkinDocument.White;
            this.zoomInButton.SetNormalCaption("TopToolBar");
            this.zoomInButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPreviewShowHideModifyNote.Image"))));
            this.zoomInButton.SetCheckedCaption("RightPanelButtonPreviewShowHideModifyNote");
            this.zoomInButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPreviewShowHideModifyNote.ImageOver"))));
            this.zoomInButton.SetFocusCaption("RightPanelButtonPreviewShowHideModifyNote.ImageOver");
            this.zoomInButton.Location = new System.Drawing.Point(14, 417);
            this.zoomInButton.Margin = new System.Windows.Forms.Padding(0);
            this.zoomInButton.Name = "RightPanelButtonPreviewShowHideModifyNote";
            this.zoomInButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonPreviewShowHideModifyNote.ImageOverToDisabled"))));
            this.zoomInButton.SetDisabledCaption("RightPanelButtonPreviewShowHideModifyNote.ImageOverToDisabled");
            this.zoomInButton.Size = new System.Drawing.Size(32, 32);
            this.zoomInButton.TabIndex = 42;
            this.zoomInButton.SetDisabledTextColor(SkinDocument.Silver);
            this.zoomInButton.SetPressedCaption("TimelessBitmap16pt");
            this.zoomInButton.SetNormalTextColor(SkinDocument.Ink);
            this.zoomInButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.zoomInButton.UseVisualStyleBackColor = false;
            this.zoomInButton.Click += new System.EventHandler((a, b) =>
            {
                this.DocumentView.ZoomIn();
                this.UpdateZoomButtons(true, true);
            });
            // 
            // issueReportButton
            // 
            this.issueReportButton.BackColor = SkinDocument.White;
            this.issueReportButton.SetNormalCaption("TopToolBar");
            this.issueReportButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelLabelControlSignatures.Image"))));
            this.issueReportButton.SetCheckedCaption("RightPanelLabelControlSignatures");
            this.issueReportButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.issueReportButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelLabelControlSignatures.ImageOver"))));
            this.issueReportButton.SetFocusCaption("RightPanelLabelControlSignatures.ImageOver");
            this.issueReportButton.Location = new System.Drawing.Point(0, 10);
            this.issueReportButton.Margin = new System.Windows.Forms.Padding(0);
            this.issueReportButton.Name = "RightPanelLabelControlSignatures";
            this.issueReportButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelLabelControlSignatures.ImageOverToDisabled"))));
            this.issueReportButton.SetDisabledCaption("RightPanelLabelControlSignatures.ImageOverToDisabled");
            this.issueReportButton.Size = new System.Drawing.Size(60, 50);
            this.issueReportButton.TabIndex = 34;
            this.issueReportButton.SetDisabledTextColor(SkinDocument.Silver);
            this.issueReportButton.SetPressedCaption("TimelessBitmap16pt");
            this.issueReportButton.SetNormalTextColor(SkinDocument.Ink);
            this.issueReportButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.issueReportButton.UseVisualStyleBackColor = false;
            this.issueReportButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.issueReportButton.Click += new System.EventHandler(this.OnSendIssueReportClicked);
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.zoomOutButton.BackColor = SkinDocument.White;
            this.zoomOutButton.SetNormalCaption("TopToolBar");
            this.zoomOutButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomIn.Image"))));
            this.zoomOutButton.SetCheckedCaption("RightPanelButtonZoomIn");
            this.zoomOutButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomIn.ImageOver"))));
            this.zoomOutButton.SetFocusCaption("RightPanelButtonZoomIn.ImageOver");
            this.zoomOutButton.Location = new System.Drawing.Point(14, 377);
            this.zoomOutButton.Margin = new System.Windows.Forms.Padding(0);
            this.zoomOutButton.Name = "RightPanelButtonZoomIn";
            this.zoomOutButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomIn.ImageOverToDisabled"))));
            this.zoomOutButton.SetDisabledCaption("RightPanelButtonZoomIn.ImageOverToDisabled");
            this.zoomOutButton.Size = new System.Drawing.Size(32, 32);
            this.zoomOutButton.TabIndex = 41;
            this.zoomOutButton.SetDisabledTextColor(SkinDocument.Silver);
            this.zoomOutButton.SetPressedCaption("TimelessBitmap16pt");
            this.zoomOutButton.SetNormalTextColor(SkinDocument.Ink);
            this.zoomOutButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.zoomOutButton.UseVisualStyleBackColor = false;
            this.zoomOutButton.Click += new System.EventHandler(this.OnZoomOutClicked);
            // 
            // singlePageButton
            // 
            this.singlePageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.singlePageButton.BackColor = SkinDocument.White;
            this.singlePageButton.SetNormalCaption("TopToolBar");
            this.singlePageButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomFit.Image"))));
            this.singlePageButton.SetCheckedCaption("RightPanelButtonZoomFit");
            this.singlePageButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomFit.ImageOver"))));
            this.singlePageButton.SetFocusCaption("RightPanelButtonZoomFit.ImageOver");
            this.singlePageButton.Location = new System.Drawing.Point(14, 337);
            this.singlePageButton.Margin = new System.Windows.Forms.Padding(0);
            this.singlePageButton.Name = "RightPanelButtonZoomFit";
            this.singlePageButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomFit.ImageOverToDisabled"))));
            this.singlePageButton.SetDisabledCaption("RightPanelButtonZoomFit.ImageOverToDisabled");
            this.singlePageButton.Size = new System.Drawing.Size(32, 32);
            this.singlePageButton.TabIndex = 40;
            this.singlePageButton.SetDisabledTextColor(SkinDocument.Silver);
            this.singlePageButton.SetPressedCaption("TimelessBitmap16pt");
            this.singlePageButton.SetNormalTextColor(SkinDocument.Ink);
            this.singlePageButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.singlePageButton.UseVisualStyleBackColor = false;
            this.singlePageButton.Click += new System.EventHandler(this.OnSinglePageClicked);
            // 
            // fitWidthButton
            // 
            this.fitWidthButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.fitWidthButton.BackColor = SkinDocument.White;
            this.fitWidthButton.SetNormalCaption("TopToolBar");
            this.fitWidthButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomOut.Image"))));
            this.fitWidthButton.SetCheckedCaption("RightPanelButtonZoomOut");
            this.fitWidthButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomOut.ImageOver"))));
            this.fitWidthButton.SetFocusCaption("RightPanelButtonZoomOut.ImageOver");
            this.fitWidthButton.Location = new System.Drawing.Point(14, 297);
            this.fitWidthButton.Margin = new System.Windows.Forms.Padding(0);
            this.fitWidthButton.Name = "RightPanelButtonZoomOut";
            this.fitWidthButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonZoomOut.ImageOverToDisabled"))));
            this.fitWidthButton.SetDisabledCaption("RightPanelButtonZoomOut.ImageOverToDisabled");
            this.fitWidthButton.Size = new System.Drawing.Size(32, 32);
            this.fitWidthButton.TabIndex = 39;
            this.fitWidthButton.SetDisabledTextColor(SkinDocument.Silver);
            this.fitWidthButton.SetPressedCaption("TimelessBitmap16pt");
            this.fitWidthButton.SetNormalTextColor(SkinDocument.Ink);
            this.fitWidthButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.fitWidthButton.UseVisualStyleBackColor = false;
            this.fitWidthButton.Click += new System.EventHandler(this.OnFitWidthClicked);
            // 
            // lastPageButton
            // 
            this.lastPageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lastPageButton.BackColor = SkinDocument.White;
            this.lastPageButton.SetNormalCaption("TopToolBar");
            this.lastPageButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRight.Image"))));
            this.lastPageButton.SetCheckedCaption("RightPanelButtonMoveRight");
            this.lastPageButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRight.ImageOver"))));
            this.lastPageButton.SetFocusCaption("RightPanelButtonRight.ImageOver");
            this.lastPageButton.Location = new System.Drawing.Point(14, 232);
            this.lastPageButton.Margin = new System.Windows.Forms.Padding(0);
            this.lastPageButton.Name = "RightPanelButtonMoveRight";
            this.lastPageButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonRight.ImageOverToDisabled"))));
            this.lastPageButton.SetDisabledCaption("RightPanelButtonRight.ImageOverToDisabled");
            this.lastPageButton.Size = new System.Drawing.Size(32, 32);
            this.lastPageButton.TabIndex = 38;
            this.lastPageButton.SetDisabledTextColor(SkinDocument.Silver);
            this.lastPageButton.SetPressedCaption("TimelessBitmap16pt");
            this.lastPageButton.SetNormalTextColor(SkinDocument.Ink);
            this.lastPageButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.lastPageButton.UseVisualStyleBackColor = false;
            this.lastPageButton.Click += new System.EventHandler(this.OnLastPageClicked);
            // 
            // nextPageButton
            // 
            this.nextPageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.nextPageButton.BackColor = SkinDocument.White;
            this.nextPageButton.SetNormalCaption("TopToolBar");
            this.nextPageButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonDelete.Image"))));
            this.nextPageButton.SetCheckedCaption("RightPanelButtonDelete");
            this.nextPageButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonDelete.ImageOver"))));
            this.nextPageButton.SetFocusCaption("RightPanelButtonDelete.ImageOver");
            this.nextPageButton.Location = new System.Drawing.Point(14, 192);
            this.nextPageButton.Margin = new System.Windows.Forms.Padding(0);
            this.nextPageButton.Name = "RightPanelButtonDelete";
            this.nextPageButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButtonDelete.ImageOverToDisabled"))));
            this.nextPageButton.SetDisabledCaption("RightPanelButtonDelete.ImageOverToDisabled");
            this.nextPageButton.Size = new System.Drawing.Size(32, 32);
            this.nextPageButton.TabIndex = 37;
            this.nextPageButton.SetDisabledTextColor(SkinDocument.Silver);
            this.nextPageButton.SetPressedCaption("TimelessBitmap16pt");
            this.nextPageButton.SetNormalTextColor(SkinDocument.Ink);
            this.nextPageButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.nextPageButton.UseVisualStyleBackColor = false;
            this.nextPageButton.Click += (a, b) =>
            {
                this.DocumentView.GoToNextPage();
            };
            // 
            // pageNumberBox
            // 
            this.pageNumberBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pageNumberBox.BackColor = SkinDocument.White;
            this.pageNumberBox.SetBackColorKey("TopToolBar");
            this.pageNumberBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pageNumberBox.SetBorderColor(System.Drawing.Color.Transparent);
            this.pageNumberBox.SetBorderColorKey("TimelessLight8pt");
            this.pageNumberBox.SetForeColorKey("LeftToRight");
            this.pageNumberBox.Location = new System.Drawing.Point(3, 166);
            this.pageNumberBox.Name = "RightNUD_PageNr";
            this.pageNumberBox.Size = new System.Drawing.Size(54, 13);
            this.pageNumberBox.TabIndex = 44;
            this.pageNumberBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.pageNumberBox.Click += (a, b) =>
            {
                this.pageNumberBox.SelectAll();
            };
            this.pageNumberBox.Enter += new System.EventHandler(this.OnPageNumberEnter);
            this.pageNumberBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnPageNumberKeyPress);
            // 
            // customAction2Button
            // 
            this.customAction2Button.BackColor = SkinDocument.White;
            this.customAction2Button.SetNormalCaption("TopToolBar");
            this.customAction2Button.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("RightPanelButton1.Image"))));
            this.customAction2Button.SetCheckedCaption("RightPanelButton1");
            this.customAction2Button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customAction2Button.SetPressedImage(((System.Drawing.Image)(resources.GetObject("RightPanelButton1.ImageOver"))));
            this.customAction2Button.SetFocusCaption("RightPanelButton1.ImageOver");
            this.customAction2Button.Location = new System.Drawing.Point(0, 556);
            this.customAction2Button.Margin = new System.Windows.Forms.Padding(0);
            this.customAction2Button.Name = "RightPanelButton1";
            this.customAction2Button.SetNormalImage(((System.Drawing.Image)(resources.GetObject("RightPanelButton1.ImageOverToDisabled"))));
            this.customAction2Button.SetDisabledCaption("RightPanelButton1.ImageOverToDisabled");
            this.customAction2Button.Size = new System.Drawing.Size(60, 41);
            this.customAction2Button.TabIndex = 45;
            this.customAction2Button.SetDisabledTextColor(SkinDocument.Silver);
            this.customAction2Button.SetPressedCaption("TimelessBitmap16pt");
            this.customAction2Button.SetNormalTextColor(SkinDocument.Ink);
            this.customAction2Button.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.customAction2Button.UseVisualStyleBackColor = false;
            this.customAction2Button.Click += new System.EventHandler(this.OnCustomAction2Clicked);
            // 
            // bigLeftButtonTextShadow
            // 
            this.bigLeftButtonTextShadow.BackColor = SkinDocument.White;
            this.bigLeftButtonTextShadow.SetBackColorKey("LeftToolBar");
            this.bigLeftButtonTextShadow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("LeftToolBarShadow.BackgroundImage")));
            this.bigLeftButtonTextShadow.SetImageKey("LeftToolbarHeaderBigLeftButtonTextShadow");
            this.bigLeftButtonTextShadow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bigLeftButtonTextShadow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bigLeftButtonTextShadow.ForeColor = SkinDocument.Ink;
            this.bigLeftButtonTextShadow.SetForeColorKey("LeftToRight");
            this.bigLeftButtonTextShadow.Location = new System.Drawing.Point(250, 138);
            this.bigLeftButtonTextShadow.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.bigLeftButtonTextShadow.Name = "ToolbarHeaderBigLeftButtonTextShadow";
            this.bigLeftButtonTextShadow.Size = new System.Drawing.Size(60, 48);
            this.bigLeftButtonTextShadow.TabIndex = 40;
            // 
            // treeContainer
            // 
            this.treeContainer.BackColor = SkinDocument.White;
            this.treeContainer.SetBackColorKey("LeftToolBar");
            this.treeContainer.SetImageKey(string.Empty);
            this.treeContainer.Controls.Add(this.SignatureTree);
            this.treeContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeContainer.ForeColor = SkinDocument.Ink;
            this.treeContainer.SetForeColorKey("LeftToRight");
            this.treeContainer.Location = new System.Drawing.Point(0, 187);
            this.treeContainer.Margin = new System.Windows.Forms.Padding(0);
            this.treeContainer.Name = "ToolbarContainerTop";
            this.treeContainer.Padding = new System.Windows.Forms.Padding(10);
            this.treeContainer.Size = new System.Drawing.Size(250, 158);
            this.treeContainer.TabIndex = 41;
            // 
            // contentPanel
            // 
            this.contentPanel.BackColor = SkinDocument.White;
            this.contentPanel.SetBackColorKey("LeftToolBar");
            this.contentPanel.SetImageKey(string.Empty);
            this.contentPanel.Controls.Add(this.ContentContainer);
            this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.ForeColor = SkinDocument.Ink;
            this.contentPanel.SetForeColorKey("LeftToRight");
            this.contentPanel.Location = new System.Drawing.Point(0, 395);
            this.contentPanel.Margin = new System.Windows.Forms.Padding(0);
            this.contentPanel.Name = "ToolbarContainerBottom";
            this.contentPanel.Padding = new System.Windows.Forms.Padding(10);
            this.contentPanel.Size = new System.Drawing.Size(250, 158);
            this.contentPanel.TabIndex = 42;
            // 
            // ContentContainer
            // 
            this.ContentContainer.AutoScroll = true;
            this.ContentContainer.BackColor = SkinDocument.White;
            this.ContentContainer.SetBackColorName("LeftToolBar");
            this.ContentContainer.SetBackgroundImagePath(string.Empty);
            this.ContentContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentContainer.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.ContentContainer.ForeColor = SkinDocument.Ink;
            this.ContentContainer.SetForeColorName("LeftToRight");
            this.ContentContainer.Location = new System.Drawing.Point(10, 10);
            this.ContentContainer.Margin = new System.Windows.Forms.Padding(0);
            this.ContentContainer.Name = "ToolbarContainerBottomFlow";
            this.ContentContainer.Size = new System.Drawing.Size(230, 138);
            this.ContentContainer.TabIndex = 0;
            // 
            // contextMenuButton
            // 
            this.contextMenuButton.BackColor = SkinDocument.White;
            this.contextMenuButton.SetNormalCaption("TopToolBar");
            this.contextMenuButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.Image"))));
            this.contextMenuButton.SetCheckedCaption("TopButtonClose");
            this.contextMenuButton.SetSuppressDropDown(false);
            this.contextMenuButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextMenuButton.SetDropDownBelow(false);
            this.contextMenuButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.ImageOver"))));
            this.contextMenuButton.SetFocusCaption("TopButtonClose.ImageOver");
            this.contextMenuButton.Location = new System.Drawing.Point(1314, 10);
            this.contextMenuButton.Margin = new System.Windows.Forms.Padding(0);
            this.contextMenuButton.DropDownMenu = this.contextMenu;
            this.contextMenuButton.Name = "TopButtonClose";
            this.contextMenuButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.ImageOverToDisabled"))));
            this.contextMenuButton.SetDisabledCaption("TopButtonClose.ImageOverToDisabled");
            this.contextMenuButton.Size = new System.Drawing.Size(60, 75);
            this.contextMenuButton.TabIndex = 36;
            this.contextMenuButton.SetDisabledTextColor(SkinDocument.Silver);
            this.contextMenuButton.SetPressedCaption("TimelessBitmap16pt");
            this.contextMenuButton.SetNormalTextColor(SkinDocument.Ink);
            this.contextMenuButton.SetHoverCaption("LeftToRight");
            this.contextMenuButton.UseVisualStyleBackColor = false;
            // 
            // contentFrame
            // 
            this.contentFrame.BackColor = SkinDocument.LightGray;
            this.contentFrame.SetBackColorKey("Main");
            this.contentFrame.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.contentFrame, 2);
            this.contentFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentFrame.ForeColor = SkinDocument.Ink;
            this.contentFrame.SetForeColorKey("LeftToRight");
            this.contentFrame.Location = new System.Drawing.Point(312, 85);
            this.contentFrame.Margin = new System.Windows.Forms.Padding(0);
            this.contentFrame.Name = "ContentLayoutFrame";
            this.contentFrame.Size = new System.Drawing.Size(1062, 2);
            this.contentFrame.TabIndex = 37;
            // 
            // topStripePanel
            // 
            this.topStripePanel.BackColor = SkinDocument.SlateDark;
            this.topStripePanel.SetBackColorKey("LayoutTopMainGreenStripe");
            this.topStripePanel.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.topStripePanel, 5);
            this.topStripePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topStripePanel.ForeColor = SkinDocument.Ink;
            this.topStripePanel.SetForeColorKey("LeftToRight");
            this.topStripePanel.Location = new System.Drawing.Point(0, 0);
            this.topStripePanel.Margin = new System.Windows.Forms.Padding(0);
            this.topStripePanel.Name = "LayoutTopMainGreenStripe";
            this.topStripePanel.Size = new System.Drawing.Size(1374, 10);
            this.topStripePanel.TabIndex = 32;
            // 
            // dividingLine
            // 
            this.dividingLine.BackColor = SkinDocument.LightGray;
            this.dividingLine.SetBackColorKey("Main");
            this.dividingLine.SetImageKey(string.Empty);
            this.dividingLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dividingLine.ForeColor = SkinDocument.Ink;
            this.dividingLine.SetForeColorKey("LeftToRight");
            this.dividingLine.Location = new System.Drawing.Point(310, 10);
            this.dividingLine.Margin = new System.Windows.Forms.Padding(0);
            this.dividingLine.Name = "LayoutLeftMainDividingLine";
            this.LayoutPanel.SetRowSpan(this.dividingLine, 9);
            this.dividingLine.Size = new System.Drawing.Size(2, 674);
            this.dividingLine.TabIndex = 33;
            // 
            // logoPanel
            // 
            this.logoPanel.BackColor = SkinDocument.White;
            this.logoPanel.SetBackColorKey("LeftToolBarHeader");
            this.logoPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonLogo.BackgroundImage")));
            this.logoPanel.SetImageKey("LayoutLeftMainToolbarHeaderLogo");
            this.logoPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.logoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logoPanel.ForeColor = SkinDocument.Ink;
            this.logoPanel.SetForeColorKey("LeftToRight");
            this.logoPanel.Location = new System.Drawing.Point(0, 10);
            this.logoPanel.Margin = new System.Windows.Forms.Padding(0);
            this.logoPanel.Name = "LayoutLeftMainToolbarHeaderLogo";
            this.logoPanel.Size = new System.Drawing.Size(250, 75);
            this.logoPanel.TabIndex = 34;
            // 
            // naviButtonPanel
            // 
            this.naviButtonPanel.BackColor = SkinDocument.White;
            this.naviButtonPanel.SetBackColorKey("LeftToolBarHeader");
            this.naviButtonPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ToolbarHeaderLeftButton.BackgroundImage")));
            this.naviButtonPanel.SetImageKey("LayoutLeftMainToolbarHeaderNaviButton");
            this.naviButtonPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.naviButtonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.naviButtonPanel.ForeColor = SkinDocument.Ink;
            this.naviButtonPanel.SetForeColorKey("LeftToRight");
            this.naviButtonPanel.Location = new System.Drawing.Point(250, 10);
            this.naviButtonPanel.Margin = new System.Windows.Forms.Padding(0);
            this.naviButtonPanel.Name = "LayoutLeftMainToolbarHeaderNaviButton";
            this.naviButtonPanel.Size = new System.Drawing.Size(60, 75);
            this.naviButtonPanel.TabIndex = 35;
            // 
            // topDividingLine
            // 
            this.topDividingLine.BackColor = SkinDocument.LightGray;
            this.topDividingLine.SetBackColorKey("Main");
            this.topDividingLine.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.topDividingLine, 2);
            this.topDividingLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topDividingLine.ForeColor = SkinDocument.Ink;
            this.topDividingLine.SetForeColorKey("LeftToRight");
            this.topDividingLine.Location = new System.Drawing.Point(0, 85);
            this.topDividingLine.Margin = new System.Windows.Forms.Padding(0);
            this.topDividingLine.Name = "LayoutLeftMainDividingTopToSubText";
            this.topDividingLine.Size = new System.Drawing.Size(310, 2);
            this.topDividingLine.TabIndex = 36;
            // 
            // UserConfigPanel
            // 
            this.UserConfigPanel.BackColor = SkinDocument.White;
            this.UserConfigPanel.SetNormalCaption("LeftToolBar");
            this.UserConfigPanel.SetNormalImage(((System.Drawing.Image)(resources.GetObject("LeftToolBarHeader.Image"))));
            this.UserConfigPanel.SetDisabledCaption("LeftToolbarHeaderBigLeftButton.ImageOverToDisabled");
            this.UserConfigPanel.SetPressedImage(((System.Drawing.Image)(resources.GetObject("LeftToolbarHeaderBigLeftButton.ImageOver"))));
            this.UserConfigPanel.SetFocusCaption("LeftToolbarHeaderBigLeftButton.ImageOver");
            this.UserConfigPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.UserConfigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UserConfigPanel.Location = new System.Drawing.Point(250, 87);
            this.UserConfigPanel.Margin = new System.Windows.Forms.Padding(0);
            this.UserConfigPanel.Name = "LayoutLeftMainToolbarHeaderNaviButtonTextForeground";
            this.UserConfigPanel.Size = new System.Drawing.Size(60, 50);
            this.UserConfigPanel.TabIndex = 38;
            this.UserConfigPanel.Click += (a, b) =>
            {
                AppConfiguration.UserConfig.GetRootSection().GetNode17().Value = @"QueueSignRequests";
                AppConfiguration.SaveUserConfig();
                this.ApplyLayout();
            };
            // 
            // naviButtonDescPanel
            // 
            this.naviButtonDescPanel.BackColor = SkinDocument.White;
            this.naviButtonDescPanel.SetBackColorKey("LeftToolBar");
            this.naviButtonDescPanel.SetImageKey(string.Empty);
            this.naviButtonDescPanel.Controls.Add(this.UserConfigNotice);
            this.naviButtonDescPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.naviButtonDescPanel.ForeColor = SkinDocument.Ink;
            this.naviButtonDescPanel.SetForeColorKey("LeftToRight");
            this.naviButtonDescPanel.Location = new System.Drawing.Point(0, 87);
            this.naviButtonDescPanel.Margin = new System.Windows.Forms.Padding(0);
            this.naviButtonDescPanel.Name = "LayoutLeftMainToolbarHeaderNaviButtonDesc";
            this.naviButtonDescPanel.Size = new System.Drawing.Size(250, 50);
            this.naviButtonDescPanel.TabIndex = 41;
            // 
            // UserConfigNotice
            // 
            this.UserConfigNotice.BackColor = SkinDocument.White;
            this.UserConfigNotice.SetNormalCaption("LeftToolBar");
            this.UserConfigNotice.SetNormalImage(((System.Drawing.Image)(resources.GetObject("LeftToolBarHeader.Image2"))));
            this.UserConfigNotice.SetDisabledCaption("LeftToolbarHeaderBigLeftButton.ImageOverToDisabled2");
            this.UserConfigNotice.SetPressedImage(((System.Drawing.Image)(resources.GetObject("LeftToolbarHeaderBigLeftButton.ImageOver2"))));
            this.UserConfigNotice.SetFocusCaption("LeftToolbarHeaderBigLeftButton.ImageOver2");
            this.UserConfigNotice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.UserConfigNotice.Dock = System.Windows.Forms.DockStyle.Right;
            this.UserConfigNotice.Location = new System.Drawing.Point(190, 0);
            this.UserConfigNotice.Margin = new System.Windows.Forms.Padding(0);
            this.UserConfigNotice.Name = "LayoutLeftMainToolbarHeaderNaviButtonInfos";
            this.UserConfigNotice.Size = new System.Drawing.Size(60, 50);
            this.UserConfigNotice.TabIndex = 39;
            this.UserConfigNotice.Click += new System.EventHandler(this.OnResetSettingClicked);
            // 
            // bigLeftButtonTextPanel
            // 
            this.bigLeftButtonTextPanel.BackColor = SkinDocument.White;
            this.bigLeftButtonTextPanel.SetBackColorKey("LeftToolBar");
            this.bigLeftButtonTextPanel.SetImageKey(string.Empty);
            this.bigLeftButtonTextPanel.Controls.Add(this.bigLeftButtonTextHover);
            this.bigLeftButtonTextPanel.Controls.Add(this.bigLeftButtonTextLabel);
            this.bigLeftButtonTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bigLeftButtonTextPanel.ForeColor = SkinDocument.Ink;
            this.bigLeftButtonTextPanel.SetForeColorKey("LeftToRight");
            this.bigLeftButtonTextPanel.Location = new System.Drawing.Point(0, 138);
            this.bigLeftButtonTextPanel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.bigLeftButtonTextPanel.Name = "ToolbarHeaderBigLeftButtonText";
            this.bigLeftButtonTextPanel.Size = new System.Drawing.Size(250, 48);
            this.bigLeftButtonTextPanel.TabIndex = 42;
            // 
            // bigLeftButtonTextHover
            // 
            this.bigLeftButtonTextHover.BackColor = SkinDocument.White;
            this.bigLeftButtonTextHover.SetBackColorKey("LeftToolBar");
            this.bigLeftButtonTextHover.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonStamp2.BackgroundImage")));
            this.bigLeftButtonTextHover.SetImageKey("LeftToolbarHeaderBigLeftButtonTextShadow");
            this.bigLeftButtonTextHover.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bigLeftButtonTextHover.Dock = System.Windows.Forms.DockStyle.Right;
            this.bigLeftButtonTextHover.ForeColor = SkinDocument.Ink;
            this.bigLeftButtonTextHover.SetForeColorKey("LeftToRight");
            this.bigLeftButtonTextHover.Location = new System.Drawing.Point(190, 0);
            this.bigLeftButtonTextHover.Margin = new System.Windows.Forms.Padding(0);
            this.bigLeftButtonTextHover.Name = "LeftToolbarHeaderBigLeftButtonTextHover";
            this.bigLeftButtonTextHover.Size = new System.Drawing.Size(60, 48);
            this.bigLeftButtonTextHover.TabIndex = 41;
            // 
            // bigLeftButtonTextLabel
            // 
            this.bigLeftButtonTextLabel.BackColor = SkinDocument.White;
            this.bigLeftButtonTextLabel.SetBackColorName("LeftToolBar");
            this.bigLeftButtonTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bigLeftButtonTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bigLeftButtonTextLabel.ForeColor = SkinDocument.Ink;
            this.bigLeftButtonTextLabel.SetForeColorName("LeftToolbarHeaderBigLeftButtonText");
            this.bigLeftButtonTextLabel.Location = new System.Drawing.Point(0, 0);
            this.bigLeftButtonTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this.bigLeftButtonTextLabel.Name = "LeftToolbarHeaderBigLeftButtonText";
            this.bigLeftButtonTextLabel.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.bigLeftButtonTextLabel.Size = new System.Drawing.Size(250, 48);
            this.bigLeftButtonTextLabel.TabIndex = 40;
            this.bigLeftButtonTextLabel.Text = "Print";
            this.bigLeftButtonTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // leftButtonTextPanel
            // 
            this.leftButtonTextPanel.BackColor = SkinDocument.White;
            this.leftButtonTextPanel.SetBackColorKey("LeftToolBar");
            this.leftButtonTextPanel.SetImageKey(string.Empty);
            this.leftButtonTextPanel.Controls.Add(this.leftButtonTextLabel);
            this.leftButtonTextPanel.Controls.Add(this.leftButtonTextHover);
            this.leftButtonTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButtonTextPanel.ForeColor = SkinDocument.Ink;
            this.leftButtonTextPanel.SetForeColorKey("LeftToRight");
            this.leftButtonTextPanel.Location = new System.Drawing.Point(0, 346);
            this.leftButtonTextPanel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.leftButtonTextPanel.Name = "ToolbarHeaderLeftButtonText";
            this.leftButtonTextPanel.Size = new System.Drawing.Size(250, 48);
            this.leftButtonTextPanel.TabIndex = 43;
            // 
            // leftButtonTextLabel
            // 
            this.leftButtonTextLabel.BackColor = SkinDocument.White;
            this.leftButtonTextLabel.SetBackColorName("LeftToolBar");
            this.leftButtonTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButtonTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftButtonTextLabel.ForeColor = SkinDocument.Ink;
            this.leftButtonTextLabel.SetForeColorName("LeftToolbarHeaderBigLeftButtonText");
            this.leftButtonTextLabel.Location = new System.Drawing.Point(0, 0);
            this.leftButtonTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this.leftButtonTextLabel.Name = "ToolbarHeaderLeftButtonText";
            this.leftButtonTextLabel.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.leftButtonTextLabel.Size = new System.Drawing.Size(190, 48);
            this.leftButtonTextLabel.TabIndex = 43;
            this.leftButtonTextLabel.Text = "Print";
            this.leftButtonTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // leftButtonTextHover
            // 
            this.leftButtonTextHover.BackColor = SkinDocument.White;
            this.leftButtonTextHover.SetBackColorKey("LeftToolBar");
            this.leftButtonTextHover.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonStamp.BackgroundImage")));
            this.leftButtonTextHover.SetImageKey("LeftToolbarHeaderLeftButtonShadow");
            this.leftButtonTextHover.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.leftButtonTextHover.Dock = System.Windows.Forms.DockStyle.Right;
            this.leftButtonTextHover.ForeColor = SkinDocument.Ink;
            this.leftButtonTextHover.SetForeColorKey("LeftToRight");
            this.leftButtonTextHover.Location = new System.Drawing.Point(190, 0);
            this.leftButtonTextHover.Margin = new System.Windows.Forms.Padding(0);
            this.leftButtonTextHover.Name = "LeftToolbarHeaderLeftButtonTextHover";
            this.leftButtonTextHover.Size = new System.Drawing.Size(60, 48);
            this.leftButtonTextHover.TabIndex = 42;
            // 
            // MainForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1374, 684);
            this.Controls.Add(this.LayoutPanel);
            this.ForeColor = SkinDocument.Ink;
            this.ShowInTaskbar = true;
            this.ShowIcon = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1225, 700);
            this.Name = "frmXGui";
            this.Text = "Signature Request";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.topToolbarLayout.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.LayoutPanel.ResumeLayout(false);
            this.topToolbarWrapper.ResumeLayout(false);
            this.topToolbarWrapper.PerformLayout();
            this.deviceStatusPanel.ResumeLayout(false);
            this.toolLayout.ResumeLayout(false);
            this.toolLayout.PerformLayout();
            this.treeContainer.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.naviButtonDescPanel.ResumeLayout(false);
            this.bigLeftButtonTextPanel.ResumeLayout(false);
            this.leftButtonTextPanel.ResumeLayout(false);
            this.ResumeLayout(false);
	}
}
