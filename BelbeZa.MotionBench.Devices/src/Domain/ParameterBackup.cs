/*
 * Saves and restores a set of device parameter values. The set is fixed at construction to the
 * identifiers the device reports as existing, and the others are dropped without notice. Backup
 * hands the held DeviceParameter objects to a device reader, and Restore hands those with a value
 * to a device writer. Each call opens and disposes its own reader or writer, logs on failure and
 * returns false.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Slf;

    public class ParameterBackup
    {
        private readonly Device device;

        private List<DeviceParameter> backup = new List<DeviceParameter>();

        public ParameterBackup(Device device, IEnumerable<ParameterIdentifier> identifiers)
        {
            if (identifiers == null)
                throw new ArgumentNullException("names");

            this.device = device ?? throw new ArgumentNullException("device");

            foreach (var id in identifiers)
            {
                if (this.device.ParameterExists(id))
                {
                    // The same DeviceParameter objects are kept for both directions, so whatever
                    // Backup stores in them is what Restore writes.
                    this.backup.Add(new DeviceParameter(this.device, id));
                }
            }
        }

        public ParameterBackup(Device device, IEnumerable<string> names)
            : this(device, names.Select(x => new ParameterIdentifier(x)))
        { }

        public bool Backup()
        {
            LoggerService.GetLogger().Info(string.Format("Backing up {0} parameters", backup.Count));

            using (var reader = this.device.CreateReader())
            {
                if (!reader.Read(this.backup))
                {
                    LoggerService.GetLogger().Info("Failed to back up parameters");
                    return false;
                }
            }           

            return true;
        }

        public bool Restore()
        {
            LoggerService.GetLogger().Info(string.Format("Restoring {0} parameters", backup.Count));

            using (var writer = this.device.CreateWriter())
            {
                // Parameters whose Value is null are left out of the write entirely instead of
                // being written as empty.
                if (!writer.WriteAll(this.backup.Where(x => x.Value != null)))
                {
                    LoggerService.GetLogger().Info("Failed to restore parameters");
                    return false;
                }
            }

            return true;
        }
    }
}
