/*
 * Decodes a text-encoded signature into SignaturePacket objects: character pairs become bytes in a
 * BitBuffer, which is read back as a packet count and then fixed-size records of X, Y, pressure
 * and time.
 */
using System;

using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
	/// <summary>
	/// Contains helper methods for loading and converting signature data
	/// </summary>
	public static class SignatureUtilities
	{
		/// <summary>
		/// Gets the signature packets from a signature string.
		/// </summary>
		/// <param name="signatureString">The signature string.</param>
		/// <exception cref="ArgumentNullException">The signature string is null or empty.</exception>
		public static SignaturePacket[] GetSignaturePacketsFromSignatureString(string signatureString)
		{
			if (string.IsNullOrEmpty(signatureString)) throw new ArgumentNullException("signatureString");

			var buffer = new BitBuffer();
			// Two characters make one byte; an odd-length string throws IndexOutOfRangeException
			// on its final pair.
			buffer.Init(signatureString.Length / 2);
			for (var i = 0; i < signatureString.Length; i += 2)
			{
				// The first character's offset from 'A' gives the low bits, the second's shifted
				// left by three the higher bits, and 0x80 is always set.
				var lowPart = (byte)(signatureString[i] - 'A') & 0xFF;
				var highPart = ((byte)(signatureString[i + 1] - 'A') << 3) & 0xFF;
				buffer.AddVal((byte)((lowPart | highPart) | 0x80) & 0xFF);
			}
			buffer.ResetIndex();



			var count = (byte)buffer.GetNextLetter() & 0xFF;
			var high = (byte)buffer.GetNextLetter() & 0xFF;

			// The first value is the high byte of the count.
			var packetCount = (count << 8) | high;
			var packets = new SignaturePacket[packetCount];
			// Each record reads seven values, two each for X, Y and time and one for pressure.
			for (var i = 0; i < packetCount; i++)
			{
				var lowX = buffer.GetNextLetter();
				high = buffer.GetNextLetter();
				var x = (lowX << 8) | high;

				var lowY = buffer.GetNextLetter();
				high = buffer.GetNextLetter();
				var y = (lowY << 8) | high;
				var pressure = (short)buffer.GetNextLetter();

				var lowTime = buffer.GetNextLetter();
				high = buffer.GetNextLetter();

				var time = (lowTime << 8) | high;

				packets[i] = new SignaturePacket
				{
					X = x,
					Y = y,
					Pressure = pressure,
					Time = time,
				};
			}
			return packets;
		}
	}
}
