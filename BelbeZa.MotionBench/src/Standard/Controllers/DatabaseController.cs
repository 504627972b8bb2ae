using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using Slf;

namespace BelbeZa.MotionBench.Standard.Controllers
{
    /// <summary>
    /// Export and import of all devices through the XML export plug-in, which keeps the
    /// configurations of several devices, each under a name, in one file. A device's
    /// configuration is its writable profile parameters, read from the drive.
    /// </summary>
    [Export(typeof(IDatabaseController))]
    internal class DatabaseController : IDatabaseController
    {
        public bool ExportAll(IWin32Window owner, IEnumerable<DatabaseExportSettings> settings)
        {
            foreach (var setting in settings)
            {
                var plugin = GetPlugin(setting.Device);
                List<ParameterConfiguration> parameters = null;

                var result = ProgressBox.Show(owner, (s, e) =>
                {
                    parameters = ReadParameters(setting.Device);
                }, true, false);

                if (result != DialogResult.OK || parameters == null)
                {
                    MessageBox.Show(owner, string.Format("The parameters of {0} could not be read.", setting.Device.Name),
                                    "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                LoggerService.GetLogger().Info(string.Format("Exporting {0} as {1} to {2}", setting.Device.Name, setting.DeviceName, setting.FileName));
                Directory.CreateDirectory(Path.GetDirectoryName(setting.FileName));
                plugin.PrepareExportSilent(setting.DeviceName);
                if (!plugin.ExportFile(owner as Control, parameters, setting.FileName, false))
                {
                    MessageBox.Show(owner, string.Format("The parameters of {0} could not be saved to {1}.", setting.Device.Name, setting.FileName),
                                    "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        public bool ImportAll(IWin32Window owner, IDictionary<Device, string> deviceNames, string fileName)
        {
            foreach (var pair in deviceNames)
            {
                var plugin = GetPlugin(pair.Key);
                int count = -1;

                LoggerService.GetLogger().Info(string.Format("Importing {0} from {1} to {2}", pair.Value, fileName, pair.Key.Name));
                var result = ProgressBox.Show(owner, (s, e) =>
                {
                    count = plugin.ImportFromFile(owner as Control, fileName, pair.Value, false);
                }, true, false);

                if (result != DialogResult.OK || count <= 0)
                {
                    MessageBox.Show(owner, string.Format("The configuration {0} could not be restored to {1}.", pair.Value, pair.Key.Name),
                                    "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        private static XmlExportPlugin GetPlugin(Device device)
        {
            return new ExportPluginDiscoveryService(device).GetExportPlugins().OfType<XmlExportPlugin>().Single();
        }

        private static List<ParameterConfiguration> ReadParameters(Device device)
        {
            var parameters = device.GetProfileParameterNames()
                .Select(x => new DeviceParameter(new Parameter(x), device))
                .Where(x => x.IsSignal == false
                            && x.Identifier != null
                            && x.Identifier != 0
                            && x.RTCharacteristic.dbCharacteristic.IsReadOnly == false)
                .ToList();

            using (var reader = device.CreateReader())
            {
                if (!reader.Read(parameters))
                {
                    return null;
                }
            }

            return new ParameterConverter(device).ConvertToExport(parameters);
        }
    }
}
