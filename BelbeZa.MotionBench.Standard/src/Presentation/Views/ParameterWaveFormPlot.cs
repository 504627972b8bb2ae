using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// A plot page of recorded buffers: each trace is a buffer parameter of the drive (its alias
    /// names the recorded signal and gives its scaling), read and drawn against time by
    /// UpdatePlots. A highlight cursor marks a time, such as the trigger instant.
    /// </summary>
    public class ParameterWaveFormPlot : UserControl, IPlotPage, IPlotContainer
    {
        private readonly Device device;
        private readonly List<DeviceParameter> deviceParameterList = new List<DeviceParameter>();
        private readonly WaveformGraph plotGraph;
        private readonly XAxis xAxis;
        private readonly Legend legend;
        private readonly XYCursor highlightCursor;
        private bool pointsVisible;
        private bool cursorVisible;
        private bool fullView;
        private PageZoom zoomMode = PageZoom.All;

        public ParameterWaveFormPlot(Device device)
        {
            this.device = device;

            this.xAxis = new XAxis { Caption = "Time [s]" };
            this.plotGraph = new WaveformGraph
            {
                Border = Border.None,
                Dock = DockStyle.Fill,
                UseColorGenerator = true,
                ZoomAnimation = false,
                InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint
                    | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.DragCursor | GraphInteractionModes.EditRange,
            };
            this.plotGraph.XAxes.Add(this.xAxis);

            this.highlightCursor = new XYCursor { Color = Color.Yellow, Visible = false };

            this.legend = new Legend { ItemLayoutMode = LegendItemLayoutMode.ByRow, ItemSize = new Size(24, 16), Dock = DockStyle.Top, Size = new Size(512, 25) };
            this.legend.MouseClick += (s, e) => PlotUtility.LegendMouseClickHandler(s, e);

            this.Controls.Add(this.plotGraph);
            this.Controls.Add(this.legend);
        }

        public event PlotAddedEventHandler EventPlotAdded;

        public string PageName
        {
            get { return ""; }
        }

        public bool PointsVisible
        {
            get { return this.pointsVisible; }
            set
            {
                if (this.pointsVisible != value)
                {
                    PointStyle style = value ? PointStyle.SolidDiamond : PointStyle.None;
                    foreach (XYPlot plot in this.plotGraph.Plots)
                    {
                        plot.PointColor = plot.LineColor;
                        plot.PointStyle = style;
                    }

                    this.pointsVisible = value;
                }
            }
        }

        /// <summary>
        /// One cursor per trace, shown with its value; the highlight cursor is apart from these.
        /// </summary>
        public bool CursorVisible
        {
            get { return this.cursorVisible; }
            set
            {
                if (this.cursorVisible != value)
                {
                    this.cursorVisible = value;
                    foreach (XYCursor cursor in this.plotGraph.Cursors)
                    {
                        if (cursor != this.highlightCursor)
                        {
                            cursor.Visible = value;
                        }
                    }
                }
            }
        }

        public bool FullView
        {
            get { return this.fullView; }
            set
            {
                if (this.fullView != value)
                {
                    this.fullView = value;
                    this.legend.Visible = !value;
                }
            }
        }

        public PageZoom ZoomMode
        {
            get { return this.zoomMode; }
            set
            {
                if (this.zoomMode != value)
                {
                    if (value == PageZoom.All)
                    {
                        this.plotGraph.InteractionMode |= GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY;
                    }
                    else if (value == PageZoom.Horizontal)
                    {
                        this.plotGraph.InteractionMode |= GraphInteractionModes.ZoomX;
                        this.plotGraph.InteractionMode &= ~GraphInteractionModes.ZoomY;
                    }
                    else
                    {
                        this.plotGraph.InteractionMode &= ~GraphInteractionModes.ZoomX;
                        this.plotGraph.InteractionMode |= GraphInteractionModes.ZoomY;
                    }

                    this.zoomMode = value;
                }
            }
        }

        public bool HighlightCursorVisible
        {
            get { return this.highlightCursor.Visible; }
            set { this.highlightCursor.Visible = value; }
        }

        /// <summary>
        /// The time, in seconds, the highlight cursor marks.
        /// </summary>
        public double HighlightCursorPosition
        {
            get { return this.highlightCursor.XPosition; }
            set { this.highlightCursor.XPosition = value; }
        }

        public void ZoomIn()
        {
            this.plotGraph.ZoomAroundPoint(1.2f);
        }

        public void ZoomOut()
        {
            this.plotGraph.ZoomAroundPoint(0.8f);
        }

        public void ZoomFit()
        {
            this.plotGraph.ResetZoomPan();
        }

        public void InitPage()
        {
        }

        /// <summary>
        /// Takes out every trace, so the next AddPlot starts a new set.
        /// </summary>
        public void ClearPlot()
        {
            this.plotGraph.Cursors.Clear();
            this.plotGraph.Plots.Clear();
            this.plotGraph.YAxes.Clear();
            this.legend.Items.Clear();
            this.deviceParameterList.Clear();
            this.highlightCursor.Visible = false;
        }

        /// <summary>
        /// Reads every buffer from the drive and draws it, sample i at i × sampleRate seconds.
        /// </summary>
        public void UpdatePlots(double sampleRate)
        {
            using (IParameterReader reader = this.device.CreateReader())
            {
                for (int i = 0; i < this.deviceParameterList.Count; i++)
                {
                    if (reader.Read(this.deviceParameterList[i]))
                    {
                        this.plotGraph.Plots[i].PlotY((double[])this.deviceParameterList[i].Value, 0.0, sampleRate);
                    }
                }
            }
        }

        public void AddPlot(List<string> parameterNames, string yAxisName)
        {
            this.AddPlot(parameterNames.Select(x => new DeviceParameter(new Parameter(x), this.device)).ToList(), yAxisName);
        }

        public void AddPlot(List<DeviceParameter> parameters, string yAxisName)
        {
            foreach (DeviceParameter parameter in parameters)
            {
                this.AddPlot(parameter, yAxisName);
            }
        }

        public void AddPlot(DeviceParameter parameter)
        {
            DeviceParameter signal = parameter.Alias ?? parameter;
            string caption = string.IsNullOrEmpty(signal.Units) ? signal.DisplayName : string.Format("{0} [{1}]", signal.DisplayName, signal.Units);
            this.AddPlot(parameter, caption);
        }

        public void AddPlot(DeviceParameter parameter, string yAxisName)
        {
            YAxis yAxis = this.plotGraph.YAxes.Cast<YAxis>().FirstOrDefault(x => x.Caption == yAxisName);
            if (yAxis == null)
            {
                yAxis = new YAxis { Caption = yAxisName };
                this.plotGraph.YAxes.Add(yAxis);
            }

            WaveformPlot plot = new WaveformPlot(this.xAxis, yAxis);
            this.plotGraph.Plots.Add(plot);
            this.legend.Items.Add(new LegendItem(plot, (parameter.Alias ?? parameter).DisplayName));

            XYCursor cursor = new XYCursor(plot)
            {
                LabelDisplay = XYCursorLabelDisplay.ShowY,
                LabelVisible = true,
                PointStyle = PointStyle.EmptyCircle,
                SnapMode = CursorSnapMode.ToPlot,
                Visible = this.cursorVisible,
                Color = plot.LineColor,
            };
            this.plotGraph.Cursors.Add(cursor);

            if (this.plotGraph.Plots.Count == 1)
            {
                this.highlightCursor.Plot = plot;
                this.plotGraph.Cursors.Add(this.highlightCursor);
            }

            this.deviceParameterList.Add(parameter);

            if (this.EventPlotAdded != null)
            {
                this.EventPlotAdded(plot, parameter);
            }
        }
    }
}
