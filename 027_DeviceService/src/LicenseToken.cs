/*
 * Holds a license key and an enabled flag and turns them into an encrypted XML string and back.
 * Serialize fills two nodes of a resolved XML template and encrypts the result. Deserialize
 * decrypts and reads the same two nodes back, so both directions must share node paths and
 * encryption parameters.
 */
using System;
using System.Text;
using System.Xml;
using quateza.Sdk.AssemblySignature;
using quateza.Sdk.Crypto.Utilities;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Utilities.Xml;

internal sealed class LicenseToken
{
    public bool IsEnabled;
    public string LicenseKey;
    
    private static string Encrypt(string text)
    {
        return SymmetricStringEncryption.Encrypt(text, StringResolver.Resolve(-135336401), StringResolver.Resolve(-135336393),
            StringResolver.Resolve(-135336417), 2, StringResolver.Resolve(-135336430), 256);
    }

    private static string Decrypt(string text)
    {
        return SymmetricStringEncryption.Decrypt(text, StringResolver.Resolve(-135336401), StringResolver.Resolve(-135336393),
            StringResolver.Resolve(-135336417), 2, StringResolver.Resolve(-135336430), 256);
    }

    /// <summary>
    /// A missing node throws ApplicationException instead of producing a partial token.
    /// </summary>
    private static XmlNode SelectRequiredNode(XmlDocument document, string xpath)
    {
        var node = document.SelectSingleNode(xpath);
        if (node == null)
        {
            throw new ApplicationException(StringResolver.Resolve(-135335939));
        }
        return node;
    }

    public string Serialize()
    {
        AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName();
        var document = SafeXmlDocument.FromString(StringResolver.Resolve(-135335995), false);
        SelectRequiredNode(document, StringResolver.Resolve(-135336017)).InnerText = LicenseKey;
        SelectRequiredNode(document, StringResolver.Resolve(-135336027)).InnerText = System.Xml.XmlConvert.ToString(IsEnabled);
        return Encrypt(document.OuterXml);
    }

    public static LicenseToken Deserialize(string data)
    {
        var document = SafeXmlDocument.FromString(Decrypt(data), false);
        // XmlConvert.ToBoolean accepts only true, false, 1 or 0 and throws FormatException for any
        // other value.
        return new LicenseToken
        {
            LicenseKey = SelectRequiredNode(document, StringResolver.Resolve(-135336017)).InnerText,
            IsEnabled = System.Xml.XmlConvert.ToBoolean(SelectRequiredNode(document, StringResolver.Resolve(-135336027)).InnerText)
        };
    }

    /// <summary>
    /// The value is uppercased before its ASCII bytes are taken, so inputs that differ only in
    /// letter case give the same Base64 digest.
    /// </summary>
    public static string ComputeHash2(string value)
    {
        return Convert.ToBase64String(DigestHelper.CreateDigest(StringResolver.Resolve(-135336005)).ComputeHash(Encoding.ASCII.GetBytes(value.ToUpper())));
    }
}
