using System;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    /// <summary>
    /// Utility class for converting between the various 
    /// units for values used in ISO/IEC 19794-7:2007 and
    /// ISO/IEC 19794-7:2014.
    /// </summary>
    public static class IsoIec19794UnitConverter
    {
        /// <summary>
        /// Default resolution of the screen in DPI.
        /// </summary>
        public const double DefaultDpi = 96.0;

        /// <summary>
        /// Converts a sample point from a given unit to millimeters
        /// as defined in section 5.12 ACQUISITION CAPTURE GEOMETRY
        /// HEADER
        /// </summary>
        /// 
        /// <param name="sourceValue">Sample point to convert.</param>
        /// <param name="sourceUnit">Source unit of the sample point.</param>
        /// 
        /// <returns>Sample point converted into millimeters.</returns>
        public static double ToMillimeters(double sourceValue, MetricUnits sourceUnit)
        {
            switch (sourceUnit)
            {
                // PDF units and points are treated alike: both go through the PDF-unit-to-inch
                // conversion.
                case MetricUnits.PdfUnits:
                    return MetricConversion.InchToMm(MetricConversion.PdfUnitToInch(sourceValue));

                case MetricUnits.Inches:
                    return MetricConversion.InchToMm(sourceValue);

                case MetricUnits.Millimeters:
                    return sourceValue;

                case MetricUnits.Points:
                    return MetricConversion.InchToMm(MetricConversion.PdfUnitToInch(sourceValue));

                case MetricUnits.Pixels:
                    // Pixels assume DefaultDpi and are converted first to points, then to inches,
                    // then to millimetres.
                    return MetricConversion.InchToMm(
                                MetricConversion.PdfUnitToInch(
                                    MetricConversion.PixelsToPoints(sourceValue, DefaultDpi)));

                default:
                    // Units not listed here throw, so each new MetricUnits value needs a case in
                    // both switches.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Converts a sample point from a given unit to PDF points.
        /// </summary>
        /// 
        /// <param name="sourceValue">Sample point to convert.</param>
        /// <param name="sourceUnit">Source unit of the sample point.</param>
        /// 
        /// <returns>Sample point converted into PDF points.</returns>
        public static double ToPdfUnits(double sourceValue, MetricUnits sourceUnit)
        {
            switch (sourceUnit)
            {
                case MetricUnits.PdfUnits:
                    return sourceValue;

                case MetricUnits.Inches:
                    return MetricConversion.InchToPdfUnit(sourceValue);

                case MetricUnits.Millimeters:
                    return MetricConversion.InchToPdfUnit(MetricConversion.MmToInch(sourceValue));

                case MetricUnits.Points:
                    return sourceValue;

                case MetricUnits.Pixels:
                    return MetricConversion.PixelsToPoints(sourceValue, DefaultDpi);

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Converts a sample point from a given unit to meters
        /// as defined in section 5.12 ACQUISITION CAPTURE GEOMETRY
        /// HEADER.
        /// </summary>
        /// 
        /// <param name="sourceValue">Sample point to convert.</param>
        /// <param name="sourceUnit">Source unit of the sample point.</param>
        /// 
        /// <returns>Sample point converted into meters.</returns>
        public static double ToMeters(double sourceValue, MetricUnits sourceUnit)
        {
            // The result is in millimetres divided by 1000, so it carries the same unit chain and
            // errors as ToMillimeters.
            return ToMillimeters(sourceValue, sourceUnit) / 1000.0;
        }

        /// <summary>
        /// Coordinates of the signature packet in final package units.
        /// </summary>
        /// 
        /// <param name="packet">Signature packets to convert.</param>
        /// <param name="deviceInformation">Device information for the device on which the signature packet was
        /// captured on.</param>
        /// 
        /// <returns>Signature packet coordinates in final package units.</returns>
        public static PointD GetSignaturePacketInPhysicalUnit(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            // The result is area size over the packet's offset from the area origin. A packet
            // lying exactly on the origin divides by zero, which gives Infinity in double
            // arithmetic.
            double unitPerPixelX = deviceInformation.SignatureArea.Width / (packet.X - deviceInformation.SignatureArea.Location.X);
            double unitPerPixelY = deviceInformation.SignatureArea.Height / (packet.Y - deviceInformation.SignatureArea.Location.Y);

            // The physical size is divided by the per-pixel ratio, which scales it by offset /
            // area size. Example: width 200, offset 50 and physical width 100 give 100 / (200 /
            // 50) = 25.
            return new PointD(deviceInformation.PhysicalSizeInMetricUnit.Width / unitPerPixelX,
                              deviceInformation.PhysicalSizeInMetricUnit.Height / unitPerPixelY);
        }

        /// <summary>
        /// Converts the signature packet coordinates to millimeters.
        /// </summary>
        /// 
        /// <param name="packet">Signature packet to convert.</param>
        /// <param name="deviceInformation">Device information for the device on which the signature packet was
        /// captured on.</param>
        /// 
        /// <returns>Signature packet coordinates in millimeters.</returns>
        public static PointD GetSignaturePacketInMillimeters(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            PointD point = GetSignaturePacketInPhysicalUnit(packet, deviceInformation);

            // The intermediate point is still in the device's PhysicalSizeMetricUnit, so that unit
            // is passed as the source unit.
            return new PointD(ToMillimeters(point.X, deviceInformation.PhysicalSizeMetricUnit),
                              ToMillimeters(point.Y, deviceInformation.PhysicalSizeMetricUnit));
        }

        /// <summary>
        /// Converts the signature packet coordinates to meters.
        /// </summary>
        /// 
        /// <param name="packet">Signature packet to convert.</param>
        /// <param name="deviceInformation">Device information for the device on which the signature packet was
        /// captured on.</param>
        /// 
        /// <returns>Signature packet coordinates in meters.</returns>
        public static PointD GetSignaturePacketInMeters(SignaturePacket packet, DeviceInformation deviceInformation)
        {
            PointD point = GetSignaturePacketInPhysicalUnit(packet, deviceInformation);

            return new PointD(ToMeters(point.X, deviceInformation.PhysicalSizeMetricUnit),
                              ToMeters(point.Y, deviceInformation.PhysicalSizeMetricUnit));
        }
    }
}
