/*
 * Holds the parameter lists for profile position mode: names to plot and categorized settings.
 * Initialise fills both lists with fixed names, then opens a reader from the given device and
 * reads the settings through it. The plot list is only filled here, never read. Both properties
 * return the live lists, so callers see whatever Initialise has added.
 */
namespace BelbeZa.MotionBench.Standard.Domain
{
    using System.Collections.Generic;

    using BelbeZa.MotionBench.Devices.Domain;

    /// <summary>
    /// Profile position Mode Data
    /// </summary>
    public class PpmData
    {
        private List<CategorizedParameter> profilePositionModeParameters = new List<CategorizedParameter>();


        private List<Parameter> plotParameterList = new List<Parameter>();

        /// <summary>
        /// Gets profilePositionModeParameters.
        /// </summary>

        public List<CategorizedParameter> ProfilePositionModeParameters
        {
            get { return this.profilePositionModeParameters; }
        }

        /// <summary>
        /// Gets plotParameterList.
        /// </summary>
        public List<Parameter> PlotParameterList { get { return this.plotParameterList; } }

        /// <summary>
        /// initialize
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        public void Initialise(Device device)
        {
            // Entries are appended without clearing first, so each further call to Initialise adds
            // the same names again.
            this.plotParameterList.Add(new Parameter("PEST_s32Position_Estim"));
            this.plotParameterList.Add(new Parameter("NC_s32Position_Cmd"));
            this.plotParameterList.Add(new Parameter("PCONT_s32Position_Cmd"));

            this.profilePositionModeParameters.Add(new CategorizedParameter("CIAPC__u32MaxProfileVelocity", "Settings"));
            this.profilePositionModeParameters.Add(new CategorizedParameter("CIAPC__u32MaxAcceleration", "Settings"));
            this.profilePositionModeParameters.Add(new CategorizedParameter("CIAPC__u32MaxDeceleration", "Settings"));
            this.profilePositionModeParameters.Add(new CategorizedParameter("HALT__s32AbsAccMax", "Settings"));
            // The using block disposes the reader once Read returns, even if Read throws.
            using (IParameterReader reader = device.CreateReader())
            {
                reader.Read((IEnumerable<Parameter>)this.profilePositionModeParameters);
            }
        }
    }
}
