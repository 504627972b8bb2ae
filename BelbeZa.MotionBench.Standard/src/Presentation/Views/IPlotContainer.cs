using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// A plot page that takes parameters as traces, one trace per parameter.
    /// </summary>
    public interface IPlotContainer
    {
        event PlotAddedEventHandler EventPlotAdded;

        void AddPlot(List<string> parameterNames, string yAxisName);

        void AddPlot(List<DeviceParameter> parameters, string yAxisName);

        void AddPlot(DeviceParameter parameter, string yAxisName);

        void AddPlot(DeviceParameter parameter);
    }
}
