using System;
using System.IO;
using quatevio.Sdk.Log4Net.Convertors;

namespace Quatevio.Sdk.Log4Net.Convertors
{
	/// <summary>
	/// Renders the exception object as a normal message, but escapes it with respect to json syntax (so no need to % encode it during .net serialization/deserialization)
	/// </summary>
	/// <remarks>
	///   <para>
	///   Renders the exception object as plain text and json escapes it.
	///   </para>
	/// </remarks>
	public class JsonEncodedErrorMessageConvertor : ExceptionConverter
	{
		public new const string CONFIG_TAG_OLD = "jsonException";
		public new const string CONFIG_TAG = "escapedException";

		/// <summary>
		/// Writes nothing when the event carries no exception.
		/// </summary>
		override protected void Convert(TextWriter writer, object state)
		{
			var le = state as log4net.Core.LoggingEvent;
			if (le == null)
			{
				return;
			}
			var logMsg = le.ExceptionObject;
			if (logMsg == null)
			{
				return;
			}
			// JsonConvert.ToString returns a quoted JSON string, so stripping the first and last
			// characters leaves only the escaped body, ready to sit inside quotes the pattern
			// already writes.
			var tmp = Newtonsoft.Json.JsonConvert.ToString( ConvertException(logMsg) );
			var res = tmp.Substring(1, tmp.Length - 2);

			writer.Write(res);
		}
	}
}
