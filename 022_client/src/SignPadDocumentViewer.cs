using System;
using log4net;

using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

using pdftron.PDF;
using System.Drawing;


#pragma warning disable CS0612 // Type or member is obsolete
     

/// <summary>
/// Classe, die den Ablauf und das Umschalten zwischen den Dokumentseiten in den
/// StepOver+-Geraeten (NSP-Comfort, NSP-Colour) steuert.
/// </summary>
internal sealed class SignPadDocumentViewer
{
    private static readonly ILog Logger = LogManager.GetLogger(StringResolver.GetString(-378123938));
    
    /// <summary>
    /// Prueft, ob das Geraet ein unterstuetzer StepOver-Typ ist.
    /// </summary>
    /// <param name="p_ctlSigPad">Zu pruefendes Geraet.</param>
    /// <returns>true, wenn das Geraet den StepOver-Mode unterstuetzt, sonst false.</returns>
    public static bool IsSupportedControl(StepOverSignPadDeviceControl p_ctlSigPad)
    {
        if (p_ctlSigPad == null)
            return false;

        return p_ctlSigPad is StepOverNaturaSignPadColourDeviceControl ||
            p_ctlSigPad is StepOverNaturaSignPadComfortDeviceControl ||
            p_ctlSigPad is StepOverNaturaSignPadFlawlessDeviceControl;
    }

    /// <summary>
    /// Signiert einen Dokumentseite.
    /// </summary>
    /// <param name="p_iPageIndex">Index der zu signierenden Seite.</param>
    /// <param name="p_bContinue">true, wenn der Dialog weitergehen soll, sonst false.</param>
    private void SignDocPage(int p_iPageIndex, bool p_bContinue)
    {
        // The lock serialises rendering between the caller thread and device button callbacks and
        // lets WaitForRenderIdle block until a render finishes.
        lock (m_syncLock)
        {
            m_ctlSigPad.StepOverSetNextSignatureDefaultMode();
            // The image size reported by the device is needed below; it is queried once if not yet
            // known.
            if (m_ctlSigPad.ExpectedImageSize == Size.Empty)
            {
                // Aktuelle Image-Size anfordern, da wir diese fuer das Handling noetig haben.
                m_ctlSigPad.PerformGetDeviceInformation();
            }
            // Seite rendern
            var page = GetDocument().GetPage(p_iPageIndex);

            using (PDFDraw pdfDraw = new PDFDraw())
            {
                // Continue renders 1.5 times wider, e.g. 400 px becomes 600 px; the height follows
                // the page aspect, so an A4 page (ratio about 1.414) at 600 px wide gives 848 px.
                int iWidth = (int)(m_ctlSigPad.StepOverDocViewImageSize.Width * (p_bContinue ? 1.5 : 1.0));
                double dRatio = page.GetPageHeight() / page.GetPageWidth();
                int iHeight = (int)(dRatio * iWidth);
                // Bild generieren
                pdfDraw.SetImageSize(iWidth, iHeight);

                using (var bmp = pdfDraw.GetBitmap(page))
                {
                    m_ctlSigPad.StepOverViewDocPage(bmp, p_iPageIndex, GetDocument().GetPageCount(), !p_bContinue, p_bContinue, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Methode, die das StepOverPageButtonClicked-Event des Gerätes abfängt.
    /// </summary>
    /// <param name="sender">Absender des Events</param>
    /// <param name="spoButton">Geklickter Button</param>
    /// <param name="iPageIndex">Seitenindex der derzeit angezeigten Seite.</param>
    private void ButtonCallbackExterNSPC_StepOverPageButtonClicked(object sender, StepOverButtons spoButton, int iPageIndex)
    {
        try
        {
            // Page indices are passed through unchecked; the first and last pages rely on the
            // device not offering Previous or Next.
            if (spoButton == StepOverButtons.NextPage)
            {
                SignDocPage(iPageIndex + 1, false);
            }
            else if (spoButton == StepOverButtons.PreviousPage)
            {
                SignDocPage(iPageIndex - 1, false);
            }
            else if (spoButton == StepOverButtons.StartSigning)
            {
                SignDocPage(iPageIndex, true);
            }
            else if (spoButton == StepOverButtons.Clear)
            {
                SignDocPage(iPageIndex, false);
            }
            else
            {
                throw new ApplicationException(StringResolver.GetString(-378123932) + spoButton);
            }
        }
        catch (Exception p_ex)
        {
            // Exceptions are logged and swallowed because this runs inside a device event handler.
            Logger.Error(StringResolver.GetString(-378124025), p_ex);
        }
    }

    /// <summary>
    /// Wartet, bis eine laufende Seitendarstellung beendet ist.
    /// </summary>
    public void WaitForRenderIdle()
    {
        // An empty lock body acts as a barrier: it returns once no SignDocPage holds m_syncLock.
        lock (m_syncLock)
        {
        }
    }

    /// <summary>
    /// Aktiviert den StepOver Mode im Geraet.
    /// </summary>
    /// <param name="p_iPage">Seite indere der SignaturDialog starten soll.</param>
    public void StartPageListen(int p_iPage )
    {
    // Only one viewer may listen at a time; the guard stays held until EndPageListen or a failed
    // start releases it.
    if (SingleInstanceGuard.TryAcquire() == false)
        throw new ApplicationException(StringResolver.GetString(-378123981));

        try
        {
            m_ctlSigPad.StepOverPageButtonClicked += ButtonCallbackExterNSPC_StepOverPageButtonClicked;

            SignDocPage(p_iPage, false);

            m_bSignDocPageLoopActivated = true;
            
            
        }
        catch
        {
            // On failure the handler and guard are undone so a later StartPageListen can run
            // again.
            m_ctlSigPad.StepOverPageButtonClicked -= ButtonCallbackExterNSPC_StepOverPageButtonClicked;
            SingleInstanceGuard.Release();
            throw;
        }

    }

    /// <summary>
    /// Stoppt die Schleife zum Signieren der Seiten auf dem NSP-Colour Display.
    /// </summary>
    /// <param name="p_bContinue">true, wenn weitergegangen werden soll, false sonst.</param>
    public void EndPageListen(bool p_bContinue)
    {
        // Without an active loop there is nothing to end and the guard is not released a second
        // time.
        if(!m_bSignDocPageLoopActivated)
            return;
        try
        {  
            // Waiting first keeps the device from ending the view while a page is still being
            // sent.
            WaitForRenderIdle();
            m_bSignDocPageLoopActivated = false;

            m_ctlSigPad.StepOverViewDocPageListenEnd(p_bContinue);
        }
        finally
        {
            m_ctlSigPad.StepOverPageButtonClicked -= ButtonCallbackExterNSPC_StepOverPageButtonClicked;
            SingleInstanceGuard.Release();
        }            
    }

    /// <summary>
    /// Schliesst das PDF-Dokument und gibt es frei.
    /// </summary>
    public void CloseDocument()
    {
        // The viewer cannot be used after this; GetDocument still returns the disposed document.
        GetDocument().Close();
        GetDocument().Dispose();
    }

    #region Private Functions
    
    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="p_ctlSigPad">Verwendetes Geraet.</param>
    /// <param name="p_arrDocBytes">Referenz des PDF-Dokumentes welches Bearbeitet wird.</param>
    /// <param name="p_sPassword">OwnerPassword zum modifizieren des PDF-Dokumentes.</param>
    public SignPadDocumentViewer(StepOverSignPadDeviceControl p_ctlSigPad, Byte[] p_arrDocBytes, String p_sPassword)
    {
        if(!IsSupportedControl(p_ctlSigPad))
            throw new ApplicationException(StringResolver.GetString(-378122595) + p_ctlSigPad.GetType().FullName + StringResolver.GetString(-378122581)); 

        m_bSignDocPageLoopActivated = false;

        // Initialisiere die Eigenschaften des zu bearbeitenden PDFs
        SetDocument(new PDFDoc(p_arrDocBytes, p_arrDocBytes.Length));
        // The owner password is applied before any page is rendered.
        GetDocument().InitStdSecurityHandler(p_sPassword);

        SetControl(p_ctlSigPad);
    }
    #endregion

    #region Private Fields
    private bool m_bSignDocPageLoopActivated;
    private readonly object m_syncLock = new object();
    private PDFDoc m_PdfDoc;
    #endregion

    #region Public Properties
    /// <summary>
    /// Zu bearbeitendes PDF-Dokument
    /// </summary>
    public PDFDoc GetDocument()
    {
        return m_PdfDoc;
    }

    private void SetDocument(PDFDoc p_pdfDoc)
    {
        m_PdfDoc = p_pdfDoc;
    }

    private StepOverSignPadDeviceControl m_ctlSigPad;
    /// <summary>
    /// Verwendetes Geraet
    /// </summary>
    public StepOverSignPadDeviceControl GetControl()
    {
        return m_ctlSigPad;
    }

    private void SetControl(StepOverSignPadDeviceControl p_ctlSigPad)
    {
        m_ctlSigPad = p_ctlSigPad;
    }

    #endregion
}
#pragma warning restore CS0612 // Type or member is obsolete
