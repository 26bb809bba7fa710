/*
 * Turns a custom-resource XML document into name/data entries, accepting an entry only after
 * checking its detached PKCS#7 signature. ParseXml selects the resource nodes and reads each
 * node's name, base64 data and base64 signature through two helpers. It then requires exactly one
 * signer, whose certificate has a fixed thumbprint and whose integrity is Trusted. Any format or
 * signature problem throws, so callers get either every entry or an exception.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Xml;

using quateza.Sdk.Certificate;
using quateza.Sdk.Signing.Pkcs7;

using quateza.Sdk.Utilities.Xml;

#endregion

namespace quateza.Sdk.Utilities
{
    public static partial class CustomResourceXmlParser
    {
        /// <summary>
        /// Reads the text of the child selected by the constant prefix plus xpath, relative to
        /// node; a missing child throws CustomResourceFormatException quoting the node's OuterXml.
        /// It serves for the name and, through GetDataFromResource, for the base64 fields too.
        /// </summary>
        private static string GetNameFromResourceNode(XmlNode node, string xpath)
        {
            XmlNode xmlNode = node.SelectSingleNode(dje_ZDD11CRRI4Q7KIIN_dje.dje_zID3A6_MCUQ__T3X_ejd + xpath);
            if (xmlNode == null)
            {
                throw new CustomResourceFormatException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zBWBHQA8O9L_KWCM3_ejd + xpath + dje_ZDD11CRRI4Q7KIIN_dje.dje_zO8676D7ED7_4FTWT_ejd + node.OuterXml + dje_ZDD11CRRI4Q7KIIN_dje.dje_zNIDRX10NS1NPGZ7R_ejd);
            }

            return xmlNode.InnerText;
        }

        /// <summary>
        /// The lookup sits outside the try, so a missing child surfaces as the helper's own format
        /// exception; only decoding failures are wrapped here.
        /// </summary>
        private static byte[] GetDataFromResource(XmlNode node, string xpath)
        {
            string value = GetNameFromResourceNode(node, xpath);

            try
            {
                return Convert.FromBase64String(value);
            }
            catch (Exception ex)
            {
                throw new CustomResourceFormatException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zRIR06MTE1NSRGZLL_ejd + xpath + dje_ZDD11CRRI4Q7KIIN_dje.dje_zO8676D7ED7_4FTWT_ejd + node.OuterXml + dje_ZDD11CRRI4Q7KIIN_dje.dje_zNIDRX10NS1NPGZ7R_ejd, ex);
            }
        }

        public static List<Entry> ParseXml(XmlDocument customResourcesXml)
        {
            List<Entry> list = new List<Entry>();

            // A null node list counts as a document with no resources and returns an empty list
            // instead of throwing.
            XmlNodeList xmlNodeList = customResourcesXml.SelectNodes(dje_ZDD11CRRI4Q7KIIN_dje.dje_zSCC6SNZTJ1XZRFYC_ejd);
            if (xmlNodeList == null)
            {
                
                return list;
            }

            foreach (XmlNode node in xmlNodeList)
            {
                string nameFromResourceNode = GetNameFromResourceNode(node, dje_ZDD11CRRI4Q7KIIN_dje.dje_zTDDKSIW9910RGN2R_ejd);
                byte[] dataFromResource = GetDataFromResource(node, dje_ZDD11CRRI4Q7KIIN_dje.dje_zCC2U6TDT5BOYKGG5_ejd);
                byte[] signatureFromResource = GetDataFromResource(node, dje_ZDD11CRRI4Q7KIIN_dje.dje_zMDVG_V_VJ7ZN5BFO_ejd);
                Pkcs7VerificationResult pkcs7VerificationResult = null;
                try
                {
                    // Any exception from verification is rewrapped as
                    // CustomResourceSignatureException, so callers deal with a single signature
                    // exception type.
                    pkcs7VerificationResult = Pkcs7Verifier.VerifyDetachedData(signatureFromResource, dataFromResource);
                }
                catch (Exception ex)
                {
                    throw new CustomResourceSignatureException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zA1XTYIOT9WL6Y__Y_ejd, ex);
                }

                // Exactly one signer is required; zero signatures or several both reject the
                // entry.
                if (pkcs7VerificationResult.Count != 1)
                {
                    throw new CustomResourceSignatureException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zVW67F2D8J4WTH4EC_ejd);
                }

                // The signer certificate must carry the fixed thumbprint, so data signed by any
                // other certificate is refused; the message quotes the entry name and the actual
                // thumbprint.
                if (!pkcs7VerificationResult[0].SigningCertificateInformation.ValidatedCertificate.HasThumbprint(dje_ZDD11CRRI4Q7KIIN_dje.dje_zSWLLN49OH061O8C7_ejd))
                {
                    throw new CustomResourceSignatureException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zDFGH9TRFZLFEGL8N_ejd + nameFromResourceNode + dje_ZDD11CRRI4Q7KIIN_dje.dje_zCX0DGDLXEB8DUK6_ejd + pkcs7VerificationResult[0].SigningCertificateInformation.ValidatedCertificate.Thumbprint + dje_ZDD11CRRI4Q7KIIN_dje.dje_zNIDRX10NS1NPGZ7R_ejd);
                }

                // Checked after the thumbprint, so a wrong signer is reported as such even if
                // integrity would also fail.
                if (pkcs7VerificationResult[0].Integrity != Signing.Common.Verification.SignatureIntegrity.Trusted)
                {
                    throw new CustomResourceSignatureException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zLRXN32GV_N7DT44B_ejd + nameFromResourceNode + dje_ZDD11CRRI4Q7KIIN_dje.dje_zCX0DGDLXEB8DUK6_ejd + pkcs7VerificationResult[0].SigningCertificateInformation.ValidatedCertificate.Thumbprint + dje_ZDD11CRRI4Q7KIIN_dje.dje_zNIDRX10NS1NPGZ7R_ejd);
                }

                // create the entry instance
                Entry e = new Entry()
                {
                    Name = nameFromResourceNode,
                    Data = dataFromResource
                };
                // append the created element to the overall list
                list.Add(e);
            }

            return list;
        }

        /// <summary>
        /// Holds only the checked name and the decoded data; the signature is dropped once the
        /// checks pass.
        /// </summary>
        public class Entry
        {
            public string Name;
            public byte[] Data;
        }
    }
}
