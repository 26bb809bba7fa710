/*
 * A borderless form that asks whether to enable demo mode and links to a readme file beside the
 * executable. The demo mode button closes it with DialogResult.Yes, the other button with
 * DialogResult.Ignore, and the constructor replaces the designer texts with translated ones before
 * calling InitializeForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class SignatureWarningDialog : AccentForm
{
	private IContainer components = null;

	public SignatureWarningDialog(PendingRequest instance) : base(instance)
	{
		InitializeComponent();

		// Initialize public values
		m_publicButtonEnableDemoMode.Visible = true;
		m_publicButtonClosePublicMessageBox.Visible = true;
		// Texts are looked up under the FormReadmeInformation section, which matches the form Name
		// set in InitializeComponent.
		m_labelMessage.Text = Translator.Translate("FormReadmeInformation", "m_labelMessage");
		m_publicButtonEnableDemoMode.Text = Translator.Translate("FormReadmeInformation", "m_publicButtonEnableDemoMode");
		m_publicButtonClosePublicMessageBox.Text = Translator.Translate("FormReadmeInformation", "m_publicButtonClosePublicMessageBox");
		m_labelHyperlinkReadmeFile.Text = Translator.Translate("FormReadmeInformation", "readmeSubtitle3");

		InitializeForm();
	}

	private void onClick_publicButtonEnableDemoMode(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Yes;
		Close();
	}

	private void onClick_m_linkReadmeFile(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			// Open readme.txt file (from root directory)
			string executingAssemblyFileName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			string modelFilePath = System.IO.Path.Combine(executingAssemblyFileName, "readme.txt");
			System.Diagnostics.Process.Start(modelFilePath);
		}
		catch(System.Exception)
		{
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureWarningDialog));
		m_labelMessage = new HoverImageLabel();
		m_labelHyperlinkReadmeFile = new ThemedLinkLabel();
		uiButtonMemoPanelFlow = new StyledFlowPanel();
		m_publicButtonClosePublicMessageBox = new ThemedButton.PrimaryStyle();
		m_publicButtonEnableDemoMode = new ThemedButton.MutedStyle();
		m_labelImage = new ImagePanel();
		uiButtonMemoPanelFlow.SuspendLayout();
		SuspendLayout();
		// 
		// m_labelMessage
		// 
		m_labelMessage.BackColor = SkinDocument.White;
		m_labelMessage.SetBackColorName(StringResolver.GetString(-378126756));
		m_labelMessage.Font = new Font("Microsoft Sans Serif", 13f);
		m_labelMessage.ForeColor = SkinDocument.SlateDark;
		m_labelMessage.SetForeColorName(StringResolver.GetString(-378131055));
		m_labelMessage.Location = new Point(34, 93);
		m_labelMessage.Margin = new Padding(0);
		m_labelMessage.Name = "m_labelMessage";
		m_labelMessage.Size = new Size(338, 89);
		m_labelMessage.TabIndex = 3;
		m_labelMessage.Text = "Enables demonstration mode of the interactive control window for testing purposes. Requires restarting of the application.";
		m_labelMessage.TextAlign = ContentAlignment.TopCenter;
		// 
		// m_labelHyperlinkReadmeFile
		// 
		m_labelHyperlinkReadmeFile.BackColor = SkinDocument.White;
		m_labelHyperlinkReadmeFile.SetBackColorKey(StringResolver.GetString(-378126756));
		m_labelHyperlinkReadmeFile.ForeColor = SkinDocument.Ink;
		m_labelHyperlinkReadmeFile.SetForeColorKey(StringResolver.GetString(-378126767));
		m_labelHyperlinkReadmeFile.LinkColor = SkinDocument.TealDark;
		m_labelHyperlinkReadmeFile.SetLinkColorKey(StringResolver.GetString(-378133864));
		m_labelHyperlinkReadmeFile.Location = new Point(31, 200);
		m_labelHyperlinkReadmeFile.Margin = new Padding(0);
		m_labelHyperlinkReadmeFile.Name = "m_labelHyperlinkReadmeFile";
		m_labelHyperlinkReadmeFile.Size = new Size(338, 13);
		m_labelHyperlinkReadmeFile.TabIndex = 5;
		m_labelHyperlinkReadmeFile.TabStop = true;
		m_labelHyperlinkReadmeFile.Text = "Please read readme.txt file for further instructions.";
		m_labelHyperlinkReadmeFile.TextAlign = ContentAlignment.TopCenter;
		m_labelHyperlinkReadmeFile.LinkClicked += new LinkLabelLinkClickedEventHandler(onClick_m_linkReadmeFile);
		// 
		// uiButtonMemoPanelFlow
		// 
		uiButtonMemoPanelFlow.BackColor = SkinDocument.White;
		uiButtonMemoPanelFlow.SetBackColorName(StringResolver.GetString(-378126756));
		uiButtonMemoPanelFlow.SetBackgroundImagePath(string.Empty);
		uiButtonMemoPanelFlow.Controls.Add(m_publicButtonClosePublicMessageBox);
		uiButtonMemoPanelFlow.Controls.Add(m_publicButtonEnableDemoMode);
		uiButtonMemoPanelFlow.Dock = DockStyle.Bottom;
		uiButtonMemoPanelFlow.FlowDirection = FlowDirection.RightToLeft;
		uiButtonMemoPanelFlow.ForeColor = SkinDocument.Ink;
		uiButtonMemoPanelFlow.SetForeColorName(StringResolver.GetString(-378126767));
		uiButtonMemoPanelFlow.Location = new Point(30, 226);
		uiButtonMemoPanelFlow.Margin = new Padding(0);
		uiButtonMemoPanelFlow.Name = "uiButtonMemoPanelFlow";
		uiButtonMemoPanelFlow.Size = new Size(342, 35);
		uiButtonMemoPanelFlow.TabIndex = 20;
		// 
		// m_publicButtonClosePublicMessageBox
		// 
		m_publicButtonClosePublicMessageBox.Anchor = AnchorStyles.None;
		m_publicButtonClosePublicMessageBox.Location = new Point(259, 3);
		m_publicButtonClosePublicMessageBox.Name = "m_publicButtonClosePublicMessageBox";
		m_publicButtonClosePublicMessageBox.Size = new Size(80, 23);
		m_publicButtonClosePublicMessageBox.TabIndex = 17;
		m_publicButtonClosePublicMessageBox.Text = "No";
		m_publicButtonClosePublicMessageBox.UseVisualStyleBackColor = false;
		m_publicButtonClosePublicMessageBox.Click += new EventHandler((object sender, EventArgs e) =>
		{
			DialogResult = DialogResult.Ignore;
			Close();
		});
		// 
		// m_publicButtonEnableDemoMode
		// 
		m_publicButtonEnableDemoMode.Anchor = AnchorStyles.None;
		m_publicButtonEnableDemoMode.AutoSize = true;
		m_publicButtonEnableDemoMode.Location = new Point(173, 3);
		m_publicButtonEnableDemoMode.Name = "m_publicButtonEnableDemoMode";
		m_publicButtonEnableDemoMode.Size = new Size(80, 23);
		m_publicButtonEnableDemoMode.TabIndex = 16;
		m_publicButtonEnableDemoMode.Text = "Enable demo mode";
		m_publicButtonEnableDemoMode.UseVisualStyleBackColor = false;
		m_publicButtonEnableDemoMode.Click += new EventHandler(onClick_publicButtonEnableDemoMode);
		// 
		// m_labelImage
		// 
		m_labelImage.BackColor = SkinDocument.White;
		m_labelImage.SetBackColorKey(StringResolver.GetString(-378126756));
		m_labelImage.BackgroundImage = (Image)resources.GetObject(StringResolver.GetString(-378088502));
		m_labelImage.SetImageKey(StringResolver.GetString(-378088470));
		m_labelImage.BackgroundImageLayout = ImageLayout.Center;
		m_labelImage.ForeColor = SkinDocument.Ink;
		m_labelImage.SetForeColorKey(StringResolver.GetString(-378126767));
		m_labelImage.Location = new Point(34, 3);
		m_labelImage.Name = "m_labelImage";
		m_labelImage.Size = new Size(338, 77);
		m_labelImage.TabIndex = 22;
		// 
		// SignatureWarningDialog
		// 
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = SkinDocument.White;
		ClientSize = new Size(402, 261);
		ControlBox = false;
		Controls.Add(m_labelImage);
		Controls.Add(uiButtonMemoPanelFlow);
		Controls.Add(m_labelMessage);
		Controls.Add(m_labelHyperlinkReadmeFile);
		ForeColor = SkinDocument.Ink;
		FormBorderStyle = FormBorderStyle.None;
		Icon = ((Icon)(resources.GetObject("$this.Icon")));
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FormReadmeInformation";
		Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
		uiButtonMemoPanelFlow.ResumeLayout(false);
		uiButtonMemoPanelFlow.PerformLayout();
		ResumeLayout(false);
	}

	private HoverImageLabel m_labelMessage;
	private ThemedLinkLabel m_labelHyperlinkReadmeFile;
	private StyledFlowPanel uiButtonMemoPanelFlow;
	private ThemedButton.MutedStyle m_publicButtonEnableDemoMode;
	private ThemedButton.PrimaryStyle m_publicButtonClosePublicMessageBox;
	private ImagePanel m_labelImage;
}
