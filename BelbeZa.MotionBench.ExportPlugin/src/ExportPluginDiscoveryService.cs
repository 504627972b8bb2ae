using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;

namespace BelbeZa.MotionBench.ExportPlugin
{
    /// <summary>
    /// Composes the export plug-ins for one device: every assembly next to this one whose file name
    /// contains "ExportPlugin" is scanned, the device is handed to the plug-ins as the "Device"
    /// export, and only plug-ins whose field bus metadata holds the device's field bus are offered.
    /// </summary>
    public class ExportPluginDiscoveryService : IExportPluginDiscoveryService
    {
        private readonly Device device;

        public ExportPluginDiscoveryService(Device device)
        {
            this.device = device;
        }

        public IEnumerable<IExportPlugin> GetExportPlugins()
        {
            var pluginsPath = Path.GetDirectoryName(
                typeof(ExportPluginDiscoveryService).Assembly.Location);

            using (var catalog = new AggregateCatalog())
            {
                foreach (var filename in Directory.GetFiles(pluginsPath, "*ExportPlugin*.dll"))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(filename));
                }

                using (var container = new CompositionContainer(catalog))
                {
                    container.ComposeExportedValue<Device>("Device", this.device);

                    return container.GetExports<IExportPlugin, IExportPluginMetadata>()
                        .Where(x => x.Metadata.FieldBusTypes.Contains(this.device.FieldBusType))
                        .Select(x => x.Value)
                        .ToList();
                }
            }
        }
    }
}
