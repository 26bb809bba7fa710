using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using log4net.Core;

namespace quatevio.Sdk.Log4Net
{
	public static class QuatevioLogCollector
	{
		public static IQuatevioLog Create(string name)
		{
			return new QuatevioLog(log4net.LogManager.GetLogger(typeof(QuatevioLogCollector).Assembly, name).Logger);
		}

		/// <summary>
		/// Writes through the named log4net logger; the message's values go into the event
		/// properties under their key names as well.
		/// </summary>
		private class QuatevioLog : IQuatevioLog
		{
			private readonly ILogger _logger;

			public QuatevioLog(ILogger logger)
			{
				_logger = logger;
			}

			public void Trace(QuatevioLogMessage message, Exception ex = null) { Write(Level.Trace, message, ex); }
			public void DebugDelayed(QuatevioLogMessage message, Exception ex = null) { Write(Level.Debug, message, ex); }
			public void Warn(QuatevioLogMessage message, Exception ex = null) { Write(Level.Warn, message, ex); }
			public void Error(QuatevioLogMessage message, Exception ex = null) { Write(Level.Error, message, ex); }
			public void Fatal(QuatevioLogMessage message, Exception ex = null) { Write(Level.Fatal, message, ex); }

			public void LogTelemetry(string identifier, TelemetryType type, string value, bool isError)
			{
				Write(isError ? Level.Warn : Level.Info, ImmutableQuatevioLogMessage.Create("Telemetry {Identifier} {TelemetryType}: {TelemetryValue}",
					(QuatevioLogPropertyKey.Create("Identifier"), identifier), (QuatevioLogPropertyKey.Create("TelemetryType"), type.ToString()),
					(QuatevioLogPropertyKey.Create("TelemetryValue"), value)), null);
			}

			public T RunWithTelemetry<T>(string identifier, Func<T> function)
			{
				Stopwatch watch = Stopwatch.StartNew();
				bool failed = true;
				try
				{
					T result = function();
					failed = false;
					return result;
				}
				finally
				{
					LogTelemetry(identifier, TelemetryType.Information, watch.ElapsedMilliseconds + " ms", failed);
				}
			}

			public void RunWithTelemetry(string identifier, Action action)
			{
				RunWithTelemetry(identifier, (Func<object>)(() => { action(); return null; }));
			}

			public async Task<T> RunWithTelemetry<T>(string identifier, Func<Task<T>> function)
			{
				Stopwatch watch = Stopwatch.StartNew();
				bool failed = true;
				try
				{
					T result = await function().ConfigureAwait(false);
					failed = false;
					return result;
				}
				finally
				{
					LogTelemetry(identifier, TelemetryType.Information, watch.ElapsedMilliseconds + " ms", failed);
				}
			}

			private void Write(Level level, QuatevioLogMessage message, Exception ex)
			{
				if (!_logger.IsEnabledFor(level))
				{
					return;
				}
				LoggingEvent loggingEvent = new LoggingEvent(typeof(QuatevioLog), _logger.Repository, _logger.Name, level, message, ex);
				foreach (var property in message?.Properties ?? Enumerable.Empty<KeyValuePair<QuatevioLogPropertyKey, string>>())
				{
					loggingEvent.Properties[property.Key.Name] = property.Value;
				}
				_logger.Log(loggingEvent);
			}
		}
	}
}
