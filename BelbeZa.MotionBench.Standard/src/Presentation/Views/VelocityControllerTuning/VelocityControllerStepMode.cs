/*
 * Runs a velocity-controller step test on a drive and shows it as graphs. A drive-side stroking
 * procedure moves the motor while three signals stream into a live scatter graph: estimated
 * velocity, commanded velocity and commanded current. On request, a drive data logger captures the
 * same three signals into buffers, which are drawn on a waveform graph and can be saved to files.
 * Stroking and trigger settings are exposed as categorized parameters, and their edited values are
 * kept in a static cache shared by every instance. The expected order is Load, then Activate to
 * build the views, then Start/Stop, Capture and Save, and finally Deactivate; the code treats the
 * first view as the live graph and the second as the capture graph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Slf;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.VelocityControllerTuning
{
    public class VelocityControllerStepMode : PageMode
    {
        /// <summary>
        /// Set by Load and cleared only after the logger configuration has been written, so the
        /// configuration is rewritten on the first Capture after every Load and again after a
        /// failed write.
        /// </summary>
        private bool firstCapture;
        private bool cursorVisible;
        /// <summary>
        /// Blocks the Capture worker until DataLoggerCommand_ExecuteCompleted signals it. It resets
        /// itself after releasing one waiter, so each capture waits for its own signal.
        /// </summary>
        private readonly AutoResetEvent captureComplete = new AutoResetEvent(false);
        /// <summary>
        /// Static, so it is shared by all instances and outlives each page. It is seeded once while
        /// empty, and later edits written back by the Properties getter become the defaults of the
        /// next instance.
        /// </summary>
        private static readonly Dictionary<string,object> configCache = new Dictionary<string,object>();
        private readonly ProcedureCommand driveControlledStrokingCommand;
        private readonly Parameter estimatedVelocity = new Parameter("PEST_s32Velocity_Estim");
        private readonly ProcedureCommand dataLoggerCommand;
        private readonly Parameter[] buffers;
        private readonly Parameter commandedVelocity = new Parameter("PCONT_s32Velocity_Cmd");
        /// <summary>
        /// Element 1 of the array parameter; this is the signal plotted on the current axis.
        /// </summary>
        private readonly Parameter commandedCurrent = new Parameter("ICONT_as32Idq_Cmd", 1);
        private ScatterGraph liveGraph;
        private WaveformGraph captureGraph;
        
        private PageZoom zoomMode = PageZoom.All;
        private bool pointsVisible;
        private string[] volatileParameters;
        
        /// <summary>
        /// Wires both procedure commands to their handlers, seeds the shared cache on first use,
        /// and registers the editable parameters with cached values as defaults. The two
        /// control-word entries are bits 0 and 1 of the same parameter, cached under separate keys.
        /// </summary>
        public VelocityControllerStepMode(IWin32Window owner, Drive drive, IMeasurementService measurementService) : base(owner, drive, measurementService)
        {
            driveControlledStrokingCommand = new ProcedureCommand(drive, "DCS__biDCS_ProcCmd", false);
            driveControlledStrokingCommand.ExecuteStateChanged += DriveControlledStrokingCommand_ExecuteStateChanged;
            driveControlledStrokingCommand.ExecuteCompleted += DriveControlledStrokingCommand_ExecuteCompleted;
            
            // Gives the data logger procedure a 15000 timeout, unlike the stroking command.
            dataLoggerCommand = new ProcedureCommand(drive, "OSDL_biDataLog_ProcCmd") { Timeout = 15000 };
            dataLoggerCommand.ExecuteCompleted += DataLoggerCommand_ExecuteCompleted;
            
            if (configCache.Count == 0)
            {
                configCache.Add("DCS__biControlWord0", true);
                configCache.Add("DCS__biControlWord1", false);
                configCache.Add("DCS__s32StrokingVelocity", 2400d);
                configCache.Add("DCS__s32SwitchingPosition_Max", 40d);
                configCache.Add("DCS__s32SwitchingPosition_Min", 0d);
                configCache.Add("DCS__s32SwitchingPosition_Relative", 100d);
                configCache.Add("DCS__u16StrokingDelay_Negative", 0.4);
                configCache.Add("DCS__u16StrokingDelay_Positive", 0.4);
                configCache.Add("OSDL_u16PreTriggerSamples", 512d);
                configCache.Add("OSDL_s32Trigger_Value", "PositiveStep");
            }
            
            // Each default comes from configCache rather than a literal, so a value the user
            // edited on an earlier instance is offered again.
            Parameters.Add(new CategorizedParameter("DCS__biControlWord", "General", 0) { DefaultValue = configCache["DCS__biControlWord0"] });
            Parameters.Add(new CategorizedParameter("DCS__biControlWord", "General", 1) { DefaultValue = configCache["DCS__biControlWord1"] });
            Parameters.Add(new CategorizedParameter("DCS__s32StrokingVelocity", "General") { DefaultValue = configCache["DCS__s32StrokingVelocity"] });
            Parameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Max", "General") { DefaultValue = configCache["DCS__s32SwitchingPosition_Max"] });
            Parameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Min", "General") { DefaultValue = configCache["DCS__s32SwitchingPosition_Min"] });
            Parameters.Add(new CategorizedParameter("DCS__s32SwitchingPosition_Relative", "General") { DefaultValue = configCache["DCS__s32SwitchingPosition_Relative"] });
            Parameters.Add(new CategorizedParameter("DCS__u16StrokingDelay_Negative", "General") { DefaultValue = configCache["DCS__u16StrokingDelay_Negative"] });
            Parameters.Add(new CategorizedParameter("DCS__u16StrokingDelay_Positive", "General") { DefaultValue = configCache["DCS__u16StrokingDelay_Positive"] });
            Parameters.Add(new CategorizedParameter("OSDL_u16PreTriggerSamples", "General") { DefaultValue = configCache["OSDL_u16PreTriggerSamples"] });
            // Shown under the alias DCS__en16EdgeState, and cached as the text PositiveStep rather
            // than a number.
            Parameters.Add(new CategorizedParameter("OSDL_s32Trigger_Value", "General", alias: "DCS__en16EdgeState") { DefaultValue = configCache["OSDL_s32Trigger_Value"] });
            
            // The order here matters: Capture plots buffers[i] into captureGraph.Plots[i], and
            // Save names the files by index. The aliases record which signal each logger buffer
            // holds: 0 is estimated velocity, 1 is commanded velocity and 2 is commanded current,
            // which matches the legend order.
            buffers = new[]
            {
                new Parameter("OSDL_au32Buffer_0", alias: "PEST_s32Velocity_Estim"),
                new Parameter("OSDL_au32Buffer_1", alias: "PCONT_s32Velocity_Cmd"),
                new Parameter("OSDL_au32Buffer_2", alias: "ICONT_as32Idq_Cmd")
            };
        }
        
        /// <summary>
        /// Builds the property collection lazily, and only once, because the handlers are attached
        /// only when the cached field is still null.
        /// </summary>
        public override object Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties as DynamicPropertyCollection;
                    
                    // Relies on the collection exposing an entry under every cache key, including
                    // the keys DCS__biControlWord0 and DCS__biControlWord1; a missing name would
                    // fail in the indexer.
                    foreach (var key in configCache.Keys)
                    {
                        // Copies the loop variable so each handler writes back under its own key
                        // and not the last key of the loop.
                        var currentKey = key;
                        // Each change to a property is mirrored into the static cache, so the
                        // value survives to the next instance of this page.
                        properties[currentKey].AddValueChanged(properties, (s,e) => configCache[currentKey] = properties[currentKey].GetValue(s));
                    }
                }
                
                return properties;
            }
        }
        
        /// <summary>
        /// Only stores the flag; neither graph is touched here.
        /// </summary>
        public override bool CursorVisible
        {
            get { return cursorVisible; }
            set
            {
                if (cursorVisible != value)
                {
                    cursorVisible = value;
                }
            }
        }
        
        /// <summary>
        /// Dereferences both graphs, so it must not be set before InitializeViews has created them.
        /// PointColor is copied from LineColor so the diamond markers match their trace. Turning
        /// points off sets PointStyle.None and keeps the copied colour.
        /// </summary>
        public override bool PointsVisible
        {
            get { return pointsVisible; }
            set
            {
                if (pointsVisible != value)
                {
                    var style = value ? PointStyle.SolidDiamond : PointStyle.None;
                    
                    foreach (XYPlot currentPlot in liveGraph.Plots)
                    {
                        currentPlot.PointColor = currentPlot.LineColor;
                        currentPlot.PointStyle = style;
                    }
                    
                    foreach (XYPlot currentPlot in captureGraph.Plots)
                    {
                        currentPlot.PointColor = currentPlot.LineColor;
                        currentPlot.PointStyle = style;
                    }
                    
                    pointsVisible = value;
                }
            }
        }
        
        /// <summary>
        /// Applies to both graphs, so InitializeViews must have run first. All enables both axes.
        /// Horizontal enables X and disables Y. Any other value enables Y and disables X. Only the
        /// two zoom flags change; pan and range editing stay as they were.
        /// </summary>
        public override PageZoom ZoomMode
        {
            get { return zoomMode; }
            set
            {
                if (zoomMode != value)
                {
                    var graphs = new XYGraph[] { liveGraph, captureGraph };
                    
                    foreach (var graph in graphs)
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
                    
                    zoomMode = value;
                }
            }
        }
        
        /// <summary>
        /// Built once and cached. The list holds the general stroking and trigger parameters plus
        /// the logger configuration that Capture writes on a first capture.
        /// </summary>
        public override IEnumerable<string> VolatileParameters
        {
            get
            {
                if (volatileParameters  == null)
                {
                    volatileParameters = new[] 
                    {
                        "DCS__biControlWord",
                        "DCS__s32StrokingVelocity",
                        "DCS__s32SwitchingPosition_Max",
                        "DCS__s32SwitchingPosition_Min",
                        "DCS__s32SwitchingPosition_Relative",
                        "DCS__u16StrokingDelay_Negative",
                        "DCS__u16StrokingDelay_Positive",
                        "OSDL_u16PreTriggerSamples",
                        "OSDL_s32Trigger_Value",
                        "OSDL_biDataLog_ControlWord",
                        "OSDL_u16SamplePeriodFactor",
                        "OSDL_au16DataLog_VarsList",
                        "OSDL_au16DataLog_VarsListIndex",
                        "OSDL_u16Trigger_IDN",
                        "OSDL_u32Trigger_Mask"
                    };
                }
                
                return volatileParameters;
            }
        }
        
        /// <summary>
        /// Writes 12 to the whole DCS__biControlWord before the base defaults are applied. If that
        /// write fails, the method returns false and the base defaults are not written.
        /// </summary>
        public override bool WriteDefaults()
        {
            using (var writer = Drive.CreateWriter())
            {
                if (!writer.Write(new Parameter("DCS__biControlWord"), 12d))
                {
                    return false;
                }
            }
            
            return base.WriteDefaults();
        }
        
        /// <summary>
        /// Creates the two graph panels only when no views exist, so later calls just select the
        /// first view again. The live panel is added before the capture panel, so it is view 0;
        /// ZoomIn, ZoomOut, ZoomFit and Capture depend on that index.
        /// </summary>
        public void InitializeViews()
        {
            try
            {
                if (Views.Count() == 0)
                {
                    // The time axis grows its range as live data arrives; the capture time axis
                    // below has no such mode.
                    var velocityAxis = new XAxis() { Caption = "Time [s]", Mode = AxisMode.AutoScaleExpanding };
                    var velocityYAxis = new YAxis() { Caption = "Velocity [mm/min]" };
                    var currentYAxis = new YAxis() { Caption = "Current [A]" };
                    
                    liveGraph = new ScatterGraph()
                    {
                        Border = NationalInstruments.UI.Border.None,
                        UseColorGenerator = true,
                        ZoomAnimation = false,
                        InteractionMode = 
                            GraphInteractionModes.ZoomX |
                            GraphInteractionModes.ZoomY |
                            GraphInteractionModes.ZoomAroundPoint |
                            GraphInteractionModes.PanX |
                            GraphInteractionModes.PanY |
                            GraphInteractionModes.EditRange,
                        InteractionModeDefault = GraphDefaultInteractionMode.ZoomFitX,
                    };
                    
                    liveGraph.XAxes.Add(velocityAxis);
                    liveGraph.YAxes.AddRange(new[] { velocityYAxis, currentYAxis });
                    
                    // Plots 0 and 1 share the velocity axis and plot 2 uses the current axis. Each
                    // plot keeps up to 240000 points of history; the measurement handlers update
                    // the plots by index.
                    liveGraph.Plots.AddRange(new[] { new ScatterPlot(velocityAxis, velocityYAxis) { HistoryCapacity = 240000 }, new ScatterPlot(velocityAxis, velocityYAxis) { HistoryCapacity = 240000 }, new ScatterPlot(velocityAxis, currentYAxis) { HistoryCapacity = 240000} });
                    
                    liveGraph.Dock = DockStyle.Fill;
                    
                    var liveGraphLegend = new Legend()
                    {
                        ItemLayoutMode = LegendItemLayoutMode.Vertical,
                        ItemSize = new Size(24, 16),
                    };
                    
                    // Legend order follows plot order, so it matches the buffer aliases.
                    liveGraphLegend.Items.Add(new LegendItem(liveGraph.Plots[0], "Estimated Velocity"));
                    liveGraphLegend.Items.Add(new LegendItem(liveGraph.Plots[1], "Commanded Velocity"));
                    liveGraphLegend.Items.Add(new LegendItem(liveGraph.Plots[2], "Commanded Current"));
                    
                    liveGraphLegend.Size = new Size(512, 25);
                    liveGraphLegend.Dock = DockStyle.Top;
                    liveGraphLegend.MouseClick += OnLegendMouseClick;
                    
                    var liveContainer = new Panel() { Name = "Live" };
                    
                    liveContainer.Controls.Add(liveGraph);
                    liveContainer.Controls.Add(liveGraphLegend);
                    
                    AddView(liveContainer);
                    
                    var captureVelocityAxis = new XAxis() { Caption = "Time [s]" };
                    var captureVelocityYAxis = new YAxis() { Caption = "Velocity [mm/min]" };
                    var captureCurrentYAxis = new YAxis() { Caption = "Current [A]" };
                    
                    captureGraph = new WaveformGraph()
                    {
                        Border = NationalInstruments.UI.Border.None,
                        UseColorGenerator = true,
                        ZoomAnimation = false,
                        InteractionMode = 
                            GraphInteractionModes.ZoomX |
                            GraphInteractionModes.ZoomY |
                            GraphInteractionModes.ZoomAroundPoint |
                            GraphInteractionModes.PanX |
                            GraphInteractionModes.PanY |
                            GraphInteractionModes.EditRange,
                        InteractionModeDefault = GraphDefaultInteractionMode.ZoomFitX,
                    };
                    
                    captureGraph.XAxes.Add(captureVelocityAxis);
                    captureGraph.YAxes.AddRange(new[] { captureVelocityYAxis, captureCurrentYAxis });
                    
                    // Same layout as the live graph, but with waveform plots that receive whole
                    // buffers in Capture instead of appended points.
                    captureGraph.Plots.AddRange(new[] { new WaveformPlot(captureVelocityAxis, captureVelocityYAxis), new WaveformPlot(captureVelocityAxis, captureVelocityYAxis), new WaveformPlot(captureVelocityAxis, captureCurrentYAxis)});
                    
                    captureGraph.Dock = DockStyle.Fill;
                    
                    var captureGraphLegend = new Legend()
                    {
                        ItemLayoutMode = LegendItemLayoutMode.Vertical,
                        ItemSize = new Size(24, 16),
                    };
                    
                    captureGraphLegend.Items.Add(new LegendItem(captureGraph.Plots[0], "Estimated Velocity"));
                    captureGraphLegend.Items.Add(new LegendItem(captureGraph.Plots[1], "Commanded Velocity"));
                    captureGraphLegend.Items.Add(new LegendItem(captureGraph.Plots[2], "Commanded Current"));
                    
                    captureGraphLegend.Size = new Size(512, 25);
                    captureGraphLegend.Dock = DockStyle.Top;
                    captureGraphLegend.MouseClick += OnLegendMouseClick;
                    
                    var captureContainer = new Panel() { Name = "Capture" };
                    
                    captureContainer.Controls.Add(captureGraph);
                    captureContainer.Controls.Add(captureGraphLegend);
                    
                    AddView(captureContainer);
                }
                
                ActiveView = Views.FirstOrDefault();
            }
            catch (Exception e)
            {
                // The exception is logged at debug level and rethrown, so Activate still fails.
                LoggerService.GetLogger().Debug(e, "Error initializing step graphs.");
                throw e;
            }
        }
        
        /// <summary>
        /// Runs on a background worker. With full write access the page defaults are written to the
        /// drive; otherwise the current drive values are read. A pending cancellation stops the
        /// method before any measurement is registered, so Deactivate then has nothing of this page
        /// to remove.
        /// </summary>
        public override void Load(BackgroundWorker worker, DoWorkEventArgs e)
        {
            firstCapture = true;
            
            if (Drive.WriteAccess == DriveWriteAccess.Full)
            {
                WriteDefaults();
            }
            else
            {
                ReadParameters();
            }
            
            worker.ReportProgress(95);
            
            if (worker.CancellationPending)
            { 
                e.Cancel = true;
                return;
            }
            
            MeasurementService.Register(estimatedVelocity, Drive, VelocityEstimMeasurement_Updated, SampleRate.Task1);
            // No callback is registered for commanded velocity; VelocityEstimMeasurement_Updated
            // pulls its samples together with the estimated velocity.
            MeasurementService.Register(commandedVelocity, Drive, SampleRate.Task1);
            MeasurementService.Register(commandedCurrent, Drive, IdqCmdMeasurement_Updated, SampleRate.Task1);
            
            worker.ReportProgress(100);
        }
        
        /// <summary>
        /// The views are built on activation and not in Load, which runs on the worker thread.
        /// </summary>
        public override void Activate()
        {
            InitializeViews();
        }
        
        /// <summary>
        /// Deregisters the same three measurements with the same handlers used in Load, then clears
        /// the active view.
        /// </summary>
        public override void Deactivate()
        {
            MeasurementService.Deregister(estimatedVelocity, Drive, VelocityEstimMeasurement_Updated);
            MeasurementService.Deregister(commandedVelocity, Drive);
            MeasurementService.Deregister(commandedCurrent, Drive, IdqCmdMeasurement_Updated);
            ActiveView = null;
        }
        
        /// <summary>
        /// Returns true only when the user confirms with OK; Cancel or closing the box returns
        /// false.
        /// </summary>
        public override bool PromptStart()
        {
            if (MessageBox.Show(Owner, Resources.WarningMotorWillMoveText, Resources.WarningMotorWillMoveTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Throws when already running or without full write access. IsRunning is not set here; it
        /// becomes true only when the command reports Running. The live graph is cleared and its
        /// zoom reset before the move, so each run starts from an empty plot.
        /// </summary>
        public override void Start()
        {
            if (IsRunning || Drive.WriteAccess != DriveWriteAccess.Full)
            {
                throw new InvalidOperationException();
            }
            
            HasError = false;
            ActiveView = Views.FirstOrDefault();
            liveGraph.ResetZoomPan();
            liveGraph.ClearData();
            driveControlledStrokingCommand.ExecuteAsync();
        }
        
        /// <summary>
        /// Without full write access the command is left running and the call has no effect. After
        /// Reset, the completion handler clears IsRunning.
        /// </summary>
        public override void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
                
            if (Drive.WriteAccess == DriveWriteAccess.Full)
            {
                driveControlledStrokingCommand.Reset();
                return;
            }
        }
        
        /// <summary>
        /// Nulls every buffer first, so any buffer that is not read again counts as a failed
        /// capture. The worker writes the logger configuration on a first capture, starts the
        /// logger and blocks on captureComplete. If the configuration write fails, the worker
        /// returns without starting the logger; the buffers stay null, the error box is shown and
        /// firstCapture stays true, so the write is tried again next time.
        /// </summary>
        public override void Capture()
        {
            foreach (var buffer in buffers)
            {
                buffer.Value = null;
            }
            
            var worker = new DoWorkEventHandler((s,e) =>
            {
                if (firstCapture)
                {
                    // Written as one batch through TryWrite, so a failed batch leaves firstCapture
                    // set.
                    var parameters = new [] 
                    {
                        new Parameter("OSDL_biDataLog_ControlWord") { Value = 0 },      // Reset and disable data log.
                        new Parameter("OSDL_u16SamplePeriodFactor") { Value = 4 },      // Set sample period factor.
                        new Parameter("OSDL_au16DataLog_VarsList", 0) { Value = 33626 },   // Set signal list index 0 to 'PEST_s32Velocity_Estim'
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 0) { Value = 0 },   // Map variable list index to buffer index 0.
                        new Parameter("OSDL_au16DataLog_VarsList", 1) { Value = 32962 },   // Set signal list index 1 to 'PCONT_s32Velocity_Cmd'
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 1) { Value = 0 },   // Map variable list index to buffer index 0.
                        new Parameter("OSDL_au16DataLog_VarsList", 2) { Value = 33006 },   // Set signal list index 2 to 'ICONT_as32Idq_Cmd'
                        new Parameter("OSDL_au16DataLog_VarsListIndex", 2) { Value = 1 },   // Map variable list index to buffer index 1.
                        new Parameter("OSDL_u16Trigger_IDN") { Value = 0x8450 },           // Set trigger variable to 'DCS__en16EdgeState'.
                        new Parameter("OSDL_u32Trigger_Mask") { Value = 0 },
                    };
                    
                    using (var writer = Drive.CreateWriter())
                    {
                        if (!writer.TryWrite(parameters))
                        {
                            return;
                        }
                    }
                    
                    firstCapture = false;
                }
                
                dataLoggerCommand.ExecuteAsync();
                // Released by DataLoggerCommand_ExecuteCompleted on both its success and failure
                // paths; on success only after the buffers have been read.
                captureComplete.WaitOne();
            });
            
            // The buffers are checked right after Show returns, so a null buffer here means the
            // logger failed or a read failed.
            ProgressBox.Show(Owner,worker);
            
            if (buffers.Any(x => x.Value == null))
            {
                MessageBox.Show(Owner, Resources.ErrorFailedToCaptureDataText, Resources.ErrorFailedToCaptureDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            
            // The third argument of PlotY is the spacing between samples, starting at 0. It is 4
            // times the Task0 period; for example, a 0.25 ms period would give 1 ms per sample.
            const int preTriggerSamples = 4;
            var sampleRate = SampleRate.Task0;
            var maxTime = preTriggerSamples * sampleRate.Seconds;
            
            for (int i = 0; i < buffers.Length; i++)
            {
                captureGraph.Plots[i].PlotY((double[])buffers[i].Value, 0, maxTime);
            }
            
            // Switches to view 1, the capture panel, and marks that saveable data exists.
            ActiveView = Views.ElementAt(1);
            HasData = true;
        }
        
        /// <summary>
        /// Files are named from the chosen folder and the current time, for example
        /// folder\yyMMdd_HHmmss_estimated_velocity.dat, with one file per buffer in buffer order.
        /// The 0.25e-3 increment is fixed here and is not derived from the spacing used in Capture.
        /// The buffers are cast without a null check, so Save expects a successful Capture.
        /// </summary>
        public override void Save()
        {
            var browser = new FolderBrowserDialog();
            browser.Description = Resources.LabelSelectCaptureFolder;
            
            if (browser.ShowDialog(Owner) == DialogResult.OK)
            {
                var filePath = Path.Combine(browser.SelectedPath, DateTime.Now.ToString("yyMMdd_HHmmss"));
                var timeIncrement = 0.25e-3;
                
                SaveBuffer((double[])buffers[0].Value, timeIncrement, filePath + "_estimated_velocity.dat");
                SaveBuffer((double[])buffers[1].Value, timeIncrement, filePath + "_commanded_velocity.dat");
                SaveBuffer((double[])buffers[2].Value, timeIncrement, filePath + "_commanded_current.dat");
            }
        }
        
        /// <summary>
        /// View 0 is the live graph and any other view maps to the capture graph. ZoomIn uses
        /// factor 1.2 and ZoomOut uses 0.8.
        /// </summary>
        public override void ZoomIn()
        {
            if (ActiveView == Views.ElementAt(0))
            {
                liveGraph.ZoomAroundPoint(1.2f);
            }
            else
            {
                captureGraph.ZoomAroundPoint(1.2f);
            }
        }
        
        public override void ZoomOut()
        {
            if (ActiveView == Views.ElementAt(0))
            {
                liveGraph.ZoomAroundPoint(0.8f);
            }
            else
            {
                captureGraph.ZoomAroundPoint(0.8f);
            }
        }
        
        /// <summary>
        /// Resets zoom and pan on whichever graph is currently shown.
        /// </summary>
        public override void ZoomFit()
        {
            if (ActiveView == Views.ElementAt(0))
            {
                liveGraph.ResetZoomPan();
            }
            else
            {
                captureGraph.ResetZoomPan();
            }
        }
        
        /// <summary>
        /// Only the Running state is acted on; every other state is ignored. The completion handler
        /// depends on this flag to tell a finished run from a failed one.
        /// </summary>
        private void DriveControlledStrokingCommand_ExecuteStateChanged(object sender, ExecuteStateChangedEventArgs e)
        {
            if (e.State == ExecuteState.Running)
            {
                IsRunning = true;
            }
        }
        
        /// <summary>
        /// IsRunning is set only when the command reports Running. A completion that arrives
        /// without that state is treated as a failed move. A completion after a Reset from Stop
        /// clears IsRunning with no error.
        /// </summary>
        private void DriveControlledStrokingCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
        {
            if (IsRunning)
            {
                IsRunning = false;
            }
            else
            {
                HasError = true;
                MessageBox.Show(Owner, Resources.ErrorMotorMoveText, Resources.ErrorMotorMoveTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }
        
        /// <summary>
        /// On success the buffers are read on a thread-pool thread. A read exception is logged, and
        /// the buffers not yet read stay null, which Capture reports as a failure. The event is set
        /// after the read whether or not it threw. On any other result the event is set at once, so
        /// the Capture worker is released in both paths.
        /// </summary>
        private void DataLoggerCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
        {
            if (e.Result == ExecuteResult.Success)
            {
                ThreadPool.QueueUserWorkItem(s => 
                    {
                        try
                        {
                            using (var reader = Drive.CreateReader())
                            {
                                foreach (var buffer in buffers)
                                {
                                    reader.Read(buffer);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerService.GetLogger().Error(ex, "An error occurred whilst capturing step response");
                        }
                        
                        captureComplete.Set();
                    });
            }
            else
            {
                captureComplete.Set();
            }
        }
        
        /// <summary>
        /// Called for each estimated-velocity update, and also redraws commanded velocity because
        /// that measurement has no callback. The samples are fetched on the calling thread, and the
        /// plots are updated through Invoke on the graph's UI thread.
        /// </summary>
        private void VelocityEstimMeasurement_Updated(object sender, EventArgs e)
        {
            var estimatedMeasurementSamples = MeasurementService.GetSamples(estimatedVelocity, Drive);
            var commandedMeasurementSamples = MeasurementService.GetSamples(commandedVelocity, Drive);
            
            liveGraph.Invoke(new Action(() =>
            {
                // Timestamps are scaled by 1e-7; for example, a Timestamp of 25000000 is plotted
                // at 2.5 on the Time [s] axis.
                liveGraph.Plots[0].PlotXYAppend(estimatedMeasurementSamples.Select(x => x.Timestamp * 0.0000001).ToArray(), estimatedMeasurementSamples.Select(x => x.Value).ToArray());
                liveGraph.Plots[1].PlotXYAppend(commandedMeasurementSamples.Select(x => x.Timestamp * 0.0000001).ToArray(), commandedMeasurementSamples.Select(x => x.Value).ToArray());
            }));
        }
        
        /// <summary>
        /// Appends commanded-current samples to plot 2, which is on the current axis, using the
        /// same 1e-7 timestamp scaling and the same UI-thread Invoke.
        /// </summary>
        private void IdqCmdMeasurement_Updated(object sender, EventArgs e)
        {
            var measurementSamples = MeasurementService.GetSamples(commandedCurrent, Drive);
            
            liveGraph.Invoke(new Action(() =>
            {
                liveGraph.Plots[2].PlotXYAppend(measurementSamples.Select(x => x.Timestamp * 0.0000001).ToArray(), measurementSamples.Select(x => x.Value).ToArray());
            }));
        }
    }
}
