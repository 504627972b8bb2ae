namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The CoE counterpart of ControlStatusSoE: the CiA 402 control word and status word, laid out
    /// as DriveControlWordCoE and DriveStatusCoE.
    /// </summary>
    public class ControlStatusCoE : IControlStatus
    {
        private Parameter controlWordParameter;

        private Parameter statusWordParameter;

        public ControlStatusCoE(bool enable)
        {
            this.controlWordParameter = this.CreateControlWordParameter(enable);
            this.statusWordParameter = new Parameter("CIA__biStatusWord");
        }

        public bool IsEnabled
        {
            get
            {
                // Enabled when switch on, enable voltage, quick stop and enable operation are all
                // set (0x000F), the word CreateControlWordParameter(true) gives.
                DriveControlWordCoE controlWord = Convert.ToUInt32(this.controlWordParameter.Value, CultureInfo.InvariantCulture);
                return controlWord.SwitchOn == 1 && controlWord.EnableVoltage == 1 && controlWord.QuickStop == 1 && controlWord.EnableOperation == 1;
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
                DriveStatusCoE status = Convert.ToInt32(this.statusWordParameter.Value, CultureInfo.InvariantCulture);
                return status.Fault == 1;
            }
        }

        public Parameter CreateControlWordParameter(bool enable)
        {
            return this.CreateControlWordParameter(enable ? EnableWord : 0u);
        }

        public Parameter CreateControlWordParameter(uint value)
        {
            return new Parameter("CIA__biControlWord") { Value = value };
        }

        public void SetEnable(bool enable)
        {
            this.controlWordParameter.Value = enable ? EnableWord : 0u;
        }

        private static uint EnableWord
        {
            get
            {
                return new DriveControlWordCoE { SwitchOn = 1, EnableVoltage = 1, QuickStop = 1, EnableOperation = 1 };
            }
        }
    }
}
