using pdftron.PDF;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace quateza.Sdk.Pdf
{
	/// <summary>
	/// Helper class to print pdfs
	/// </summary>
	public static class PrintPdfHelper
	{
		#region Delegates
		/// <summary>
		/// Holds everything one print job owns. Cleanup can run more than once because each field
		/// is nulled after release.
		/// </summary>
		private sealed class PrintContext
		{
			public string tempDirectory;
			public PdfDocument document;
			public PDFViewCtrl viewControl;
			public PrintEvent notification;

			public void Cleanup()
			{
				// remove the viewer from memory/cache
				DisposeIfPossible(viewControl);
				viewControl = null;

				// remove the document from memory/cache
				DisposeIfPossible(document);
				document = null;

				// remove all it's additional data generated during the print preview
				RemoveIfExists(tempDirectory);
				tempDirectory = null;
			}

			/// <summary>
			/// Failures are swallowed so cleanup still releases the remaining resources.
			/// </summary>
			private static void DisposeIfPossible(IDisposable disposable)
			{
				if (disposable == null)
					return;

				try { disposable.Dispose(); }
				catch { }
			}

			private static void RemoveIfExists(string directory)
			{
				if (directory == null)
					return;

				try { Directory.Delete(directory, true); }
				catch { }
			}

			public void Notify(PrintActionEnum action, string message, Exception ex)
			{
				if (notification == null)
					return;

				// Exceptions from the caller's handler are swallowed so they cannot abort cleanup
				// or escape onto the UI thread.
				try { notification(action, message, ex); }
				catch { }
			}
		}

		/// <summary>
		/// Activity identifier
		/// </summary>
		public enum PrintActionEnum
		{
			/// <summary>
			/// Print job has been completed successfully.
			/// </summary>
			Done,
			/// <summary>
			/// Something went wrong and print job has aborted.
			/// </summary>
			Error
		}
		/// <summary>
		/// Delegate for printing information
		/// </summary>
		/// <param name="action"></param>
		/// <param name="message"></param>
		/// <param name="ex"></param>
		public delegate void PrintEvent(PrintActionEnum action, string message, Exception ex);
		#endregion

		#region Private Members
		private static readonly object _printLocker;
		#endregion

		#region Constructor
		static PrintPdfHelper()
		{
			_printLocker = new object();
			// Initialises PDFNet once, before any print job creates a document or viewer.
			ThirdPartyLicenses.InitPdfNet();
		}
		#endregion

		#region Print Methods
		/// <summary>
		/// Print a pdf document (asynchron)
		/// </summary>
		/// <param name="parent">The parent for showing the print dialog</param>
		/// <param name="pdfData">The pdf content</param>
		/// <param name="password">The password for an encrypted pdf; null if it's not password protected</param>
		/// <param name="notification">An optional delegate to listen to status changes like when the printing has processed</param>
		public static void PrintAsync(Form parent, byte[] pdfData, string password, PrintEvent notification)
		{
			// setup the temporary work directory
			var paramValue = new PrintContext
			{
				tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()),
				notification = notification
			};

			// create the directory, should something go wrong here, we can safely return
			Directory.CreateDirectory(paramValue.tempDirectory);

			// creates the pdf document object in a temporarily switched pdf document handling directory
			try
			{
				// The current directory is process-wide. The lock keeps concurrent calls from
				// restoring each other's directory while a document loads with the job's temp
				// directory current, and Cleanup later deletes that directory.
				lock (_printLocker)
				{
					var curDir = Environment.CurrentDirectory;
					try
					{
						Environment.CurrentDirectory = paramValue.tempDirectory;
						paramValue.document = new PdfDocument(pdfData, password);
					}
					finally
					{
						// The directory is restored even if loading throws.
						Environment.CurrentDirectory = curDir;
					}
				}

				// creates and start our print thread
				new Thread(
					delegate (object ctrl)
					{
						// put the value into the appropriate variable of our delegate
						var paramValues = ctrl as PrintContext;
						if (paramValues == null)
							return;

						try
						{
							// The controls are created and shown on the parent's UI thread. Invoke
							// blocks this background thread until that work ends, and if it
							// throws, the outer catch cleans up and reports.
							parent.Invoke(new MethodInvoker(delegate
							{
								try
								{
									// create a invisible viewing control rendering our pdf, this will be our printable object
									paramValues.viewControl = new PDFViewCtrl();
									paramValues.viewControl.SetDoc(paramValues.document.GetPdfDoc());

									// very important, the panning tool is the most interactive read-only usage
									paramValues.viewControl.SetToolMode(PDFViewCtrl.ToolMode.e_pan);
									paramValues.viewControl.EnableInteractiveForms(false);

									// hide all controls that we can't see except the the viewer
									paramValues.viewControl.ShowNavPanel(false);
									paramValues.viewControl.ShowMenuBar(false);
									paramValues.viewControl.ShowNavToolbar(false);
									paramValues.viewControl.ShowStatusBar(false);
									paramValues.viewControl.ShowToolbar(false);
									paramValues.viewControl.ShowDialogs(false);

									// fill the parent window like every other print job
									paramValues.viewControl.Dock = DockStyle.Fill;

									// the role of this window is to display our invisible viewer for printing
									var printWindow = new Form
									{
										StartPosition = FormStartPosition.Manual,
										FormBorderStyle = FormBorderStyle.None,
										ControlBox = false,
										MaximizeBox = false,
										MinimizeBox = false,
										ShowIcon = false,
										ShowInTaskbar = false,
										TopMost = true,
										// provide a very low visibility until the print dialog is done
										Opacity = 0.01,
										Controls = { paramValues.viewControl }
									};

									// prepare to handle the print result provided by the print dialog
									printWindow.Shown += delegate
									{
										// Printing starts only once the window is shown. Whatever
										// the outcome, the job is cleaned up and the window closed
										// afterwards.
										try
										{
											// it may take some time to sent the file to the print queue
											paramValues.viewControl.Print();

											// signal the end of the print procedure
											paramValues.Notify(PrintActionEnum.Done, ResourceStrings.GetString(-469343268), null);
										}
										catch (Exception exDone)
										{
											paramValues.Notify(PrintActionEnum.Error, ResourceStrings.GetString(-469343254), exDone);
										}
										finally
										{
											// our cleanup procedure
											paramValues.Cleanup();

											// close our invisible window
											printWindow.Close();
										}
									};
									// A 1×1 window at (1,1) with 0.01 opacity stays practically
									// invisible while still being shown.
									printWindow.Location = new System.Drawing.Point(1, 1);
									printWindow.Size = new System.Drawing.Size(1, 1);

									// show the window owned by the parent
									printWindow.Show(parent);
								}
								catch (Exception exView)
								{
									// Resources are released before the caller is told of the
									// setup failure.
									paramValues.Cleanup();
									paramValues.Notify(PrintActionEnum.Error, ResourceStrings.GetString(-469343294), exView);
								}
							}));
						}
						catch (Exception exPrint)
						{
							// something wrong happened just cleanup and return
							paramValues.Cleanup();

							// signal errors
							paramValues.Notify(PrintActionEnum.Error, ResourceStrings.GetString(-469343315), exPrint);
						}
					}
				) { IsBackground = true }.Start(paramValue);
			}
			catch
			{
				// cleanup opened documents
				paramValue.Cleanup();

				// perhaps the exception produced is known
				throw;
			}
		}
		#endregion
	}
}
