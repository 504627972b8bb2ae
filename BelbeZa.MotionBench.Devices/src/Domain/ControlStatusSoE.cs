/*
 * Tracks a drive's enable and error state through two parameters: a master control word this
 * object writes and a drive status word it only reads. The constructor builds the control word
 * once, and SetEnable then changes that same object in place, so callers holding
 * ControlWordParameter see the update. HasError tests the Error flag on whatever value the status
 * word holds.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;

    public class ControlStatusSoE : IControlStatus
    {
        private Parameter controlWordParameter;

        private Parameter statusWordParameter;

        public ControlStatusSoE(bool enable)
        {
            this.controlWordParameter = this.CreateControlWordParameter(enable);
            this.statusWordParameter = new Parameter("NC_biDriveStatusWord");
        }

        public bool IsEnabled
        {
            get
            {
                // Enabled means both bits of 0xC000 are set: 0xE100 & 0xC000 = 0xC000 gives true,
                // while 0 gives false.
                var mask = 0xC000;
                return (Convert.ToInt32(this.controlWordParameter.Value, CultureInfo.InvariantCulture) & mask) == mask;
            }
        }

        public Parameter ControlWordParameter
        {
            get
            {
                return this.controlWordParameter;
            }
        }

        public Parameter StatusWordParameter
        {
            get
            {
                return this.statusWordParameter;
            }
        }

        public bool HasError
        {
            get
            {
                var value = (DriveStatusSoE)Convert.ToInt32(this.statusWordParameter.Value, CultureInfo.InvariantCulture);
                return value.HasFlag(DriveStatusSoE.Error);
            }
        }

        public Parameter CreateControlWordParameter(bool enable)
        {
            return this.CreateControlWordParameter(enable ? 0xE100u : 0u);
        }

        public Parameter CreateControlWordParameter(uint value)
        {
            return new Parameter("NC_biMasterControlWord") { Value = value };
        }

        public void SetEnable(bool enable)
        {
            if (enable)
            {
                // 57600 is 0xE100, the same word the constructor uses for enable, here stored as a
                // double.
                this.controlWordParameter.Value = 57600d;
            }
            else
            {
                this.controlWordParameter.Value = 0;
            }
        }
    }
}
