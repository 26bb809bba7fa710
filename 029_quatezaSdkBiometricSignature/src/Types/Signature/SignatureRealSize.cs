/*
 * Plain data holder with four get/set properties: a metric unit, a signature's physical position
 * and size, and a device's physical size; it does no conversion or checking of these values.
 */
using System.Drawing;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

public class SignatureRealSize
{
	private MetricUnits metricUnitField;

	private PointF physicalPositionField;

	private SizeF physicalSizeField;

	private SizeF devicePhysicalSizeField;

	public MetricUnits MetricUnit
	{
		get
		{
			return metricUnitField;
		}
		set
		{
			metricUnitField = value;
		}
	}

	public PointF PhysicalPosition
	{
		get
		{
			return physicalPositionField;
		}
		set
		{
			physicalPositionField = value;
		}
	}

	public SizeF PhysicalSize
	{
		get
		{
			return physicalSizeField;
		}
		set
		{
			physicalSizeField = value;
		}
	}

	public SizeF DevicePhysicalSize
	{
		get
		{
			return devicePhysicalSizeField;
		}
		set
		{
			devicePhysicalSizeField = value;
		}
	}
}
