namespace BelbeZa.MotionBench.Standard.Domain
{
    using System.Collections.Generic;

    using BelbeZa.MotionBench.Devices.Domain;

    /// <summary>
    /// Drive controlled stroking data: the stroking settings shown in the grid and the signals
    /// plotted while stroking.
    /// </summary>
    public class DcsData
    {
        private List<CategorizedParameter> driveControlledHomingParameters = new List<CategorizedParameter>();

        private List<Parameter> plotParameterList = new List<Parameter>();

        /// <summary>
        /// The stroking settings (the name is shared with the homing data).
        /// </summary>
        public List<CategorizedParameter> DriveControlledHomingParameters
        {
            get { return this.driveControlledHomingParameters; }
        }

        public List<Parameter> PlotParameterList
        {
            get { return this.plotParameterList; }
        }

        public void Initialise(Device device)
        {
            this.plotParameterList.Add(new Parameter("PEST_s32Position_Estim"));
            this.plotParameterList.Add(new Parameter("PEST_s32Velocity_Estim"));

            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__s32StrokingVelocity", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Min", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Max", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Relative", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__u16StrokingDelay_Positive", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCS__u16StrokingDelay_Negative", "Settings"));
        }
    }
}
