using log4net;
using System;
using quateza.Sdk.Pdf.PdfForms;
using PdfHandling = quateza.client.Classes.PdfHandling;

/// <summary>
/// the sign method parser utility class
/// </summary>
static class SignMethodParser
{
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Returns the sign method 
    /// </summary>
    /// <param name="signMethod">the sign method as string</param>
    /// <returns>an sign method</returns>
    public static PdfHandling.Types.SignMethod ParseSignMethod(string signMethod)
    {
        try
        {
            // Null is treated as empty, which Enum.Parse rejects, so it falls back to Ask.
            signMethod = signMethod ?? string.Empty;

            // "stamp_certificate" does not match any enum name, so it is mapped by hand, ignoring
            // case.
            if (signMethod.Equals("stamp_certificate", StringComparison.InvariantCultureIgnoreCase))
            {
                return PdfHandling.Types.SignMethod.Stamp_AND_Certificate;
            }

            // Any other text is matched against the enum names ignoring case; anything that fails
            // falls back to Ask.
            return (PdfHandling.Types.SignMethod)Enum.Parse(typeof (PdfHandling.Types.SignMethod), signMethod, true);
        }
        catch
        {
            log.Error("unknown value format: " + signMethod + ". using defaultvalue 'ask'");
            return PdfHandling.Types.SignMethod.Ask;
        }
    }
}
