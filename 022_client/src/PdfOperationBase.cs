/*
 * Base class for operations on the PDF bytes held by a FileHandler. A subclass implements
 * ExecuteOnDocument and calls either ExecuteWithSave or ExecuteReadOnly. ExecuteWithSave opens the
 * document, runs the operation and writes the saved bytes back to the handler. ExecuteReadOnly
 * opens the document, runs the operation and discards the document. Both log start and finish with
 * a per-operation prefix, and both log any exception before rethrowing it.
 */
using System;
using log4net;
using quateza.client.Classes.Pdf;
using quateza.Sdk.Pdf;

internal abstract class PdfOperationBase
{
	#region Members
	/// <summary>
	/// A single logger is shared by all subclasses; the prefix passed to the constructor tells
	/// their entries apart.
	/// </summary>
	private static readonly ILog _log = LogManager.GetLogger(typeof(PdfOperationBase));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FileHandler _fileHandler;
	private readonly string _logPrefix;
	#endregion

	#region Setter & Getter
	protected FileHandler GetFileHandler()
	{
		return _fileHandler;
	}
	private void setFileHandler(FileHandler value)
	{
		_fileHandler = value;
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Null or empty messages are dropped, not logged.
	/// </summary>
	protected void LogInfo(string aMessage)
	{
		if (!string.IsNullOrEmpty(aMessage))
			_log.Info(_logPrefix + ": " + aMessage);
	}

	protected void LogError(string aMessage, Exception aException)
	{
		if (!string.IsNullOrEmpty(aMessage))
			_log.Error(_logPrefix + ": " + aMessage, aException);
	}
	#endregion

	#region Constructor
	/// <summary>
	/// A null handler is rejected here, so later GetFileHandler calls can dereference it without
	/// checks. A null prefix falls back to a fixed default name.
	/// </summary>
	protected PdfOperationBase(FileHandler anFileHandler, string aLogPrefix)
	{
		if (anFileHandler == null)
			throw new ArgumentNullException("anFileHandler");

		setFileHandler(anFileHandler);

		_logPrefix = (aLogPrefix != null) ? aLogPrefix : "unnamed PdfWorker";
	}
	#endregion

	#region Common Functions
	/// <summary>
	/// The parameter array is a contract between each subclass and its own callers; the base class
	/// passes it through untouched.
	/// </summary>
	protected abstract object ExecuteOnDocument(PdfDocument aPdfDocument, object[] aParameters);

	protected object ExecuteWithSave(object[] aParameters, bool aUsePermanentStorage)
	{
		LogInfo("Started PdfWork");
		object returnValue;
		try
		{
			using (PdfDocument pdfDocument =
				new PdfDocument(GetFileHandler().Data, GetFileHandler().GetPassword(),
					PdfDocument.PdfSaveMode.AutoDetect, PdfDocument.PdfASaveMode.AutoDetect))
			{
				returnValue = ExecuteOnDocument(pdfDocument, aParameters);

				// Data is replaced only after ExecuteOnDocument and SaveToStream both succeed; if
				// either throws, the handler keeps its previous bytes.
				using (var stream = pdfDocument.SaveToStream())
				{
					GetFileHandler().Data = stream.ToArray();
				}
			}
		}
		catch (Exception ex)
		{
			LogError("Error in PDF Work", ex);
			// The bare throw keeps the original stack trace. "Finished PdfWork" is logged only
			// when no exception occurred.
			throw;
		}
		LogInfo("Finished PdfWork");
		return returnValue;
	}

	protected object ExecuteReadOnly(object[] aParameters)
	{
		LogInfo("Started PdfWork");
		object returnValue;
		try
		{
			// No save modes are given and nothing is saved, so changes made by ExecuteOnDocument
			// are lost when the document is disposed.
			using (PdfDocument pdfDocument = new PdfDocument(GetFileHandler().Data, GetFileHandler().GetPassword()))
			{
				returnValue = ExecuteOnDocument(pdfDocument, aParameters);
			}
		}
		catch (Exception ex)
		{
			LogError("Error in PDF Work", ex);
			throw;
		}
		LogInfo("Finished PdfWork");
		return returnValue;
	}
	#endregion
}
