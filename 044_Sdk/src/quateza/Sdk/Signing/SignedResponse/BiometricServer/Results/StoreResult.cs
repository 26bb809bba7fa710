using System;
using System.Xml;
using System.Collections.Generic;

using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    /// <summary>
    /// Stores the information received after a signature store.
    /// </summary>
    public class StoreResult
    {
        /// <summary>
        /// Holds a count of signatures on each device
        /// </summary>
        public class SignaturesPerDeviceInfo
        {
            /// <summary>
            /// Root node to use when serializing objects of this class
            /// </summary>
            public const string XmlRootNode = "signaturesPerDeviceInfo";
            /// <summary>
            /// Holds the device identifier
            /// </summary>
            public string deviceIdentifier;
            /// <summary>
            /// Holds the amount of signatures on device
            /// </summary>
            public int amountOfSignatures;

            #region Overrides
            /// <summary>
            /// Overrides string representation
            /// </summary>
            /// <returns>String representation of this object</returns>
            public override string ToString()
            {
                // Formats, for example, device "D1" with 3 signatures as "Device: 'D1' Amount of
                // signatures: '3'".
                string st = "Device: '{0}' Amount of signatures: '{1}'";
                string sres = string.Format(st, this.deviceIdentifier, this.amountOfSignatures);
                return sres;
            }
            #endregion
            #region static methods
            /// <summary>
            /// Creates a SignaturesPerDeviceInfo from an XML node
            /// </summary>
            /// <param name="node">The node which contains the SignaturesPerDeviceInfo information</param>
            /// <returns>An instance of SignaturesPerDeviceInfo</returns>
            public static SignaturesPerDeviceInfo FromXml(XmlElement node)
            {
                string deviceId;
                int amountOfSignature;

                try
                {
                    // This check only rejects a null node; a missing Device or Amount attribute
                    // instead fails when it is read, and both cases end as ArgumentException.
                    if(node == null || node.Attributes == null)
                        throw new ArgumentException("Missing node values or missing attributes in signaturesPerDevice node.");

                    // In this standalone form both the device and the count are attributes, for
                    // example <signaturesPerDeviceInfo Device="D1" Amount="3"/>.
                    deviceId = node.Attributes["Device"].Value;
                    // Invariant Int32 parsing. Non-numeric or overflowing text is rethrown through
                    // the catch below.
                    amountOfSignature = XmlConvert.ToInt32(node.Attributes["Amount"].Value);

                    return new SignaturesPerDeviceInfo
                    {
                        deviceIdentifier = deviceId,
                        amountOfSignatures = amountOfSignature
                    };
                }
                catch (Exception ex)
                {
                    // Wraps everything, including the ArgumentException raised just above, so
                    // callers always see this message with the cause inside.
                    throw new ArgumentException("Unable to parse signaturesPerDevice node.", ex);
                }
            } // end FromXml()
            #endregion
            #region member methods
            /// <summary>
            /// Creates an XML node representation of a <see cref="SignaturesPerDeviceInfo"/>.
            /// </summary>
            /// <returns></returns>
            public XmlElement ToXml()
            {
                // The root is not appended to its document, but the element still carries its
                // attributes and can be imported elsewhere.
                XmlDocument xdoc = SafeXmlDocument.NewInstance(false);

                //create root node
                XmlElement rootNode = xdoc.CreateElement(XmlRootNode);

                // deviceId attribute
                XmlAttribute attrId = xdoc.CreateAttribute("Device");
                attrId.Value = this.deviceIdentifier;
                rootNode.Attributes.Append(attrId);

                // amount attribute
                XmlAttribute attrCount = xdoc.CreateAttribute("Amount");
                attrCount.Value = XmlConvert.ToString(this.amountOfSignatures);
                rootNode.Attributes.Append(attrCount);

                return rootNode;
            } // end ToXml()
            /// <summary>
            /// Checks if it is equal to another object.
            /// </summary>
            /// <param name="toCompare">The object to compare to.</param>
            /// <returns>Returns if the objects are equal.</returns>
            public bool Equals(SignaturesPerDeviceInfo toCompare)
            {
                if (toCompare == null)
                    return false;
                // Device identifiers are compared case-sensitively here, unlike the profile fields
                // of the match infos. A null identifier on the other side throws.
                if (!toCompare.deviceIdentifier.Equals(this.deviceIdentifier))
                    return false;
                if (toCompare.amountOfSignatures != this.amountOfSignatures)
                    return false;

                return true;
            } // end Equals()
            #endregion

        } // end subclass signaturesPerDeviceInfo

        #region class content
        /// <summary>
        /// Root node to use when serializing objects of this class
        /// </summary>
        public const string XmlRootNode = "StoreResult";
        /// <summary>
        /// Contains number of signatures on each device
        /// </summary>
        public SignaturesPerDeviceInfo[] numberOfSignaturesPerDevice;
        #endregion class content

        #region Overrides
        /// <summary>
        /// Overrides string representation
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            List<string> arr = new List<string>();
            // Requires numberOfSignaturesPerDevice to be set. An empty array gives "StoreResult
            // Content: '" with nothing after the quote.
            foreach (SignaturesPerDeviceInfo current in this.numberOfSignaturesPerDevice)
            {
                arr.Add(current.ToString());
            }
            // Entries are joined with "', '", so two devices read as "...'D1...', 'D2...".
            string st = "StoreResult Content: '" + string.Join("', '", arr.ToArray());
            return st;
        }
        #endregion Overrides

        #region static methods
        /// <summary>
        /// Creates a StoreResult object from an XML node representation
        /// </summary>
        /// <param name="storeResultNode">The XML node</param>
        /// <returns>An instance of <see cref="StoreResult"/></returns>
        public static StoreResult FromXml(XmlElement storeResultNode)
        {
            // check each signaturesPerDeviceInfo node
            XmlNode current = null;
            List<SignaturesPerDeviceInfo> result = new List<SignaturesPerDeviceInfo>();
            
            try
            {
                // Matches "signaturesPerDeviceInfo" elements at any depth, case-sensitively. In
                // this form the count is the element text, not an Amount attribute, so this reader
                // and SignaturesPerDeviceInfo.FromXml expect different shapes.
                foreach (XmlNode signaturesPerDeviceInfo in storeResultNode.GetElementsByTagName(SignaturesPerDeviceInfo.XmlRootNode))
                {
                    // Kept outside the loop so the node being read is still in scope when the
                    // catch runs.
                    current = signaturesPerDeviceInfo;
                    if (current == null || current.Attributes == null)
                        continue;

                    string deviceId = current.Attributes["Device"].Value;
                    // For example, <signaturesPerDeviceInfo
                    // Device="D1">3</signaturesPerDeviceInfo> yields device "D1" with 3
                    // signatures.
                    int amountOfSignature = XmlConvert.ToInt32(current.InnerText);

                    result.Add(new SignaturesPerDeviceInfo
                    {
                        deviceIdentifier = deviceId,
                        amountOfSignatures = amountOfSignature
                    });
                }

            }
            catch (Exception ex)
            {
                // A single bad entry fails the whole result; entries already read are discarded.
                throw new ArgumentException("Unable to parse signaturesPerDevice node.", ex);
            }

            // With no matching elements the result holds an empty array, not null.
            return new StoreResult { numberOfSignaturesPerDevice = result.ToArray() };
        } // end FromXml()
        #endregion
        #region member methods
        /// <summary>
        /// Creates an XML node representation of an <see cref="StoreResult"/>.
        /// </summary>
        /// <returns></returns>
        public XmlElement ToXml()
        {
            XmlDocument xdoc = SafeXmlDocument.NewInstance(false);
            
            // create root node
            XmlElement rootNode = xdoc.CreateElement("StoreResult");
            xdoc.AppendChild(rootNode);


            XmlNode deviceProfilesNode;
            // Writes the count as element text, the same shape FromXml reads back, so a ToXml and
            // FromXml round trip keeps every entry.
            foreach (var sigsPerDevInfo in numberOfSignaturesPerDevice)
            {
                // Build and append deviceProfiles node
                deviceProfilesNode = xdoc.CreateElement("signaturesPerDeviceInfo");
                XmlAttribute attrId = xdoc.CreateAttribute("Device");
                attrId.Value = sigsPerDevInfo.deviceIdentifier;
                deviceProfilesNode.Attributes.Append(attrId);

                deviceProfilesNode.InnerText = XmlConvert.ToString(sigsPerDevInfo.amountOfSignatures);

                rootNode.AppendChild(deviceProfilesNode);      
            }

            return rootNode;
        } // end ToXml()
        /// <summary>
        /// Checks if it is equal to another object.
        /// </summary>
        /// <param name="toCompare">The object to compare to.</param>
        /// <returns>Returns if the objects are equal.</returns>
        public bool Equals(StoreResult toCompare)
        {
            if (toCompare == null)
                return false;

            // Equal length is required first. Together with the containment loop below, order does
            // not matter, for example [D1:3, D2:5] equals [D2:5, D1:3].
            if (this.numberOfSignaturesPerDevice.Length != toCompare.numberOfSignaturesPerDevice.Length)
                return false;

            // Only checks that each local entry appears in the other list, not how many times. [A,
            // A] and [A, B] are equal from this side when compared this way round.
            foreach (SignaturesPerDeviceInfo signaturesPerDevInfo in this.numberOfSignaturesPerDevice)
            {
                bool found = false;
                foreach (SignaturesPerDeviceInfo invent in toCompare.numberOfSignaturesPerDevice)
                {
                    if (signaturesPerDevInfo.Equals(invent))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        } // end Equals()
        #endregion
    } // end parent class
} // end namespace
