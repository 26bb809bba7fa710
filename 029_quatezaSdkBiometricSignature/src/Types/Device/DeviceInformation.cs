/*
 * Describes a signature capture device and converts that description between three forms: an XML
 * element with a fixed set of child elements, a flat list of DataType values for the transport
 * protocol, and an estimate built from raw signature packets. LoadFromXml fills the nested objects
 * in place, so it relies on the constructor having created them first. The copy constructor and
 * FromXmlString both go through LoadFromXml. ToXmlDocument writes the element layout that
 * LoadFromXml reads, and SerializeTo and DeserializeFrom must walk the members in the same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
	public class DeviceInformation : SerializableObjectList
	{
		/// <summary>
		/// Name of the XML element that holds the device information.
		/// </summary>
		public const string RootNodeName = XmlRootNode;

		/// <summary>
		/// Copies another instance by writing it to XML and parsing that back, so the copy has its
		/// own nested objects. A null source keeps the defaults from the parameterless constructor.
		/// The Licensing value comes back as "undefined" when the DeviceSdk license check in
		/// ToXmlDocument fails.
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
		/// Creates every nested object up front. LoadFromXml and FromSignaturePackets assign into
		/// these instances and do not create their own.
		/// </summary>
		public DeviceInformation()
			: base()
		{
			General = new GeneralInfo();
			CapturingComponent = new CapturingComponentInformation();
			SignatureArea = new SignatureArea();
			zAxis = new zAxisInformation();
			PhysicalSizeInMetricUnit = new Size();
			Pressure = new PressureInformation();
			Time = new TimeInformation();
		}

		#region public properties
		public CapturingComponentInformation CapturingComponent { get; set; }

		public GeneralInfo General { get; set; }

		public Size PhysicalSizeInMetricUnit { get; set; }

		public MetricUnits PhysicalSizeMetricUnit { get; set; }

		public PressureInformation Pressure { get; set; }

		public SignatureArea SignatureArea { get; set; }

		public bool SupportsAzimuth { get; set; }

		public bool SupportsElevation { get; set; }

		public bool SupportsPenRotation { get; set; }

		public TimeInformation Time { get; set; }

		public zAxisInformation zAxis { get; set; }
		#endregion

		#region Methods
		public void LoadFromXml(string signatureDataContainerXmlString)
		{
			// The XPath is absolute, so the device element must be the root element of the parsed
			// document. An element nested inside a larger container is not found and leads to the
			// exception below.
			XmlNode devInfoNode = SafeXmlDocument
				.FromString(signatureDataContainerXmlString, false).SelectSingleNode("/" + XmlRootNode);
			if (devInfoNode == null)
			{
				throw new ArgumentException("No node \"sigCaptDevInfo\" could be found in the provided XML data.");
			}

			// Only version 1.0 is accepted, which is the version ToXmlDocument writes.
			if (devInfoNode.Attributes["version"].Value != "1.0")
			{
				throw new ArgumentException("Unsupported version of signature capturing device info.\r\nExpected version: " + devInfoNode.Attributes["version"].Value + "\r\nSupported: 1.0");
			}

			// forward the xmlDocument to the signature info structures
			XmlNode devInfoGeneralNode = devInfoNode.SelectSingleNode("general");
			// Each section below reads one child element inside its own try block. A missing
			// element or attribute fails on dereference, and an unparsable number or boolean fails
			// in XmlConvert; both are rethrown as ArgumentException with the original as inner
			// exception. Fields set by earlier sections stay changed when a later section fails.
			try
			{
				this.General.Name = devInfoGeneralNode.Attributes["devName"].Value;
				this.General.DeviceIdentifier = devInfoGeneralNode.Attributes["modelId"].Value;
				this.General.DeviceVersion= devInfoGeneralNode.Attributes["devVersion"].Value;
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'general' could be found.", ex);
			}


			XmlNode devInfoComponentNode = devInfoNode.SelectSingleNode("library");
			try
			{
				this.CapturingComponent.Name = devInfoComponentNode.Attributes["name"].Value;
				this.CapturingComponent.Version = devInfoComponentNode.Attributes["version"].Value;

				// The licensing attribute is optional; when it is absent, the current Licensing
				// value is kept.
				if (devInfoComponentNode.Attributes["licensing"] != null)
				{
					this.CapturingComponent.Licensing = devInfoComponentNode.Attributes["licensing"].Value;
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'library' could be found.", ex);
			}


			XmlNode devInfoPhysicalNode = devInfoNode.SelectSingleNode("physical");
			try
			{
				PhysicalSizeInMetricUnit = new Size(
					XmlConvert.ToInt32(devInfoPhysicalNode.Attributes["sizeX"].Value),
					XmlConvert.ToInt32(devInfoPhysicalNode.Attributes["sizeY"].Value)
					);

				// Centimeters is the default when the metric attribute is absent. When present, it
				// is parsed case-insensitively as a MetricUnits name, so both "Millimeters" (as
				// ToXmlDocument writes it) and "millimeters" are accepted.
				PhysicalSizeMetricUnit = MetricUnits.Centimeters;
				if (devInfoPhysicalNode.Attributes["metric"] != null)
				{
					PhysicalSizeMetricUnit = (MetricUnits)Enum.Parse(typeof(MetricUnits), devInfoPhysicalNode.Attributes["metric"].Value, true);
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'physical' could be found.", ex);
			}

			XmlNode devInfoSignatureNode = devInfoNode.SelectSingleNode("signature");
			try
			{
				// The area's location is its left/bottom corner, and its size is the difference to
				// right/top. For example, left 10, bottom 20, right 110 and top 70 give Location
				// (10,20) and Size (100,50).
				this.SignatureArea.Location = new Point(
					XmlConvert.ToInt32(devInfoSignatureNode.Attributes["left"].Value),
					XmlConvert.ToInt32(devInfoSignatureNode.Attributes["bottom"].Value)
					);
				this.SignatureArea.Size = new Size(
					XmlConvert.ToInt32(devInfoSignatureNode.Attributes["right"].Value) - this.SignatureArea.Location.X,
					XmlConvert.ToInt32(devInfoSignatureNode.Attributes["top"].Value) - this.SignatureArea.Location.Y);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'signature' could be found.", ex);
			}


			// The XML holds two pressure elements. SelectSingleNode returns the first match, which
			// goes to zAxis, while the last one goes to Pressure; this matches the order
			// ToXmlDocument writes them. With only one pressure element, both objects read from
			// it, and it must then also carry the airmove attribute.
			XmlNode devInfoZAxisNode = devInfoNode.SelectSingleNode("pressure");
			try
			{
				this.zAxis.Supported = XmlConvert.ToBoolean(devInfoZAxisNode.Attributes["supported"].Value);
				this.zAxis.Minimum = XmlConvert.ToInt16(devInfoZAxisNode.Attributes["min"].Value);
				this.zAxis.Maximum = XmlConvert.ToInt16(devInfoZAxisNode.Attributes["max"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'pressure' could be found.", ex);
			}


			XmlNode devInfoPressureNode = devInfoNode.SelectSingleNode("pressure[last()]");
			try
			{
				this.Pressure.Supported = XmlConvert.ToBoolean(devInfoPressureNode.Attributes["supported"].Value);
				this.Pressure.AirmovesSupported = XmlConvert.ToBoolean(devInfoPressureNode.Attributes["airmove"].Value);
				this.Pressure.Minimum = XmlConvert.ToInt16(devInfoPressureNode.Attributes["min"].Value);
				this.Pressure.Maximum = XmlConvert.ToInt16(devInfoPressureNode.Attributes["max"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'pressure' could be found.", ex);
			}


			XmlNode devInfoTimeNode = devInfoNode.SelectSingleNode("time");
			try
			{
				this.Time.Supported = XmlConvert.ToBoolean(devInfoTimeNode.Attributes["supported"].Value);
				this.Time.TimeSupportDuringAirmoves = XmlConvert.ToBoolean(devInfoTimeNode.Attributes["airmove"].Value);
				this.Time.FixedSamplingRate = XmlConvert.ToBoolean(devInfoTimeNode.Attributes["fixedRate"].Value);
				this.Time.SamplingRatePointsPerSecond = XmlConvert.ToInt16(devInfoTimeNode.Attributes["sampleRate"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'time' could be found.", ex);
			}

			XmlNode devInfoAzimuthNode = devInfoNode.SelectSingleNode("azimuth");
			try
			{
				this.SupportsAzimuth = XmlConvert.ToBoolean(devInfoAzimuthNode.Attributes["supported"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'azimuth' could be found.", ex);
			}


			XmlNode devInfoElevationNode = devInfoNode.SelectSingleNode("elevation");
			try
			{
				this.SupportsElevation = XmlConvert.ToBoolean(devInfoElevationNode.Attributes["supported"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'elevation' could be found.", ex);
			}


			XmlNode devInfoRotationNode = devInfoNode.SelectSingleNode("rotation");
			try
			{
				this.SupportsPenRotation = XmlConvert.ToBoolean(devInfoRotationNode.Attributes["supported"].Value);
			}
			catch (Exception ex)
			{
				throw new ArgumentException("Provided 'sigCaptDevInfo' XML structur is invalid.\r\nNo node 'rotation' could be found.", ex);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Creates a DeviceInformation structure from the packets of a signature.
		/// </summary>
		/// <param name="packets">List of SignaturePackets of a signature.</param>
		/// <param name="getSizeWithAirMoves">If true, air moves are also included for getting the
		/// signature area of the signature. If false, only moves with pressure information are used. (Default: false).</param>
		/// <returns>Returns a DeviceInformation structure derived from the presented signature data.</returns>
		public static DeviceInformation FromSignaturePackets(ICollection<Signature.SignaturePacket> packets, bool getSizeWithAirMoves = false)
		{
			// The executing assembly's name and version fill the component fields below.
			var executingAssemblyName = Assembly.GetExecutingAssembly().GetName();

			// [DEV-617]
			var signatureArea = Device.SignatureArea.FromSignaturePackets(packets, getSizeWithAirMoves);

			DeviceInformation deviceInfo = new DeviceInformation();

			// Get Maximum Pressure
			Int16 maxPressure = Int16.MinValue;
			// Any packet replaces the Int16.MinValue start value. An empty collection leaves
			// Maximum at -32768, while Minimum is fixed at 0.
			foreach (var packet in packets)
				if (packet.Pressure > maxPressure)
					maxPressure = packet.Pressure;

			// Fill general information
			deviceInfo.General.DeviceIdentifier = "n.a.";
			// The device fields are placeholders because packets carry no device details.
			// DeviceVersion reports the executing assembly's version.
			deviceInfo.General.Name = "n.a.";
			deviceInfo.General.DeviceVersion = executingAssemblyName.Version.ToString();

			// Fill capturing component information
			deviceInfo.CapturingComponent.Name = executingAssemblyName.FullName;
			deviceInfo.CapturingComponent.Version = executingAssemblyName.Version.ToString();

			// unknown information
			deviceInfo.SupportsAzimuth = false;
			deviceInfo.SupportsElevation = false;
			deviceInfo.SupportsPenRotation = false;
			deviceInfo.zAxis.Supported = false;

			// For now we use "Millimeter" since we currently can't determine this information from the provided data.
			// [DEV-613]
			deviceInfo.PhysicalSizeInMetricUnit = new Size(signatureArea.Width, signatureArea.Height);
			deviceInfo.PhysicalSizeMetricUnit = MetricUnits.Millimeters;

			deviceInfo.SignatureArea.Location = signatureArea.Location;
			deviceInfo.SignatureArea.Size = signatureArea.Size;

			// Time support is reported as absent. SamplingRatePointsPerSecond is not set here and
			// keeps whatever the new TimeInformation holds.
			deviceInfo.Time.Supported = false;
			deviceInfo.Time.TimeSupportDuringAirmoves = false;
			deviceInfo.Time.FixedSamplingRate = false;

			// Pressure is always reported as supported, ranging from 0 to the highest pressure
			// seen in the packets.
			deviceInfo.Pressure.Supported = true;
			deviceInfo.Pressure.AirmovesSupported = false;
			deviceInfo.Pressure.Minimum = 0;
			deviceInfo.Pressure.Maximum = maxPressure;

			return deviceInfo;
		}

		public static DeviceInformation FromXmlString(string signatureDataContainerXmlString)
		{
			// The assert runs only in debug builds; release builds pass the string straight to
			// LoadFromXml.
			Debug.Assert(!string.IsNullOrEmpty(signatureDataContainerXmlString));
			DeviceInformation retVal = new DeviceInformation();
			retVal.LoadFromXml(signatureDataContainerXmlString);
			return retVal;
		}

		/// <summary>
		/// Creates a XmlDocument containing the device information.
		/// </summary>
		/// <returns>Returns XmlDocument containing the device information.</returns>
		public XmlDocument ToXmlDocument()
		{
			// The element is written as text into a memory stream and then parsed back. The result
			// is a separate XmlDocument whose root is the device element, which is the shape
			// LoadFromXml expects.
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
				using (XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8))
				{
					// create file structure in xml (as text), than initialize xmlDocument with this structure

					// <version>, <device>
					writer.WriteStartElement(XmlRootNode);
					writer.WriteAttributeString("version", "1.0");

					// <general>
					writer.WriteStartElement("general");
					writer.WriteAttributeString("devName", General.Name ?? string.Empty);
					writer.WriteAttributeString("devVersion", General.DeviceVersion ?? string.Empty);
					writer.WriteAttributeString("modelId", General.DeviceIdentifier ?? string.Empty);
					writer.WriteEndElement(); // </general>

					// <library>
					writer.WriteStartElement("library");
					writer.WriteAttributeString("name", this.CapturingComponent.Name ?? string.Empty);
					writer.WriteAttributeString("version", this.CapturingComponent.Version ?? string.Empty);
					// Licensing is written only when the DeviceSdk component is licensed.
					// Otherwise the literal "undefined" is stored, and LoadFromXml reads that
					// value back.
					writer.WriteAttributeString("licensing", SdkLicense.IsLicensed(LicensedComponent.DeviceSdk) ? this.CapturingComponent.Licensing : "undefined");
					writer.WriteEndElement(); // </library>

					// <physical>
					writer.WriteStartElement("physical");
					writer.WriteAttributeString("metric", this.PhysicalSizeMetricUnit.ToString());
					writer.WriteAttributeString("sizeX", XmlConvert.ToString(this.PhysicalSizeInMetricUnit.Width));
					writer.WriteAttributeString("sizeY", XmlConvert.ToString(this.PhysicalSizeInMetricUnit.Height));
					writer.WriteEndElement(); // </physical>

					// <signature>
					writer.WriteStartElement("signature");
					writer.WriteAttributeString("left", XmlConvert.ToString(this.SignatureArea.Left));
					writer.WriteAttributeString("bottom", XmlConvert.ToString(this.SignatureArea.Bottom));
					writer.WriteAttributeString("right", XmlConvert.ToString(this.SignatureArea.Right));
					writer.WriteAttributeString("top", XmlConvert.ToString(this.SignatureArea.Top));
					writer.WriteEndElement(); // </signature>

					// <pressure>
					writer.WriteStartElement("pressure");
					// The first pressure element carries the zAxis values and has no airmove
					// attribute. LoadFromXml depends on this order to tell the two pressure
					// elements apart.
					writer.WriteAttributeString("supported", XmlConvert.ToString(zAxis.Supported));
					writer.WriteAttributeString("min", XmlConvert.ToString(zAxis.Minimum));
					writer.WriteAttributeString("max", XmlConvert.ToString(zAxis.Maximum));
					writer.WriteEndElement(); // </pressure>

					// <pressure>
					writer.WriteStartElement("pressure");
					writer.WriteAttributeString("supported", XmlConvert.ToString(Pressure.Supported));
					writer.WriteAttributeString("airmove", XmlConvert.ToString(Pressure.AirmovesSupported));
					writer.WriteAttributeString("min", XmlConvert.ToString(Pressure.Minimum));
					writer.WriteAttributeString("max", XmlConvert.ToString(Pressure.Maximum));
					writer.WriteEndElement(); // </pressure>

					// <time>
					writer.WriteStartElement("time");
					writer.WriteAttributeString("supported", XmlConvert.ToString(Time.Supported));
					writer.WriteAttributeString("airmove", XmlConvert.ToString(Time.TimeSupportDuringAirmoves));
					writer.WriteAttributeString("fixedRate", XmlConvert.ToString(Time.FixedSamplingRate));
					writer.WriteAttributeString("sampleRate", XmlConvert.ToString(Time.SamplingRatePointsPerSecond));
					writer.WriteEndElement(); // </time>

					// <azimuth>
					writer.WriteStartElement("azimuth");
					writer.WriteAttributeString("supported", XmlConvert.ToString(SupportsAzimuth));
					writer.WriteEndElement(); // </azimuth>

					// <elevation>
					writer.WriteStartElement("elevation");
					writer.WriteAttributeString("supported", XmlConvert.ToString(SupportsElevation));
					writer.WriteEndElement(); // </elevation>

					// <rotation>
					writer.WriteStartElement("rotation");
					writer.WriteAttributeString("supported", XmlConvert.ToString(SupportsPenRotation));
					writer.WriteEndElement(); // </rotation>

					// Closes the root element opened at the start.
					writer.WriteEndElement();

					// Flush pushes the buffered text into the stream. The position is then reset
					// to 0 so FromStream reads from the beginning and not from the end.
					writer.Flush();

					// set start position at the beginning
					ms.Position = 0;

					return SafeXmlDocument.FromStream(ms, false);
				}
		}
		#endregion

		#region SerializableObjectListBase overrides

		/// <summary>
		/// Appends values in a fixed order that DeserializeFrom reads back by position: component,
		/// general, width, height, unit, pressure, signature area, the three support flags, time,
		/// zAxis. A null nested object is written as a new default instance, so its slots are still
		/// present. This order differs from the XML element order.
		/// </summary>
		public override void SerializeTo(List<DataType> dataTypeList)
		{
			(this.CapturingComponent ?? new CapturingComponentInformation()).SerializeTo(dataTypeList);
			(this.General ?? new GeneralInfo()).SerializeTo(dataTypeList);

			dataTypeList?.Add(new SignedInt32DataType(PhysicalSizeInMetricUnit.Width));
			dataTypeList?.Add(new SignedInt32DataType(PhysicalSizeInMetricUnit.Height));
			// The unit is stored as its underlying integer and cast back to MetricUnits when read.
			dataTypeList?.Add(new SignedInt32DataType((Int32)PhysicalSizeMetricUnit));
			(this.Pressure ?? new PressureInformation()).SerializeTo(dataTypeList);
			(this.SignatureArea ?? new SignatureArea()).SerializeTo(dataTypeList);
			dataTypeList?.Add(new BoolDataType(SupportsAzimuth));
			dataTypeList?.Add(new BoolDataType(SupportsElevation));
			dataTypeList?.Add(new BoolDataType(SupportsPenRotation));
			(this.Time ?? new TimeInformation()).SerializeTo(dataTypeList);
			(this.zAxis ?? new zAxisInformation()).SerializeTo(dataTypeList);
		}

		/// <summary>
		/// Reads values from startIdx in the order SerializeTo wrote them and replaces every nested
		/// object with a fresh instance. It returns the index just past the last value consumed, so
		/// a caller can continue with the next object. A list that is too short, or a value of
		/// another type, makes the indexer or the cast throw.
		/// </summary>
		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			CapturingComponent = new CapturingComponentInformation() as CapturingComponentInformation;
			startIdx = CapturingComponent.DeserializeFrom(dataTypeList, startIdx);

			General = new GeneralInfo() as GeneralInfo;
			startIdx = General.DeserializeFrom(dataTypeList, startIdx);

			// Width is read before height because arguments evaluate left to right, and each
			// startIdx++ takes the next slot.
			PhysicalSizeInMetricUnit = new Size((Int32)dataTypeList[startIdx++].GetValue(), (Int32)dataTypeList[startIdx++].GetValue());
			PhysicalSizeMetricUnit = (MetricUnits)((Int32)dataTypeList[startIdx++].GetValue());

			Pressure = new PressureInformation() as PressureInformation;
			startIdx = Pressure.DeserializeFrom(dataTypeList, startIdx);

			SignatureArea = new SignatureArea() as SignatureArea;
			startIdx = SignatureArea.DeserializeFrom(dataTypeList, startIdx);

			SupportsAzimuth = (bool)dataTypeList[startIdx++].GetValue();
			SupportsElevation = (bool)dataTypeList[startIdx++].GetValue();
			SupportsPenRotation = (bool)dataTypeList[startIdx++].GetValue();

			Time = new TimeInformation() as TimeInformation;
			startIdx = Time.DeserializeFrom(dataTypeList, startIdx);

			zAxis = new zAxisInformation() as zAxisInformation;
			return zAxis.DeserializeFrom(dataTypeList, startIdx);
		}
		#endregion

		/// <summary>
		/// Root element name, used both for writing and for the absolute XPath lookup in
		/// LoadFromXml; RootNodeName exposes the same value.
		/// </summary>
		public const string XmlRootNode = "DeviceInformation";
	}

}
