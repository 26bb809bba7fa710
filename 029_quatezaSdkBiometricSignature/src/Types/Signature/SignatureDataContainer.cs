/*
 * Holds one captured handwritten signature (a device description, the pen packets, an optional
 * binding and an arbitrary Tag object) and converts it between several forms. ToXmlDocument packs
 * the packets into one of three big-endian binary record layouts, Base64-encodes them and wraps
 * them with the device and binding XML. LoadFromXmlDocument reverses this through UnPackSignature.
 * The ISO/IEC 19794 methods map packets and device ranges to and from channel descriptions and
 * sample points in the 2007 and 2014 formats. Encrypt serializes the XML, encrypts it under a
 * fresh AES key and wraps that key plus its IV with an RSA certificate; Decrypt and
 * DecryptSymmetric undo this and reload through FromXmlString.
 */
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Xml;
    using quateza.Sdk.Biometric.Signature.Exceptions;
    using quateza.Sdk.Biometric.Signature.Types.Binding;
    using quateza.Sdk.Biometric.Signature.Types.Device;
    using quateza.Sdk.Biometric.Signature.Types.IsoIec19794;
    using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common;
    using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2007;
    using quateza.Sdk.Biometric.Signature.Types.IsoIec19794.v2014;
    using quateza.Sdk.Certificate;
    using quateza.Sdk.Crypto.Utilities;
    using quateza.Sdk.Crypto.Utilities.AsymmetricSigners;
    using quateza.Sdk.Utilities;
    using quateza.Sdk.Utilities.Conversion;
    using quateza.Sdk.Utilities.Extensions;
    using quateza.Sdk.Utilities.Xml;

    /// <summary>
    /// Mutable container whose state is the four fields below plus the padding flag. The
    /// conversions read DeviceInformation and SignaturePackets through their properties, so both
    /// must be assigned before serializing, packing, encrypting, exporting to ISO or computing the
    /// physical size.
    /// </summary>
    [Serializable]
    public class SignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Name of the root element that ToXmlDocument writes. LoadFromXmlDocument rejects any
        /// document whose root element has a different name, so both sides must use this constant.
        /// </summary>
        public const string XmlRootNode = "SignatureDataContainer";

        /// <summary>
        /// Describes the capture device: its signature area in device units, its physical size and
        /// unit, and which axes it supports. It drives all scaling and the choice of packing
        /// layout.
        /// </summary>
        private DeviceInformation deviceInformation;

        /// <summary>
        /// Pen samples in capture order. PackSignature writes them in array order and
        /// UnPackSignature restores that order. PackSignature also reads the last element's Time to
        /// choose the layout.
        /// </summary>
        private SignaturePacket[] signaturePackets;

        /// <summary>
        /// Optional. ToXmlDocument writes it, inside its own wrapper element, only when it is
        /// non-null.
        /// </summary>
        private IBinding binding;

        /// <summary>
        /// Caller-owned object that is never written to XML. Only the copy constructor carries it
        /// over, and it does so by plain assignment.
        /// </summary>
        private object tag;

        /// <summary>
        /// Copies another container by round-tripping it through XML, so the packets and device
        /// data are rebuilt from their serialized form rather than shared. A null source leaves an
        /// empty container.
        /// </summary>
        public SignatureDataContainer(SignatureDataContainer signatureDataContainer) : this()
        {
            if (signatureDataContainer != null)
            {
                // ToXmlDocument throws unless the source has DeviceInformation and at least one
                // packet, so only complete containers can be copied.
                // BiometricEncryptionUseOaepPadding is not part of the XML, so the copy keeps the
                // configuration default set by the field initializer, not the source's value.
                this.LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());
                // Tag is assigned after loading, so the copy refers to the same Tag object as the
                // source.
                this.Tag = signatureDataContainer.Tag;
            }
        }

        /// <summary>
        /// Read from SdkConfiguration each time an instance is created. Encrypt reads it to choose
        /// between OAEP and PKCS#1 v1.5 for wrapping the session key, and records that choice in
        /// the encrypted container.
        /// </summary>
        private bool biometricEncryptionUseOaepPadding = SdkConfiguration.BiometricEncryptionUseOaepPadding;

        public SignatureDataContainer()
        : base()
        {
        }

        public DeviceInformation DeviceInformation
        {
            get
            {
                return this.deviceInformation;
            }

            set
            {
                deviceInformation = value;
            }
        }

        public SignaturePacket[] SignaturePackets
        {
            get
            {
                return this.signaturePackets;
            }

            set
            {
                signaturePackets = value;
            }
        }

        public IBinding Binding
        {
            get
            {
                return this.binding;
            }

            set
            {
                binding = value;
            }
        }

        public object Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                tag = value;
            }
        }

        public bool BiometricEncryptionUseOaepPadding
        {
            get
            {
                return this.biometricEncryptionUseOaepPadding;
            }

            set
            {
                biometricEncryptionUseOaepPadding = value;
            }
        }

        /// <summary>
        /// Maps the bounding box of the packets from device units onto the pad's physical size,
        /// using the ratio of the box to the device SignatureArea. Example: area width 2000,
        /// physical width 150 and box width 500 give a physical width of 500 / 2000 * 150 = 37.5,
        /// in the device's metric unit.
        /// </summary>
        public SignatureRealSize SignatureRealSize
        {
            get
            {
                // Without device information there is no scale, and without packets there is no
                // box to measure. Either case throws InvalidOperationException before any
                // arithmetic runs.
                if (this.DeviceInformation == null)
                {
                    throw new InvalidOperationException("GET_SIGNATURE_PHYSICAL_SIZE_REQUIRES_DEVICE_INFORMATION");
                }

                if (this.SignaturePackets == null || this.SignaturePackets.Length == 0)
                {
                    throw new InvalidOperationException("GET_SIGNATURE_PHYSICAL_SIZE_REQUIRES_PACKETS");
                }

                // Bounding box computed from the packets as a SignatureArea, so it can be divided
                // by DeviceInformation.SignatureArea axis by axis.
                var signatureSize = SignatureArea.FromSignaturePackets(this.SignaturePackets);

                // Position offsets are measured from the area's Left and Bottom edges and scaled
                // the same way. With area Left 100, box Left 600, width 2000 and physical width
                // 150, X is (600 - 100) / 2000 * 150 = 37.5. The divisions are in double, so a
                // zero-width or zero-height area yields infinity or NaN rather than an exception.
                var signRealSize = new SignatureRealSize
                {
                    MetricUnit = this.DeviceInformation.PhysicalSizeMetricUnit,

                    // Scale signature to physical size of sign pad
                    PhysicalSize =

                            new SizeF(
                                (float)
                                ((signatureSize.Width / (double)this.DeviceInformation.SignatureArea.Width) *
                                 this.DeviceInformation.PhysicalSizeInMetricUnit.Width),
                                (float)
                                ((signatureSize.Height / (double)this.DeviceInformation.SignatureArea.Height) *
                                 this.DeviceInformation.PhysicalSizeInMetricUnit.Height)),

                    // Calculate position 
                    PhysicalPosition = new PointF(
                        (float)((signatureSize.Left - this.DeviceInformation.SignatureArea.Left) / (double)this.DeviceInformation.SignatureArea.Width * this.DeviceInformation.PhysicalSizeInMetricUnit.Width),
                        (float)((signatureSize.Bottom - this.DeviceInformation.SignatureArea.Bottom) / (double)this.DeviceInformation.SignatureArea.Height * this.DeviceInformation.PhysicalSizeInMetricUnit.Height)),

                    DevicePhysicalSize = new SizeF(
                        this.DeviceInformation.PhysicalSizeInMetricUnit.Width, this.DeviceInformation.PhysicalSizeInMetricUnit.Height),
                };

                return signRealSize;
            }
        }

        /// <summary>
        /// Builds the container XML in memory: the root element, the device information XML, the
        /// optional wrapped binding, and then a SignatureData element. That element holds the
        /// Base64 packet data, with the packing method and packet count as attributes;
        /// LoadFromXmlDocument needs both attributes to unpack the data.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            // Validation comes before PackSignature, which indexes the last packet to choose a
            // layout. An empty array would leave nothing to encode.
            if (this.DeviceInformation == null)
            {
                throw new ArgumentNullException("deviceInformation", "DEVICE_INFORMATION_REQUIRED");
            }

            if (this.SignaturePackets == null || this.SignaturePackets.Length == 0)
            {
                throw new ArgumentException("AT_LEAST_1_SIGNATURE_PACKET_REQUIRED");
            }

            // Packing packets
            PackedSignatureData packedSignatureData = this.PackSignature();

            // WriteRaw below inserts the device and binding XML unescaped, as ready-made markup,
            // so those documents must serialize to well-formed elements or the final parse fails.
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    // Write root element
                    writer.WriteStartElement(XmlRootNode);

                    // Write device information 
                    writer.WriteRaw(this.DeviceInformation.ToXmlDocument().OuterXml);

                    // Write binding
                    if (this.Binding != null)
                    {
                        // The binding XML is nested inside an element named
                        // BindingParser.RootNodeName. LoadFromXmlDocument looks for that wrapper
                        // as a direct child of the root and hands its first child to
                        // BindingParser.
                        writer.WriteStartElement(BindingParser.RootNodeName);
                        writer.WriteRaw(this.Binding.ToXmlDocument().OuterXml);
                        writer.WriteEndElement();
                    }

                    // Signature data element
                    writer.WriteStartElement("SignatureData");
                    // XmlConvert writes both numbers in culture-invariant form, matching the
                    // XmlConvert.ToInt32 calls that read them back. PackingMethode is the
                    // PackingMode code chosen by PackSignature.
                    writer.WriteAttributeString("packingMethod", XmlConvert.ToString(packedSignatureData.PackingMethode));
                    writer.WriteAttributeString("numberOfPackets", XmlConvert.ToString(packedSignatureData.NrOfPackets));
                    writer.WriteString(packedSignatureData.SignatureAsString);
                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    // Flush pushes the writer's buffered output into the stream before it is
                    // rewound to position 0; otherwise the parser would see a truncated or empty
                    // stream. The document is parsed while the writer and stream are still open.
                    writer.Flush();
                    stream.Position = 0;
                    return SafeXmlDocument.FromStream(stream);
                }
            }
        }

        /// <summary>
        /// Delegates to a SignatureComplexityCheck built over this instance; the meaning of level
        /// is defined there.
        /// </summary>
        public bool IsComplex(int level)
        {
            return new SignatureComplexityCheck(this).IsComplex(level);
        }

        /// <summary>
        /// Builds a 2007 full-format record from the device description and packets.
        /// DeviceInformation and SignaturePackets must already be set, because nothing here checks
        /// them. X and Y receive a scaling value in units per meter and rescaled integer
        /// coordinates, with both kept within the 16-bit range; F, T and Z keep their captured
        /// values.
        /// </summary>
        public IsoIec19794v2007Signature ToIsoIec19794v2007FullFormat()
        {
            var signature = new IsoIec19794v2007Signature();

            // Set channel information
            signature.Channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>();

            // Set samples
            signature.Body = new IsoIec19794v2007Body();
            signature.Body.SamplePoints = new List<IsoIec19794SamplePoint>();

            // Set signature area (takes max. short.MaxValue (32767)
            int w = Math.Min(short.MaxValue, this.DeviceInformation.SignatureArea.Width);
            int h = Math.Min(short.MaxValue, this.DeviceInformation.SignatureArea.Height);

            // Calculate scaling for on-device signature size (DEVICE-PIXEL) in regard of iso coordinate space (APP-PIXEL) 
            double deviceToIsoScalingX = w / (double)this.DeviceInformation.SignatureArea.Width;
            double deviceToIsoScalingY = h / (double)this.DeviceInformation.SignatureArea.Height;

            // Calculate scaling for device signature size in physical space (m)
            double x = Math.Ceiling((double)w /
                IsoIec19794UnitConverter.ToMeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Width, this.DeviceInformation.PhysicalSizeMetricUnit));
            double y = Math.Ceiling((double)h /
                IsoIec19794UnitConverter.ToMeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Height, this.DeviceInformation.PhysicalSizeMetricUnit));

            // Ensure not above 2^15
            double scalingForMeterX;
            double scalingForMeterY;

            // When the per-meter value exceeds 32767, the coordinates are scaled down by the
            // excess and the value is clamped. Example: w = 32767 over 0.5 m gives 65534, so the
            // factor is multiplied by 32767 / 65534 = 0.5 and x becomes 32767.
            if (x > short.MaxValue)
            {
                scalingForMeterX = (short.MaxValue / (double)x) * deviceToIsoScalingX;
                x = short.MaxValue;
            }
            else
            {
                scalingForMeterX = deviceToIsoScalingX;
            }

            // Applies the same clamp to the vertical axis, independently of X, so the two axes can
            // end up with different factors.
            if (y > short.MaxValue)
            {
                scalingForMeterY = (short.MaxValue / (double)y) * deviceToIsoScalingY;
                y = short.MaxValue;
            }
            else
            {
                scalingForMeterY = deviceToIsoScalingY;
            }

          // X-Channel
          //----------

            signature.Channels.Add(IsoIec19794Channel.X, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.X,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });

            // Replaces the empty attribute dictionary that was just added. Minimum and Maximum are
            // the area's Left and Right edges multiplied by the same factor that is later applied
            // to every packet X, so the range and the samples share one coordinate space.
            signature.Channels[IsoIec19794Channel.X].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, x  },
                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Left * scalingForMeterX },
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Right * scalingForMeterX }
            };

          // Y-Channel
          //----------

            signature.Channels.Add(IsoIec19794Channel.Y, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.Y,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });

            // Y takes the area's Bottom as its Minimum and Top as its Maximum, the same edges the
            // FromIso readers turn back into the area origin and height.
            signature.Channels[IsoIec19794Channel.Y].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, y },
                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Bottom * scalingForMeterY },
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Top * scalingForMeterY }
            };

         // Z-Channel
         //------------------

            if (this.DeviceInformation.zAxis.Supported)
            {
                signature.Channels.Add(IsoIec19794Channel.Z, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.Z,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });

                signature.Channels[IsoIec19794Channel.Z].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                {
                    { IsoIec19794ChannelAttribute.ScalingValue, 1 },
                    { IsoIec19794ChannelAttribute.Minimum, (double)this.DeviceInformation.zAxis.Minimum },
                    { IsoIec19794ChannelAttribute.Maximum, (double)this.DeviceInformation.zAxis.Maximum }
                };
            }

          // Pressure-Channel
          //-----------------

            signature.Channels.Add(IsoIec19794Channel.F, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.F,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // Pressure is always described, with the device range left unscaled, even when the
            // device does not report pressure support.
            signature.Channels[IsoIec19794Channel.F].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, 1 },
                { IsoIec19794ChannelAttribute.Minimum, (double)this.DeviceInformation.Pressure.Minimum },
                { IsoIec19794ChannelAttribute.Maximum, (double)this.DeviceInformation.Pressure.Maximum }
            };

          // Time-Channel
          //-----------------

            if (this.DeviceInformation.Time.Supported)
            {
                signature.Channels.Add(IsoIec19794Channel.T, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.T,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });
                // A scaling value of 1000 pairs with the readers, which turn T into packet time by
                // dividing by this value and multiplying by 1000. Times therefore round-trip
                // unchanged: T = 250 gives 250 / 1000 * 1000 = 250.
                signature.Channels[IsoIec19794Channel.T].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                {
                    { IsoIec19794ChannelAttribute.ScalingValue, 1000 }
                };
            }

            // Add packets to signature
            foreach (var packet in this.SignaturePackets)
            {
                // Coordinates are multiplied by the axis factor and then truncated toward zero by
                // the int cast. With a factor of about 0.819, X = 1001 becomes 819.
                var isoSamplePoint = new IsoIec19794SamplePoint()
                {
                    Properties = new Dictionary<IsoIec19794Channel, int>()
                    {
                        { IsoIec19794Channel.X, (int)(packet.X * scalingForMeterX) },
                        { IsoIec19794Channel.Y, (int)(packet.Y * scalingForMeterY) },
                        { IsoIec19794Channel.F, packet.Pressure },
                        { IsoIec19794Channel.T, packet.Time }
                    }
                };

                if (this.DeviceInformation.zAxis.Supported)
                {
                    isoSamplePoint.Properties.Add(IsoIec19794Channel.Z, packet.Z);
                }

                signature.Body.SamplePoints.Add(isoSamplePoint);
            }

            return signature;
        }

        /// <summary>
        /// Uses the same mapping as the 2007 export, with three differences. X and Y scaling values
        /// are in units per millimeter, and the time channel is always described. The result is a
        /// 2014 signature wrapping a single body.
        /// </summary>
        public IsoIec19794v2014Signature ToIsoIec19794v2014FullFormat()
        {
            // Quality blocks and extended data are set to empty collections rather than left null,
            // so the body is complete even though nothing here fills them.
            var body = new IsoIec19794v2014Body();

            // Set channel information
            body.Channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>();

            // Set quality blocks
            body.QualityBlocks = new List<byte[]>();

            // Set samples
            body.SamplePoints = new List<IsoIec19794SamplePoint>();

            // Set extendedData
            body.ExtendedData = new byte[0];

            // Set signature area (takes max short.MaxValue (2^15))
            int w = Math.Min(short.MaxValue, this.DeviceInformation.SignatureArea.Width);
            int h = Math.Min(short.MaxValue, this.DeviceInformation.SignatureArea.Height);

            // Calculate scaling for on-device signature size (DEVICE-PIXEL) in regard of iso coordinate space (APP-PIXEL) 
            double deviceToIsoScalingX = w / (double)this.DeviceInformation.SignatureArea.Width;
            double deviceToIsoScalingY = h / (double)this.DeviceInformation.SignatureArea.Height;

            // Calculate scaling for device signature size in physical space (mm)
            double x = Math.Ceiling((double)w / IsoIec19794UnitConverter.ToMillimeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Width, this.DeviceInformation.PhysicalSizeMetricUnit));

            // Example: w = 1000 over a width that converts to 100 mm gives x = 10 units per mm.
            // Coordinates are rescaled only when that value exceeds 32767.
            double scalingForDeviceMillimeterX;
            double scalingForDeviceMillimeterY;

            // Ensure not above 2^15
            if (x > short.MaxValue)
            {
                // Same clamp as in the 2007 export. X is finished before Y's per-millimeter value
                // is computed, but the two axes do not affect each other.
                scalingForDeviceMillimeterX = (short.MaxValue / (double)x) * deviceToIsoScalingX;
                x = short.MaxValue;
            }
            else
            {
                scalingForDeviceMillimeterX = deviceToIsoScalingX;
            }

            // Calculate scaling for device signature size in physical space (mm)
            double y = Math.Ceiling((double)h / IsoIec19794UnitConverter.ToMillimeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Height, this.DeviceInformation.PhysicalSizeMetricUnit));

            // Ensure not above 2^15
            if (y > short.MaxValue)
            {
                scalingForDeviceMillimeterY = (short.MaxValue / (double)y) * deviceToIsoScalingY;
                y = short.MaxValue;
            }
            else
            {
                scalingForDeviceMillimeterY = deviceToIsoScalingY;
            }

          // X-Channel
          //----------

            body.Channels.Add(IsoIec19794Channel.X, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.X,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // The channel ranges are the area edges multiplied by the axis factors, exactly as in
            // the 2007 export, so the sample coordinates below share the same space.
            body.Channels[IsoIec19794Channel.X].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, x  },
                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Left * scalingForDeviceMillimeterX },
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Right * scalingForDeviceMillimeterX }
            };

          // Y-Channel
          //----------

            body.Channels.Add(IsoIec19794Channel.Y, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.Y,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            body.Channels[IsoIec19794Channel.Y].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, y },
                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Bottom * scalingForDeviceMillimeterY },
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Top * scalingForDeviceMillimeterY }
            };

         // Z-Channel
         //------------------

            if (this.DeviceInformation.zAxis.Supported)
            {
                body.Channels.Add(IsoIec19794Channel.Z, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.Z,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });
                // Z keeps a scaling value of 1 and the raw device range, matching the unscaled Z
                // values copied into the samples.
                body.Channels[IsoIec19794Channel.Z].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                {
                    { IsoIec19794ChannelAttribute.ScalingValue, 1 },
                    { IsoIec19794ChannelAttribute.Minimum, (double)this.DeviceInformation.zAxis.Minimum },
                    { IsoIec19794ChannelAttribute.Maximum, (double)this.DeviceInformation.zAxis.Maximum }
                };
            }

          // Pressure-Channel
          //-----------------

            body.Channels.Add(IsoIec19794Channel.F, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.F,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            body.Channels[IsoIec19794Channel.F].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, 1 },
                { IsoIec19794ChannelAttribute.Minimum, (double)this.DeviceInformation.Pressure.Minimum },
                { IsoIec19794ChannelAttribute.Maximum, (double)this.DeviceInformation.Pressure.Maximum }
            };

          // Time-Channel
          //-----------------

            body.Channels.Add(IsoIec19794Channel.T, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.T,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // Unlike the 2007 export, T is described whether or not the device supports time, so
            // every sample's T value has a matching channel entry.
            body.Channels[IsoIec19794Channel.T].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            {
                { IsoIec19794ChannelAttribute.ScalingValue, 1000 }
            };

            // Add packets to signature
            foreach (var packet in this.SignaturePackets)
            {
                // Applies the same truncating scale as the 2007 export. F and T are copied as
                // captured, and Z is added only for devices that support it.
                var isoSamplePoint = new IsoIec19794SamplePoint()
                {
                    Properties = new Dictionary<IsoIec19794Channel, int>()
                    {
                        { IsoIec19794Channel.X, (int)(packet.X * scalingForDeviceMillimeterX) },
                        { IsoIec19794Channel.Y, (int)(packet.Y * scalingForDeviceMillimeterY) },
                        { IsoIec19794Channel.F, packet.Pressure },
                        { IsoIec19794Channel.T, packet.Time }
                    }
                };

                if (this.DeviceInformation.zAxis.Supported)
                {
                    isoSamplePoint.Properties.Add(IsoIec19794Channel.Z, packet.Z);
                }
                
                body.SamplePoints.Add(isoSamplePoint);
            }

            // Returns a single-body signature, which is the shape
            // FromIsoIec19794v2014FullFormat(IsoIec19794v2014Signature, ...) requires when reading
            // it back.
            return new IsoIec19794v2014Signature()
            {
                Body = new List<IsoIec19794v2014Body>()
                {
                    body
                }
            };
        }

        /// <summary>
        /// Creates a <see cref="SignatureDataContainer"/> from a full <see cref="IsoIec19794v2007Signature"/>.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="capturingComponentInformation">The capturing component information.</param>
        /// <param name="generalInfo">The general information.</param>
        /// <returns></returns>
        public static SignatureDataContainer FromIsoIec19794v2007FullFormat(IsoIec19794v2007Signature signature, CapturingComponentInformation capturingComponentInformation,
            GeneralInfo generalInfo)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            // Validate input.
            signature.Validate();

            // Create sign pad description
            SignatureDataContainer signatureData = new SignatureDataContainer()
            {
                DeviceInformation = new DeviceInformation()
                {
                    CapturingComponent = capturingComponentInformation,
                    General = generalInfo
                }
            };

          // Extract signature area layout
          // SignatureSize

            double xmax = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            // xmax and ymax hold the X channel's Minimum and Maximum rounded up, and xmin and ymin
            // hold the Y channel's Minimum and Maximum rounded up.
            double ymax = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            double xmin = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            double ymin = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Maximum]);

            // The area starts at (X Minimum, Y Minimum) and spans Maximum minus Minimum on each
            // axis. Example: X from 100 to 1100 and Y from 50 to 650 give origin (100, 50) and
            // size 1000 x 600.
            signatureData.DeviceInformation.SignatureArea = new SignatureArea(new Point((int)xmax, (int)xmin),
                new Size((int)(ymax - xmax), (int)(ymin - xmin)));

            // Without scaling values, the physical size is simply the area size, labelled as
            // micrometers.
            signatureData.DeviceInformation.PhysicalSizeMetricUnit = MetricUnits.Micrometers;
            signatureData.DeviceInformation.PhysicalSizeInMetricUnit = signatureData.DeviceInformation.SignatureArea.Size;

            // Both X and Y scaling values are needed. Each range is divided by its scaling value,
            // multiplied by 1000, passed to MetricConversion.ToPdfUnits as millimeters and rounded
            // up. Example: a range of 10000 at 100000 gives 0.1, then 100. The unit set above
            // stays Micrometers.
            if (signature.Channels[IsoIec19794Channel.X].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue) &&
                signature.Channels[IsoIec19794Channel.Y].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue))
            {
                // Scaling factors are there, so convert from iso to micrometer
                double metricSizeXInMeter = (ymax - xmax) / signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.ScalingValue];
                double metricSizeYInMeter = (ymin - xmin) / signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.ScalingValue];

                signatureData.DeviceInformation.PhysicalSizeInMetricUnit = new Size(
                    (int)Math.Ceiling(MetricConversion.ToPdfUnits(metricSizeXInMeter * 1000, MetricUnits.Millimeters)),
                    (int)Math.Ceiling(MetricConversion.ToPdfUnits(metricSizeYInMeter * 1000, MetricUnits.Millimeters)));
            }

            // Optional Z-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.Z))
            {
                // A Z channel switches on zAxis support and sets its range from the channel's
                // Minimum and Maximum, rounded up.
                signatureData.DeviceInformation.zAxis.Supported = true;
                signatureData.DeviceInformation.zAxis.Minimum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                signatureData.DeviceInformation.zAxis.Maximum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            }

            // Optional Pressure-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.F))
            {
                // Pressure counts as supported only when the rounded range spans more than 1. A
                // range of 0 to 1 is unsupported; 0 to 1023 is supported.
                signatureData.DeviceInformation.Pressure.Minimum = (short)Math.Ceiling(
                    signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                signatureData.DeviceInformation.Pressure.Maximum = (short)Math.Ceiling(
                    signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Maximum]);
                signatureData.DeviceInformation.Pressure.Supported = Math.Abs(
                    signatureData.DeviceInformation.Pressure.Maximum - signatureData.DeviceInformation.Pressure.Minimum) > 1;
            }

            // Optional Time-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.T) ||
                signature.Channels.ContainsKey(IsoIec19794Channel.DT))
            {
                // Either an absolute T channel or a delta DT channel marks time as supported.
                signatureData.DeviceInformation.Time.Supported = true;
            }

            // calculate sampling rate if possible
            if (signature.Channels.ContainsKey(IsoIec19794Channel.DT) &&
                signature.Channels[IsoIec19794Channel.DT].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const) &&
                Math.Abs(signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.Const] - 1) < 0.01)
            {
                // A DT channel whose Const attribute is within 0.01 of 1 is treated as a constant
                // interval. The rate is 1000 divided by the DT scaling value, rounded up; for
                // example, a scaling value of 200 gives 5.
                signatureData.DeviceInformation.Time.FixedSamplingRate = true;
                signatureData.DeviceInformation.Time.SamplingRatePointsPerSecond =
                    (short)Math.Ceiling(1000 / signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue]);
            }

            // Transform packets
            signatureData.SignaturePackets = new SignaturePacket[signature.Body.SamplePoints.Count];

            // Running time used by the fixed-rate and DT paths; the absolute T path ignores it.
            int timestamp = 0;
            for (int index = 0; index < signature.Body.SamplePoints.Count; ++index)
            {
                IsoIec19794SamplePoint isoPacket = signature.Body.SamplePoints[index];

                // X and Y must be present on every sample point, or the dictionary indexer throws
                // KeyNotFoundException.
                SignaturePacket signatureDataContainerPacket = new SignaturePacket()
                {
                    X = isoPacket.Properties[IsoIec19794Channel.X],
                    Y = isoPacket.Properties[IsoIec19794Channel.Y]
                };

                if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.F))
                {
                    // F and Z are narrowed to short by cast, matching the packet fields.
                    signatureDataContainerPacket.Pressure = (short)isoPacket.Properties[IsoIec19794Channel.F];
                }

                // Time comes from the first source available, in this order: fixed rate, absolute
                // T, accumulated DT. With none of them, the packet keeps its default Time. On the
                // fixed-rate path each packet advances by SamplingRatePointsPerSecond, so a value
                // of 5 gives times 0, 5, 10 and so on.
                if (signatureData.DeviceInformation.Time.FixedSamplingRate)
                {
                    signatureDataContainerPacket.Time = timestamp;
                    timestamp += signatureData.DeviceInformation.Time.SamplingRatePointsPerSecond;
                }
                else if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.T))
                {
                    // Absolute time is T divided by the T channel's scaling value, times 1000,
                    // rounded up. Example: T = 250 gives 250 with a scaling value of 1000 and 2500
                    // with a scaling value of 100.
                    signatureDataContainerPacket.Time = (int)Math.Ceiling(isoPacket.Properties[IsoIec19794Channel.T] /
                        signature.Channels[IsoIec19794Channel.T].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }
                else if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.DT))
                {
                    // Each packet gets the sum of the earlier intervals, so the first packet is at
                    // 0 and its own DT only moves the next one. Example: DT values 5, 5, 6 at a
                    // scaling value of 1000 give times 0, 5 and 10.
                    signatureDataContainerPacket.Time = timestamp;
                    timestamp += (int)Math.Ceiling(isoPacket.Properties[IsoIec19794Channel.DT] /
                        signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }

                // Z-Axis
                if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.Z))
                {
                    signatureDataContainerPacket.Z = (short)isoPacket.Properties[IsoIec19794Channel.Z];
                }

                signatureData.SignaturePackets[index] = signatureDataContainerPacket;
            }

            return signatureData;
        }

        /// <summary>
        /// Creates a <see cref="SignatureDataContainer"/> from a full <see cref="IsoIec19794v2014Signature"/> with only one body array entry.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="capturingComponentInformation">The capturing component information.</param>
        /// <param name="generalInfo">The general information.</param>
        /// <returns></returns>
        public static SignatureDataContainer FromIsoIec19794v2014FullFormat(IsoIec19794v2014Signature signature, CapturingComponentInformation capturingComponentInformation,
            GeneralInfo generalInfo)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            
            // Validate input.
            signature.Validate();

            // Only a record with exactly one body is accepted. A null or multi-body list throws
            // ApplicationException, and the chosen body is validated again by the overload.
            if (signature.Body == null || signature.Body.Count != 1)
            {
                throw new ApplicationException("Only signatures with one body array entry supports investment mode");
            }

            return FromIsoIec19794v2014FullFormat(signature.Body[0], capturingComponentInformation, generalInfo);
        }

        /// <summary>
        /// Creates a <see cref="SignatureDataContainer"/> from a full <see cref="IsoIec19794v2014Body"/>.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="capturingComponentInformation">The capturing component information.</param>
        /// <param name="generalInfo">The general information.</param>
        /// <returns></returns>
        public static SignatureDataContainer FromIsoIec19794v2014FullFormat(IsoIec19794v2014Body signature, CapturingComponentInformation capturingComponentInformation,
            GeneralInfo generalInfo)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            
            // Validate input.
            signature.Validate();

            // Create sign pad description
            SignatureDataContainer signatureData = new SignatureDataContainer()
            {
                DeviceInformation = new DeviceInformation()
                {
                    CapturingComponent = capturingComponentInformation,
                    General = generalInfo
                }
            };

          // Extract signature area layout
          // SignatureSize

            double xmax = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            // Area and default physical size are derived exactly as in the 2007 reader: X and Y
            // Minimum give the origin, and the Maximum minus Minimum differences give the size.
            double ymax = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            double xmin = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            double ymin = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Maximum]);

            signatureData.DeviceInformation.SignatureArea = new SignatureArea(new Point((int)xmax, (int)xmin),
                new Size((int)(ymax - xmax), (int)(ymin - xmin)));

            signatureData.DeviceInformation.PhysicalSizeMetricUnit = MetricUnits.Micrometers;
            signatureData.DeviceInformation.PhysicalSizeInMetricUnit = signatureData.DeviceInformation.SignatureArea.Size;

            if (signature.Channels[IsoIec19794Channel.X].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue) &&
                signature.Channels[IsoIec19794Channel.Y].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue))
            {
                // Scaling factors are there, so convert from iso to micrometer
                double metricSizeXInMeter = (ymax - xmax) / signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.ScalingValue];
                double metricSizeYInMeter = (ymin - xmin) / signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.ScalingValue];

                // Same as the 2007 reader except that the quotient goes to
                // MetricConversion.ToPdfUnits without the factor of 1000. With the per-millimeter
                // scaling written by the 2014 export, a range of 1000 at 10 per mm gives 100.
                signatureData.DeviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling(MetricConversion.ToPdfUnits(metricSizeXInMeter, MetricUnits.Millimeters)),
                    (int)Math.Ceiling(MetricConversion.ToPdfUnits(metricSizeYInMeter, MetricUnits.Millimeters)));
            }

            // Optional Z-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.Z))
            {
                signatureData.DeviceInformation.zAxis.Supported = true;
                signatureData.DeviceInformation.zAxis.Minimum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                signatureData.DeviceInformation.zAxis.Maximum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            }

            // Optional Pressure-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.F))
            {
                signatureData.DeviceInformation.Pressure.Minimum = (short)Math.Ceiling(
                    signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                signatureData.DeviceInformation.Pressure.Maximum = (short)Math.Ceiling(
                    signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Maximum]);
                // As in the 2007 reader, pressure is supported only when the rounded range spans
                // more than 1.
                signatureData.DeviceInformation.Pressure.Supported = Math.Abs(
                    signatureData.DeviceInformation.Pressure.Maximum - signatureData.DeviceInformation.Pressure.Minimum) > 1;
            }

            // Optional Time-Axis
            if (signature.Channels.ContainsKey(IsoIec19794Channel.T) ||
                signature.Channels.ContainsKey(IsoIec19794Channel.DT))
            {
                signatureData.DeviceInformation.Time.Supported = true;
            }

            // calculate sampling rate if possible
            if (signature.Channels.ContainsKey(IsoIec19794Channel.DT) &&
                signature.Channels[IsoIec19794Channel.DT].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const) &&
                Math.Abs(signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.Const] - 1) < 0.01)
            {
                // A constant-interval DT channel makes every packet time a multiple of the
                // computed rate, ignoring per-sample T and DT values.
                signatureData.DeviceInformation.Time.FixedSamplingRate = true;
                signatureData.DeviceInformation.Time.SamplingRatePointsPerSecond =
                    (short)Math.Ceiling(1000/ signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue]);
            }

            // Transform packets
            signatureData.SignaturePackets = new SignaturePacket[signature.SamplePoints.Count];

            int timestamp = 0;
            for (int index = 0; index < signature.SamplePoints.Count; ++index)
            {
                IsoIec19794SamplePoint isoPacket = signature.SamplePoints[index];

                SignaturePacket signatureDataContainerPacket = new SignaturePacket()
                {
                    X = isoPacket.Properties[IsoIec19794Channel.X],
                    Y = isoPacket.Properties[IsoIec19794Channel.Y],
                };

                if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.F))
                {
                    signatureDataContainerPacket.Pressure = (short)isoPacket.Properties[IsoIec19794Channel.F];
                }

                // Uses the same time precedence as the 2007 reader: fixed rate, then absolute T,
                // then accumulated DT.
                if (signatureData.DeviceInformation.Time.FixedSamplingRate)
                {
                    signatureDataContainerPacket.Time = timestamp;
                    timestamp += signatureData.DeviceInformation.Time.SamplingRatePointsPerSecond;
                }
                else if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.T))
                {
                    signatureDataContainerPacket.Time = (int)Math.Ceiling(isoPacket.Properties[IsoIec19794Channel.T] /
                        signature.Channels[IsoIec19794Channel.T].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }
                else if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.DT))
                {
                    // Accumulates the intervals so each packet's time is the sum of all earlier DT
                    // values, converted with the DT scaling value.
                    signatureDataContainerPacket.Time = timestamp;
                    timestamp += (int)Math.Ceiling(isoPacket.Properties[IsoIec19794Channel.DT] /
                        signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }

                // Z-Axis
                if (isoPacket.Properties.ContainsKey(IsoIec19794Channel.Z))
                {
                    signatureDataContainerPacket.Z = (short)isoPacket.Properties[IsoIec19794Channel.Z];
                }
                
                signatureData.SignaturePackets[index] = signatureDataContainerPacket;
            }

            return signatureData;
        }

        /// <summary>
        /// Builds a container around the given packets, copies them into a new array in enumeration
        /// order, and derives the device description from the packets themselves.
        /// getSizeWithAirMoves is passed straight to DeviceInformation.FromSignaturePackets.
        /// </summary>
        public static SignatureDataContainer FromSignaturePackets(ICollection<SignaturePacket> packets, bool getSizeWithAirMoves = false)
        {
            var result = new SignatureDataContainer()
            {
                SignaturePackets = new SignaturePacket[packets.Count]
            };

            var i = 0;
            foreach (SignaturePacket packet in packets)
            {
                result.SignaturePackets[i] = packet;
                i++;
            }

            result.DeviceInformation = DeviceInformation.FromSignaturePackets(packets, getSizeWithAirMoves);
            return result;
        }

        /// <summary>
        /// Replaces DeviceInformation, Binding and SignaturePackets from a document in the layout
        /// ToXmlDocument writes. Every failure, including a wrong root element, ends as a
        /// SignatureDataXmlParseFailedException whose inner exception is the ArgumentException
        /// naming the section that failed.
        /// </summary>
        public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            XmlNode currentNode = null;
            DeviceInformation deviceInformation = null;
            XmlElement rootNode = signatureDataContainerXml.DocumentElement;

            try
            {
                if (rootNode == null || rootNode.Name != XmlRootNode)
                {
                    throw new ArgumentException("ROOT_NODE_NOT_SIGNATURE_DATA_CONTAINER");
                }

              // Extract device information
                try
                {
                    // GetElementsByTagName searches all descendants and takes the first match.
                    // When there is none, the null node raises an exception that is reported as a
                    // device information failure.
                    currentNode = rootNode.GetElementsByTagName(DeviceInformation.RootNodeName)[0];
                    deviceInformation = DeviceInformation.FromXmlString(currentNode.OuterXml);
                    // Assigned before the rest is parsed, so if a later section fails, this
                    // instance keeps the new device information alongside its previous packets.
                    this.DeviceInformation = deviceInformation;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("FAILED_TO_PARSE_DEVICE_INFORMATION_NODE", e);
                }

              // Extract binding
                try
                {
                    // SelectSingleNode with a bare name matches only a direct child of the root.
                    // When the wrapper or its first child is absent, Binding is left untouched, so
                    // a reused instance keeps any earlier value.
                    currentNode = rootNode.SelectSingleNode(BindingParser.RootNodeName);

                    if (currentNode != null)
                    {
                        currentNode = currentNode.FirstChild;

                        if (currentNode != null)
                        {
                            this.Binding = BindingParser.LoadFromXml(currentNode);
                        }
                    }

              // Extract signature data
                    currentNode = rootNode.GetElementsByTagName("SignatureData")[0];
                    // Both attributes must hold integers. GetAttribute returns an empty string for
                    // an absent attribute, and XmlConvert.ToInt32 throws on that and on any
                    // non-numeric text.
                    int packingMethodCode = XmlConvert.ToInt32(((XmlElement)currentNode).GetAttribute("packingMethod"));
                    int nrPackets = XmlConvert.ToInt32(((XmlElement)currentNode).GetAttribute("numberOfPackets"));
                    // Whitespace around the Base64 text is trimmed before decoding, so indented or
                    // reformatted XML still unpacks.
                    SignaturePacket[] packets = UnPackSignature(currentNode.InnerText.Trim(), packingMethodCode, nrPackets);
                    this.SignaturePackets = packets;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("FAILED_TO_PARSE_SIGNATURE_PACKETS_NODE", e);
                }
            }
            catch (Exception e)
            {
                throw new SignatureDataXmlParseFailedException("FAILED_TO_PARSE_SIGNATURE_DATA_CONTAINER_NODE", signatureDataContainerXml, e);
            }
        }

        /// <summary>
        /// Parse errors raised by SafeXmlDocument.FromString happen before LoadFromXmlDocument
        /// runs, so they are not wrapped in SignatureDataXmlParseFailedException.
        /// </summary>
        public void LoadFromXmlString(string signatureDataContainerXmlString)
        {
            var xmlDoc = SafeXmlDocument.FromString(signatureDataContainerXmlString);
            this.LoadFromXmlDocument(xmlDoc);
        }

        /// <summary>
        /// Creates a fresh instance and loads it, so Tag is null and the padding flag comes from
        /// configuration.
        /// </summary>
        public static SignatureDataContainer FromXmlString(string signatureDataContainerXmlString)
        {
            var signatureDataContainer = new SignatureDataContainer();
            signatureDataContainer.LoadFromXmlString(signatureDataContainerXmlString);
            return signatureDataContainer;
        }

        /// <summary>
        /// Same as FromXmlString but starts from an already parsed document.
        /// </summary>
        public static SignatureDataContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            var signatureDataContainer = new SignatureDataContainer();
            signatureDataContainer.LoadFromXmlDocument(signatureDataContainerXml);
            return signatureDataContainer;
        }

        /// <summary>
        /// Decrypts the specified signature data container using the specified decryption certificate.
        /// <param name="encryptedSignatureDataContainer">The signature data container that should be decrypted. (using this.Decrypt())</param>
        /// <param name="decryptionCertificate">The decryption certificate.</param>
        /// </summary>
        public static SignatureDataContainer Decrypt(EncryptedSignatureDataContainer encryptedSignatureDataContainer, X509Certificate2 decryptionCertificate)
        {
            // Thumbprints are compared by ordinal, case-sensitive string equality, so the
            // certificate must be the one that Encrypt recorded in the container.
            if (!encryptedSignatureDataContainer.EncryptionCertificate.Thumbprint.Equals(decryptionCertificate.Thumbprint))
            {
                throw new ArgumentException("SIGNATURE_DATA_CONTAINER_ENCRYPTION_CERTIFICATE_THUMBPRINT_MISSMATCH",
                    "decryptionCertificate");
            }

            // A private key is required because the session key can only be unwrapped with it.
            if (!decryptionCertificate.HasPrivateKey)
            {
                throw new ArgumentException("SIGNATURE_DATA_CONTAINER_DECRYPTION_CERTIFICATE_MISSING_PRIVATE_KEY",
                    "decryptionCertificate");
            }

          // Decrypt AES parameters
            var rsaDecryptionProvider = decryptionCertificate.PrivateKey as System.Security.Cryptography.RSA;

            // Only RSA private keys are handled; any other key type throws ApplicationException
            // naming the encryption certificate's subject.
            if (rsaDecryptionProvider == null)
            {
                throw new ApplicationException("PRIVATE_KEY_ALGORITHM_NOT_SUPPORTED_BEGIN" +
                                               encryptedSignatureDataContainer.EncryptionCertificate.Subject +
                                               "PRIVATE_KEY_ALGORITHM_NOT_SUPPORTED_END");
            }

            // Padding follows the RsaPadding text, matched case-insensitively against "oaep". Any
            // other value, including the "PKCS1v1.5" label that Encrypt writes, selects PKCS#1
            // v1.5. The OAEP hash is derived from the certificate's signature algorithm OID, just
            // as Encrypt derives it from the same certificate, so both sides agree.
            var aesSessionKey = rsaDecryptionProvider.Decrypt(encryptedSignatureDataContainer.EncryptedSessionKey,
                encryptedSignatureDataContainer.RsaPadding.Equals("oaep", StringComparison.InvariantCultureIgnoreCase) ?
                    System.Security.Cryptography.RSAEncryptionPadding.CreateOaep(SignatureAlgorithmIdentifier.ToHashAlgorithmName(SignatureAlgorithmIdentifier.mapOidToSignatureAlgorithm(decryptionCertificate.SignatureAlgorithm.Value))) :
                    System.Security.Cryptography.RSAEncryptionPadding.Pkcs1);

            // The unwrapped bytes are the AES key followed by the IV, the layout DecryptSymmetric
            // splits.
            return DecryptSymmetric(encryptedSignatureDataContainer, aesSessionKey);
        }

        /// <summary>
        /// Decrypts the specified signature data container using a AES session key.
        /// <param name="encryptedSignatureDataContainer">The signature data container that should be decrypted. (using this.Decrypt())</param>
        /// <param name="aesSessionKey">The AES session key.</param>
        /// </summary>
        public static SignatureDataContainer DecryptSymmetric(EncryptedSignatureDataContainer encryptedSignatureDataContainer, byte[] aesSessionKey)
        {
            // Splits the session key: the first KeySizeInBits / 8 bytes are the key and the next
            // IvSizeInBits / 8 bytes are the IV. Example: 256 and 128 bits take bytes 0 to 31 and
            // 32 to 47 of a 48-byte buffer. A shorter buffer makes Array.Copy throw.
            var key = new byte[encryptedSignatureDataContainer.KeySizeInBits / 8];
            Array.Copy(aesSessionKey, key, key.Length);
            var iv = new byte[encryptedSignatureDataContainer.IvSizeInBits / 8];
            Array.Copy(aesSessionKey, key.Length, iv, 0, iv.Length);

            using (var aesCryptoProvider = new System.Security.Cryptography.AesManaged())
            {
                // Cipher settings come from the encrypted container. Key and IV are assigned last
                // because setting KeySize or BlockSize clears any key or IV set earlier.
                aesCryptoProvider.KeySize = encryptedSignatureDataContainer.KeySizeInBits;
                aesCryptoProvider.Mode = encryptedSignatureDataContainer.CipherMode;
                aesCryptoProvider.Padding = encryptedSignatureDataContainer.PaddingMode;
                aesCryptoProvider.BlockSize = encryptedSignatureDataContainer.CipherSizeInBits;
                aesCryptoProvider.Key = key;
                aesCryptoProvider.IV = iv;

                var decryptor = aesCryptoProvider.CreateDecryptor();

                // The buffer is as long as the ciphertext, which is never shorter than the padded
                // plaintext. count holds the number of bytes that NetCompatibleRead reports.
                var plaintext = new byte[encryptedSignatureDataContainer.EncryptedData.Length];
                int count;

                using (var ms = new MemoryStream(encryptedSignatureDataContainer.EncryptedData))
                {
                    var cs = new System.Security.Cryptography.CryptoStream(ms, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
                    count = cs.NetCompatibleRead(ref plaintext, 0, null);
                }

                // Trimming to count drops unused buffer bytes. The bytes are then parsed as XML
                // and reloaded through FromXmlString, which runs the usual container checks.
                var plaintextShortened = new byte[count];
                Array.Copy(plaintext, plaintextShortened, count);
                return SignatureDataContainer.FromXmlString(SafeXmlDocument.FromBytes(plaintextShortened).OuterXml);
            }
        }

        /// <summary>
        /// Searches the stores in order for the newest certificate that has the recorded thumbprint
        /// and a private key. The first store that returns one wins, and the remaining stores are
        /// not queried.
        /// </summary>
        public static SignatureDataContainer Decrypt(EncryptedSignatureDataContainer encryptedSignatureDataContainer,
            IEnumerable<ICertificateStore> certificateStores)
        {
            X509Certificate2 decryptionCertificate = null;

            foreach (var certificateStore in certificateStores)
            {
                var foundCertificate = certificateStore.FindNewestCertificateByThumbprint(encryptedSignatureDataContainer.EncryptionCertificate.Thumbprint,
                    requiresPrivateKey: true);

                decryptionCertificate = foundCertificate;

                if (decryptionCertificate != null)
                {
                    break;
                }
            }

            // No store had a match, so ApplicationException is thrown, naming the encryption
            // certificate's subject.
            if (decryptionCertificate == null)
            {
                throw new ApplicationException("PRIVATE_KEY_ALGORITHM_NOT_SUPPORTED_BEGIN" +
                                               encryptedSignatureDataContainer.EncryptionCertificate.Subject +
                                               "PRIVATE_KEY_ALGORITHM_NOT_SUPPORTED_END");
            }

            return Decrypt(encryptedSignatureDataContainer, decryptionCertificate);
        }

        /// <summary>
        /// Combines four bytes big-endian, with byte1 the most significant. Example: 0x00, 0x00,
        /// 0x01, 0x2C gives 300; a byte1 of 0x80 or higher yields a negative int.
        /// </summary>
        internal static int GetIntFromByteArray(byte byte1, byte byte2, byte byte3, byte byte4)
        {
            return (byte1 << 0x18) | (byte2 << 0x10) | (byte3 << 0x8) | byte4;
        }

        /// <summary>
        /// Combines two bytes big-endian into a short. The cast keeps the sign bit, so 0xFF, 0xFE
        /// gives -2 and 0x01, 0x2C gives 300.
        /// </summary>
        internal static short GetShortFromByteArray(byte byte1, byte byte2)
        {
            return (short)((byte1 << 0x8) | byte2);
        }

        /// <summary>
        /// The inverse of PackSignature: decodes the Base64 text and reads nrOfPackets fixed-size
        /// big-endian records whose layout depends on packingMethode. The byte count must equal
        /// nrOfPackets times the record size (14, 21 or 8 bytes), so every Read below finds enough
        /// data.
        /// </summary>
        internal static SignaturePacket[] UnPackSignature(string base64String, int packingMethode, int nrOfPackets)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                throw new ArgumentException("SIGNATURE_STRING_EMPTY");
            }

            if (nrOfPackets <= 0)
            {
                throw new ArgumentException("PACKETS_COUNT_ZERO_OR_LOWER");
            }

            // Create byte array from base64String
            var byteArray = Convert.FromBase64String(base64String);

            // temporary array for int fields (x,y,time)
            var tempIntArray = new byte[4];

            // temporary array for short fields (z, pressure, azimuth, rotation)
            var tempShortArray = new byte[2];

            SignaturePacket packet;
            switch (packingMethode)
            {
                // Each record holds X as an int, Y as an int, pressure as a short and time as an
                // int, 14 bytes in all. Z and the pen angles keep their defaults.
                case (int)PackingMode.PackingMethod2014:

                    if ((nrOfPackets * 14) != byteArray.Length)
                    {
                        throw new ArgumentException("BYTE_ARRAY_NOT_CORRECT_SIZE_NEEDED");
                    }

                    var packetArray = new SignaturePacket[nrOfPackets];

                    var tempStream = new MemoryStream(byteArray);

                    for (var packcounter = 0; packcounter < nrOfPackets; packcounter++)
                    {
                        packet = new SignaturePacket();

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.X = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.Y = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Pressure = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.Time = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        packetArray[packcounter] = packet;
                    }

                    tempStream.Close();

                    return packetArray;

              // 3D Mode (includes rotation, azimuth and elevation)
                case (int)PackingMode.PackingMethod3X2014:

                    // Each 21-byte record holds X and Y (4 bytes each), Z and pressure (2 bytes
                    // each), time (4 bytes), azimuth (2 bytes), elevation (1 byte) and rotation (2
                    // bytes), in the order PackSignature writes them.
                    if ((nrOfPackets * 21) != byteArray.Length)
                    {
                        throw new ArgumentException("BYTE_ARRAY_NOT_CORRECT_SIZE_NEEDED");
                    }

                    packetArray = new SignaturePacket[nrOfPackets];

                    tempStream = new MemoryStream(byteArray);

                    for (var packcounter = 0; packcounter < nrOfPackets; packcounter++)
                    {
                        packet = new SignaturePacket();

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.X = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.Y = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Z = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Pressure = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempIntArray, 0, 4);
                        packet.Time = GetIntFromByteArray(tempIntArray[0], tempIntArray[1], tempIntArray[2], tempIntArray[3]);

                        packetArray[packcounter] = packet;

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Azimuth = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        // Elevation is a single unsigned byte, the only field not stored
                        // big-endian across several bytes.
                        packet.ElevationAngle = (byte)tempStream.ReadByte();

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Rotation = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);
                    }

                    tempStream.Close();

                    return packetArray;

                // Each 8-byte record holds four shorts. X, Y and time are sign-extended from 16
                // bits, so they come back intact only if they lay within -32768 to 32767 when
                // packed.
                case (int)PackingMode.ShortPackingMethode2014:

                    if ((nrOfPackets * 8) != byteArray.Length)
                    {
                        throw new ArgumentException("BYTE_ARRAY_NOT_CORRECT_SIZE_NEEDED");
                    }

                    packetArray = new SignaturePacket[nrOfPackets];

                    tempStream = new MemoryStream(byteArray);

                    for (var packcounter = 0; packcounter < nrOfPackets; packcounter++)
                    {
                        packet = new SignaturePacket();

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.X = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Y = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Pressure = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        tempStream.Read(tempShortArray, 0, 2);
                        packet.Time = GetShortFromByteArray(tempShortArray[0], tempShortArray[1]);

                        packetArray[packcounter] = packet;
                    }

                    tempStream.Close();
                    return packetArray;

                default:
                    // Unknown method codes throw here; LoadFromXmlDocument reports this as a
                    // failure to parse the packets.
                    throw new ArgumentException("PACKING_MODE_NOT_SUPPORTED");
            }
        }

        /// <summary>
        /// Splits an int big-endian, the inverse of GetIntFromByteArray. The mask -16777216 is
        /// 0xFF000000 written as a signed int. Example: 300 gives 0x00, 0x00, 0x01, 0x2C.
        /// </summary>
        internal byte[] GetByteArrayFromInt(int intToParse)
        {
            var array = new byte[4];

            // The right shift is arithmetic, but the byte cast keeps only the low eight bits, so
            // negative values still produce the correct top byte: -2 gives 0xFF, 0xFF, 0xFF, 0xFE.
            array[0] = (byte)((intToParse & -16777216) >> 0x18);
            array[1] = (byte)((intToParse & 0xff0000) >> 0x10);
            array[2] = (byte)((intToParse & 0xff00) >> 0x8);
            array[3] = (byte)intToParse;

            return array;
        }

        /// <summary>
        /// Splits a short big-endian. The value is widened to int with its sign before masking, so
        /// -2 gives 0xFF, 0xFE.
        /// </summary>
        internal byte[] GetByteArrayFromShort(short shortToParse)
        {
            var array = new byte[2];

            array[0] = (byte)((shortToParse & 0xff00) >> 0x8);
            array[1] = (byte)shortToParse;

            return array;
        }

        /// <summary>
        /// Chooses the most compact layout the device description allows, encodes every packet as a
        /// big-endian record, and returns the Base64 text together with the method code and packet
        /// count that UnPackSignature needs.
        /// </summary>
        internal PackedSignatureData PackSignature()
        {
            int nrOfPackets = this.SignaturePackets.Length;

            if (this.SignaturePackets == null || this.SignaturePackets.Length == 0)
            {
                throw new ArgumentException("AT_LEAST_1_SIGNATURE_PACKET_REQUIRED");
            }

            if (this.DeviceInformation == null)
            {
                throw new ArgumentException("DEVICE_INFORMATION_REQUIRED");
            }

          // Determine mode (if there are no values for Z,Azimuth, ... determine wether the 2GBit mode can be used for packing)

            byte methode;
            // Support for any of Z, azimuth, elevation or rotation forces the 21-byte layout, the
            // only one with room for those fields.
            if (this.DeviceInformation.zAxis.Supported || this.DeviceInformation.SupportsAzimuth ||
                this.DeviceInformation.SupportsElevation || this.DeviceInformation.SupportsPenRotation)
            {
                methode = (int)PackingMode.PackingMethod3X2014;
            }
            else if (this.DeviceInformation.SignatureArea.Left >= short.MinValue &&
                this.DeviceInformation.SignatureArea.Right <= short.MaxValue &&
                this.DeviceInformation.SignatureArea.Bottom >= short.MinValue &&
                this.DeviceInformation.SignatureArea.Top <= short.MaxValue &&
                this.SignaturePackets[nrOfPackets - 1].Time <= short.MaxValue)
            {
                // The 8-byte layout is used when the device area's edges fit in a short and the
                // last packet's Time is at most 32767. Individual packet coordinates and earlier
                // times are not checked.
                methode = (int)PackingMode.ShortPackingMethode2014;
            }
            else
            {
                // Otherwise the 14-byte layout is used, which keeps X, Y and time as full ints.
                methode = (int)PackingMode.PackingMethod2014;
            }

            var dataContainer = new PackedSignatureData
            {
                NrOfPackets = nrOfPackets,
                PackingMethode = methode
            };

            // Now pack the signature in respect to the choosen methode
            switch (methode)
            {
              // 2014
                case (int)PackingMode.PackingMethod2014:

                    // Capacity is preset to the exact output size of 14 bytes per packet.
                    var tempStream = new MemoryStream(nrOfPackets * 14);

                    for (var packetCounter = 0; packetCounter < nrOfPackets; packetCounter++)
                    {
                        var currentPacket = this.SignaturePackets[packetCounter];

                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.X), 0, 4);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Y), 0, 4);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Pressure), 0, 2);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Time), 0, 4);
                    }

                    // ToArray copies only the bytes written. Example: 2 packets give 28 bytes and
                    // a 40-character Base64 string.
                    dataContainer.SignatureAsString = Convert.ToBase64String(tempStream.ToArray());
                    tempStream.Close();

                    break;

              // 3D Mode (includes rotation, azimuth and elevation)
                case (int)PackingMode.PackingMethod3X2014:

                    // The field order here must match the read order in UnPackSignature; the
                    // elevation angle is written as one raw byte.
                    tempStream = new MemoryStream(nrOfPackets * 21);

                    for (var packetCounter = 0; packetCounter < nrOfPackets; packetCounter++)
                    {
                        var currentPacket = this.SignaturePackets[packetCounter];

                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.X), 0, 4);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Y), 0, 4);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Z), 0, 2);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Pressure), 0, 2);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Time), 0, 4);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Azimuth), 0, 2);
                        tempStream.WriteByte(currentPacket.ElevationAngle);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Rotation), 0, 2);
                    }

                    dataContainer.SignatureAsString = Convert.ToBase64String(tempStream.ToArray());
                    tempStream.Close();

                    break;

                case (int)PackingMode.ShortPackingMethode2014:

                  // minimize the file size for packets without the 3D information
                    tempStream = new MemoryStream(nrOfPackets * 8);

                    for (var packetCounter = 0; packetCounter < nrOfPackets; packetCounter++)
                    {
                        var currentPacket = this.SignaturePackets[packetCounter];

                        // Writes only bytes 2 and 3 of each big-endian int, which are its low 16
                        // bits. X = 300 writes 0x01, 0x2C, and -5 writes 0xFF, 0xFB, which
                        // UnPackSignature reads back as -5.
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.X), 2, 2);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Y), 2, 2);
                        tempStream.Write(this.GetByteArrayFromShort(currentPacket.Pressure), 0, 2);
                        tempStream.Write(this.GetByteArrayFromInt(currentPacket.Time), 2, 2);
                    }

                    // Example: 2 packets give 16 bytes and a 24-character Base64 string.
                    dataContainer.SignatureAsString = Convert.ToBase64String(tempStream.ToArray());
                    tempStream.Close();
                    break;
            }

            return dataContainer;
        }

        /// <summary>
        /// Encrypts the current signature data container and returns a encrypted signature data container.
        /// </summary>
        public EncryptedSignatureDataContainer Encrypt()
        {
            System.Security.Cryptography.AesManaged aesCryptoProvider = null;

            try
            {
                SdkLogging.Log("Loading encryption certificate");
                // The recipient certificate comes from SdkResources. Its public key wraps the
                // session key, and the certificate itself is stored in the result so that Decrypt
                // can compare thumbprints.
                X509Certificate2 encryptionCertificate = SdkResources.GetBiometricDataEncryptionCertificate();

                SdkLogging.Log("Loaded encryption certificate" + encryptionCertificate.Thumbprint + ", " + encryptionCertificate.Subject);

                aesCryptoProvider = new System.Security.Cryptography.AesManaged();
                // AES-256 in CBC mode with PKCS#7 padding. These settings and the key and IV sizes
                // are copied into the result for DecryptSymmetric.
                aesCryptoProvider.KeySize = 256;
                aesCryptoProvider.Mode = System.Security.Cryptography.CipherMode.CBC;
                aesCryptoProvider.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                using (aesCryptoProvider)
                {
                    // A fresh random key and IV are generated on every call, so each encryption
                    // gets its own session key.
                    aesCryptoProvider.GenerateKey();
                    aesCryptoProvider.GenerateIV();

                    SdkLogging.Log("Creating AES crypto provider");
                    System.Security.Cryptography.ICryptoTransform encryptor = aesCryptoProvider.CreateEncryptor();
                    SdkLogging.Log("Created AES crypto encryptor");

                    using (var ms = new MemoryStream())
                    {
                        using (var plainInput = new MemoryStream())
                        {
                            // ToXmlDocument throws without device information or packets, so an
                            // incomplete container cannot be encrypted.
                            this.ToXmlDocument().Save(plainInput);
                            SdkLogging.Log("Created plain input based on signature data container.");

                            // FlushFinalBlock writes the last padded block into ms; the ciphertext
                            // read below would lack that block without it.
                            var cs = new System.Security.Cryptography.CryptoStream(ms, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                            cs.Write(plainInput.ToArray(), 0, (int)plainInput.Length);
                            cs.FlushFinalBlock();
                        }

                        // The ciphertext is copied out before ms is emptied and reused for the
                        // session key bytes.
                        byte[] encryptedData = ms.ToArray();
                        SdkLogging.Log("Encrypted signature data container");

                        // Encrypt AES to session key
                        ms.SetLength(0);
                        // The session key plaintext is the key followed by the IV, 32 + 16 = 48
                        // bytes, the layout DecryptSymmetric splits.
                        ms.Write(aesCryptoProvider.Key, 0, aesCryptoProvider.Key.Length);
                        ms.Write(aesCryptoProvider.IV, 0, aesCryptoProvider.IV.Length);
                        SdkLogging.Log("Created plain session key");

                        System.Security.Cryptography.RSA rsaEncryptionProvider = encryptionCertificate.PublicKey.Key as System.Security.Cryptography.RSA;
                        SdkLogging.Log("Encrypting plain session key");

                        // Create encryptedSignatureData
                        var useOaepPadding = this.BiometricEncryptionUseOaepPadding;
                        // CipherSizeInBits records the AES block size of 128 bits. OAEP uses a
                        // hash derived from the certificate's signature algorithm, and RsaPadding
                        // stores the padding choice as text for Decrypt to match.
                        var esdc = new EncryptedSignatureDataContainer()
                        {
                            CipherSizeInBits = 128,
                            KeySizeInBits = aesCryptoProvider.Key.Length * 8,
                            IvSizeInBits = aesCryptoProvider.IV.Length * 8,
                            CipherMode = aesCryptoProvider.Mode,
                            PaddingMode = aesCryptoProvider.Padding,
                            EncryptedData = encryptedData,

                            EncryptedSessionKey = rsaEncryptionProvider == null ? null : rsaEncryptionProvider.Encrypt(ms.ToArray(), useOaepPadding ? System.Security.Cryptography.RSAEncryptionPadding.CreateOaep(SignatureAlgorithmIdentifier.ToHashAlgorithmName(SignatureAlgorithmIdentifier.mapOidToSignatureAlgorithm(encryptionCertificate.SignatureAlgorithm.Value))) : System.Security.Cryptography.RSAEncryptionPadding.Pkcs1),
                            EncryptionCertificate = encryptionCertificate,
                            RsaPadding = useOaepPadding ? "OAEP" : "PKCS1v1.5"
                        };

                        SdkLogging.Log("Encrypted plain session key");

                        return esdc;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and rethrown unchanged; the finally block logs completion on
                // both paths.
                SdkLogging.Log("EncryptSymmetric failed", e);
                throw;
            }
            finally
            {
                SdkLogging.Log("Finished Encrypt");
            }
        }
    }
}
