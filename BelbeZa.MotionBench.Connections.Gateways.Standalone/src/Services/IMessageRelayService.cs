/*
 * Declares a message relay with a MessageReceived event and a Send delegate that takes two strings
 * and returns bool.
 */
using System;
using System.ComponentModel.Composition;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services {
	public interface IMessageRelayService {
		// Events:
		event EventHandler<MessageReceivedEventArgs> MessageReceived;

		// Operations:
		Func<string, string, bool> Send { get; }
	}
}
