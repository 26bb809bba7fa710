using System;
using System.Threading.Tasks;

namespace quatevio.Sdk.Log4Net
{
	public interface IQuatevioLog
	{
		void Trace(QuatevioLogMessage message, Exception ex = null);
		void DebugDelayed(QuatevioLogMessage message, Exception ex = null);
		void Warn(QuatevioLogMessage message, Exception ex = null);
		void Error(QuatevioLogMessage message, Exception ex = null);
		void Fatal(QuatevioLogMessage message, Exception ex = null);
		void LogTelemetry(string identifier, TelemetryType type, string value, bool isError);
		T RunWithTelemetry<T>(string identifier, Func<T> function);
		void RunWithTelemetry(string identifier, Action action);
		Task<T> RunWithTelemetry<T>(string identifier, Func<Task<T>> function);
	}
}
