using System;
using System.IO;
using System.Reflection;

namespace quateza.client.Classes.Utils
{
	public class EmbeddedResources
	{
		public EmbeddedResources() { }

		/// <summary>
		/// The name gets the "quateza.client.Resources." prefix. An unknown name throws
		/// ArgumentException instead of returning null. The caller owns the returned stream.
		/// </summary>
		public static Stream GetResourceStream(string name)
		{
			Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("quateza.client.Resources." + name);
			if (resource == null)
			{
				throw new ArgumentException("Unknown embedded resource \"" + name + "\"");
			}
			return resource;
		}

        /// <summary>
        /// Gets the bytes of a ressource.
        /// </summary>
        /// <param name="name">Name of the ressource (without prefix).</param>
        public static byte[] GetResourceBytes(string name)
		{
			using (Stream stream = GetResourceStream(name))
			{
				// The buffer is sized to the full stream length.
				var result = new byte[stream.Length];
				stream.Read(result, 0, result.Length);
				return result;
			}
		}
	}
}
