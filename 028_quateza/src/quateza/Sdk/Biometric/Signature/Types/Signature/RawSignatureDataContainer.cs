/*
 * Holds the device information and raw pen samples of one captured signature, and converts them to
 * and from XML. Writing goes through BuildEncodedData, which packs each sample into a 27-byte
 * big-endian record and base64-encodes the whole run. ToXmlDocument then puts that text, with a
 * format version and a packet count, next to the device information XML. Reading runs the other
 * way: LoadFromXmlString and the static factories call LoadFromXmlDocument, which finds the device
 * information element and the packet element and passes the packet text to DecodePackets. The
 * field order in the encode and decode steps must match for data to round-trip.
 */
using quateza.Sdk.Biometric.Signature.Types.Device;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using quateza.Sdk;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    [Serializable()]
    public class RawSignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// LoadFromXmlDocument checks the document element against this name, so changing it stops
        /// XML written under the old name from loading.
        /// </summary>
        public const string XmlRootNode = "RawSignatureDataContainer";

        private DeviceInformation _mDeviceInformation;

        /// <summary>
        /// Device information like resolution of screen, serialnumber of device, size of digitalizer...
        /// </summary>
        public DeviceInformation DeviceInformation
        {
            get { return _mDeviceInformation; }
            set { _mDeviceInformation = value; }
        }

        private RawSignaturePacket[] _mSignaturePackets;

        /// <summary>
        /// Packets with sample of signature.
        /// At least X,Y,time and Pressure should be filled.
        /// </summary>
        public RawSignaturePacket[] SignaturePackets
        {
            get { return _mSignaturePackets; }
            set { _mSignaturePackets = value; }
        }

        /// <summary>
        /// Converts the instance to an xml representation in a XmlDocument.
        /// </summary>
        /// <returns>An XmlDocument containing the xml representation.</returns>
        public XmlDocument ToXmlDocument()
        {
            // These checks repeat those in BuildEncodedData and fail before any stream or writer
            // is created.
            if (DeviceInformation == null)
                throw new ArgumentException(
                    "No device information in signature data container available.");

            if ((SignaturePackets == null) || (SignaturePackets.Length == 0))
                throw new ArgumentException("No signature data in signature data container available.");

            // Count carries the format version (1), Code the number of packets, and Label the
            // base64 text; for 3 packets Label encodes 81 bytes.
            var packetData = BuildEncodedData();

            var memoryStream = new MemoryStream();
            var writer = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);

            try
            {
                writer.WriteStartElement(XmlRootNode);
                writer.WriteAttributeString("xmlns", DataLayoutConstants.XmlNsUrl);
                // The device information is inserted as raw text, so the writer neither escapes
                // nor checks it; it becomes a child of the root, where LoadFromXmlDocument looks
                // it up by element name.
                writer.WriteRaw(DeviceInformation.ToXmlDocument().OuterXml);
                writer.WriteStartElement(DataLayoutConstants.SignaturePacketXmlNode);
                writer.WriteAttributeString("xmlns", DataLayoutConstants.XmlNsUrl);
                // These two attributes are what LoadFromXmlDocument later passes to DecodePackets
                // as firstByte (version) and secondByte (packet count).
                writer.WriteAttributeString(DataLayoutConstants.PacketDataAttrFirstByte,
                        XmlConvert.ToString(packetData.Count));
                writer.WriteAttributeString(DataLayoutConstants.PacketDataAttrSecondByte,
                        XmlConvert.ToString(packetData.Code));
                writer.WriteString(packetData.Label);
                writer.WriteEndElement();
                writer.WriteEndElement();

                // The writer must be flushed before rewinding, or buffered output such as the end
                // tags would be missing from the stream that is parsed.
                writer.Flush();
                memoryStream.Position = 0;

                // The document is fully built from the stream here, before the finally block
                // disposes the writer and stream.
                return Utilities.Xml.SafeXmlDocument.FromStream(memoryStream, false);
            }
            finally
            {
                writer.Dispose();
                memoryStream.Dispose();
            }
        }

        /// <summary>
        /// Loads an instance from an xml representation.
        /// </summary>
        /// <param name="signatureDataContainerXml">The xml representation to load the instance from.</param>
        public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            DeviceInformation deviceInformation;

            var signatureDataContainerNode = signatureDataContainerXml.DocumentElement;
            // An empty document has a null DocumentElement, so this Name access then throws
            // NullReferenceException rather than an ArgumentException.
            if (signatureDataContainerNode.Name != XmlRootNode)
            {
                throw new ArgumentException("Wrong root node.");
            }
            if (signatureDataContainerNode.HasChildNodes)
            {
                try
                {
                    // GetElementsByTagName searches all descendants, so the first matching element
                    // anywhere under the root is used; if there is none, the indexer returns null,
                    // OuterXml throws, and the catch rethrows it as an ArgumentException.
                    deviceInformation =
                        DeviceInformation.FromXmlString(
                            ((XmlElement)signatureDataContainerNode).GetElementsByTagName(DataLayoutConstants.DeviceInformationXmlNode)[0].OuterXml);
                    // The device information is assigned before the packets are decoded, so if
                    // packet decoding then fails the instance holds the new device information
                    // alongside its previous packets.
                    DeviceInformation = deviceInformation;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not process the device information data of the signature data.", ex);
                }
                try
                {
                    var node = ((XmlElement)signatureDataContainerNode).GetElementsByTagName(DataLayoutConstants.SignaturePacketXmlNode)[0];
                    // A missing or non-numeric attribute makes XmlConvert.ToInt32 throw, which
                    // surfaces as the wrapped ArgumentException below.
                    var firstByte = XmlConvert.ToInt32(((XmlElement)node).GetAttribute(DataLayoutConstants.PacketDataAttrFirstByte));
                    var secondByte = XmlConvert.ToInt32(((XmlElement)node).GetAttribute(DataLayoutConstants.PacketDataAttrSecondByte));
                    // Trim removes whitespace around the base64 text, for example from indented
                    // XML.
                    var packetDataValue = node.InnerText.Trim();

                    SignaturePackets = DecodePackets(packetDataValue, firstByte, secondByte);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not process the signature data.", ex);
                }
            }
            else
            {
                throw new ArgumentException("No content contained.");
            }
        }

        /// <summary>
        /// Loads an instance from an xml representation.
        /// </summary>
        /// <param name="signatureDataContainerXmlString">The xml representation to load the instance from.</param>
        public void LoadFromXmlString(string signatureDataContainerXmlString)
        {
            // The string is parsed with the same SafeXmlDocument helper that ToXmlDocument uses to
            // read back its own output.
            var xmlDocument = Utilities.Xml.SafeXmlDocument.FromString(signatureDataContainerXmlString, false);
            LoadFromXmlDocument(xmlDocument);
        }

        /// <summary>
        /// Loads an instance from an xml representation.
        /// </summary>
        /// <param name="signatureDataContainerXmlString">The xml representation to load the instance from.</param>
        /// <returns>The loaded signature data container.</returns>
        public static RawSignatureDataContainer FromXmlString(string signatureDataContainerXmlString)
        {
            var container = new RawSignatureDataContainer();
            container.LoadFromXmlString(signatureDataContainerXmlString);
            return container;
        }

        /// <summary>
        /// Loads an instance from an xml representation.
        /// </summary>
        /// <param name="signatureDataContainerXml">The xml representation to load the instance from.</param>
        /// <returns>The loaded signature data container.</returns>
        public static RawSignatureDataContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            var container = new RawSignatureDataContainer();
            container.LoadFromXmlDocument(signatureDataContainerXml);
            return container;
        }

        /// <summary>
        /// Creates a RawSignatureDataContainer instance from a SignatureDataContainer instance
        /// </summary>
        /// <param name="signatureDataContainer">The SignatureDataContainer instance to create the RawSignatureDataContainer instance from.</param>
        /// <returns>A RawSignatureDataContainer instance.</returns>
        public static RawSignatureDataContainer FromSignatureDataContainer(SignatureDataContainer signatureDataContainer)
        {
            // Each sample's single Time goes into both DeviceTime and TimerTime, so
            // RawSignaturePacket.ToSignaturePacket returns the same time for either choice of
            // useDeviceTime; BulkId is always 0.
            var signaturePackets = new List<RawSignaturePacket>();
            foreach (var packet in signatureDataContainer.SignaturePackets)
            {
                signaturePackets.Add(
                    new RawSignaturePacket
                    {
                        BulkId = 0,
                        DeviceTime = packet.Time,
                        TimerTime = packet.Time,
                        Pressure = packet.Pressure,
                        X = packet.X,
                        Y = packet.Y
                    });
            }
            return new RawSignatureDataContainer
            {
                DeviceInformation = signatureDataContainer.DeviceInformation,
                SignaturePackets = signaturePackets.ToArray()
            };
        }

        /// <summary>
        /// The lower half is cast to uint so that a fifth byte of 0x80 or more does not sign-extend
        /// over the upper 32 bits when it is ORed into the long.
        /// </summary>
        internal static long DecodeTimestamp(byte first, byte second, byte third, byte fourth, byte fifth, byte sixth, byte seventh, byte eighth)
        {
            // The first four bytes are the upper half and the last four the lower half. For
            // example, bytes 0,0,0,0,0,0,1,2 give 258.
            return ((long)((first << 24) | (second << 16) | (third << 8) | fourth) << 32) | (uint)(fifth << 24 | sixth << 16 | seventh << 8 | eighth);
        }

        /// <summary>
        /// Reads four bytes big-endian; a leading byte of 0x80 or more gives a negative value, e.g.
        /// FF FF FF FE gives -2, which is what EncodeCoordinate writes for -2.
        /// </summary>
        internal static int DecodeCoordinate(byte first, byte second, byte third, byte fourth)
        {
            return (first << 24) | (second << 16) | (third << 8) | fourth;
        }

        /// <summary>
        /// Reads two bytes big-endian and narrows to Int16, so FF FF gives -1, matching
        /// EncodePressure.
        /// </summary>
        internal static Int16 DecodePressure(byte first, byte second)
        {
            return (Int16)((first << 8) | second);
        }

        internal static RawSignaturePacket[] DecodePackets(string signaturePackets, int firstByte, int secondByte)
        {
            if (string.IsNullOrEmpty(signaturePackets))
                throw new ArgumentException("Signature packet string is empty");

            // secondByte is the packet count and must be at least 1.
            if (secondByte <= 0)
                throw new ArgumentException("Number of signature packets is less than 1.");

            var longBytes = new byte[8];
            var intBytes = new byte[4];
            var shortBytes = new byte[2];

            // Text that is not valid base64 makes this throw FormatException, which
            // LoadFromXmlDocument wraps in an ArgumentException.
            var packetData = Convert.FromBase64String(signaturePackets);

            // firstByte is the format version; only 1 is accepted, the value BuildEncodedData
            // writes.
            if (firstByte != 1)
                throw new ArgumentException("Signature packet format version is wrong.");
            // Each record is 27 bytes: X 4, Y 4, pressure 2, BulkId 1, device time 8, timer time
            // 8. For 3 packets the decoded data must be exactly 81 bytes, which guarantees that
            // every Read in the loop finds its full count of bytes.
            if (secondByte * 27 != packetData.Length)
                throw new ArgumentException("Number of signature packets doesn't match data size.");

            var packets = new RawSignaturePacket[secondByte];
            var packetStream = new MemoryStream(packetData);
            // Fields are read in the same order BuildEncodedData writes them, and the scratch
            // buffers are reused for every record.
            for (var i = 0; i < secondByte; i++)
            {
                var packet = new RawSignaturePacket();
                packetStream.Read(intBytes, 0, 4);
                packet.X = DecodeCoordinate(intBytes[0], intBytes[1], intBytes[2], intBytes[3]);
                packetStream.Read(intBytes, 0, 4);
                packet.Y = DecodeCoordinate(intBytes[0], intBytes[1], intBytes[2], intBytes[3]);
                packetStream.Read(shortBytes, 0, 2);
                packet.Pressure = DecodePressure(shortBytes[0], shortBytes[1]);
                packet.BulkId = (byte)packetStream.ReadByte();
                packetStream.Read(longBytes, 0, 8);
                packet.DeviceTime = DecodeTimestamp(longBytes[0], longBytes[1], longBytes[2], longBytes[3], longBytes[4], longBytes[5], longBytes[6], longBytes[7]);
                packetStream.Read(longBytes, 0, 8);
                packet.TimerTime = DecodeTimestamp(longBytes[0], longBytes[1], longBytes[2], longBytes[3], longBytes[4], longBytes[5], longBytes[6], longBytes[7]);
                packets[i] = packet;
            }
            packetStream.Close();
            return packets;
        }

        /// <summary>
        /// Writes the value big-endian, most significant byte first: 258 becomes 0,0,0,0,0,0,1,2,
        /// which DecodeTimestamp turns back into 258. The first byte needs no mask because the byte
        /// cast keeps only the low eight bits after the shift.
        /// </summary>
        internal byte[] EncodeTimestamp(long value)
        {
            var bytes = new byte[8];
            bytes[0] = (byte)(value >> 56);
            bytes[1] = (byte)((value & 0xFF000000000000L) >> 48);
            bytes[2] = (byte)((value & 0xFF0000000000L) >> 40);
            bytes[3] = (byte)((value & 0xFF00000000L) >> 32);
            bytes[4] = (byte)((value & 0xFF000000) >> 24);
            bytes[5] = (byte)((value & 0xFF0000) >> 16);
            bytes[6] = (byte)((value & 0xFF00) >> 8);
            bytes[7] = (byte)(value);
            return bytes;
        }

        internal byte[] EncodeCoordinate(int value)
        {
            var bytes = new byte[4];
            // 0xFF000000 is a uint literal, so this AND is done in long; a negative value still
            // yields its two's-complement bytes, e.g. -2 gives FF FF FF FE.
            bytes[0] = (byte)((value & 0xFF000000) >> 24);
            bytes[1] = (byte)((value & 0xFF0000) >> 16);
            bytes[2] = (byte)((value & 0xFF00) >> 8);
            bytes[3] = (byte)(value);
            return bytes;
        }

        internal byte[] EncodePressure(Int16 value)
        {
            var bytes = new byte[2];
            // Writes the high byte then the low byte, so -1 gives FF FF and 258 gives 01 02.
            bytes[0] = (byte)((value & 0xFF00) >> 8);
            bytes[1] = (byte)(value);
            return bytes;
        }

        internal SessionInfo BuildEncodedData()
        {
            if (SignaturePackets == null || SignaturePackets.Length == 0)
                throw new ArgumentException("No signature data.");
            if (DeviceInformation == null)
                throw new ArgumentException("No device information.");

            var packetData = new SessionInfo();
            // Count is the format version that DecodePackets requires to be 1.
            packetData.Count = 1;

            var packetCount = SignaturePackets.Length;
            // The capacity is preset to the exact encoded size of 27 bytes per packet, so the
            // stream never grows while writing.
            var packetStream = new MemoryStream(packetCount * 27);
            try
            {
                foreach (var packet in SignaturePackets)
                {
                    // The write order here defines the record layout that DecodePackets reads
                    // back.
                    packetStream.Write(EncodeCoordinate(packet.X), 0, 4);
                    packetStream.Write(EncodeCoordinate(packet.Y), 0, 4);
                    packetStream.Write(EncodePressure(packet.Pressure), 0, 2);
                    packetStream.WriteByte(packet.BulkId);
                    packetStream.Write(EncodeTimestamp(packet.DeviceTime), 0, 8);
                    packetStream.Write(EncodeTimestamp(packet.TimerTime), 0, 8);
                }
                // ToArray returns only the bytes written, so the base64 text covers exactly
                // packetCount × 27 bytes.
                packetData.Label = Convert.ToBase64String(packetStream.ToArray());
            }
            finally
            {
                packetStream.Dispose();
            }

            // Code carries the packet count, which ToXmlDocument writes as the second attribute
            // and DecodePackets checks against the decoded data length.
            packetData.Code = packetCount;
            return packetData;
        }
    }
}
