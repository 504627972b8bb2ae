// Stand-in for the AMCore gateway process's host: serves IAmCoreService over net.tcp on a loopback address and shares the plug-in's named ready and exit events.
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Threading;
using BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract;

namespace AmCoreGateway
{
    public sealed class GatewayHost : IDisposable
    {
        public const string ServiceReadyEventName = "659B29EE-8502-42FE-8A85-E72034F617E3";
        public const string ExitServiceEventName = "25C52C6D-46CC-4128-94BA-1281E027BB78";

        private readonly ServiceHost host;
        private EventWaitHandle readyEvent;
        private EventWaitHandle exitEvent;

        public GatewayHost(Uri address, string gatewayName, IEnumerable<IPAddress> drives)
        {
            Service = new AmCoreService(gatewayName, drives);
            host = new ServiceHost(Service);
            host.AddServiceEndpoint(typeof(IAmCoreService), new NetTcpBinding(SecurityMode.None), address);
        }

        public AmCoreService Service { get; private set; }

        /// <summary>Opens the service, then sets the ready event the plug-in waits for.</summary>
        public void Open()
        {
            exitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, ExitServiceEventName);
            host.Open();
            readyEvent = new EventWaitHandle(false, EventResetMode.AutoReset, ServiceReadyEventName);
            readyEvent.Set();
        }

        /// <summary>Waits until the plug-in sets the exit event.</summary>
        public bool WaitForExit(int millisecondsTimeout)
        {
            return exitEvent.WaitOne(millisecondsTimeout);
        }

        public void Dispose()
        {
            if (host.State == CommunicationState.Opened)
            {
                host.Close();
            }
            else
            {
                host.Abort();
            }
            if (readyEvent != null)
            {
                readyEvent.Dispose();
            }
            if (exitEvent != null)
            {
                exitEvent.Dispose();
            }
        }
    }
}
