/*
 * Reads a list of named binary resources from XML and accepts each one only if its detached PKCS#7
 * signature verifies with a single signer whose certificate matches a fixed thumbprint. ParseXml
 * walks every CustomResource under a CustomResources root. It uses the two private helpers to read
 * required child elements and Base64-decode them, then checks the signature over the decoded
 * Contents bytes. A missing element, bad Base64 or failed check throws, so the caller gets either
 * the full list or an exception.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Utilities.Certificates;

namespace quateza.Sdk.Utilities
{
    public static partial class CustomResourceXmlParser
    {
        /// <summary>
        /// One accepted resource: Name is the element text and Data the decoded Contents bytes; the
        /// signature is not kept.
        /// </summary>
        public class Entry
        {
            public string Name;
            public byte[] Data;
        }

        private static string ParseNecessaryXmlElementByName(XmlNode customResourceXmlElement, string xmlElementName)
        {
            // Takes the first direct child with this name, so later duplicates are ignored;
            // InnerText joins all nested text.
            var customResourceDataElement = customResourceXmlElement.SelectSingleNode("./" + xmlElementName);
            if (customResourceDataElement == null)
            {
                throw new CustomResourceFormatException("Invalid CustomResource XML format, Parsing failed. Attribute '" + xmlElementName + "' can't be null. "
                    + customResourceXmlElement.OuterXml);
            }

            return customResourceDataElement.InnerText;
        }

        private static byte[] ParseDecodedBase64FromXmlElement(XmlNode customResourceXmlElement, string xmlElementName)
        {
            var iconAsBase64 = ParseNecessaryXmlElementByName(customResourceXmlElement, xmlElementName);

            // Decoding failures are rewrapped so callers see one format exception type, carrying
            // the offending resource's XML.
            try
            {
                return Convert.FromBase64String(iconAsBase64);
            }
            catch (Exception e)
            {
                throw new CustomResourceFormatException("Invalid CustomResource XML format, Parsing failed. Attribute '" + xmlElementName + "'" +
                    " can't be interpreted as Base64. " + customResourceXmlElement.OuterXml, e);
            }
        }

        public static List<Entry> ParseXml(XmlDocument customResourcesXml)
        {
            var list = new List<Entry>();

            // The path is relative to the document node, so the root element must be
            // CustomResources; a document with another root yields an empty list.
            var allResources = customResourcesXml.SelectNodes("CustomResources/CustomResource");
            if (allResources == null)
            {
                return list;
            }
            foreach (XmlNode customResourceXml in allResources)
            {
                var name = ParseNecessaryXmlElementByName(customResourceXml, "Name");
                var data = ParseDecodedBase64FromXmlElement(customResourceXml, "Contents");
                var sig = ParseDecodedBase64FromXmlElement(customResourceXml, "Signature");

                Pkcs7VerificationResult verificationResult;
                try
                {
                    // The signed content is the decoded Contents bytes. Any exception from
                    // verification is rewrapped as a signature exception.
                    verificationResult = Pkcs7Verifier.VerifyDetachedData(sig, data);
                }
                catch (Exception e)
                {
                    throw new CustomResourceSignatureException("Invalid CustomResource Signature, verification failed.", e);
                }

                // Exactly one signer is required, so a missing signer and extra co-signers both
                // fail.
                if (verificationResult.Count != 1)
                {
                    throw new CustomResourceSignatureException("Invalid CustomResource Signature, should contain only one signer.");
                }

                // Matches the signer against one thumbprint before checking integrity, so a wrong
                // signer is reported as such even when its signature would also fail.
                if (!verificationResult[0].SigningCertificateInformation.ValidatedCertificate.HasThumbprint("D386211CC7E4C26ABD07FEA24B0E781A7546C58E"))
                {
                    throw new CustomResourceSignatureException("Invalid CustomResource Signature, certificate of " + name + " is not allowed. Expected: D386211CC7E4C26ABD07FEA24B0E781A7546C58E Found: " + verificationResult[0].SigningCertificateInformation.ValidatedCertificate.Thumbprint);
                }

                // Integrity is checked last, and any result other than Ok rejects the resource.
                if(verificationResult[0].Integrity != Pkcs7Verifier.Pkcs7VerificationResultIntegrity.Ok)
                {
                    throw new CustomResourceSignatureException("Invalid CustomResource Signature, certificate of "+name+"invalid. Expected: D386211CC7E4C26ABD07FEA24B0E781A7546C58E Found: " + verificationResult[0].SigningCertificateInformation.ValidatedCertificate.Thumbprint);
                }

                // Entries follow document order. A later failure discards those already added,
                // because the exception leaves before the return.
                list.Add(new Entry
                {
                    Name = name,
                    Data = data
                });
            }

            return list;
        }
    }

}
