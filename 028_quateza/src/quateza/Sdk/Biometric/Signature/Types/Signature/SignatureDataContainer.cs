/*
 * Holds one captured pen signature, as per-sample packets plus the device description and an
 * optional document binding, and converts it between several representations. Its own XML form
 * packs the packets into a base64 binary block in one of three fixed-width layouts, chosen from
 * the device capabilities and value ranges; LoadFromXmlDocument reads that form back through
 * ParsePackets. Two pairs of methods map to and from the 2007 and 2014 ISO/IEC 19794 full-format
 * object models. Encrypt serializes the XML form, encrypts it with a fresh Rijndael key and wraps
 * that key with a certificate's RSA key; the Decrypt overloads reverse this and reload the result.
 * ToXmlDocument, the copy constructor and Encrypt throw unless DeviceInformation is set and
 * SignaturePackets has at least one element, and the ISO exports dereference DeviceInformation
 * without a check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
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
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Certificates;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Container-class for a enhanced sigma® signature, which contains the signature data and supplementary device-information like the signature area and some general data like sampling-rate.
    /// </summary>
    [Serializable]
    public class SignatureDataContainer : ISignatureDataContainer
    {
        /// <summary>
        /// Name of the root element of the xml representation
        /// </summary>
        public const string XmlRootNode = "SignatureDataContainer";

        #region Properties

        /// <summary>
        /// Device Information / Technical Background Data for pad, signature and user
        /// </summary>
        public DeviceInformation DeviceInformation { get; set; }

        /// <summary>
        /// biometric data collected by the signature pad
        /// </summary>
        public SignaturePacket[] SignaturePackets { get; set; }

        /// <summary>
        /// Link to the document to which the biometric signature is bound
        /// </summary>
        public IBinding Binding { get; set; }

        /// <summary>
        /// Custom container-object your application can store arbitrary data into. Mostly used, to store the related page-number.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// If biometric-data encryption is enabled, global-flag determines, if RSA OAEP padding is used
        /// </summary>
        public bool BiometricEncryptionUseOaepPadding { get; set; } = SdkConfiguration.BiometricEncryptionUseOaepPadding;

        /// <summary>
        /// original physical size of the signature in points
        /// </summary>
        public SignatureRealSize SignatureRealSize
        {
            get
            {
                // Both checks run before any arithmetic, so reading this property on an empty or
                // half-built container throws InvalidOperationException instead of returning a
                // partial size.
                if (DeviceInformation == null)
                {
                    throw new InvalidOperationException("No DeviceInformation available!");
                }
                if (SignaturePackets == null || SignaturePackets.Length == 0)
                {
                    throw new InvalidOperationException("Missing SignaturePackets");
                }
                // Bounding box of the captured packets only (false is forwarded to
                // SignatureArea.FromSignaturePackets). Each dimension is then taken as a share of
                // the full device signature area and multiplied by the device's physical size.
                var packetsMin = quateza.Sdk.Biometric.Signature.Types.Device.SignatureArea.FromSignaturePackets(SignaturePackets, false);
                // Worked example: device area 1000 wide starting at Left 0, physical width 200,
                // packets spanning Left 100 to width 250. Physical width = 250 / 1000 * 200 = 50,
                // and physical X position = (100 - 0) / 1000 * 200 = 20. The vertical values are
                // computed the same way from Bottom and Height. The unit is whatever
                // PhysicalSizeMetricUnit the device reports.
                var signatureRealSize = new SignatureRealSize
                {
                    MetricUnit = this.DeviceInformation.PhysicalSizeMetricUnit,
                    PhysicalSize = new SizeF(
                        (float) (((double) packetsMin.Width) / ((double) (this.DeviceInformation.SignatureArea.Width)) * this.DeviceInformation.PhysicalSizeInMetricUnit.Width),
                        (float) (((double) packetsMin.Height) / ((double) (this.DeviceInformation.SignatureArea.Height)) * this.DeviceInformation.PhysicalSizeInMetricUnit.Height)
                    ),
                    PhysicalPosition = new PointF(
                        (float) ((((double) (packetsMin.Left) - this.DeviceInformation.SignatureArea.Left) / ((double) (this.DeviceInformation.SignatureArea.Width))) * this.DeviceInformation.PhysicalSizeInMetricUnit.Width),
                        (float) ((((double) ((packetsMin.Bottom) - this.DeviceInformation.SignatureArea.Bottom)) / ((double) (this.DeviceInformation.SignatureArea.Height))) * this.DeviceInformation.PhysicalSizeInMetricUnit.Height)
                    ),
                    DevicePhysicalSize = new SizeF(
                        this.DeviceInformation.PhysicalSizeInMetricUnit.Width,
                        (float) this.DeviceInformation.PhysicalSizeInMetricUnit.Height
                    )
                };
                return signatureRealSize;
            }
        }

        #endregion Properties

        /// <summary>
        /// Constructor, called by serializer
        /// </summary>
        /// <param name="signatureDataContainer">Copyconstructor</param>
        public SignatureDataContainer(SignatureDataContainer signatureDataContainer)
            : this()
        {
            // A null source leaves a default, empty container rather than throwing.
            if (signatureDataContainer != null)
            {
                // The copy is made by serializing the source and parsing it back, so all of
                // ToXmlDocument's preconditions apply here. Only state that survives the XML form
                // is copied; the copy gets new DeviceInformation, Binding and packet objects
                // produced by the parsers.
                LoadFromXmlDocument(signatureDataContainer.ToXmlDocument());

                // Tag is not part of the XML form, so it is assigned separately. Only the
                // reference is copied, so both containers share the same Tag object.
                this.Tag = signatureDataContainer.Tag;
            }
        }

        /// <summary>
        /// Constructor, called by serializer
        /// </summary>
        public SignatureDataContainer()
        {
        }

        #region Public Methods

        /// <summary>
        /// Serializes Signaturedatacontainer to XmlDocument according to the XSDC specification
        /// </summary>
        /// <returns>XmlDocoument containing signaturedatacontainer, which has been supplied before</returns>
        public XmlDocument ToXmlDocument()
        {
            // Both checks come before any writing. A container without device data or packets can
            // never be serialized, which also blocks Encrypt and the copy constructor.
            if (DeviceInformation == null)
            {
                throw new ArgumentNullException("DeviceInformation", "The property 'DeviceInformation' cannot be null");
            }

            if (SignaturePackets == null || SignaturePackets.Length == 0)
            {
                throw new ArgumentException("The property 'signaturePackets' must contain at least one element");
            }

            // Encoding runs first, so a packet-encoding failure surfaces before the XML writer is
            // opened. ToEncodedSignature stores the layout id in Count, the packet count in Code
            // and the base64 payload in Label.
            var tmp = ToEncodedSignature();
            using (var stringWriter = new MemoryStream())
            {
                // The XML is written into an in-memory buffer and then parsed back, so the caller
                // receives a real XmlDocument rather than a string.
                using (var xmlTextWriter = new XmlTextWriter(stringWriter, Encoding.UTF8))
                {
                    // The element name equals XmlRootNode, which LoadFromXmlDocument requires on
                    // the root.
                    xmlTextWriter.WriteStartElement("SignatureDataContainer");

                    xmlTextWriter.WriteAttributeString("Version", "1.0.1");
                    // WriteRaw inserts the DeviceInformation XML unescaped as a child of the root.
                    // LoadFromXmlDocument later finds it by the tag name DeviceInformation.
                    xmlTextWriter.WriteRaw(DeviceInformation.ToXmlDocument().OuterXml);
                    // Binding is optional. When present it is wrapped in a Binding element, and
                    // the loader parses only that element's first child, which is the binding's
                    // own XML.
                    if (Binding != null)
                    {
                        xmlTextWriter.WriteStartElement("Binding");
                        xmlTextWriter.WriteRaw(Binding.ToXmlDocument().OuterXml);
                        xmlTextWriter.WriteEndElement();
                    }

                    xmlTextWriter.WriteStartElement("SignaturePackets");
                    xmlTextWriter.WriteAttributeString("Version", "1.0.1");
                    // The layout id (1, 2 or 3) comes from SessionInfo.Count and the packet count
                    // from SessionInfo.Code, matching how ToEncodedSignature fills them.
                    // ParsePackets needs both attributes to check the decoded byte length.
                    xmlTextWriter.WriteAttributeString("PacketFormatId", XmlConvert.ToString(tmp.Count));
                    xmlTextWriter.WriteAttributeString("PacketCount", XmlConvert.ToString(tmp.Code));
                    // The base64 text is stored as element content. The loader trims surrounding
                    // whitespace before decoding it.
                    xmlTextWriter.WriteString(tmp.Label);
                    xmlTextWriter.WriteEndElement();

                    xmlTextWriter.WriteEndElement();

                    // The writer buffers output, so it must be flushed before the stream content
                    // is complete enough to parse.
                    xmlTextWriter.Flush();

                    // The stream is rewound after writing so that the parser starts at the first
                    // byte rather than at the end.
                    stringWriter.Position = 0;

                    return SafeXmlDocument.FromStream(stringWriter, false);
                }
            }
        }

        /// <summary>
        /// Check if the signature contrains enough extrema (at least that many steep edge points), iff it is complex according to IsoIec19794
        /// </summary>        
        public bool IsComplex(int level)
        {
            // Delegates to SignatureComplexityCheck, which receives this whole container and the
            // requested level.
            var complexityCheck = new SignatureComplexityCheck(this);
            return complexityCheck.IsComplex(level);
        }

        /// <summary>
        /// Convert this container object to full-format IsoIec19794
        /// </summary>        
        public IsoIec19794v2007Signature ToIsoIec19794v2007FullFormat()
        {
            int signatureAreaAdjustedWidth;
            int signatureAreaAdjustedHeight;

            double gridValueToDeviceValueRatioX;
            double gridValueToDeviceValueRatioY;

            // Builds one channel description per axis from DeviceInformation and one sample point
            // per packet, in packet order. DeviceInformation and SignaturePackets are dereferenced
            // without null checks, so both must be set.
            var data = new IsoIec19794v2007Signature
            {
                Channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>(),
                Body = new IsoIec19794v2007Body() { SamplePoints = new List<IsoIec19794SamplePoint>() }
            };

            //we cannot have scalevalues and minimum-maximums of >2^16 + it needs to be representable with mm (or -mm if 32767/x not integer), so max width = 32767mm or 20.5m width / height of signatureArea

            signatureAreaAdjustedWidth = Math.Min(32767, this.DeviceInformation.SignatureArea.Width);
            // Each axis is clamped to 32767 (short.MaxValue) grid units, so the ISO minimum,
            // maximum and scaling values stay within 16 bits.
            signatureAreaAdjustedHeight = Math.Min(32767, this.DeviceInformation.SignatureArea.Height);

            // Example ratio: with an area 40000 wide, the adjusted width is 32767 and the ratio is
            // 32767 / 40000 = 0.819175; with an area of at most 32767 the ratio is exactly 1.
            // Every X and Y value below is multiplied by this ratio.
            gridValueToDeviceValueRatioX = ((double)signatureAreaAdjustedWidth) / ((double)this.DeviceInformation.SignatureArea.Width);
            gridValueToDeviceValueRatioY = ((double)signatureAreaAdjustedHeight) / ((double)this.DeviceInformation.SignatureArea.Height);

            // Scaling value = adjusted grid units divided by the physical width after
            // IsoIec19794UnitConverter.ToMeters, rounded up. Example: adjusted width 10000 and a
            // converted width of 0.1 give 100000, which is clamped in the next step.
            double signatureAreaScaledWidthmm = Math.Ceiling(((double)signatureAreaAdjustedWidth) / IsoIec19794UnitConverter.ToMeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Width, this.DeviceInformation.PhysicalSizeMetricUnit));
            double signatureAreaScaledHeightmm = Math.Ceiling(((double)signatureAreaAdjustedHeight) / IsoIec19794UnitConverter.ToMeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Height, this.DeviceInformation.PhysicalSizeMetricUnit));
            // When the scaling value would exceed 32767, the ratio is reduced by the same factor
            // so the coordinates shrink with it. Example: 100000 gives a factor of 0.32767, the
            // scale becomes 32767 and a ratio of 1 becomes 0.32767.
            if (signatureAreaScaledWidthmm > 32767)
            {
                gridValueToDeviceValueRatioX = (32767d / signatureAreaScaledWidthmm) * gridValueToDeviceValueRatioX;
                signatureAreaScaledWidthmm = 32767;
            }
            if (signatureAreaScaledHeightmm > 32767)
            {
                gridValueToDeviceValueRatioY = (32767d / signatureAreaScaledHeightmm) * gridValueToDeviceValueRatioY;
                signatureAreaScaledHeightmm = 32767;
            }

            data.Channels.Add(IsoIec19794Channel.X, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.X,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // Replaces the empty attribute dictionary created just above. Minimum and maximum are
            // the device area edges in the same scaled grid units as the sample X values.
            data.Channels[IsoIec19794Channel.X].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, signatureAreaScaledWidthmm },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Left * gridValueToDeviceValueRatioX},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Right * gridValueToDeviceValueRatioX }
            };

            data.Channels.Add(IsoIec19794Channel.Y, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.Y,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // For Y, Bottom serves as the minimum and Top as the maximum, each multiplied by the Y
            // ratio.
            data.Channels[IsoIec19794Channel.Y].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, signatureAreaScaledHeightmm },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Bottom * gridValueToDeviceValueRatioY},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Top * gridValueToDeviceValueRatioY }
            };

            // The Z channel is declared only when the device reports Z support. Its range is
            // copied raw with a scaling of 1.
            if (this.DeviceInformation.zAxis.Supported)
            {
                data.Channels.Add(IsoIec19794Channel.Z, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.Z,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });
                data.Channels[IsoIec19794Channel.Z].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                    { IsoIec19794ChannelAttribute.ScalingValue, 1 },

                    { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.zAxis.Minimum},
                    { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.zAxis.Maximum }
                };
            }

            // The pressure channel is always declared, even when the device marks pressure as
            // unsupported, with the device's raw pressure range and a scaling of 1.
            data.Channels.Add(IsoIec19794Channel.F, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.F,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            data.Channels[IsoIec19794Channel.F].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, 1 },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.Pressure.Minimum},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.Pressure.Maximum }
            };

            // In this 2007 export the time channel is declared only when the device reports time
            // support.
            if (this.DeviceInformation.Time.Supported)
            {
                data.Channels.Add(IsoIec19794Channel.T, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.T,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });
                data.Channels[IsoIec19794Channel.T].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                    //in sdk, we store time in ms, in iso it is in s
                    { IsoIec19794ChannelAttribute.ScalingValue, 1000 }
                };
            }
            // Example: X 1234 with a ratio of 0.819175 gives 1010.86, and the (int) cast truncates
            // it to 1010. Pressure and time are copied unchanged.
            foreach (var p in this.SignaturePackets)
            {
                var samplePoint = new IsoIec19794SamplePoint()
                {
                    Properties = new Dictionary<IsoIec19794Channel, int>() {
                        { IsoIec19794Channel.X, (int)(p.X * gridValueToDeviceValueRatioX) },
                        { IsoIec19794Channel.Y, (int)(p.Y * gridValueToDeviceValueRatioY) },
                        { IsoIec19794Channel.F, p.Pressure },
                        { IsoIec19794Channel.T, p.Time }
                    }
                };

                // The Z value is added only when the Z channel was declared above, so the sample
                // points and the channel set agree.
                if (this.DeviceInformation.zAxis.Supported)
                {
                    samplePoint.Properties.Add(IsoIec19794Channel.Z, p.Z);
                }

                data.Body.SamplePoints.Add(samplePoint);
            }
            return data;
        }

        /// <summary>
        /// Convert this container object to full-format IsoIec19794
        /// </summary>        
        public IsoIec19794v2014Signature ToIsoIec19794v2014FullFormat()
        {
            int signatureAreaAdjustedWidth;
            int signatureAreaAdjustedHeight;

            double gridValueToDeviceValueRatioX;
            double gridValueToDeviceValueRatioY;

            // Same conversion as the 2007 export, except that the physical size goes through
            // ToMillimeters, the time channel is always declared, quality blocks and extended data
            // start empty, and the result is wrapped as a single body.
            var data = new IsoIec19794v2014Body()
            {
                Channels = new Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription>(),
                QualityBlocks = new List<byte[]>(),
                SamplePoints = new List<IsoIec19794SamplePoint>(),
                ExtendedData = new byte[0]
            };

            //we cannot have scalevalues and minimum-maximums of >2^16 + it needs to be representable with mm (or -mm if 32767/x not integer), so max width = 32767mm or 20.5m width / height of signatureArea

            signatureAreaAdjustedWidth = Math.Min(32767, this.DeviceInformation.SignatureArea.Width);
            // As in the 2007 export, each axis is capped at 32767 grid units.
            signatureAreaAdjustedHeight = Math.Min(32767, this.DeviceInformation.SignatureArea.Height);

            gridValueToDeviceValueRatioX = ((double)signatureAreaAdjustedWidth) / ((double)this.DeviceInformation.SignatureArea.Width);
            gridValueToDeviceValueRatioY = ((double)signatureAreaAdjustedHeight) / ((double)this.DeviceInformation.SignatureArea.Height);

            // Example: adjusted width 10000 and a ToMillimeters result of 100 give a scaling value
            // of ceil(10000 / 100) = 100 grid units per converted unit, below the clamp.
            double signatureAreaScaledWidthmm = Math.Ceiling(((double)signatureAreaAdjustedWidth) / IsoIec19794UnitConverter.ToMillimeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Width, this.DeviceInformation.PhysicalSizeMetricUnit));
            double signatureAreaScaledHeightmm = Math.Ceiling(((double)signatureAreaAdjustedHeight) / IsoIec19794UnitConverter.ToMillimeters(this.DeviceInformation.PhysicalSizeInMetricUnit.Height, this.DeviceInformation.PhysicalSizeMetricUnit));
            // Clamping reduces the coordinate ratio by the same factor as the scaling value, so
            // the minimum, maximum and sample values stay consistent with the capped scale.
            if (signatureAreaScaledWidthmm > 32767)
            {
                gridValueToDeviceValueRatioX = (32767d / signatureAreaScaledWidthmm) * gridValueToDeviceValueRatioX;
                signatureAreaScaledWidthmm = 32767;
            }
            if (signatureAreaScaledHeightmm > 32767)
            {
                gridValueToDeviceValueRatioY = (32767d / signatureAreaScaledHeightmm) * gridValueToDeviceValueRatioY;
                signatureAreaScaledHeightmm = 32767;
            }

            data.Channels.Add(IsoIec19794Channel.X, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.X,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            // Minimum and maximum are the device area edges after the ratio, so they lie in the
            // same space as the sample X values.
            data.Channels[IsoIec19794Channel.X].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, signatureAreaScaledWidthmm },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Left * gridValueToDeviceValueRatioX},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Right * gridValueToDeviceValueRatioX }
            };

            data.Channels.Add(IsoIec19794Channel.Y, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.Y,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            data.Channels[IsoIec19794Channel.Y].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, signatureAreaScaledHeightmm },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.SignatureArea.Bottom * gridValueToDeviceValueRatioY},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.SignatureArea.Top * gridValueToDeviceValueRatioY }
            };

            // Z is declared only for devices that report Z support, mirroring the per-point check
            // below.
            if (this.DeviceInformation.zAxis.Supported)
            {
                data.Channels.Add(IsoIec19794Channel.Z, new IsoIec19794ChannelDescription()
                {
                    Channel = IsoIec19794Channel.Z,
                    Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
                });
                data.Channels[IsoIec19794Channel.Z].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                    { IsoIec19794ChannelAttribute.ScalingValue, 1 },

                    { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.zAxis.Minimum },
                    { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.zAxis.Maximum }
                };
            }

            // Pressure is declared unconditionally, with the device's raw limits.
            data.Channels.Add(IsoIec19794Channel.F, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.F,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });
            data.Channels[IsoIec19794Channel.F].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                { IsoIec19794ChannelAttribute.ScalingValue, 1 },

                { IsoIec19794ChannelAttribute.Minimum, this.DeviceInformation.Pressure.Minimum},
                { IsoIec19794ChannelAttribute.Maximum, this.DeviceInformation.Pressure.Maximum }
            };

            // Unlike the 2007 export, the time channel is added whether or not the device reports
            // time support.
            data.Channels.Add(IsoIec19794Channel.T, new IsoIec19794ChannelDescription()
            {
                Channel = IsoIec19794Channel.T,
                Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>()
            });

            data.Channels[IsoIec19794Channel.T].Attributes = new Dictionary<IsoIec19794ChannelAttribute, double>() {
                //in sdk, we store time in ms, in iso it is in s
                { IsoIec19794ChannelAttribute.ScalingValue, 1000 }
            };

            // Each packet becomes one sample point. X and Y are scaled by the ratios and truncated
            // toward zero; pressure and time pass through unchanged.
            foreach (var p in this.SignaturePackets)
            {
                var samplePoint = new IsoIec19794SamplePoint()
                {
                    Properties = new Dictionary<IsoIec19794Channel, int>() {
                        { IsoIec19794Channel.X, (int)(p.X * gridValueToDeviceValueRatioX) },
                        { IsoIec19794Channel.Y, (int)(p.Y * gridValueToDeviceValueRatioY) },
                        { IsoIec19794Channel.F, p.Pressure },
                        { IsoIec19794Channel.T, p.Time }
                    }
                };

                if (this.DeviceInformation.zAxis.Supported)
                {
                    samplePoint.Properties.Add(IsoIec19794Channel.Z, p.Z);
                }

                data.SamplePoints.Add(samplePoint);
            }
            // The 2014 model holds a list of bodies; this export always produces exactly one,
            // which is what FromIsoIec19794v2014FullFormat requires on import.
            return new IsoIec19794v2014Signature
            {
                Body = new List<IsoIec19794v2014Body>() { data }
            };
        }

        /// <summary>
        /// Convert signature given in IsoIec19794 full-format into SignatureDataContainer-object
        /// </summary>
        public static SignatureDataContainer FromIsoIec19794v2007FullFormat(IsoIec19794v2007Signature signature, CapturingComponentInformation capturingComponentInformation, GeneralInfo generalInfo)
        {
            // A null signature is rejected before Validate is called.
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // Validation runs before the channel lookups below. Those lookups use the indexer
            // directly, so the X and Y channels with Minimum and Maximum attributes must be
            // present or the lookup throws.
            signature.Validate();

            // A fresh DeviceInformation receives the caller's capturing-component and general
            // info. Everything else is derived from the ISO channel descriptions.
            var container = new SignatureDataContainer()
            {
                DeviceInformation = new DeviceInformation()
                {
                    CapturingComponent = capturingComponentInformation,
                    General = generalInfo
                }
            };

            // The X and Y minimums, rounded up, become the origin of the reconstructed signature
            // area.
            var offsetX = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            var offsetY = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Minimum]);

            var signatureAreaWidth = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            var signatureAreaHeight = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Maximum]);

            // Example: an X minimum of 100 and maximum of 10100 give an area at X 100 with width
            // 10100 - 100 = 10000.
            container.DeviceInformation.SignatureArea = new SignatureArea(new Point(offsetX, offsetY), new Size((int)(signatureAreaWidth - offsetX), (int)(signatureAreaHeight - offsetY)));

            // Without scaling information the physical size defaults to the area size in points.
            // This makes one grid unit count as one point.
            container.DeviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            container.DeviceInformation.PhysicalSizeInMetricUnit = container.DeviceInformation.SignatureArea.Size;

            // The physical size is recomputed only when both X and Y carry a ScalingValue;
            // otherwise the points default above stays.
            if (signature.Channels[IsoIec19794Channel.X].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue) && signature.Channels[IsoIec19794Channel.Y].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue))
            {
                // Example: area width 10000 and an X scaling of 100000 give 0.1. This is
                // multiplied by 1000 before ToPdfUnits treats it as millimeters, giving 100, and
                // the result is rounded up.
                var physicalWidth = (signatureAreaWidth - offsetX) / signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.ScalingValue];
                var physicalHeight = (signatureAreaHeight - offsetY) / signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.ScalingValue];
                container.DeviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling(MetricConversion.ToPdfUnits(physicalWidth * 1000.0, MetricUnits.Millimeters)), (int)Math.Ceiling(MetricConversion.ToPdfUnits(physicalHeight * 1000, MetricUnits.Millimeters)));
            }

            // The Z channel's presence turns on Z support, and its limits are rounded up to
            // integers.
            if (signature.Channels.ContainsKey(IsoIec19794Channel.Z))
            {
                container.DeviceInformation.zAxis.Supported = true;
                container.DeviceInformation.zAxis.Minimum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                container.DeviceInformation.zAxis.Maximum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            }

            // Pressure limits are cast to short after rounding up. Pressure counts as supported
            // only when the range spans more than one unit: 0..1 gives false, 0..1023 gives true.
            if (signature.Channels.ContainsKey(IsoIec19794Channel.F))
            {
                container.DeviceInformation.Pressure.Minimum = (short)Math.Ceiling(signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                container.DeviceInformation.Pressure.Maximum = (short)Math.Ceiling(signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Maximum]);
                container.DeviceInformation.Pressure.Supported = Math.Abs(container.DeviceInformation.Pressure.Maximum - container.DeviceInformation.Pressure.Minimum) > 1;
            }

            // Either an absolute time channel or a delta-time channel marks time as supported.
            if (signature.Channels.ContainsKey(IsoIec19794Channel.T) || signature.Channels.ContainsKey(IsoIec19794Channel.DT))
            {
                container.DeviceInformation.Time.Supported = true;
            }

            // A DT channel whose Const attribute is within 0.01 of 1.0 is taken to mean a fixed
            // sampling interval.
            if (signature.Channels.ContainsKey(IsoIec19794Channel.DT) && signature.Channels[IsoIec19794Channel.DT].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const) && Math.Abs(signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.Const] - 1.0) < 0.01)
            {
                container.DeviceInformation.Time.FixedSamplingRate = true;
                // Example: a DT ScalingValue of 200 gives ceil(1000 / 200) = 5, stored as
                // SamplingRatePointsPerSecond.
                container.DeviceInformation.Time.SamplingRatePointsPerSecond = (short)Math.Ceiling(1000 / signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue]);
            }

            // Packets keep the order of the sample points, one per point.
            container.SignaturePackets = new SignaturePacket[signature.Body.SamplePoints.Count];
            // Running time accumulator shared by the fixed-rate and delta-time branches below. It
            // starts at 0 for the first sample.
            var time = 0;
            for (var i = 0; i < signature.Body.SamplePoints.Count; i++)
            {
                var point = signature.Body.SamplePoints[i];

                // X and Y are taken as stored in the sample, without undoing any grid ratio
                // applied on export. A sample without X or Y throws at the indexer.
                var packet = new SignaturePacket()
                {
                    X = point.Properties[IsoIec19794Channel.X],
                    Y = point.Properties[IsoIec19794Channel.Y]
                };

                if (point.Properties.ContainsKey(IsoIec19794Channel.F))
                {
                    packet.Pressure = (short)point.Properties[IsoIec19794Channel.F];
                }

                // Branch priority: fixed rate first, then absolute T, then DT. A sample matching
                // none of them keeps the packet's default Time.
                if (container.DeviceInformation.Time.FixedSamplingRate)
                {
                    // With the value 5 from the example above, successive packets get times 0, 5,
                    // 10 and so on.
                    packet.Time = time;
                    time += container.DeviceInformation.Time.SamplingRatePointsPerSecond;
                }
                else if (point.Properties.ContainsKey(IsoIec19794Channel.T))
                {
                    // Example: T 150 with a T ScalingValue of 1000 gives ceil(150 / 1000 * 1000) =
                    // 150. The T channel must exist in Channels for this lookup to succeed.
                    packet.Time = (int)Math.Ceiling(point.Properties[IsoIec19794Channel.T] / signature.Channels[IsoIec19794Channel.T].Attributes[IsoIec19794ChannelAttribute.ScalingValue]*1000);
                }
                else if (point.Properties.ContainsKey(IsoIec19794Channel.DT))
                {
                    // Each packet gets the time accumulated before its own delta is added. Deltas
                    // of 10 and 10 with a scaling of 1000 give times 0, 10 and 20 for three
                    // points.
                    packet.Time = time;
                    time += (int)Math.Ceiling(point.Properties[IsoIec19794Channel.DT] / signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }

                if (point.Properties.ContainsKey(IsoIec19794Channel.Z))
                {
                    // Z is stored as a short, so values outside the 16-bit range wrap.
                    packet.Z = (short)point.Properties[IsoIec19794Channel.Z];
                }

                container.SignaturePackets[i] = packet;
            }

            return container;
        }

        /// <summary>
        /// Convert signature given in IsoIec19794 full-format into SignatureDataContainer-object
        /// </summary>
        public static SignatureDataContainer FromIsoIec19794v2014FullFormat(IsoIec19794v2014Signature signature, CapturingComponentInformation capturingComponentInformation, GeneralInfo generalInfo)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // Validation of the outer signature comes before the body-count check.
            signature.Validate();

            // Only a single body can be mapped to one container. Zero bodies, several bodies or a
            // null list all throw.
            if (signature.Body == null || signature.Body.Count != 1)
            {
                throw new ApplicationException("Signature must contain exactly one body!");
            }

            // Delegates to the body overload, which validates the body again and performs the
            // actual mapping.
            return FromIsoIec19794v2014FullFormat(signature.Body[0], capturingComponentInformation, generalInfo);
        }

        /// <summary>
        /// Convert signature given in IsoIec19794 full-format into SignatureDataContainer-object
        /// </summary>
        public static SignatureDataContainer FromIsoIec19794v2014FullFormat(IsoIec19794v2014Body signature, CapturingComponentInformation capturingComponentInformation, GeneralInfo generalInfo)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // The body overload mirrors the 2007 import step by step, differing only in the
            // physical-size conversion.
            signature.Validate();

            var container = new SignatureDataContainer()
            {
                DeviceInformation = new DeviceInformation()
                {
                    CapturingComponent = capturingComponentInformation,
                    General = generalInfo
                }
            };

            var offsetX = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Minimum]);
            var offsetY = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Minimum]);

            var signatureAreaWidth = Math.Ceiling(signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            var signatureAreaHeight = Math.Ceiling(signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.Maximum]);

            // Example: minimums of 0 and maximums of 10000 and 8000 give an area at the origin
            // that is 10000 by 8000.
            container.DeviceInformation.SignatureArea = new SignatureArea(new Point(offsetX, offsetY), new Size((int)(signatureAreaWidth - offsetX), (int)(signatureAreaHeight - offsetY)));

            container.DeviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            container.DeviceInformation.PhysicalSizeInMetricUnit = container.DeviceInformation.SignatureArea.Size;

            if (signature.Channels[IsoIec19794Channel.X].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue) && signature.Channels[IsoIec19794Channel.Y].Attributes.ContainsKey(IsoIec19794ChannelAttribute.ScalingValue))
            {
                var physicalWidth = (signatureAreaWidth - offsetX) / signature.Channels[IsoIec19794Channel.X].Attributes[IsoIec19794ChannelAttribute.ScalingValue];
                var physicalHeight = (signatureAreaHeight - offsetY) / signature.Channels[IsoIec19794Channel.Y].Attributes[IsoIec19794ChannelAttribute.ScalingValue];

                // Unlike the 2007 import, the width over scaling value goes to ToPdfUnits as
                // millimeters without a factor of 1000. Example: 10000 / 100 = 100, converted and
                // rounded up.
                container.DeviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling(MetricConversion.ToPdfUnits(physicalWidth, MetricUnits.Millimeters)), (int)Math.Ceiling(MetricConversion.ToPdfUnits(physicalHeight, MetricUnits.Millimeters)));
            }

            if (signature.Channels.ContainsKey(IsoIec19794Channel.Z))
            {
                container.DeviceInformation.zAxis.Supported = true;
                container.DeviceInformation.zAxis.Minimum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                container.DeviceInformation.zAxis.Maximum = (int)Math.Ceiling(signature.Channels[IsoIec19794Channel.Z].Attributes[IsoIec19794ChannelAttribute.Maximum]);
            }

            if (signature.Channels.ContainsKey(IsoIec19794Channel.F))
            {
                container.DeviceInformation.Pressure.Minimum = (short)Math.Ceiling(signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Minimum]);
                container.DeviceInformation.Pressure.Maximum = (short)Math.Ceiling(signature.Channels[IsoIec19794Channel.F].Attributes[IsoIec19794ChannelAttribute.Maximum]);
                // Same rule as the 2007 import: pressure is supported only if the range spans more
                // than one unit.
                container.DeviceInformation.Pressure.Supported = Math.Abs(container.DeviceInformation.Pressure.Maximum - container.DeviceInformation.Pressure.Minimum) > 1;
            }

            if (signature.Channels.ContainsKey(IsoIec19794Channel.T) || signature.Channels.ContainsKey(IsoIec19794Channel.DT))
            {
                container.DeviceInformation.Time.Supported = true;
            }

            if (signature.Channels.ContainsKey(IsoIec19794Channel.DT) && signature.Channels[IsoIec19794Channel.DT].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const) && Math.Abs(signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.Const] - 1.0) < 0.01)
            {
                container.DeviceInformation.Time.FixedSamplingRate = true;
                // Example: a DT scaling of 250 gives ceil(1000 / 250) = 4.
                container.DeviceInformation.Time.SamplingRatePointsPerSecond = (short)Math.Ceiling(1000 / signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue]);
            }

            container.SignaturePackets = new SignaturePacket[signature.SamplePoints.Count];
            var time = 0;
            for (var i = 0; i < signature.SamplePoints.Count; i++)
            {
                var point = signature.SamplePoints[i];

                var packet = new SignaturePacket()
                {
                    X = point.Properties[IsoIec19794Channel.X],
                    Y = point.Properties[IsoIec19794Channel.Y]
                };

                if (point.Properties.ContainsKey(IsoIec19794Channel.F))
                {
                    packet.Pressure = (short)point.Properties[IsoIec19794Channel.F];
                }

                // Same time priority as the 2007 import: fixed rate, then T, then DT. When none
                // applies, Time keeps its default.
                if (container.DeviceInformation.Time.FixedSamplingRate)
                {
                    packet.Time = time;
                    time += container.DeviceInformation.Time.SamplingRatePointsPerSecond;
                }
                else if (point.Properties.ContainsKey(IsoIec19794Channel.T))
                {
                    packet.Time = (int)Math.Ceiling(point.Properties[IsoIec19794Channel.T] / signature.Channels[IsoIec19794Channel.T].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }
                else if (point.Properties.ContainsKey(IsoIec19794Channel.DT))
                {
                    packet.Time = time;
                    // The accumulator grows after the assignment, so each packet's time is the sum
                    // of the deltas of all earlier samples.
                    time += (int)Math.Ceiling(point.Properties[IsoIec19794Channel.DT] / signature.Channels[IsoIec19794Channel.DT].Attributes[IsoIec19794ChannelAttribute.ScalingValue] * 1000);
                }

                if (point.Properties.ContainsKey(IsoIec19794Channel.Z))
                {
                    packet.Z = (short)point.Properties[IsoIec19794Channel.Z];
                }

                container.SignaturePackets[i] = packet;
            }

            return container;
        }

        /// <summary>
        /// Creates a new signaturedatacontainer from a list of packets
        /// </summary>        
        public static SignatureDataContainer FromSignaturePackets(ICollection<SignaturePacket> packets, bool getSizeWithAirMoves = false)
        {
            // packets must not be null, because Count is read to size the array.
            var container = new SignatureDataContainer()
            {
                SignaturePackets = new SignaturePacket[packets.Count]
            };
            var count = 0;
            foreach (var packet in packets)
            {
                // Packets are copied into the array in the collection's enumeration order. The
                // packet objects themselves are stored, not cloned.
                container.SignaturePackets[count] = packet;
                count++;
            }
            // Device information is derived from the same packets, and getSizeWithAirMoves is
            // forwarded unchanged.
            container.DeviceInformation = DeviceInformation.FromSignaturePackets(packets, getSizeWithAirMoves);

            return container;
        }

        /// <summary>
        /// Load SignatureDataContainer-object from XmlDocument
        /// </summary>
        /// <param name="signatureDataContainerXml">timestamped XSDC</param>        
        public void LoadFromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            XmlNode node;
            // DocumentElement is null for an empty document, which the check below turns into an
            // error.
            var root = signatureDataContainerXml.DocumentElement;
            // The inner blocks wrap their errors as ArgumentException. The outer catch then wraps
            // every exception, including the root-name check, in
            // SignatureDataXmlParseFailedException, which carries the offending document.
            try
            {
                //Validate XmlDocument
                if (root == null || root.Name != XmlRootNode)
                {
                    throw new ArgumentException("XmlDocument is not in the expected SignatureDataContainerXML-format, or is corrupted");
                }

                //continue with data
                try
                {
                    //DeviceInformation-element:
                    node = root.GetElementsByTagName("DeviceInformation")[0];

                    // GetElementsByTagName searches the whole subtree, so the first
                    // DeviceInformation element at any depth is used. If there is none, the
                    // indexer yields null, node.OuterXml throws, and the error is reported as an
                    // unreadable Device-element.
                    DeviceInformation = DeviceInformation.FromXmlString(node.OuterXml);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not read Device-element", ex);
                }

                // DeviceInformation has already been replaced at this point. A failure from here
                // on leaves this instance with the new device data but the previous packets, and
                // possibly a new Binding.
                try
                {

                    //Binding:
                    node = root.SelectSingleNode("Binding | Tablet/Binding");
                    // The XPath accepts a Binding element either directly under the root or under
                    // a Tablet child. An empty Binding element leaves the Binding property
                    // untouched.
                    if (node != null)
                    {
                        node = node.FirstChild;
                        if (node != null)
                        {
                            Binding = BindingParser.LoadFromXml(node);
                        }
                    }

                    //Signature
                    node = root.GetElementsByTagName("SignaturePackets")[0];

                    // Both attributes are parsed with XmlConvert, so a missing (empty) attribute
                    // throws FormatException, which is reported as a packets-element error.
                    var packetFormatId = XmlConvert.ToInt32(((XmlElement)node).GetAttribute("PacketFormatId"));
                    var packetCount = XmlConvert.ToInt32(((XmlElement)node).GetAttribute("PacketCount"));

                    //we expect it to be base64-encoded
                    var packets = ParsePackets(node.InnerText.Trim(), packetFormatId, packetCount);

                    // Packets are assigned only after the whole block has decoded, so a decoding
                    // error keeps the previous packet array.
                    SignaturePackets = packets;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Could not read or de-serialize packets-element", ex);
                }
            }
            catch (Exception ex)
            {
                throw new SignatureDataXmlParseFailedException("Could not load BiometricSignatureDataContainer from XmlDocument", signatureDataContainerXml, ex);
            }
        }

        /// <summary>
        /// Load SignatureDataContainer-object from string
        /// </summary>
        /// <param name="signatureDataContainerXmlString">timestamped XSDC string</param>        
        public void LoadFromXmlString(string signatureDataContainerXmlString)
        {
            // The string is parsed into a document first; all format checks then happen in
            // LoadFromXmlDocument.
            var xmlDocument = SafeXmlDocument.FromString(signatureDataContainerXmlString, false);

            this.LoadFromXmlDocument(xmlDocument);
        }

        #endregion Public Methods

        #region Static Methods / Constructor

        /// <summary>
        /// Simple static constructor
        /// </summary>
        /// <param name="signatureDataContainerXmlString">Signaturedatacontainer as XML-string</param>
        /// <returns>Instance of SignatureDataContainer</returns>
        public static SignatureDataContainer FromXmlString(string signatureDataContainerXmlString)
        {
            // Convenience factory that loads into a new empty instance, so a failed load throws
            // instead of returning a partly filled container.
            var result = new SignatureDataContainer();
            result.LoadFromXmlString(signatureDataContainerXmlString);
            return result;
        }

        /// <summary>
        /// Simple static constructor
        /// </summary>
        /// <param name="signatureDataContainerXml">Signaturedatacontainer as XmlDocument</param>
        /// <returns>Instance of SignatureDataContainer</returns>
        public static SignatureDataContainer FromXmlDocument(XmlDocument signatureDataContainerXml)
        {
            // Same pattern as FromXmlString, starting from an already parsed document.
            var result = new SignatureDataContainer();
            result.LoadFromXmlDocument(signatureDataContainerXml);
            return result;
        }

        /// <summary>
        /// Decrypt EncryptedSignatureDataContainer
        /// </summary>
        /// <param name="encryptedSignatureDataContainer">EncryptedSignatureDataContainer to decrypt</param>
        /// <param name="decryptionCertificate">Certificate to use for decryption</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer Decrypt(EncryptedSignatureDataContainer encryptedSignatureDataContainer, X509Certificate2 decryptionCertificate)
        {
            // The thumbprints must match exactly as strings. A certificate other than the one
            // recorded at encryption time is rejected before any cryptographic work.
            if (encryptedSignatureDataContainer.EncryptionCertificate.Thumbprint.Equals(decryptionCertificate.Thumbprint) == false)
            {
                throw new ArgumentException(nameof(decryptionCertificate), @"Provided certificate does not match EncryptedSignatureDataContainer");
            }

            // Decrypting the session key needs the private half of the certificate.
            if (!decryptionCertificate.HasPrivateKey)
            {
                throw new ArgumentException(nameof(decryptionCertificate), @"Provided certificate does not contain the required private key for decryption, but an enciphered dataset was provided");
            }

            // The private key must be an RSACryptoServiceProvider; another key type makes the cast
            // throw InvalidCastException, and a null key throws ApplicationException naming the
            // certificate subject.
            var rsa = (RSACryptoServiceProvider)decryptionCertificate.PrivateKey ?? throw new ApplicationException(@"Private key of decryption certificate: '" + encryptedSignatureDataContainer.EncryptionCertificate.Subject + @"' could not be acquired");

            // OAEP is used only when RsaPadding equals "oaep" ignoring case; any other string
            // selects PKCS#1 v1.5. These are the two values Encrypt writes.
            var symmetricKeyIvCombination = rsa.Decrypt(encryptedSignatureDataContainer.EncryptedSessionKey, encryptedSignatureDataContainer.RsaPadding.Equals("oaep", StringComparison.InvariantCultureIgnoreCase));
            // The RSA-decrypted bytes hold the symmetric key followed directly by the IV, and
            // DecryptSymmetric splits them.
            return DecryptSymmetric(encryptedSignatureDataContainer, symmetricKeyIvCombination);
        }

        /// <summary>
        /// Decrypt EncryptedSignatureDataContainer
        /// </summary>
        /// <param name="encryptedSignatureDataContainer">EncryptedSignatureDataContainer to decrypt</param>
        /// <param name="aesSessionKey">session-key to use for symmetric decryption (unencrypted)</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer DecryptSymmetric(EncryptedSignatureDataContainer encryptedSignatureDataContainer, byte[] aesSessionKey)
        {
            //split symmetric key into symmetric key & IV
            var key = new byte[encryptedSignatureDataContainer.KeySizeInBits / 8];
            // Example with the sizes Encrypt records: a key size of 256 bits takes the first 32
            // bytes, and a 128-bit IV takes the next 16, so the session key must be at least 48
            // bytes or Array.Copy throws.
            Array.Copy(aesSessionKey, key, key.Length);
            var iv = new byte[encryptedSignatureDataContainer.IvSizeInBits / 8];
            Array.Copy(aesSessionKey, key.Length, iv, 0, iv.Length);

            //Decrypt
            var rijndael = new RijndaelManaged
            {
                KeySize = encryptedSignatureDataContainer.KeySizeInBits,
                Mode = encryptedSignatureDataContainer.CipherMode,
                Padding = encryptedSignatureDataContainer.PaddingMode,
                BlockSize = encryptedSignatureDataContainer.CipherSizeInBits,
                Key = key,
                IV = iv
            };

            // All cipher parameters come from the container. CipherSizeInBits is applied as the
            // block size, and Encrypt records 128.
            var decryptor = rijndael.CreateDecryptor();

            // Padding removal can only shrink the data, so a buffer the size of the ciphertext
            // always fits the plaintext. With PKCS7 and 16-byte blocks, a 4096-byte ciphertext
            // yields at most 4096 plaintext bytes.
            var encryptedOutput = new byte[encryptedSignatureDataContainer.EncryptedData.Length];
            int numDecrypted;
            using (var encryptedInputStream = new MemoryStream(encryptedSignatureDataContainer.EncryptedData))
            {
                // The number of bytes read is kept because the plaintext is shorter than the
                // buffer once padding is removed.
                numDecrypted = new CryptoStream(encryptedInputStream, decryptor, CryptoStreamMode.Read).Read(encryptedOutput, 0, encryptedOutput.Length);
            }
            // Only the bytes actually read are kept. They are parsed as XML, turned back into a
            // string and loaded via FromXmlString, so all of LoadFromXmlDocument's format checks
            // apply.
            var decryptedOutput = new byte[numDecrypted];
            Array.Copy(encryptedOutput, decryptedOutput, numDecrypted);

            //Create XmlDocument from result & create SignatureDataContainer from specified columns
            return FromXmlString(SafeXmlDocument.FromBytes(decryptedOutput, false).OuterXml);
        }

        /// <summary>
        /// Decrypt StepoverSignatureDataContainer
        /// for symmetric encryption use
        /// </summary>
        /// <param name="stepOverSignatureDataContainer">StepoverSignatureDataContainer to decrypt</param>
        /// <param name="metaDataDecryptionCertificate">Certificate to use for metadata-decryption</param>
        /// <param name="bioDataDecryptionCertificate">Certificate to use for biometric-data-decryption</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer Decrypt(StepOverSignatureDataContainer stepOverSignatureDataContainer, X509Certificate2 metaDataDecryptionCertificate, X509Certificate2 bioDataDecryptionCertificate)
        {
            //get metadata
            var metadata = stepOverSignatureDataContainer.EncryptedSignatureDataContainer.Decrypt(metaDataDecryptionCertificate);

            //get decompressed biodata
            var packets = stepOverSignatureDataContainer.DecryptStepoverSignature(metadata.Binding, metadata.DeviceInformation, bioDataDecryptionCertificate);
            // The metadata is decrypted first because its Binding and DeviceInformation are inputs
            // to decrypting the biometric part. The decrypted packets then replace whatever
            // packets the metadata carried.
            metadata.SignaturePackets = packets.ToArray();

            return metadata;
        }

        /// <summary>
        /// Decrypt StepoverSignatureDataContainer
        /// for symmetric encryption use
        /// </summary>
        /// <param name="stepOverSignatureDataContainer">StepoverSignatureDataContainer to decrypt</param>
        /// <param name="stepOverMetaSignatureDataContainer">metadata that suppors the decryption of the StepoverSignatureDataContainer</param>
        /// <param name="aesKeyBioData">key for the AES encryption of the biometric data</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer DecryptSymmetric(StepOverSignatureDataContainer stepOverSignatureDataContainer, SignatureDataContainer stepOverMetaSignatureDataContainer, byte[] aesKeyBioData)
        {
            //get decompressed biodata
            var packets = stepOverSignatureDataContainer.DecryptStepoverSignatureSymmetric(stepOverMetaSignatureDataContainer.Binding, stepOverMetaSignatureDataContainer.DeviceInformation, aesKeyBioData);
            // The metadata container passed in is modified and returned as the same instance, not
            // a copy.
            stepOverMetaSignatureDataContainer.SignaturePackets = packets.ToArray();

            return stepOverMetaSignatureDataContainer;
        }

        /// <summary>
        /// Decrypt StepoverSignatureDataContainer
        /// </summary>
        /// <param name="stepOverSignatureDataContainer">StepoverSignatureDataContainer to decrypt</param>
        /// <param name="bioDataDecryptionCertificate">Certificate to use for biometric-data-decryption</param>
        /// <param name="certificateStores">List of certificate stores to find certificates from, in order found</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer Decrypt(StepOverSignatureDataContainer stepOverSignatureDataContainer, X509Certificate2 bioDataDecryptionCertificate, IEnumerable<ICertificateStore> certificateStores)
        {
            //get metadata
            var metadata = stepOverSignatureDataContainer.EncryptedSignatureDataContainer.Decrypt(certificateStores);

            //get decompressed biodata
            var packets = stepOverSignatureDataContainer.DecryptStepoverSignature(metadata.Binding, metadata.DeviceInformation, bioDataDecryptionCertificate);
            // The metadata key is looked up in the stores; the biometric part uses the explicitly
            // supplied certificate.
            metadata.SignaturePackets = packets.ToArray();

            return metadata;
        }

        /// <summary>
        /// Decrypt StepoverSignatureDataContainer
        /// </summary>
        /// <param name="stepOverSignatureDataContainer">StepoverSignatureDataContainer to decrypt</param>
        /// <param name="certificateStores">List of certificate stores to find certificates from, in order found</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer Decrypt(StepOverSignatureDataContainer stepOverSignatureDataContainer, ICollection<ICertificateStore> certificateStores)
        {
            //get metadata
            var metadata = stepOverSignatureDataContainer.EncryptedSignatureDataContainer.Decrypt(certificateStores);

            //get decompressed biodata
            var packets = stepOverSignatureDataContainer.DecryptStepoverSignature(metadata.Binding, metadata.DeviceInformation, certificateStores);
            // Both the metadata and the biometric part resolve their certificates from the same
            // collection of stores.
            metadata.SignaturePackets = packets.ToArray();

            return metadata;
        }

        /// <summary>
        /// Decrypt EncryptedSignatureDataContainer with certificate of given subject
        /// </summary>
        /// <param name="encryptedSignatureDataContainer">EncryptedSignatureDataContainer to decrypt</param>
        /// <param name="certificateStores">Certificate stores to use, if containter has public key stored in location</param>
        /// <returns>Decrypted dataset</returns>
        public static SignatureDataContainer Decrypt(EncryptedSignatureDataContainer encryptedSignatureDataContainer, IEnumerable<ICertificateStore> certificateStores)
        {
            X509Certificate2 decryptionCert = null;

            // Stores are tried in enumeration order, and the first one that returns a certificate
            // for the recorded thumbprint wins; later stores are not consulted.
            foreach (var c in certificateStores)
            {
                var cert = c.FindNewestCertificateByThumbprint(encryptedSignatureDataContainer.EncryptionCertificate.Thumbprint, true);
                if (cert == null)
                {
                    continue;
                }
                decryptionCert = cert;
                break;
            }

            // No store had a matching certificate, so decryption cannot proceed.
            if (decryptionCert == null)
            {
                throw new ApplicationException(@"Private key of decryption certificate: '" + encryptedSignatureDataContainer.EncryptionCertificate.Subject + @"' could not be acquired");
            }

            // The certificate overload still checks the thumbprint and whether a private key is
            // present, so a match without a private key fails there.
            return Decrypt(encryptedSignatureDataContainer, decryptionCert);
        }

        #endregion Static Methods / Constructor

        #region Private Methods

        /// <summary>
        /// Big-endian assembly: bytes 00 00 01 02 give 258, and a first byte of 0x80 or higher
        /// gives a negative value.
        /// </summary>
        internal static int BytesToInt32(byte a, byte b, byte c, byte d)
        {
            return (a << 24) | (b << 16) | (c << 8) | d;
        }

        /// <summary>
        /// Big-endian with sign: bytes FF FE give 0xFFFE, which the short cast turns into -2.
        /// </summary>
        internal static short BytesToInt16(byte a, byte b)
        {
            return (short)((a << 8) | b);
        }

        /// <summary>
        /// Decodes the base64 payload written by ToEncodedSignature. It throws ArgumentException
        /// for empty data, a non-positive count, a byte length that does not match the layout, or
        /// an unknown layout id.
        /// </summary>
        internal static SignaturePacket[] ParsePackets(string encodedData, int packetFormatId, int packetCount)
        {
            if (string.IsNullOrEmpty(encodedData))
            {
                throw new ArgumentException("encodedData is empty!");
            }

            if (packetCount <= 0)
            {
                throw new ArgumentException("packetCount is invalid!");
            }

            //data encoded in packets
            var array = Convert.FromBase64String(encodedData);

            // Scratch buffers are reused for every field, since each value is converted
            // immediately after its read.
            var raw32 = new byte[4];
            var raw16 = new byte[2];

            switch (packetFormatId)
            {
                case 1:
                    #region decode Id1

                    // Layout 1 uses 14 bytes per packet: X 4, Y 4, pressure 2 and time 4. Three
                    // packets must decode to exactly 42 bytes.
                    if (packetCount * 14 != array.Length)
                    {
                        throw new ArgumentException("data-length does not match packetCount!");
                    }

                    var packets1 = new SignaturePacket[packetCount];
                    var m1 = new MemoryStream(array);

                    for (var i = 0; i < packetCount; i++)
                    {
                        var p = new SignaturePacket();
                        // The length check above guarantees the stream holds every byte these
                        // reads request.
                        m1.Read(raw32, 0, 4);
                        p.X = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        m1.Read(raw32, 0, 4);
                        p.Y = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        m1.Read(raw16, 0, 2);
                        p.Pressure = BytesToInt16(raw16[0], raw16[1]);
                        m1.Read(raw32, 0, 4);
                        p.Time = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        packets1[i] = p;
                    }
                    m1.Close();

                    return packets1;

                #endregion decode Id1

                case 2:
                    #region decode Id2

                    // Layout 2 uses 21 bytes per packet: X 4, Y 4, Z 2, pressure 2, time 4,
                    // azimuth 2, elevation 1 and rotation 2.
                    if (packetCount * 21 != array.Length)
                    {
                        throw new ArgumentException("data-length does not match packetCount!");
                    }

                    var packets2 = new SignaturePacket[packetCount];
                    var m2 = new MemoryStream(array);

                    for (var i = 0; i < packetCount; i++)
                    {
                        var p = new SignaturePacket();
                        m2.Read(raw32, 0, 4);
                        p.X = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        m2.Read(raw32, 0, 4);
                        p.Y = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        m2.Read(raw16, 0, 2);
                        p.Z = BytesToInt16(raw16[0], raw16[1]);
                        m2.Read(raw16, 0, 2);
                        p.Pressure = BytesToInt16(raw16[0], raw16[1]);
                        m2.Read(raw32, 0, 4);
                        p.Time = BytesToInt32(raw32[0], raw32[1], raw32[2], raw32[3]);
                        packets2[i] = p;
                        m2.Read(raw16, 0, 2);
                        p.Azimuth = BytesToInt16(raw16[0], raw16[1]);
                        // Elevation is the only single-byte field, read with ReadByte and cast.
                        p.ElevationAngle = (byte)m2.ReadByte();
                        m2.Read(raw16, 0, 2);
                        p.Rotation = BytesToInt16(raw16[0], raw16[1]);
                    }
                    m2.Close();

                    return packets2;

                #endregion decode Id2

                case 3:
                    #region decode Id3

                    // Layout 3 uses 8 bytes per packet, each field a signed 16-bit value, so
                    // stored bytes FF FE in X decode to -2.
                    if (packetCount * 8 != array.Length)
                    {
                        throw new ArgumentException("data-length does not match packetCount!");
                    }

                    var packets3 = new SignaturePacket[packetCount];
                    var m3 = new MemoryStream(array);

                    for (var i = 0; i < packetCount; i++)
                    {
                        var p = new SignaturePacket();
                        m3.Read(raw16, 0, 2);
                        p.X = BytesToInt16(raw16[0], raw16[1]);
                        m3.Read(raw16, 0, 2);
                        p.Y = BytesToInt16(raw16[0], raw16[1]);
                        m3.Read(raw16, 0, 2);
                        p.Pressure = BytesToInt16(raw16[0], raw16[1]);
                        m3.Read(raw16, 0, 2);
                        // Time is read as 16 bits here; the encoder selects this layout only when
                        // the last packet's time is at most 32767.
                        p.Time = BytesToInt16(raw16[0], raw16[1]);
                        packets3[i] = p;
                    }
                    m3.Close();

                    return packets3;

                #endregion decode Id3

                // Any layout id other than 1, 2 or 3 is rejected.
                default:
                    throw new ArgumentException("packetFormatId is invalid!");
            }
        }

        /// <summary>
        /// Big-endian split, the inverse of BytesToInt32: 258 becomes 00 00 01 02, and -1 becomes
        /// FF FF FF FF.
        /// </summary>
        internal byte[] Int32ToBytes(int v)
        {
            var tmp = new byte[4];
            tmp[0] = (byte)((v & 0xFF000000) >> 24);
            tmp[1] = (byte)((v & 0x00FF0000) >> 16);
            tmp[2] = (byte)((v & 0x0000FF00) >> 8);
            tmp[3] = (byte)(v & 0x000000FF);
            return tmp;
        }

        /// <summary>
        /// Big-endian split, the inverse of BytesToInt16: -2 becomes FF FE.
        /// </summary>
        internal byte[] Int16ToBytes(Int16 v)
        {
            var tmp = new byte[2];
            tmp[0] = (byte)((v & 0xFF00) >> 8);
            tmp[1] = (byte)(v & 0xFF);
            return tmp;
        }

        /// <summary>
        /// Picks the most compact layout the data allows, writes every packet in that layout and
        /// returns the packet count, layout id and base64 text for ToXmlDocument.
        /// </summary>
        internal SessionInfo ToEncodedSignature()
        {
            var nr = SignaturePackets.Length;
            if (SignaturePackets == null || SignaturePackets.Length == 0)
            {
                throw new ArgumentException("No SignaturePackets given!");
            }

            if (DeviceInformation == null)
            {
                throw new ArgumentException("No DeviceInformation given!");
            }

            PacketFormatIds id;

            // Any pen data beyond X, Y, pressure and time forces the widest layout, 2, since only
            // it stores Z, azimuth, elevation and rotation.
            if (DeviceInformation.zAxis.Supported || DeviceInformation.SupportsAzimuth || DeviceInformation.SupportsElevation || DeviceInformation.SupportsPenRotation)
            {
                id = PacketFormatIds.Id2;
            }
            else if (DeviceInformation.SignatureArea.Left >= short.MinValue &&
                DeviceInformation.SignatureArea.Right <= short.MaxValue &&
                DeviceInformation.SignatureArea.Bottom >= short.MinValue &&
                DeviceInformation.SignatureArea.Top <= short.MaxValue &&
                SignaturePackets[nr - 1].Time <= short.MaxValue)
            {
                // Layout 3 is chosen when the device area edges fit in a short and the last
                // packet's time is at most 32767.
                id = PacketFormatIds.Id3;
            }
            else
            {
                // Layout 1 is the fallback for areas or times too large for 16 bits without extra
                // pen channels.
                id = PacketFormatIds.Id1;
            }

            // Code receives the packet count and Count the layout id as a byte, which
            // ToXmlDocument writes as PacketCount and PacketFormatId.
            var result = new SessionInfo()
            {
                Code = nr,
                Count = (byte)id
            };

            MemoryStream m1;
            MemoryStream m2;
            MemoryStream m3;

            switch (id)
            {
                case PacketFormatIds.Id1:
                    #region encode Id1

                    // The capacity is set to the exact layout size, 14 bytes per packet, so the
                    // stream does not need to grow.
                    m1 = new MemoryStream(nr * 14);
                    for (var i = 0; i < nr; i++)
                    {
                        var p = SignaturePackets[i];
                        m1.Write(Int32ToBytes(p.X), 0, 4);
                        m1.Write(Int32ToBytes(p.Y), 0, 4);
                        m1.Write(Int16ToBytes(p.Pressure), 0, 2);
                        m1.Write(Int32ToBytes(p.Time), 0, 4);
                    }

                    // The base64 text of the buffer is what ParsePackets decodes, with the same
                    // layout id.
                    result.Label = System.Convert.ToBase64String(m1.ToArray());
                    m1.Close();

                    break;

                #endregion encode Id1

                case PacketFormatIds.Id2:
                    #region encode Id2

                    // 21 bytes per packet, written in the same field order that ParsePackets reads
                    // for layout 2.
                    m2 = new MemoryStream(nr * 21);
                    for (var i = 0 ; i < nr ; i++)
                    {
                        var p = SignaturePackets[i];
                        m2.Write(Int32ToBytes(p.X), 0, 4);
                        m2.Write(Int32ToBytes(p.Y), 0, 4);
                        m2.Write(Int16ToBytes(p.Z), 0, 2);
                        m2.Write(Int16ToBytes(p.Pressure), 0, 2);
                        m2.Write(Int32ToBytes(p.Time), 0, 4);
                        m2.Write(Int16ToBytes(p.Azimuth), 0, 2);
                        m2.WriteByte(p.ElevationAngle);
                        m2.Write(Int16ToBytes(p.Rotation), 0, 2);
                    }

                    result.Label = System.Convert.ToBase64String(m2.ToArray());
                    m2.Close();

                    break;

                #endregion encode Id2

                case PacketFormatIds.Id3:
                    #region encode Id3

                    m3 = new MemoryStream(nr * 8);
                    for (var i = 0; i < nr; i++)
                    {
                        var p = SignaturePackets[i];
                        // Offset 2 writes only the low two bytes of the big-endian Int32. Example:
                        // 300 is 00 00 01 2C, so 01 2C is written and decodes back to 300.
                        m3.Write(Int32ToBytes(p.X), 2, 2);
                        m3.Write(Int32ToBytes(p.Y), 2, 2);
                        m3.Write(Int16ToBytes(p.Pressure), 0, 2);
                        m3.Write(Int32ToBytes(p.Time), 2, 2);
                    }

                    result.Label = System.Convert.ToBase64String(m3.ToArray());
                    m3.Close();

                    break;
                    #endregion encode Id3
            }
            return result;
        }

        /// <summary>
        /// Encrypt SignatureDataContainer without key escrow
        /// </summary>
        /// <returns>Encrypted version of the current dataset</returns>
        public EncryptedSignatureDataContainer Encrypt()
        {
            // Creates a new random symmetric key for each call, encrypts the container's XML with
            // it, then RSA-encrypts the key and IV with the certificate from SdkResources. Each
            // step is logged; a failure is logged and rethrown, and a final message is always
            // logged.
            try
            {
                SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Loading biometric data encryption certificate", null);
                // The encryption certificate comes from SdkResources, so the caller cannot choose
                // it in this method.
                var publicKeyCertificate = SdkResources.GetBiometricDataEncryptionCertificate();
                SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Successfully loaded biometric data encryption certificate (" + publicKeyCertificate.Thumbprint + ": " + publicKeyCertificate.Subject, null);

                // Rijndael with a 256-bit key, CBC and PKCS7. The block size is left at its
                // default of 128 bits, so the generated IV is 16 bytes.
                var symmetricRijndaelManaged = new RijndaelManaged
                {
                    KeySize = 256,
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7
                };
                symmetricRijndaelManaged.GenerateKey();
                symmetricRijndaelManaged.GenerateIV();

                SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Symmetric encryption object created", null);

                var encryptor = symmetricRijndaelManaged.CreateEncryptor();

                SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Starting encryption process", null);

                using (var outputStream = new MemoryStream())
                {
                    using (var inputTextStream = new MemoryStream())
                    {
                        // Serializing through ToXmlDocument means a container without device data
                        // or packets throws here and is logged by the catch.
                        ToXmlDocument().Save(inputTextStream);

                        SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Serialized xml dataset to bytearray", null);

                        var cryptoStreamSymmetric = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                        cryptoStreamSymmetric.Write(inputTextStream.ToArray(), 0, (int)inputTextStream.Length);
                        // FlushFinalBlock writes the last padded block. Without it the ciphertext
                        // would be incomplete and could not be decrypted.
                        cryptoStreamSymmetric.FlushFinalBlock();
                    }

                    // The ciphertext is copied out before the stream is cleared and reused for the
                    // key blob.
                    var encryptedData = outputStream.ToArray();

                    SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Dataset has been encrypted", null);

                    //Merge symmetric Key and IV
                    outputStream.SetLength(0);
                    // The buffer is emptied and refilled with the key followed by the IV, 32 + 16
                    // = 48 bytes. DecryptSymmetric relies on this order and on the recorded sizes
                    // when it splits the blob.
                    outputStream.Write(symmetricRijndaelManaged.Key, 0, symmetricRijndaelManaged.Key.Length);
                    outputStream.Write(symmetricRijndaelManaged.IV, 0, symmetricRijndaelManaged.IV.Length);

                    SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Combined private key and iv", null);

                    // The certificate's public key must be an RSACryptoServiceProvider; any other
                    // key type makes this cast throw.
                    var publicKey = (RSACryptoServiceProvider) publicKeyCertificate.PublicKey.Key;

                    SdkLogging.Log(nameof(SignatureDataContainer)+"."+nameof(Encrypt)+"(): Generated public key-encryption object from encryption certificate", null);

                    // The flag is read once, so the padding used for Encrypt and the RsaPadding
                    // label stored with the result always agree.
                    var useOaepPadding = BiometricEncryptionUseOaepPadding;
                    
                    // The key and IV sizes are computed from the generated arrays (32 * 8 = 256,
                    // 16 * 8 = 128). CipherSizeInBits is fixed at 128 and is later used as the
                    // block size in DecryptSymmetric.
                    var encryptedDataSet = new EncryptedSignatureDataContainer
                    {
                        CipherSizeInBits = 128,
                        KeySizeInBits = symmetricRijndaelManaged.Key.Length * 8,
                        IvSizeInBits = symmetricRijndaelManaged.IV.Length * 8,
                        CipherMode = symmetricRijndaelManaged.Mode,
                        PaddingMode = symmetricRijndaelManaged.Padding,
                        EncryptedData = encryptedData,
                        EncryptedSessionKey = publicKey.Encrypt(outputStream.ToArray(), useOaepPadding),
                        EncryptionCertificate = publicKeyCertificate,
                        RsaPadding = useOaepPadding ? "oaep" : "pkcs1v15"
                    };

                    SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Encryption finished", null);

                    return encryptedDataSet;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, then rethrown with throw; so the original exception and
                // stack trace reach the caller.
                SdkLogging.Log(@"'SignatureDataContainer.Encrypt' failed while encrypting set of data", ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so the log always records the end of the
                // call.
                SdkLogging.Log(nameof(SignatureDataContainer) + "." + nameof(Encrypt) + "(): Finished", null);
            }
        }

        #endregion Private Methods
    }
}
