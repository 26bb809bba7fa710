using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Xml;

/// <summary>
///     RemoteChannelDevice delegate method caller.
/// </summary>
internal sealed class ClickableAreaMessages
{
    /// <summary>
    ///	Reads rectangles from the XML returned by the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <returns>
    ///	The rectangles found in the XML.
    /// </returns>
    public static Rectangle[] ParseRectanglesFromXml( AbstractRemoteChannel channel )
    {
        // A null argument array is passed for a call without inputs.
        XmlDocument document = SafeXmlDocument.FromString(
            (string)channel.CallMethod(
                MethodNameTable.GetName(1365136231),
                (DataType[])null,
                typeof(Utf8StringDataType)),
            false);
        List<Rectangle> rectangles = new List<Rectangle>();
        // Every node selected by the query must have all four attributes; a missing one throws
        // NullReferenceException and a value that is not an integer throws FormatException.
        foreach (XmlNode xn in document.SelectNodes(MethodNameTable.GetName(1365136253))) {
            // The attributes are read in the order of the Rectangle constructor: x, y, width,
            // height.
            rectangles.Add(
                new Rectangle(
                    int.Parse(
                        xn.Attributes[MethodNameTable.GetName(1365136270)].Value,
                        CultureInfo.InvariantCulture),
                    int.Parse(
                        xn.Attributes[MethodNameTable.GetName(1365136275)].Value,
                        CultureInfo.InvariantCulture),
                    int.Parse(
                        xn.Attributes[MethodNameTable.GetName(1365136281)].Value,
                        CultureInfo.InvariantCulture),
                    int.Parse(
                        xn.Attributes[MethodNameTable.GetName(1365136301)].Value,
                        CultureInfo.InvariantCulture)));
        }
        // An answer with no matching nodes returns an empty array.
        return rectangles.ToArray();
    }

    /// <summary>
    ///	Sends all given clickable areas to the remote channel.
    /// </summary>
    /// <param name="channel">
    ///	    The remote channel (routed) target device.
    ///	</param>
    /// <param name="areas">
    ///	Clickable areas to send, may be null.
    /// </param>
    public static void SendClickableAreas( AbstractRemoteChannel channel, ICollection<ClickableArea> areas )
    {
        // A null collection is sent as a count of zero with no area entries after it.
        int count = 0;
        if (areas != null)
            count = areas.Count;
        List<DataType> list = new List<DataType>();
        list.Add(new SignedInt32DataType(count));
        // Each area adds six values after the count; for example, 2 areas produce 1 + 12 = 13
        // arguments.
        if (areas != null) {
            foreach (ClickableArea item in areas) {
                list.Add(new SignedInt32DataType(item.Area.X));
                list.Add(new SignedInt32DataType(item.Area.Y));
                list.Add(new SignedInt32DataType(item.Area.Width));
                list.Add(new SignedInt32DataType(item.Area.Height));
                list.Add(new Utf8StringDataType(item.Name));
                list.Add(new BoolDataType(item.NeedsSignatureData));
            }
        }
        // The remote side reads the leading count to know how many six-value groups follow.
        channel.CallMethod(
            MethodNameTable.GetName(1365136304),
            list.ToArray(),
            new Type[] {
                typeof(VoidDataType) });
    }
}
