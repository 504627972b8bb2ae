using System.Collections.Generic;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;

namespace BelbeZa.MotionBench.Standard.Controllers
{
    /// <summary>
    /// Saves the configurations of all devices to one file and restores them from it.
    /// </summary>
    public interface IDatabaseController
    {
        /// <summary>
        /// Saves each device's parameters under its name in its file. Returns false when one
        /// could not be saved; the devices after it are then not saved.
        /// </summary>
        bool ExportAll(IWin32Window owner, IEnumerable<DatabaseExportSettings> settings);

        /// <summary>
        /// Writes to each device the configuration of the name it is mapped to in the file.
        /// Returns false when one could not be restored.
        /// </summary>
        bool ImportAll(IWin32Window owner, IDictionary<Device, string> deviceNames, string fileName);
    }
}
