/*
 * Holds per-device signature counts and converts them to and from XML. StoreResult keeps an array
 * of SignaturesPerDeviceInfo entries. Its FromXml turns every descendant element with the
 * per-device tag into an entry, and its ToXml writes one child element per entry under a new root
 * in a fresh document. The nested type has its own FromXml and ToXml, which keep the count as an
 * attribute; the outer methods keep it as the element's inner text instead. Equals on both types
 * compares field values, and the outer one ignores entry order.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer.Results
{
    public class StoreResult
    {
        /// <summary>
        /// One device's entry. Both fields are public and start as null and zero until FromXml or a
        /// caller sets them.
        /// </summary>
        public class SignaturesPerDeviceInfo
        {
            #region XML constants
            public const string XmlRootNode = "signaturesPerDeviceInfo";
            #endregion

            public string deviceIdentifier = null;
            public int    amountOfSignatures = 0;

            #region ToString
            public override string ToString()
            {
                return $"deviceIdentifier: { this.deviceIdentifier }, amountOfSignatures: { this.amountOfSignatures }";
            }
            #endregion

            #region Serialize/Deserialize Xml
            /// <summary>
            /// Load from xml node of type StoreResult.SignaturesPerDeviceInfo
            /// </summary>
            /// <param name="node">Node to load the data from</param>
            public static SignaturesPerDeviceInfo FromXml(XmlElement node)
            {
                string deviceIdentifierFromXml;
                int    amountOfSignaturesFromXml;
                // Both attributes must be present. A missing one makes the indexer return null, so
                // reading .Value throws. The count goes through XmlConvert.ToInt32: "12" gives 12,
                // while "abc" or a value beyond Int32 throws. Every failure is caught below and
                // rethrown as ArgumentException "Could not parse Xml" with the cause as the inner
                // exception, including the "No attributes given" exception for a null node.
                try
                {
                    if (node != null && node.Attributes != null)
                    {
                        deviceIdentifierFromXml    = node.Attributes[XmlDefinitions.DeviceIdentifierAttributeName].Value;
                        amountOfSignaturesFromXml  = XmlConvert.ToInt32(node.Attributes[XmlDefinitions.AmountOfSignaturesAttributeName].Value);
                        return new SignaturesPerDeviceInfo
                        {
                            deviceIdentifier   = deviceIdentifierFromXml,
                            amountOfSignatures = amountOfSignaturesFromXml
                        };
                    }
                    else
                    {
                        throw new ArgumentException("No attributes given");
                    }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not parse Xml", ex);
                }
            }

            /// <summary>
            /// Serialize an instance of SignaturesPerDeviceInfo into an Xml node.
            /// </summary>
            /// <returns>Xml node</returns>
            public XmlElement ToXml()
            {
                XmlElement node;
                XmlAttribute attribute;

                // create the root element for this info
                XmlDocument xmlDocument = SafeXmlDocument.NewInstance(false);
                // The element is created in a new document but is not appended to it. The caller
                // gets an element owned by that document, and XmlDocument requires it to be
                // imported before it can be added to a different document.
                XmlElement rootElement = xmlDocument.CreateElement(XmlRootNode);
                node = rootElement;

                // device identifier attribute
                attribute = xmlDocument.CreateAttribute(XmlDefinitions.DeviceIdentifierAttributeName);
                attribute.Value = this.deviceIdentifier;
                node.Attributes.Append(attribute);

                // amount of signatures attribute
                attribute = xmlDocument.CreateAttribute(XmlDefinitions.AmountOfSignaturesAttributeName);
                // XmlConvert writes the count in culture-invariant form, matching
                // XmlConvert.ToInt32 in FromXml, so a value such as 1500 is written without group
                // separators and reads back as 1500.
                attribute.Value = XmlConvert.ToString(this.amountOfSignatures);
                node.Attributes.Append(attribute);

                // return root element
                return (XmlElement)node;
            }
            #endregion

            /// <summary>
            /// Two entries are equal when the identifiers match exactly (case-sensitive string
            /// Equals) and the counts are the same. A null argument gives false.
            /// </summary>
            public bool Equals(SignaturesPerDeviceInfo toCompare)
            {
                if (toCompare == null)
                {
                    return false;
                }
                else
                {
                    if (toCompare.deviceIdentifier.Equals(this.deviceIdentifier) &&
                        toCompare.amountOfSignatures == this.amountOfSignatures)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        #region XML constants
        public const string XmlRootNode = "StoreResult";
        #endregion

        /// <summary>
        /// ToString, ToXml and Equals all enumerate this array directly, so it must be assigned
        /// before any of them is called. FromXml always sets it, possibly to an empty array.
        /// </summary>
        public SignaturesPerDeviceInfo[] numberOfSignaturesPerDevice;

        #region ToString
        public override string ToString()
        {
            // Each entry's text is joined with ", " after a fixed prefix. For example, entries
            // (a,2) and (b,5) give "Storage Statistics { deviceIdentifier: a, amountOfSignatures:
            // 2, deviceIdentifier: b, amountOfSignatures: 5".
            List<string> content = new List<string>();

            foreach (var storeInfoElement in this.numberOfSignaturesPerDevice)
                content.Add(storeInfoElement.ToString());

            return "Storage Statistics { " + string.Join(", ", content.ToArray());
        }
        #endregion

        #region Serialize/Deserialize Xml
        /// <summary>
        /// Load from xml node of type StoreResult
        /// </summary>
        /// <param name="storeResultNode">Node to load the data from</param>
        public static StoreResult FromXml(XmlElement storeResultNode)
        {
            // Any failure while reading is rethrown as ArgumentException with the original
            // exception inside. Examples are a null storeResultNode, a missing identifier
            // attribute, or count text that XmlConvert.ToInt32 rejects.
            try
            {
                List<SignaturesPerDeviceInfo> readElements = new List<SignaturesPerDeviceInfo>();

                // GetElementsByTagName matches descendants at any depth, in document order, not
                // only direct children. So every element with the per-device tag anywhere under
                // storeResultNode becomes an entry, in that order.
                IEnumerator xmlStoreResultNodes = storeResultNode.GetElementsByTagName(XmlDefinitions.SignaturesPerDeviceInfoNodeName).GetEnumerator();
                XmlNode node;
                while (xmlStoreResultNodes.MoveNext())
                {
                    node = (XmlNode)xmlStoreResultNodes.Current;

                    // check for null
                    if (node == null)
                        continue;

                    // check if we have attributes
                    if (node.Attributes != null)
                    {
                        // The identifier comes from an attribute but the count comes from the
                        // element's inner text, the layout ToXml below writes. An element with
                        // identifier attribute d1 and text 7 becomes the entry (d1, 7).
                        string deviceIdentifierFromXml = node.Attributes[XmlDefinitions.DeviceIdentifierAttributeName].Value;
                        int amountOfSignaturesFromXml = XmlConvert.ToInt32(node.InnerText);

                        readElements.Add(new SignaturesPerDeviceInfo() {deviceIdentifier = deviceIdentifierFromXml, amountOfSignatures = amountOfSignaturesFromXml });
                    }
                }

                // When no matching element exists, the result holds an empty array rather than
                // null.
                return new StoreResult()
                {
                    numberOfSignaturesPerDevice = readElements.ToArray()
                };
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Could not parse xml", ex);
            }
        }

        /// <summary>
        /// Serialize an instance of StoreResult into an Xml node.
        /// </summary>
        /// <returns>Xml node</returns>
        public XmlElement ToXml()
        {
            XmlNode node;

            // create the root element for the report
            XmlDocument xmlDocument = SafeXmlDocument.NewInstance(false);
            XmlElement rootElement = xmlDocument.CreateElement(XmlRootNode);
            // Here the root is appended to its document, unlike in the nested ToXml. The returned
            // element's OwnerDocument therefore contains the whole report.
            xmlDocument.AppendChild(rootElement);

            // create store info nodes

            XmlAttribute attribute;
            foreach (var storeInfoElement in this.numberOfSignaturesPerDevice)
            {
                // Each entry becomes a child element with the identifier as an attribute and the
                // count as inner text, which is the form FromXml reads back.
                node = xmlDocument.CreateElement(XmlDefinitions.SignaturesPerDeviceInfoNodeName);

                // device identifier attribute
                attribute = xmlDocument.CreateAttribute(XmlDefinitions.DeviceIdentifierAttributeName);
                attribute.Value = storeInfoElement.deviceIdentifier;
                node.Attributes.Append(attribute);

                // amount of signatures as inner text
                node.InnerText = XmlConvert.ToString(storeInfoElement.amountOfSignatures);

                // assign this sub element to our report
                rootElement.AppendChild(node);
            }

            // return root element
            return rootElement;
        }
        #endregion

        public bool Equals(StoreResult toCompare)
        {
            if (toCompare == null)
            {
                return false;
            }

            // Equality ignores order. The lengths must match, then each entry here must have an
            // equal entry somewhere in the other array. For [(a,1),(b,2)] against [(b,2),(a,1)],
            // both lookups succeed and the result is true. Changing one count to 3 makes its
            // lookup fail, and the result is false.
            if (this.numberOfSignaturesPerDevice.Length != toCompare.numberOfSignaturesPerDevice.Length)
                return false;

            foreach (var storeInfoElement in this.numberOfSignaturesPerDevice)
            {
                bool foundInfoElement = false;
                foreach (var otherInfoElement in toCompare.numberOfSignaturesPerDevice)
                {
                    if (storeInfoElement.Equals(otherInfoElement))
                    {
                        foundInfoElement = true;
                        break;
                    }
                }

                if (!foundInfoElement)
                    return false;
            }

            return true;
        }
    }
}
