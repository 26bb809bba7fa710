using pdftron;
using pdftron.PDF;
using System;
using System.IO;
using System.Threading;

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Class PrintPdfHelper.
    /// </summary>
    public static class PrintPdfHelper
    {
        #region ctor
        /// <summary>
        /// Initializes the <see cref="PrintPdfHelper"/> class and throws an exception if badly initialized.
        /// </summary>
        static PrintPdfHelper()
        {
            // If licence initialisation throws, the type fails to initialise and every later use
            // of this class throws TypeInitializationException.
            ThirdPartyLicenses.InitPdfNet();
        }
        #endregion ctor

        #region inner fields, properties, delegates

        /// <summary>
        /// Serialises the temporary changes to the process-wide current directory made by
        /// PrintAsync.
        /// </summary>
        private static readonly object syncLock = new object();


        /// <summary>
        /// Delegate PrintEvent
        /// </summary>
        /// <param name="action">See <see cref="PrintActionEnum"/>.</param>
        /// <param name="message">When on error, (<see cref="PrintActionEnum.Error"/>), the message is set.</param>
        /// <param name="ex">Exception information.</param>
        public delegate void PrintEvent(PrintActionEnum action, string message, Exception ex);

        #endregion inner fields, properties, delegates


        /// <summary>
        /// Calls the <see cref="IDisposable.Dispose"/> method but swallows every possible exception.
        /// This method should only be used in cases where you can be sure, that the ignorance of exceptions would not
        /// be serious. Also you cannot handle an exception, that does not get thrown.
        /// </summary>
        /// <param name="disposable">The to be disposed <see cref="IDisposable"/> object.</param>
        private static void Dispose(IDisposable disposable)
        {
            // Null is accepted, so CleanUp can run when no document was loaded.
            if (disposable == null)
            {
                return;
            }
            try
            {
                disposable.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Deletes the directory but swallows every possible exception.
        /// This method should only be used in cases where you can be sure, that the ignorance of exceptions would not
        /// be serious. Also you cannot handle an exception, that does not get thrown.
        /// </summary>
        /// <param name="dir">The directory path</param>
        private static void DeleteDir(string dir)
        {
            if (dir == null)
            {
                return;
            }

            try
            {
                // Deletes recursively, including any files the document load left in the
                // directory.
                Directory.Delete(dir, true);
            }
            catch { }
        }

        /// <summary>
        /// Prints the asynchronous.
        /// </summary>
        /// <param name="pdfData">The PDF data.</param>
        /// <param name="password">The pdf password.</param>
        /// <param name="notification">The notification.</param>
        public static void PrintAsync(byte[] pdfData, string password, PrintEvent notification)
        {
            // Print the pdf.
            var tempPath = Path.GetTempPath();
            // A new directory per call, so parallel print jobs never share one.
            var currentDir = Path.Combine(tempPath, Guid.NewGuid().ToString());
            var printData = new PdfPrintData(dir: currentDir, n: notification);

            // Created before the try, so a failure here leaves nothing to clean up and propagates
            // to the caller.
            Directory.CreateDirectory(currentDir);
            try
            {
                // loading document  by its file path
                lock (syncLock)
                {
                    // Environment.CurrentDirectory is process-wide. The lock only keeps concurrent
                    // PrintAsync calls apart, and other threads can see the temporary directory
                    // while the document loads.
                    var savedDir = Environment.CurrentDirectory;
                    try
                    {
                        Environment.CurrentDirectory = currentDir;
                        printData.pdf = new PdfDocument(pdfData, password);
                    }
                    finally
                    {
                        // Restored in finally so a failed load does not leave the process inside
                        // the temporary directory.
                        Environment.CurrentDirectory = savedDir;
                    }
                }

                // Printing runs on a background thread, so the caller returns once the document is
                // loaded. The thread does not keep the process alive, and a job still running at
                // exit is cut off.
                new Thread(obj =>
                {
                    var parameter = obj as PdfPrintData;
                    if (parameter == null)
                        return;

                    try
                    {
                        try
                        {
                            using (var printerMode = new PrinterMode())
                            {
                                printerMode.SetAutoCenter(true);
                                printerMode.SetAutoRotate(true);
                                printerMode.SetCollation(true);
                                printerMode.SetCopyCount(1);
                                printerMode.SetDPI(300);
                                printerMode.SetDuplexing(PrinterMode.DuplexMode.e_Duplex_Auto);
                                printerMode.SetNUp(PrinterMode.NUp.e_NUp_1_1, PrinterMode.NUpPageOrder.e_PageOrder_LeftToRightThenTopToBottom);
                                printerMode.SetOrientation(PrinterMode.Orientation.e_Orientation_Portrait);
                                printerMode.SetOutputAnnot(PrinterMode.PrintContentTypes.e_PrintContent_DocumentAndAnnotations);
                                printerMode.SetOutputColor(PrinterMode.OutputColor.e_OutputColor_Grayscale);
                                printerMode.SetOutputPageBorder(false);
                                printerMode.SetOutputQuality(PrinterMode.OutputQuality.e_OutputQuality_Medium);
                                printerMode.SetPaperSize(PrinterMode.PaperSize.e_a4);

                                // Prints every page, from 1 to the last.
                                using (var pageSet = new PageSet(1, parameter.pdf.NumberOfPages(), PageSet.Filter.e_all))
                                {
                                    Print.StartPrintJob(parameter.pdf.GetPdfDoc(), string.Empty, parameter.pdf.GetPdfDoc().GetFileName(),
                                                        string.Empty, pageSet, printerMode, null);
                                }
                                parameter.CleanUp();
                                parameter.Notify(PrintActionEnum.Done, null, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The document is disposed and the directory deleted before the caller
                            // is notified, so the callback must not rely on either.
                            parameter.CleanUp();
                            parameter.Notify(PrintActionEnum.Error, "Error while printing the PDF file.", ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        parameter.CleanUp();
                        parameter.Notify(PrintActionEnum.Error, global::StringResolver.GetString(97612430), ex);
                    }
                })
                { IsBackground = true }.Start(printData);

            }
            catch
            {
                // Failures before the thread starts are cleaned up and rethrown to the caller,
                // without invoking the notification.
                printData.CleanUp();
                throw;
            }
        }

        /// <summary>
        /// Class PdfPrintData
        /// </summary>
        private class PdfPrintData
        {
            public string dir;
            public PdfDocument pdf;
            private readonly PrintEvent notify;

            public PdfPrintData(string dir, PrintEvent n)
            {
                this.dir = dir;
                this.notify = n;
            }

            /// <summary>
            /// Notifies the specified action.
            /// </summary>
            /// <param name="action">The action.</param>
            /// <param name="message">The message.</param>
            /// <param name="ex">The ex.</param>
            public void Notify(PrintActionEnum action, string message, Exception ex)
            {
                // A null callback is allowed. Exceptions from the callback are swallowed so they
                // cannot end the print thread.
                if (notify == null)
                {
                    return;
                }
                try
                {
                    notify(action, message, ex);
                }
                catch { }
            }

            /// <summary>
            /// Cleans up.
            /// </summary>
            public void CleanUp()
            {
                // Safe to call repeatedly, because the fields are nulled and both helpers ignore
                // null.
                Dispose(pdf);
                pdf = null;
                DeleteDir(dir);
                dir = null;
            }
        }

        /// <summary>
        /// Enum PrintActionEnum
        /// </summary>
        public enum PrintActionEnum
        {
            /// <summary>
            /// The done
            /// </summary>
            Done,
            /// <summary>
            /// The error
            /// </summary>
            Error
        }
    }
}
