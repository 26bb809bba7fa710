/*
 * Holds one signature sample (position, pressure, time and pen orientation values) and writes it
 * to, or reads it from, a list of DataType entries. SerializeTo appends eight entries in a fixed
 * order, and DeserializeFrom reads them back in that same order starting at a given index. The two
 * methods must therefore change together.
 */
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

public class SignaturePacket : SerializableObjectList
{
	private short azimuthField;

	private byte elevationAngleField;

	private short pressureField;

	private short rotationField;

	private int timeField;

	private int xField;

	private int yField;

	private short zField;

	public short Azimuth
	{
		get
		{
			return azimuthField;
		}
		set
		{
			azimuthField = value;
		}
	}

	public byte ElevationAngle
	{
		get
		{
			return elevationAngleField;
		}
		set
		{
			elevationAngleField = value;
		}
	}

	public short Pressure
	{
		get
		{
			return pressureField;
		}
		set
		{
			pressureField = value;
		}
	}

	public short Rotation
	{
		get
		{
			return rotationField;
		}
		set
		{
			rotationField = value;
		}
	}

	public int Time
	{
		get
		{
			return timeField;
		}
		set
		{
			timeField = value;
		}
	}

	public int X
	{
		get
		{
			return xField;
		}
		set
		{
			xField = value;
		}
	}

	public int Y
	{
		get
		{
			return yField;
		}
		set
		{
			yField = value;
		}
	}

	public short Z
	{
		get
		{
			return zField;
		}
		set
		{
			zField = value;
		}
	}

	/// <summary>
	/// X, Y and Pressure go out as 64-bit floats and Time widens to 64 bits; a null list adds
	/// nothing.
	/// </summary>
	public override void SerializeTo(List<DataType> dataTypeList)
	{
		dataTypeList?.Add(new SignedFloat64DataType(X));
		dataTypeList?.Add(new SignedFloat64DataType(Y));
		dataTypeList?.Add(new SignedFloat64DataType(Pressure));
		dataTypeList?.Add(new SignedInt64DataType(Time));
		dataTypeList?.Add(new SignedInt16DataType(Z));
		dataTypeList?.Add(new SignedInt16DataType(Azimuth));
		// The byte is reinterpreted as signed, so 200 is written as -56; DeserializeFrom casts it
		// back to 200.
		dataTypeList?.Add(new SignedInt8DataType((sbyte)ElevationAngle));
		dataTypeList?.Add(new SignedInt16DataType(Rotation));
	}

	/// <summary>
	/// Reads the eight entries starting at startIdx and returns the index just past them (startIdx
	/// + 8), so the caller can go on with the next object. The float values are rounded to the
	/// nearest integer. The unboxing casts require each GetValue result to be of the matching boxed
	/// type.
	/// </summary>
	public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
	{
		X = (int)System.Math.Round((double)dataTypeList[startIdx++].GetValue());
		Y = (int)System.Math.Round((double)dataTypeList[startIdx++].GetValue());
		Pressure = (short)System.Math.Round((double)dataTypeList[startIdx++].GetValue());
		Time = (int)(long)dataTypeList[startIdx++].GetValue();
		Z = (short)dataTypeList[startIdx++].GetValue();
		Azimuth = (short)dataTypeList[startIdx++].GetValue();
		ElevationAngle = (byte)(sbyte)dataTypeList[startIdx++].GetValue();
		Rotation = (short)dataTypeList[startIdx++].GetValue();
		return startIdx;
	}
}
