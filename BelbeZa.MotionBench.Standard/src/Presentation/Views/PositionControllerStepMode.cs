/*
 * Runs a position-controller step test on a drive and shows the results in two graph views: a live
 * scatter graph of estimated position, commanded position and commanded current, and a waveform
 * graph of one data-logger capture. Load writes default parameters or reads them, then registers
 * three measurements whose update callbacks append samples to the live graph. Start switches the
 * drive to the Position1 operating mode, writes the stimulus control word and enables the drive.
 * Capture configures the drive's data logger once per Load, starts it, and waits until its
 * completion handler has read the four buffers on a pool thread. The capture plots, the legend
 * entries and the saved files all use the same four-buffer order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Properties;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Slf;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Views are created once by InitializeViews; index 0 is the "Live" panel and index 1 is the
    /// "Capture" panel, and Capture and the zoom methods depend on that order.
    /// </summary>
    public class PositionControllerStepMode : PageMode
    {
        /// <summary>
        /// Signalled by DataLoggerCommand_ExecuteCompleted on success or failure, and awaited by
        /// the Capture worker; being auto-reset, each Set releases one wait and then closes again.
        /// </summary>
        private readonly AutoResetEvent captureComplete = new AutoResetEvent(false);
        private readonly Parameter estimatedPosition = new Parameter("PEST_s32Position_Estim");
        private readonly Parameter commandedPosition = new Parameter("PCONT_s32Position_Cmd");
        /// <summary>
        /// The extra argument 1 selects element 1 of this array parameter; that element is plotted
        /// as "Commanded Current" in the live graph.
        /// </summary>
        private readonly Parameter commandedCurrent = new Parameter("ICONT_as32Idq_Cmd", 1);
        private readonly ProcedureCommand stimulusCommand;
        private readonly ProcedureCommand dataLoggerCommand;
        /// <summary>
        /// The order matches the capture graph's plots and legend and the files written by Save, so
        /// buffer i is drawn on Plots[i].
        /// </summary>
        private readonly Parameter[] buffers;
        /// <summary>
        /// Set by Load and cleared once the data-logger configuration has been written, so the
        /// configuration is sent only on the first Capture after each Load.
        /// </summary>
        private bool firstCapture;
        private bool cursorVisible;
        private ScatterGraph liveGraph;
        private WaveformGraph captureGraph;
        private bool pointsVisible;
        private PageZoom zoomMode = PageZoom.All;
        private string[] volatileParameters;

        /// <summary>
        /// Static, so it is shared by every instance of this mode and filled only by the first
        /// constructor call, when it is empty.
        /// </summary>
        private static Dictionary<string, object> configCache = new Dictionary<string, object>();

        public PositionControllerStepMode(IWin32Window owner, Drive drive, IMeasurementService measurementService)
            : base(owner, drive, measurementService)
        {
            // The stimulus is not started directly; DataLoggerCommand_ExecuteStateChanged runs it
            // once the data logger reports Running.
            this.stimulusCommand = new ProcedureCommand(drive, "OSSTIM_biStimulus_ProcCmd", false);
            this.stimulusCommand.ExecuteStateChanged += this.StimulusCommand_ExecuteStateChanged;
            this.stimulusCommand.ExecuteCompleted += this.StimulusCommand_ExecuteCompleted;

            this.dataLoggerCommand = new ProcedureCommand(drive, "OSDL_biDataLog_ProcCmd");
            // A 15000 timeout is set on the data-logger command only; the stimulus command keeps
            // its default.
            this.dataLoggerCommand.Timeout = 15000;
            this.dataLoggerCommand.ExecuteStateChanged += this.DataLoggerCommand_ExecuteStateChanged;
            this.dataLoggerCommand.ExecuteCompleted += this.DataLoggerCommand_ExecuteCompleted;

            if (configCache.Count == 0)
            {
                configCache.Add("OSSTIM_s32Stimulus_Amplitude", (int)1);
                configCache.Add("OSSTIM_u16Stimulus_Length", (int)2048);
                configCache.Add("OSSTIM_u16SamplePeriodFactor", (int)4);
            }

            // Defaults come from the shared cache (amplitude 1, length 2048, sample period factor
            // 4), so each instance starts with the same values.
            this.Parameters.Add(new CategorizedParameter("OSSTIM_s32Stimulus_Amplitude", "General", alias: "NC_s32AdditivePosition_Cmd") { DefaultValue = configCache["OSSTIM_s32Stimulus_Amplitude"] });
            this.Parameters.Add(new CategorizedParameter("OSSTIM_u16Stimulus_Length", "General") { DefaultValue = configCache["OSSTIM_u16Stimulus_Length"] });
            this.Parameters.Add(new CategorizedParameter("OSSTIM_u16SamplePeriodFactor", "General") { DefaultValue = configCache["OSSTIM_u16SamplePeriodFactor"] });

            buffers = new[] {
                new Parameter("OSDL_au32Buffer_0", alias: "NC_s32AdditivePosition_Cmd"),
                new Parameter("OSDL_au32Buffer_1", alias: "PCONT_s32Position_Cmd"),
                new Parameter("OSDL_au32Buffer_2", alias: "PEST_s32Position_Estim"),
                new Parameter("OSDL_au32Buffer_3", alias: "CMNT_as32Idq_Estim"),
            };
        }

        /// <summary>
        /// The setter only acts on a change, and it then shows or hides every cursor of the capture
        /// graph, which InitializeViews must have created first.
        /// </summary>
        public override bool CursorVisible
        {
            get
            {
                return this.cursorVisible;
            }

            set
            {
                if (this.cursorVisible != value)
                {
                    this.cursorVisible = value;

                    foreach (XYCursor cursor in this.captureGraph.Cursors)
                    {
                        cursor.Visible = this.cursorVisible;
                    }
                }
            }
        }

        public override bool PointsVisible
        {
            get
            {
                return this.pointsVisible;
            }

            set
            {
                if (this.pointsVisible != value)
                {
                    // Point markers take each plot's line color, so a marker always matches its
                    // trace on both graphs.
                    var pointStyle = value ? PointStyle.SolidDiamond : PointStyle.None;

                    foreach (XYPlot plot in this.liveGraph.Plots)
                    {
                        plot.PointColor = plot.LineColor;
                        plot.PointStyle = pointStyle;
                    }

                    foreach (XYPlot plot in this.captureGraph.Plots)
                    {
                        plot.PointColor = plot.LineColor;
                        plot.PointStyle = pointStyle;
                    }

                    this.pointsVisible = value;
                }
            }
        }

        public override PageZoom ZoomMode
        {
            get
            {
                return this.zoomMode;
            }

            set
            {
                // Only the ZoomX and ZoomY bits are changed, so pan, cursor-drag and range-edit
                // modes stay as they are. All enables both, Horizontal keeps only X, and any other
                // value keeps only Y.
                if (zoomMode != value)
                {
                    foreach (var graph in new XYGraph[] { liveGraph, captureGraph })
                    {
                        if (value == PageZoom.All)
                        {
                            graph.InteractionMode |= GraphInteractionModes.ZoomX;
                            graph.InteractionMode |= GraphInteractionModes.ZoomY;
                        }
                        else if (value == PageZoom.Horizontal)
                        {
                            graph.InteractionMode |= GraphInteractionModes.ZoomX;
                            graph.InteractionMode &= ~GraphInteractionModes.ZoomY;
                        }
                        else
                        {
                            graph.InteractionMode &= ~GraphInteractionModes.ZoomX;
                            graph.InteractionMode |= GraphInteractionModes.ZoomY;
                        }
                    }

                    this.zoomMode = value;
                }
            }
        }

        public override IEnumerable<string> VolatileParameters
        {
            get
            {
                // Built lazily on the first read and then reused; the list covers the data-logger
                // and operating-mode parameters that Capture and PrepareConfiguration overwrite.
                if (volatileParameters == null)
                {
                    volatileParameters = new string[]
                    {
                        "OSDL_u16PreTriggerSamples",
                        "OSDL_s32Trigger_Value",
                        "OSDL_biDataLog_ControlWord",
                        "OSDL_u16SamplePeriodFactor",
                        "OSDL_au16DataLog_VarsList",
                        "OSDL_au16DataLog_VarsListIndex",
                        "OSDL_u16Trigger_IDN",
                        "OSDL_u32Trigger_Mask",
                        "OSDL_s32Trigger_Value",
                        "NC_en16OperatingMode_Secondary1"
                    };
                }

                return volatileParameters;
            }
        }

        public void InitializeViews()
        {
            try
            {
                // Building is skipped when views already exist, so calling this on each Activate
                // reuses the same graphs; only the active view is reset to the first one.
                if (this.Views.Count() == 0)
                {
                    // The live X axis uses fixed mode and does not autoscale to the time values as
                    // they are appended.
                    var xAxisLive = new XAxis
                    {
                        Caption = "Time [s]",
                        Mode = AxisMode.Fixed
                    };

                    var yAxisLivePosition = new YAxis
                    {
                        Caption = "Position [mm]"
                    };

                    var yAxisLiveCurrent = new YAxis
                    {
                        Caption = "Current [A]"
                    };

                    // Range editing is the default mouse action here, while the capture graph
                    // defaults to XY zoom and also allows dragging cursors.
                    this.liveGraph = new ScatterGraph
                    {
                        Border = Border.None,
                        UseColorGenerator = true,
                        ZoomAnimation = false,
                        InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.EditRange,
                        InteractionModeDefault = GraphDefaultInteractionMode.EditRange
                    };

                    this.liveGraph.XAxes.Add(xAxisLive);
                    this.liveGraph.YAxes.AddRange(new[] { yAxisLivePosition, yAxisLiveCurrent });
                    // Both position traces share the position Y axis, and the current trace uses
                    // its own axis. Each plot keeps up to 240000 points of history.
                    this.liveGraph.Plots.AddRange(new[]
                    {
                        new ScatterPlot(xAxisLive, yAxisLivePosition) { HistoryCapacity = 240000 },
                        new ScatterPlot(xAxisLive, yAxisLivePosition) { HistoryCapacity = 240000 },
                        new ScatterPlot(xAxisLive, yAxisLiveCurrent) { HistoryCapacity = 240000 },
                    });
                    this.liveGraph.Dock = DockStyle.Fill;

                    var legendLive = new Legend()
                    {
                        ItemLayoutMode = LegendItemLayoutMode.Automatic,
                        ItemSize = new System.Drawing.Size(24, 16),
                    };
                    legendLive.Items.Add(new LegendItem(this.liveGraph.Plots[0], "Estimated Position"));
                    legendLive.Items.Add(new LegendItem(this.liveGraph.Plots[1], "Commanded Position"));
                    legendLive.Items.Add(new LegendItem(this.liveGraph.Plots[2], "Commanded Current"));
                    legendLive.Size = new System.Drawing.Size(512, 25);
                    legendLive.Dock = DockStyle.Top;
                    legendLive.MouseClick += this.OnLegendMouseClick;
                    
                    // Pads every legend label with underscores up to the longest one; "Commanded
                    // Current" (17 characters) gains one underscore to match "Estimated Position"
                    // (18).
                    int maxLen = 0;
                    foreach (LegendItem item in legendLive.Items)
                    {
                        maxLen = Math.Max(maxLen, item.Text.Length);
                    }
                    foreach (LegendItem item in legendLive.Items)
                    {
                        item.Text = item.Text.PadRight(maxLen, '_');
                    }

                    var liveContainer = new Panel() { Name = "Live" };
                    // The legend is added after the fill-docked graph, so WinForms docks the
                    // legend first along the top and the graph fills the rest of the panel.
                    liveContainer.Controls.Add(this.liveGraph);
                    liveContainer.Controls.Add(legendLive);
                    this.AddView(liveContainer);

                    var xAxisResults = new XAxis
                    {
                        Caption = "Time [s]"
                    };

                    var yAxisResultsPosition = new YAxis
                    {
                        Caption = "Position [mm]"
                    };

                    var yAxisResultsCurrent = new YAxis
                    {
                        Caption = "Current [A]"
                    };

                    this.captureGraph = new WaveformGraph
                    {
                        Border = Border.None,
                        UseColorGenerator = true,
                        ZoomAnimation = false,
                        InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.DragCursor | GraphInteractionModes.EditRange,
                        InteractionModeDefault = GraphDefaultInteractionMode.ZoomXY
                    };

                    this.captureGraph.XAxes.Add(xAxisResults);
                    this.captureGraph.YAxes.AddRange(new[] { yAxisResultsPosition, yAxisResultsCurrent });
                    // Three traces use the position axis and the fourth, buffer 3, uses the
                    // current axis.
                    this.captureGraph.Plots.AddRange(new[]
                    {
                        new WaveformPlot(xAxisResults, yAxisResultsPosition),
                        new WaveformPlot(xAxisResults, yAxisResultsPosition),
                        new WaveformPlot(xAxisResults, yAxisResultsPosition),
                        new WaveformPlot(xAxisResults, yAxisResultsCurrent),
                    });
                    this.captureGraph.Dock = DockStyle.Fill;

                    // One cursor per plot, colored like its trace and hidden until a capture
                    // succeeds, when Capture sets CursorVisible to true.
                    foreach (WaveformPlot plot in this.captureGraph.Plots)
                    {
                        var cursor = new XYCursor(plot);
                        cursor.LabelDisplay = XYCursorLabelDisplay.LabelAndPointValue;
                        cursor.LabelVisible = true;
                        cursor.PointStyle = PointStyle.EmptyCircle;
                        cursor.SnapMode = CursorSnapMode.SnapToPlane;
                        cursor.PointSize = new System.Drawing.Size(7, 7);
                        cursor.Visible = false;
                        cursor.Color = plot.LineColor;
                        this.captureGraph.Cursors.Add(cursor);
                    }

                    var legendResults = new Legend()
                    {
                        ItemLayoutMode = LegendItemLayoutMode.Automatic,
                        ItemSize = new System.Drawing.Size(24, 16),
                    };
                    legendResults.Items.Add(new LegendItem(this.captureGraph.Plots[0], "Additive Position"));
                    legendResults.Items.Add(new LegendItem(this.captureGraph.Plots[1], "Commanded Position"));
                    legendResults.Items.Add(new LegendItem(this.captureGraph.Plots[2], "Estimated Position"));
                    legendResults.Items.Add(new LegendItem(this.captureGraph.Plots[3], "Commanded Current"));
                    legendResults.Size = new System.Drawing.Size(512, 24);
                    legendResults.Dock = DockStyle.Top;
                    legendResults.MouseClick += this.OnLegendMouseClick;

                    // The same padding is applied to the results legend: "Additive Position" (17
                    // characters) gains one underscore.
                    maxLen = 0;
                    foreach (LegendItem item in legendResults.Items)
                    {
                        maxLen = Math.Max(maxLen, item.Text.Length);
                    }
                    foreach (LegendItem item in legendResults.Items)
                    {
                        item.Text = item.Text.PadRight(maxLen, '_');
                    }

                    var captureContainer = new Panel() { Name = "Capture" };
                    captureContainer.Controls.Add(this.captureGraph);
                    captureContainer.Controls.Add(legendResults);
                    this.AddView(captureContainer);
                }

                this.ActiveView = this.Views.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The error is logged at Debug level and then thrown again to the caller.
                LoggerService.GetLogger().Debug(ex, "Error initializing step graphs.");
                throw ex;
            }
        }

        public override void Load(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Forces the next Capture to send the data-logger configuration again.
            this.firstCapture = true;

            // With full write access the drive is given the mode's default parameters; otherwise
            // the current values are only read from the drive.
            if (this.Drive.WriteAccess == DriveWriteAccess.Full)
            {
                this.WriteDefaults();
            }
            else
            {
                this.ReadParameters();
            }

            worker.ReportProgress(95);

            // If cancelled after the parameter step, no measurements are registered, so the live
            // graph gets no updates.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                // Only the estimated-position and current measurements have callbacks; commanded
                // position is sampled too and read inside PositionEstimMeasurement_Updated.
                this.MeasurementService.Register(this.estimatedPosition, this.Drive, this.PositionEstimMeasurement_Updated, SampleRate.Task1);
                this.MeasurementService.Register(this.commandedPosition, this.Drive, SampleRate.Task1);
                this.MeasurementService.Register(this.commandedCurrent, this.Drive, this.IdqCmdMeasurement_Updated, SampleRate.Task1);

                worker.ReportProgress(100);
            }
        }

        public override void Activate()
        {
            this.InitializeViews();
        }

        public override void Deactivate()
        {
            // Deregisters the same three measurements and callbacks that Load registered.
            this.MeasurementService.Deregister(this.estimatedPosition, this.Drive, this.PositionEstimMeasurement_Updated);
            this.MeasurementService.Deregister(this.commandedPosition, this.Drive);
            this.MeasurementService.Deregister(this.commandedCurrent, this.Drive, this.IdqCmdMeasurement_Updated);
            this.ActiveView = null;
        }

        public override bool PromptStart()
        {
            var result = MessageBox.Show(this.Owner, Resources.WarningMotorWillMoveText, Resources.WarningMotorWillMoveTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

            return result == DialogResult.OK;
        }

        public override void Start()
        {
            // Requires the mode to be idle and the drive to be fully writable; otherwise the call
            // throws.
            if (this.IsRunning || this.Drive.WriteAccess != DriveWriteAccess.Full)
            {
                throw new InvalidOperationException();
            }

            this.HasError = false;
            // Returns to the live view and clears its data, so each run starts on an empty,
            // unzoomed graph.
            this.ActiveView = this.Views.FirstOrDefault();
            this.liveGraph.ResetZoomPan();
            this.liveGraph.ClearData();

            // Captured by the worker lambda and set to false only after the control-word write
            // succeeds and the drive is enabled; IsRunning follows it once ProgressBox.Show
            // returns.
            bool error = true;
            DoWorkEventHandler work = (s, ev) =>
            {
                this.PrepareConfiguration();

                var controlWord = new Parameter("OSSTIM_biStimulus_ControlWord");
                controlWord.Value = 92.0;

                using (var writer = this.Drive.CreateWriter())
                {
                    if (writer.Write(controlWord))
                    {
                        this.Drive.Enable(true);
                        error = false;
                        Thread.Sleep(100); // Pause so position controller will initialise correctly.
                    }
                }
            };

            ProgressBox.Show(this.Owner, work);

            if (!error)
            {
                this.IsRunning = true;
            }
        }

        public override void Stop()
        {
            // The zero control word is written whether or not the mode is running.
            using (var writer = this.Drive.CreateWriter())
            {
                var controlWord = new Parameter("OSSTIM_biStimulus_ControlWord");
                writer.Write(controlWord, 0.0);
            }

            if (this.IsRunning)
            {
                this.IsRunning = false;
            }
        }

        public override void Capture()
        {
            // Clears old values so any buffer the completion handler fails to read stays null and
            // is reported as a failed capture below.
            foreach (var buffer in buffers)
            {
                buffer.Value = null;
            }

            DoWorkEventHandler work = (s, ev) =>
            {
                if (this.firstCapture)
                {
                    // Configures the data logger: the variable list entries choose what each
                    // buffer records, and the trigger and pre-trigger settings decide when
                    // recording starts.
                    var parameters = new Parameter[]
                    {
                        new Parameter("OSDL_biDataLog_ControlWord") { Value = 0 },
                        new Parameter("OSDL_u16SamplePeriodFactor") { Value = 4 },

                        // Correct order to read buffers from datalog.
                        new Parameter("OSDL_au16DataLog_VarsList", 0) { Value = 48 },       // NC_s32AdditivePosition_Cmd
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 0) { Value = 0 },
                        new Parameter("OSDL_au16DataLog_VarsList", 1) { Value = 32961 },    // PCONT_s32Position_Cmd
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 1) { Value = 0 },
                        new Parameter("OSDL_au16DataLog_VarsList", 2) { Value = 33625 },    // PEST_s32Position_Estim
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 2) { Value = 0 },
                        new Parameter("OSDL_au16DataLog_VarsList", 3) { Value = 33050 },    // CMNT_as32Idq_Estim
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 3) { Value = 0 },

                        new Parameter("OSDL_u16Trigger_IDN") { Value = 0x84FA },
                        new Parameter("OSDL_u32Trigger_Mask") { Value = 0x3 },
                        new Parameter("OSDL_s32Trigger_Value") { Value = 3 },
                        new Parameter("OSDL_u16PreTriggerSamples") { Value = 2047 },
                    };

                    using (var writer = this.Drive.CreateWriter())
                    {
                        // If the configuration write fails the worker returns without starting the
                        // logger; firstCapture stays true and the buffers stay null, so the error
                        // box follows.
                        if (!writer.TryWrite(parameters))
                        {
                            return;
                        }
                    }

                    this.firstCapture = false;
                }

                // Starting the logger raises its Running state, which starts the stimulus; the
                // wait blocks this worker until the completion handler has finished reading the
                // buffers or has reported failure.
                this.dataLoggerCommand.ExecuteAsync();
                this.captureComplete.WaitOne();
            };

            ProgressBox.Show(this.Owner, work);

            // A capture counts only if all four buffers were read.
            if (this.buffers.Any(x => x.Value == null))
            {
                MessageBox.Show(this.Owner, Resources.ErrorFailedToCaptureDataText, Resources.ErrorFailedToCaptureDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                double aperiodFactor = 4;
                // Sample spacing in seconds is the factor 4 times the Task0 period; each buffer is
                // plotted from time 0 with this increment.
                var duration = aperiodFactor * SampleRate.Task0.Seconds;
                for (int i = 0; i < this.buffers.Length; i++)
                {
                    this.captureGraph.Plots[i].PlotY((double[])this.buffers[i].Value, 0, duration);
                }

                this.CursorVisible = true;
                // Switches to the second view, the capture panel.
                this.ActiveView = this.Views.ElementAt(1);
                this.HasData = true;
            }
        }

        public override void Save()
        {
            var dialog = new FolderBrowserDialog();
            dialog.Description = Resources.LabelSelectCaptureFolder;
            if (dialog.ShowDialog(this.Owner) == DialogResult.OK)
            {
                // Each file name starts with the chosen folder and the current time as
                // yyMMdd_HHmmss, followed by a suffix that names the buffer.
                var path = System.IO.Path.Combine(dialog.SelectedPath, DateTime.Now.ToString("yyMMdd_HHmmss"));
                // Spacing between samples written to the files: 0.25e-3 s, i.e. 0.25 ms.
                double xIncrement = 0.25e-3;

                this.SaveBuffer((double[])this.buffers[0].Value, xIncrement, path + "_additive position_command.dat");
                this.SaveBuffer((double[])this.buffers[1].Value, xIncrement, path + "_commanded_position.dat");
                this.SaveBuffer((double[])this.buffers[2].Value, xIncrement, path + "_estimated_position.dat");
                this.SaveBuffer((double[])this.buffers[3].Value, xIncrement, path + "_commanded_current.dat");
            }
        }

        public override void ZoomIn()
        {
            // Each zoom action works on the live graph when the first view is active and on the
            // capture graph otherwise.
            if (this.ActiveView == this.Views.ElementAt(0))
            {
                // A factor of 1.2 zooms in; ZoomOut uses 0.8.
                this.liveGraph.ZoomAroundPoint(1.2f);
            }
            else
            {
                this.captureGraph.ZoomAroundPoint(1.2f);
            }
        }

        public override void ZoomOut()
        {
            if (this.ActiveView == this.Views.ElementAt(0))
            {
                this.liveGraph.ZoomAroundPoint(0.8f);
            }
            else
            {
                this.captureGraph.ZoomAroundPoint(0.8f);
            }
        }

        public override void ZoomFit()
        {
            if (this.ActiveView == this.Views.ElementAt(0))
            {
                this.liveGraph.ResetZoomPan();
            }
            else
            {
                this.captureGraph.ResetZoomPan();
            }
        }

        /// <summary>
        /// Lock object that keeps PrepareConfiguration calls from overlapping.
        /// </summary>
        private object preparingTuning = new object();

        private void PrepareConfiguration()
        {
            try
            {
                // Entered inside the try, so the finally block releases it on every exit,
                // including the early return below.
                Monitor.Enter(preparingTuning);

                using (var reader = this.Drive.CreateReader())
                {
                    var parameter = new Parameter("NC_en16OperatingMode_Secondary1");
                    // If the mode is already Position1 nothing is changed; if the read fails, the
                    // drive is reconfigured anyway.
                    if (reader.Read(parameter))
                    {
                        if ("Position1".Equals(parameter.Value))
                        {
                            return;
                        }
                    }
                }

                var driveIsDisabled = new ManualResetEvent(false);
                PropertyChangedEventHandler handler = null;
                // Signals once the drive reports disabled and then removes itself.
                handler = (o, e) =>
                {
                    if (!this.Drive.IsEnabled)
                    {
                        driveIsDisabled.Set();
                        this.Drive.PropertyChanged -= handler;
                    }
                };

                // Subscribe to notification of drive state change.
                this.Drive.PropertyChanged += handler;

                if (this.Drive.IsEnabled)
                {
                    this.Drive.Disable();
                }

                // Covers a drive that was already disabled or became disabled before any event
                // arrived, so the wait below cannot block forever in those cases.
                if (!this.Drive.IsEnabled)
                {
                    driveIsDisabled.Set();
                }

                driveIsDisabled.WaitOne();
                // Removes the handler in case it was not removed inside the event; removing a
                // handler that is not subscribed does nothing.
                this.Drive.PropertyChanged -= handler;

                using (var writer = this.Drive.CreateWriter())
                {
                    // The DCSM block can not be disabled.
                    // Therefore, we reset the operating mode to 0.
                    if (this.Drive.HasDCSM)
                    {
                        writer.Write(new Parameter("DCSM_biControlWord"), 0);
                    }

                    // The operating mode is written only after the drive is disabled.
                    writer.Write(new Parameter("NC_en16OperatingMode_Secondary1"), "Position1");
                }
            }
            finally
            {
                Monitor.Exit(preparingTuning);
            }
        }

        private void DataLoggerCommand_ExecuteStateChanged(object sender, ExecuteStateChangedEventArgs e)
        {
            // Starts the stimulus only once logging is running, so the logger records the whole
            // step; if the stimulus fails to start, the logger is reset.
            if (e.State == ExecuteState.Running)
            {
                if (this.stimulusCommand.Execute() != ExecuteResult.Success)
                {
                    this.dataLoggerCommand.Reset();
                }
            }
        }

        private void StimulusCommand_ExecuteStateChanged(object sender, ExecuteStateChangedEventArgs e)
        {
            if (e.State == ExecuteState.Running)
            {
                // The stimulus running sets IsRunning, which StimulusCommand_ExecuteCompleted uses
                // to tell a normal end from an error.
                this.IsRunning = true;
            }
        }

        private void StimulusCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
        {
            // In both cases the drive is disabled. A completion while not running is treated as an
            // error: HasError is set and a message box is shown.
            if (this.IsRunning)
            {
                this.IsRunning = false;
                this.Drive.Disable();
            }
            else
            {
                this.Drive.Disable();
                this.HasError = true;
                MessageBox.Show(Owner, "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DataLoggerCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
        {
            if (e.Result == ExecuteResult.Success)
            {
                // Reading the buffers is moved to a pool thread, and captureComplete is set after
                // the reads even if they throw, so the Capture worker is always released.
                WaitCallback waitCallback = s =>
                {
                    try
                    {
                        using (var reader = this.Drive.CreateReader())
                        {
                            foreach (var buffer in this.buffers)
                            {
                                reader.Read(buffer);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerService.GetLogger().Error(ex, "An error occurred whilst capturing step response");
                    }

                    this.captureComplete.Set();
                };

                ThreadPool.QueueUserWorkItem(waitCallback);
            }
            else
            {
                // On a failed logger run the buffers stay null, so Capture shows its failure
                // message.
                this.captureComplete.Set();
            }
        }

        private void PositionEstimMeasurement_Updated(object sender, EventArgs e)
        {
            // Both sample sets are fetched on the callback thread; only the appends run on the UI
            // thread through Invoke.
            var estimatedMeasurementSamples = this.MeasurementService.GetSamples(this.estimatedPosition, this.Drive);
            var commandedMeasurementSamples = this.MeasurementService.GetSamples(this.commandedPosition, this.Drive);

            this.liveGraph.Invoke(new Action(() =>
            {
                // Timestamps are multiplied by 1e-7 to give seconds on the Time axis; 10,000,000
                // becomes 1.0 s.
                this.liveGraph.Plots[0].PlotXYAppend(estimatedMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(), estimatedMeasurementSamples.Select(x => x.Value).ToArray());
                this.liveGraph.Plots[1].PlotXYAppend(commandedMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(), commandedMeasurementSamples.Select(x => x.Value).ToArray());
            }));
        }

        private void IdqCmdMeasurement_Updated(object sender, EventArgs e)
        {
            var measurementSamples = this.MeasurementService.GetSamples(this.commandedCurrent, this.Drive);

            this.liveGraph.Invoke(new Action(() =>
            {
                // Appends the commanded current to the third live plot, which uses the current Y
                // axis.
                this.liveGraph.Plots[2].PlotXYAppend(measurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(), measurementSamples.Select(x => x.Value).ToArray());
            }));
        }
    }
}
