/*
 * Converts lengths between PDF units, inches, millimeters, meters and pixels, and maps a device's
 * raw pen coordinates onto its physical surface. The point methods first scale a packet's offset
 * within the device's signature area to PhysicalSizeInMetricUnit. They then convert that figure
 * from PhysicalSizeMetricUnit with ToMillimeters or ToMeters.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    using System;
    using quateza.Sdk.Biometric.Signature.Types.Device;
    using quateza.Sdk.Biometric.Signature.Types.Signature;
    using quateza.Sdk.Utilities.Conversion;
    using quateza.Sdk.Utilities.Types;

    public static class IsoIec19794UnitConverter
    {
        /// <summary>
        /// Both pixel conversions use this resolution whatever the device is.
        /// </summary>
        public const double DefaultDpi = 96.0;

        public static double ToMillimeters(double sourceValue, MetricUnits sourceUnit)
        {
            switch (sourceUnit)
            {
                case MetricUnits.PdfUnits:
                // Unknown is handled exactly like PDF units here and in ToPdfUnits; any enum value
                // without a case throws NotSupportedException.
                case MetricUnits.Unknown:
                    return MetricConversion.InchToMm(
                        MetricConversion.PdfUnitToInch(sourceValue));
                case MetricUnits.Inches:
                    return MetricConversion.InchToMm(sourceValue);
                case MetricUnits.Millimeters:
                    return sourceValue;
                case MetricUnits.Pixels:
                    // Pixels pass through points and then inches, so the result depends on
                    // DefaultDpi.
                    return MetricConversion.InchToMm(
                        MetricConversion.PdfUnitToInch(
                            MetricConversion.PixelsToPoints(sourceValue, DefaultDpi)));
                default:
                    throw new NotSupportedException();
            }
        }

        public static double ToPdfUnits(double sourceValue, MetricUnits sourceUnit)
        {
            switch (sourceUnit)
            {
                case MetricUnits.PdfUnits:
                case MetricUnits.Unknown:
                    return sourceValue;

                case MetricUnits.Inches:
                    return MetricConversion.InchToPdfUnit(sourceValue);

                case MetricUnits.Millimeters:
                    return MetricConversion.InchToPdfUnit(
                        MetricConversion.MmToInch(sourceValue));

                case MetricUnits.Pixels:
                    return MetricConversion.PixelsToPoints(sourceValue, DefaultDpi);

                default:
                    throw new NotSupportedException();
            }
        }

        public static double ToMeters(double sourceValue, MetricUnits sourceUnit)
        {
            // This builds on ToMillimeters, so it accepts the same units and throws for the same
            // ones.
            return ToMillimeters(sourceValue, sourceUnit) / 1000;
        }

        public static PointD GetSignaturePacketInPhysicalUnit(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            var circuitBoardLocation = deviceInformation.SignatureArea.Location;
            // The ratio divides the area size by the packet's offset from the area origin, and the
            // physical size is then divided by that ratio, which equals physical size × offset /
            // area size; e.g. area width 800, origin X 0, packet X 200 and physical width 100 give
            // ratio 4 and X = 25. An offset of 0 makes the ratio infinite and the coordinate 0
            // when the area width is nonzero.
            var widthRatio = (double)deviceInformation.SignatureArea.Width / (packet.X - circuitBoardLocation.X);
            var heightRatio = (double)deviceInformation.SignatureArea.Height / (packet.Y - circuitBoardLocation.Y);

            var point = new PointD(
                deviceInformation.PhysicalSizeInMetricUnit.Width / widthRatio,
                deviceInformation.PhysicalSizeInMetricUnit.Height / heightRatio);

            return point;
        }

        public static PointD GetSignaturePacketInMillimeters(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            var point = GetSignaturePacketInPhysicalUnit(packet, deviceInformation);
            return new PointD(
                ToMillimeters(point.X, deviceInformation.PhysicalSizeMetricUnit),
                ToMillimeters(point.Y, deviceInformation.PhysicalSizeMetricUnit));
        }

        public static PointD GetSignaturePacketInMeters(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            var point = GetSignaturePacketInPhysicalUnit(packet, deviceInformation);
            return new PointD(
                ToMeters(point.X, deviceInformation.PhysicalSizeMetricUnit),
                ToMeters(point.Y, deviceInformation.PhysicalSizeMetricUnit));
        }
    }
}
