using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;

public sealed class SettingsForm : Form
{
    #region Properties

    private static readonly ILog Log = LogManager.GetLogger(StringResolver.Resolve(-135337671));

    #endregion

    #region Constructor

    public SettingsForm()
    {
        InitializeComponent();
        // Layout stays suspended while rows are added and is applied once by ResumeLayout(true) at
        // the end.
        SuspendLayout();
        Icon = AppSettings.AppIcon;

        var softwareName = AppSettings.ProductTitle + StringResolver.Resolve(-135337548) + AppSettings.AssemblyVersion;
        Text = AppSettings.Translate(StringResolver.Resolve(-135337587), StringResolver.Resolve(-135337573), new object[] { softwareName });
        lbApplicationName.Text = softwareName;
        // Keeps the right edge fixed: if it was 559 and the new text pushes it to 600, Left moves
        // back by 41.
        var x = lbCopyright.Right;
        lbCopyright.Text = AppSettings.AssemblyDescription;
        lbCopyright.Left -= lbCopyright.Right - x;

        lbApplicationPath.Text = ResourceLoader.ReadCopyright(Assembly.GetExecutingAssembly(), string.Format(StringResolver.Resolve(-135337617), DateTime.UtcNow.Year));
        lbEndpointsHeadline.Text = AppSettings.Translate(StringResolver.Resolve(-135337587), StringResolver.Resolve(-135337614), new object[0]);

        lbEndpointsHeadline.Font = new Font(lbEndpointsHeadline.Font, FontStyle.Bold);

        var y    = 10;
        // One pixel more than a scrollbar's width is reserved so rows do not sit under the
        // vertical scrollbar.
        var avsw = SystemInformation.VerticalScrollBarWidth + 1;
        // Width is the form width minus the left offset and the larger of that offset and the
        // reserve, e.g. 600 - 12 - max(18, 12) = 570.
        panelEndpoints.Size = new Size(Width - panelEndpoints.Location.X - Math.Max(avsw, panelEndpoints.Location.X), panelEndpoints.Size.Height);
        // y is the top of the next row; each row adds its own height plus a 10-pixel gap.
        foreach (var addr in AppSettings.GetProfiles())
        {
            var lbAddress = new Label
            {
                Text           = addr.GetLine1(),
                AutoEllipsis   = true,
                Font           = lbEndpointsHeadline.Font,
                BackColor      = Palette.White,
                ForeColor      = Palette.Slate,
                Anchor         = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            var pAddr = new Panel
            {
                Size      = new Size(panelEndpoints.Width - avsw, (int)(lbAddress.Height * 1.2)),
                BackColor = Palette.White,
                ForeColor = Palette.Slate,
                Location  = new Point(0, y),
                Anchor    = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            // Centres the text vertically: a 23-pixel label gives a row of (int)27.6 = 27, so
            // yAddr is 2.
            var yAddr = (pAddr.Height - lbAddress.Height)/2;

            var llAbsCertificate = new LinkLabel
            {
                Text        = AppSettings.Translate(StringResolver.Resolve(-135337587), StringResolver.Resolve(-135337661), new object[0]),
                AutoSize    = true,
                Font        = lbApplicationPath.Font,
                BackColor   = Palette.White,
                ForeColor   = Palette.Slate,
                LinkColor   = Palette.TealDark,
                Anchor      = AnchorStyles.Top | AnchorStyles.Right
            };
            // Width comes from the measured text so the link can be positioned before it is shown.
            ResizeLabel(llAbsCertificate);
            // Links are placed right to left, the first 5 pixels from the row's right edge and
            // each later one 5 pixels left of the previous.
            llAbsCertificate.Location = new Point(pAddr.Width - 5 - llAbsCertificate.Width, yAddr);
            llAbsCertificate.Click += (sender, clickEventArgs) =>
             {
                 try
                 {
                     var psInfo = new ProcessStartInfo(addr.GetLine2());
                     Process.Start(psInfo);
                 }
                 catch (Exception exc)
                 {
                     Log.Error(StringResolver.Resolve(-135337957), exc);
                 }
             };

            var llFile = new LinkLabel
            {
                Text = AppSettings.Translate(StringResolver.Resolve(-135337587), StringResolver.Resolve(-135337643), new object[0]),
                AutoSize = true,
                Font = lbApplicationPath.Font,
                BackColor = Palette.White,
                ForeColor = Palette.Slate,
                LinkColor = Palette.TealDark,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            ResizeLabel(llFile);
            // The positions are computed even for links that are not added, so every address label
            // ends at the same x.
            llFile.Location = new Point(llAbsCertificate.Location.X - 5 - llFile.Width, yAddr);

            var llStandard = new LinkLabel
            {
                Text = AppSettings.Translate(StringResolver.Resolve(-135337587), StringResolver.Resolve(-135337692), new object[0]),
                AutoSize = true,
                Font = lbApplicationPath.Font,
                BackColor = Palette.White,
                ForeColor = Palette.Slate,
                LinkColor = Palette.TealDark,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            ResizeLabel(llStandard);
            llStandard.Location = new Point(llFile.Location.X - 5 - llStandard.Width, yAddr);
            
            lbAddress.Location = new Point(0, yAddr);
            // The address ends 10 pixels before the leftmost link slot; AutoEllipsis cuts longer
            // text.
            lbAddress.Size = new Size(llStandard.Location.X - 10, lbAddress.Size.Height);
            pAddr.Controls.Add(lbAddress);

            pAddr.Controls.Add(llAbsCertificate);
            // The file and copy links are added only when their profile line is not blank.
            if (!string.IsNullOrWhiteSpace(addr.GetLine3()))
            {
                pAddr.Controls.Add(llFile);
                llFile.Click += (sender, clickEventArgs) =>
                 {
                     try
                     {
                         // The text content of the GetLine3 file is what gets started, not the
                         // file itself.
                         var psInfo = new ProcessStartInfo(File.ReadAllText(addr.GetLine3()));
                         Process.Start(psInfo);
                     }
                     catch (Exception exc)
                     {
                         Log.Error(StringResolver.Resolve(-135337473), exc);
                     }
                 };
            }
            if (!string.IsNullOrWhiteSpace(addr.GetLine4()))
            {
                pAddr.Controls.Add(llStandard);
                llStandard.Click += (sender, clickEventArgs) =>
                 {
                     try
                     {
                         // The file is read before the dialog opens, so a missing file is logged
                         // and no dialog appears.
                         var filename = Path.GetFileName(addr.GetLine4());
                         var bytes    = File.ReadAllBytes(addr.GetLine4());
                         using (var saveFileDialog = new SaveFileDialog {FileName = filename})
                         {
                             var ext = Path.GetExtension(addr.GetLine4());
                             // Without an extension the dialog gets no filter.
                             if (!string.IsNullOrWhiteSpace(ext))
                             {
                                 saveFileDialog.Filter = StringResolver.Resolve(-135337536) + ext.ToLowerInvariant() + StringResolver.Resolve(-135337512) + ext.ToLowerInvariant();
                             }
                             if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                             {
                                 File.WriteAllBytes(saveFileDialog.FileName, bytes);
                             }
                         }
                     }
                     catch (Exception exc)
                     {
                         Log.Error(StringResolver.Resolve(-135337519), exc);
                     }
                 };
            }

            panelEndpoints.Controls.Add(pAddr);
            y += pAddr.Height + 10;
        }

        ResumeLayout(true);
    }

    /// <summary>
    /// Rounds the measured width up so the text is not cut off by a fraction of a pixel.
    /// </summary>
    private int MeasureStringWidth(string text, Font font)
    {
        using (Graphics graph = CreateGraphics())
        {
            SizeF result = graph.MeasureString(text, font);
            return (int) Math.Ceiling(result.Width);
        }
    }

    private void ResizeLabel(LinkLabel target)
    {
        target.Size = new Size(MeasureStringWidth(target.Text, target.Font), target.Size.Height);
    }

    #endregion

    #region Generated members

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private IContainer components;

    private Label lbApplicationName;
    private Label lbCopyright;
    private Label lbApplicationPath;
    private Panel panelEndpoints;
    private Label lbEndpointsHeadline;

    /// <summary>
    /// Designer layout; the constructor later replaces the icon, the form title and the texts of
    /// all four labels.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
        this.lbApplicationName = new System.Windows.Forms.Label();
        this.lbCopyright = new System.Windows.Forms.Label();
        this.lbApplicationPath = new System.Windows.Forms.Label();
        this.panelEndpoints = new System.Windows.Forms.Panel();
        this.lbEndpointsHeadline = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // lbApplicationName
        // 
        this.lbApplicationName.AutoSize = true;
        this.lbApplicationName.Location = new System.Drawing.Point(12, 9);
        this.lbApplicationName.Name = StringResolver.Resolve(-135337719);
        this.lbApplicationName.Size = new System.Drawing.Size(538, 22);
        this.lbApplicationName.TabIndex = 0;
        this.lbApplicationName.Text = StringResolver.Resolve(-135337706);
        this.lbApplicationName.Font = new Font(StringResolver.Resolve(-135336218), 13F, ((FontStyle)((FontStyle.Bold))), GraphicsUnit.Point, ((byte)(0)));
        this.lbApplicationName.BackColor = Palette.White;
        this.lbApplicationName.ForeColor = Palette.Slate;
        this.lbApplicationName.Margin = new System.Windows.Forms.Padding(0);
        this.lbApplicationName.TextAlign = ((ContentAlignment)((ContentAlignment.MiddleLeft)));
        // 
        // lbCopyright
        // 
        this.lbCopyright.AutoSize = true;
        this.lbCopyright.Location = new System.Drawing.Point(496, 40);
        this.lbCopyright.Name = StringResolver.Resolve(-135336243);
        this.lbCopyright.Size = new System.Drawing.Size(63, 16);
        this.lbCopyright.TabIndex = 1;
        this.lbCopyright.Text = StringResolver.Resolve(-135336230);
		this.lbCopyright.BackColor = Palette.White;
		this.lbCopyright.ForeColor = Palette.Slate;
        this.lbCopyright.Margin = new System.Windows.Forms.Padding(0);
        this.lbCopyright.TextAlign = ((ContentAlignment)((ContentAlignment.TopRight)));
        // 
        // lbApplicationPath
        // 
        this.lbApplicationPath.AutoSize = true;
        this.lbApplicationPath.Location = new System.Drawing.Point(12, 40);
        this.lbApplicationPath.Name = StringResolver.Resolve(-135336278);
        this.lbApplicationPath.Size = new System.Drawing.Size(72, 16);
        this.lbApplicationPath.TabIndex = 2;
        this.lbApplicationPath.Text = StringResolver.Resolve(-135336263);
		this.lbApplicationPath.BackColor = Palette.White;
		this.lbApplicationPath.ForeColor = Palette.Slate;
        this.lbApplicationPath.Margin = new System.Windows.Forms.Padding(0);
        this.lbApplicationPath.TextAlign = ((ContentAlignment)((ContentAlignment.MiddleLeft)));
        // 
        // panelEndpoints
        // 
        this.panelEndpoints.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
        this.panelEndpoints.AutoScroll = true;
        this.panelEndpoints.Location = new System.Drawing.Point(12, 91);
        this.panelEndpoints.Name = StringResolver.Resolve(-135336313);
        this.panelEndpoints.Size = new System.Drawing.Size(538, 265);
        this.panelEndpoints.TabIndex = 3;
		this.panelEndpoints.BackColor = Palette.White;
        // 
        // lbEndpointsHeadline
        // 
        this.lbEndpointsHeadline.AutoSize = true;
        this.lbEndpointsHeadline.Location = new System.Drawing.Point(12, 75);
        this.lbEndpointsHeadline.Name = StringResolver.Resolve(-135336337);
        this.lbEndpointsHeadline.Size = new System.Drawing.Size(92, 16);
        this.lbEndpointsHeadline.TabIndex = 4;
        this.lbEndpointsHeadline.Text = StringResolver.Resolve(-135336329);
		this.lbEndpointsHeadline.BackColor = Palette.White;
		this.lbEndpointsHeadline.ForeColor = Palette.Slate;
        this.lbEndpointsHeadline.Margin = new System.Windows.Forms.Padding(0);
        this.lbEndpointsHeadline.TextAlign = ((ContentAlignment)((ContentAlignment.TopRight)));
        // 
        // SettingsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(584, 361);
        this.Controls.Add(this.lbEndpointsHeadline);
        this.Controls.Add(this.panelEndpoints);
        this.Controls.Add(this.lbApplicationPath);
        this.Controls.Add(this.lbCopyright);
        this.Controls.Add(this.lbApplicationName);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.BackColor = Palette.White;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResolver.Resolve(-135336354))));
        this.Name = StringResolver.Resolve(-135337671);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
