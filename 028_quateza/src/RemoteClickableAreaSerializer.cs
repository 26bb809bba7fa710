/*
 * Exchanges clickable-area definitions with a remote device through an AbstractRemoteChannel.
 * ReadAreasFromXml calls the remote "SigPlus.GetClickableAreas" method and parses the XML string
 * it returns. It turns the X, Y, Width and Height attributes of each Rectangle element into a
 * Rectangle. SendClickableAreas flattens a collection into a count followed by six values per area
 * and passes them to "SigPlus.SetClickableAreas".
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.Configuration;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Messages;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Messages.Encoding;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Protocols;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.CryptoUtilities.Ciphers;
using quateza.Sdk.CryptoUtilities.Operators.Default;
using quateza.Sdk.CryptoUtilities.PaddingFormats;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Xml;
using quateza.Sdk.Utilities.Zip;

internal sealed class RemoteClickableAreaSerializer
{
	public static Rectangle[] ReadAreasFromXml(AbstractRemoteChannel channel)
	{
		string xml = (string)channel.CallMethod("SigPlus.GetClickableAreas", (DataType[])null, typeof(Utf8StringDataType));
		XmlDocument doc = SafeXmlDocument.FromString(xml, false);

		// "//Rectangle" matches Rectangle elements at any depth. A missing attribute or a
		// non-integer value throws and aborts the whole read, so no partial array is returned.
		XmlNodeList xmlAreas = doc.SelectNodes("//Rectangle");
		List<Rectangle> areas = new List<Rectangle>();

		if (xmlAreas != null)
		{
			foreach (XmlNode xmlArea in xmlAreas)
			{
				// Invariant culture makes the attribute text parse the same regardless of the
				// machine's locale.
				areas.Add(new Rectangle(
					int.Parse(xmlArea.Attributes["X"].Value, System.Globalization.CultureInfo.InvariantCulture),
					int.Parse(xmlArea.Attributes["Y"].Value, System.Globalization.CultureInfo.InvariantCulture),
					int.Parse(xmlArea.Attributes["Width"].Value, System.Globalization.CultureInfo.InvariantCulture),
					int.Parse(xmlArea.Attributes["Height"].Value, System.Globalization.CultureInfo.InvariantCulture)));
			}
		}

		return areas.ToArray();
	}

	public static void SendClickableAreas(AbstractRemoteChannel channel, ICollection<ClickableArea> clickableAreas)
	{
		List<DataType> values = new List<DataType>();

		// The count leads so the receiver knows how many six-value groups follow. Two areas give 1
		// + 2 × 6 = 13 values, and a null collection sends only a count of 0.
		values.Add(new SignedInt32DataType(clickableAreas != null ? clickableAreas.Count : 0));
		if (clickableAreas != null)
			foreach (var area in clickableAreas)
			{
				values.Add(new SignedInt32DataType(area.Area.X));
				values.Add(new SignedInt32DataType(area.Area.Y));
				values.Add(new SignedInt32DataType(area.Area.Width));
				values.Add(new SignedInt32DataType(area.Area.Height));
				values.Add(new Utf8StringDataType(area.Name));
				values.Add(new BoolDataType(area.NeedsSignatureData));
			}

		// The expected result type is VoidDataType, and no value is taken from the call.
		channel.CallMethod("SigPlus.SetClickableAreas", values.ToArray(), new[] { typeof(VoidDataType) });
	}
}
