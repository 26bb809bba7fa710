using System.Xml;

namespace quateza.Sdk.Utilities.Xml
{
	/// <summary>
	/// An XmlDocument which is secure.
	/// https://blogs.msdn.microsoft.com/xmlteam/2006/11/12/embrace-xmldocument-safely/
	/// </summary>
	public static class SafeXmlDocument
	{
		/// <summary>
		/// Creates an <see cref="XmlDocument"/> with preserveWhitespace set to false and XmlResolver equal to null.
		/// </summary>
		/// <param name="preserveWhitespace">The PreserveWhitespace to create the XmlDocument with. Defaults to false</param>
		/// <returns>An empty <see cref="XmlDocument"/>.</returns>

		public static XmlDocument NewInstance(bool preserveWhitespace = false)
		{
			// With no resolver the document loads no external DTDs or entities, so loading does
			// not reach files or the network.
			return new XmlDocument
			{
				PreserveWhitespace = preserveWhitespace,
				XmlResolver = null, // protect XXE vulnerability.
			};
		}

		/// <summary>
		/// Loads an Xml document from a stream.
		/// </summary>
		/// <param name="stream">The stream to load the XmlDocument from.</param>
		/// <returns>An XmlDocument, with any data loaded from the stream.</returns>
		public static XmlDocument FromStream(System.IO.Stream stream, bool preserveWhitespace = false)
		{
			// Every loader goes through NewInstance so that the resolver stays null for each input
			// source.
			var doc = NewInstance(preserveWhitespace);
			doc.Load(stream);
			return doc;
		}

		/// <summary>
		/// Loads an Xml document from a byte array.
		/// </summary>
		/// <param name="xmlData">The byteArray to load the XmlDocument from.</param>
		/// <returns>An XmlDocument, with any data loaded from the stream.</returns>
		public static XmlDocument FromBytes(byte[] xmlData, bool preserveWhitespace = false)
		{
			using (var stream = new System.IO.MemoryStream(xmlData))
			{
				// The document is fully parsed before the stream is disposed, so returning from
				// inside the using block is fine.
				return FromStream(stream, preserveWhitespace);
			}
		}

		/// <summary>
		/// Loads an Xml document from an Xml string.
		/// </summary>
		/// <param name="xmlString">The string to load the Xml Document from.</param>
		/// <returns>An XmlDocument, with any data loaded from the Xml string.</returns>
		public static XmlDocument FromString(string xmlString, bool preserveWhitespace = false)
		{
			var doc = NewInstance(preserveWhitespace);
			doc.LoadXml(xmlString);
			return doc;
		}

		/// <summary>
		/// Loads an Xml document from a file.
		/// </summary>
		/// <param name="filePath">The file path to load the XmlDocument from.</param>
		/// <returns>An XmlDocument, with any data loaded from the file.</returns>
		public static XmlDocument FromFile(string filePath, bool preserveWhitespace = false)
		{
			var doc = NewInstance(preserveWhitespace);
			doc.Load(filePath);
			return doc;
		}
	}
}
