/*
 * Handles the main form's document actions: signing the chosen signature fields, writing a
 * signature into the PDF, opening a file, saving a copy under a new name and rotating pages.
 * SignDocuments runs a fixed chain of checks before it touches the pad. It then shows one of two
 * signing dialogs and collects the results into a SignatureOptions object. On OK it hands that
 * object, wrapped in an OpenWorkState, to SaveWorker, which saves in the background. Pad access
 * goes through SingleInstanceGuard, and the outer finally block releases it and closes pad
 * connections on every exit path. Every method works on the PDF of GetCurrentSession(), and a
 * failed save or rotate still queues a save through QueueSave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Localization.MultiLanguage;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.WinFormControls.Dialogs;

internal sealed partial class MainForm2 : BaseForm
{
    /// <summary>
    /// Validates the given signature fields and signs the current document.
    /// </summary>
    /// <param name="toSignItems">The signing items to use.</param>
    /// <returns>Whether signing was started successfully or not.</returns>
    private bool SignDocuments(List<SignatureFieldModel> toSignItems)
    {
        // Runs before any check, so it also runs when the method returns false a few lines later.
        DocumentView.SaveDocument();

        // A null or empty list returns false before anything is shown to the user.
        if (toSignItems == null || toSignItems.Count == 0)
        {
            return false;
        }

        // Counts only non-null fields that are not yet signed. For example, [signed, null,
        // unsigned] gives 1, so the multi-field confirmation below is not shown.
        int signingItemsCount = 0;

        foreach (var signingItem in toSignItems)
        {
            if (signingItem != null && !signingItem.IsSigned())
            {
                signingItemsCount++;
            }
        }

        if (signingItemsCount == 0)
        {
            return false;
        }

        var pdf = GetCurrentSession().GetPdf();
        // Applies only when a PDF is loaded and its backing file is gone from disk. With no PDF
        // loaded, this check passes.
        if (pdf != null && !File.Exists(pdf.PdfFile.FileName))
        {
            log.Error(StringResolver.GetString(-378083029) + pdf.PdfFile.FileName + StringResolver.GetString(-378084835));
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
            return false;
        }

        // The sign action can be disabled through the enablement manager. In that case the user
        // gets a message and nothing is signed.
        if (!EnablementManager.GetControlEnabled(ControlEnablementManager.ControlType.SignSigfield))
        {
            MessageBoxes.Show(
                this,
                Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082872)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand
                );
            return false;
        }

        // A confirmation appears only for two or more unsigned fields, and the count is inserted
        // into the message. Anything other than OK cancels the whole call.
        if (signingItemsCount > 1)
        {
            DialogResult result = MessageBoxes.Show(
                this,
                Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082863), new string[] { signingItemsCount.ToString() }),
                Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082827)),
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question
                );

            if (result != DialogResult.OK)
            {
                return false;
            }
        }

        // The known-signer check needs both the enable flag and a non-empty configured id. Each
        // non-null field with a non-empty label must match the resolved id exactly (ordinal,
        // case-sensitive). Fields without a label pass, and the first mismatch stops signing.
        if (AppConfiguration.GlobalConfig.GetSettings().GetKnownSignerEnabled().Value_AsBool &&
            !string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetSettings().GetKnownSignerId().Value))
        {
            string knownSigner = AppConfiguration.GlobalConfig.ResolveKnownSignerId();
            foreach (var signingItem in toSignItems)
            {
                if (signingItem != null)
                {
                    if (!string.IsNullOrEmpty(signingItem.GetLabel()) && signingItem.GetLabel() != knownSigner)
                    {
                        MessageBoxes.Show(
                            this,
                            Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082927), new string[] { knownSigner }),
                            Translator.Translate(StringResolver.GetString(-378134101)),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand
                            );

                        log.Warn(StringResolver.GetString(-378083252) + knownSigner + StringResolver.GetString(-378083213) + signingItem.GetLabel() + StringResolver.GetString(-378110241));
                        return false;
                    }
                }
            }
        }

        // Applies only when the current template lists document template ids. Every non-null
        // field's tab index must be one of those ids. A tab index of -1 is never compared, so such
        // a field always fails. Example: ids {3, 5} and tab index 4 gives an error that shows "4".
        if (GetCurrentSession().GetPdf() != null &&
            GetCurrentSession().GetPdf().GetCurrentTemplate() != null &&
            GetCurrentSession().GetPdf().GetCurrentTemplate().GetDocumentTemplateIds() != null &&
            GetCurrentSession().GetPdf().GetCurrentTemplate().GetDocumentTemplateIds().Count > 0)
        {
            foreach (SignatureFieldModel signingItem in toSignItems)
            {
                if (signingItem != null)
                {
                    bool hasMatchingTemplateId = false;
                    if (signingItem.GetTabIndex() != -1)
                    {
                        foreach (int availableDocumentTemplateId in GetCurrentSession().GetPdf().GetCurrentTemplate().GetDocumentTemplateIds())
                        {
                            if (availableDocumentTemplateId == signingItem.GetTabIndex())
                            {
                                hasMatchingTemplateId = true;
                                break;
                            }
                        }
                    }

                    if (!hasMatchingTemplateId)
                    {
                        MessageBoxes.Show(
                            this,
                            Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378083305), new string[] { signingItem.GetTabIndex().ToString() }),
                            Translator.Translate(StringResolver.GetString(-378134101)),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand
                            );

                        log.Warn(StringResolver.GetString(-378083279) + signingItem.GetTabIndex().ToString() + StringResolver.GetString(-378110241));
                        return false;
                    }
                }
            }
        }

        try
        {
            // The previous background bitmap is disposed and cleared first. A field without a
            // tooltip therefore leaves no stale image on the pad.
            if (SignaturePadManager.GetBackgroundImage() != null)
            {
                SignaturePadManager.GetBackgroundImage().Dispose();
                SignaturePadManager.SetBackgroundImage(null);
            }

            // Only the first field's tooltip is used, as the identifier of the device image to
            // load. Any failure here is logged only, and signing goes on without a background.
            if (!string.IsNullOrEmpty(toSignItems[0].GetTooltip()))
            {
                log.Info(StringResolver.GetString(-378083199) + toSignItems[0].GetTooltip());
                SignaturePadManager.SetBackgroundImage(SignaturePadManager.GetActiveInstance().LoadDeviceImage(toSignItems[0].GetTooltip()));
            }
        }
        catch (Exception exception)
        {
            log.Error(StringResolver.GetString(-378083167), exception);
        }

        // wasSuccessfulSigned comes from the dialog result. signingFinished is set only when the
        // inner try runs to its end. The background save starts only when both are true, and it
        // receives openWorkState.
        bool wasSuccessfulSigned = false;
        bool signingFinished = false;
        OpenWorkState openWorkState = null;
        try
        {
            try
            {
                // Called before any device work on every path.
                SignaturePadManager.WaitBriefly();

                // This extra capture step runs only for fields on page 1 or later and only for the
                // pad type checked here. Both failures inside it are wrapped in
                // ApplicationException, so they reach the general catch, which aborts an active
                // workflow and shows a generic error.
                if (toSignItems[0].GetPage() >= 1 && SignaturePadManager.IsStepOverSignPad())
                {
                    if (SignaturePadManager.GetPdfSignatureSession() != null)
                    {
                        try
                        {
                            // Waits for page rendering to go idle before page listening is ended,
                            // so the capture below does not overlap rendering.
                            SignaturePadManager.GetPdfSignatureSession().WaitForRenderIdle();
                            SignaturePadManager.GetPdfSignatureSession().EndPageListen(false);
                        }
                        catch (Exception exception)
                        {
                            throw new ApplicationException(StringResolver.GetString(-378082531), exception);
                        }
                    }

                    // The guard is held only for the capture and released in the inner finally.
                    // This lets the TryAcquire further down take it again. If the guard is busy,
                    // the throw goes to the general catch.
                    if (SingleInstanceGuard.TryAcquire())
                    {
                        try
                        {
                            SignaturePadManager.GetActiveInstance().GetDeviceControl().ConnectionSettings = null;
                            SignaturePadManager.CaptureSignatureImage(toSignItems[0], DocumentView,
                                SignaturePadManager.GetActiveInstance().GetDeviceControl() as StepOverSignPadDeviceControl);
                        }
                        catch (Exception exception)
                        {
                            throw new ApplicationException(StringResolver.GetString(-378082359), exception);
                        }
                        finally
                        {
                            SingleInstanceGuard.Release();
                        }
                    }
                    else
                    {
                        throw new ApplicationException(StringResolver.GetString(-378082334));
                    }
                }

                // The returned flag (Value) is passed only to SignatureDialog. The key is the
                // method that picks the dialog branch below.
                KeyValuePair<SignMethod, bool> signingMethodPair = SignHelper.ResolveSignMethod(toSignItems[0]);
                SignMethod signingMethod = signingMethodPair.Key;

                // Builds one info log line from the field name, file name, label (null becomes
                // empty) and method. The field's required mode maps to one of three strings, and
                // the last string covers every mode other than the first two.
                StringBuilder sbDebugInfo = new StringBuilder();
                sbDebugInfo.Append(StringResolver.GetString(-378082373));
                sbDebugInfo.Append(toSignItems[0].GetName());
                sbDebugInfo.Append(StringResolver.GetString(-378111363));
                sbDebugInfo.Append(GetCurrentSession().GetPdf().PdfFile.FileName);
                sbDebugInfo.Append(StringResolver.GetString(-378082727));
                sbDebugInfo.Append(toSignItems[0].GetLabel() ?? string.Empty);
                sbDebugInfo.Append(StringResolver.GetString(-378082705));
                sbDebugInfo.Append(signingMethod);
                sbDebugInfo.Append(StringResolver.GetString(-378082696));
                sbDebugInfo.Append(toSignItems[0].GetRequiredMode() == SignatureFieldModel.SignItemKind.InOneDocument
                    ? StringResolver.GetString(-378082760)
                    : toSignItems[0].GetRequiredMode() == SignatureFieldModel.SignItemKind.InSeparateDocumentsPromptForFileName
                        ? StringResolver.GetString(-378082780)
                        : StringResolver.GetString(-378082789));
                log.Info(sbDebugInfo.ToString());

                // Ask is treated as Tablet, so it goes through the tablet guard check and the
                // standard dialog.
                if (signingMethod == SignMethod.Ask)
                {
                    signingMethod = SignMethod.Tablet;
                }

                // Tablet-capable methods and inline POS signing need the pad guard. If it cannot
                // be taken, the user sees an error and false is returned. The outer finally still
                // runs and closes the pad connections.
                if (SignHelper.IsActionAllowed(signingMethod, SignAction.Tablet) ||
                    signingMethod == SignMethod.TabletPOSinline)
                {
                    if (!SingleInstanceGuard.TryAcquire())
                    {
                        log.Error(StringResolver.GetString(-378082765));
                        MessageBoxes.Show(
                            this,
                            Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082657)),
                            Translator.Translate(StringResolver.GetString(-378082649)),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand
                        );

                        return false;
                    }
                }

                // Signature fields are reloaded from the PDF only when the enablement manager
                // reports no modification.
                if (!EnablementManager.IsModified())
                {
                    log.Info(StringResolver.GetString(-378082633));
                    GetCurrentSession().GetPdf().LoadSignatureFields();
                }

                // The options carry every field as annotations, but the position comes only from
                // the first field's resolved dimensions.
                SignatureOptions si = new SignatureOptions();
                si.SetAnnotations(toSignItems);
                si.SetPosition(GetCurrentSession().GetPdf().ResolveDimensions(toSignItems[0]));
                si.SetAppearance(new ComponentKind());

                // The UI language is the default. A non-empty language on the position overrides
                // it, and an unavailable language throws ApplicationException, which reaches the
                // general catch and aborts an active workflow.
                LanguageDescriptor languageDescriptor = Translator.GetCurrentLanguage();
                if (!string.IsNullOrEmpty(si.GetPosition().GetLanguage()))
                {
                    if (!Translator.IsLanguageAvailable(si.GetPosition().GetLanguage()))
                    {
                        throw new ApplicationException(StringResolver.GetString(-378104460) + si.GetPosition().GetLanguage() + StringResolver.GetString(-378104553));
                    }
                    languageDescriptor = Translator.FindLanguage(si.GetPosition().GetLanguage());
                }

                si.SetUseTimestamp(languageDescriptor.Rtl);

                // These five appearance texts are translated with the chosen descriptor. They
                // therefore follow the field's language instead of the UI language.
                si.GetAppearance().SetValue(StringResolver.GetString(-378117285), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104520), languageDescriptor));
                si.GetAppearance().SetValue(StringResolver.GetString(-378117352), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104377), languageDescriptor));
                si.GetAppearance().SetValue(StringResolver.GetString(-378117364), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104339), languageDescriptor));
                si.GetAppearance().SetValue(StringResolver.GetString(-378117338), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104327), languageDescriptor));
                si.GetAppearance().SetValue(StringResolver.GetString(-378117278), Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104443), languageDescriptor));

                DialogResult result;
                // Every method except inline POS uses the certificate dialog. Inline POS uses
                // SignatureDialog2, positioned over the field with a rendered page crop.
                if (signingMethod != SignMethod.TabletPOSinline)
                {
                    X509Certificate2Collection certificates = CertificateManager.GetSigningCertificates();
                    SignatureDialog signatureDialog = new SignatureDialog(GetCurrentSession(),
                                                                          toSignItems[0],
                                                                          signingMethod,
                                                                          signingMethodPair.Value,
                                                                          si.GetPosition(),
                                                                          certificates,
                                                                          AppConfiguration.DisplayScale,
                                                                          Bounds);

                    // Results are copied from the dialog whatever it returns. They only matter
                    // later when the result is OK.
                    result = signatureDialog.ShowWithOverlay(this);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378123176), signatureDialog.GetReason());
                    si.GetAppearance().SetValue(StringResolver.GetString(-378122827), signatureDialog.GetOption());
                    si.GetAppearance().SetValue(StringResolver.GetString(-378111745), signatureDialog.GetContact());

                    // The dialog's three key/value pairs fill three fixed key and value slots in
                    // the appearance.
                    si.GetAppearance().SetValue(StringResolver.GetString(-378117326), signatureDialog.GetFirstField().Key);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378123153), signatureDialog.GetFirstField().Value);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378117181), signatureDialog.GetSecondField().Key);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378123167), signatureDialog.GetSecondField().Value);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378117140), signatureDialog.GetThirdField().Key);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378123141), signatureDialog.GetThirdField().Value);

                    si.GetAppearance().SetValue(StringResolver.GetString(-378111761), signatureDialog.CurrentSession());
                    si.GetAppearance().SetValue(StringResolver.GetString(-378111003), signatureDialog.GetSignerName());

                    // The method chosen in the dialog replaces the resolved one in the options.
                    si.SetSignMethod(signatureDialog.GetSignMethod());

                    si.GetAppearance().SetValue(StringResolver.GetString(-378117123), signatureDialog.GetStamp());

                    si.SetCertificate(signatureDialog.GetCertificate());
                }
                else
                {
                    // Zoom and overlay visibility are saved so the view can be restored once the
                    // dialog closes.
                    DocumentView.ScrollToSignature(toSignItems[0], false);
                    double zoomLevel = DocumentView.GetZoomLevel();
                    bool overlayVisible = SignatureOverlay.IsVisible();
                    bool viewChanged = false;

                    // Only screen devices may refit the view. When FitSignatureToView reports a
                    // change, the overlay is hidden, the view scrolls again with the true flag,
                    // and viewChanged triggers the restore below.
                    if (SignaturePadManager.GetActiveInstance().HasScreenDevice())
                    {
                        if (DocumentView.FitSignatureToView(toSignItems[0], AppConfiguration.DisplayScale))
                        {
                            viewChanged = true;
                            SignatureOverlay.Hide();
                            DocumentView.ScrollToSignature(toSignItems[0], true);
                        }
                    }

                    // The field rectangle goes from view to screen coordinates, the dialog is
                    // placed over it, and the dialog's bounds come back as DocumentView client
                    // coordinates. From here on, signatureRectangle is the dialog area in the
                    // view.
                    Rectangle signatureRectangle = DocumentView.ToScreenRectangle(toSignItems[0]);
                    signatureRectangle = DocumentView.RectangleToScreen(signatureRectangle);
                    SignatureDialog2 posSigningDialog = new SignatureDialog2(GetCurrentSession(), toSignItems[0], si.GetPosition());
                    posSigningDialog.PositionOverDocument(signatureRectangle, 0);
                    signatureRectangle = DocumentView.RectangleToClient(posSigningDialog.Bounds);
                    Rectangle pageBounds = DocumentView.GetPageBounds(toSignItems[0].GetPage());

                    // Pads the dialog area into a square with at least half its size as margin on
                    // each side. Example: 200x80 gives marginX 100 and marginY 40, so totals are
                    // 400 and 160. squareSize becomes 400 and marginY grows by 120 to 160, which
                    // centres the area at (100,160,200,80).
                    int marginX = signatureRectangle.Width / 2;
                    int marginY = signatureRectangle.Height / 2;
                    int width = signatureRectangle.Width;
                    int height = signatureRectangle.Height;
                    int totalWidth = 2 * marginX + width;
                    int totalHeight = 2 * marginY + height;
                    int squareSize;
                    if (totalWidth > totalHeight)
                    {
                        squareSize = totalWidth;
                        marginY += (totalWidth - totalHeight) / 2;
                    }
                    else
                    {
                        squareSize = totalHeight;
                        marginX += (totalHeight - totalWidth) / 2;
                    }

                    Rectangle signatureArea = new Rectangle(marginX, marginY, width, height);
                    Size backgroundSize = new Size(squareSize, squareSize);
                    // The square background is disposed once the dialog returns. The page is
                    // rendered at the on-screen page width, so its pixels line up with view
                    // coordinates.
                    using (Bitmap background = new Bitmap(backgroundSize.Width, backgroundSize.Height))
                    {
                        Bitmap pageImage = null;
                        Rectangle fieldArea = Rectangle.Empty;
                        SizeD pageSize = DocumentView.GetPageSize(toSignItems[0].GetPage());
                        Bitmap pageBitmap = DocumentView.RenderPageBitmap(toSignItems[0].GetPage(), pageBounds.Width, true);

                        using (Graphics graphics = Graphics.FromImage(background))
                        {
                            graphics.Clear(Color.White);
                            // offsetX and offsetY give the background origin relative to the
                            // page's top-left in view coordinates. Example: marginX 100, dialog
                            // left 350 and page left 50 give offsetX 200. The page is drawn at x =
                            // -200, so the dialog's left edge lands at background x = 100.
                            int offsetX = -marginX + signatureRectangle.Left - pageBounds.Left;
                            int offsetY = -marginY + signatureRectangle.Top - pageBounds.Top;
                            graphics.DrawImage(pageBitmap, -offsetX, -offsetY, pageBitmap.Width, pageBitmap.Height);
                        }

                        // Unless the trimmed background mode equals the resolved string
                        // (case-insensitive), the full page image and the field's pixel rectangle
                        // are passed too. Otherwise pageImage stays null and fieldArea stays
                        // Empty.
                        if (!AppConfiguration.GlobalConfig.GetSettings().GetDisplay().GetBackgroundMode().Value.Trim().Equals(StringResolver.GetString(-378104425), StringComparison.InvariantCultureIgnoreCase))
                        {
                            pageImage = pageBitmap;
                            // DPI comes from rendered pixels per page size, separately for X and
                            // Y.
                            double dpiX = MetricConversion.GetDpi(pageImage.Width, pageSize.Width);
                            double dpiY = MetricConversion.GetDpi(pageImage.Height, pageSize.Height);
                            // PDF field bounds count Y from the bottom, so the top is pageHeight -
                            // Y - Height. Example: height 842, Y 100 and field height 50 give a
                            // top of 692 points, which is then scaled to pixels.
                            fieldArea = new Rectangle(
                                (int)MetricConversion.PointsToPixels(toSignItems[0].GetBounds().X, dpiX),
                                (int)MetricConversion.PointsToPixels(pageSize.Height - toSignItems[0].GetBounds().Y - toSignItems[0].GetBounds().Height, dpiY),
                                (int)MetricConversion.PointsToPixels(toSignItems[0].GetBounds().Width, dpiX),
                                (int)MetricConversion.PointsToPixels(toSignItems[0].GetBounds().Height, dpiY));
                        }

                        posSigningDialog.SetBackgroundBitmaps(background, signatureArea, pageImage, fieldArea);
                        result = posSigningDialog.ShowWithOverlay(this);
                    }

                    // Restores the saved zoom and scroll. If the overlay was visible, clearing and
                    // reselecting the first field brings the overlay back.
                    if (viewChanged)
                    {
                        DocumentView.SetZoomLevel(zoomLevel);
                        DocumentView.ScrollToSignature(toSignItems[0], false);
                        if (overlayVisible)
                        {
                            DocumentView.SelectSignature(null);
                            DocumentView.SelectSignature(toSignItems[0]);
                        }
                    }

                    // Only inline POS reaches this branch, so the resolved method is stored.
                    // Key/value pairs come from the field itself, and only the pairs it has are
                    // set.
                    si.SetSignMethod(signingMethod);
                    si.GetAppearance().SetValue(StringResolver.GetString(-378111761), posSigningDialog.GetCurrentSession());
                    si.GetAppearance().SetValue(StringResolver.GetString(-378111003), posSigningDialog.GetSignerName());

                    if (toSignItems[0].HasPrimaryPair())
                    {
                        si.GetAppearance().SetValue(StringResolver.GetString(-378117326), toSignItems[0].GetPrimaryPair().Key);
                        si.GetAppearance().SetValue(StringResolver.GetString(-378123153), toSignItems[0].GetPrimaryPair().Value);
                    }
                    if (toSignItems[0].HasSecondaryPair())
                    {
                        si.GetAppearance().SetValue(StringResolver.GetString(-378117181), toSignItems[0].GetSecondaryPair().Key);
                        si.GetAppearance().SetValue(StringResolver.GetString(-378123167), toSignItems[0].GetSecondaryPair().Value);
                    }
                    if (toSignItems[0].HasTertiaryPair())
                    {
                        si.GetAppearance().SetValue(StringResolver.GetString(-378117140), toSignItems[0].GetTertiaryPair().Key);
                        si.GetAppearance().SetValue(StringResolver.GetString(-378123141), toSignItems[0].GetTertiaryPair().Value);
                    }
                }

                // Only OK counts as signed. While a workflow is active, Ignore means skipped, and
                // the first field is marked processed whatever the result.
                wasSuccessfulSigned = result == DialogResult.OK;
                bool wasSkipped = false;
                if (GetCurrentSession().GetPdf().GetCurrentTemplate().IsWorkflowActive())
                {
                    wasSkipped = result == DialogResult.Ignore;
                    GetCurrentSession().GetPdf().GetCurrentTemplate().MarkFieldProcessed(toSignItems[0].GetName());
                }

                // The success path persists state, resets the view and packs the first annotation
                // (null if there are none) with the options for the background save. The guard is
                // still released in the outer finally before the save starts.
                if (wasSuccessfulSigned)
                {
                    PersistDocumentState();
                    ResetView();
                    Cursor.Current = Cursors.WaitCursor;
                    OpenWorkState workState = new OpenWorkState();
                    workState.SetEnabled(true);
                    workState.SetAnnotation(!(si == null || si.GetAnnotations() == null || si.GetAnnotations().Count <= 0) ? si.GetAnnotations()[0] : null);
                    workState.SetItems(si);
                    openWorkState = workState;
                }
                else
                {
                    // The failure path releases the guard at once.
                    if (SingleInstanceGuard.IsHeld())
                    {
                        SingleInstanceGuard.Release();
                    }

                    // For a skipped field, pad connections are closed. If the workflow is not yet
                    // complete, either ExecutePdfSigning runs for the field's page or signing is
                    // cancelled, depending on the pad type.
                    if (wasSkipped)
                    {
                        log.Info(StringResolver.GetString(-378104411));
                        if (SignaturePadManager.GetActiveInstance()?.GetDeviceControl() != null)
                        {
                            DeviceControlBase deviceControl = SignaturePadManager.GetActiveInstance().GetDeviceControl();
                            IDeviceImplementationSignotecExtension signotecDevice = deviceControl as IDeviceImplementationSignotecExtension;
                            if (signotecDevice != null)
                            {
                                signotecDevice.SignotecPadCloseConnection();
                            }
                            else
                            {
                                IDeviceImplementationViewSonicPadExtension viewSonicDevice = deviceControl as IDeviceImplementationViewSonicPadExtension;
                                if (viewSonicDevice != null)
                                {
                                    viewSonicDevice.ViewSonicPadCloseConnection();
                                }
                            }
                        }

                        if (!GetCurrentSession().GetPdf().GetCurrentTemplate().IsWorkflowCompleted())
                        {
                            if (SignaturePadManager.IsStepOverSignPad() && GetCurrentSession().GetPdf() != null && GetCurrentSession().GetPdf().PdfFile != null)
                            {
                                SignaturePadManager.ExecutePdfSigning(StringResolver.GetString(-378104397), toSignItems[0].GetPage(),
                                    SignaturePadManager.GetActiveInstance().GetDeviceControl() as StepOverSignPadDeviceControl,
                                    GetCurrentSession().GetPdf().PdfFile);
                            }
                            else
                            {
                                SignaturePadManager.CancelSigningLocked();
                            }
                        }
                    }
                    else
                    {
                        // A cancelled field (not skipped) always aborts the workflow before the
                        // same pad handling.
                        log.Info(StringResolver.GetString(-378104743));
                        GetCurrentSession().GetPdf().GetCurrentTemplate().AbortWorkflow();
                        if (SignaturePadManager.IsStepOverSignPad() && GetCurrentSession().GetPdf() != null && GetCurrentSession().GetPdf().PdfFile != null)
                        {
                            SignaturePadManager.ExecutePdfSigning(StringResolver.GetString(-378104397), toSignItems[0].GetPage(),
                                SignaturePadManager.GetActiveInstance().GetDeviceControl() as StepOverSignPadDeviceControl,
                                GetCurrentSession().GetPdf().PdfFile);
                        }
                        else
                        {
                            SignaturePadManager.CancelSigningLocked();
                        }
                    }
                }

                // Reached only when no exception was thrown. The catch blocks leave this false, so
                // no save starts.
                signingFinished = true;
            }
            catch (SignatureDialog2.DeviceSetupException exception)
            {
                // A device setup failure only shows a message. Unlike the two catches below, it
                // does not abort the workflow.
                log.Error(StringResolver.GetString(-378104736), exception);
                MessageBoxes.Show(
                        this,
                        Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378104787)),
                        Translator.Translate(StringResolver.GetString(-378134101)),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand
                    );
            }
            catch (SignatureDialog2.SizeMismatchException exception)
            {
                log.Error(StringResolver.GetString(-378104777), exception);
                // A size mismatch aborts an active workflow and shows its own error text.
                if (GetCurrentSession().GetPdf().GetCurrentTemplate().IsWorkflowActive())
                {
                    GetCurrentSession().GetPdf().GetCurrentTemplate().AbortWorkflow();
                }
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104591)));
            }
            catch (Exception exception)
            {
                log.Error(StringResolver.GetString(-378104678), exception);
                if (GetCurrentSession().GetPdf().GetCurrentTemplate().IsWorkflowActive())
                {
                    GetCurrentSession().GetPdf().GetCurrentTemplate().AbortWorkflow();
                }
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103986)));
            }
        }
        finally
        {
            // Runs on every exit, including the early return when the guard is busy. It closes
            // whichever pad extension the active device implements. Only the first close call is
            // wrapped so that its failure is logged, then the guard is released if it is still
            // held.
            if (SignaturePadManager.GetActiveInstance()?.GetDeviceControl() != null)
            {
                DeviceControlBase deviceControl = SignaturePadManager.GetActiveInstance().GetDeviceControl();
                IDeviceImplementationSignotecExtension signotecDevice = deviceControl as IDeviceImplementationSignotecExtension;
                if (signotecDevice != null)
                {
                    try
                    {
                        signotecDevice.SignotecPadCloseConnection();
                    }
                    catch (Exception exception)
                    {
                        log.Warn(StringResolver.GetString(-378103982), exception);
                    }
                }
                else
                {
                    IDeviceImplementationViewSonicPadExtension viewSonicDevice = deviceControl as IDeviceImplementationViewSonicPadExtension;
                    if (viewSonicDevice != null)
                    {
                        viewSonicDevice.ViewSonicPadCloseConnection();
                    }
                }
            }

            if (SingleInstanceGuard.IsHeld())
            {
                SingleInstanceGuard.Release();
            }
        }

        // Returns true once the background save has started, not once it has finished. If
        // RunWorkerAsync throws (for example because the BackgroundWorker is already busy), the
        // workflow is aborted, an error is shown and false is returned.
        if (signingFinished && wasSuccessfulSigned)
        {
            try
            {
                SaveWorker.RunWorkerAsync(openWorkState);
                ShowWaitDialog(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104059)));
                return true;
            }
            catch (Exception exception)
            {
                log.Error(StringResolver.GetString(-378104678), exception);
                if (GetCurrentSession().GetPdf().GetCurrentTemplate().IsWorkflowActive())
                {
                    GetCurrentSession().GetPdf().GetCurrentTemplate().AbortWorkflow();
                }
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378103986)));
            }
        }
        return false;
    }

    /// <summary>
    /// Signs the given field through the PDF, writes the file bytes and clears the dirty flag, in
    /// that order. Any exception skips the remaining steps, so the dirty flag is cleared only after
    /// a successful write. A full garbage collection runs first. Errors are mapped to user messages
    /// and logged, never rethrown, so the caller cannot tell whether the save succeeded.
    /// </summary>
    private void SaveSignedPage(
        SignatureOptions si,
        SignatureFieldModel toPdfItem,
        bool validateSignedFile,
        string intermediateSaveFileName)
    {
        try
        {
            GC.Collect();
            GetCurrentSession().GetPdf().SignItem(toPdfItem, si, validateSignedFile, intermediateSaveFileName);
            GetCurrentSession().GetPdf().PdfFile.WriteBytesToFile();
            GetCurrentSession().GetPdf().Session.SetIsDirty(false);
        }
        catch (quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Exceptions.InvalidSizeProvidedException exception)
        {
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104046)));
            log.Error(StringResolver.GetString(-378104014), exception);
        }
        catch (FileNotFoundException exception)
        {
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081648)));
            log.Error(StringResolver.GetString(-378103892), exception);
        }
        catch (IOException exception)
        {
            log.Error(StringResolver.GetString(-378104229), exception);
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081654)));
        }
        catch (InvalidSignatureDataException exception)
        {
            // The exception message is inserted into the translated text and written to the log.
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104320), new string[] { exception.Message }));
            log.Error(StringResolver.GetString(-378104282) + exception.Message);
        }
        catch (Exception exception)
        {
            log.Error(StringResolver.GetString(-378104108) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378104065), exception);
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378104131)));
        }
    }

    /// <summary>
    /// Opens nothing unless the user agrees to discard changes. A null or empty name shows the file
    /// dialog, and cancelling it does nothing. Before opening, the current PDF is closed, its
    /// pending signatures are cleared and its dirty flag is reset. The two-argument overload then
    /// opens the file.
    /// </summary>
    private void OpenDocument(string pFileName)
    {
        if (ConfirmDiscardChanges(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105532))))
        {
            try
            {
                string fileName = string.Empty;
                bool doOpen = true;
                if (!string.IsNullOrEmpty(pFileName))
                {
                    fileName = pFileName;
                }
                else
                {
                    doOpen = openFileDialog.ShowDialog(this) == DialogResult.OK;
                    if (doOpen)
                    {
                        fileName = openFileDialog.FileName;
                    }
                }

                if (doOpen)
                {
                    ResetView();
                    Refresh();
                    if (GetCurrentSession().GetPdf() != null)
                    {
                        GetCurrentSession().GetPdf().Close();
                        GetCurrentSession().GetPdf().PendingSignatures.Clear();
                        GetCurrentSession().GetPdf().Session.SetIsDirty(false);
                    }
                    OpenDocument(fileName, null);
                }
            }
            catch (FileNotFoundException exception)
            {
                log.Error(StringResolver.GetString(-378105490) + openFileDialog.FileName + StringResolver.GetString(-378105474), exception);
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081648)));
            }
            catch (IOException exception)
            {
                log.Error(StringResolver.GetString(-378105490) + openFileDialog.FileName + StringResolver.GetString(-378105570), exception);
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378081654)));
            }
            catch (Exception exception)
            {
                // The general error path also hides the wait dialog and refreshes so the form is
                // not left in a waiting state.
                log.Error(StringResolver.GetString(-378105406), exception);
                HideWaitDialog();
                Refresh();
                MessageBoxes.Show(
                    this,
                    Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378082967)),
                    StringResolver.GetString(-378142381),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
    }

    /// <summary>
    /// Saves a copy of the current file under a new name. Pending signatures are first added as
    /// real fields, but only when the document has no signatures and is not certified. In that case
    /// a save is queued at the end. Otherwise an optional hint is shown, and ticking its box stores
    /// a value that turns the hint off.
    /// </summary>
    private void SaveDocumentAs()
    {
        bool fieldsAdded = false;
        if (GetCurrentSession().GetPdf() != null && !File.Exists(GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            log.Error(StringResolver.GetString(-378105349) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378084835));
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
        }
        else
        {
            try
            {
                if (GetCurrentSession().GetPdf().PendingSignatures.Count > 0)
                {
                    if (!GetCurrentSession().GetPdf().GetDocumentInfo().HasSignatures() && !GetCurrentSession().GetPdf().GetDocumentInfo().IsCertified())
                    {
                        fieldsAdded = true;
                        SignatureFieldAdder fieldAdder = new SignatureFieldAdder(GetCurrentSession().GetPdf());
                        fieldAdder.AddSignatureFields((ICollection<SignatureFieldModel>)GetCurrentSession().GetPdf().PendingSignatures, false);
                        GetCurrentSession().GetPdf().PendingSignatures.Clear();
                    }
                    else if (AppConfiguration.UserConfig.GetSettings().GetShowSaveHint().Value_AsBool)
                    {
                        if (ShowCheckDialog(
                                Translator.Translate(StringResolver.GetString(-378081781)),
                                Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105449)),
                                Translator.Translate(StringResolver.GetString(-378087181)),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk).Value)
                        {
                            AppConfiguration.UserConfig.GetSettings().GetShowSaveHint().Value = StringResolver.GetString(-378119213);
                            AppConfiguration.SaveUserConfig();
                        }
                    }
                }

                // OverwritePrompt is off because the loop below asks about overwriting itself.
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    CheckPathExists = false,
                    Filter = StringResolver.GetString(-378090276),
                    OverwritePrompt = false,
                    CheckFileExists = false,
                    CreatePrompt = false
                };
                bool doSave = false;

                // Starts in the last save directory with the current file name when that directory
                // exists. Any exception falls back to the full current path.
                try
                {
                    string lastSaveDirectory = AppConfiguration.UserConfig.GetSettings().GetLastSaveDirectory().Value;
                    if (!string.IsNullOrEmpty(lastSaveDirectory) && Directory.Exists(lastSaveDirectory))
                    {
                        saveFileDialog.FileName = Path.Combine(lastSaveDirectory, Path.GetFileName(GetCurrentSession().GetPdf().PdfFile.FileName));
                    }
                    else
                    {
                        saveFileDialog.FileName = GetCurrentSession().GetPdf().PdfFile.FileName;
                    }
                }
                catch
                {
                    saveFileDialog.FileName = GetCurrentSession().GetPdf().PdfFile.FileName;
                }

                // The dialog opens again while the user clicks OK but declines to overwrite. The
                // loop ends after a save, or when the source file is missing.
                while (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Failure to remember the directory is ignored and does not block the save.
                    try
                    {
                        AppConfiguration.UserConfig.GetSettings().GetLastSaveDirectory().Value = Path.GetDirectoryName(saveFileDialog.FileName);
                        AppConfiguration.SaveUserConfig();
                    }
                    catch
                    {
                    }

                    if (File.Exists(saveFileDialog.FileName))
                    {
                        if (MessageBoxes.Show(
                                this,
                                Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105419)),
                                string.Empty,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            doSave = true;
                        }
                    }
                    else
                    {
                        doSave = true;
                    }

                    if (doSave)
                    {
                        // The source file is checked again because it may have disappeared while
                        // the dialog was open.
                        if (GetCurrentSession().GetPdf() != null && !File.Exists(GetCurrentSession().GetPdf().PdfFile.FileName))
                        {
                            log.Error(StringResolver.GetString(-378105771) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378084835));
                            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105737)));
                            break;
                        }

                        var pdfFile = GetCurrentSession().GetPdf().PdfFile;
                        log.Info(StringResolver.GetString(-378105829) + pdfFile.FileName + StringResolver.GetString(-378105814) + saveFileDialog.FileName + StringResolver.GetString(-378119045));
                        // The same path (trimmed, case-insensitive) copies nothing. Example:
                        // C:\a\doc.pdf and c:\A\DOC.pdf count as one file, and the loop just ends.
                        if (!pdfFile.FileName.Trim().Equals(saveFileDialog.FileName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (File.Exists(saveFileDialog.FileName))
                            {
                                log.Info(StringResolver.GetString(-378105793) + saveFileDialog.FileName + StringResolver.GetString(-378105654));
                                // An existing target is deleted first so the copy does not fail on
                                // an existing file.
                                File.Delete(saveFileDialog.FileName);
                            }
                            pdfFile.CopyTo(saveFileDialog.FileName);
                            log.Info(StringResolver.GetString(-378105635) + pdfFile.FileName + StringResolver.GetString(-378105626) + saveFileDialog.FileName);
                        }
                        break;
                    }
                }

                // A save is queued only when fields were added, so that those fields are written.
                if (fieldsAdded)
                {
                    ResetView();
                    QueueSave(null);
                }
            }
            catch (Exception exception)
            {
                // Any failure shows the exception text, then resets the view and queues a save
                // whether or not fields were added.
                MessageBoxes.Show(
                        this,
                        Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105607)) + exception.Message,
                        StringResolver.GetString(-378142381),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                log.Error(StringResolver.GetString(-378105722), exception);
                ResetView();
                QueueSave(null);
            }
        }
    }

    /// <summary>
    /// Rotates pages, passing every signature so they can be handled with the pages. A save is
    /// queued on success and after a failure. A missing backing file stops the rotation before any
    /// change is made.
    /// </summary>
    private void RotateDocument()
    {
        if (GetCurrentSession().GetPdf() != null && !File.Exists(GetCurrentSession().GetPdf().PdfFile.FileName))
        {
            log.Error(StringResolver.GetString(-378105681) + GetCurrentSession().GetPdf().PdfFile.FileName + StringResolver.GetString(-378084835));
            ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378084821)));
        }
        else
        {
            try
            {
                // State is persisted and the view reset before the pages change.
                PersistDocumentState();
                ResetView();
                new PageRotationOperation(GetCurrentSession().GetPdf()).RotatePages(GetCurrentSession().GetPdf().AllSignatures);
                QueueSave(null);
            }
            catch (Exception exception)
            {
                log.Error(StringResolver.GetString(-378105010), exception);
                ShowError(Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378105007)));
                QueueSave(null);
            }
        }
    }
}
