using BelbeZa.MotionBench.Devices.Domain;
using NationalInstruments.UI;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Raised by a plot container after it has added the trace of a parameter.
    /// </summary>
    public delegate void PlotAddedEventHandler(XYPlot plot, DeviceParameter parameter);
}
