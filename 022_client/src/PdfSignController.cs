/*
 * Runs one PDF signing session: it opens a file through FileHandler, checks its access rights and
 * password, and builds SigningOptions from the result. It keeps two lists of signature field
 * models: fields already in the document and pending ones not yet written. Command-line arguments
 * can supply page numbers, files for the session, output settings and a template XML.
 * ProcessTemplateAndSign then merges template data into existing fields, parses signature strings
 * embedded in the PDF and turns them into new fields. Signing, placing and removing move models
 * between the two lists, and SaveState/RestoreState keep a stack of document snapshots in temp
 * files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using quateza.client.Classes.Pdf;
using quateza.client.Classes.Pdf.TemplateXml;
using quateza.client.Classes.PdfHandling.Types;
using quateza.Sdk.Pdf;
using PdfAttachment = quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Utilities.Xml;

/// <summary>
/// Helper objects such as PdfAttachmentManager, SigningSequence, SignatureFieldAdder and
/// PdfSigningJob are built with this controller passed in, so they work on its PdfFile and lists
/// rather than on copies.
/// </summary>
internal sealed class PdfSignController
{
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378114934));

    /// <summary>
    /// Created lazily by the UndoHistory property, so it is null until that property is first read.
    /// </summary>
    private SigningSequence _undoHistory;
    /// <summary>
    /// Used as a stack of snapshots: SaveState appends and RestoreState takes the last entry, so
    /// the most recent snapshot is restored first.
    /// </summary>
    private List<SavedState> _savedStates = new List<SavedState>();

    /// <summary>
    /// Raised by ReadPermissions each time the current password fails. A handler asks for a retry
    /// by setting the holder's flag to true and putting the new password in its label.
    /// </summary>
    private event EventHandler<ValueEventArgs<StatusHolder>> PasswordRequested;
    /// <summary>
    /// Raised with TemplateLoadFailed or TemplateParseFailed when a template cannot be read or
    /// applied; neither case throws to the caller.
    /// </summary>
    private event EventHandler<ValueEventArgs<StateChangeEvent>> StatusChanged;

    /// <summary>
    /// Options and TemplateXml stay null until OpenPdf (through ApplyPermissions) and
    /// ApplyCommandLineArgs or a caller set them. Code that reads Options before a file is opened
    /// gets null.
    /// </summary>
    public PdfSignController()
    {
        Options = null;
        TemplateXml = null;
        FileSignatures = new List<SignatureFieldModel>();
        PendingSignatures = new List<SignatureFieldModel>();
        FieldNames = new List<string>();
        Session = new PdfAttachmentManager(this);
    }

    public PdfAttachmentManager Session { get; private set; }

    public SigningOptions Options { get; private set; }

    public List<string> FieldNames { get; private set; }

    /// <summary>
    /// Holds fields read from the file plus any pending field that was later placed or signed.
    /// </summary>
    public List<SignatureFieldModel> FileSignatures { get; private set; }

    /// <summary>
    /// Holds fields that exist only in memory; SignItem, PlaceItems and RemoveItem take models out
    /// of this list.
    /// </summary>
    public List<SignatureFieldModel> PendingSignatures { get; private set; }

    /// <summary>
    /// Builds a new list on every read, with file fields first and then pending ones. Callers get a
    /// read-only snapshot that does not track later changes to either list.
    /// </summary>
    public ReadOnlyCollection<SignatureFieldModel> AllSignatures
    {
        get
        {
            List<SignatureFieldModel> all = new List<SignatureFieldModel>();
            all.AddRange(FileSignatures);
            all.AddRange(PendingSignatures);
            return all.AsReadOnly();
        }
    }

    /// <summary>
    /// Returns true as soon as any required field in either list is unsigned. It returns false when
    /// both lists are empty.
    /// </summary>
    public bool HasUnsignedSignature
    {
        get
        {
            foreach (SignatureFieldModel @field in AllSignatures)
            {
                if (@field.IsFieldRequired() && !@field.IsSigned())
                {
                    return true;
                }
            }
            return false;
        }
    }

    public FileHandler PdfFile { get; private set; }

    public SigningSequence UndoHistory
    {
        get { return _undoHistory ?? (_undoHistory = new SigningSequence(this)); }
    }

    public bool PermissionsLimited { get; private set; }

    public bool ForceSignatureMode { get; private set; }

    public XmlDocument TemplateXml { get; set; }

    public string OutputName { get; private set; }

    public string OutputFolder { get; private set; }

    public string ExtraOption { get; private set; }

    private readonly WorkflowTemplate _currentTemplate = new WorkflowTemplate();

    /// <summary>
    /// Always hands back the same instance, because the field is readonly and set once at
    /// construction.
    /// </summary>
    public WorkflowTemplate GetCurrentTemplate() => _currentTemplate;

    /// <summary>
    /// Creates a fresh info object over this controller on each call.
    /// </summary>
    public DocumentSignatureInfo GetDocumentInfo()
    {
        return new DocumentSignatureInfo(this);
    }

    /// <summary>
    /// Opening runs in a fixed order: existence check, loading the file, an optional password from
    /// the arguments, then the permission and password check, and finally building Options.
    /// Failures surface as TaggedException with NoFile, NoAccess, ReadPwd or NoPdf.
    /// </summary>
    public void OpenPdf(string fileName, string[] args)
    {
        // Checking for the file first lets a missing file report NoFile instead of the NoAccess
        // that SetFile would lead to.
        if (!File.Exists(fileName))
        {
            Log.Error(StringResolver.GetString(-378114917) + fileName + StringResolver.GetString(-378114897));
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.NoFile);
        }
        FileHandler.Permissions permissions;
        // Only an IOException is mapped to NoAccess here; any other exception from SetFile reaches
        // the caller unchanged.
        try
        {
            PdfFile = new FileHandler();
            PdfFile.SetFile(fileName);
        }
        catch (IOException ex)
        {
            Log.Error(StringResolver.GetString(-378114917) + fileName + StringResolver.GetString(-378114890), ex);
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.NoAccess);
        }
        // The argument after the password switch is taken as the password. If the switch is the
        // last argument, reading the next one throws, and the error is logged while opening goes
        // on with no password.
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg.ToLower().Equals(StringResolver.GetString(-378114211)))
                {
                    try
                    {
                        PdfFile.SetPassword(args[i + 1]);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(StringResolver.GetString(-378114224), ex);
                    }
                }
            }
        }
        // Passing true lets PasswordRequested handlers supply a password when the current one
        // fails.
        permissions = ReadPermissions(true);
        ApplyPermissions(permissions);
    }

    public void AddPasswordRequestedHandler(EventHandler<ValueEventArgs<StatusHolder>> handler)
    {
        PasswordRequested += handler;
    }

    public void RemovePasswordRequestedHandler(EventHandler<ValueEventArgs<StatusHolder>> handler)
    {
        PasswordRequested -= handler;
    }

    public void AddStatusChangedHandler(EventHandler<ValueEventArgs<StateChangeEvent>> handler)
    {
        StatusChanged += handler;
    }

    public void RemoveStatusChangedHandler(EventHandler<ValueEventArgs<StateChangeEvent>> handler)
    {
        StatusChanged -= handler;
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    protected void OnStatusChanged(ValueEventArgs<StateChangeEvent> args)
    {
        if (StatusChanged != null)
        {
            StatusChanged(this, args);
        }
    }

    /// <summary>
    /// Builds a new SigningOptions on every call. Print depends on whether snapshots exist, and
    /// sign follows ForceSignatureMode, which ReadPermissions sets to false. Edit and save come
    /// from the parse result's SignedWithAdobe and SignedWithQuatezaSeal flags, so PdfFile must
    /// already be loaded.
    /// </summary>
    public void ApplyPermissions(FileHandler.Permissions permissions)
    {
        SigningOptions options = new SigningOptions();
        options.SetPermissions(permissions);
        options.SetAllowPrint(HasSavedStates());
        options.SetAllowSign(ForceSignatureMode);
        options.SetAllowEdit(PdfFile.ParsePdfResult.SignedWithAdobe);
        options.SetAllowSave(PdfFile.ParsePdfResult.SignedWithQuatezaSeal);
        options.SetFormsResult(PdfFile.ParsePdfResult.Forms);
        Options = options;
    }

    /// <summary>
    /// Resets both permission flags, rejects files with no usable rights, then opens the bytes with
    /// PDFTron to check the password and page count. It returns the permissions unchanged when
    /// every check passes.
    /// </summary>
    public FileHandler.Permissions ReadPermissions(bool askForPassword)
    {
        FileHandler.Permissions permissions = PdfFile.FilePermissions;
        PermissionsLimited = false;
        ForceSignatureMode = false;
        // FileUsedByAnotherPerson and None both end opening at once with NoAccess; Read still opens but marks
        // PermissionsLimited.
        if (permissions == FileHandler.Permissions.FileUsedByAnotherPerson || permissions == FileHandler.Permissions.None)
        {
            Log.Error(StringResolver.GetString(-378114292) + PdfFile.FileName + StringResolver.GetString(-378114260));
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.NoAccess);
        }
        // Read-only access still lets the document open, but it marks the session as limited.
        if (permissions == FileHandler.Permissions.Read)
        {
            PermissionsLimited = true;
        }
        try
        {
            // Opens the in-memory bytes, not the file path, so the check reflects any password
            // already set on PdfFile; the using block disposes the document on every exit path.
            using (pdftron.PDF.PDFDoc doc = new pdftron.PDF.PDFDoc(PdfFile.Data, PdfFile.Data.Length))
            {
                // Each failed password attempt either retries with a password from a handler or
                // ends with ReadPwd. With askForPassword false, or with no handler attached, the
                // first failure throws at once. A null label is retried as an empty password.
                while (!doc.InitStdSecurityHandler(PdfFile.GetPassword()))
                {
                    if (askForPassword && PasswordRequested != null)
                    {
                        StatusHolder request = new StatusHolder();
                        request.SetFlag(false);
                        PasswordRequested(this, new ValueEventArgs<StatusHolder>(request));
                        if (request.GetFlag())
                        {
                            PdfFile.SetPassword(request.GetLabel() ?? string.Empty);
                            continue;
                        }
                    }
                    Log.Error(StringResolver.GetString(-378114917) + PdfFile.FileName + StringResolver.GetString(-378114098));
                    throw new TaggedException<PdfErrorKind>(PdfErrorKind.ReadPwd);
                }
                // A document with zero pages is treated as not a PDF. The plain Exception thrown
                // here only serves to reach the catch below, which turns it into NoPdf.
                if (!(doc.GetPageCount() > 0))
                {
                    Log.Error(StringResolver.GetString(-378114917) + PdfFile.FileName + StringResolver.GetString(-378114145));
                    throw new Exception();
                }
                doc.Close();
            }
        }
        catch (Exception ex)
        {
            // The type check is exact, so NoAccess and ReadPwd pass through with their kind
            // intact. Every other error, including a PDFTron failure, becomes NoPdf.
            if (ex.GetType() == typeof(TaggedException<PdfErrorKind>))
            {
                throw;
            }
            Log.Error(StringResolver.GetString(-378114917) + PdfFile.FileName + StringResolver.GetString(-378114145), ex);
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.NoPdf);
        }
        return permissions;
    }

    /// <summary>
    /// Returns the outcome of a rename or notification command found in the signature strings, or
    /// null. The template is applied first, then existing fields are merged, then signature strings
    /// are parsed, and last the session picks up its pending files and configured directories; the
    /// session steps also run when parseSignatureStrings is false.
    /// </summary>
    public ScopedValue ProcessTemplateAndSign(bool parseSignatureStrings)
    {
        ScopedValue result = null;
        SigStringMergeInfo sigStringMergeInfo = new SigStringMergeInfo();
        ExistingFieldMergeInfo existingFieldMergeInfo = new ExistingFieldMergeInfo();
        if (TemplateXml != null)
        {
            TemplateXmlParseResult templateResult = ParseTemplate(TemplateXml);
            // Null parts of the template result fall back to the empty defaults above, so the
            // Count checks and merges below always have an object to use.
            sigStringMergeInfo = templateResult.ParametersForRefSigStrings ?? sigStringMergeInfo;
            existingFieldMergeInfo = templateResult.ParametersForExistingFields ?? existingFieldMergeInfo;
        }
        // Only file fields that the merge info recognises are changed, and all of them are written
        // back in one UpdateSignatureFields call.
        if (existingFieldMergeInfo.Count > 0)
        {
            List<SignatureField> mergedFields = new List<SignatureField>();
            ParsedSignatureField[] fileFields = PdfFile.ReadSigFieldsFromFile();
            foreach (ParsedSignatureField field in fileFields)
            {
                if (existingFieldMergeInfo.HasMergeInfoForSigField(field))
                {
                    existingFieldMergeInfo.MergeSigField(field);
                    mergedFields.Add(field);
                }
            }
            if (mergedFields.Count > 0)
            {
                new PdfSignatureFieldUpdater(this).UpdateSignatureFields(mergedFields, false);
            }
        }
        if (parseSignatureStrings)
        {
            // When the stored RTL setting holds neither of its two known values, it is detected
            // once through FieldParser and saved to the user config, so later runs reuse the saved
            // value instead of detecting it again.
            if (AppConfiguration.UserConfig.PdfSettings().FlipSigStringRtlOrder().Value != StringResolver.GetString(-378119213) && AppConfiguration.UserConfig.PdfSettings().FlipSigStringRtlOrder().Value != StringResolver.GetString(-378117509))
            {
                AppConfiguration.UserConfig.PdfSettings().FlipSigStringRtlOrder().Value = FieldParser.CheckFlipSigStringRtlOrder() ? StringResolver.GetString(-378117509) : StringResolver.GetString(-378119213);
                AppConfiguration.SaveUserConfig();
            }
            // The static FieldParser flag must be set before ParseSignatureStrings runs, because
            // parsing reads it.
            FieldParser.FlipSigStringRtlOrder = AppConfiguration.UserConfig.PdfSettings().FlipSigStringRtlOrder().Value == StringResolver.GetString(-378117509);
            result = ParseSignatureStrings(Options, sigStringMergeInfo);
        }
        Session.AddPendingFiles();
        Session.ScanConfiguredDirectories();
        return result;
    }

    public bool HasSavedStates()
    {
        return _savedStates != null && _savedStates.Count > 0;
    }

    /// <summary>
    /// Writes the current document bytes to a fresh temp file and keeps a write stream open on it
    /// until the snapshot is released. Each pending model is copied through its copy constructor,
    /// and the password, session file entries and dirty flag are stored alongside.
    /// </summary>
    public void SaveState()
    {
        string tempFile = GetTempFileName();
        File.WriteAllBytes(tempFile, PdfFile.Data);
        FileStream stream = File.OpenWrite(tempFile);
        List<SignatureFieldModel> pending = new List<SignatureFieldModel>();
        foreach (SignatureFieldModel field in PendingSignatures)
        {
            pending.Add(new SignatureFieldModel(field));
        }
        if (_savedStates == null)
        {
            _savedStates = new List<SavedState>();
        }
        _savedStates.Add(new SavedState(stream, pending.ToArray(), PdfFile.GetPassword(), Session.GetFileEntries().ToArray(), Session.GetIsDirty()));
    }

    /// <summary>
    /// Takes the most recent snapshot and throws ApplicationError when there is none. The pending
    /// models are copied into PendingSignatures before ReleaseState clears the snapshot's array, so
    /// clearing does not lose them.
    /// </summary>
    public void RestoreState()
    {
        if (!HasSavedStates())
        {
            throw new ApplicationError(StringResolver.GetString(-378114113));
        }
        SavedState state = _savedStates[_savedStates.Count - 1];
        _savedStates.RemoveAt(_savedStates.Count - 1);
        PendingSignatures.Clear();
        if (state.GetSignatures() != null)
        {
            PendingSignatures.AddRange(state.GetSignatures());
        }
        // The name is read before the stream is closed. File.OpenWrite opens without sharing, so
        // the bytes can only be read back after ReleaseState has closed it.
        string tempFile = state.GetStream().Name;
        ReleaseState(state, false);
        PdfFile.Data = File.ReadAllBytes(tempFile);
        // The password is reset first so that a snapshot without a password does not inherit the
        // current one.
        PdfFile.ResetPassword();
        if (!string.IsNullOrEmpty(state.GetPassword()))
        {
            PdfFile.SetPassword(state.GetPassword());
        }
        // A temp file that cannot be deleted is left behind silently; the restore itself has
        // already succeeded.
        try
        {
            File.Delete(tempFile);
        }
        catch
        {
        }
        Session.SetIsDirty(state.IsDirty);
        Session.GetFileEntries().Clear();
        Session.GetFileEntries().AddRange(state.GetFileEntries());
    }

    /// <summary>
    /// Closes and deletes every snapshot's temp file, then empties the stack, which also makes
    /// HasSavedStates false.
    /// </summary>
    public void ClearSavedStates()
    {
        if (_savedStates != null)
        {
            foreach (SavedState state in _savedStates)
            {
                ReleaseState(state, true);
            }
            _savedStates.Clear();
        }
    }

    /// <summary>
    /// Clears the snapshot's model array, flushes and closes its stream, and deletes the file only
    /// when deleteFile is true. Errors are swallowed, so one bad snapshot does not stop
    /// ClearSavedStates from releasing the rest.
    /// </summary>
    private static void ReleaseState(SavedState state, bool deleteFile)
    {
        if (state.GetSignatures() != null)
        {
            Array.Clear(state.GetSignatures(), 0, state.GetSignatures().Length);
        }
        if (state.GetStream() != null)
        {
            try
            {
                state.GetStream().Flush();
                state.GetStream().Close();
                if (deleteFile)
                {
                    File.Delete(state.GetStream().Name);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Combines a new GUID with a fixed suffix in the system temp folder and tries again until the
    /// name is not in use.
    /// </summary>
    private static string GetTempFileName()
    {
        string tempPath = Path.GetTempPath();
        string fileName;
        do
        {
            fileName = Path.Combine(tempPath, Guid.NewGuid().ToString() + StringResolver.GetString(-378114493));
        }
        while (File.Exists(fileName));
        return fileName;
    }

    /// <summary>
    /// Builds the rectangle from the string's lower-left corner plus the given size: a corner of
    /// (100, 200) with a width of 150 and a height of 50 gives an upper-right corner of (250, 250).
    /// Each parameter becomes a property under its upper-cased name, holding its first value or an
    /// empty string.
    /// </summary>
    private SignatureField CreateSignatureField(SigStringParseResult sigString, float width, float height)
    {
        SignatureField field = new SignatureField() { PositionPage = sigString.PageNumber };
        PointD lowerLeft = sigString.LowerLeft;
        field.PositionLowerLeft = new PointD(lowerLeft.X, lowerLeft.Y);
        field.PositionUpperRight = new PointD(lowerLeft.X + width, lowerLeft.Y + height);
        foreach (string parameter in sigString.AvailableParameters(true))
        {
            List<string> values = sigString.GetParameterValue(parameter, true);
            string value = string.Empty;
            if (values != null && values.Count > 0 && values[0] != null)
            {
                value = values[0];
            }
            field.SetProperty(parameter.ToUpper(), value);
        }
        return field;
    }

    /// <summary>
    /// Every template field is checked before any is added: its page must be within the document's
    /// pages, its corners must be non-negative and inside that page's width and height, and its
    /// size must be at least 1 in each direction. On a two-page document, PositionPage 3 fails.
    /// </summary>
    private TemplateXmlParseResult ParseTemplate(XmlDocument template)
    {
        try
        {
            TemplateXmlParseResult result = TemplateXmlParser.ParseXml(template, AppConfiguration.GetLayoutSizes());
            Log.InfoFormat(StringResolver.GetString(-378114455), result.SignatureFields.Count, result.ParametersForRefSigStrings.Count, result.ParametersForExistingFields.Count);
            if (result.SignatureFields.Count > 0)
            {
                List<PdfPageInformation> pageSizes = PdfFile.ParsePdfResult.PageSizes;
                foreach (SignatureField field in result.SignatureFields)
                {
                    if (field.PositionPage < 1 || field.PositionPage > pageSizes.Count)
                    {
                        // One bad field throws before AddSignatureFields runs, so the catch below
                        // discards the whole template and no template fields are added.
                        throw new ApplicationError(StringResolver.GetString(-378114356) + field.PositionPage.ToString() + StringResolver.GetString(-378114332));
                    }
                    if (field.PositionLowerLeft.X < 0d || field.PositionLowerLeft.Y < 0d || field.PositionUpperRight.X < 0d || field.PositionUpperRight.Y < 0d)
                    {
                        throw new ApplicationError(StringResolver.GetString(-378114318));
                    }
                    if (field.PositionLowerLeft.X > pageSizes[field.PositionPage - 1].PageSizeInPoints.Width || field.PositionUpperRight.X > pageSizes[field.PositionPage - 1].PageSizeInPoints.Width)
                    {
                        throw new ApplicationError(StringResolver.GetString(-378114398));
                    }
                    if (field.PositionLowerLeft.Y > pageSizes[field.PositionPage - 1].PageSizeInPoints.Height || field.PositionUpperRight.Y > pageSizes[field.PositionPage - 1].PageSizeInPoints.Height)
                    {
                        throw new ApplicationError(StringResolver.GetString(-378114398));
                    }
                    if (field.Size.Width < 1d || field.Size.Height < 1d)
                    {
                        throw new ApplicationError(StringResolver.GetString(-378115720));
                    }
                }
                // Names must be assigned before the fields are added to the document.
                AssignFieldNames(result.SignatureFields);
                new SignatureFieldAdder(this).AddSignatureFields(result.SignatureFields, false);
            }
            return result;
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378115798), ex);
            OnStatusChanged(new ValueEventArgs<StateChangeEvent>(StateChangeEvent.TemplateParseFailed));
            return new TemplateXmlParseResult();
        }
    }

    /// <summary>
    /// Scans the arguments for known switches and returns true only when a page-number switch
    /// caused a warning. Only the page switch advances the index past its value; for the other
    /// switches the value is also checked as a switch on the next pass.
    /// </summary>
    public bool ApplyCommandLineArgs(string[] args)
    {
        bool hasWarnings = false;
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg.ToLower().Equals(StringResolver.GetString(-378115641)))
                {
                    try
                    {
                        if (UndoHistory.GetPageNumbers() == null)
                        {
                            UndoHistory.SetPageNumbers(new List<int>());
                        }
                        // A value starting with the switch prefix is not taken as a page number
                        // and is left for the next pass. Otherwise short.Parse turns "3" into page
                        // 3, while "abc" or a missing value throws and is logged as a warning.
                        if (!args[i + 1].StartsWith(StringResolver.GetString(-378115623)))
                        {
                            UndoHistory.GetPageNumbers().Add(short.Parse(args[i + 1]));
                            i++;
                        }
                        else
                        {
                            Log.Warn(StringResolver.GetString(-378115631));
                            hasWarnings = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(StringResolver.GetString(-378115702) + arg, ex);
                        hasWarnings = true;
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378115655)))
                {
                    // The two file switches differ only in the tag stored with the path, and a
                    // switch with no following argument is ignored.
                    if (i + 1 < args.Length)
                    {
                        Session.GetPendingFiles().Add(new KeyValuePair<string, string>(args[i + 1], StringResolver.GetString(-378110056)));
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378116027)))
                {
                    if (i + 1 < args.Length)
                    {
                        Session.GetPendingFiles().Add(new KeyValuePair<string, string>(args[i + 1], StringResolver.GetString(-378110822)));
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378116015)))
                {
                    // A missing value makes args[i + 1] throw; the error is logged and the
                    // property keeps its earlier value.
                    try
                    {
                        OutputName = args[i + 1];
                    }
                    catch (Exception ex)
                    {
                        Log.Error(StringResolver.GetString(-378115995), ex);
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378116094)))
                {
                    try
                    {
                        OutputFolder = args[i + 1];
                    }
                    catch (Exception ex)
                    {
                        Log.Error(StringResolver.GetString(-378116074), ex);
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378116045)))
                {
                    try
                    {
                        ExtraOption = args[i + 1];
                    }
                    catch (Exception ex)
                    {
                        Log.Error(StringResolver.GetString(-378115897), ex);
                    }
                }
                else if (arg.ToLower().Equals(StringResolver.GetString(-378115844)))
                {
                    try
                    {
                        string templatePath = args[i + 1];
                        // A relative path is resolved against the folder of the running assembly,
                        // not the current directory, so "t.xml" means the file next to the
                        // executable.
                        if (!Path.IsPathRooted(templatePath))
                        {
                            templatePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), templatePath);
                        }
                        Log.Info(StringResolver.GetString(-378115963) + templatePath);
                        XmlDocument template = SafeXmlDocument.FromFile(templatePath, false);
                        TemplateXml = template;
                    }
                    catch (Exception ex)
                    {
                        // A failed load clears any template set earlier, so ProcessTemplateAndSign
                        // then skips the template step.
                        Log.Error(StringResolver.GetString(-378115936), ex);
                        TemplateXml = null;
                        OnStatusChanged(new ValueEventArgs<StateChangeEvent>(StateChangeEvent.TemplateLoadFailed));
                    }
                }
            }
        }
        return hasWarnings;
    }

    /// <summary>
    /// Rebuilds FileSignatures and FieldNames from the fields in the file. A field with no
    /// sign-method property gets the configured default, unless that default is Ask. Any failure
    /// empties FileSignatures and throws FieldparseFail with the cause attached.
    /// </summary>
    public void LoadSignatureFields()
    {
        try
        {
            FileSignatures.Clear();
            FieldNames.Clear();
            SignMethod defaultMethod = AppConfiguration.GlobalConfig.GetDefaultSignMethod();
            foreach (ParsedSignatureField field in PdfFile.ReadSigFieldsFromFile())
            {
                if (!field.HasProperty(StringResolver.GetString(-378115261), true) && !(defaultMethod == SignMethod.Ask))
                {
                    field.SetProperty(StringResolver.GetString(-378115261), defaultMethod.ToString());
                }
                FileSignatures.Add(new SignatureFieldModel(field));
                FieldNames.Add(field.Name);
            }
        }
        catch (Exception ex)
        {
            FileSignatures.Clear();
            throw new TaggedException<PdfErrorKind>(PdfErrorKind.FieldparseFail, ex);
        }
    }

    /// <summary>
    /// Global settings decide what is parsed and what is removed: commands and fields are removed
    /// only when they are parsed and removal is allowed. When Options allows save or edit, every
    /// removal is switched off and a warning is logged if any was requested.
    /// </summary>
    private ScopedValue ParseSignatureStrings(SigningOptions options, SigStringMergeInfo mergeInfo)
    {
        ScopedValue result = null;
        bool removeAllowed = !AppConfiguration.GlobalConfig.PdfSettings().KeepSigStrings().Value_AsBool;
        bool parseCommands = !AppConfiguration.GlobalConfig.PdfSettings().IgnoreSigStringCommands().Value_AsBool;
        bool removeCommands = parseCommands & removeAllowed;
        bool parseFields = !AppConfiguration.GlobalConfig.PdfSettings().IgnoreSigStringFields().Value_AsBool;
        bool removeFields = parseFields & removeAllowed;
        bool removeOthers = removeAllowed;
        bool strictParsing = AppConfiguration.GlobalConfig.PdfSettings().StrictSigStringParsing().Value_AsBool;
        if (options.GetAllowSave() || options.GetAllowEdit())
        {
            if (removeFields | removeCommands | removeOthers)
            {
                Log.Warn(StringResolver.GetString(-378115244));
            }
            removeFields = false;
            removeCommands = false;
            removeOthers = false;
        }
        string pattern = AppConfiguration.GlobalConfig.PdfSettings().SigStringPattern().Value;
        SigStringProcessor processor;
        // The configured pattern is used only when it is non-empty and starts with neither of the
        // two reserved prefixes; otherwise the processor uses its built-in pattern.
        if (!string.IsNullOrEmpty(pattern) && !pattern.StartsWith(StringResolver.GetString(-378115305)) && !pattern.StartsWith(StringResolver.GetString(-378115286)))
        {
            processor = new SigStringProcessor(PdfFile.Data, PdfFile.GetPassword(), pattern);
        }
        else
        {
            processor = new SigStringProcessor(PdfFile.Data, PdfFile.GetPassword());
        }
        ChangeRequest change = processor.ParseSignatureData(parseFields, removeFields, parseCommands, removeCommands, removeOthers, strictParsing);
        // The document bytes are replaced when anything may have been removed or when the change
        // request itself asks for an update.
        if (removeCommands | removeFields | removeOthers || change.RequiresDataUpdate())
        {
            PdfFile.Data = processor.GetPdfBytes();
        }
        if (parseCommands)
        {
            result = HandleFileCommand(change);
        }
        // The session counts as dirty only when the change altered something and editing is
        // allowed.
        bool changed = Session.ApplyChange(change);
        Session.SetIsDirty(changed && options.GetAllowEdit());
        if (parseFields)
        {
            AddSignatureStringFields(change, mergeInfo);
        }
        return result;
    }

    /// <summary>
    /// For a rename, the name gets the file extension if it lacks one and is placed in the current
    /// file's folder. A name that fails validation or leaves the folder yields InvalidFileName. A
    /// valid, different path gets the bytes written there, PdfFile moved to it and the old file
    /// deleted; a failed delete is only logged. A notification returns its command value as a
    /// Message.
    /// </summary>
    private ScopedValue HandleFileCommand(ChangeRequest change)
    {
        if (change.IsRename())
        {
            string newName = change.GetCommand().Key;
            int state = 0;
            if (!string.IsNullOrEmpty(newName))
            {
                string fileName;
                if (newName.EndsWith(StringResolver.GetString(-378111622)))
                {
                    fileName = newName;
                }
                else
                {
                    fileName = newName + StringResolver.GetString(-378111622);
                }
                string newPath = Path.Combine(Path.GetDirectoryName(PdfFile.FileName), fileName);
                try
                {
                    // Accepts paths from 1 to 32767 characters; a failure throws
                    // ArgumentException, the same type thrown just below for a path outside the
                    // folder.
                    StringValidator validator = new StringValidator(1, 32767, StringResolver.GetString(-378115268));
                    validator.Validate(newPath);
                    if (!IsInSameFolder(newPath, PdfFile.FileName))
                    {
                        throw new ArgumentException(newPath);
                    }
                }
                catch (ArgumentException)
                {
                    Log.Error(StringResolver.GetString(-378115278) + newPath);
                    state = 1;
                }
                if (state == 0)
                {
                    if (!newPath.Equals(PdfFile.FileName))
                    {
                        Log.Info(StringResolver.GetString(-378115104) + newPath + StringResolver.GetString(-378115188));
                        try
                        {
                            File.WriteAllBytes(newPath, PdfFile.Data);
                            string oldPath = PdfFile.FileName;
                            PdfFile.SetFile(newPath);
                            try
                            {
                                File.Delete(oldPath);
                            }
                            catch (Exception ex)
                            {
                                Log.Warn(StringResolver.GetString(-378115158), ex);
                            }
                        }
                        catch (NotSupportedException)
                        {
                            Log.Warn(StringResolver.GetString(-378115486));
                            // State 2 returns null, the same as a successful rename, so the caller
                            // sees no outcome for a path the file system rejects.
                            state = 2;
                        }
                    }
                }
                if (state == 1)
                {
                    return new ScopedValue(ScopedValue.OutcomeKind.InvalidFileName, fileName);
                }
            }
        }
        else if (change.IsNotification())
        {
            return new ScopedValue(ScopedValue.OutcomeKind.Message, change.GetCommand().Value);
        }
        return null;
    }

    /// <summary>
    /// Both paths are made absolute first, so ".." segments are resolved before comparing:
    /// "C:\docs\..\other\x" lies in "C:\other", not "C:\docs". The folders are compared ignoring
    /// case. A root path with no parent folder, or any path error, gives false.
    /// </summary>
    private static bool IsInSameFolder(string path, string referencePath)
    {
        try
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            string referenceFolder = Path.GetDirectoryName(Path.GetFullPath(referencePath));
            return folder != null && string.Equals(folder, referenceFolder, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Gives each signature string a size and then adds all of them as fields in one batch. The
    /// size comes from merge info when it exists; otherwise, or when merging returns SizeF.Empty,
    /// it comes from the layout's offsets. Explicit width and height parameters override both.
    /// </summary>
    private void AddSignatureStringFields(ChangeRequest change, SigStringMergeInfo mergeInfo)
    {
        if (change.GetSigStrings().Count > 0)
        {
            List<KeyValuePair<SizeF, SigStringParseResult>> sized = new List<KeyValuePair<SizeF, SigStringParseResult>>();
            SignMethod defaultMethod = AppConfiguration.GlobalConfig.GetDefaultSignMethod();
            foreach (SigStringParseResult sigString in change.GetSigStrings())
            {
                if (!sigString.HasParameter(StringResolver.GetString(-378115261), true) && !(defaultMethod == SignMethod.Ask))
                {
                    sigString.AddParameter(StringResolver.GetString(-378115261), defaultMethod.ToString(), false);
                }
                SizeF size;
                if (mergeInfo != null && mergeInfo.HasMergeInfoForSigString(sigString))
                {
                    size = mergeInfo.MergeSigString(sigString);
                    if (size == SizeF.Empty)
                    {
                        SealTemplate layout = ResolveDimensions(sigString);
                        size = new SizeF(layout.GetOffsetX(), layout.GetOffsetY());
                    }
                }
                else
                {
                    SealTemplate layout = ResolveDimensions(sigString);
                    size = new SizeF(layout.GetOffsetX(), layout.GetOffsetY());
                }
                if (sigString.HasParameter(StringResolver.GetString(-378115554), true) && sigString.HasParameter(StringResolver.GetString(-378115568), true))
                {
                    string width = sigString.GetParameterValue(StringResolver.GetString(-378115554), true)[0];
                    string height = sigString.GetParameterValue(StringResolver.GetString(-378115568), true)[0];
                    try
                    {
                        // Parsing uses the invariant culture, so "120.5" and "40" give 120.5 by 40
                        // whatever the system locale. If either value fails to parse, the size
                        // chosen earlier is kept.
                        size = new SizeF(float.Parse(width, CultureInfo.InvariantCulture), float.Parse(height, CultureInfo.InvariantCulture));
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(StringResolver.GetString(-378115542) + width + StringResolver.GetString(-378115352) + height, ex);
                    }
                }
                sized.Add(new KeyValuePair<SizeF, SigStringParseResult>(size, sigString));
            }
            if (sized.Count > 0)
            {
                List<SignatureField> fields = new List<SignatureField>();
                foreach (KeyValuePair<SizeF, SigStringParseResult> entry in sized)
                {
                    SignatureField field = CreateSignatureField(entry.Value, entry.Key.Width, entry.Key.Height);
                    fields.Add(field);
                }
                AssignFieldNames(fields);
                new SignatureFieldAdder(this).AddSignatureFields(fields, false);
            }
            Log.Info(StringResolver.GetString(-378115358) + change.GetSigStrings().Count.ToString() + StringResolver.GetString(-378115337));
        }
    }

    /// <summary>
    /// Requests one generated name per field. A field with its own non-empty name property keeps
    /// that name, and the others take generated names in order: with three fields where only the
    /// middle one has a name, the first gets names[0] and the third gets names[1].
    /// </summary>
    private void AssignFieldNames(List<SignatureField> fields)
    {
        if (fields != null && fields.Count > 0)
        {
            string[] names = PdfFile.GenerateFieldNames(fields.Count);
            int index = 0;
            foreach (SignatureField field in fields)
            {
                if (field.HasProperty(StringResolver.GetString(-378115402), true) && !string.IsNullOrEmpty(field.GetProperty(StringResolver.GetString(-378115402), true)))
                {
                    field.Name = field.GetProperty(StringResolver.GetString(-378115402), true);
                }
                else
                {
                    field.Name = names[index];
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Signs one field; the job is told whether the field is already in the file. Only after
    /// success is the model marked clean and signed and moved from the pending list to the file
    /// list, without duplicates. On any failure an active undo sequence is aborted and the
    /// exception rethrown, leaving the lists unchanged.
    /// </summary>
    public void SignItem(SignatureFieldModel item, SignatureOptions options, bool writeBiometricData, string batchId)
    {
        try
        {
            if (item == null || options == null)
            {
                throw new ApplicationError(StringResolver.GetString(-378137272));
            }
            DateTime start = DateTime.Now;
            // Forces a full garbage collection before signing starts, and the elapsed time
            // measured below includes it.
            GC.Collect();
            new PdfSigningJob(this).SignDocument(item, FileSignatures.Contains(item), options, false, writeBiometricData, batchId);
            item.SetDirty(false);
            item.SetSigned(true);
            PendingSignatures.Remove(item);
            if (!FileSignatures.Contains(item))
            {
                FileSignatures.Add(item);
            }
            double elapsed = DateTime.Now.Subtract(start).TotalMilliseconds;
            Log.InfoFormat(StringResolver.GetString(-378137233), elapsed.ToString(CultureInfo.InvariantCulture));
        }
        catch (Exception)
        {
            if (UndoHistory.IsActive())
            {
                UndoHistory.Abort();
            }
            throw;
        }
    }

    /// <summary>
    /// Null or already signed fields are ignored. Otherwise the field is removed from the document
    /// and then from whichever list holds it.
    /// </summary>
    public void RemoveItem(SignatureFieldModel item)
    {
        if (item == null || item.IsSigned())
        {
            return;
        }
        new RemoveFieldsOperation(this).RemoveFields(new SignatureFieldModel[] { item });
        PendingSignatures.Remove(item);
        FileSignatures.Remove(item);
    }

    /// <summary>
    /// Adds all fields to the document in one call before any model changes state. If that call
    /// throws, no model is moved out of PendingSignatures.
    /// </summary>
    public void PlaceItems(ICollection<SignatureFieldModel> items, bool usePermanentStorage)
    {
        if (items == null)
        {
            return;
        }
        List<SignatureFieldModel> list = new List<SignatureFieldModel>();
        list.AddRange(items);
        new SignatureFieldAdder(this).AddSignatureFields((ICollection<SignatureFieldModel>)list, usePermanentStorage);
        foreach (SignatureFieldModel item in list)
        {
            item.SetDirty(false);
            PendingSignatures.Remove(item);
            if (!FileSignatures.Contains(item))
            {
                FileSignatures.Add(item);
            }
        }
    }

    public void PlaceItem(SignatureFieldModel item, bool usePermanentStorage)
    {
        if (item == null)
        {
            return;
        }
        PlaceItems(new SignatureFieldModel[] { item }, usePermanentStorage);
    }

    /// <summary>
    /// Rejects a null or empty password. The protected bytes are computed before anything is
    /// assigned, so if protection throws, neither the password nor the data changes.
    /// </summary>
    public void PasswordProtect(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            throw new ArgumentException(StringResolver.GetString(-378137332), StringResolver.GetString(-378137300));
        }
        byte[] protectedData = PdfDocument.PasswordProtectPdf(PdfFile.Data, null, password);
        PdfFile.SetPassword(password);
        PdfFile.Data = protectedData;
    }

    /// <summary>
    /// Unlocks the file only when one was opened, then closes and deletes every snapshot temp file.
    /// </summary>
    public void Close()
    {
        if (PdfFile != null)
        {
            PdfFile.UnlockFile();
        }
        ClearSavedStates();
    }

    /// <summary>
    /// The package path is the document's own name plus a fixed suffix, in the same folder. The
    /// file is written only when forced or when the config says to always export, but the path is
    /// returned either way, even when writing failed and was only logged.
    /// </summary>
    public string ExportPackage(bool force, int packageIndex)
    {
        string packagePath = Path.Combine(Path.GetDirectoryName(PdfFile.FileName), Path.GetFileName(PdfFile.FileName) + StringResolver.GetString(-378137305));
        if (force || AppConfiguration.GlobalConfig.PdfSettings().ExportPackageAlways().Value_AsBool)
        {
            try
            {
                Log.Info(StringResolver.GetString(-378137143) + packagePath);
                List<KeyValuePair<string, string>> attachments = new List<KeyValuePair<string, string>>();
                ConfigDocument document;
                foreach (PdfAttachment.PdfAttachmentInformation attachment in Session.GetAttachments())
                {
                    string name = attachment.Name;
                    string value = string.Empty;
                    if (Session.GetFileEntries() != null)
                    {
                        // Each attachment takes the value of the first session entry whose key
                        // matches its name, ignoring case and surrounding spaces; when there is no
                        // match it gets an empty string.
                        foreach (KeyValuePair<string, string> entry in Session.GetFileEntries())
                        {
                            if (entry.Key.Trim().ToLower().Equals(name.Trim().ToLower(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                value = entry.Value ?? string.Empty;
                                break;
                            }
                        }
                    }
                    attachments.Add(new KeyValuePair<string, string>(name, value));
                }
                document = new DocumentBuilder().Build(FileSignatures, packageIndex, attachments);
                document.ToXmlDocument().Save(packagePath);
            }
            catch (Exception ex)
            {
                Log.Error(StringResolver.GetString(-378137115), ex);
            }
        }
        return packagePath;
    }

    /// <summary>
    /// Uses the field's value as a layout name; a null field or a missing or empty value gives the
    /// default layout.
    /// </summary>
    public SealTemplate ResolveDimensions(SignatureFieldModel field)
    {
        if (!(field != null && field.HasValue()) || string.IsNullOrEmpty(field.GetValue()))
        {
            return AppConfiguration.LoadLayout();
        }
        return ResolveDimensions(field.GetValue());
    }

    /// <summary>
    /// Uses the first value of the layout parameter. A missing parameter, an empty value list or an
    /// empty first value gives the default layout.
    /// </summary>
    public SealTemplate ResolveDimensions(SigStringParseResult sigString)
    {
        if (!(sigString != null && sigString.HasParameter(StringResolver.GetString(-378137191), true) && sigString.GetParameterValue(StringResolver.GetString(-378137191), true) != null && sigString.GetParameterValue(StringResolver.GetString(-378137191), true).Count != 0) || string.IsNullOrEmpty(sigString.GetParameterValue(StringResolver.GetString(-378137191), true)[0]))
        {
            return AppConfiguration.LoadLayout();
        }
        return ResolveDimensions(sigString.GetParameterValue(StringResolver.GetString(-378137191), true)[0]);
    }

    /// <summary>
    /// Looks up the named layout and, when it is unknown, logs a warning and falls back to the
    /// default, so callers always get a layout.
    /// </summary>
    public SealTemplate ResolveDimensions(string layoutName)
    {
        if (string.IsNullOrEmpty(layoutName))
        {
            return AppConfiguration.LoadLayout();
        }
        SealTemplate layout = AppConfiguration.FindLayout(layoutName);
        if (layout != null)
        {
            return layout;
        }
        Log.Warn(StringResolver.GetString(-378118308) + layoutName + StringResolver.GetString(-378137198));
        return AppConfiguration.LoadLayout();
    }
}
