using System;
using quateza.Sdk.Biometric.Signature.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

public static class SignatureUtilities
{
	/// <summary>
	/// Decodes the two-character text form: each character pair gives one byte, taking the low bits
	/// from the first character and the next bits from the second, both offset from 'A', with the
	/// top bit forced on. The string length must be even, or the second character read goes past
	/// the end.
	/// </summary>
	public static SignaturePacket[] GetSignaturePacketsFromSignatureString(string signatureString)
	{
		if (string.IsNullOrEmpty(signatureString))
		{
			throw new ArgumentNullException("signatureString");
		}
		BitBuffer bitBuffer = new BitBuffer();
		bitBuffer.Init(signatureString.Length / 2);
		int num = 0;
		while (num < signatureString.Length)
		{
			int num2 = byte.MaxValue & (signatureString[num] - 65);
			int num3 = byte.MaxValue & (signatureString[num + 1] - 65 << 3);
			bitBuffer.AddVal((byte.MaxValue & (num2 | num3 | 0x80)) & 0xFF);
			num += 2;
		}
		bitBuffer.ResetIndex();
		int num4 = byte.MaxValue & bitBuffer.GetNextLetter();
		int num5 = byte.MaxValue & bitBuffer.GetNextLetter();
		// A big-endian 16-bit count comes first; each sample then takes 7 letters: X and Y as
		// 16-bit values, one for pressure and two for time.
		int num6 = (num4 << 8) | num5;
		SignaturePacket[] array = new SignaturePacket[num6];
		for (int i = 0; i < num6; i++)
		{
			int num7 = bitBuffer.GetNextLetter();
			num5 = bitBuffer.GetNextLetter();
			int x = (num7 << 8) | num5;
			int num8 = bitBuffer.GetNextLetter();
			num5 = bitBuffer.GetNextLetter();
			int y = (num8 << 8) | num5;
			short pressure = (short)bitBuffer.GetNextLetter();
			int num9 = bitBuffer.GetNextLetter();
			num5 = bitBuffer.GetNextLetter();
			int time = (num9 << 8) | num5;
			array[i] = new SignaturePacket
			{
				X = x,
				Y = y,
				Pressure = pressure,
				Time = time
			};
		}
		return array;
	}
}
