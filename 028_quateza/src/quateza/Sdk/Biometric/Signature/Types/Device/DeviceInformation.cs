/*
 * Describes the capabilities of a signature capture device and moves that description between
 * three forms. The capabilities are identity, capturing component, physical size and unit,
 * signature area, pressure, z-axis, timing, and azimuth, elevation and pen-rotation support.
 * ToXmlDocument and LoadFromXml write and read a versioned XML element, and the copy constructor
 * clones an instance by passing it through both. SerializeTo and DeserializeFrom flatten the same
 * data into a list of typed values and read it back, handing each nested section to its own
 * methods in one fixed order that both must share. FromSignaturePackets builds a description from
 * captured packets alone. LoadFromXml fills the nested objects in place, so they must already
 * exist, which both constructors arrange.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    /// <summary>
    /// This instance owns its nested section objects. DeserializeFrom replaces them with new
    /// objects, while LoadFromXml only changes their values in place.
    /// </summary>
    public class DeviceInformation : SerializableObjectList
    {
        public const string XmlRootNode = "DeviceInformation";

        private CapturingComponentInformation capturingComponent;
        private GeneralInfo general;
        /// <summary>
        /// Width and height are in the unit held in physicalSizeMetricUnit, and the two are always
        /// read, written and serialized together.
        /// </summary>
        private Size physicalSizeInMetricUnit;
        private MetricUnits physicalSizeMetricUnit;
        private PressureInformation pressure;
        private SignatureArea signatureArea;
        private bool supportsAzimuth;
        private bool supportsElevation;
        private bool supportsPenRotation;
        private TimeInformation time;
        private zAxisInformation zAxisInfo;

        /// <summary>
        /// Makes a copy by writing the source to XML and loading it back, so the copy gets its own
        /// nested objects. A null source yields a default instance. The copied licensing value is
        /// whatever ToXmlDocument writes, so it depends on the license check there.
        /// </summary>
        public DeviceInformation(DeviceInformation deviceInformation)
            : this()
        {
            if (deviceInformation != null)
            {
                LoadFromXml(deviceInformation.ToXmlDocument().OuterXml);
            }
        }

        /// <summary>
        /// Creates every nested section, so LoadFromXml and chains such as General.Name can be used
        /// at once. The unit is left at the enum's default value.
        /// </summary>
        public DeviceInformation()
        {
            General = new GeneralInfo();
            CapturingComponent = new CapturingComponentInformation();
            SignatureArea = new SignatureArea();
            zAxis = new zAxisInformation();
            PhysicalSizeInMetricUnit = new Size();
            Pressure = new PressureInformation();
            Time = new TimeInformation();
        }

        public CapturingComponentInformation CapturingComponent
        {
            get { return capturingComponent; }
            set { this.capturingComponent = value; }
        }

        public GeneralInfo General
        {
            get { return general; }
            set { this.general = value; }
        }

        public Size PhysicalSizeInMetricUnit
        {
            get { return physicalSizeInMetricUnit; }
            set { this.physicalSizeInMetricUnit = value; }
        }

        public MetricUnits PhysicalSizeMetricUnit
        {
            get { return physicalSizeMetricUnit; }
            set { this.physicalSizeMetricUnit = value; }
        }

        public PressureInformation Pressure
        {
            get { return pressure; }
            set { this.pressure = value; }
        }

        public SignatureArea SignatureArea
        {
            get { return signatureArea; }
            set { this.signatureArea = value; }
        }

        public bool SupportsAzimuth
        {
            get { return supportsAzimuth; }
            set { this.supportsAzimuth = value; }
        }

        public bool SupportsElevation
        {
            get { return supportsElevation; }
            set { this.supportsElevation = value; }
        }

        public bool SupportsPenRotation
        {
            get { return supportsPenRotation; }
            set { this.supportsPenRotation = value; }
        }

        public TimeInformation Time
        {
            get { return time; }
            set { this.time = value; }
        }

        public zAxisInformation zAxis
        {
            get { return zAxisInfo; }
            set { this.zAxisInfo = value; }
        }

        /// <summary>
        /// Parses a DeviceInformation XML string into this instance, one section at a time in a
        /// fixed order. Each section reads its element and attributes inside its own try. A missing
        /// element or attribute, or a value XmlConvert cannot parse, therefore surfaces as an
        /// ArgumentException naming that section, with the cause as inner exception. Sections read
        /// before a failure keep their new values, and later sections keep their old ones.
        /// </summary>
        public void LoadFromXml(string signatureDataContainerXmlString)
        {
            var safeXml = SafeXmlDocument.FromString(signatureDataContainerXmlString, false);
            var root = safeXml.SelectSingleNode(@"/DeviceInformation");
            // The root must be a top-level DeviceInformation element, matching what ToXmlDocument
            // writes.
            if (root == null) throw new ArgumentException(@"Invalid XML; doesn't contain a valid DeviceInformation root node!");
            // Only version "1.0" is accepted, and any other value is rejected before any field is
            // changed.
            if (root.Attributes[@"version"].Value != @"1.0") throw new ArgumentException(@"Cannot deserialize DeviceInformation; version is '" + root.Attributes[@"version"].Value + @"', required '1.0'!");

            // SelectSingleNode returns null when the child is absent. Dereferencing that null
            // inside the try is what turns a missing section into the wrapped ArgumentException.
            var xpathNode = root.SelectSingleNode(@"General");
            try
            {
                this.General.Name = xpathNode.Attributes[@"name"].Value;
                this.General.DeviceIdentifier = xpathNode.Attributes[@"identifier"].Value;
                this.General.DeviceVersion = xpathNode.Attributes[@"version"].Value;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading General device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"CapturingComponent");
            try
            {
                this.CapturingComponent.Name = xpathNode.Attributes[@"name"].Value;
                this.CapturingComponent.Version = xpathNode.Attributes[@"version"].Value;
                // Licensing is optional, unlike name and version. When it is absent, the
                // component's existing licensing value is left as it is.
                if (xpathNode.Attributes[@"licensing"] != null) this.CapturingComponent.SetLicensing(xpathNode.Attributes[@"licensing"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading CapturingComponent device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"PhysicalSize");
            try
            {
                // Width and height must be integers in XML schema form. Anything else makes
                // XmlConvert throw, and the error is wrapped below.
                this.PhysicalSizeInMetricUnit = new Size(XmlConvert.ToInt32(xpathNode.Attributes[@"widthMu"].Value), XmlConvert.ToInt32(xpathNode.Attributes[@"heightMu"].Value));
                // A missing unit attribute falls back to MetersPerMillimeter. A present unit is
                // matched by name case-insensitively, so "pixels" parses as Pixels, while an
                // unknown name throws and is wrapped.
                this.PhysicalSizeMetricUnit = (xpathNode.Attributes[@"unit"] == null)
                                                  ? MetricUnits.MetersPerMillimeter
                                                  : (MetricUnits)Enum.Parse(typeof(MetricUnits),
                                                                            xpathNode.Attributes[@"unit"].Value, true);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading PhysicalSize device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"SignatureArea");
            try
            {
                // The XML stores the four edges as offsets, and Location takes the left and bottom
                // ones.
                this.SignatureArea.Location = new Point(XmlConvert.ToInt32(xpathNode.Attributes[@"leftOffsetMu"].Value), XmlConvert.ToInt32(xpathNode.Attributes[@"bottomOffsetMu"].Value));
                // Size is rebuilt from edge differences. For example, leftOffsetMu 10,
                // bottomOffsetMu 20, rightOffsetMu 110 and topOffsetMu 70 give Location (10,20)
                // and Size (100,50). A right edge below the left edge gives a negative width
                // without error.
                this.SignatureArea.Size = new Size(
                    XmlConvert.ToInt32(xpathNode.Attributes[@"rightOffsetMu"].Value) - this.SignatureArea.Location.X,
                    XmlConvert.ToInt32(xpathNode.Attributes[@"topOffsetMu"].Value) - this.SignatureArea.Location.Y);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading SignatureArea device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"ZAxis");
            try
            {
                // XmlConvert.ToBoolean accepts only the XML boolean forms "true", "false", "1" and
                // "0". Minimum and maximum must fit in Int16, or the section fails.
                this.zAxis.Supported = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
                this.zAxis.Minimum = XmlConvert.ToInt16(xpathNode.Attributes[@"minimum"].Value);
                this.zAxis.Maximum = XmlConvert.ToInt16(xpathNode.Attributes[@"maximum"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading zAxis device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"Pressure");
            try
            {
                this.Pressure.Supported = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
                this.Pressure.AirmovesSupported = XmlConvert.ToBoolean(xpathNode.Attributes[@"airmoves_supported"].Value);
                this.Pressure.Minimum = XmlConvert.ToInt16(xpathNode.Attributes[@"minimum"].Value);
                this.Pressure.Maximum = XmlConvert.ToInt16(xpathNode.Attributes[@"maximum"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading Pressure device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"Time");
            try
            {
                this.Time.Supported = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
                this.Time.TimeSupportDuringAirmoves = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported_during_airmoves"].Value);
                this.Time.FixedSamplingRate = XmlConvert.ToBoolean(xpathNode.Attributes[@"fixed_sampling_rate"].Value);
                // The sampling rate must also fit in Int16, so a value above 32767 fails the Time
                // section.
                this.Time.SamplingRatePointsPerSecond = XmlConvert.ToInt16(xpathNode.Attributes[@"sampling_rate_points_per_second"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading Time device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"Azimuth");
            try
            {
                // Azimuth, Elevation and PenRotation each carry only a supported flag.
                this.SupportsAzimuth = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading Azimuth device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"Elevation");
            try
            {
                this.SupportsElevation = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading Elevation device information!", ex);
            }

            xpathNode = root.SelectSingleNode(@"PenRotation");
            try
            {
                this.SupportsPenRotation = XmlConvert.ToBoolean(xpathNode.Attributes[@"supported"].Value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(@"When reading PenRotation device information!", ex);
            }
        }

        /// <summary>
        /// Derives a description from packets alone. The signature area comes from
        /// SignatureArea.FromSignaturePackets, with getSizeWithAirMoves passed through unchanged.
        /// Pressure is reported as supported from 0 up to the highest packet pressure, and every
        /// other capability is reported as unsupported. Fields not set here, such as the z-axis
        /// range and the sampling rate, keep the values their nested objects were created with.
        /// </summary>
        public static DeviceInformation FromSignaturePackets(ICollection<SignaturePacket> packets, bool getSizeWithAirMoves = false)
        {
            var executingAssemblyName = Assembly.GetExecutingAssembly().GetName();
            var sigArea = SignatureArea.FromSignaturePackets(packets, getSizeWithAirMoves);

            var devInfo = new DeviceInformation();

            // Starting at Int16.MinValue lets any reading replace the start value; for pressures
            // 120, 480 and 300 the maximum becomes 480. With no packets the loop never runs, and
            // Pressure.Maximum ends up -32768.
            var maxPres = Int16.MinValue;
            foreach (var packet in packets)
                if (packet.Pressure > maxPres)
                    maxPres = packet.Pressure;

            // The device identity is unknown here, so identifier and name are empty strings, not
            // null.
            devInfo.General.DeviceIdentifier = "";
            devInfo.General.Name = "";
            devInfo.General.DeviceVersion = executingAssemblyName.Version.ToString();
            // The component name gets the assembly's full display name, while both version fields
            // get only its version number.
            devInfo.CapturingComponent.Name = executingAssemblyName.FullName;
            devInfo.CapturingComponent.Version = executingAssemblyName.Version.ToString();
            devInfo.SupportsAzimuth = false;
            devInfo.SupportsElevation = false;
            devInfo.SupportsPenRotation = false;
            devInfo.zAxis.Supported = false;
            // The physical size reuses the area's width and height, which is why the unit is set
            // to Pixels rather than a metric unit.
            devInfo.PhysicalSizeInMetricUnit = new Size(sigArea.Width, sigArea.Height);
            devInfo.PhysicalSizeMetricUnit = MetricUnits.Pixels;
            devInfo.SignatureArea.Location = sigArea.Location;
            devInfo.SignatureArea.Size = sigArea.Size;
            devInfo.Time.Supported = false;
            devInfo.Time.TimeSupportDuringAirmoves = false;
            devInfo.Time.FixedSamplingRate = false;
            devInfo.Pressure.Supported = true;
            devInfo.Pressure.AirmovesSupported = false;
            devInfo.Pressure.Minimum = 0;
            devInfo.Pressure.Maximum = maxPres;
            return devInfo;
        }

        /// <summary>
        /// Fills a fresh default instance, so the same rules and exceptions as LoadFromXml apply.
        /// </summary>
        public static DeviceInformation FromXmlString(string signatureDataContainerXmlString)
        {
            var ds = new DeviceInformation();
            ds.LoadFromXml(signatureDataContainerXmlString);
            return ds;
        }

        /// <summary>
        /// Writes a DeviceInformation element with version "1.0" and one child per section, using
        /// the attribute names LoadFromXml expects. It then parses the written bytes back into a
        /// document. Null name, version and identifier strings are written as empty attributes, so
        /// the loader still finds them.
        /// </summary>
        public XmlDocument ToXmlDocument()
        {
            using (var ms = new MemoryStream())
            using (var textWriter = new XmlTextWriter(ms, Encoding.UTF8))
            {
                textWriter.WriteStartElement(@"DeviceInformation");
                textWriter.WriteAttributeString(@"version", @"1.0");
                textWriter.WriteStartElement(@"General");
                textWriter.WriteAttributeString(@"name", this.General.Name ?? string.Empty);
                textWriter.WriteAttributeString(@"version", this.General.DeviceVersion ?? string.Empty);
                textWriter.WriteAttributeString(@"identifier", this.General.DeviceIdentifier ?? string.Empty);
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"CapturingComponent");
                textWriter.WriteAttributeString(@"name", this.CapturingComponent.Name ?? string.Empty);
                textWriter.WriteAttributeString(@"version", this.CapturingComponent.Version ?? string.Empty);
                // The stored licensing value is written only when the DeviceSdk component is
                // licensed. Otherwise the fixed text "VerificationOnly" takes its place, and that
                // is also what a copy or a reload of this XML will see.
                textWriter.WriteAttributeString(@"licensing",
                                                (SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
                                                    ? this.CapturingComponent.Licensing
                                                    : "VerificationOnly");
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"PhysicalSize");
                // The unit is written by enum name, which the loader's case-insensitive Enum.Parse
                // reads back.
                textWriter.WriteAttributeString(@"unit", this.PhysicalSizeMetricUnit.ToString());
                textWriter.WriteAttributeString(@"widthMu", XmlConvert.ToString(this.PhysicalSizeInMetricUnit.Width));
                textWriter.WriteAttributeString(@"heightMu", XmlConvert.ToString(this.PhysicalSizeInMetricUnit.Height));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"SignatureArea");
                // The four edges are written under the offset names that the loader turns back
                // into Location and Size.
                textWriter.WriteAttributeString(@"leftOffsetMu", XmlConvert.ToString(this.SignatureArea.Left));
                textWriter.WriteAttributeString(@"bottomOffsetMu", XmlConvert.ToString(this.SignatureArea.Bottom));
                textWriter.WriteAttributeString(@"rightOffsetMu", XmlConvert.ToString(this.SignatureArea.Right));
                textWriter.WriteAttributeString(@"topOffsetMu", XmlConvert.ToString(this.SignatureArea.Top));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"ZAxis");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.zAxis.Supported));
                textWriter.WriteAttributeString(@"minimum", XmlConvert.ToString(this.zAxis.Minimum));
                textWriter.WriteAttributeString(@"maximum", XmlConvert.ToString(this.zAxis.Maximum));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"Pressure");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.Pressure.Supported));
                textWriter.WriteAttributeString(@"airmoves_supported", XmlConvert.ToString(this.Pressure.AirmovesSupported));
                textWriter.WriteAttributeString(@"minimum", XmlConvert.ToString(this.Pressure.Minimum));
                textWriter.WriteAttributeString(@"maximum", XmlConvert.ToString(this.Pressure.Maximum));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"Time");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.Time.Supported));
                textWriter.WriteAttributeString(@"supported_during_airmoves", XmlConvert.ToString(this.Time.TimeSupportDuringAirmoves));
                textWriter.WriteAttributeString(@"fixed_sampling_rate", XmlConvert.ToString(this.Time.FixedSamplingRate));
                textWriter.WriteAttributeString(@"sampling_rate_points_per_second", XmlConvert.ToString(this.Time.SamplingRatePointsPerSecond));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"Azimuth");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.SupportsAzimuth));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"Elevation");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.SupportsElevation));
                textWriter.WriteEndElement();
                textWriter.WriteStartElement(@"PenRotation");
                textWriter.WriteAttributeString(@"supported", XmlConvert.ToString(this.SupportsPenRotation));
                textWriter.WriteEndElement();
                // Closes the DeviceInformation root element opened at the start.
                textWriter.WriteEndElement();
                // Flush pushes buffered output into the stream, and rewinding to position 0 lets
                // FromStream read from the start. Without both steps the parser would see
                // incomplete data or none.
                textWriter.Flush();
                ms.Position = 0;
                return SafeXmlDocument.FromStream(ms, false);
            }
        }

        /// <summary>
        /// Appends values in this order: capturing component, general info, physical width, height
        /// and unit, pressure, signature area, the azimuth, elevation and pen-rotation flags, time,
        /// then z-axis. DeserializeFrom reads by position in exactly this order, so any change must
        /// be made in both methods. A null section is written as a fresh default object, which
        /// keeps the number of entries the same. A null list makes the direct Adds do nothing and
        /// is passed on to the sections.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            (CapturingComponent ?? new CapturingComponentInformation()).SerializeTo(dataTypeList);
            (General ?? new GeneralInfo()).SerializeTo(dataTypeList);
            dataTypeList?.Add(new SignedInt32DataType(PhysicalSizeInMetricUnit.Width));
            dataTypeList?.Add(new SignedInt32DataType(PhysicalSizeInMetricUnit.Height));
            // The unit goes out as its underlying integer, not its name.
            dataTypeList?.Add(new SignedInt32DataType((int)PhysicalSizeMetricUnit));
            (Pressure ?? new PressureInformation()).SerializeTo(dataTypeList);
            (SignatureArea ?? new SignatureArea()).SerializeTo(dataTypeList);
            dataTypeList?.Add(new BoolDataType(SupportsAzimuth));
            dataTypeList?.Add(new BoolDataType(SupportsElevation));
            dataTypeList?.Add(new BoolDataType(SupportsPenRotation));
            (Time ?? new TimeInformation()).SerializeTo(dataTypeList);
            (zAxis ?? new zAxisInformation()).SerializeTo(dataTypeList);
        }

        /// <summary>
        /// Reads the values written by SerializeTo, starting at startIdx, and returns the index
        /// just past the last one consumed so a caller can continue from there. Each section is
        /// replaced by a new object before it reads, and each nested DeserializeFrom returns the
        /// index for the next step. An entry of the wrong boxed type throws InvalidCastException,
        /// and reading past the end of the list throws ArgumentOutOfRangeException. Fields set
        /// before such a failure keep their new values.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            CapturingComponent = new CapturingComponentInformation();
            startIdx = CapturingComponent.DeserializeFrom(dataTypeList, startIdx);
            General = new GeneralInfo();
            startIdx = General.DeserializeFrom(dataTypeList, startIdx);
            // C# evaluates arguments left to right, so the first index is read as the width and
            // the next as the height, matching SerializeTo.
            PhysicalSizeInMetricUnit = new Size((int)dataTypeList[startIdx++].GetValue(), (int)dataTypeList[startIdx++].GetValue());
            // Any integer is cast to the enum without a range check.
            PhysicalSizeMetricUnit = (MetricUnits)(int)dataTypeList[startIdx++].GetValue();
            Pressure = new PressureInformation();
            startIdx = Pressure.DeserializeFrom(dataTypeList, startIdx);
            SignatureArea = new SignatureArea();
            startIdx = SignatureArea.DeserializeFrom(dataTypeList, startIdx);
            // The three flags sit between the signature area and time, in azimuth, elevation,
            // pen-rotation order.
            SupportsAzimuth = (bool)dataTypeList[startIdx++].GetValue();
            SupportsElevation = (bool)dataTypeList[startIdx++].GetValue();
            SupportsPenRotation = (bool)dataTypeList[startIdx++].GetValue();
            Time = new TimeInformation();
            startIdx = Time.DeserializeFrom(dataTypeList, startIdx);
            zAxis = new zAxisInformation();
            // The z-axis section is last, so the index it returns marks the end of this object.
            return zAxis.DeserializeFrom(dataTypeList, startIdx);
        }
    }
}
