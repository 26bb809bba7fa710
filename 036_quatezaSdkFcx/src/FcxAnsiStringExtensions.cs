using System;
using System.Linq;
using System.Text;

namespace quateza.Sdk.Fcx
{
	/// <summary>
	/// Class containing some extension methods for the C# string class
	/// </summary>
	internal static class FcxAnsiStringExtensions
	{
		private static readonly Encoding ansiEncoding;

		/// <summary>
		/// Initializes static members of the class.
		/// </summary>
		static FcxAnsiStringExtensions()
		{
			// Code page 1252 is not built into .NET Standard, so without registering this provider
			// GetEncoding(1252) throws.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			ansiEncoding = Encoding.GetEncoding(1252);
		}

		/// <summary>
		/// Converts the given string containing ansi characters to its utf8 hex representation.
		/// This method may be usefull when creating signatures with Quatevio FCX, because its
		/// signature creator only consumes utf8 hex strings.
		/// </summary>
		/// <param name="data">The string containing ansi characters which should be converted.</param>
		/// <returns>A utf8 hex string of the given ansi string</returns>
		public static string FromAnsiToUtf8Hex(this string data)
		{
			// BitConverter yields "48-69" for "Hi"; removing dashes gives "4869", uppercase, two
			// digits per Windows-1252 byte.
			return BitConverter.ToString(FcxAnsiStringExtensions.ansiEncoding.GetBytes(data)).Replace("-", string.Empty);
		}

		/// <summary>
		/// Converts a given string which was encoded in the Utf8-Hex format to an ansi (Windows-1252) string.
		/// </summary>
		/// <param name="data">Utf8 hex encoded string.</param>
		/// <returns>String encoded in ansi (Windows-1252).</returns>
		public static string FromUtf8HexToAnsi(this string data)
		{
			// Reads two characters at each even index, so an odd-length string throws on the last
			// Substring and a non-hex pair throws a FormatException.
			byte[] decodedBytes = Enumerable.Range(0, data.Length).Where(x => (x % 2) == 0).Select(x => Convert.ToByte(data.Substring(x, 2), 16)).ToArray();
			// An empty input gives an empty byte array and so an empty string.
			return FcxAnsiStringExtensions.ansiEncoding.GetString(decodedBytes);
		}
	}
}
