/*
 * Extends RawSignaturePacket with a timer-packet flag and an extra integer exposed as the Z
 * coordinate. It offers factories for timer packets and for ordinary points, and only
 * CreateTimerPacket sets the flag.
 */
using quateza.Sdk.Biometric.Signature.Types.Signature;

internal sealed class SignaturePacket2 : RawSignaturePacket
{
	private bool _isTimeStamp;

	/// <summary>
	/// Read and written only through GetZCoordinate and SetZCoordinate.
	/// </summary>
	private int _buttons;

	public bool GetIsTimerPacket()
	{
		return _isTimeStamp;
	}

	private void SetIsTimerPacket(bool value)
	{
		_isTimeStamp = value;
	}

	public int GetZCoordinate()
	{
		return _buttons;
	}

	public void SetZCoordinate(int value)
	{
		_buttons = value;
	}

	public static SignaturePacket2 CreateTimerPacket(long tiVal)
	{
		// A timer packet carries X = int.MaxValue with Y and Pressure of 1, alongside the flag set
		// below.
		SignaturePacket2 packet = new SignaturePacket2
		{
			X = int.MaxValue,
			Y = 1,
			Pressure = 1
		};
		packet.TimerTime = tiVal;
		packet.SetIsTimerPacket(true);
		return packet;
	}

	/// <summary>Creates a raw signature packet.
	/// </summary>
	/// <param name="x">x val</param>
	/// <param name="y">y val</param>
	/// <param name="timerVal">timestamp</param>
	/// <returns></returns>
	public static SignaturePacket2 CreatePacket(int x, int y, long timerVal)
	{
		SignaturePacket2 packet = new SignaturePacket2();
		packet.X = x;
		packet.Y = y;
		// The Z coordinate receives the same value as y.
		packet.SetZCoordinate(y);
		packet.Pressure = 1;
		packet.TimerTime = timerVal;
		return packet;
	}
}
