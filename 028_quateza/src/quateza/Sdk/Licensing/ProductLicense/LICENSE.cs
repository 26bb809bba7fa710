/*
 * Builds, verifies and obtains product licenses. A License is loaded from UTF-8 XML bytes or from
 * an XmlDocument, can be checked against a challenge and a signature, and is signed only after a
 * check on the calling assembly. Two static methods fetch licenses over HTTP: each writes a nested
 * XML request, parses the XML response and selects nodes through a namespace manager. On success,
 * a node's text is base64-decoded and handed to FromBytes. RetrieveFromVoucher tries two addresses
 * in order, while RetrieveFromLicenseServer uses one address given by the caller and reads fault
 * details from error responses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;
using quateza.Sdk.Licensing.ProductLicense.Internal;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Licensing.ProductLicense;

#nullable enable
/// <summary>
/// Challenge and signature work is handed to LicChallenge and LicenseSigner. CheckChallenge
/// compares a binding against the current Challenge value, which CreateChallenge replaces.
/// </summary>
public class License : AbstractLicense
  {
    public override bool CheckChallenge(string binding)
    {
      return LicChallenge.CheckChallengeBinding(Challenge, binding);
    }

    /// <summary>Create a new challenge</summary>
    /// <param name="binding">Any user/corp bindings that are supposed to be encrypted with this challenge</param>
    public void CreateChallenge(string binding)
    {
      Challenge = LicChallenge.CreateChallenge(binding);
    }

    /// <summary>Check a license's signature</summary>
    public override bool CheckSignature() => LicenseSigner.VerifyEncryptedSignature(this);

    /// <summary>NOTE: This function is only available to the maker's own modules</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateSignature()
    {
      // The check throws before any signing happens, so a rejected call leaves the license
      // untouched.
      if (!AssemblySignature.AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
        throw new ProductLicenseException(StringResourceCache.GetCachedString(-1440439096));
      LicenseSigner.EncryptAndSign(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static License FromXmlDocument(XmlDocument xmlDocument)
    {
      // A new License is filled in place by LoadXmlDocument. If loading throws, the exception
      // propagates and no partial license is returned.
      License license = new License();
      license.LoadXmlDocument(xmlDocument);
      return license;
    }

    /// <summary>
    /// Load a license from a byte array containing the UTF8-encoded XML-document (including the UTF8-signature).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static License FromBytes(byte[] licenseXmlBytes)
    {
      // Null and zero-length arrays are rejected with a ProductLicenseException before any XML
      // parsing is tried.
      if (licenseXmlBytes == null || licenseXmlBytes.Length == 0L)
        throw new ProductLicenseException(StringResourceCache.GetCachedString(-1440440175));
      // The parsed document is passed on to FromXmlDocument, so both loading paths end in
      // LoadXmlDocument.
      return License.FromXmlDocument(SafeXmlDocument.FromBytes(licenseXmlBytes, false));
    }

    /// <summary>
    /// This function tries to retrieve a full trial license which is stored in a voucher.
    /// The client needs to supply its own client-identifier.
    /// </summary>
    /// <exception cref="T:System.ApplicationException">A license could not be retrieved from the specified voucher.</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    public static License RetrieveFromVoucher(string voucher, string clientIdentifier, IWebProxy proxy)
    {
      // Empty strings count as missing here too, so an empty voucher or client identifier raises
      // ArgumentNullException.
      if (string.IsNullOrEmpty(voucher))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440440069));
      if (string.IsNullOrEmpty(clientIdentifier))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440440080));
      // The two addresses are tried in this order. The second one is contacted only if the first
      // attempt throws.
      string[] serviceUrls = new string[2]
      {
        StringResourceCache.GetCachedString(-1440440115),
        StringResourceCache.GetCachedString(-1440440214)
      };
      // Holds one entry per failed address, pairing a readable text (address, separator, error
      // message) with the exception, for logging and for the final error.
      List<KeyValuePair<string, Exception>> keyValuePairList = new List<KeyValuePair<string, Exception>>();
      // Both stay null until a response has been read completely. A non-null pair after the loop
      // means one address succeeded.
      string? status = null;
      string? payload = null;
      foreach (string url in serviceUrls)
      {
        try
        {
          // A malformed address makes the Uri constructor throw here, and it is recorded like any
          // other failed attempt.
          WebRequest webRequest = WebRequest.Create(new Uri(url));
          // Timeout is in milliseconds, so each address gets up to 30 seconds.
          webRequest.Timeout = 30000;
          if (proxy != null)
            webRequest.Proxy = proxy;
          webRequest.Method = StringResourceCache.GetCachedString(-1440439888);
          webRequest.ContentType = StringResourceCache.GetCachedString(-1440439923);
          // The body is written and its stream disposed before GetResponse is called, so the
          // request is complete when the response is requested.
          using (Stream requestStream = webRequest.GetRequestStream())
          {
            using (XmlTextWriter writer = new XmlTextWriter(requestStream, Encoding.UTF8))
            {
              writer.WriteStartDocument();
              writer.WriteStartElement(StringResourceCache.GetCachedString(-1440439813), StringResourceCache.GetCachedString(-1440439818), StringResourceCache.GetCachedString(-1440439865));
              writer.WriteStartElement(StringResourceCache.GetCachedString(-1440439813), StringResourceCache.GetCachedString(-1440440015), StringResourceCache.GetCachedString(-1440439865));
              // The innermost element uses an empty prefix with a namespace. That same namespace
              // string is later bound to a prefix to query the response.
              writer.WriteStartElement(string.Empty, StringResourceCache.GetCachedString(-1440440050), StringResourceCache.GetCachedString(-1440440044));
              writer.WriteElementString(StringResourceCache.GetCachedString(-1440439950), voucher);
              // The challenge is built anew from the client identifier on every attempt, including
              // a retry against the second address.
              writer.WriteElementString(StringResourceCache.GetCachedString(-1440439988), LicChallenge.CreateChallenge(clientIdentifier));
              writer.WriteEndElement();
              writer.WriteEndElement();
              writer.WriteEndElement();
              writer.WriteEndDocument();
            }
          }
          using (Stream responseStream = webRequest.GetResponse().GetResponseStream())
          {
            if (responseStream == null)
              throw new ApplicationException(StringResourceCache.GetCachedString(-1440439972));
            // Parsing happens before the inner try, so a parse failure skips the rewrap below and
            // goes straight to this address's outer catch.
            XmlDocument xmlDocument = SafeXmlDocument.FromStream(responseStream, false);
            // Any lookup failure inside is rewrapped with the full response XML appended, then
            // recorded by the outer catch.
            try
            {
              XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
              xmlNamespaceManager.AddNamespace(StringResourceCache.GetCachedString(-1440439626), StringResourceCache.GetCachedString(-1440440044));
              XmlNode node = xmlDocument.SelectSingleNode(StringResourceCache.GetCachedString(-1440439666), xmlNamespaceManager);
              if (node == null)
                throw new ApplicationException(StringResourceCache.GetCachedString(-1440439582));
              // A missing node yields null through ?. and is turned into an exception, so both
              // status and payload must be present for an attempt to count.
              status = node.SelectSingleNode(StringResourceCache.GetCachedString(-1440439594), xmlNamespaceManager)?.InnerText;
              if (status == null)
                throw new ApplicationException(StringResourceCache.GetCachedString(-1440439769));
              payload = node.SelectSingleNode(StringResourceCache.GetCachedString(-1440439806), xmlNamespaceManager)?.InnerText;
              if (payload == null)
                throw new ApplicationException(StringResourceCache.GetCachedString(-1440439789));
            }
            catch (Exception ex)
            {
              throw new ApplicationException(StringResourceCache.GetCachedString(-1440439682)
               + Environment.NewLine + xmlDocument.OuterXml, ex);
            }
          }
        }
        catch (Exception ex)
        {
          // The key is logged at once and later joined with the other keys into the final error
          // message.
          KeyValuePair<string, Exception> keyValuePair = new KeyValuePair<string, Exception>(url + StringResourceCache.GetCachedString(-1440439390) + ex.Message, ex);
          keyValuePairList.Add(keyValuePair);
          // Clears a status that may have been read before the payload lookup failed, so the check
          // after the loop only sees fully read responses.
          status = null;
          payload = null;
          SdkLogging.Log(StringResourceCache.GetCachedString(-1440439373) + keyValuePair.Key, keyValuePair.Value);
          continue;
        }
        // Reached only when an attempt finished without an exception, so the remaining addresses
        // are skipped.
        break;
      }
      if (status == null || payload == null)
      {
        // The first recorded exception becomes the inner exception. With no recorded failures it
        // is null.
        Exception? exception = keyValuePairList.Count > 0 ? keyValuePairList[0].Value : null;
        // All keys are joined with a fixed separator into the message, so every failed address is
        // listed in order.
        throw new ApplicationException(StringResourceCache.GetCachedString(-1440439325) + string.Join(StringResourceCache.GetCachedString(-1440366729), keyValuePairList.Select(p => p.Key)), exception);
      }
      // Equals(string) is an exact ordinal match. For this status the payload is base64 license
      // XML, decoded and loaded through FromBytes.
      if (status.Equals(StringResourceCache.GetCachedString(-1440242966)))
        return License.FromBytes(Convert.FromBase64String(payload));
      // This status maps to the IssuedForAnotherChallenge error code rather than a plain message.
      if (status.Equals(StringResourceCache.GetCachedString(-1440238286)))
        throw new ProductLicenseException(ProductLicenseException.ErrorCode.IssuedForAnotherChallenge, StringResourceCache.GetCachedString(-1440439332));
      // Any other status is reported with the payload text appended after a fixed separator.
      throw new ProductLicenseException(status + StringResourceCache.GetCachedString(-1440282701) + payload);
    }

    /// <summary>Try to acquire a full trial license by using challenge/response protocol version 2.0.</summary>
    /// <param name="licenseServiceUrl">URL of the web service endpoint.</param>
    /// <param name="productString">The xml-entity used to identify the desired product.</param>
    /// <param name="clientIdentifier">The client-identifier (must be the same as was passed to any other product of the same maker).</param>
    /// <exception cref="T:System.ArgumentNullException">If any mandatory parameter is null or empty.</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    public static License RetrieveFromLicenseServer(
      string licenseServiceUrl,
      string productString,
      string productVersionString,
      string productReleaseDate,
      string clientIdentifier,
      string ipAddress,
      ICredentials credentials,
      IWebProxy proxy)
    {
      // All six string parameters are mandatory. Credentials and proxy may be null, and the
      // request then keeps its defaults for them.
      if (string.IsNullOrEmpty(licenseServiceUrl))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439526));
      if (string.IsNullOrEmpty(productString))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439529));
      if (string.IsNullOrEmpty(productVersionString))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439444));
      if (string.IsNullOrEmpty(productReleaseDate))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439431));
      if (string.IsNullOrEmpty(clientIdentifier))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439434));
      if (string.IsNullOrEmpty(ipAddress))
        throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440439485));
      // The fixed suffix is added only when absent, so an address given with or without it reaches
      // the same endpoint.
      if (!licenseServiceUrl.EndsWith(StringResourceCache.GetCachedString(-1440439464)))
        licenseServiceUrl += StringResourceCache.GetCachedString(-1440439464);
      WebRequest webRequest = WebRequest.Create(new Uri(licenseServiceUrl));
      webRequest.Timeout = 30000;
      if (proxy != null)
        webRequest.Proxy = proxy;
      if (credentials != null)
        webRequest.Credentials = credentials;
      webRequest.Method = StringResourceCache.GetCachedString(-1440439888);
      webRequest.ContentType = StringResourceCache.GetCachedString(-1440439923);
      // Only WebException is caught below. ApplicationExceptions from a readable but unexpected
      // response, and all other errors, reach the caller directly.
      try
      {
        using (Stream requestStream = webRequest.GetRequestStream())
        {
          using (XmlTextWriter writer = new XmlTextWriter(requestStream, Encoding.UTF8))
          {
            writer.WriteStartDocument();
            writer.WriteStartElement(StringResourceCache.GetCachedString(-1440439813), StringResourceCache.GetCachedString(-1440439818), StringResourceCache.GetCachedString(-1440439865));
            writer.WriteStartElement(StringResourceCache.GetCachedString(-1440439813), StringResourceCache.GetCachedString(-1440440015), StringResourceCache.GetCachedString(-1440439865));
            // The outer two elements match the voucher request, but this inner element and its
            // namespace differ.
            writer.WriteStartElement(string.Empty, StringResourceCache.GetCachedString(-1440441184), StringResourceCache.GetCachedString(-1440441164));
            // This element is always sent with empty content.
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441118), string.Empty);
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441090), productString);
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441150), productVersionString);
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441297), productReleaseDate);
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441290), clientIdentifier);
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441313), ipAddress);
            // The value of this last element is a fixed cached string, not a caller parameter.
            writer.WriteElementString(StringResourceCache.GetCachedString(-1440441233), StringResourceCache.GetCachedString(-1440249052));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
          }
        }
        using (Stream responseStream = webRequest.GetResponse().GetResponseStream())
        {
          if (responseStream == null)
            throw new ApplicationException(StringResourceCache.GetCachedString(-1440439972));
          XmlDocument xmlDocument = SafeXmlDocument.FromStream(responseStream, false);
          try
          {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            xmlNamespaceManager.AddNamespace(StringResourceCache.GetCachedString(-1440439626), StringResourceCache.GetCachedString(-1440441164));
            XmlNode node = xmlDocument.SelectSingleNode(StringResourceCache.GetCachedString(-1440441226), xmlNamespaceManager);
            if (node == null)
              throw new ApplicationException(StringResourceCache.GetCachedString(-1440441264));
            // The node text must be valid base64 of a license document. Otherwise the decode or
            // load error is caught below and rewrapped with the response XML.
            return License.FromBytes(Convert.FromBase64String(node.InnerText));
          }
          catch (Exception ex)
          {
            throw new ApplicationException(StringResourceCache.GetCachedString(-1440439682)
              + Environment.NewLine + xmlDocument.OuterXml, ex);
          }
        }
      }
      catch (WebException ex)
      {
        // Error status codes make GetResponse throw WebException. The body of such a response, if
        // present, is parsed as XML to read two fault nodes.
        using (Stream? responseStream = ex.Response?.GetResponseStream())
        {
          // When there is no response, for example after a timeout or connection failure, the ?.
          // chain yields null and this exception is thrown instead.
          if (responseStream == null)
            throw new ApplicationException(StringResourceCache.GetCachedString(-1440439972));
          XmlDocument xmlDocument = SafeXmlDocument.FromStream(responseStream, false);
          string faultCode;
          string faultString;
          try
          {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            xmlNamespaceManager.AddNamespace(StringResourceCache.GetCachedString(-1440439626), StringResourceCache.GetCachedString(-1440441164));
            XmlNode node1 = xmlDocument.SelectSingleNode(StringResourceCache.GetCachedString(-1440440958), xmlNamespaceManager);
            XmlNode node2 = xmlDocument.SelectSingleNode(StringResourceCache.GetCachedString(-1440440940), xmlNamespaceManager);
            // Both nodes must exist. Otherwise the catch below rewraps the error with the response
            // XML.
            if (node1 == null || node2 == null)
              throw new ApplicationException(StringResourceCache.GetCachedString(-1440440835));
            faultCode = node1.InnerText;
            faultString = node2.InnerText;
          }
          catch (Exception ex1)
          {
            throw new ApplicationException(StringResourceCache.GetCachedString(-1440441029)
              + Environment.NewLine + xmlDocument.OuterXml, ex1);
          }
          // Thrown after the try, so this message is not caught and rewrapped. It joins the two
          // fault texts with a fixed separator.
          throw new ApplicationException(StringResourceCache.GetCachedString(-1440440983)
            + faultCode + StringResourceCache.GetCachedString(-1440404821) + faultString);
        }
      }
    }
  }
#nullable restore
#nullable enable
/// <summary>
/// Mutable holder of four strings with no validation; each property reads and writes its own
/// backing field directly.
/// </summary>
public class Product
{
    // Fields
    private string m_nameString;
    private string m_versionString;
    private string m_features;
    private string m_maxReleaseDate;

    // Properties
    public string NameString
    {
        get => this.m_nameString;
        set => this.m_nameString = value;
    }

    public string VersionString
    {
        get => this.m_versionString;
        set => this.m_versionString = value;
    }

    public string Features
    {
        get => this.m_features;
        set => this.m_features = value;
    }

    public string MaxReleaseDate
    {
        get => this.m_maxReleaseDate;
        set => this.m_maxReleaseDate = value;
    }
}
#nullable restore
