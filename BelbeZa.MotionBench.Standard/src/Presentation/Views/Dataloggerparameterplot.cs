/*
 * Shows data-logger captures as waveform plots. Initialize reads each configured buffer slot,
 * looks up the parameter id on the device, and adds a DeviceParameter and plot for each id that
 * resolves to a name, up to MaxDatalog. CaptureDatalog refreshes the waveforms through a progress
 * box using the configured sample rate, then places a highlight cursor at the pre-trigger point.
 * SaveParameters passes the same parameter list and sample rate to a save service for a chosen
 * folder. DataLoggerConfigurationData must be set before any of these three calls, since each
 * reads it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Domain.DataLogger;
using BelbeZa.MotionBench.Standard.Properties;
using Slf;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public class DataloggerParameterPlot : ParameterPlotControl
    {
        private List<DeviceParameter> parameters;
        private DataLoggerConfigurationData sp;

        public DataloggerParameterPlot()
        {
            parameters = new List<DeviceParameter>();
        }

        public DataLoggerConfigurationData DataLoggerConfigurationData
        {
            get { return sp; }
            set { sp = value; }
        }


        public void AddParameter(DeviceParameter parameter)
        {
            // With MaxDatalog at 4 and four parameters held, 4 < 5 throws, so a fifth parameter is
            // refused before the list or plots change.
            if (MaxDatalog < parameters.Count + 1)
            {
                throw new ArgumentException("Maximum number of buffers exceeded");
            }

            parameters.Add(parameter);
            AddPlot(parameter);
        }

        public void CaptureDatalog()
        {
            try
            {
                DoWorkEventHandler a = (s, ev) =>
                {
                    double sampleRate = DataLoggerConfigurationData.GetSampleRate();
                    ((ParameterWaveFormPlot)ParameterPlot).UpdatePlots(sampleRate);
                };
                ProgressBox.Show(this, a, false, false);
                PlotCursor();
            }
            catch(Exception ex)
            {
                // Failures are logged and not rethrown, so callers see no exception.
                Slf.LoggerService.GetLogger().Error(ex, "An error occurred whilst running the data-logger");
            }
        }

        public void SaveParameters(ISaveBufferService saveBufferService)
        {
            var dialog = new FolderBrowserDialog();
            dialog.Description = Resources.LabelSelectCaptureFolder;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                var SampleRate = DataLoggerConfigurationData.GetSampleRate();

                saveBufferService.SaveBuffer(parameters, SampleRate, dialog.SelectedPath);
            }
        }

        public void Initialize(Device device)
        {
            var ParameterPlot_ = (ParameterWaveFormPlot)ParameterPlot;
            ParameterPlot_.ClearPlot();
            ParameterPlot_.InitPage();

            // The list is rebuilt so that repeated Initialize calls do not add to earlier
            // parameters, matching the plot clear above.
            parameters = new List<DeviceParameter>();
            for (int idx = 0; idx < DataLoggerConfigurationData.DataLoggerBuffers.Count; idx++)
            {
                // The slot value is unboxed as a double and then truncated to an int id, and an id
                // of zero is skipped.
                int parameterId = (int)(double)((Parameter)DataLoggerConfigurationData.DataLoggerBuffers[idx]).Value;
                if (parameterId != 0)
                {
                    var parameterName = device
                        .BaseDevice.dbDevice.dbCharacteristics.LookupParameterName(new ProfileId(parameterId));

                    if (!String.IsNullOrEmpty(parameterName))
                    {
                        // Each parameter is named after its slot index, so slot 2 reads
                        // "OSDL_au32Buffer_2", with the looked-up name as alias.
                        var value = new DeviceParameter(new Parameter("OSDL_au32Buffer_" + idx, alias: parameterName), device);
                        AddParameter(value);
                    }
                }

            }
        }

        private void PlotCursor()
        {
            var waveFormPlot = (ParameterWaveFormPlot)ParameterPlot;
            double samples = DataLoggerConfigurationData.GetPreTriggerSamples();
            if (samples > 0)
            {
                waveFormPlot.HighlightCursorVisible = true;
                double sampleRate = DataLoggerConfigurationData.GetSampleRate();
                // The position is pre-trigger samples times the sample rate value, so 100 samples
                // at 0.001 gives 0.1.
                waveFormPlot.HighlightCursorPosition = samples * sampleRate;
            }
            else
            {
                waveFormPlot.HighlightCursorVisible = false;
            }
        }

        /// <summary>
        /// This is static, so changing it changes the limit for every instance.
        /// </summary>
        public static int MaxDatalog = 4;
    }
}
