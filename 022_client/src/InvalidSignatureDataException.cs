/*
 * Exception whose message is the given thumbprint data, formatted by
 * CertificateManager.FormatThumb.
 */
using System;
using quateza.client.Classes.Utils;

internal sealed class InvalidSignatureDataException : ApplicationException
{
    public InvalidSignatureDataException(string thumbdata)
      : base(CertificateManager.FormatThumb(thumbdata))
    {
    }
}
