/*
 * Exposes a single device parameter's value directly as the IIndexProvider Index. Reads return the
 * held value converted to int without contacting the device. Writes store the new value and send
 * it to the device only when it differs from the held one.
 */
using System;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    public class TriggerIdnParameter : IIndexProvider
    {
        // Device Parameter
        private DeviceParameter parameter = null;

        public TriggerIdnParameter (DeviceParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException();
            }

            this.parameter = parameter;
        }

        public int Index
        {
            get
            {
                return Convert.ToInt32 (parameter.Value);
            }
            set
            {
                int actValue = Convert.ToInt32 (parameter.Value);
                // If the index is set to its current value, no device write happens.
                if (actValue != value)
                {
                    // The value is stored as a double.
                    parameter.Value = (double)value;
                    WriteParameter();
                }
            }
        }

        /// <summary>
        /// A writer is created for each write and disposed straight after it.
        /// </summary>
        private void WriteParameter()
        {
            Device device = parameter.Device;

            using (IParameterWriter writer = device.CreateWriter ())
            {
                writer.Write (parameter);
            }
        }
    }
}
