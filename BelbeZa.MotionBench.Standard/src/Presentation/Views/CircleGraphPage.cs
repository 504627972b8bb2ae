using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Shows an encoder's sine and cosine signals, as a circle and over time, with the encoder's
    /// adjustment parameters beside them. The encoder (motor or external) is chosen at the top of
    /// the parameters.
    /// </summary>
    public class CircleGraphPage : Page
    {
        private readonly CirclePlotData circlePlotData = new CirclePlotData();
        private readonly PlotFrame plotFrame;
        private readonly PropertyGrid propertyGrid;
        private CirclePlot circlePlot;
        private TimeDomainPlot timeDomainPlot;
        private List<Parameter> measurementParameters;

        public CircleGraphPage()
        {
            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            this.plotFrame = new PlotFrame { Dock = DockStyle.Fill, ShowCursorButton = true };

            SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            splitContainer.Panel1.Controls.Add(this.propertyGrid);
            splitContainer.Panel2.Controls.Add(this.plotFrame);
            this.Controls.Add(splitContainer);
            this.Size = new System.Drawing.Size(800, 600);
            splitContainer.SplitterDistance = 280;
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            this.circlePlot = new CirclePlot(this.Device, this.circlePlotData);
            this.timeDomainPlot = new TimeDomainPlot(this.Device, this.circlePlotData);
            this.plotFrame.AddPlotPage(this.circlePlot);
            this.plotFrame.AddPlotPage(this.timeDomainPlot);

            this.circlePlotData.PropertyChanged += this.CirclePlotData_PropertyChanged;
            this.ShowEncoder();
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            if (this.measurementParameters != null)
            {
                this.circlePlotData.PropertyChanged -= this.CirclePlotData_PropertyChanged;
                this.MeasurementService.Stop();
                this.Deregister();
            }
        }

        private void CirclePlotData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EncoderSource")
            {
                this.ShowEncoder();
            }
        }

        /// <summary>
        /// Samples the chosen encoder's signals and shows its adjustment parameters; the plots
        /// start again with its limits.
        /// </summary>
        private void ShowEncoder()
        {
            this.MeasurementService.Stop();
            this.Deregister();

            DynamicPropertyCollection properties = new DynamicPropertyCollection();
            DynamicPropertyDescriptor encoderSource = new DynamicPropertyDescriptor("EncoderSource", typeof(EncoderSource), this.circlePlotData.EncoderSource, new DisplayNameAttribute(Resources.EncoderSource), new CategoryAttribute(Resources.Encoder));
            encoderSource.AddValueChanged(properties, (s, e) => this.BeginInvoke(new Action(() => this.circlePlotData.EncoderSource = (EncoderSource)encoderSource.GetValue(s))));
            properties.Add(encoderSource);
            properties.AddRange(this.circlePlotData.GetParameterNames().Select(x => new DeviceParameterDescriptor(this.Device, x, Resources.AdjustmentParameters)).ToArray());
            this.propertyGrid.SelectedObject = properties;

            // The first measurement carries the handler; one update reads them all.
            this.measurementParameters = this.circlePlotData.GetMeasurementParameters();
            this.MeasurementService.Register(this.measurementParameters[0], this.Device, this.Measurement_Updated, SampleRate.Task1);
            foreach (Parameter parameter in this.measurementParameters.Skip(1))
            {
                this.MeasurementService.Register(parameter, this.Device, SampleRate.Task1);
            }

            this.circlePlot.ClearPlot();
            this.timeDomainPlot.ClearPlot();
            this.plotFrame.CurrentPlotPage.InitPage();
            this.MeasurementService.Start();
        }

        private void Deregister()
        {
            if (this.measurementParameters != null)
            {
                this.MeasurementService.Deregister(this.measurementParameters[0], this.Device, this.Measurement_Updated);
                foreach (Parameter parameter in this.measurementParameters.Skip(1))
                {
                    this.MeasurementService.Deregister(parameter, this.Device);
                }
            }
        }

        /// <summary>
        /// The measurements are cosine and sine, adjusted cosine and sine, amplitude squared and
        /// adjusted amplitude squared, in that order.
        /// </summary>
        private void Measurement_Updated(object sender, EventArgs e)
        {
            MeasurementSample[][] samples = this.measurementParameters.Select(x => this.MeasurementService.GetSamples(x, this.Device).ToArray()).ToArray();

            if (this.circlePlot.IsHandleCreated)
            {
                this.circlePlot.UpdateMeasurement(samples[0], samples[1], samples[2], samples[3]);
            }

            if (this.timeDomainPlot.IsHandleCreated)
            {
                this.timeDomainPlot.UpdateMeasurement(samples[0], samples[1], samples[2], samples[3], samples[5], samples[4]);
            }
        }
    }
}
