using System.IO;

namespace Quatevio.Sdk.Log4Net.Convertors
{
	/// <summary>
	/// Renders the message as a normal message, but escapes it with respect to json syntax (so no need to % encode it during .net serialization/deserialization)
	/// </summary>
	/// <remarks>
	///   <para>
	///   Renders the message as plain text and json escapes it.
	///   </para>
	/// </remarks>
	public class JsonEncodedMessageConvertor : log4net.Util.PatternConverter
	{
		public const string CONFIG_TAG_OLD = "jsonMessage";
		public const string CONFIG_TAG = "escapedMessage";

		/// <summary>
		/// Writes nothing when the state is not a LoggingEvent, leaving the JSON field empty rather
		/// than throwing.
		/// </summary>
		override protected void Convert(TextWriter writer, object state)
		{
			var le = state as log4net.Core.LoggingEvent;
			if (le == null)
			{
				return;
			}
			// ToString on a string always wraps it in double quotes, so the trim below removes
			// exactly those two; a null message still yields a short literal of at least two
			// characters.
			var tmp = Newtonsoft.Json.JsonConvert.ToString( le.RenderedMessage );
			var res = tmp.Substring(1, tmp.Length - 2);

			writer.Write(res);
		}
	}
}
