namespace BelbeZa.MotionBench.Standard.Domain
{
    using System.Collections.Generic;

    using BelbeZa.MotionBench.Devices.Domain;

    /// <summary>
    /// Drive controlled homing data: the homing settings shown in the grid and the signals
    /// plotted while homing.
    /// </summary>
    public class DchData
    {
        private List<CategorizedParameter> driveControlledHomingParameters = new List<CategorizedParameter>();

        private List<Parameter> plotParameterList = new List<Parameter>();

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
            this.plotParameterList.Add(new Parameter("NC_s32Position_Cmd"));

            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCH__s32HomingVelocity", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCH__s32HomingAcceleration", "Settings"));
            this.driveControlledHomingParameters.Add(new CategorizedParameter("DCH__s32HomeOffset", "Settings"));
        }
    }
}
