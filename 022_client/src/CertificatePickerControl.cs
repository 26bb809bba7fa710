/*
 * Shows a list of X.509 certificates in a themed list view, keeps track of the one the user
 * picked, and lets the user open the platform certificate dialog for it. Callers pass a collection
 * to SetCertificates, which fills the list, shows it and hides the loading label. Selection
 * changes in the list update the stored certificate and are passed on to handlers added with
 * AddSelectionChangedHandler. Colors come from skin color names set through the two setters; each
 * setter marks a pending theme update that Execute applies on the next paint. List and label
 * updates are marshalled to the UI thread when they are called from another thread.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using quateza.client.Classes.Utils;

internal sealed class CertificatePickerControl : UserControl, IExecutable
{
    private static readonly ILog mLogger = LogManager.GetLogger("TabletSign");
    private string mTheme;
    private string mForeColor;
    private X509Certificate2Collection mCertificates;
    private X509Certificate2 mSelectedCertificate;
    /// <summary>
    /// Multicast delegate built by AddSelectionChangedHandler and RemoveSelectionChangedHandler; it
    /// is null while no handler is registered, which the raising code checks for.
    /// </summary>
    private EventHandler<ValueEventArgs<X509Certificate2>> mSelectedCertChangedEventHandler;
    private TableLayoutPanel tlp_Main;
    private ThemedListView lv_CertList;
    private ColumnHeader hdrh_CertSubject;
    private ColumnHeader hdrh_CertIssuer;
    private ColumnHeader hdrh_CertValidUntil;
    private Panel pnl_CertList;
    private Label lbl_LoadingCertificates;
    private ThemedButton.MutedStyle l_btn_ShowCertDetails;
    /// <summary>
    /// Starts true so the first paint applies the theme colors; the color setters raise it again,
    /// and Execute clears it once the colors are applied.
    /// </summary>
    private bool themeUpdatePending = true;
    private IContainer components = null;

    public CertificatePickerControl()
    {
        this.SetSelectedCertificate(null);
        this.InitializeComponent();
        hdrh_CertSubject.Text = Translator.Translate("TabletSign", "CertSubject");
        hdrh_CertIssuer.Text = Translator.Translate("TabletSign", "CertIssuer");
        hdrh_CertValidUntil.Text = Translator.Translate("TabletSign", "CertValidUntil");
        lbl_LoadingCertificates.Text = Translator.Translate("TabletSign", "LoadingCertificates");

        l_btn_ShowCertDetails.Text = Translator.Translate("TabletSign", "ShowCertDetails");
        // The wait cursor stays until ShowListView or HideLabel switches to the AppStarting cursor
        // after certificates arrive.
        Cursor.Current = Cursors.WaitCursor;
        this.RightToLeft = RightToLeft.Inherit;
        try
        {
            // Right-to-left mirroring of the list follows the current translation language; any
            // failure while reading it falls back to left-to-right instead of aborting
            // construction.
            lv_CertList.RightToLeft = Translator.GetCurrentLanguage().Rtl ? RightToLeft.Yes : RightToLeft.No;
            lv_CertList.RightToLeftLayout = (lv_CertList.RightToLeft) == RightToLeft.Yes;
        }
        catch (Exception ex)
        {
            mLogger.Error("Unable to set RTL support", ex);
            lv_CertList.RightToLeft = RightToLeft.No;
            lv_CertList.RightToLeftLayout = false;
        }
    }

    public string GetBackColorName()
    {
        return this.mTheme;
    }

    public void SetBackColorName(string theme)
    {
        // Null becomes an empty name. The Refresh that follows triggers a paint, and that paint
        // runs Execute to apply the new color.
        this.mTheme = theme ?? string.Empty;
        this.themeUpdatePending = true;
        this.Refresh();
    }

    public string GetForeColorName()
    {
        return this.mForeColor;
    }

    public void SetForeColorName(string foreColor)
    {
        this.mForeColor = foreColor ?? string.Empty;
        this.themeUpdatePending = true;
        this.Refresh();
    }

    public X509Certificate2Collection GetCertificates()
    {
        return this.mCertificates;
    }

    public void SetCertificates(X509Certificate2Collection certificates)
    {
        // A null collection becomes an empty one so PopulateListView can enumerate it; the list is
        // then shown with no rows and the loading label is still hidden.
        this.mCertificates = certificates ?? new X509Certificate2Collection();
        this.PopulateListView();
        this.ShowListView();
        this.HideLabel();
    }

    public void SelectCertificateByThumbprint(string thumb)
    {
        // With an empty list nothing is selected. Otherwise the row is chosen whose certificate
        // thumbprint matches after both sides pass through CertificateManager.FormatThumb. A null
        // or empty thumb, or no match, selects the first row. Setting Selected raises
        // SelectedIndexChanged, which stores the certificate and notifies handlers, and Select
        // gives the list focus.
        if (lv_CertList.Items.Count > 0)
        {
            if (!string.IsNullOrEmpty(thumb))
            {
                for (int i = 0; i < lv_CertList.Items.Count; i++)
                {
                    ListViewItem item = lv_CertList.Items[i];
                    X509Certificate2 cert = item.Tag as X509Certificate2;
                    if (cert != null && CertificateManager.FormatThumb(thumb) == CertificateManager.FormatThumb(cert.Thumbprint))
                    {
                        lv_CertList.Items[i].Selected = true;
                        lv_CertList.Select();
                        return;
                    }
                }
            }

            lv_CertList.Items[0].Selected = true;
            lv_CertList.Select();
        }
    }

    public void RefreshCertificates()
    {
        // Clears only the stored certificate, without notifying handlers; the list is rebuilt only
        // if a collection was set before, because PopulateListView enumerates it.
        this.SetSelectedCertificate(null);
        if (GetCertificates() != null)
        {
            this.PopulateListView();
        }
        else
        {
            mLogger.Debug("Called CertificateSelect.ClearSelectedCertificate(), but there are no certificates to select. This should only happen when show/hide is in use");
        }
    }

    private void PopulateListView()
    {
        // Invoke runs this method again on the UI thread and blocks until it returns.
        if (InvokeRequired)
        {
            Invoke(new MethodInvoker(this.PopulateListView));
        }
        else
        {
            // Rebuilding from scratch means repeated calls never duplicate rows.
            lv_CertList.Items.Clear();
            X509Certificate2Enumerator enumerator = GetCertificates().GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 cert = enumerator.Current;
                try
                {
                    // The columns are the subject simple name, the issuer simple name (second
                    // argument true) and the expiry date. Tag keeps the certificate so a selected
                    // row maps back to it. A certificate that throws here is logged and skipped,
                    // and the rest are still added.
                    ListViewItem item = new ListViewItem(new string[] { 
                        cert.GetNameInfo(X509NameType.SimpleName, false), 
                        cert.GetNameInfo(X509NameType.SimpleName, true), 
                        cert.NotAfter.ToShortDateString() }) {
                        Tag = cert
                    };
                    lv_CertList.Items.Add(item);
                }
                catch (Exception ex)
                {
                    mLogger.Error("Unable to populate list of certificates", ex);
                }
            }
        }
    }

    private void ShowListView()
    {
        if (lv_CertList.InvokeRequired)
        {
            lv_CertList.Invoke(new MethodInvoker(this.ShowListView));
        }
        else
        {
            lv_CertList.Visible = true;
            lv_CertList.Refresh();
            // Replaces the wait cursor set in the constructor.
            Cursor.Current = Cursors.AppStarting;
        }
    }

    private void HideLabel()
    {
        if (lbl_LoadingCertificates.InvokeRequired)
        {
            lbl_LoadingCertificates.Invoke(new MethodInvoker(this.HideLabel));
        }
        else
        {
            lbl_LoadingCertificates.Visible = false;
            Cursor.Current = Cursors.AppStarting;
        }
    }

    public X509Certificate2 GetSelectedCertificate()
    {
        return this.mSelectedCertificate;
    }

    private void SetSelectedCertificate(X509Certificate2 certificate)
    {
        this.mSelectedCertificate = certificate;
    }

    public void AddSelectionChangedHandler(EventHandler<ValueEventArgs<X509Certificate2>> handler)
    {
        // Delegate.Combine with a null field returns just the new handler; Delegate.Remove returns
        // null once the last handler is removed.
        this.mSelectedCertChangedEventHandler = (EventHandler<ValueEventArgs<X509Certificate2>>)Delegate.Combine(this.mSelectedCertChangedEventHandler, handler);
    }

    public void RemoveSelectionChangedHandler(EventHandler<ValueEventArgs<X509Certificate2>> handler)
    {
        this.mSelectedCertChangedEventHandler = (EventHandler<ValueEventArgs<X509Certificate2>>)Delegate.Remove(this.mSelectedCertChangedEventHandler, handler);
    }

    /// <summary>
    /// MultiSelect is off, so only the first selected item counts. Handlers receive null when the
    /// selection is cleared, and the stored selection is cleared as well in that case.
    /// </summary>
    private void lv_CertList_SelectedIndexChanged(object sender, EventArgs e)
    {
        ListView.SelectedListViewItemCollection items = lv_CertList.SelectedItems;
        if (items.Count > 0)
        {
            ListViewItem item = items[0];
            this.SetSelectedCertificate(item.Tag as X509Certificate2);
            if (this.mSelectedCertChangedEventHandler != null)
            {
                this.mSelectedCertChangedEventHandler(this, new ValueEventArgs<X509Certificate2>(this.GetSelectedCertificate()));
            }
        }
        else
        {
            this.SetSelectedCertificate(null);
            if (this.mSelectedCertChangedEventHandler != null)
            {
                this.mSelectedCertChangedEventHandler(this, new ValueEventArgs<X509Certificate2>(null));
            }
        }

        // The details button can be used only while a row is selected.
        l_btn_ShowCertDetails.Enabled = items.Count > 0;
    }

    private void l_btn_ShowCertDetails_Click(object sender, EventArgs e)
    {
        // Opens the platform certificate dialog for the stored certificate; nothing happens when
        // none is stored.
        if (this.GetSelectedCertificate() != null)
        {
            X509Certificate2UI.DisplayCertificate(GetSelectedCertificate());
        }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // Both paint overrides call Execute first so pending colors are set before painting; once
        // the colors are applied, the cleared flag makes these calls return at once.
        this.Execute();
        base.OnPaintBackground(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        this.Execute();
        base.OnPaint(e);
    }

    public void Execute()
    {
        if (!this.themeUpdatePending)
        {
            return;
        }

        // Names that resolve to no skin color use the defaults passed here, white for the
        // background and ink for text.
        this.BackColor = SkinDocument.GetColorOrDefault(this.GetBackColorName(), SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(this.GetForeColorName(), SkinDocument.Ink);

        lv_CertList.BackColor = this.BackColor;
        lv_CertList.ForeColor = this.ForeColor;

        lbl_LoadingCertificates.ForeColor = this.ForeColor;
        lbl_LoadingCertificates.BackColor = this.BackColor;

        // The button applies its own theme through its Execute.
        l_btn_ShowCertDetails.Execute();

        this.themeUpdatePending = false;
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
        this.tlp_Main = new TableLayoutPanel();
        this.pnl_CertList = new Panel();
        this.lbl_LoadingCertificates = new Label();
        this.lv_CertList = new ThemedListView();
        this.hdrh_CertSubject = new ColumnHeader();
        this.hdrh_CertIssuer = new ColumnHeader();
        this.hdrh_CertValidUntil = new ColumnHeader();
        this.l_btn_ShowCertDetails = new ThemedButton.MutedStyle();
        this.tlp_Main.SuspendLayout();
        this.pnl_CertList.SuspendLayout();
        this.SuspendLayout();
        // 
        // tlp_Main
        // 
        this.tlp_Main.ColumnCount = 1;
        this.tlp_Main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tlp_Main.Controls.Add(this.pnl_CertList, 0, 0);
        this.tlp_Main.Controls.Add(this.l_btn_ShowCertDetails, 0, 1);
        this.tlp_Main.Dock = DockStyle.Fill;
        this.tlp_Main.Location = new Point(0, 0);
        this.tlp_Main.Margin = new Padding(0);
        this.tlp_Main.Name = StringResolver.GetString(-378132567);
        this.tlp_Main.RowCount = 2;
        this.tlp_Main.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tlp_Main.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
        this.tlp_Main.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tlp_Main.Size = new Size(388, 259);
        this.tlp_Main.TabIndex = 100;
        // 
        // pnl_CertList
        // 
        this.pnl_CertList.Controls.Add(this.lbl_LoadingCertificates);
        this.pnl_CertList.Controls.Add(this.lv_CertList);
        this.pnl_CertList.Dock = DockStyle.Fill;
        this.pnl_CertList.Location = new Point(0, 0);
        this.pnl_CertList.Margin = new Padding(0);
        this.pnl_CertList.Name = StringResolver.GetString(-378132560);
        this.pnl_CertList.Size = new Size(388, 224);
        this.pnl_CertList.TabIndex = 1;
        // 
        // lbl_LoadingCertificates
        // 
        this.lbl_LoadingCertificates.AutoSize = true;
        this.lbl_LoadingCertificates.BackColor = SkinDocument.White;
        this.lbl_LoadingCertificates.Location = new Point(4, 4);
        this.lbl_LoadingCertificates.Name = StringResolver.GetString(-378132924);
        this.lbl_LoadingCertificates.Size = new Size(54, 13);
        this.lbl_LoadingCertificates.TabIndex = 1;
        this.lbl_LoadingCertificates.Text = StringResolver.GetString(-378132905);
        // 
        // lv_CertList
        // 
        this.lv_CertList.Columns.AddRange(new ColumnHeader[] {
            this.hdrh_CertSubject,
            this.hdrh_CertIssuer,
            this.hdrh_CertValidUntil});
        this.lv_CertList.Dock = DockStyle.Fill;
        this.lv_CertList.FullRowSelect = true;
        this.lv_CertList.GridLines = true;
        this.lv_CertList.Location = new Point(0, 0);
        this.lv_CertList.Margin = new Padding(0);
        this.lv_CertList.MultiSelect = false;
        this.lv_CertList.Name = StringResolver.GetString(-378132896);
        this.lv_CertList.Size = new Size(388, 224);
        this.lv_CertList.TabIndex = 0;
        this.lv_CertList.UseCompatibleStateImageBehavior = false;
        this.lv_CertList.View = View.Details;
        this.lv_CertList.Visible = false;
        this.lv_CertList.SelectedIndexChanged += new EventHandler(this.lv_CertList_SelectedIndexChanged);
        // 
        // hdrh_CertSubject
        // 
        this.hdrh_CertSubject.Text = StringResolver.GetString(-378132873);
        this.hdrh_CertSubject.Width = 160;
        // 
        // hdrh_CertIssuer
        // 
        this.hdrh_CertIssuer.Text = StringResolver.GetString(-378132985);
        this.hdrh_CertIssuer.Width = 130;
        // 
        // hdrh_CertValidUntil
        // 
        this.hdrh_CertValidUntil.Text = StringResolver.GetString(-378132969);
        this.hdrh_CertValidUntil.Width = 80;
        // 
        // l_btn_ShowCertDetails
        // 
        this.l_btn_ShowCertDetails.Anchor = AnchorStyles.Left;
        this.l_btn_ShowCertDetails.AutoSize = true;
        this.l_btn_ShowCertDetails.Location = new Point(3, 230);
        this.l_btn_ShowCertDetails.Name = StringResolver.GetString(-378132931);
        this.l_btn_ShowCertDetails.Size = new Size(115, 23);
        this.l_btn_ShowCertDetails.TabIndex = 17;
        this.l_btn_ShowCertDetails.Text = StringResolver.GetString(-378132785);
        this.l_btn_ShowCertDetails.UseVisualStyleBackColor = false;
        this.l_btn_ShowCertDetails.Enabled = false;
        this.l_btn_ShowCertDetails.Click += new EventHandler(this.l_btn_ShowCertDetails_Click);
        // 
        // CertificatePickerControl
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = SkinDocument.White;
        this.Controls.Add(this.tlp_Main);
        this.Name = StringResolver.GetString(-378132769);
        this.Size = new Size(388, 259);
        this.tlp_Main.ResumeLayout(false);
        this.tlp_Main.PerformLayout();
        this.pnl_CertList.ResumeLayout(false);
        this.pnl_CertList.PerformLayout();
        this.ResumeLayout(false);
    }
}
