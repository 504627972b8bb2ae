/*
 * Sends ICMP echo requests with a 1500 ms timeout and is exported through MEF as the
 * IPingProvider. TryPing repeats until a reply arrives or the attempt limit is used up, while Ping
 * sends a single request.
 */
using System.ComponentModel.Composition;
using System.Net;
using System.Net.NetworkInformation;

namespace BelbeZa.MotionBench.Connections.Domain
{
	[Export(typeof(IPingProvider))]
	public class PingProvider : IPingProvider
	{
		private const int PingTimeout = 1500; // 1500 ms

		public bool TryPing(IPAddress address, int maxAttempts)
		{
			int counter = 0;
			bool replied = false;
			using (Ping pingSender = new Ping())
			{
				try
				{
					// At most maxAttempts + 1 pings are sent: maxAttempts 2 allows three sends and
					// 0 allows one. A PingException ends the loop with a false result.
					while (!(replied = pingSender.Send(address, PingTimeout).Status == IPStatus.Success) && counter < maxAttempts)
					{
						counter++;
					}
				}
				catch (PingException)
				{
					counter = maxAttempts;
				}
				if (!replied)
				{
					return false;
				}
			}

			return true;
		}

		public bool Ping(IPAddress address)
		{
			using (Ping pingSender = new Ping())
			{
				try
				{
					return pingSender.Send(address, PingTimeout).Status == IPStatus.Success;
				}
				catch (PingException)
				{
					return false;
				}
			}
		}
	}
}
