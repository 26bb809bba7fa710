/*
 * Keeps a signing document's attachment state: the list read back from the PDF, a list of
 * name-to-path pairs for files attached outside the document, and a caller-filled list of pending
 * entries. Entries are key/value pairs whose key is a file path and whose value is a type code,
 * "A" or "R" in any case; ProcessEntries is the single path that validates them, resolves relative
 * paths and hands each file to AttachmentWriter. Failures are reported as log lines plus
 * NotificationKind events through one multicast handler instead of exceptions. AddEntries and
 * AddFile also recompute the dirty flag from the document's save options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using quateza.Sdk.Pdf;
using PdfAttachment = quateza.Sdk.Pdf.PdfAttachment;

internal sealed class PdfAttachmentManager
{
    /// <summary>
    /// Logger name comes from the string resolver rather than a literal.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378110498));
    
    
    /// <summary>
    /// Multicast handler for every notification this class raises; changed only through the
    /// compare-and-swap loops below.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.EventHandler<ValueEventArgs<NotificationKind>> changeHandler;
    
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfSignController document;
    
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation> attachments;
    
    /// <summary>
    /// Name-to-path pairs (file name, full path) for files attached with inDocument false; only
    /// appended to here, never cleared.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> fileEntries;
    
    /// <summary>
    /// Filled by callers through GetPendingFiles; AddPendingFiles processes it but leaves its
    /// contents in place, so a second call re-attaches the same entries.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> pendingFiles;
    
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isDirty;
    
    /// <summary>
    /// All three lists start empty, so the getters never return null for a freshly built manager.
    /// </summary>
    public PdfAttachmentManager(PdfSignController controller)
    {
        this.SetDocument(controller);
        this.SetPendingFiles(new List<KeyValuePair<string, string>>());
        this.SetFileEntries(new List<KeyValuePair<string, string>>());
        this.SetAttachments(new List<PdfAttachment.PdfAttachmentInformation>());
    }
    
    /// <summary>
    /// Lock-free subscription: reads the current delegate, builds the combined one, and swaps it in
    /// only if no other thread changed the field meanwhile; otherwise it retries with the newer
    /// value.
    /// </summary>
    public void AddChangeHandler(System.EventHandler<ValueEventArgs<NotificationKind>> handler)
    {
        System.EventHandler<ValueEventArgs<NotificationKind>> current;
        System.EventHandler<ValueEventArgs<NotificationKind>> previous = this.changeHandler;
        do
        {
            current = previous;
            System.EventHandler<ValueEventArgs<NotificationKind>> combined = (System.EventHandler<ValueEventArgs<NotificationKind>>)System.Delegate.Combine(current, handler);
            previous = System.Threading.Interlocked.CompareExchange(ref this.changeHandler, combined, current);
        }
        while ((object)previous != current);
    }
    
    /// <summary>
    /// Same retry loop as AddChangeHandler, but with Delegate.Remove; removing a handler that is
    /// not subscribed leaves the delegate unchanged.
    /// </summary>
    public void RemoveChangeHandler(System.EventHandler<ValueEventArgs<NotificationKind>> handler)
    {
        System.EventHandler<ValueEventArgs<NotificationKind>> current;
        System.EventHandler<ValueEventArgs<NotificationKind>> previous = this.changeHandler;
        do
        {
            current = previous;
            System.EventHandler<ValueEventArgs<NotificationKind>> remaining = (System.EventHandler<ValueEventArgs<NotificationKind>>)System.Delegate.Remove(current, handler);
            previous = System.Threading.Interlocked.CompareExchange(ref this.changeHandler, remaining, current);
        }
        while ((object)previous != current);
    }
    
    protected void RaiseChanged(ValueEventArgs<NotificationKind> args)
    {
        if ((object)this.changeHandler != null)
        {
            this.changeHandler(this, args);
        }
    }
    
    public PdfSignController GetDocument()
    {
        return this.document;
    }
    
    private void SetDocument(PdfSignController value)
    {
        this.document = value;
    }
    
    /// <summary>
    /// Returns the live list, not a copy, so callers see ReloadAttachments refill it in place.
    /// </summary>
    public System.Collections.Generic.List<quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation> GetAttachments()
    {
        return this.attachments;
    }

    private void SetAttachments(System.Collections.Generic.List<quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation> value)
    {
        this.attachments = value;
    }
    
    public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> GetFileEntries()
    {
        return this.fileEntries;
    }

    private void SetFileEntries(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> value)
    {
        this.fileEntries = value;
    }
    
    public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> GetPendingFiles()
    {
        return this.pendingFiles;
    }

    private void SetPendingFiles(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> value)
    {
        this.pendingFiles = value;
    }
    
    public bool GetIsDirty()
    {
        return this.isDirty;
    }

    public void SetIsDirty(bool value)
    {
        this.isDirty = value;
    }
    
    /// <summary>
    /// Clearing first means a read that throws leaves the list empty rather than half old, half
    /// new; the failure is rethrown wrapped as AttachmentparseFail with the original as inner
    /// exception.
    /// </summary>
    public void ReloadAttachments()
    {
        try
        {
            this.GetAttachments().Clear();
            this.GetAttachments().AddRange(new AttachmentListOperation(this.GetDocument().PdfFile).GetAttachments());
        }
        catch (System.Exception ex)
        {
            this.GetAttachments().Clear();
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.AttachmentparseFail, ex);
        }
    }
    
    /// <summary>
    /// Matches on the lowercased name's suffix, so "Scan.PNG" passes and "notes.xml" does not; a
    /// null name throws.
    /// </summary>
    public static bool IsSupportedFile(string fileName)
    {
        return "txt;pdf;doc;docx;png;bmp;tif;tiff".Split(new char[]
                                                               {
                                                                   ';'
                                                               }).Any(fileName.ToLower().EndsWith);
    }
    
    /// <summary>
    /// Dirty becomes true only if at least one entry was attached and the options say saving is
    /// needed; a batch where nothing attaches sets it back to false.
    /// </summary>
    public bool AddEntries(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> entries)
    {
        bool result = this.ProcessEntries(entries);
        this.SetIsDirty(result && this.GetDocument().Options.NeedsSaving());
        return result;
    }

    /// <summary>
    /// Unsupported types are rejected only when embedding in the document; files attached outside
    /// it may have any extension.
    /// </summary>
    public void AddFile(string path, string description, bool inDocument)
    {
        if (!IsSupportedFile(path) && inDocument)
        {
            throw new ArgumentException("Not supported file type: " + path);
        }
        new AttachmentWriter(this.GetDocument()).Attach(path, description, inDocument);
        // Writes the PDF bytes to disk right after attaching, unlike ProcessEntries, which leaves
        // writing to its callers.
        this.GetDocument().PdfFile.WriteBytesToFile();
        Log.Info("Attachment " + path + " is " + (inDocument ? "in" : "not"));

        if (!inDocument)
        {
            // Recorded under the bare file name, e.g. "C:\in\a.txt" becomes ("a.txt",
            // "C:\in\a.txt").
            this.GetFileEntries().Add(new System.Collections.Generic.KeyValuePair<string, string>(Path.GetFileName(path), path));
        }
        
        this.SetIsDirty(this.GetDocument().Options.NeedsSaving());
    }
    
    public void AddPendingFiles()
    {
        this.AddEntries(this.GetPendingFiles());
    }
    
    /// <summary>
    /// Builds one batch from two configured folders and attaches it in a single AddEntries call, so
    /// the dirty flag reflects the whole scan.
    /// </summary>
    public void ScanConfiguredDirectories()
    {
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
        if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetSettings().GetVolumeNames().GetDataFolder().Value))
        {
            string dataFolder = AppConfiguration.GlobalConfig.GetSettings().GetVolumeNames().GetDataFolder().Value.Trim();
            if (Directory.Exists(dataFolder))
            {
                Log.Info("Fetching data documents from " + dataFolder);
                DirectoryInfo directoryInfo = new DirectoryInfo(dataFolder);
                FileInfo[] files = directoryInfo.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    // Data-folder files are filtered here and tagged "R"; document-folder files
                    // below are not filtered, because ProcessEntries rejects unsupported "A"
                    // entries and raises AttachmentTypeNotSupported for each.
                    if (IsSupportedFile(fileInfo.Name))
                    {
                        list.Add(new KeyValuePair<string, string>(fileInfo.FullName, "R"));
                    }
                    else
                    {
                        Log.Warn("Attachment " + fileInfo.Name + " is not supported and will not be added.");
                    }
                }
            }
            else
            {
                Log.Error("Fetching data documents failed. Path " + dataFolder + " does not exist.");
            }
        }
        else
        {
            Log.Info("Data attachment is not available.");
        }
        if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetSettings().GetVolumeNames().GetDocumentFolder().Value))
        {
            string documentFolder = AppConfiguration.GlobalConfig.GetSettings().GetVolumeNames().GetDocumentFolder().Value.Trim();
            if (Directory.Exists(documentFolder))
            {
                Log.Info("Fetching attachments/documents from " + documentFolder);
                DirectoryInfo directoryInfo = new DirectoryInfo(documentFolder);
                FileInfo[] files = directoryInfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fileInfo = files[i];
                    // FullName is absolute, so on Windows these keys contain ":\" and
                    // ProcessEntries uses them without combining with a base folder.
                    list.Add(new KeyValuePair<string, string>(fileInfo.FullName, "A"));
                }
            }
            else
            {
                Log.Error("Fetching attachment/document failed. Path " + documentFolder + " does not exist.");
            }
        }
        else
        {
            Log.Info("Document attachment is not available.");
        }
        // An empty batch is skipped so the dirty flag is left untouched when neither folder yields
        // files.
        if (list.Count > 0)
        {
            this.AddEntries(list);
        }
    }
    
    /// <summary>
    /// Returns true only if the request carries attachments and at least one was attached; it does
    /// not change the dirty flag.
    /// </summary>
    public bool ApplyChange(ChangeRequest request)
    {
        if (request.HasUpdate())
        {
            // The update notification is raised before any attachment is processed, even if all
            // attachments then fail.
            this.RaiseChanged(new ValueEventArgs<NotificationKind>(NotificationKind.AttachmentsUpdated, request.GetUpdateInfo()));
        }
        return request.HasAttachments() && this.ProcessEntries(request.GetAttachmentEntries());
    }
    
    /// <summary>
    /// Returns true if at least one entry was attached; each rejected entry raises its own event
    /// and processing continues with the next.
    /// </summary>
    private bool ProcessEntries(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> entries)
    {
        bool result = false;
        foreach (KeyValuePair<string, string> current in entries)
        {
            // The type code is compared case-insensitively, so "a", "A", "r" and "R" are accepted
            // and anything else is skipped.
            if (!current.Value.ToLower().Equals("a") && !current.Value.ToLower().Equals("r"))
            {
                Log.Error("The attachment " + current.Value + " type is neither a document nor an data and will be ignored.");
                this.RaiseChanged(new ValueEventArgs<NotificationKind>(NotificationKind.AttachmentTypeFailed, current.Value));
            }
            else
            {
                // The extension check applies only to "A" entries; "R" entries of any type go on
                // to path resolution.
                if (!IsSupportedFile(current.Key) && current.Value.ToLower().Equals("a"))
                {
                    Log.Error("The attachment " + current.Value + " file type is not supported for document " + current.Key);
                    this.RaiseChanged(new ValueEventArgs<NotificationKind>(NotificationKind.AttachmentTypeNotSupported, new string[]
                                                                               {
                                                                                   current.Value, 
                                                                                   current.Key
                                                                               }));
                }
                else
                {
                    string filePath;
                    // A key containing a drive separator such as "C:\" is taken as an absolute
                    // path; anything else is treated as relative.
                    if (current.Key.Contains(":\\"))
                    {
                        filePath = current.Key;
                    }
                    else
                    {
                        // Example: key "scan.png" with an empty base folder and a PDF at
                        // "D:\out\doc.pdf" resolves to "D:\out\scan.png".
                        string baseFolder = AppConfiguration.GlobalConfig.GetSettings().GetVolumeNames().GetBaseFolder().Value.Trim();
                        if (string.IsNullOrEmpty(baseFolder))
                        {
                            baseFolder = Path.GetDirectoryName(this.GetDocument().PdfFile.FileName);
                        }
                        filePath = Path.Combine(baseFolder, current.Key);
                    }
                    if (File.Exists(filePath))
                    {
                        // "R" entries are attached with inDocument false and also recorded in the
                        // file entries; "A" entries are embedded.
                        bool inDocument = !current.Value.ToLower().Equals("r");
                        new AttachmentWriter(this.GetDocument()).Attach(filePath, string.Empty, inDocument);
                        if (!inDocument)
                        {
                            this.GetFileEntries().Add(new System.Collections.Generic.KeyValuePair<string, string>(Path.GetFileName(filePath), filePath));
                        }
                        result = true;
                    }
                    else
                    {
                        // A missing file only logs and notifies with the resolved path, so a batch
                        // with some missing files can still return true.
                        Log.Error("Attachment " + filePath);
                        this.RaiseChanged(new ValueEventArgs<NotificationKind>(NotificationKind.AttachmentFileNotFound, filePath));
                    }
                }
            }
        }
        return result;
    }
}
