/*
 * Reports as true or false whether an IP address answers a ping.
 */
using System.Net;


namespace BelbeZa.MotionBench.Connections.Domain
{
   public interface IPingProvider
   {
      bool TryPing(IPAddress address, int maxAttempts);

      bool Ping(IPAddress address);
   }
}
