/*
 * Log severities; after the explicit 0 and 1, Trace through Fatal take 2 to 5.
 */
namespace quateza.WorkstepController.Types.Log
{
	public enum WscLogLevel {
		DebugDelayed = 0,
		InfoDelayed = 1,
		Trace,
		Warn,
		Error,
		Fatal
	}
}
