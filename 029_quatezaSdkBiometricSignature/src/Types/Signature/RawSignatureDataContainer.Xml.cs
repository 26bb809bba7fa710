using System;
using System.IO;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Xml;
// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Container to manage raw signature data
    /// </summary>
    [Serializable]
    public class RawSignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Xml root node of RawSignatureDataContainer as string
        /// </summary>
        public const string XmlRootNode = "RawSignatureDataContainer";

        /// <summary>
        /// Gets or sets the device information.
        /// </summary>
        /// <value>The device information.</value>
        public DeviceInformation DeviceInformation { get; set; }

        /// <summary>
        /// Gets or sets the signature packets.
        /// </summary>
        /// <value>The signature packets.</value>
        public RawSignaturePacket[] SignaturePackets { get; set; }

        /// <summary>
        /// Returns an XML Document representing this instance.
        /// </summary>
        /// <returns>An XML Document representing this instance.</returns>
        public XmlDocument ToXmlDocument()
        {
            // Both checks run before any output is written, so a container without device
            // information or packets never yields a partial document.
            if (DeviceInformation == null)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawNoDeviceInfo);
            }
            if (SignaturePackets == null || SignaturePackets.Length == 0)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawNoSignaturePackets);
            }

            // Packing runs first, so its own checks and any encoding failure happen before the
            // stream and writer are created.
            var packedSignature = PackSignature();

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    // The layout is the root element, then the device information XML, then a
                    // RawPackages element. LoadFromXmlDocument needs its PackMethod and Packages
                    // attributes to decode the text it holds.
                    xmlWriter.WriteStartElement(XmlRootNode);
                    // http://www.w3.org/TR/2000/REC-xml-20001006#dt-defattr
                    xmlWriter.WriteAttributeString("xmlns", "");
                    // WriteRaw inserts the device XML unescaped, as child markup. Escaped, it
                    // would become text that LoadFromXmlDocument could not find by tag name.
                    xmlWriter.WriteRaw(DeviceInformation.ToXmlDocument().OuterXml);
                    xmlWriter.WriteStartElement("RawPackages");
                    xmlWriter.WriteAttributeString("xmlns", "");
                    xmlWriter.WriteAttributeString("PackMethod", XmlConvert.ToString(packedSignature.PackingMethode));
                    xmlWriter.WriteAttributeString("Packages", XmlConvert.ToString(packedSignature.NrOfPackets));
                    // The Base64 text holds 27 bytes per packet, so on reading, Packages times 27
                    // must equal the decoded length.
                    xmlWriter.WriteString(packedSignature.SignatureAsString);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    // Flush moves the buffered output into the stream and the position is rewound
                    // before parsing. Without either step the parse would see missing or no bytes.
                    xmlWriter.Flush();
                    ms.Position = 0;
                    return SafeXmlDocument.FromStream(ms, false);
                }
            }
        }
        
        /// <summary>
        /// Loads the content of the object from XML.
        /// </summary>
        /// <param name="signatureDataContainerXml">The signature data container XML.</param>
        /// <exception cref="ArgumentException">Raised when invalid content is loaded.</exception>
        public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            var signatureDataContainer = signatureDataContainerXml.DocumentElement;

            if (signatureDataContainer.Name != XmlRootNode)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawWrongRootElement);
            }

            // A root with no children holds neither device information nor packets and is rejected
            // outright.
            if (signatureDataContainer.HasChildNodes)
            {
                //get device information
                try
                {
                    // GetElementsByTagName searches all descendants and the first match is taken.
                    // A missing element makes the indexer return null, and the exception that
                    // follows is wrapped below with the cause kept as inner exception.
                    var devInfo = DeviceInformation.FromXmlString(signatureDataContainer.GetElementsByTagName(DeviceInformation.XmlRootNode)[0].OuterXml);
                    // This is assigned only after parsing succeeds, so a failure leaves the
                    // earlier value in place.
                    DeviceInformation = devInfo;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(Sdk.Xyres.Message.BiometricCommonSignaturePackageInvalidDeviceInformation, ex);
                }
                //get signature itself
                try
                {
                    // If this part fails, DeviceInformation has already been replaced while
                    // SignaturePackets keeps its earlier value.
                    var rawSignatureElement = signatureDataContainer.GetElementsByTagName("RawPackages")[0];

                    var packMethod = XmlConvert.ToInt32(((XmlElement)rawSignatureElement).GetAttribute("PackMethod"));
                    var nrOfPackets = XmlConvert.ToInt32(((XmlElement)rawSignatureElement).GetAttribute("Packages"));
                    var signature = rawSignatureElement.InnerText.Trim();

                    SignaturePackets = UnPackSignature(signature, packMethod, nrOfPackets);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawInvalidSignatureData, ex);
                }
            }
            else
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawNoSignatureData);
            }
        }

        /// <summary>
        /// Loads the content of the object from XML.
        /// </summary>
        /// <param name="signatureDataContainerXmlString">The signature data container XML string.</param>
        public void LoadFromXmlString(string signatureDataContainerXmlString)
        {
            var dom = SafeXmlDocument.FromString(signatureDataContainerXmlString, false);
            LoadFromXmlDocument(dom);
        }

        /// <summary>
        /// Creates a new instance of the object from an XML string representation.
        /// </summary>
        /// <param name="signatureDataContainerXmlString">The signature data container XML string.</param>
        /// <returns>An new object.</returns>
        public static RawSignatureDataContainer FromXmlString(string signatureDataContainerXmlString)
        {
            var ret = new RawSignatureDataContainer();
            ret.LoadFromXmlString(signatureDataContainerXmlString);
            return ret;
        }

        /// <summary>
        /// Creates a new instance of the object from an XML document representation.
        /// </summary>
        /// <param name="signatureDataContainerXml">The signature data container XML.</param>
        /// <returns>An new object.</returns>
        public static RawSignatureDataContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            var ret = new RawSignatureDataContainer();
            ret.LoadFromXmlDocument(signatureDataContainerXml);
            return ret;
        }

        /// <summary>
        /// Converts the Signature Container to a Raw Signature Container
        /// </summary>
        /// <param name="signatureDataContainer">The signature data container.</param>
        /// <returns>New RawSignatureDataContainer</returns>
        public static RawSignatureDataContainer FromSignatureDataContainer(SignatureDataContainer signatureDataContainer)
        {
            // Each source packet yields one raw packet. Both timestamps take the single Time value
            // and BulkId is set to 0.
            var list = new System.Collections.Generic.List<RawSignaturePacket>();
            foreach (var s in signatureDataContainer.SignaturePackets)
            {
                list.Add(
                    new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = s.Time,
                        TimerTime = s.Time,
                        Pressure = s.Pressure,
                        X = s.X,
                        Y = s.Y
                    }
                    );
            }
            return new RawSignatureDataContainer
            {
                DeviceInformation = signatureDataContainer.DeviceInformation,
                SignaturePackets = list.ToArray()
            };
        }
        
        #region PackingMethodes

        /// <summary>
        /// Converts Nr. to the original nr.
        /// </summary>
        /// <param name="byte1">1. Byte</param>
        /// <param name="byte2">2. Byte</param>
        /// <param name="byte3">3. Byte</param>
        /// <param name="byte4">4. Byte</param>
        /// <param name="byte5">5. Byte</param>
        /// <param name="byte6">6. Byte</param>
        /// <param name="byte7">7. Byte</param>
        /// <param name="byte8">8. Byte</param>
        /// <returns>nr. as Long</returns>
        internal static long GetLongFromByteArray(byte byte1, byte byte2, byte byte3, byte byte4, byte byte5, byte byte6, byte byte7, byte byte8)
        {
            return ((long)((byte1 << 24) | (byte2 << 16) | (byte3 << 8) | byte4) << 32) | (uint)((byte5 << 24) | (byte6 << 16) | (byte7 << 8) | byte8);
        }
        /// <summary>
        /// Converts Nr. to original nr.
        /// </summary>
        /// <param name="byte1">1. Byte</param>
        /// <param name="byte2">2. Byte</param>
        /// <param name="byte3">3. Byte</param>
        /// <param name="byte4">4. Byte</param>
        /// <returns> orig Nr as Int</returns>
        internal static int GetIntFromByteArray(byte byte1, byte byte2, byte byte3, byte byte4)
        {
            // Big-endian, with byte1 the most significant. Example: 0x00, 0x00, 0x01, 0x02 gives
            // 258.
            return (((byte1 << 24) | (byte2 << 16)) | (byte3 << 8) | byte4);
        }

        /// <summary>
        /// Converts nr. to original nr.
        /// </summary>
        /// <param name="byte1">1. Byte</param>
        /// <param name="byte2">2. Byte</param>
        /// <returns>Orig nr as short</returns>
        internal static short GetShortFromByteArray(byte byte1, byte byte2)
        {
            // The cast keeps the 16 bits as a signed value, so 0xFF, 0xFF gives -1 and 0x01, 0x02
            // gives 258.
            return (short)((byte1 << 8) | byte2);
        }

        /// <summary>
        /// Unpacks the signature string and returns the specified amount of sig packets as packets
        /// </summary>
        /// <param name="base64Signature">Packed signature</param>
        /// <param name="packMethod">Packing Method</param>
        /// <param name="nrOfPackets">Number of packets packed</param>
        /// <returns>Sig packets</returns>
        internal static RawSignaturePacket[] UnPackSignature(string base64Signature, int packMethod, int nrOfPackets)
        {
            // Both checks run before decoding. A string that is not valid Base64 fails in
            // Convert.FromBase64String with FormatException instead.
            if (string.IsNullOrEmpty(base64Signature))
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawBase64SignatureDataIsNull);
            }
            if (nrOfPackets <= 0)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawSignatureMustContainAtLeastOnePacket);
            }
            var decSig = Convert.FromBase64String(base64Signature);
            var longs = new byte[8];
            var ints = new byte[4];
            var shorts = new byte[2];
            // Pack method 1 is the only layout handled; any other value ends at the exception
            // below.
            if (packMethod == 1)
            {
                // Each packet takes exactly 27 bytes, so 2 packets need 54 decoded bytes (72
                // Base64 characters). Any other length is rejected.
                if (nrOfPackets * 27 != decSig.Length)
                {
                    throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawNotAGoodSignature);
                }
                var list = new RawSignaturePacket[nrOfPackets];
                MemoryStream ms = new MemoryStream(decSig);

                // Field order per packet is X (4), Y (4), Pressure (2), BulkId (1), DeviceTime
                // (8), TimerTime (8), and it must match PackSignature. The length check guarantees
                // that each Read gets all the bytes it asks for.
                for (int i = 0; i < nrOfPackets; i++)
                {
                    var current = new RawSignaturePacket();
                    ms.Read(ints, 0, 4);
                    current.X = GetIntFromByteArray(ints[0], ints[1], ints[2], ints[3]);
                    ms.Read(ints, 0, 4);
                    current.Y = GetIntFromByteArray(ints[0], ints[1], ints[2], ints[3]);
                    ms.Read(shorts, 0, 2);
                    current.Pressure = GetShortFromByteArray(shorts[0], shorts[1]);
                    current.BulkId = (byte)ms.ReadByte();
                    ms.Read(longs, 0, 8);
                    current.DeviceTime = GetLongFromByteArray(longs[0], longs[1], longs[2], longs[3], longs[4], longs[5], longs[6], longs[7]);
                    ms.Read(longs, 0, 8);
                    current.TimerTime = GetLongFromByteArray(longs[0], longs[1], longs[2], longs[3], longs[4], longs[5], longs[6], longs[7]);


                    list[i] = current;
                }

                ms.Close();
                return list;
            }
            throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawUnknownPackMethod);
        }


        /// <summary>
        /// Converts Nr to binary
        /// </summary>
        /// <param name="nr">The number to convert.</param>
        /// <returns>The bytes of the number.</returns>
        internal byte[] GetByteArrayFromLong(long nr)
        {
            var b = new byte[8];
            b[0] = ((byte)((nr & ~0x00ffffffL) >> 56));
            b[1] = ((byte)((nr & 0x00ff000000000000L) >> 48));
            b[2] = ((byte)((nr & 0x0000ff0000000000L) >> 40));
            b[3] = ((byte)((nr & 0x000000ff00000000L) >> 32));
            b[4] = ((byte)((nr & 0xff000000) >> 24));
            b[5] = ((byte)((nr & 0x00ff0000) >> 16));
            b[6] = ((byte)((nr & 0x0000ff00) >> 8));
            b[7] = ((byte)nr);
            return b;
        }

        /// <summary>
        /// Converts Nr to binary
        /// </summary>
        /// <param name="nr">The number to convert.</param>
        /// <returns>The bytes of the number.</returns>
        internal byte[] GetByteArrayFromInt(int nr)
        {
            var b = new byte[4];
            // Big-endian, the inverse of GetIntFromByteArray: 258 gives 0x00, 0x00, 0x01, 0x02.
            // The uint mask widens the expression to long, so the shift also yields the top byte
            // for negative numbers.
            b[0] = ((byte)((nr & 0xff000000) >> 24));
            b[1] = ((byte)((nr & 0x00ff0000) >> 16));
            b[2] = ((byte)((nr & 0x0000ff00) >> 8));
            b[3] = ((byte)nr);
            return b;
        }

        /// <summary>
        /// Converts Nr to binary
        /// </summary>
        /// <param name="nr">The number to convert.</param>
        /// <returns>The bytes of the number.</returns>
        internal byte[] GetByteArrayFromShort(short nr)
        {
            var b = new byte[2];
            // Big-endian, the inverse of GetShortFromByteArray: -1 gives 0xFF, 0xFF.
            b[0] = ((byte)((nr & 0xff00) >> 8));
            b[1] = ((byte)nr);
            return b;
        }
        
        /// <summary>
        /// Packs the signature nicely together with the specified packing methode.
        /// </summary>
        /// <returns>Packed signature</returns>
        internal PackedSignatureData PackSignature()
        {

            // These are the same preconditions as in ToXmlDocument, checked here as well because
            // other code in the assembly can call this method directly.
            if (SignaturePackets == null || SignaturePackets.Length == 0)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureNoSignature);
            }
            if (DeviceInformation == null)
            {
                throw new ArgumentException(Sdk.Xyres.Message.BiometricSignatureRawNoDeviceInfo);
            }
            int nrOfPac = SignaturePackets.Length;
            var data = new PackedSignatureData
            {
                NrOfPackets = nrOfPac,
                PackingMethode = 1
            };
            PackedSignatureData ret = data;
            // The capacity is the exact output size of 27 bytes per packet, so the stream never
            // grows.
            using (var ms = new MemoryStream(nrOfPac * 27))
            {
                foreach (var current in SignaturePackets)
                {
                    // The write order must stay in step with the read order in UnPackSignature.
                    ms.Write(GetByteArrayFromInt(current.X), 0, 4);
                    ms.Write(GetByteArrayFromInt(current.Y), 0, 4);
                    ms.Write(GetByteArrayFromShort(current.Pressure), 0, 2);

                    ms.WriteByte(current.BulkId);

                    ms.Write(GetByteArrayFromLong(current.DeviceTime), 0, 8);
                    ms.Write(GetByteArrayFromLong(current.TimerTime), 0, 8);
                }
                // Base64 lets the binary block be stored as XML element text.
                ret.SignatureAsString = Convert.ToBase64String(ms.ToArray());
                return ret;
            }

        }
        #endregion PackingMethodes
    }
}
