using System.IO;

namespace log4net.Layout.Pattern
{
	/// <summary>
	/// Replaces the property with its hashed equivalent
	/// </summary>
	/// <remarks>
	///	<para>
	///	This pattern takes extra options to substitute for the format item.
	///	The first option should be a key to a property in the logging context.
	/// Based on the hashSeed value, this pattern will replace the value fetched from the logging context with a hash
	///	</para>
	///	<para>
	///	Examples of conversion patterns include
	/// %hashedProperty{NDC}-%hashedProperty{host} -> 9219880319225195284-24573256048329975923
	/// </para>
	/// </remarks>
	public class HashedPropertyConverter : PatternLayoutConverter
	{
		public const string CONFIG_TAG = "hashedProperty";

		/// <summary>
		/// Seed 0 until InitHash is called by the layout's ActivateOptions.
		/// </summary>
		private quatevio.Sdk.Log4Net.LogHash _hasher = new quatevio.Sdk.Log4Net.LogHash(0);
		
		public HashedPropertyConverter() { }

		internal void InitHash(ulong hashSeed)
		{
			_hasher = new quatevio.Sdk.Log4Net.LogHash(hashSeed);
		}

		/// <summary>
		/// Write the hashed log property
		/// </summary>
		/// <param name="writer">the writer to write to</param>
		/// <param name="loggingEvent">the event being logged</param>
		protected override void Convert(TextWriter writer, log4net.Core.LoggingEvent loggingEvent)
		{
			// Option holds the property key from the pattern, for example NDC in
			// %hashedProperty{NDC}.
			if (this.Option != null)
			{
				var propvalue = loggingEvent.LookupProperty(this.Option);
				// Potential null reference exception thrown by log4net:
				//	1/13/2017 10:37:32.208 AM 65 ERROR - PropertiesProcessor: 8394EB13-A108-4028-91B9-2A7A7AECE54D - EntryPoint. Processing failed. Exception: Index was outside the bounds of the array.
				//	System.IndexOutOfRangeException: Index was outside the bounds of the array.
				//	at log4net.Util.PatternConverter.Write(TextWriter writer, LoggingEvent loggingEvent)
				//	at log4net.Layout.PatternLayout.ConversionPattern(TextWriter writer, LoggingEvent loggingEvent)

				string hashedProp = propvalue == null ? null : _hasher.ComputeHash(propvalue.ToString());
				// A missing property writes null, which WriteObject renders per the repository's
				// null text, never a hash of it.
				WriteObject(writer, loggingEvent.Repository, hashedProp);
			} else
			{
				// With no key given there is nothing to hash, so the null text is written.
				WriteObject(writer, loggingEvent.Repository, null);
			}
		}
	}
}
