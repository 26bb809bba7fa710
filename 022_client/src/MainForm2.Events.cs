/*
 * Implements the main window's actions for opening, editing, reloading and closing a PDF held in
 * the current session, and for choosing and watching the signing device when the form loads. Edits
 * such as removing fields or restoring a saved state follow one sequence. They check that the file
 * still exists, ask for confirmation, clear the view with ResetView, call PersistDocumentState,
 * change the PDF from GetCurrentSession().GetPdf(), write its bytes and reload through QueueSave,
 * which runs SaveWorker behind a wait dialog. HandleLoad selects a device through
 * SignaturePadManager and, for PadDeviceReader devices, starts a polling thread that reloads the
 * document when the connection changes. ShowError, ShowInfo and ShowCheckDialog move message boxes
 * onto the UI thread so that background code can call them.
 */
#region Namespace imports
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using log4net;

using quateza.client.Classes.Pdf;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;

using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice;
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice;
using quateza.Sdk.Crypto.Utilities;
using quateza.Sdk.WinFormControls.Dialogs;
#endregion

internal sealed partial class MainForm2 : BaseForm
{
    #region Event methods
    /// <summary>
    /// Hands the current PDF to a separate process by writing its bytes to a cache file and
    /// starting ClientConstants.Exe with a -print command line.
    /// </summary>
    private void OpenInExternalViewer()
    {
        try
        {
            FileHandler pdfFile = this.GetCurrentSession().GetPdf().PdfFile;

            // CreateDirectory does nothing if the cache folder already exists. The GUID file name
            // lets repeated calls write separate files, so an earlier file still in use by a
            // running process is never overwritten.
            Directory.CreateDirectory(ClientConstants.DirUserPrintCache);
            string cachePath = Path.Combine(ClientConstants.DirUserPrintCache, Guid.NewGuid().ToString());
            File.WriteAllBytes(cachePath, pdfFile.Data);

            // The arguments are, in order, the bare display name, the cache path and the encrypted
            // password, each wrapped in double quotes. The password goes through
            // EncryptSec2Password, so the plain text never appears on the command line.
            ProcessStartInfo startInfo = new ProcessStartInfo(ClientConstants.Exe, "-print \"" + Path.GetFileName(pdfFile.FileName) + "\" \"" + cachePath + "\" \"" + SymmetricStringEncryption.EncryptSec2Password(pdfFile.GetPassword()) + "\"");
            Process.Start(startInfo);
        }
        catch (Exception x)
        {
            // Any failure, from a missing session PDF to a failed process start, ends here. It is
            // shown to the user and logged, and nothing is thrown back to the caller.
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105082)));
            MainForm2.log.Error("Cannot print " + x);
        }
    }

    /// <summary>
    /// Unlocks the current PDF, tries to free OS-level handles on it, then locks it again. It
    /// returns quietly when no document is loaded.
    /// </summary>
    private void RecoverFileAccess()
    {
        if (this.GetCurrentSession().GetPdf() == null || this.GetCurrentSession().GetPdf().PdfFile == null)
        {
            return;
        }

        try
        {
            // The file is unlocked first so that the FreeFiles and FreeFile calls below are not
            // blocked by this process's own lock.
            this.GetCurrentSession().GetPdf().PdfFile.UnlockFile();

            try
            {
                // The first attempt passes the file name in an array to FreeFiles. If that throws,
                // FreeFile is tried with the single file name as a fallback.
                FileLocker.FreeFiles(string.Empty, string.Empty, string.Empty, new[] { this.GetCurrentSession().GetPdf().PdfFile.FileName });
            }
            catch (Exception x)
            {
                log.Error("Unable to clear local notification profiles.", x);
                try
                {
                    FileLocker.FreeFile(string.Empty, this.GetCurrentSession().GetPdf().PdfFile.FileName);
                }
                catch (Exception x2)
                {
                    log.Error("Unable to clear system notification profiles.", x2);
                    // A message box appears only when both release attempts have failed. Execution
                    // then still continues to LockFile.
                    MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104954)), Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }

            // Relocking happens whether or not the handles were freed. If LockFile itself throws,
            // the outer catch logs the file name and shows the exception message.
            this.GetCurrentSession().GetPdf().PdfFile.LockFile();

        }
        catch (Exception x)
        {
            log.Error("Unable to lock temp file: " + this.GetCurrentSession().GetPdf().PdfFile.FileName, x);
            this.ShowError(x.Message);
        }
    }

    /// <summary>
    /// Removes every unsigned field in items from the current PDF after one confirmation, then
    /// reloads the document. Signed fields and null entries are skipped silently.
    /// </summary>
    private void RemoveUnsignedFields(ICollection<SignatureFieldModel> items, string description)
    {
        // A document whose backing file has been deleted from disk cannot be written back, so the
        // method stops before touching the view.
        if (this.GetCurrentSession().GetPdf() != null && !File.Exists(this.GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            MainForm2.log.Error("File '" + this.GetCurrentSession().GetPdf().PdfFile.FileName + "' does not exist anylonger.");
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return;
        }

        // With an empty collection the method returns before any prompt, so the user is never
        // asked to confirm removing nothing.
        if (items.Count == 0)
        {
            return;
        }

        // description is inserted into the translated question as its single format argument. Any
        // answer other than Yes, including closing the box, aborts with no change.
        if (MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105217), new[] { description }), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105341)), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        // The view is cleared before the PDF changes, so the viewer and tree never show fields
        // that are being removed.
        this.ResetView();

        // reload decides whether QueueSave runs at the end. It stays true on success and on
        // unexpected exceptions, and becomes false only for file-not-found and other IO errors.
        bool reload = true;
        try
        {
            // PersistDocumentState is called once, before any removal, matching the order used in
            // SaveSignature and AddSignature.
            this.PersistDocumentState();
            foreach (SignatureFieldModel item in items)
            {
                // IsSigned fields are kept, so a mixed list such as three unsigned and one signed
                // field removes only the three.
                if (item == null || item.IsSigned())
                {
                    continue;
                }
                this.GetCurrentSession().GetPdf().RemoveItem(item);
                log.Debug("Removed '" + item.GetName());
            }

            // The bytes are written once after the whole loop rather than after each removal. If a
            // removal throws, nothing is written.
            this.GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();
        }
        catch (FileNotFoundException x)
        {
            log.Error(StringResolver.GetString(-378105490) + this.openFileDialog.FileName + " - file not found.", x);
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081648)));
            reload = false;
        }
        catch (IOException x)
        {
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081654)));
            log.Error("Cannot remove signature", x);
            reload = false;
        }
        catch (Exception x)
        {
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105090)));
            log.Error("Cannot remove signature", x);
        }

        // When reload is true, QueueSave(null) repopulates the view that ResetView emptied. After
        // an IO failure the view stays empty.
        if (reload)
        {
            this.QueueSave(null);
        }
    }

    /// <summary>
    /// Removes one field from the current PDF, whether or not it is signed, writes the file and
    /// reloads the document. With confirm set to false it skips the question, for callers that have
    /// already asked.
    /// </summary>
    private void SaveSignature(SignatureFieldModel signature, bool confirm)
    {
        if (this.GetCurrentSession().GetPdf() != null && !File.Exists(this.GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            MainForm2.log.Error("File '" + this.GetCurrentSession().GetPdf().PdfFile.FileName + "' does not exist anylonger.");
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return;
        }

        if (confirm)
        {
            // The field's name and label fill the two placeholders of the translated question.
            if (MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105176), new[] { signature.GetName(), signature.GetLabel() }), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105165)), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
        }

        this.ResetView();

        bool reload = true;
        try
        {
            this.PersistDocumentState();
            // The removal is followed immediately by the write. The debug log is reached only if
            // both succeed.
            this.GetCurrentSession().GetPdf().RemoveItem(signature);
            this.GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();
            log.Debug("Removed '" + signature.GetName());
        }
        catch (FileNotFoundException x)
        {
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081648)));
            log.Error("Cannot remove signature - file not found.", x);
            reload = false;
        }
        catch (IOException x)
        {
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081654)));
            log.Error("Cannot remove signature", x);
            reload = false;
        }
        catch (Exception x)
        {
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105090)));
            log.Error("Cannot remove signature", x);
        }

        if (reload)
        {
            this.QueueSave(null);
        }
    }

    /// <summary>
    /// Packs the paths, flags and action into a BackgroundTaskState and runs its StartWorker while
    /// a wait dialog is shown.
    /// </summary>
    private void RunWithStatus(string sourcePath, string targetPath, string statusText, bool hasAnnotations, string action)
    {
        MainForm2.BackgroundTaskState taskState = new MainForm2.BackgroundTaskState
        {
            owner = this,
            sourcePath = sourcePath,
            targetPath = targetPath,
            hasAnnotations = hasAnnotations,
            action = action
        };

        // The task does not start when no PDF file name is loaded or when sourcePath is empty.
        if (string.IsNullOrEmpty(this.GetCurrentSession().GetPdf().PdfFile.FileName) || taskState.sourcePath.Length == 0)
        {
            return;
        }

        try
        {
            // A null statusText becomes an empty string before it reaches the wait dialog.
            // Exceptions from the dialog or the worker start are logged only, with no message to
            // the user.
            this.ShowWaitDialog(statusText ?? string.Empty, new MethodInvoker(taskState.StartWorker));
        }
        catch (Exception x)
        {
            MainForm2.log.Error(StringResolver.GetString(-378102418), x);
        }
    }

    /// <summary>
    /// Starts a process whose program is a resolved string and whose argument is the user log file
    /// path. A failure is logged and reported to the user.
    /// </summary>
    private void OpenLogFile()
    {
        try
        {
            Process.Start(new ProcessStartInfo(StringResolver.GetString(-378102526), ClientConstants.LogfileUser));
        }
        catch (Exception x)
        {
            MainForm2.log.Error(StringResolver.GetString(-378102484), x);
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102479)));
        }
    }

    /// <summary>
    /// Shows the settings dialog and, when the change requires it, restarts the application on the
    /// same document and closes this form.
    /// </summary>
    private void ShowSettingsDialog()
    {
        SettingsDialog settingsDialog = new SettingsDialog(this.GetCurrentSession());

        // ShowWithOverlay shows the dialog modally with this form as owner.
        DialogResult result = settingsDialog.ShowWithOverlay(this);
        if (result == DialogResult.OK)
        {
            // A restart is considered only after OK, and only when the locale changed or the
            // dialog reports it was already confirmed.
            if (settingsDialog.IsLocaleChanged() || settingsDialog.GetConfirmed())
            {
                // If the dialog was already confirmed, the answer is taken as Yes without asking.
                // Otherwise the user chooses between restarting and continuing.
                result = settingsDialog.GetConfirmed() ? DialogResult.Yes : MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102311)), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102278)), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    ProcessStartInfo x = new ProcessStartInfo(Application.ExecutablePath);
                    // Every step of the chain is checked for null. The current file path is passed
                    // to the new instance only when it is not empty, and it is quoted so that
                    // paths with spaces stay one argument.
                    if (this.GetCurrentSession().GetPdf() != null && this.GetCurrentSession().GetPdf().PdfFile != null && this.GetCurrentSession().GetPdf().PdfFile.FileName != null)
                    {
                        if (this.GetCurrentSession().GetPdf().PdfFile.FileName.Length > 0)
                        {
                            x.Arguments = "\"" + this.GetCurrentSession().GetPdf().PdfFile.FileName + "\"";
                        }
                    }

                    // The new instance is started before this form closes. If Process.Start
                    // throws, Close is skipped and the exception goes to the caller.
                    Process.Start(x);
                    this.Close();
                }
            }

            // RefreshStates runs after every OK, whether or not a restart was triggered, so
            // enabled states match the new settings.
            EnablementManager.RefreshStates();
        }

        // BringToFront runs whatever the dialog result, so the main window is on top again after
        // the modal dialog.
        this.BringToFront();
    }

    /// <summary>
    /// Opens the signature enrollment dialog under a shared guard, then either restarts PDF signing
    /// on a StepOver pad or cancels pending signing.
    /// </summary>
    private void StartSignatureCapture()
    {
        // The method returns at once only when the __naf360cd32634503095855556 setting is present
        // and false. A missing setting is treated as enabled.
        if (!(AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__naf360cd32634503095855556() == null ||
            AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__naf360cd32634503095855556().Value_AsBool))
        {
            return;
        }

        try
        {
            // Without a signing certificate the user gets an error. Control still falls through to
            // the finally block and the device handling after it.
            if (!AppConfiguration.GlobalConfig.HasSigningCertificate())
            {
                MainForm2.log.Error("Cannot add certificate! Unable to load user certificate.");
                MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102720)), Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                //reset stepover sigOne status if necessary
                if (SignaturePadManager.IsStepOverSignPad())
                    if (SignaturePadManager.GetPdfSignatureSession() != null)
                    {
                        // The StepOver session waits for rendering to go idle before
                        // EndPageListen(false) stops it, so the pad is not left listening during
                        // enrollment.
                        SignaturePadManager.GetPdfSignatureSession().WaitForRenderIdle();
                        SignaturePadManager.GetPdfSignatureSession().EndPageListen(false);
                    }

                // If TryAcquire fails, the method returns after the message. The finally block
                // still runs and releases only if IsHeld reports the guard as held.
                if (!SingleInstanceGuard.TryAcquire())
                {
                    log.Error("Cannot add certificate! Unable to get shared objects from PAdES framework.");
                    MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082657)), Translator.Translate(StringResolver.GetString(-378082649)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // ShowWithOverlay is modal, so the guard stays held for as long as the enrollment
                // dialog is open.
                SignatureEnrollmentDialog enrollmentDialog = new SignatureEnrollmentDialog(this.GetCurrentSession());
                enrollmentDialog.ShowWithOverlay(this);
            }
        }
        catch (Exception x)
        {
            MainForm2.log.Error("Unable to add certificate: ", x);
            MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102684)), Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        finally
        {
            // Releasing in finally frees the guard after the dialog closes or after any exception.
            // Checking IsHeld avoids releasing a guard that was never acquired.
            if (SingleInstanceGuard.IsHeld())
            {
                SingleInstanceGuard.Release();
            }
        }

        // This runs after every path through the try, including errors. A StepOver pad with a
        // loaded PDF is put back into PDF signing, while any other device, or no document, cancels
        // pending signing instead.
        if (SignaturePadManager.IsStepOverSignPad() && this.GetCurrentSession().GetPdf() != null && this.GetCurrentSession().GetPdf().PdfFile != null)
        {
            SignaturePadManager.StartPdfSigning(StringResolver.GetString(-378102771), 1, SignaturePadManager.GetActiveInstance().GetDeviceControl() as StepOverSignPadDeviceControl, GetCurrentSession().GetPdf().PdfFile);
        }
        else
        {
            SignaturePadManager.CancelSigningAsync();
        }
    }

    /// <summary>
    /// Starts a process with the configured __ncc8887f5844381c973fbf448 value as its target. A
    /// failure is logged and shown rather than thrown.
    /// </summary>
    private void OpenLink()
    {
        try
        {
            Process.Start(AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__ncc8887f5844381c973fbf448().Value);
        }
        catch (Exception x)
        {
            MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102768)), Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            log.Error("Cannot open URL", x);
        }
    }

    /// <summary>
    /// Updates the viewer and status line when a tree node is selected.
    /// </summary>
    private void OnSignatureSelected(object sender, TreeViewEventArgs e)
    {
        TreeNode treeNode = e.Node;
        if (treeNode == null)
        {
            return;
        }

        // The status text is cleared for every non-null node, so selecting a root node leaves an
        // empty status line.
        this.statusLabel.Text = String.Empty;
        // Only nodes at Level 1, the direct children of root nodes, carry signature fields. Deeper
        // nodes and roots are ignored.
        if (treeNode.Level != 1)
        {
            return;
        }

        SignatureFieldModel signature = treeNode.Tag as SignatureFieldModel;
        if (signature == null)
        {
            return;
        }

        // The field is selected in the viewer before it scrolls. The false argument is passed
        // through to ScrollToSignature unchanged.
        this.DocumentView.SelectSignature(signature);
        this.statusLabel.Text = this.BuildSignatureInfo(signature);
        this.DocumentView.ScrollToSignature(signature, false);
    }

    /// <summary>
    /// Builds the status text: a translated label, a resolved separator and the sign method name,
    /// an optional translated suffix for handwritten fields, then a new line and the field
    /// contents. A null signature gives an empty string.
    /// </summary>
    private string BuildSignatureInfo(SignatureFieldModel signature)
    {
        if (signature == null)
        {
            return string.Empty;
        }

        SignMethodItem methodItem = SignMethodItem.Create(signature.GetSignMethod());
        string info = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102576)) + StringResolver.GetString(-378137893) + methodItem.Name;
        if (signature.GetRequiredMode() == SignatureFieldModel.SignItemKind.Handwritten)
        {
            info = info + " " + Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102535));
        }
        info = info + Environment.NewLine + signature.GetContents();

        return info;
    }

    /// <summary>
    /// Keeps the tree in step when the viewer reports a changed field. The node text is updated and
    /// the nodes are re-sorted, then the viewer's current selection is selected again in the tree.
    /// </summary>
    private void OnViewerSignatureActivated(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.UpdateItemText(e.GetPayload());
        this.SignatureTree.SortNodes();
        this.SignatureTree.SelectItem(this.DocumentView.GetSelectedSignature());
    }

    /// <summary>
    /// Sets the device label and icon from either a connection status or a device control, and
    /// copies the icon to the preview. At least one of the two arguments must be non-null, because
    /// with a null deviceStatus signControl is dereferenced.
    /// </summary>
    private void UpdateDeviceView(SignTaskHandler.TaskStatusInfo deviceStatus, SignaturePadManager signControl)
    {
        if (deviceStatus != null)
        {
            // On failure the label shows only a translated text. On success it shows a different
            // translated text followed by the status value.
            DeviceLabel.Text = !deviceStatus.GetSuccess() ? Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102630)) : Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102641)) + " " + deviceStatus.GetValue();
            // A failed status shows DisconnectedImage. A successful status shows ConnectedImage
            // only when GetMessage equals "Android" in any case, and ReadyImage for any other
            // message.
            DevicePicture.BackgroundImage = !deviceStatus.GetSuccess() ? this.DisconnectedImage : deviceStatus.GetMessage().Equals("Android", StringComparison.InvariantCultureIgnoreCase) ? this.ConnectedImage : this.ReadyImage;
        }
        else
        {
            DeviceLabel.Text = signControl.GetDeviceControl().FriendlyName;
            if (signControl.GetDeviceControl() is MouseDeviceControl)
            {
                DevicePicture.BackgroundImage = this.MouseImage;
            }
            else if (signControl.GetDeviceControl() is TabletPcDeviceControl || signControl.GetDeviceControl() is WinTabDeviceControl && signControl.GetDeviceControl().IsScreenDevice || signControl.GetDeviceControl() is AxiomDeviceControl)
            {
                DevicePicture.BackgroundImage = this.PadImage;
            }
            else
            {
                DevicePicture.BackgroundImage = this.TabletImage;
            }
        }
        this.PreviewPicture.BackgroundImage = DevicePicture.BackgroundImage;
    }

    /// <summary>
    /// Picks and starts the signing device, sets up connection monitoring for pad readers, then
    /// opens any document given at start-up. Errors during device setup close the form.
    /// </summary>
    private void HandleLoad(object sender, EventArgs e)
    {
        try
        {
            this.Cursor = Cursors.WaitCursor;
            SignaturePadManager signControl;

            // A non-empty __nbd3c4708c4e6fa8177649bb6 value from the global configuration selects
            // the device directly and skips detection and every dialog.
            string commandLineDevice = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__nbd3c4708c4e6fa8177649bb6().Value;
            if (!string.IsNullOrEmpty(commandLineDevice))
            {
                log.InfoFormat("Use device from command line ({0})", commandLineDevice);
                signControl = SignaturePadManager.StartSession(commandLineDevice);
            }
            else
            {
                // The loop normally ends in its first pass. It repeats only when the options
                // dialog returns OK with a mode that is neither EnuManual nor EnuAuto. Detection
                // then runs again, and the dialog is shown again when the mouse is still detected.
                while (true)
                {
                    signControl = SignaturePadManager.StartSession(SignaturePadManager.GetDetectedDeviceProfile(this));
                    // Any detected device other than the mouse is used at once. Only a mouse
                    // fallback leads to the stored user choice or the options dialog.
                    if (!(signControl.GetDeviceControl() is MouseDeviceControl))
                    {
                        break;
                    }
                    var selectedDevice = AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__nf12781d538246f0b5a2fce50().Value;

                    log.InfoFormat("Use previously selected device: '{0}'", selectedDevice);
                    // A stored "Mouse" keeps the mouse session and a stored "Auto" restarts in
                    // Auto mode, both without asking. Any other stored value opens the dialog.
                    if (selectedDevice.Equals("Mouse", StringComparison.InvariantCultureIgnoreCase))
                    {
                        break;
                    }
                    if (selectedDevice.Equals("Auto", StringComparison.InvariantCultureIgnoreCase))
                    {
                        signControl = SignaturePadManager.StartSession("Auto");
                        break;
                    }
                    SignOptionsDialog optionsDialog = new SignOptionsDialog(this.GetCurrentSession());
                    // Cancelling the dialog keeps the mouse session that was already started.
                    if (optionsDialog.ShowWithOverlay(this) != DialogResult.OK)
                    {
                        break;
                    }

                    if (optionsDialog.GetSelectedMode() == SignOptionsDialog.ModeChoice.EnuManual)
                    {
                        // The extra checkbox stores the choice as "Mouse" or "Auto" in the user
                        // config, so the stored-choice checks above skip the dialog on later
                        // starts.
                        if (optionsDialog.IsExtraOptionChecked())
                        {
                            AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__nf12781d538246f0b5a2fce50().Value = "Mouse";
                            AppConfiguration.SaveUserConfig();
                        }
                        break;
                    }

                    if (optionsDialog.GetSelectedMode() == SignOptionsDialog.ModeChoice.EnuAuto)
                    {
                        if (optionsDialog.IsExtraOptionChecked())
                        {
                            AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__nf12781d538246f0b5a2fce50().Value = "Auto";
                            AppConfiguration.SaveUserConfig();
                        }
                        signControl = SignaturePadManager.StartSession("Auto");
                        break;
                    }
                }
            }

            // A null session from StartSession is turned into an exception, so the outer catch
            // shows an error and closes the form.
            if (signControl == null)
            {
                throw new ApplicationException("Could not initialize signing device");
            }

            if (signControl.GetDeviceControl() is PadDeviceReader)
            {
                // Retries until the pad reader reports a status and the listener thread starts, or
                // until the user cancels the retry prompt and the form closes.
                while (true)
                {
                    try
                    {
                        this.CurrentStatus = PadDeviceReader.GetConnectionStatus();
                        this.UpdateDeviceView(this.CurrentStatus, null);

                        // The listener polls every 2000 ms. A change counts when success flips, or
                        // when both polls succeed but the value differs. A change updates
                        // CurrentStatus and runs ReloadDocument on the UI thread through Invoke.
                        Thread listenerThread = new Thread(delegate ()
                        {
                            while (true)
                            {
                                Thread.Sleep(2000);
                                try
                                {
                                    var status = PadDeviceReader.GetConnectionStatus();
                                    if (status.GetSuccess() != this.CurrentStatus.GetSuccess() || status.GetSuccess() && !status.GetValue().Equals(this.CurrentStatus.GetValue()))
                                    {
                                        this.CurrentStatus = status;
                                        this.Invoke(new MethodInvoker(this.ReloadDocument));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Polling errors are logged at debug level and the loop
                                    // continues, so a failing device does not end monitoring.
                                    MainForm2.log.Debug("Signature pad/camera listener exception: ", ex);
                                }
                            }
                        })
                        { IsBackground = true };
                        listenerThread.Start();
                        break;
                    }
                    catch (Exception x)
                    {
                        bool askUser = true;
                        // A busy or missing device leads to a retry prompt. A
                        // WrappedApplicationException starts this executable with
                        // -installESAService, waits 5 seconds and retries without asking, and
                        // prompts only if that start fails.
                        if (x is DeviceBusyException)
                        {
                            log.Info("No device connected");
                        }
                        else if (x is WrappedApplicationException)
                        {
                            askUser = false;
                            log.Warn("ESA service not available");

                            try
                            {
                                Process.Start(System.Reflection.Assembly.GetExecutingAssembly().CodeBase, "-installESAService");
                                Thread.Sleep(5000);
                            }
                            catch (Exception installException)
                            {
                                MainForm2.log.Error("Cannot install service: ", installException);
                                askUser = true;
                            }
                        }
                        else
                        {
                            MainForm2.log.Error("No signature devices are plugged in! ", x);
                        }

                        if (askUser)
                        {
                            var answer = DialogResult.Cancel;
                            // InvokeOnUi shows the prompt synchronously on the UI thread, so
                            // answer holds the user's choice when the check below runs.
                            InvokeOnUi(delegate
                            {
                                answer = MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378091892)), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378091878)), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            });

                            if (answer != DialogResult.OK)
                            {
                                // Cancel closes the form. The return skips opening the initial
                                // file, while the finally block still restores the cursor.
                                this.Close();
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                this.UpdateDeviceView(null, signControl);
            }
            // Pending signing is cancelled once device setup completes, for both pad readers and
            // other devices.
            SignaturePadManager.CancelSigningAsync();
        }
        catch (Exception x)
        {
            MainForm2.log.Error("Error while initializing sdk:", x);
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102188)));
            this.Close();
        }
        finally
        {
            this.Cursor = Cursors.Default;
        }

        // Opening is skipped for an empty path and for the "-changepassword" argument, compared
        // after trimming and lowering case, so "  -ChangePassword" is also skipped.
        if (!string.IsNullOrEmpty(this.InitialFilePath) && !"-changepassword".Equals(this.InitialFilePath.Trim().ToLower()))
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // The existence check raises FileNotFoundException itself, so a missing file gets
                // its own message with the path instead of the general IO error.
                if (!File.Exists(this.InitialFilePath))
                {
                    throw new FileNotFoundException(this.InitialFilePath);
                }

                this.OpenDocument(this.InitialFilePath, this.InitialFiles);
            }
            catch (FileNotFoundException x)
            {
                MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102147), new[] { this.InitialFilePath }), Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                MainForm2.log.Error("Cannot open file:" + x.Message);
            }
            catch (IOException x)
            {
                MainForm2.log.Error(StringResolver.GetString(-378105490) + this.openFileDialog.FileName + "'.", x);
                this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081654)));
            }
            catch (Exception x)
            {
                MainForm2.log.Error("Cannot open file!", x);
                // Unexpected errors are logged and rethrown after the cursor is reset in finally,
                // so they leave the load handler.
                throw;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        Activate();
    }

    /// <summary>
    /// Adds a tree node for each field in the order given, without sorting or selecting.
    /// </summary>
    private void AddSignatures(IEnumerable<SignatureFieldModel> signatures)
    {
        foreach (SignatureFieldModel signature in signatures)
        {
            this.SignatureTree.AddItemNode(signature);
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Replaces the session's PDF controller with a new one, binds it to the viewer and tree, and
    /// starts loading filePath on SaveWorker behind a wait dialog.
    /// </summary>
    private void OpenDocument(string filePath, string[] tags)
    {
        // Open and scan are disabled before loading begins. Calling OpenDocument again while
        // SaveWorker is still busy makes RunWorkerAsync throw InvalidOperationException.
        this.EnablementManager.DisableOpenAndScan();

        this.Text = MainForm2.BaseTitle + " - " + Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102065)) + StringResolver.GetString(-378137893) + filePath;
        this.GetCurrentSession().SetPayload(new PdfSignController());
        this.DocumentView.SetDocumentFile(this.GetCurrentSession().GetPdf());
        this.SignatureTree.SetDocument(this.GetCurrentSession().GetPdf());

        // The handlers are attached to the newly created controller, so events from the previous
        // controller no longer reach this form through these subscriptions.
        this.GetCurrentSession().GetPdf().UndoHistory.AddSigned(this.OnFieldSigned);
        this.GetCurrentSession().GetPdf().Session.AddChangeHandler(this.OnOperationStatusChanged);
        this.GetCurrentSession().GetPdf().AddStatusChangedHandler(this.OnPdfStatusChanged);

        // The same SaveWorker is used by QueueSave. Here the work state carries a file name and
        // tags with enabled false, whereas QueueSave sets enabled true and an annotation.
        MainForm2.OpenWorkState workState = new MainForm2.OpenWorkState();
        workState.SetName(filePath);
        workState.SetEnabled(false);
        workState.SetTags(tags);

        this.SaveWorker.RunWorkerAsync(workState);
        this.ShowWaitDialog(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102057)));
    }

    /// <summary>
    /// Offers to restore the PDF's saved state and, on Yes, writes the restored bytes and reloads
    /// the document.
    /// </summary>
    private void ResetDocument()
    {
        if (this.GetCurrentSession().GetPdf() != null && !File.Exists(this.GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            MainForm2.log.Error("File '" + this.GetCurrentSession().GetPdf().PdfFile.FileName + "' does not exist anylonger.");
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return;
        }

        try
        {
            // The question is asked only when a document is loaded and HasSavedStates is true.
            // Otherwise the call does nothing.
            if (this.GetCurrentSession().GetPdf() != null && this.EnablementManager.IsDocumentLoaded() && this.GetCurrentSession().GetPdf().HasSavedStates())
            {
                if (MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102118)), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102106)), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.ResetView();
                    // The view is cleared before RestoreState, and the restored bytes are written
                    // before the reload is queued, so the reload reads the restored file.
                    this.GetCurrentSession().GetPdf().RestoreState();
                    this.GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();
                    this.QueueSave(null);
                }
            }
        }
        catch (FileNotFoundException x)
        {
            MainForm2.log.Error("Cannot remove signature!", x);
            this.ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081648)));
            // On failure the pending signatures are cleared and the view emptied, leaving no view
            // tied to a half-restored document.
            this.GetCurrentSession().GetPdf().PendingSignatures.Clear();
            this.ResetView();
        }
        catch (Exception x)
        {
            MainForm2.log.Error("Cannot remove signature!", x);
            this.ShowError(StringResolver.GetString(-378103548));
            this.GetCurrentSession().GetPdf().PendingSignatures.Clear();
            this.ResetView();
        }
    }

    /// <summary>
    /// Reloads the current document on SaveWorker while a wait dialog is shown. A null annotation
    /// is passed through unchanged. Like OpenDocument, it must not run while SaveWorker is busy.
    /// </summary>
    private void QueueSave(SignatureFieldModel annotation)
    {
        MainForm2.OpenWorkState workState = new MainForm2.OpenWorkState();
        workState.SetEnabled(true);
        workState.SetAnnotation(annotation);

        this.SaveWorker.RunWorkerAsync(workState);
        this.ShowWaitDialog(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378102057)));
    }

    /// <summary>
    /// Creates a new signature field sized from the layout template, applies its texts and sign
    /// settings, and selects it in both the tree and the viewer.
    /// </summary>
    private void AddSignature(string fieldName, string label, string contents, SignMethod signMethod, bool handwritten, string details)
    {
        this.PersistDocumentState();
        SealTemplate template = AppConfiguration.LoadLayout();

        // The template offsets act as the maximum width and height of the field. They are cast to
        // int, which drops any fraction.
        int width = (int)template.GetOffsetX();
        int height = (int)template.GetOffsetY();

        // Unless the overlay is flat, the field keeps the overlay's edge aspect ratio within that
        // box. For example, with a 200×100 box and 400×300 edges the ratio is 1.333, so the height
        // would be 150. That is over 100, so the result is 133×100.
        if (!SignatureOverlay.GetInstance().IsFlat())
        {
            double ratio = (double)SignatureOverlay.GetInstance().GetEdgeWidth() / (double)SignatureOverlay.GetInstance().GetEdgeHeight();
            int newWidth = width;
            int newHeight = (int)((double)newWidth / ratio);
            if (newHeight > height)
            {
                newHeight = height;
                newWidth = (int)(ratio * (double)newHeight);
            }
            width = newWidth;
            height = newHeight;
        }

        SignatureFieldModel field = this.DocumentView.AddSignatureField(fieldName, width, height);
        // An empty label or contents leaves the field's default in place instead of overwriting it
        // with an empty string.
        if (!string.IsNullOrEmpty(label))
        {
            field.SetLabel(label);
        }
        if (!string.IsNullOrEmpty(contents))
        {
            field.SetContents(contents);
        }
        field.ApplySignSettings(signMethod, handwritten ? SignatureFieldModel.SignItemKind.Handwritten : SignatureFieldModel.SignItemKind.Standard, details);

        // The node is added, sorted, then selected, so the selection points at the node's position
        // after sorting.
        this.SignatureTree.AddItemNode(field);
        this.SignatureTree.SortNodes();
        this.SignatureTree.SelectItem(field);
        this.statusLabel.Text = this.BuildSignatureInfo(field);

        this.SignatureTree.Refresh();
        this.DocumentView.SelectSignature(field);
    }

    /// <summary>
    /// Stores the viewer's current state in SavedViewState when one is available. A null state
    /// keeps the previous stored value.
    /// </summary>
    private void RefreshSelection()
    {
        if (DocumentView == null)
        {
            return;
        }
        try
        {
            var viewState = this.DocumentView.GetViewState();
            if (viewState != null)
            {
                this.SavedViewState = viewState;
            }
        }
        catch
        {
            //ignore: something is wrong with the selected field so has to be ignored ...
        }
    }

    /// <summary>
    /// Clears the status line, page box, title, tree and content area, restores the default enabled
    /// states and unloads the viewer.
    /// </summary>
    public void ResetView()
    {
        this.statusLabel.Text = string.Empty;
        this.pageNumberBox.Text = string.Empty;
        this.Text = MainForm2.BaseTitle;

        this.EnablementManager.ApplyDefaultStates();
        this.SignatureTree.SelectedNode = null;
        this.SignatureTree.Nodes.Clear();
        this.ContentContainer.Controls.Clear();

        // The view state is taken before UnloadDocument, while the document is still loaded in the
        // viewer.
        this.RefreshSelection();
        this.DocumentView.UnloadDocument();
    }

    /// <summary>
    /// Shows either the collapsed or the expanded side column, sized from configuration, while
    /// keeping the panel's background setting.
    /// </summary>
    private void ApplyLayout()
    {
        // The current background name is saved and restored at the end, so the temporary value set
        // next is seen only during the width changes.
        string layoutState = this.LayoutPanel.GetBackColorName();

        this.LayoutPanel.SetBackColorName(StringResolver.GetString(-378126756));
        // Both widths are zeroed first, so exactly one of the two columns ends up visible.
        this.LayoutPanel.ColumnStyles[0].Width = 0f;
        this.LayoutPanel.ColumnStyles[1].Width = 0f;

        // When Attribute_DisableUserConfig is set, the user panel and notice are hidden and the
        // global value decides. True expands column 1, false shows column 0 at CollapsedWidth.
        if (AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__n4b4aac5bc0d01dd9b061d408().Attribute_DisableUserConfig)
        {
            this.UserConfigPanel.Visible = false;
            this.UserConfigNotice.Visible = false;
            var show = AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__na674e6fb7a0fd121836be5d2().__n4b4aac5bc0d01dd9b061d408().Value_AsBool;
            this.LayoutPanel.ColumnStyles[0].Width = show ? 0 : this.CollapsedWidth;
            this.LayoutPanel.ColumnStyles[1].Width = show ? (float)this.ExpandedWidth : 0f;
        }
        else
        {
            // Without that attribute, the user configuration decides with the same mapping.
            bool showExpanded = AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__n4b4aac5bc0d01dd9b061d408().Value_AsBool;
            if (showExpanded)
            {
                this.LayoutPanel.ColumnStyles[1].Width = (float)this.ExpandedWidth;
            }
            else
            {
                this.LayoutPanel.ColumnStyles[0].Width = (float)this.CollapsedWidth;
            }
        }
        this.LayoutPanel.SetBackColorName(layoutState);
        // The divider lines and content frame are brought to the front after the resize, and the
        // focus is put on the open button.
        this.dividingLine.BringToFront();
        this.topDividingLine.BringToFront();
        this.contentFrame.BringToFront();
        this.openFileButton.Focus();
    }

    /// <summary>
    /// Runs action on the UI thread. When called from another thread, Invoke blocks until it
    /// finishes, so the caller can read any results right afterwards.
    /// </summary>
    private void InvokeOnUi(MethodInvoker action)
    {
        if (InvokeRequired)
        {
            this.Invoke(action);
        }
        else
        {
            action();
        }
    }
    #endregion

    #region GUI Thread saver methods
    /// <summary>
    /// Shows an error box from any thread. Off the UI thread, ErrorMessageAction.Execute is called
    /// through a synchronous Invoke.
    /// </summary>
    private void ShowError(string message)
    {
        MainForm2.ErrorMessageAction errorAction = new MainForm2.ErrorMessageAction
        {
            owner = this,
            message = message
        };
        if (this.InvokeRequired)
        {
            this.Invoke(new MethodInvoker(errorAction.Execute));
        }
        else
        {
            MessageBoxes.Show(this, errorAction.message, Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Same marshalling as ShowError, but with an information title and icon, going through
    /// InfoMessageState.Execute.
    /// </summary>
    private void ShowInfo(string message)
    {
        MainForm2.InfoMessageState infoState = new MainForm2.InfoMessageState
        {
            owner = this,
            message = message
        };
        if (this.InvokeRequired)
        {
            this.Invoke(new MethodInvoker(infoState.Execute));
        }
        else
        {
            MessageBoxes.Show(this, infoState.message, Translator.Translate(StringResolver.GetString(-378087181)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    /// <summary>
    /// Shows a message box with a checkbox and returns the pressed button as Key and the checkbox
    /// state as Value.
    /// </summary>
    private KeyValuePair<DialogResult, bool> ShowCheckDialog(string title, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        MainForm2.CheckDialogState checkState = new MainForm2.CheckDialogState
        {
            owner = this,
            title = title,
            text = text,
            caption = caption,
            buttons = buttons,
            icon = icon
        };

        if (this.InvokeRequired)
        {
            // Off the UI thread, ActionResultHolder runs the dialog through Invoke. Invoke returns
            // only after Run completes, so result has been filled in before it is returned.
            MainForm2.ActionResultHolder resultHolder = new MainForm2.ActionResultHolder
            {
                context = checkState
            };
            this.Invoke(new MethodInvoker(resultHolder.Run));

            return resultHolder.result;
        }

        return MessageBoxes.ShowCheck(this, checkState.title, checkState.text, checkState.caption, checkState.buttons, checkState.icon);
    }

    /// <summary>
    /// Decides whether the current document may be discarded. It returns true when no PDF is
    /// loaded, and otherwise goes through up to two prompts.
    /// </summary>
    private bool ConfirmDiscardChanges(string question)
    {
        bool proceed = true;
        if (this.GetCurrentSession().GetPdf() != null)
        {
            if (this.GetCurrentSession().GetPdf().Session.GetIsDirty())
            {
                DialogResult x = MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103315)), Translator.Translate(StringResolver.GetString(-378086450)), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                proceed = x != DialogResult.OK;
            }

            if (proceed)
            {
                // The second prompt appears only when the viewer or pending signatures hold
                // changes and the user setting __n73c1e4fb6615f9f6acf6de6c is true.
                bool hasViewChanges = this.DocumentView != null && this.DocumentView.HasChanges();
                bool hasPendingSignatures = this.GetCurrentSession().GetPdf().PendingSignatures.Count > 0;
                if ((hasViewChanges || hasPendingSignatures) && AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__n73c1e4fb6615f9f6acf6de6c().Value_AsBool)
                {
                    var answer = ShowCheckDialog(Translator.Translate(StringResolver.GetString(-378081781)), question, Translator.Translate(StringResolver.GetString(-378087181)), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // Ticking the checkbox sets that setting to "No" and saves it, so this prompt
                    // is not shown again. The decision still follows the button, with Yes meaning
                    // proceed.
                    if (answer.Value)
                    {
                        AppConfiguration.UserConfig.__n4040efa73718e7474261fbc0().__n73c1e4fb6615f9f6acf6de6c().Value = "No";
                        AppConfiguration.SaveUserConfig();
                    }
                    proceed = answer.Key == DialogResult.Yes;
                }
            }
        }
        return proceed;
    }

    /// <summary>
    /// Frees the active signing device for use by other processes. The steps depend on the device
    /// type, and exceptions are only logged as warnings so closing is never blocked.
    /// </summary>
    private void ReleaseDevice()
    {
        try
        {
            if (SignaturePadManager.GetActiveInstance() != null)
            {
                // A StepOver pad with a PDF session waits for rendering to go idle and ends page
                // listening with true. Any other device has its session cancelled.
                if (SignaturePadManager.IsStepOverSignPad() && SignaturePadManager.GetPdfSignatureSession() != null)
                {
                    MainForm2.log.Debug("Reset StepOverTablet for other MIS_App");
                    SignaturePadManager.GetPdfSignatureSession().WaitForRenderIdle();
                    SignaturePadManager.GetPdfSignatureSession().EndPageListen(true);
                }
                else
                {
                    MainForm2.log.Debug("Reset Signature Pad for other MIS_App");
                    SignaturePadManager.CancelSession();
                }

                //wake up signature sign devices
                if (SignaturePadManager.GetActiveInstance().IsTabletSignPad())
                {
                    MainForm2.log.Debug("Wake up signature pad devices to avoid hardware related timeouts in other MIS_App");
                    SignaturePadManager.CancelSigningAsync();
                }
                else if (SignaturePadManager.GetActiveInstance().GetDeviceControl() is AxiomDeviceControl)
                {
                    (SignaturePadManager.GetActiveInstance().GetDeviceControl() as AxiomDeviceControl).AxiomPadCloseConnection();
                }
            }
        }
        catch (Exception x)
        {
            MainForm2.log.Warn("OnClose: Wakeup not possible - Exception: ", x);
        }
    }
    #endregion

    /// <summary>
    /// Cancels the close when the __nfffe19c6795549f2618a6a94 flag is set or the form is busy.
    /// Otherwise the user decides through ConfirmDiscardChanges. An allowed close releases the
    /// device and closes the document.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {

        MainForm2.log.Debug("OnClose");

        this.Cursor = Cursors.Default;
        // Pending edits are committed before anything else, so the change checks in
        // ConfirmDiscardChanges see them.
        this.CommitPendingEdits(false);
        if (AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__nfffe19c6795549f2618a6a94().Value_AsBool || this.isBusy)
        {
            e.Cancel = true;
        }
        else if (this.ConfirmDiscardChanges(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103587))))
        {
            e.Cancel = false;
        }
        else
        {
            e.Cancel = true;
        }

        if (!e.Cancel)
        {
            // The device is released before the document is unloaded. Shutdown errors are logged
            // as warnings and do not stop the close.
            this.ReleaseDevice();

            try
            {
                if (DocumentView != null)
                    DocumentView.UnloadDocument();
                if (GetCurrentSession().GetPdf() != null)
                    GetCurrentSession().GetPdf().Close();
            }
            catch (Exception ex)
            {
                MainForm2.log.Warn("(Form-Closing)Exception thrown during shutdown", ex);
            }
            // base.OnClosing raises the Closing event. It is called only when the close is not
            // cancelled, so Closing subscribers never see a cancelled close.
            base.OnClosing(e);
        }

        log.Debug("OnClosing ... ");
    }
}
