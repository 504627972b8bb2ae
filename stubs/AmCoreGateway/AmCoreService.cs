// Stand-in for the AMCore gateway process's service (a server that commands other machines): one gateway, its drives, one write control for all of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract;

namespace AmCoreGateway
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AmCoreService : IAmCoreService
    {
        private readonly object sync = new object();
        private readonly string gatewayName;
        private readonly List<IPAddress> drives;
        private readonly Dictionary<string, IStatusCallback> subscribers = new Dictionary<string, IStatusCallback>();
        private readonly HashSet<int> externalMasters = new HashSet<int>();
        private string controlHolder;

        public AmCoreService(string gatewayName, IEnumerable<IPAddress> drives)
        {
            this.gatewayName = gatewayName;
            this.drives = drives.ToList();
        }

        /// <summary>The session that holds write control, or null.</summary>
        public string ControlHolder
        {
            get { lock (sync) { return controlHolder; } }
        }

        /// <summary>The logical ids of the drives whose external master is the control holder.</summary>
        public int[] ExternalMasters
        {
            get { lock (sync) { return externalMasters.ToArray(); } }
        }

        public string CallerIdentity
        {
            get { return Caller; }
        }

        private static string Caller
        {
            get { return OperationContext.Current.SessionId; }
        }

        public IEnumerable<GatewayData> GetGateways()
        {
            return new[] { new GatewayData { Name = gatewayName } };
        }

        /// <summary>The context of a drive is its logical device id, 1 for the first.</summary>
        public IEnumerable<DeviceEndPointData> GetGatewayEndpoints(string name)
        {
            if (name != gatewayName)
            {
                return new DeviceEndPointData[0];
            }
            return drives.Select((address, i) => new DeviceEndPointData { IPAddress = address, Context = i + 1 }).ToArray();
        }

        public void SubscribeStatusCallback()
        {
            var callback = OperationContext.Current.GetCallbackChannel<IStatusCallback>();
            lock (sync)
            {
                subscribers[Caller] = callback;
            }
        }

        public void UnsubscribeStatusCallback()
        {
            lock (sync)
            {
                subscribers.Remove(Caller);
            }
        }

        /// <summary>
        /// Grants control when nobody else holds it; gives it back when the caller holds it.
        /// The other subscribers are told of a change; the caller has the answer.
        /// </summary>
        public bool RequestControl(bool control)
        {
            var caller = Caller;
            bool changed;
            lock (sync)
            {
                var holder = controlHolder;
                if (control)
                {
                    if (controlHolder != null && controlHolder != caller)
                    {
                        return false;
                    }
                    controlHolder = caller;
                }
                else if (controlHolder == caller)
                {
                    controlHolder = null;
                    externalMasters.Clear();
                }
                changed = controlHolder != holder;
            }
            if (changed)
            {
                Notify(caller);
            }
            return true;
        }

        /// <summary>Only the holder of control may become external master of a drive.</summary>
        public bool RequestExternalMaster(int logicalDeviceId, bool control)
        {
            lock (sync)
            {
                if (logicalDeviceId < 1 || logicalDeviceId > drives.Count || controlHolder != Caller)
                {
                    return false;
                }
                if (control)
                {
                    externalMasters.Add(logicalDeviceId);
                }
                else
                {
                    externalMasters.Remove(logicalDeviceId);
                }
                return true;
            }
        }

        public bool IsAlive()
        {
            return true;
        }

        /// <summary>The gateway takes control back from whoever holds it.</summary>
        public void Revoke()
        {
            bool changed;
            lock (sync)
            {
                changed = controlHolder != null;
                controlHolder = null;
                externalMasters.Clear();
            }
            if (changed)
            {
                Notify(null);
            }
        }

        private void Notify(string caller)
        {
            KeyValuePair<string, IStatusCallback>[] targets;
            string holder;
            lock (sync)
            {
                targets = subscribers.Where(x => x.Key != caller).ToArray();
                holder = controlHolder;
            }
            foreach (var target in targets)
            {
                try
                {
                    target.Value.ControlStateChanged(target.Key == holder ? AmCoreAccessControl.ReadAndWrite : AmCoreAccessControl.ReadOnly);
                }
                // A subscriber whose session has gone: Mono reports its disposed channel as
                // ObjectDisposedException, a stuck one as TimeoutException.
                catch (Exception ex) when (ex is CommunicationException || ex is ObjectDisposedException || ex is TimeoutException)
                {
                    lock (sync)
                    {
                        subscribers.Remove(target.Key);
                    }
                }
            }
        }
    }
}
