/*
 * A log4net appender that registers itself as the shared watcher when constructed, formats each
 * appended event with its layout, stores the result as the latest message and raises Updated.
 */
using log4net.Appender;
using log4net.Core;
using System;
using System.IO;

namespace BelbeZa.MotionBench.Infrastructure.Logging
{
	public class LogWatcher : AppenderSkeleton, ILogWatcher
	{
		public LogWatcher()
		{
			LoggingService.LogWatcher = this;
		}
		public event EventHandler Updated;
		public LogMessage LogMessage { get; set; }

		protected void Notify()
		{
			var handler = Updated;
			if (handler != null)
				handler(this, new EventArgs());
		}
		protected override void Append(LoggingEvent loggingEvent)
		{
			using (var writer = new StringWriter())
			{
				// The appender's Layout is used here, so it must be set before events arrive.
				Layout.Format(writer, loggingEvent);
				// Each event replaces the previous message.
				this.LogMessage = new LogMessage(loggingEvent, writer.ToString());
				Notify();
			}
		}
	}
}
