/*
 * Decodes a text-encoded signature into SignaturePacket objects. Each pair of characters becomes
 * one value in a BitBuffer. The buffer is then read back as a packet count followed by a fixed
 * group of values per packet.
 */
using System;
using quateza.Sdk.Biometric.Signature.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

public static class SignatureUtilities
{
	public static SignaturePacket[] GetSignaturePacketsFromSignatureString(string signatureString)
	{
		// An empty string is rejected with ArgumentNullException, the same as null.
		if (string.IsNullOrEmpty(signatureString))
		{
			throw new ArgumentNullException("signatureString");
		}
		BitBuffer bitBuffer = new BitBuffer();
		bitBuffer.Init(signatureString.Length / 2);
		int index = 0;
		while (index < signatureString.Length)
		{
			// Each character is taken relative to 'A'. The first of a pair supplies the low bits
			// and the second is shifted left by 3, and the top bit is always set before the value
			// is added.
			int lowBits = byte.MaxValue & (signatureString[index] - 65);
			int highBits = byte.MaxValue & (signatureString[index + 1] - 65 << 3);
			bitBuffer.AddVal((byte.MaxValue & (lowBits | highBits | 0x80)) & 0xFF);
			index += 2;
		}
		bitBuffer.ResetIndex();
		int countHighByte = byte.MaxValue & bitBuffer.GetNextLetter();
		int lowByte = byte.MaxValue & bitBuffer.GetNextLetter();
		// The packet count is two values combined, high then low.
		int packetCount = (countHighByte << 8) | lowByte;
		SignaturePacket[] packets = new SignaturePacket[packetCount];
		for (int i = 0; i < packetCount; i++)
		{
			// Per packet, X and Y each come from two values, Pressure from one and Time from two,
			// in that order; the other SignaturePacket properties keep their defaults.
			int xHighByte = bitBuffer.GetNextLetter();
			lowByte = bitBuffer.GetNextLetter();
			int x = (xHighByte << 8) | lowByte;
			int yHighByte = bitBuffer.GetNextLetter();
			lowByte = bitBuffer.GetNextLetter();
			int y = (yHighByte << 8) | lowByte;
			short pressure = (short)bitBuffer.GetNextLetter();
			int timeHighByte = bitBuffer.GetNextLetter();
			lowByte = bitBuffer.GetNextLetter();
			int time = (timeHighByte << 8) | lowByte;
			packets[i] = new SignaturePacket
			{
				X = x,
				Y = y,
				Pressure = pressure,
				Time = time
			};
		}
		return packets;
	}
}
