/*
 * Menu and toolbar handlers of the main form: page keys, delete, attach, apply, save, clear,
 * signing sequence, zoom and page navigation, security, status label and issue reports. Most
 * commands first call CommitPendingEdits, which saves the view and then writes typed annotations
 * and freehand strokes into the PDF. Each writer persists state, changes the PDF, writes it to
 * disk, stores the view position, unloads the view, rebuilds the attachment panel and reloads the
 * view. DocumentView.IsReady gates the freehand path, which BeginEditing switches on and
 * ExtractPendingItems switches off, while IsDirty gates the typed path. Errors are logged and
 * shown in message boxes and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Dialogs;

#region [ client main application ]
sealed partial class MainForm2 : BaseForm
{
    /// <summary>
    /// Handles only PgUp and PgDn; any other key leaves consumed untouched so the caller keeps processing
    /// it. Setting consumed to true marks the key as consumed.
    /// </summary>
    protected override void HandlePageKeys(Keys key, Control control, ref bool consumed)
    {
        // DocumentView is null-checked in each branch, so with no view even PgUp and PgDn stay
        // unconsumed and pass on to the caller.
        if (key == Keys.Prior && DocumentView != null)
        {
            // PgUp: scroll to prev page
            DocumentView.GoToPreviousPage();
            consumed = true;
        }
        else if (key == Keys.Next && DocumentView != null)
        {
            // PgDn: scroll to next page
            DocumentView.GoToNextPage();
            consumed = true;
        }
    }

    #region [ additional helper functions ]
    public Rectangle GetContentBounds()
    {
        // The area comes from openFileButton through AbsoluteControlArea, not from the document
        // view.
        return AbsoluteControlArea(openFileButton);
    }
    #endregion
    #region [ menu actions ]
    private void OnDeleteClicked(object sender, EventArgs e)
    {
        // Three cases: with the view ready, a confirmed delete extracts and drops the pending
        // freehand strokes, which also leaves edit mode; with typed changes pending, confirmation
        // disables saving before a refresh; otherwise pending edits are written and the document
        // is reset without a prompt.
        if (DocumentView.IsReady())
        {
            if (DialogResult.Yes == MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102118)), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102106)),
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                ExtractPendingItems();
                this.Refresh();
            }
        }
        else if (DocumentView.IsDirty())
        {
            if (DialogResult.Yes == MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102118)), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102106)),
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                EnablementManager.SetSaveAllowed(false);
                DocumentView.GetAnnotations();
                this.Refresh();
            }
        }
        else
        {
            // CommitPendingEdits(false) accepts an empty view, so this path raises no "nothing to
            // write" error.
            CommitPendingEdits(false);

            ResetDocument();
        }
    }

    private void OnAttachFileClicked(object sender, EventArgs args)
    {
        // Pending edits are written first so the file on disk is current before the existence
        // check and before anything is attached.
        CommitPendingEdits(false);

        // A loaded PDF whose file is gone from disk stops the command with an error; with no PDF
        // loaded the check is skipped.
        if (GetCurrentSession().GetPdf() != null && !System.IO.File.Exists(GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            log.Error(StringResolver.GetString(-378103631) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378084835));
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return;
        }

        try
        {
            FilePickerDialog filedlg = new FilePickerDialog(GetCurrentSession(), EnablementManager.IsControlEnabled(ControlEnablementManager.ControlType.AddAttachment));
            DialogResult ok = filedlg.ShowWithOverlay(this);
            if (ok == DialogResult.OK)
            {
                // The second option opens the chosen file as the document; otherwise the file is
                // added to the current PDF as an attachment.
                if (filedlg.IsSecondOptionSelected())
                {
                    // Replacing needs confirmation; on yes the view is reset and the old PDF's
                    // saved states and pending signatures are cleared before the new file opens.
                    if (ConfirmDiscardChanges(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105532))))
                    {
                        ResetView();
                        if (GetCurrentSession().GetPdf() != null)
                        {
                            GetCurrentSession().GetPdf().ClearSavedStates();
                            GetCurrentSession().GetPdf().PendingSignatures.Clear();
                        }

                        OpenDocument(filedlg.GetFilePath(), null);
                    }
                }
                else
                {
                    // State is persisted before AddFile changes the PDF's attachments.
                    PersistDocumentState();

                    String filename = null;
                    var allowSameName = true;

                    if (!filedlg.IsSecondOptionSelected())
                    {
                        // A numbered name is generated and passed with allowSameName false.
                        filename = BuildAttachmentName(filedlg.GetFilePath());
                        allowSameName = false;
                    }

                    GetCurrentSession().GetPdf().Session.AddFile(filedlg.GetFilePath(), filename, allowSameName);

                    ResetView();

                    // After the attachment is added the view is reset and a save is queued.
                    QueueSave(null);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure in the dialog flow ends here with a log entry and a generic error box.
            log.Error(StringResolver.GetString(-378102954), e);

            MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103030)), Translator.Translate(StringResolver.GetString(-378134101)),
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private string BuildAttachmentName(String aFilename)
    {
        // Ends as the highest counter found in existing attachment names, 0 if none; the new name
        // uses i + 1, so counters 2 and 7 give 8 and no attachments give 1.
        var i = 0;

        foreach (quateza.Sdk.Pdf.PdfAttachment.PdfAttachmentInformation pdfAttachment in GetCurrentSession().GetPdf().Session.GetAttachments())
        {
            var highestAtIndex = -1;

            int sIndex = pdfAttachment.Name.LastIndexOf(StringResolver.GetString(-378103017));
            string number = String.Empty;
            // Requiring at least two characters before the suffix keeps Substring in range;
            // otherwise number stays empty, int.Parse throws and the name counts as having no
            // counter.
            if (sIndex >= 2)
            {
                number = pdfAttachment.Name.Substring(sIndex - 2, 2);
            }
            try
            {
                // A leading padding string is stripped so a padded single digit is parsed from its
                // second character; counters are read as at most two characters.
                if (number.StartsWith(StringResolver.GetString(-378134057)))
                {
                    number = number.Substring(1, 1);
                }

                // int.Parse fails on empty or non-digit text, and the empty catch leaves
                // highestAtIndex at -1.
                highestAtIndex = int.Parse(number);
            }
            catch
            {
            }

            if (highestAtIndex != -1)
            {
                // A parsed counter only counts when the name also contains the marker string;
                // otherwise it is dropped.
                if (!pdfAttachment.Name.Contains(StringResolver.GetString(-378102998)))
                {
                    highestAtIndex = -1;
                }
            }

            if (highestAtIndex != -1)
            {
                i = Math.Max(i, highestAtIndex);
            }
        }

        var fileInfo = new System.IO.FileInfo(aFilename);
        // Drops the last four characters of the file name, e.g. "scan.pdf" becomes "scan"; a name
        // shorter than four characters makes Substring throw into the caller's catch.
        var withoutFileEnding = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
        return withoutFileEnding + StringResolver.GetString(-378134057) + (i + 1) + StringResolver.GetString(-378103017);
    }

    private void CommitChanges()
    {
        try
        {
            // Clearing the selection and then allowing save; any failure is shown with its stack
            // trace.
            DocumentView.ClearSelection();

            EnablementManager.SetSaveAllowed(true);
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378102990), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private void BeginEditing()
    {
        try
        {
            // Runs only when the view is not ready: closes the view's document, applies the color
            // and level chosen in colorPickerMenu as page color and zoom, allows signing and turns
            // editMode on with its drop-down suppressed; ExtractPendingItems undoes the last
            // three.
            if (!DocumentView.IsReady())
            {
                DocumentView.CloseDocument();
                DocumentView.SetPageColor(colorPickerMenu.GetHostedControl().GetSelectedColor());
                DocumentView.SetZoomFactor(colorPickerMenu.GetHostedControl().GetLevel());
                EnablementManager.SetSigningAllowed(true);

                editMode.SetSuppressDropDown(true);
                editMode.SetActive(true);
            }
            else
            {
                // Already ready is treated as an error, thrown into this method's own catch and
                // shown to the user.
                throw new ApplicationException(StringResolver.GetString(-378102801));
            }
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378102909), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private void CommitPendingEdits(bool requireChanges)
    {
        // The view is saved, then typed annotations are written before freehand strokes; each
        // writer catches its own errors, so a failure in the first does not stop the second.
        DocumentView.SaveDocument();

        // save unsaved changes/write it to the pdf
        ApplyTypewriterAnnotations(requireChanges);
        ApplyStampAnnotations(requireChanges);
    }

    /// <summary>
    /// When requireChanges is true and there is nothing to write, an error is raised and shown to the user. When
    /// requireChanges is false, an empty view is silently accepted.
    /// </summary>
    private void ApplyTypewriterAnnotations(bool requireChanges)
    {
        // With no view or no PDF there is nothing to write into, so it returns without raising the
        // requireChanges error.
        if (DocumentView == null || GetCurrentSession().GetPdf() == null)
        {
            return;
        }

        try
        {
            if (DocumentView.IsDirty())
            {
                // Saving is disabled before the annotations are taken from the view.
                EnablementManager.SetSaveAllowed(false);
                var annotationConfigurations = DocumentView.GetAnnotations();
                if (annotationConfigurations != null && annotationConfigurations.Count > 0)
                {
                    PersistDocumentState();

                    // Annotations are queued on the PDF first and then written to disk by
                    // WriteBytesToFile.
                    new AddAnnotationsAction(GetCurrentSession().GetPdf()).QueueTypewriterAnnotations(annotationConfigurations);

                    // write it to the file
                    GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();

                    RefreshSelection();

                    pageNumberBox.Text = string.Empty;

                    // The view is unloaded before the attachment panel is rebuilt and reloaded
                    // afterwards, so it shows the file just written. SavedViewState brings back
                    // the position that RefreshSelection stored.
                    DocumentView.UnloadDocument();

                    // update session attachment info
                    AttachmentItemPanel.PopulatePanel(gridWidth, ContentContainer, GetCurrentSession().GetPdf().Session.GetAttachments());

                    DocumentView.LoadDocument(SavedViewState);

                    this.Refresh();
                }
            }
            else if (requireChanges)
            {
                // Reached only when the view has no typed changes; a dirty view with an empty
                // annotation list neither writes nor throws.
                throw new ApplicationException(StringResolver.GetString(-378102860));
            }
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378103187), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private ICollection<FreehandStrokeList> ExtractPendingItems()
    {
        // When ready, leaves freehand edit mode and returns the view's strokes; when not ready it
        // returns a new empty list.
        if (DocumentView.IsReady())
        {
            EnablementManager.SetSigningAllowed(false);
            editMode.SetSuppressDropDown(false);
            editMode.SetActive(false);
            return DocumentView.GetSignatures();
        }

        return new List<FreehandStrokeList>();
    }

    private void ApplyStampAnnotations(bool requireChanges)
    {
        if (DocumentView == null || GetCurrentSession().GetPdf() == null)
        {
            return;
        }

        try
        {
            if (DocumentView.IsReady())
            {
                // ExtractPendingItems also ends edit mode, so leaving it happens here even when
                // there are no strokes to write.
                var signatureAnnotationConfigurations = ExtractPendingItems();
                if (signatureAnnotationConfigurations != null && signatureAnnotationConfigurations.Count > 0)
                {
                    PersistDocumentState();

                    // Strokes are written with the view's current page color and zoom factor, the
                    // values BeginEditing took from colorPickerMenu.
                    new FreehandRotationCommand(GetCurrentSession().GetPdf()).AddFreehandAnnotations(DocumentView.GetPageColor(), DocumentView.GetZoomFactor(), signatureAnnotationConfigurations);

                    // write it to the file
                    GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();

                    RefreshSelection();

                    pageNumberBox.Text = string.Empty;

                    // Same unload, rebuild and reload sequence as for typed annotations, so panel
                    // and view show the file just written.
                    DocumentView.UnloadDocument();

                    // update session attachment info
                    AttachmentItemPanel.PopulatePanel(gridWidth, ContentContainer, GetCurrentSession().GetPdf().Session.GetAttachments());

                    DocumentView.LoadDocument(SavedViewState);

                    this.Refresh();
                }
            }
            else if (requireChanges)
            {
                throw new ApplicationException(StringResolver.GetString(-378103288));
            }
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378103235), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private void OnApplyClicked(object sender, EventArgs args)
    {
        DocumentView.SaveDocument();
        // Typed annotations are written quietly; then a ready view has its strokes written, while
        // a view that is not ready is switched into editing, so successive clicks alternate
        // between starting edit mode and writing strokes.
        ApplyTypewriterAnnotations(false);

        try
        {
            if (DocumentView.IsReady())
            {
                ApplyStampAnnotations(true);
            }
            else
            {
                this.BeginEditing();
            }
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378103084), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private void OnSaveClicked(object sender, EventArgs args)
    {
        // Edits are written before CommitChanges clears the selection and allows saving again.
        CommitPendingEdits(false);

        try
        {
            CommitChanges();
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378103159), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    private void OnStartSigningSequenceClicked(object sender, EventArgs e)
    {
        CommitPendingEdits(false);

        // With fields already present in the undo history the sequence starts with scope All;
        // otherwise the scope comes from configuration.
        var hasFields = GetCurrentSession().GetPdf().UndoHistory.HasFields(null, SigningSequence.FieldScope.All);
        var configuredScope = AppConfiguration.GlobalConfig.GetRootSection().__nebac01d8a7f239e413b01995().__nc3512c565822d0f034484d98().Value;
        SigningSequence.FieldScope scope = SigningSequence.FieldScope.Optional;
        // The configured value is trimmed and lower-cased before the comparison; a match selects
        // Mandatory, while null or any other text keeps Optional.
        if (configuredScope != null && configuredScope.Trim().ToLower() == StringResolver.GetString(-378084756))
        {
            scope = SigningSequence.FieldScope.Mandatory;
        }
        GetCurrentSession().GetPdf().UndoHistory.Start(null, hasFields ? SigningSequence.FieldScope.All : scope);
    }

    private void OnResetSettingClicked(object sender, EventArgs e)
    {
        // Stores a fixed value in the user configuration, saves it and reapplies the layout so the
        // change shows at once.
        AppConfiguration.UserConfig.GetRootSection().__n4b4aac5bc0d01dd9b061d408().Value = StringResolver.GetString(-378117509);
        AppConfiguration.SaveUserConfig();
        ApplyLayout();
    }

    private void OnClearAllClicked(object sender, EventArgs args)
    {
        try
        {
            // Edits are written before asking, so declining leaves them written; on yes the view
            // resets and the PDF loses its saved states and pending signatures and is marked not
            // dirty.
            CommitPendingEdits(false);

            if (!ConfirmDiscardChanges(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103134))))
            {
                return;
            }

            ResetView();
            this.Refresh();

            if (GetCurrentSession().GetPdf() != null)
            {
                GetCurrentSession().GetPdf().ClearSavedStates();
                GetCurrentSession().GetPdf().PendingSignatures.Clear();
                GetCurrentSession().GetPdf().Session.SetIsDirty(false);
            }
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378108599), e);

            MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace);
        }
    }
    #endregion
    #region [ content area controls setup ]
    private void UpdateZoomButtons(bool fitWidthEnabled, bool singlePageEnabled)
    {
        // Zoom in and out follow the view's own limits, while the two mode buttons take the
        // caller's flags.
        this.zoomOutButton.Enabled = DocumentView.CanZoomOut();
        this.zoomInButton.Enabled = DocumentView.CanZoomIn();

        // The assignments also store the new state in the fields fitWidthButtonEnabled and singlePageButtonEnabled,
        // along with enabling the buttons.
        fitWidthButton.Enabled = fitWidthButtonEnabled = fitWidthEnabled;
        singlePageButton.Enabled = singlePageButtonEnabled = singlePageEnabled;
    }

    private void OnZoomOutClicked(object sender, EventArgs e)
    {
        DocumentView.ZoomOut();
        // After zooming out both modes are offered again; fit width and single page each disable
        // only their own button.
        UpdateZoomButtons(true, true);
    }

    private void OnFitWidthClicked(object sender, EventArgs e)
    {
        DocumentView.SetFitWidthMode();
        UpdateZoomButtons(false, true);
    }

    private void OnSinglePageClicked(object sender, EventArgs e)
    {
        DocumentView.SetSinglePageMode();
        UpdateZoomButtons(true, false);
    }

    private void OnLastPageClicked(object sender, EventArgs e)
    {
        DocumentView.GoToLastPage();
    }

    private void OnPreviousPageClicked(object sender, EventArgs e)
    {
        DocumentView.GoToPreviousPage();
    }

    private void OnFirstPageClicked(object sender, EventArgs e)
    {
        DocumentView.GoToFirstPage();
    }

    private void OnRotatePagesClicked(object sender, EventArgs e)
    {
        RotateDocument();
    }

    private void OnPageNumberKeyPress(object sender, KeyPressEventArgs e)
    {
        // Enter jumps to the typed page; the trimmed text is passed as is and parsing is left to
        // the view.
        if (e.KeyChar == '\r')
        {
            DocumentView.GoToPage(pageNumberBox.Text.Trim());
        }
    }

    private void OnPageNumberEnter(object sender, EventArgs e)
    {
        // Selecting all on focus lets typing replace the current page text.
        pageNumberBox.SelectAll();
    }

    private void UpdatePageNavigation(int currentPage, int pageCount)
    {
        // Backward buttons are enabled past page 1, and forward buttons before the last page pageCount.
        pageNumberBox.Text = string.Format(StringResolver.GetString(-378108569), currentPage, pageCount);

        // E.g. page 1 of 5 disables first and previous and enables last and next; 5 of 5 does the
        // reverse, and 1 of 1 disables all four.
        var f = currentPage > 1;
        firstPageButton.Enabled = f;
        previousPageButton.Enabled = f;

        f = currentPage < pageCount;
        lastPageButton.Enabled = f;
        nextPageButton.Enabled = f;
    }

    private void OnCustomAction2Clicked(object sender, EventArgs e)
    {
        CommitPendingEdits(false);

        // Pending edits are written before the five endpoint values are handed to RunWithStatus,
        // the fourth read as a bool.
        var settings = AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetEndpointSettings();

        this.RunWithStatus(settings.GetNode4().Value, settings.GetNode5().Value,
            settings.GetNode2().Value, settings.GetNode3().Value_AsBool,
            settings.__n7beabaed31c6df1f06c2c10f().Value);
    }

    private void OnOpenSecurityClicked(object sender, EventArgs args)
    {
        CommitPendingEdits(false);

        // Same missing-file check as for attaching, since the dialog needs the PDF's data and
        // password.
        if (GetCurrentSession().GetPdf() != null && !System.IO.File.Exists(GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            log.Error(StringResolver.GetString(-378108632) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378084835));
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return;
        }

        try
        {
            SecurityDialog cv = new SecurityDialog(GetCurrentSession(), GetCurrentSession().GetPdf().PdfFile.Data, GetCurrentSession().GetPdf().PdfFile.GetPassword());
            cv.ShowWithOverlay(this);
        }
        catch (Exception e)
        {
            log.Error(StringResolver.GetString(-378108465), e);
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378108462)));
        }
        // Runs whether the dialog succeeded or failed, bringing the form back to the front.
        this.BringToFront();
    }

    private void OnLabelTextChanged(object sender, EventArgs e)
    {
        // Empty text hides the label and lets contentPanel span both rows; any text shows it with
        // a one-pixel top margin and leaves the content one row.
        var hasMessage = !string.IsNullOrEmpty(this.statusLabel.Text);

        this.statusLabel.Margin = new Padding(0, hasMessage ? 1 : 0, 0, 0);
        this.statusLabel.Visible = hasMessage;
        this.LayoutPanel.SetRowSpan(this.contentPanel, hasMessage ? 1 : 2);
    }

    private void SendIssueReportAsync()
    {
        try
        {
            // The report runs on its own thread so the UI stays responsive while mail is sent. The wait
            // dialog is hidden here only if the thread could not start.
            new Thread(new ThreadStart(SendIssueReport)).Start();
        }
        catch (Exception e)
        {
            // Only starting the thread can fail here; mail errors inside the thread are handled by
            // SendIssueReport.
            log.Error(StringResolver.GetString(-378108851), e);
            HideWaitDialog();
        }
    }

    private void SendIssueReport()
    {
        // Runs on the worker thread; mail errors are caught here, and the UI work is marshaled
        // back through Invoke because controls may only be touched from their owning thread.
        var sendMailFailed = false;

        try
        {
            // Mail Send
            quateza.client.Classes.Utils.IssueReport.SendIssueReportMail();
        }
        catch (Exception ex)
        {
            log.Error(StringResolver.GetString(-378108851), ex);
            sendMailFailed = true;
        }

        this.Invoke(new MethodInvoker(() =>
        {
            // The wait dialog is hidden on both outcomes; an info message is added only when
            // sending failed.
            if (sendMailFailed)
            {
                ShowInfo(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378092403)));
            }
            HideWaitDialog();
        }));
    }
    #endregion
    #region [ window layout/base setup ]
    private void ReloadDocument()
    {
        // Re-runs the device view update with the current status and a null second argument.
        UpdateDeviceView(this.CurrentStatus, null);
    }
    #endregion

    /// <summary>
    /// Plain get/set holder for a work item: name, flags, tags, one signature field, error and
    /// notification kinds, and a SignatureOptions; it has no validation, and GetTags returns the
    /// stored array itself, so callers share it.
    /// </summary>
    private sealed class OpenWorkState
    {
        private string name;
        private bool enabled;
        private string[] tags;
        private SignatureFieldModel annotation;
        private bool isLocked;
        private PdfErrorKind style;
        private NotificationKind layout;
        private SignatureOptions items;

        public string GetName()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        public bool GetEnabled()
        {
            return enabled;
        }

        public void SetEnabled(bool value)
        {
            enabled = value;
        }

        public string[] GetTags()
        {
            return tags;
        }

        public void SetTags(string[] value)
        {
            tags = value;
        }

        public SignatureFieldModel GetAnnotation()
        {
            return annotation;
        }

        public void SetAnnotation(SignatureFieldModel value)
        {
            annotation = value;
        }

        public bool GetLocked()
        {
            return isLocked;
        }

        public void SetLocked(bool value)
        {
            isLocked = value;
        }

        public PdfErrorKind GetStyle()
        {
            return style;
        }

        public void SetStyle(PdfErrorKind value)
        {
            style = value;
        }

        public NotificationKind GetLayout()
        {
            return layout;
        }

        public void SetLayout(NotificationKind value)
        {
            layout = value;
        }

        public SignatureOptions GetItems()
        {
            return items;
        }

        public void SetItems(SignatureOptions value)
        {
            items = value;
        }
    }
}
#endregion
