using Y = quateza.client;
using IX = quateza.Sdk.Pdf.PdfForms;
using P = quateza.Sdk.Pdf;
using L = quateza.client.Classes.Pdf;
using D = quateza.client.Classes.PdfHandling;

/// <summary>
/// Holds the document permissions, the allow flags and the parsed PDF form data used when signing.
/// </summary>
sealed class SigningOptions
{
    #region member variables

    private L.FileHandler.Permissions permissions;
    private bool allowEdit;
    private bool allowSave;
    private bool allowPrint;
    private bool allowSign;
    private bool allowSkip;
    private IX.PdfFormsParserResult formsResult;

    #endregion

    #region getter & setter

    public L.FileHandler.Permissions GetPermissions()
    {
        return permissions;
    }

    public void SetPermissions(L.FileHandler.Permissions value)
    {
        permissions = value;
    }

    public bool GetAllowEdit()
    {
        return allowEdit;
    }

    public void SetAllowEdit(bool value)
    {
        allowEdit = value;
    }

    public bool GetAllowSave()
    {
        return allowSave;
    }

    public void SetAllowSave(bool value)
    {
        allowSave = value;
    }

    public bool GetAllowPrint()
    {
        return allowPrint;
    }

    public void SetAllowPrint(bool value)
    {
        allowPrint = value;
    }

    public bool GetAllowSign()
    {
        return allowSign;
    }

    public void SetAllowSign(bool value)
    {
        allowSign = value;
    }

    /// <summary>
    /// Gets the PDF forms data.
    /// </summary>
    /// <returns></returns>
    public IX.PdfFormsParserResult GetFormsResult()
    {
        return formsResult;
    }

    /// <summary>
    /// Sets the PDF forms data.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetFormsResult(IX.PdfFormsParserResult value)
    {
        formsResult = value;
    }

    // Nothing in the request sets this yet, so skipping a field is not offered.
    public bool IsSkipAllowed()
    {
        return allowSkip;
    }

    // A document that may not be edited is shown read-only.
    public bool IsReadOnly()
    {
        return !GetAllowEdit();
    }

    /// <summary>
    ///  Determines whether saving or editing is allowed.
    /// </summary>
    public bool NeedsSaving()
    {
        // True when either saving or editing is allowed; printing and signing do not count.
        return GetAllowSave() || GetAllowEdit();
    }

    #endregion
}
