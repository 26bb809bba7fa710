using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
	/// <summary>
	/// A single pen sample that is written to and read from a DataType list in a fixed field order.
	/// </summary>
	public class SignaturePacket : SerializableObjectList
	{
		private short azimuth;
		private byte elevationAngle;
		private short pressure;
		private short rotation;
		private int time;
		private int x;
		private int y;
		private short z;

		#region Public Properties

		/// <summary>
		/// Gets or sets the azimuth (0-359). May contain '-1' in case there is no pen environment.
		/// </summary>
		/// <value>
		/// The azimuth.
		/// </value>
		public short Azimuth
		{
			get { return azimuth; }
			set { azimuth = value; }
		}
		/// <summary>
		/// Gets or sets the elevation angle (0-59). May contain '-1' in case there is no pen environment.
		/// </summary>
		/// <value>
		/// The elevation angle.
		/// </value>
		public byte ElevationAngle
		{
			get { return elevationAngle; }
			set { elevationAngle = value; }
		}
		/// <summary>
		/// Gets or sets the pressure as it is reported by the device.
		/// </summary>
		/// <value>
		/// The pressure.
		/// </value>
		public short Pressure
		{
			get { return pressure; }
			set { pressure = value; }
		}
		/// <summary>
		/// Gets or sets the rotation (0-359). May contain '-1' in case there is no pen environment.
		/// </summary>
		/// <value>
		/// The rotation.
		/// </value>
		public short Rotation
		{
			get { return rotation; }
			set { rotation = value; }
		}


		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		/// <value>
		/// The time.
		/// </value>
		public int Time
		{
			get { return time; }
			set { time = value; }
		}
		/// <summary>
		/// Gets or sets the x.
		/// </summary>
		/// <value>
		/// The x.
		/// </value>
		public int X
		{
			get { return x; }
			set { x = value; }
		}
		/// <summary>
		/// Gets or sets the y.
		/// </summary>
		/// <value>
		/// The y.
		/// </value>
		public int Y
		{
			get { return y; }
			set { y = value; }
		}

		/// <summary>
		/// Gets or sets the Z.
		/// </summary>
		/// <value>
		/// The Z.
		/// </value>
		public short Z
		{
			get { return z; }
			set { z = value; }
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Serializes properties of the concrete customer type entity to the customer type list.
		/// </summary>
		/// <param name="dataTypeList">The custom type list.</param>
		public override void SerializeTo(List<DataType> dataTypeList)
		{
			if (null != dataTypeList)
			{
				// The field order here must match DeserializeFrom exactly, since reading goes by
				// position only.
				dataTypeList.Add(new SignedFloat64DataType(X));
				dataTypeList.Add(new SignedFloat64DataType(Y));
				dataTypeList.Add(new SignedFloat64DataType(Pressure));
				dataTypeList.Add(new SignedInt64DataType(Time));
				dataTypeList.Add(new SignedInt16DataType(Z));
				dataTypeList.Add(new SignedInt16DataType(Azimuth));
				// ElevationAngle is cast to sbyte, so values above 127 are stored as negative
				// numbers and only come back right through the matching cast on reading.
				dataTypeList.Add(new SignedInt8DataType((sbyte)ElevationAngle));
				dataTypeList.Add(new SignedInt16DataType(Rotation));
			}
		}

		/// <summary>
		/// Deserializes properties of the concrete customer type entity from the custom type list.
		/// </summary>
		/// <param name="dataTypeList">The custom type list.</param>
		/// <param name="startIdx">The start index within the <see cref="List"/>.</param>
		/// <returns>The current index within the <see cref="List"/>.</returns>
		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			// X, Y and pressure are stored as 64-bit floats and rounded back to integers here.
			X = (int)Math.Round((double)dataTypeList[startIdx++].GetValue());
			Y = (int)Math.Round((double)dataTypeList[startIdx++].GetValue());
			Pressure = (short)Math.Round((double)dataTypeList[startIdx++].GetValue());
			Time = (int)(long)dataTypeList[startIdx++].GetValue();
			Z = (short)dataTypeList[startIdx++].GetValue();
			Azimuth = (short)dataTypeList[startIdx++].GetValue();
			ElevationAngle = (byte)(sbyte)dataTypeList[startIdx++].GetValue();
			Rotation = (short)dataTypeList[startIdx++].GetValue();

			return startIdx;
		}

		#endregion
	}
}
