/*
 * Prints a PDF file from an almost invisible borderless form. The file is read into memory at
 * construction, printing starts asynchronously once the form is shown, and the completion callback
 * logs the outcome, optionally deletes the file and closes the form. If starting the print throws,
 * the file is likewise deleted and the form closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using quateza.Sdk.Pdf;

internal sealed class PdfPrintForm : Form
{
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.Resolve(-134334637 - 1000000));
    
    private readonly string filePath;
    private readonly byte[] pdfBytes;
    private readonly string printerName;
    private readonly bool deleteAfterPrint;
    private IContainer components;

    public PdfPrintForm(string documentName, string filePath, string printerName, bool deleteAfterPrint)
    {
        InitializeComponent();
        Icon = AppSettings.AppIcon;

        // A 1x1 form at near-zero opacity stays out of sight but can still be shown, so OnShown
        // runs and starts the print.
        TopMost = false;
        Location = new Point(1, 1);
        Size = new Size(1, 1);
        Opacity = 0.01;

        this.filePath = filePath;
        // Read here, so a missing file throws from the constructor, and a later deletion cannot
        // affect the bytes being printed.
        pdfBytes = File.ReadAllBytes(filePath);
        this.printerName = printerName;
        this.deleteAfterPrint = deleteAfterPrint;
    }

    private void DeleteFileIfRequested()
    {
        if (!deleteAfterPrint)
        {
            return;
        }

        // Deletion errors are logged, not rethrown, so the callers still go on to close the form.
        try
        {
            IoUtilities.DeleteFile(Path.GetFileName(filePath), Path.GetDirectoryName(filePath));
        }
        catch (Exception exception)
        {
            Log.Error(StringResolver.Resolve(-135345410) + filePath, exception);
        }
    }
    protected override void OnShown(EventArgs e)
    {
        try
        {
            base.OnShown(e);

            PrintPdfHelper.PrintAsync(pdfBytes, printerName, OnPrintCompleted);
        }
        catch (Exception exception)
        {
            Log.Error(StringResolver.Resolve(-135345471) + exception.Message, exception);

            DeleteFileIfRequested();

            Close();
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
        SuspendLayout();
        
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(284, 261);
        ControlBox = false;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.Resolve(-135345473);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        ResumeLayout(false);
    }

    private void OnPrintCompleted(PrintPdfHelper.PrintActionEnum action, string message, Exception error)
    {
        try
        {
            if (action == PrintPdfHelper.PrintActionEnum.Error)
            {
                Log.Error(StringResolver.Resolve(-135345523) + message, error);
            }
            else
            {
                Log.Info(string.Format(StringResolver.Resolve(-135345513), action, message));
            }
        }
        catch (Exception exception)
        {
            Log.Error(StringResolver.Resolve(-135345538) + exception.Message, exception);
        }
        finally
        {
            // Placed in finally, so deletion and closing happen even when logging the result
            // throws.
            DeleteFileIfRequested();
            Close();
        }
    }
}
