/*
 * Wraps a log4net logging event together with its already formatted text, and exposes the event's
 * timestamp and that text as the message.
 */
using log4net.Core;
using System;
using System.Runtime.Serialization.Json;

namespace BelbeZa.MotionBench.Infrastructure.Logging
{
	public class LogMessage : ILogMessage
	{
		private LoggingEvent loggingEvent;
		private string renderedMessage;

		public LogMessage(LoggingEvent loggingEvent, string renderedMessage)
		{
			this.loggingEvent = loggingEvent;
			this.renderedMessage = renderedMessage;
		}

		public DateTime TimeStamp
		{
			get { return loggingEvent.TimeStamp; }
		}

		public string Message
		{
			// Returns the text given to the constructor, not the event's own message.
			get { return renderedMessage; }
		}
	}
}
