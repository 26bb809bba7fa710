using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Dialogs;

// Handlers and helpers of the main window that its designer and code call but that the decompiled
// sources lack; each does what its caller's place asks of it, through the window's own
// routines.
internal sealed partial class MainForm2
{
    #region [ state and toolbar ]
    private void PersistDocumentState()
    {
        this.GetCurrentSession().GetPdf().SaveState();
    }

    private void ApplyToolbarState()
    {
        this.EnablementManager.ApplyDefaultStates();
    }

    private void OnLeftMouseDown(object sender, MouseEventArgs e)
    {
        // Typed edits are committed before the button's action runs.
        if (e.Button == MouseButtons.Left)
        {
            this.CommitPendingEdits(false);
        }
    }
    #endregion

    #region [ menu and button actions ]
    private void OnUndoRequested(object sender, EventArgs e)
    {
        this.ResetDocument();
    }

    private void OnOpenDocumentRequested(object sender, EventArgs e)
    {
        this.OpenDocument(null);
    }

    private void OnSaveRequested(object sender, EventArgs e)
    {
        this.SaveDocumentAs();
    }

    private void OnSettingsRequested(object sender, EventArgs e)
    {
        this.ShowSettingsDialog();
    }

    private void OnRefreshRequested(object sender, EventArgs e)
    {
        this.RecoverFileAccess();
    }

    private void OnOpenLinkClicked(object sender, EventArgs e)
    {
        this.OpenLink();
    }

    private void OnSendIssueReportClicked(object sender, EventArgs e)
    {
        this.SendIssueReportAsync();
    }

    private void OnFileDropped(object sender, DragEventArgs e)
    {
        string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
        if (files != null && files.Length > 0)
        {
            this.OpenDocument(files[0]);
        }
    }
    #endregion

    #region [ view and tree events ]
    private void OnViewerSignatureAdded(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.AddItemNode(e.GetPayload());
        this.SignatureTree.SortNodes();
    }

    private void OnViewerSignatureChanged(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.UpdateItemText(e.GetPayload());
    }

    private void OnViewerSignatureSelected(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.SelectItem(e.GetPayload());
    }

    private void OnViewerSignatureDeselected(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.SelectedNode = null;
    }

    private void OnViewerSignatureModified(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.SignatureTree.UpdateItemText(e.GetPayload());
        this.EnablementManager.SetHasChanges(true);
    }

    private void OnSignItemsRequested(object sender, ValueEventArgs<List<SignatureFieldModel>> e)
    {
        this.SignDocuments(e.GetPayload());
    }

    private void OnMultiDeleteRequested(object sender, ValueEventArgs<List<SignatureFieldModel>> e)
    {
        this.RemoveUnsignedFields(e.GetPayload(), string.Empty);
    }

    private void OnShowSignatureRequested(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        this.DocumentView.SelectSignature(e.GetPayload());
        this.DocumentView.ScrollToSignature(e.GetPayload(), true);
    }

    private void OnRotateDocumentRequested(object sender, ValueEventArgs<string> e)
    {
        this.RotateDocument();
    }

    private void OnOpenFileRequested(object sender, ValueEventArgs<string> e)
    {
        this.OpenDocument(e.GetPayload());
    }

    private void OnFieldSigned(SigningSequence.SignedEventArgs e)
    {
        this.SignatureTree.UpdateItemText(e.GetField());
    }

    private void OnOperationStatusChanged(object sender, ValueEventArgs<NotificationKind> e)
    {
        this.EnablementManager.SetHasChanges(this.GetCurrentSession().GetPdf().Session.GetIsDirty());
    }

    private void OnPdfStatusChanged(object sender, ValueEventArgs<StateChangeEvent> e)
    {
        this.EnablementManager.RefreshStates();
    }
    #endregion

    #region [ background open ]
    // Runs on the worker: a work item that is not enabled opens its file, an enabled one reloads
    // the fields of the file just written.
    private void DoBackgroundOpen(object sender, DoWorkEventArgs e)
    {
        MainForm2.OpenWorkState workState = (MainForm2.OpenWorkState)e.Argument;
        if (!workState.GetEnabled())
        {
            this.GetCurrentSession().GetPdf().OpenPdf(workState.GetName(), workState.GetTags());
        }
        this.GetCurrentSession().GetPdf().LoadSignatureFields();
        e.Result = workState;
    }

    private void OnOpenCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        this.HideWaitDialog();
        if (e.Error != null)
        {
            log.Error("Cannot open document.", e.Error);
            this.ShowError(e.Error.Message);
            this.ResetView();
            return;
        }
        this.DocumentView.LoadDocument(this.SavedViewState);
        this.AddSignatures(this.GetCurrentSession().GetPdf().AllSignatures);
        this.EnablementManager.RefreshStates();
    }
    #endregion

    #region [ thread-safe helpers ]
    // Runs the configured action on the document's source and target paths while the wait
    // dialog shows.
    private sealed class BackgroundTaskState
    {
        public MainForm2 owner;
        public string sourcePath;
        public string targetPath;
        public bool hasAnnotations;
        public string action;

        // Called once the wait dialog shows; the action runs on its own thread and the dialog is
        // hidden when it ends.
        public void StartWorker()
        {
            new System.Threading.Thread(() =>
            {
                try
                {
                    using (Process process = Process.Start(action, "\"" + sourcePath + "\" \"" + targetPath + "\""))
                    {
                        process.WaitForExit();
                    }
                }
                catch (Exception x)
                {
                    log.Error("Cannot run the action [" + action + "].", x);
                }
                finally
                {
                    owner.Invoke(new MethodInvoker(owner.HideWaitDialog));
                }
            }) { IsBackground = true }.Start();
        }
    }

    private sealed class ErrorMessageAction
    {
        public MainForm2 owner;
        public string message;

        public void Execute()
        {
            MessageBoxes.Show(owner, message, Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private sealed class InfoMessageState
    {
        public MainForm2 owner;
        public string message;

        public void Execute()
        {
            MessageBoxes.Show(owner, message, Translator.Translate(StringResolver.GetString(-378087181)), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    private sealed class CheckDialogState
    {
        public MainForm2 owner;
        public string title;
        public string text;
        public string caption;
        public MessageBoxButtons buttons;
        public MessageBoxIcon icon;
    }

    private sealed class ActionResultHolder
    {
        public CheckDialogState context;
        public KeyValuePair<DialogResult, bool> result;

        public void Run()
        {
            result = MessageBoxes.ShowCheck(context.owner, context.title, context.text, context.caption, context.buttons, context.icon);
        }
    }
    #endregion
}
