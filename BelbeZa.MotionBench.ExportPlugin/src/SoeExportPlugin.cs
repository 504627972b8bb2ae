using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.ExportPlugin
{
    /// <summary>
    /// Base SOE export plugin.
    /// </summary>
    [FieldBus(FieldBusType.SoE)]
    public abstract class SoeExportPlugin : IExportPlugin
    {
        /// <summary>
        /// Parameters with these identifiers control scaling and are written before all others, so
        /// that the later values are converted with the right scaling.
        /// </summary>
        public static readonly int[] ScalingParameterIdentifiers = {
            0x4C, // 76
            0x4D, // 77
            0x4E, // 78
            0x4F, // 79
            0x8355, // 33621
            0x2C, // 44
            0x2D, // 45
            0x2E, // 46
            0x8354, // 33620
            0xA0, // 160
            0xA1, // 161
            0xA2, // 162
            0x56, // 86
            0x5D, // 93
            0x5E, // 94
            0xD0, // 208
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="SoeExportPlugin"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public SoeExportPlugin(Device device)
        {
            this.Device = device;
            this.ParameterConverter = new ParameterConverter(device);
        }

        /// <summary>
        /// Gets the name for the export plugin.
        /// </summary>
        public string Name
        {
            get
            {
                return "MotionBench Parameter Export";
            }
        }

        /// <summary>
        /// Gets the file extension for the export plugin.
        /// </summary>
        public abstract string FileExtension { get; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public Device Device { get; private set; }
        
        /// <summary>
        /// Gets the parameter converter.
        /// </summary>
        /// <value>The parameter converter.</value>
        public ParameterConverter ParameterConverter { get; private set; }

        /// <summary>
        /// Exports the file.
        /// </summary>
        /// <param name="owner">Parent window.</param>
        /// <param name="items">The items.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public abstract bool ExportFile(System.Windows.Forms.Control owner, List<ParameterConfiguration> items, string fileName, bool showWarningMsg = true);

        /// <summary>
        /// Imports from file.
        /// </summary>
        /// <param name="owner">Parent window.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Number of parameters successfully restored.</returns>
        public abstract int ImportFromFile(System.Windows.Forms.Control owner, string fileName);

        /// <summary>
        /// Prepares for export.
        /// </summary>
        /// <param name="owner">Parent window.</param>
        /// <returns>true if success, false if not.</returns>
        public abstract bool PrepareExport(System.Windows.Forms.Control owner);

        /// <summary>
        /// Writes the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool WriteParameters(List<ParameterConfiguration> parameters)
        {
            // The result comes from the last write attempted; when the recalculation fails, it
            // is false if any parameters were left unwritten.
            bool result = false;

            using (IParameterWriter writer = this.Device.CreateWriter())
            {
                // set these first
                List<ParameterConfiguration> scaling = parameters.Where(x => ScalingParameterIdentifiers.Contains((int)x.Identifier)).ToList();
                // Except compares by reference equality unless ParameterConfiguration overrides
                // it, and it also drops duplicate entries from the remaining list.
                List<ParameterConfiguration> notScaling = parameters.Except(scaling).ToList();
                if (scaling.Count > 0)
                {
                    result = writer.TryWrite(this.ParameterConverter.ConvertFromExport(scaling));                
                }

                // recalculate the scaling after these first scaling
                ProcedureCommand recalc = new ProcedureCommand(this.Device, "ECSOESC_biRecalcScaling_ProcCmd", true);
                // The remaining parameters are written only when the drive recalculates its
                // scaling successfully; otherwise they are skipped. A drive without the command
                // has nothing to recalculate.
                if (!this.Device.ParameterExists("ECSOESC_biRecalcScaling_ProcCmd") || recalc.Execute() == ExecuteResult.Success)
                {
                    // reset the parameter scaling for latest calculation in the device
                    this.Device.ResetParameterScaling();

                    // set on the rest of the parameters after recalculating for correct values
                    result = writer.TryWrite(this.ParameterConverter.ConvertFromExport(notScaling));
                }
                else if (notScaling.Count > 0)
                {
                    result = false;
                }

                // The non-volatile store command runs only when the file included the selected
                // operational data list.
                if (this.HasNvpParameterList(parameters))
                {
                    this.SaveNvpParameters();
                }
            }

            return result;
        }

        private bool HasNvpParameterList(List<ParameterConfiguration> parameters)
        {
            bool result = false;
            // A placeholder parameter is built from the name so its identifier can be looked up
            // and compared with the file entries.
            ProfileId profileId = new DeviceParameter(new Parameter("OSNVP_au16OperationalDataList_Selected"), this.Device).Identifier;
            if (parameters.Where(x => x.Identifier == profileId).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        private void SaveNvpParameters()
        {
            ProcedureCommand command = new ProcedureCommand(this.Device, "OSNVP_biCommand_Write_ProcCmd", true);
            ExecuteResult result = command.Execute();
            ExecuteResult authorized = ExecuteResult.Failed;

            if (result != ExecuteResult.Success && result == authorized)
            {
                // error code
                using (IParameterReader reader = this.Device.CreateReader())
                {
                    Parameter parameter = new Parameter("OSNVP__u16LastErrorCode");
                    if (reader.Read(parameter))
                    {
                        Convert.ToInt32(parameter.Value);
                    }
                }
            }
        }
    }
}
