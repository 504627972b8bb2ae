/*
 * Holds one process-wide log watcher, which LogWatcher's constructor assigns.
 */
namespace BelbeZa.MotionBench.Infrastructure.Logging
{
	public static class LoggingService
	{
		public static ILogWatcher LogWatcher { get; set; }
	}
}
