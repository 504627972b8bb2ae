/*
 * Reads device identification from networked devices over UDP and gives access to gateways
 * supplied by plugin assemblies. The constructor composes every IGatewayPlugin export found in
 * assemblies next to this one. GetGateways must run first: it fills the gateway list and the
 * name-to-plugin map that GetGatewayEndpoints and GetGatewayServices check. GetGatewayEndpoints
 * then records which gateway each endpoint came from, and GetGatewayOfEndPoint and
 * TryGetGatewayServiceOfEndPoint look that up. TryGetDeviceInformation is static and talks to a
 * device directly through TryReadStruct, TryReadString and TryReadBytes.
 */
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Connections.Models;
using BelbeZa.MotionBench.Foundation;
using Slf;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace BelbeZa.MotionBench.Connections.Applications.Services
{
    [Export(typeof(IDiscoveryService))]
    internal class DiscoveryService : IDiscoveryService, IDisposable
    {
        private readonly IEnumerable<IGatewayPlugin> gatewayPlugins;

        private AggregateCatalog catalog;

        private CompositionContainer container;

        private bool disposed;

        /// <summary>
        /// Replaced on each GetGateways call; GetGatewayOfEndPoint searches only the list from the
        /// latest call.
        /// </summary>
        private List<GatewayInformation> gateways = new List<GatewayInformation>();

        /// <summary>
        /// Keys are the names handed out by GetGateways, including any " (plugin)" suffix.
        /// </summary>
        private Dictionary<string, IGatewayPlugin> gatewayPluginsByGatewayName
            = new Dictionary<string, IGatewayPlugin>();

        /// <summary>
        /// Values are full gateway names as passed to GetGatewayEndpoints, so they match entries in
        /// gateways.
        /// </summary>
        private Dictionary<DeviceEndPoint, string> gatewayNamesByDeviceEndPoint
            = new Dictionary<DeviceEndPoint, string>();

        public DiscoveryService()
        {
            // Plugins are looked up in the folder that holds this assembly, not the working
            // directory.
            var pluginsPath = Path.GetDirectoryName(
                typeof(DiscoveryService).Assembly.Location);

            using (catalog = new AggregateCatalog())
            {
                // Only DLLs whose file name contains "Gateways" become part of the catalog.
                foreach (var filename in Directory.GetFiles(
                    pluginsPath, "*Gateways*.dll"))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(filename));
                }

                container = new CompositionContainer(catalog);
                // The plugin set is fixed here; assemblies added to the folder later are not
                // picked up.
                gatewayPlugins = container.GetExportedValues<IGatewayPlugin>();
            }
        }

        public static bool TryGetDeviceInformation(DeviceEndPoint endPoint,
            out DeviceInformation deviceInformation)
        {
            deviceInformation = null;

            // The header is first looked for at one fixed address. If the magic number there does
            // not match, a second fixed address is tried, and the device is rejected only if both
            // fail.
            if (!TryReadStruct<FirmwareHeader>(endPoint.IPAddress, 5555,
                3145736u, out FirmwareHeader header))
            {
                return false;
            }

            if (header.MagicNumber != 16843050u)
            {
                if (!TryReadStruct<FirmwareHeader>(endPoint.IPAddress, 5555,
                    4030474u, out header))
                {
                    return false;
                }
            }

            if (header.MagicNumber != 16843050u)
            {
                return false;
            }

            // Only header version 2.2 is known to carry an identification block. Other versions
            // still count as found, but with an empty name and serial, ProductCode.Unknown and a
            // CRC of -1.
            if (header.HeaderVersionMajor == 2 &&
                header.HeaderVersionMinor == 2)
            {
                if (!TryReadStruct<FirmwareIdentification>(endPoint.IPAddress, 5555,
                header.IdentificationAddress, out FirmwareIdentification ident))
                {
                    return false;
                }

                // The serial number and identifier live at addresses taken from the identification
                // block, so that block must be read first.
                if (!TryReadString(endPoint.IPAddress, 5555,
                    ident.SerialNumberAddress, 30, out var serialString))
                {
                    return false;
                }

                if (!TryReadString(endPoint.IPAddress, 5555,
                    ident.IdentifierAddress, 32, out var nameString))
                {
                    return false;
                }

                deviceInformation = new DeviceInformation(nameString,
                    (int)header.VendorId, (ProductCode)ident.ProductCode,
                    new Version(header.VersionMajor, header.VersionMinor,
                    header.VersionBugfix), (int)header.Crc, endPoint,
                    serialString, (FirmwareVariant)header.VersionVariant);
            }
            else
            {
                deviceInformation = new DeviceInformation(string.Empty,
                    (int)header.VendorId, ProductCode.Unknown,
                    new Version(header.VersionMajor, header.VersionMinor,
                    header.VersionBugfix), -1, endPoint, string.Empty,
                    (FirmwareVariant)header.VersionVariant);
            }

            return true;
        }

        public IEnumerable<GatewayInformation> GetGateways()
        {
            // Enumerating the returned list is safe while a later call runs, because that call
            // builds a new list rather than clearing this one.
            gateways = new List<GatewayInformation>();

            foreach (var gatewayPlugin in gatewayPlugins)
            {
                IEnumerable<GatewayInformation> pluginGateways;

                try
                {
                    // Each plugin gets 10 seconds. A plugin that times out is skipped, and the
                    // remaining plugins are still asked.
                    pluginGateways = WaitFor<IEnumerable<GatewayInformation>>.Run(
                        TimeSpan.FromSeconds(10), () => gatewayPlugin.GetGateways());
                }
                catch (TimeoutException)
                {
                    continue;
                }

                foreach (var pluginGateway in pluginGateways)
                {
                    var gateway = pluginGateway;

                    // Gateways from plugins other than "Default" get the plugin name appended, so
                    // two plugins can report the same gateway name without a clash: "eth0" from
                    // plugin "Usb" becomes "eth0 (Usb)".
                    if (!gatewayPlugin.Name.Equals("Default",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        gateway = new GatewayInformation(string.Format(
                            CultureInfo.CurrentCulture, "{0} ({1})",
                            pluginGateway.Name, gatewayPlugin.Name),
                            pluginGateway.PhysicalAddress);
                    }

                    // If two gateways end up with the same name, the later one's plugin wins.
                    gatewayPluginsByGatewayName[gateway.Name] = gatewayPlugin;
                    gateways.Add(gateway);
                }
            }

            return gateways;
        }

        public IEnumerable<DeviceEndPoint> GetGatewayEndpoints(string gatewayName)
        {
            if (gatewayName == null)
            {
                throw new ArgumentNullException(nameof(gatewayName));
            }

            // Only names seen by GetGateways are accepted, so GetGateways must have been called
            // before this.
            if (!gatewayPluginsByGatewayName.ContainsKey(gatewayName))
            {
                throw new InvalidOperationException();
            }

            IEnumerable<DeviceEndPoint> endPoints;

            try
            {
                var plugin = gatewayPluginsByGatewayName[gatewayName];

                var suffix = string.Format(CultureInfo.CurrentCulture,
                    " ({0})", plugin.Name);
                string name;
                // The plugin knows its gateways only by their own names, so the suffix added by
                // GetGateways is stripped: "eth0 (Usb)" goes back to "eth0".
                if (gatewayName.EndsWith(suffix, StringComparison.CurrentCulture))
                {
                    name = gatewayName.Remove(
                        gatewayName.IndexOf(suffix,
                        StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    name = gatewayName;
                }

                endPoints = WaitFor<IEnumerable<DeviceEndPoint>>.Run(
                    TimeSpan.FromSeconds(10),
                    () => plugin.GetGatewayEndpoints(name));
            }
            catch (TimeoutException)
            {
                // A plugin that does not answer within 10 seconds counts as having no endpoints.
                // Any endpoints previously mapped to this gateway are then still dropped below.
                endPoints = Enumerable.Empty<DeviceEndPoint>();
            }

            // The list is copied with ToList so that entries can be removed while looping.
            foreach (var endPoint in gatewayNamesByDeviceEndPoint
                .Where(x => x.Value.Equals(gatewayName)).ToList())
            {
                gatewayNamesByDeviceEndPoint.Remove(endPoint.Key);
            }

            foreach (var endPoint in endPoints)
            {
                // An endpoint reported by several gateways ends up mapped to whichever gateway was
                // queried last.
                gatewayNamesByDeviceEndPoint[endPoint] = gatewayName;
            }

            return endPoints;
        }

        public IEnumerable<IGatewayService> GetGatewayServices(string gatewayName)
        {
            if (gatewayName == null)
            {
                throw new ArgumentNullException(nameof(gatewayName));
            }

            if (!gatewayPluginsByGatewayName.ContainsKey(gatewayName))
            {
                throw new InvalidOperationException();
            }

            IEnumerable<IGatewayService> services = null;

            try
            {
                var plugin = gatewayPluginsByGatewayName[gatewayName];

                var suffix = string.Format(CultureInfo.CurrentCulture,
                    " ({0})", plugin.Name);
                // Same suffix removal as in GetGatewayEndpoints. The plugin is called with the
                // bare name.
                if (gatewayName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    gatewayName = gatewayName.Remove(
                        gatewayName.IndexOf(suffix,
                        StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    gatewayName = gatewayName;
                }

                services = WaitFor<IEnumerable<IGatewayService>>.Run(
                    TimeSpan.FromSeconds(10),
                    () => plugin.GetGatewayServices(gatewayName));
            }
            catch (TimeoutException)
            { }

            // Both a timeout and a null result from the plugin become an empty sequence, so
            // callers never get null.
            if (services == null)
            {
                return Enumerable.Empty<IGatewayService>();
            }

            return services;
        }

        public GatewayInformation GetGatewayOfEndPoint(
            DeviceEndPoint endPoint)
        {
            // Returns null when the endpoint was never reported by GetGatewayEndpoints, or when
            // its gateway is missing from the latest GetGateways list.
            if (gatewayNamesByDeviceEndPoint.ContainsKey(endPoint))
            {
                foreach (var gateway in gateways)
                {
                    if (gateway.Name.Equals(gatewayNamesByDeviceEndPoint[endPoint]))
                    {
                        return gateway;
                    }
                }
            }

            return null;
        }

        public bool TryGetGatewayServiceOfEndPoint<T>(
            DeviceEndPoint endPoint,
            out T service)
            where T : class, IGatewayService
        {
            service = null;

            if (gatewayNamesByDeviceEndPoint.ContainsKey(endPoint))
            {
                // The services are asked for again from the plugin on every call, which can take
                // up to the 10-second timeout.
                var services = GetGatewayServices(
                    gatewayNamesByDeviceEndPoint[endPoint]);

                // SingleOrDefault throws InvalidOperationException if more than one service of the
                // gateway is a T.
                service = services.
                    SingleOrDefault(x => x is T) as T;

                if (service != null)
                {
                    return true;
                }
            }

            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    container.Dispose();
                    catalog.Dispose();
                }

                disposed = true;
            }
        }

        private static bool TryReadStruct<T>(
            IPAddress address, int port,
            uint memoryAddress, out T structure)
            where T : struct
        {
            structure = default(T);
            // The number of bytes requested is the marshalled size of T, so T's layout must match
            // the device's memory layout exactly.
            var size = Marshal.SizeOf(structure);

            if (TryReadBytes(address, port, 1500,
                memoryAddress, size, out var buffer))
            {
                structure = buffer.ToStructure<T>();
                return true;
            }

            return false;
        }

        private static bool TryReadString(
            IPAddress address, int port,
            uint memoryAddress, int length,
            out string s)
        {
            s = null;
            // The device sends two bytes per character, so a 30-character field is read as 60
            // bytes.
            var size = length * 2;

            if (TryReadBytes(address, port, 1500,
                memoryAddress, size, out var buffer))
            {
                // Only the first byte of each pair is kept, so 60 bytes give 30 characters,
                // decoded with the system default encoding.
                s = Encoding.Default.GetString(
                    buffer.Where((x, i) => i % 2 == 0).ToArray());
                // The text is cut at the first NUL, so "ABC\0\0..." becomes "ABC".
                if (s.Contains('\0'))
                {
                    s = s.Remove(s.IndexOf('\0'));
                }
                return true;
            }

            return false;
        }

        private static bool TryReadBytes(
            IPAddress address, int port, int timeout,
            uint memoryAddress, int length, out byte[] buffer)
        {
            // The request gives the size as half the byte length, rounded up: 60 bytes become 30
            // and 7 bytes become 4. The cast to byte holds only for lengths up to 510.
            var s = (byte)((length + 1) >> 1);
            buffer = null;

            try
            {
                using (var client = new UdpClient(address.ToString(), port))
                {
                    // A receive that gets no reply within the timeout throws SocketException. That
                    // is caught below, so the method returns false instead of blocking.
                    client.Client.ReceiveTimeout = timeout;
                    var ep = new IPEndPoint(IPAddress.Any, port);

                    buffer = new byte[6] { 2, 0, 1, 0, 255, 0 };
                    client.Send(buffer, buffer.Length);
                    buffer = client.Receive(ref ep);

                    // The first exchange must get back exactly 12 bytes before any memory is
                    // requested.
                    if (buffer.Length != 12)
                    {
                        return false;
                    }

                    buffer = new byte[12] {
                            8, 0, 2, 0, 244, s, 0, 0,
                            0, 0, 0, 0 };
                    // The memory address is written least significant byte first, so 0x00012345
                    // goes into bytes 8 to 11 as 45 23 01 00.
                    buffer[8] = (byte)(memoryAddress);
                    buffer[9] = (byte)((memoryAddress >> 8) & 0xff);
                    buffer[10] = (byte)((memoryAddress >> 16) & 0xff);
                    buffer[11] = (byte)((memoryAddress >> 24) & 0xff);

                    client.Send(buffer, buffer.Length);
                    buffer = client.Receive(ref ep);

                    // This closing exchange is always sent after the read reply, even when that
                    // reply turns out to have the wrong length.
                    client.Send(new byte[] { 2, 0, 3, 0, 254, 0 }, 6);
                    client.Receive(ref ep);

                    // A good reply is the requested bytes plus a 6-byte prefix, which is cut off.
                    // Any other length means failure.
                    if (buffer.Length == length + 6)
                    {
                        buffer = buffer.Skip(6).ToArray();
                        return true;
                    }
                }
            }
            catch (SocketException e)
            {
                LoggerService.GetLogger().Error("Error in discovery service: "
                        + e.Message);
            }

            return false;
        }
    }
}
