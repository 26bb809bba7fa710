internal sealed partial class MainForm2 : BaseForm
{
	private void InitializeComponent()
	{
		   this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.mainLayout = new ColumnLayout();
            this.customAction1Button = new StateImageButton();
            this.editMode = new StatefulImageButton();
            this.discardButton = new StateImageButton();
            this.signingSequenceButton = new StateImageButton();
            this.undoButton = new StateImageButton();
            this.openDocumentButton = new StateImageButton();
            this.InputBox = new StateImageButton();
            this.attachFileButton = new StateImageButton();
            this.saveButton = new StateImageButton();
            this.removeButton = new StateImageButton();
            this.textAnnotationButton = new StateImageButton();
            this.copySignButton = new StateImageButton();
            this.pasteSignButton = new StateImageButton();
            this.DocumentView = new PdfViewer();
            this.footerLabel = new HoverImageLabel();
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
            this.pasteItem = new ImagePanel();
            this.footerLayout = new ColumnLayout();
            this.redoItem = new ImagePanel();
            this.undoItem = new ImagePanel();
            this.copyItem = new ImagePanel();
            this.pinButton = new ImagePanel();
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
            this.toggleItem = new ImagePanel();
            this.contentPanel = new ImagePanel();
            this.ContentContainer = new StyledFlowPanel();
            this.previewPanel = new DropDownImageButton();
            this.FooterPanel = new ImagePanel();
            this.openButton = new ImagePanel();
            this.HeaderPanel = new ImagePanel();
            this.closeButton = new ImagePanel();
            this.printButton = new ImagePanel();
            this.ContentPanel = new ImagePanel();
            this.UserConfigPanel = new StateImageButton();
            this.naviButtonDescPanel = new ImagePanel();
            this.UserConfigNotice = new StateImageButton();
            this.bigLeftButtonTextPanel = new ImagePanel();
            this.showAllItem = new ImagePanel();
            this.statusText = new HoverImageLabel();
            this.leftButtonTextPanel = new ImagePanel();
            this.infoLabel = new HoverImageLabel();
            this.hideItem = new ImagePanel();
            this.mainLayout.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.LayoutPanel.SuspendLayout();
            this.footerLayout.SuspendLayout();
            this.pinButton.SuspendLayout();
            this.toolLayout.SuspendLayout();
            this.toggleItem.SuspendLayout();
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
            // mainLayout
            // 
            this.mainLayout.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mainLayout.AutoSize = true;
            this.mainLayout.BackColor = SkinDocument.White;
            this.mainLayout.SetBackColorKey("TopToolBar");
            this.mainLayout.ColumnCount = 16;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.mainLayout.Controls.Add(this.InputBox, 0, 0);
            this.mainLayout.Controls.Add(this.removeButton, 1, 0);
            this.mainLayout.Controls.Add(this.saveButton, 2, 0);
            this.mainLayout.Controls.Add(this.undoButton, 3, 0);
            this.mainLayout.Controls.Add(this.customAction1Button, 4, 0);
            this.mainLayout.Controls.Add(this.signingSequenceButton, 6, 0);
            this.mainLayout.Controls.Add(this.copySignButton, 8, 0);
            this.mainLayout.Controls.Add(this.pasteSignButton, 9, 0);
            this.mainLayout.Controls.Add(this.textAnnotationButton, 10, 0);
            this.mainLayout.Controls.Add(this.editMode, 11, 0);
            this.mainLayout.Controls.Add(this.attachFileButton, 12, 0);
            this.mainLayout.Controls.Add(this.openDocumentButton, 13, 0);
            this.mainLayout.Controls.Add(this.discardButton, 15, 0);
            this.mainLayout.ForeColor = SkinDocument.Ink;
            this.mainLayout.SetForeColorKey("LeftToRight");
            this.mainLayout.Location = new System.Drawing.Point(88, 0);
            this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayout.Name = "TopToolbarLayout";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Size = new System.Drawing.Size(875, 75);
            this.mainLayout.TabIndex = 30;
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
            // InputBox
            // 
            this.InputBox.BackColor = SkinDocument.White;
            this.InputBox.SetNormalCaption("TopToolBar");
            this.InputBox.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.Image"))));
            this.InputBox.SetCheckedCaption("TopButtonNew");
            this.InputBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InputBox.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.ImageOver"))));
            this.InputBox.SetFocusCaption("TopButtonNew_ImageOver");
            this.InputBox.Location = new System.Drawing.Point(0, 0);
            this.InputBox.Margin = new System.Windows.Forms.Padding(0);
            this.InputBox.Name = "TopButtonNew";
            this.InputBox.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonNew.ImageOverToDisabled"))));
            this.InputBox.SetDisabledCaption("TopButtonNew_ImageOverToDisabled");
            this.InputBox.Size = new System.Drawing.Size(65, 75);
            this.InputBox.TabIndex = 31;
            this.InputBox.Text = "New";
            this.InputBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InputBox.SetDisabledTextColor(SkinDocument.Silver);
            this.InputBox.SetPressedCaption("TimelessBitmap16pt");
            this.InputBox.SetNormalTextColor(SkinDocument.Ink);
            this.InputBox.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.InputBox.UseVisualStyleBackColor = false;
            this.InputBox.Click += (a, b) =>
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
            // removeButton
            // 
            this.removeButton.BackColor = SkinDocument.White;
            this.removeButton.SetNormalCaption("TopToolBar");
            this.removeButton.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.Image"))));
            this.removeButton.SetCheckedCaption("TopButtonOpenFile");
            this.removeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.removeButton.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.ImageOver"))));
            this.removeButton.SetFocusCaption("TopButtonOpenFile_ImageOver");
            this.removeButton.Location = new System.Drawing.Point(60, 0);
            this.removeButton.Margin = new System.Windows.Forms.Padding(0);
            this.removeButton.Name = "TopButtonOpenFile";
            this.removeButton.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonOpenFile.ImageOverToDisabled"))));
            this.removeButton.SetDisabledCaption("TopButtonOpenFile_ImageOverToDisabled");
            this.removeButton.Size = new System.Drawing.Size(65, 75);
            this.removeButton.TabIndex = 32;
            this.removeButton.Text = "Open File";
            this.removeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.removeButton.SetDisabledTextColor(SkinDocument.Silver);
            this.removeButton.SetPressedCaption("TimelessBitmap16pt");
            this.removeButton.SetNormalTextColor(SkinDocument.Ink);
            this.removeButton.SetHoverCaption("TimelessMediuM-Bold8pt");
            this.removeButton.UseVisualStyleBackColor = false;
            this.removeButton.Click += (a, b) =>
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
                this.SessionManager.RefreshStates();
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
                this.SessionManager.RefreshStates();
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
            // footerLabel
            // 
            this.footerLabel.BackColor = SkinDocument.White;
            this.footerLabel.SetBackColorName("LeftToolbar");
            this.footerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.footerLabel.ForeColor = SkinDocument.Ink;
            this.footerLabel.SetForeColorName("LeftToRight");
            this.footerLabel.Location = new System.Drawing.Point(0, 633);
            this.footerLabel.Margin = new System.Windows.Forms.Padding(0);
            this.footerLabel.Name = "HeaderLeftPanelButtonStamp";
            this.footerLabel.Size = new System.Drawing.Size(250, 51);
            this.footerLabel.TabIndex = 2;
            this.footerLabel.Text = "Stamp";
            this.footerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.LayoutPanel.Controls.Add(this.pasteItem, 1, 10);
            this.LayoutPanel.Controls.Add(this.footerLayout, 2, 1);
            this.LayoutPanel.Controls.Add(this.redoItem, 1, 5);
            this.LayoutPanel.Controls.Add(this.undoItem, 1, 7);
            this.LayoutPanel.Controls.Add(this.copyItem, 1, 6);
            this.LayoutPanel.Controls.Add(this.pinButton, 0, 9);
            this.LayoutPanel.Controls.Add(this.toolLayout, 4, 3);
            this.LayoutPanel.Controls.Add(this.bigLeftButtonTextShadow, 1, 4);
            this.LayoutPanel.Controls.Add(this.toggleItem, 0, 5);
            this.LayoutPanel.Controls.Add(this.contentPanel, 0, 7);
            this.LayoutPanel.Controls.Add(this.footerLabel, 0, 10);
            this.LayoutPanel.Controls.Add(this.previewPanel, 4, 1);
            this.LayoutPanel.Controls.Add(this.FooterPanel, 3, 2);
            this.LayoutPanel.Controls.Add(this.openButton, 0, 0);
            this.LayoutPanel.Controls.Add(this.HeaderPanel, 2, 2);
            this.LayoutPanel.Controls.Add(this.closeButton, 0, 1);
            this.LayoutPanel.Controls.Add(this.printButton, 1, 1);
            this.LayoutPanel.Controls.Add(this.ContentPanel, 0, 2);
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
            this.LayoutPanel.SetRowSpan(this.undoItem, 2);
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
            // pasteItem
            // 
            this.pasteItem.BackColor = SkinDocument.White;
            this.pasteItem.SetBackColorKey("LeftToolbar");
            this.pasteItem.SetImageKey(string.Empty);
            this.pasteItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pasteItem.ForeColor = SkinDocument.Ink;
            this.pasteItem.SetForeColorKey("LeftToRight");
            this.pasteItem.Location = new System.Drawing.Point(250, 633);
            this.pasteItem.Margin = new System.Windows.Forms.Padding(0);
            this.pasteItem.Name = "StatusLeftPanel2";
            this.pasteItem.Size = new System.Drawing.Size(60, 51);
            this.pasteItem.TabIndex = 42;
            // 
            // footerLayout
            // 
            this.footerLayout.AutoScroll = true;
            this.footerLayout.BackColor = SkinDocument.White;
            this.footerLayout.SetBackColorKey("TopToolBar");
            this.footerLayout.ColumnCount = 3;
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.footerLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.footerLayout.Controls.Add(this.mainLayout, 1, 0);
            this.footerLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.footerLayout.ForeColor = SkinDocument.Ink;
            this.footerLayout.SetForeColorKey("LeftToRight");
            this.footerLayout.Location = new System.Drawing.Point(312, 10);
            this.footerLayout.Margin = new System.Windows.Forms.Padding(0);
            this.footerLayout.Name = "pnlTopToolBarWrapper";
            this.footerLayout.RowCount = 1;
            this.footerLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.footerLayout.Size = new System.Drawing.Size(this.mainLayout.Size.Width, this.mainLayout.Size.Height);
            this.footerLayout.TabIndex = 31;
            this.LayoutPanel.SetColumnSpan(this.footerLayout, 2);
            // 
            // redoItem
            // 
            this.redoItem.BackColor = SkinDocument.White;
            this.redoItem.SetBackColorKey("LeftToolBar");
            this.redoItem.SetImageKey(string.Empty);
            this.redoItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.redoItem.ForeColor = SkinDocument.Ink;
            this.redoItem.SetForeColorKey("LeftToRight");
            this.redoItem.Location = new System.Drawing.Point(250, 187);
            this.redoItem.Margin = new System.Windows.Forms.Padding(0);
            this.redoItem.Name = "LeftSignPanelLeftToolBar";
            this.redoItem.Size = new System.Drawing.Size(60, 158);
            this.redoItem.TabIndex = 41;
            // 
            // undoItem
            // 
            this.undoItem.BackColor = SkinDocument.White;
            this.undoItem.SetBackColorKey("LeftToolBar");
            this.undoItem.SetImageKey(string.Empty);
            this.undoItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.undoItem.ForeColor = SkinDocument.Ink;
            this.undoItem.SetForeColorKey("LeftToRight");
            this.undoItem.Location = new System.Drawing.Point(250, 395);
            this.undoItem.Margin = new System.Windows.Forms.Padding(0);
            this.undoItem.Name = "LeftDocPanelLeftToolbar";
            this.LayoutPanel.SetRowSpan(this.undoItem, 2);
            this.undoItem.Size = new System.Drawing.Size(60, 208);
            this.undoItem.TabIndex = 41;
            // 
            // copyItem
            // 
            this.copyItem.BackColor = SkinDocument.White;
            this.copyItem.SetBackColorKey("LeftToolBar");
            this.copyItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("LeftToolBar.BackgroundImage")));
            this.copyItem.SetImageKey("LeftToolbarHeaderLeftButtonShadow");
            this.copyItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.copyItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyItem.ForeColor = SkinDocument.Ink;
            this.copyItem.SetForeColorKey("LeftToRight");
            this.copyItem.Location = new System.Drawing.Point(250, 346);
            this.copyItem.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.copyItem.Name = "ToolbarHeaderLeftButtonShadow";
            this.copyItem.Size = new System.Drawing.Size(60, 48);
            this.copyItem.TabIndex = 41;
            // 
            // pinButton
            // 
            this.pinButton.BackColor = SkinDocument.White;
            this.pinButton.SetBackColorKey("ToolStrip");
            this.pinButton.SetImageKey(string.Empty);
            this.pinButton.Controls.Add(this.DeviceLabel);
            this.pinButton.Controls.Add(this.DevicePicture);
            this.pinButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pinButton.ForeColor = SkinDocument.Ink;
            this.pinButton.SetForeColorKey("LeftToRight");
            this.pinButton.Location = new System.Drawing.Point(0, 603);
            this.pinButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.pinButton.Name = "LeftStatusPanel";
            this.pinButton.Size = new System.Drawing.Size(250, 30);
            this.pinButton.TabIndex = 1;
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
            // toggleItem
            // 
            this.toggleItem.BackColor = SkinDocument.White;
            this.toggleItem.SetBackColorKey("LeftToolBar");
            this.toggleItem.SetImageKey(string.Empty);
            this.toggleItem.Controls.Add(this.SignatureTree);
            this.toggleItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toggleItem.ForeColor = SkinDocument.Ink;
            this.toggleItem.SetForeColorKey("LeftToRight");
            this.toggleItem.Location = new System.Drawing.Point(0, 187);
            this.toggleItem.Margin = new System.Windows.Forms.Padding(0);
            this.toggleItem.Name = "ToolbarContainerTop";
            this.toggleItem.Padding = new System.Windows.Forms.Padding(10);
            this.toggleItem.Size = new System.Drawing.Size(250, 158);
            this.toggleItem.TabIndex = 41;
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
            // previewPanel
            // 
            this.previewPanel.BackColor = SkinDocument.White;
            this.previewPanel.SetNormalCaption("TopToolBar");
            this.previewPanel.SetDisabledImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.Image"))));
            this.previewPanel.SetCheckedCaption("TopButtonClose");
            this.previewPanel.SetSuppressDropDown(false);
            this.previewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewPanel.SetDropDownBelow(false);
            this.previewPanel.SetPressedImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.ImageOver"))));
            this.previewPanel.SetFocusCaption("TopButtonClose.ImageOver");
            this.previewPanel.Location = new System.Drawing.Point(1314, 10);
            this.previewPanel.Margin = new System.Windows.Forms.Padding(0);
            this.previewPanel.DropDownMenu = this.contextMenu;
            this.previewPanel.Name = "TopButtonClose";
            this.previewPanel.SetNormalImage(((System.Drawing.Image)(resources.GetObject("TopButtonClose.ImageOverToDisabled"))));
            this.previewPanel.SetDisabledCaption("TopButtonClose.ImageOverToDisabled");
            this.previewPanel.Size = new System.Drawing.Size(60, 75);
            this.previewPanel.TabIndex = 36;
            this.previewPanel.SetDisabledTextColor(SkinDocument.Silver);
            this.previewPanel.SetPressedCaption("TimelessBitmap16pt");
            this.previewPanel.SetNormalTextColor(SkinDocument.Ink);
            this.previewPanel.SetHoverCaption("LeftToRight");
            this.previewPanel.UseVisualStyleBackColor = false;
            // 
            // FooterPanel
            // 
            this.FooterPanel.BackColor = SkinDocument.LightGray;
            this.FooterPanel.SetBackColorKey("Main");
            this.FooterPanel.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.FooterPanel, 2);
            this.FooterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FooterPanel.ForeColor = SkinDocument.Ink;
            this.FooterPanel.SetForeColorKey("LeftToRight");
            this.FooterPanel.Location = new System.Drawing.Point(312, 85);
            this.FooterPanel.Margin = new System.Windows.Forms.Padding(0);
            this.FooterPanel.Name = "ContentLayoutFrame";
            this.FooterPanel.Size = new System.Drawing.Size(1062, 2);
            this.FooterPanel.TabIndex = 37;
            // 
            // openButton
            // 
            this.openButton.BackColor = SkinDocument.SlateDark;
            this.openButton.SetBackColorKey("LayoutTopMainGreenStripe");
            this.openButton.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.openButton, 5);
            this.openButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openButton.ForeColor = SkinDocument.Ink;
            this.openButton.SetForeColorKey("LeftToRight");
            this.openButton.Location = new System.Drawing.Point(0, 0);
            this.openButton.Margin = new System.Windows.Forms.Padding(0);
            this.openButton.Name = "LayoutTopMainGreenStripe";
            this.openButton.Size = new System.Drawing.Size(1374, 10);
            this.openButton.TabIndex = 32;
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.BackColor = SkinDocument.LightGray;
            this.HeaderPanel.SetBackColorKey("Main");
            this.HeaderPanel.SetImageKey(string.Empty);
            this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HeaderPanel.ForeColor = SkinDocument.Ink;
            this.HeaderPanel.SetForeColorKey("LeftToRight");
            this.HeaderPanel.Location = new System.Drawing.Point(310, 10);
            this.HeaderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.HeaderPanel.Name = "LayoutLeftMainDividingLine";
            this.LayoutPanel.SetRowSpan(this.HeaderPanel, 9);
            this.HeaderPanel.Size = new System.Drawing.Size(2, 674);
            this.HeaderPanel.TabIndex = 33;
            // 
            // closeButton
            // 
            this.closeButton.BackColor = SkinDocument.White;
            this.closeButton.SetBackColorKey("LeftToolBarHeader");
            this.closeButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonLogo.BackgroundImage")));
            this.closeButton.SetImageKey("LayoutLeftMainToolbarHeaderLogo");
            this.closeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.closeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.closeButton.ForeColor = SkinDocument.Ink;
            this.closeButton.SetForeColorKey("LeftToRight");
            this.closeButton.Location = new System.Drawing.Point(0, 10);
            this.closeButton.Margin = new System.Windows.Forms.Padding(0);
            this.closeButton.Name = "LayoutLeftMainToolbarHeaderLogo";
            this.closeButton.Size = new System.Drawing.Size(250, 75);
            this.closeButton.TabIndex = 34;
            // 
            // printButton
            // 
            this.printButton.BackColor = SkinDocument.White;
            this.printButton.SetBackColorKey("LeftToolBarHeader");
            this.printButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ToolbarHeaderLeftButton.BackgroundImage")));
            this.printButton.SetImageKey("LayoutLeftMainToolbarHeaderNaviButton");
            this.printButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.printButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printButton.ForeColor = SkinDocument.Ink;
            this.printButton.SetForeColorKey("LeftToRight");
            this.printButton.Location = new System.Drawing.Point(250, 10);
            this.printButton.Margin = new System.Windows.Forms.Padding(0);
            this.printButton.Name = "LayoutLeftMainToolbarHeaderNaviButton";
            this.printButton.Size = new System.Drawing.Size(60, 75);
            this.printButton.TabIndex = 35;
            // 
            // ContentPanel
            // 
            this.ContentPanel.BackColor = SkinDocument.LightGray;
            this.ContentPanel.SetBackColorKey("Main");
            this.ContentPanel.SetImageKey(string.Empty);
            this.LayoutPanel.SetColumnSpan(this.ContentPanel, 2);
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.ForeColor = SkinDocument.Ink;
            this.ContentPanel.SetForeColorKey("LeftToRight");
            this.ContentPanel.Location = new System.Drawing.Point(0, 85);
            this.ContentPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ContentPanel.Name = "LayoutLeftMainDividingTopToSubText";
            this.ContentPanel.Size = new System.Drawing.Size(310, 2);
            this.ContentPanel.TabIndex = 36;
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
            this.bigLeftButtonTextPanel.Controls.Add(this.showAllItem);
            this.bigLeftButtonTextPanel.Controls.Add(this.statusText);
            this.bigLeftButtonTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bigLeftButtonTextPanel.ForeColor = SkinDocument.Ink;
            this.bigLeftButtonTextPanel.SetForeColorKey("LeftToRight");
            this.bigLeftButtonTextPanel.Location = new System.Drawing.Point(0, 138);
            this.bigLeftButtonTextPanel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.bigLeftButtonTextPanel.Name = "ToolbarHeaderBigLeftButtonText";
            this.bigLeftButtonTextPanel.Size = new System.Drawing.Size(250, 48);
            this.bigLeftButtonTextPanel.TabIndex = 42;
            // 
            // showAllItem
            // 
            this.showAllItem.BackColor = SkinDocument.White;
            this.showAllItem.SetBackColorKey("LeftToolBar");
            this.showAllItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonStamp2.BackgroundImage")));
            this.showAllItem.SetImageKey("LeftToolbarHeaderBigLeftButtonTextShadow");
            this.showAllItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.showAllItem.Dock = System.Windows.Forms.DockStyle.Right;
            this.showAllItem.ForeColor = SkinDocument.Ink;
            this.showAllItem.SetForeColorKey("LeftToRight");
            this.showAllItem.Location = new System.Drawing.Point(190, 0);
            this.showAllItem.Margin = new System.Windows.Forms.Padding(0);
            this.showAllItem.Name = "LeftToolbarHeaderBigLeftButtonTextHover";
            this.showAllItem.Size = new System.Drawing.Size(60, 48);
            this.showAllItem.TabIndex = 41;
            // 
            // statusText
            // 
            this.statusText.BackColor = SkinDocument.White;
            this.statusText.SetBackColorName("LeftToolBar");
            this.statusText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusText.ForeColor = SkinDocument.Ink;
            this.statusText.SetForeColorName("LeftToolbarHeaderBigLeftButtonText");
            this.statusText.Location = new System.Drawing.Point(0, 0);
            this.statusText.Margin = new System.Windows.Forms.Padding(0);
            this.statusText.Name = "LeftToolbarHeaderBigLeftButtonText";
            this.statusText.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.statusText.Size = new System.Drawing.Size(250, 48);
            this.statusText.TabIndex = 40;
            this.statusText.Text = "Print";
            this.statusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // leftButtonTextPanel
            // 
            this.leftButtonTextPanel.BackColor = SkinDocument.White;
            this.leftButtonTextPanel.SetBackColorKey("LeftToolBar");
            this.leftButtonTextPanel.SetImageKey(string.Empty);
            this.leftButtonTextPanel.Controls.Add(this.infoLabel);
            this.leftButtonTextPanel.Controls.Add(this.hideItem);
            this.leftButtonTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButtonTextPanel.ForeColor = SkinDocument.Ink;
            this.leftButtonTextPanel.SetForeColorKey("LeftToRight");
            this.leftButtonTextPanel.Location = new System.Drawing.Point(0, 346);
            this.leftButtonTextPanel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.leftButtonTextPanel.Name = "ToolbarHeaderLeftButtonText";
            this.leftButtonTextPanel.Size = new System.Drawing.Size(250, 48);
            this.leftButtonTextPanel.TabIndex = 43;
            // 
            // infoLabel
            // 
            this.infoLabel.BackColor = SkinDocument.White;
            this.infoLabel.SetBackColorName("LeftToolBar");
            this.infoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel.ForeColor = SkinDocument.Ink;
            this.infoLabel.SetForeColorName("LeftToolbarHeaderBigLeftButtonText");
            this.infoLabel.Location = new System.Drawing.Point(0, 0);
            this.infoLabel.Margin = new System.Windows.Forms.Padding(0);
            this.infoLabel.Name = "ToolbarHeaderLeftButtonText";
            this.infoLabel.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.infoLabel.Size = new System.Drawing.Size(190, 48);
            this.infoLabel.TabIndex = 43;
            this.infoLabel.Text = "Print";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hideItem
            // 
            this.hideItem.BackColor = SkinDocument.White;
            this.hideItem.SetBackColorKey("LeftToolBar");
            this.hideItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderLeftPanelButtonStamp.BackgroundImage")));
            this.hideItem.SetImageKey("LeftToolbarHeaderLeftButtonShadow");
            this.hideItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.hideItem.Dock = System.Windows.Forms.DockStyle.Right;
            this.hideItem.ForeColor = SkinDocument.Ink;
            this.hideItem.SetForeColorKey("LeftToRight");
            this.hideItem.Location = new System.Drawing.Point(190, 0);
            this.hideItem.Margin = new System.Windows.Forms.Padding(0);
            this.hideItem.Name = "LeftToolbarHeaderLeftButtonTextHover";
            this.hideItem.Size = new System.Drawing.Size(60, 48);
            this.hideItem.TabIndex = 42;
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
            this.mainLayout.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.LayoutPanel.ResumeLayout(false);
            this.footerLayout.ResumeLayout(false);
            this.footerLayout.PerformLayout();
            this.pinButton.ResumeLayout(false);
            this.toolLayout.ResumeLayout(false);
            this.toolLayout.PerformLayout();
            this.toggleItem.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.naviButtonDescPanel.ResumeLayout(false);
            this.bigLeftButtonTextPanel.ResumeLayout(false);
            this.leftButtonTextPanel.ResumeLayout(false);
            this.ResumeLayout(false);
	}
}
