/*
 * Runs a current-controller step test on a drive and shows the result in a live graph view and a
 * capture graph view. The test settings (axis, stimulus amplitude, additive offsets, length) are
 * kept in a static cache shared by all instances. They are exposed through a dynamic property
 * collection, and each property change is written back to the cache. Start enables tuning mode and
 * the drive on a background worker, registers live current measurements for the selected axis,
 * then starts the stimulus asynchronously; the stimulus events set and clear IsRunning and disable
 * the drive at the end. Capture configures the data logger on first use, runs it, and waits until
 * the logger completion handler has read both buffers on a thread-pool thread, then plots them.
 * Activate (through InitializeViews) must run before Start, Capture or the zoom calls, since they
 * use the graphs and view list it builds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Slf;
using Timer = System.Threading.Timer;
using ThreadPool = System.Threading.ThreadPool;
using WaitCallback = System.Threading.WaitCallback;
using AutoResetEvent = System.Threading.AutoResetEvent;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.CurrentControllerTuning
{
	internal class CurrentControllerStepMode : PageMode
	{
		#region Fields

		/// <summary>
		/// Static, so values chosen in one page carry over to later instances. It is filled with
		/// defaults once and then updated by the handlers attached in Properties. Properties and
		/// UpdateProperties look up the collection by these same keys, with the suffix 0 or 1 on
		/// the additive entries.
		/// </summary>
		private static Dictionary<string, object> configCache = new Dictionary<string, object>();

		/// <summary>
		/// Set by DataLoggerCommand_ExecuteCompleted on both its success and failure paths; the
		/// Capture worker waits on it after starting the logger. Because it auto-resets, each Set
		/// releases a single wait.
		/// </summary>
		private AutoResetEvent captureComplete = new AutoResetEvent(false);
		/// <summary>
		/// When true, the next Capture rewrites the data-logger configuration before triggering.
		/// Load and an axis change set it; it is cleared only after that write succeeds.
		/// </summary>
		private bool firstCapture;
		private ProcedureCommand stimulusCommand;
		private ProcedureCommand tuningModeCommand;
		private ProcedureCommand dataLoggerCommand;
		/// <summary>
		/// Index 0 receives the estimated current and index 1 the commanded current, which matches
		/// the captureGraph plot order and the file names used by Save.
		/// </summary>
		private Parameter[] buffers;
		/// <summary>
		/// Index 0 of each current parameter is used for the D axis and index 1 for the Q axis,
		/// consistently across Start, Deactivate and IdqCmdMeasurement_Updated.
		/// </summary>
		private Parameter estimatedCurrent0 = new Parameter("CMNT_as32Idq_Estim", 0);
		private Parameter estimatedCurrent1 = new Parameter("CMNT_as32Idq_Estim", 1);
		private Parameter commandedCurrent0 = new Parameter("ICONT_as32Idq_Cmd", 0);
		private Parameter commandedCurrent1 = new Parameter("ICONT_as32Idq_Cmd", 1);
		private ScatterGraph liveGraph;
		private WaveformGraph captureGraph;
		/// <summary>
		/// Starts as All, matching the ZoomX and ZoomY flags that InitializeViews gives both
		/// graphs.
		/// </summary>
		private PageZoom zoomMode = PageZoom.All;
		private bool pointsVisible;
		private string[] volatileParameters;
        private bool cursorVisible;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Only the stimulus command's events drive IsRunning; the tuning-mode command is executed
		/// and reset directly. The logger command gets a timeout of 20000 and reports back through
		/// DataLoggerCommand_ExecuteCompleted. The five editable parameters take their defaults
		/// from the shared cache.
		/// </summary>
		public CurrentControllerStepMode(IWin32Window owner, Drive drive, IMeasurementService measurementService)
			: base(owner, drive, measurementService)
		{
			this.stimulusCommand = new ProcedureCommand(drive, "OSSTIM_biStimulus_ProcCmd", false);
			this.stimulusCommand.ExecuteStateChanged += this.StimulusCommand_ExecuteStateChanged;
			this.stimulusCommand.ExecuteCompleted += this.StimulusCommand_ExecuteCompleted;

			this.tuningModeCommand = new ProcedureCommand(drive, "ICONT_biIContTuningMode_ProcCmd", false);

			this.dataLoggerCommand = new ProcedureCommand(drive, "OSDL_biDataLog_ProcCmd");
			this.dataLoggerCommand.Timeout = 20000;
			this.dataLoggerCommand.ExecuteCompleted += this.DataLoggerCommand_ExecuteCompleted;


			// Only the first instance fills the cache. Later instances reuse whatever values
			// earlier pages left in it.
			if (CurrentControllerStepMode.configCache.Count == 0)
			{
				CurrentControllerStepMode.configCache.Add("ICONT_as32Idq_Cmd_Additive0", 0.4);
				CurrentControllerStepMode.configCache.Add("ICONT_as32Idq_Cmd_Additive1", 0.4);
				CurrentControllerStepMode.configCache.Add("OSSTIM_s32Stimulus_Amplitude", 0.3);
				CurrentControllerStepMode.configCache.Add("OSSTIM_u16Stimulus_Length", 2048);
				CurrentControllerStepMode.configCache.Add("ICONT_en16IContTuningMode_AxisSelect", "Qaxis");
			}

			this.Parameters.Add(new CategorizedParameter("ICONT_en16IContTuningMode_AxisSelect", "General") { DefaultValue = configCache["ICONT_en16IContTuningMode_AxisSelect"] });
			this.Parameters.Add(new CategorizedParameter("OSSTIM_s32Stimulus_Amplitude", "General", alias: "ICONT_as32Idq_Cmd_Additive") { DefaultValue = configCache["OSSTIM_s32Stimulus_Amplitude"] });
			this.Parameters.Add(new CategorizedParameter("ICONT_as32Idq_Cmd_Additive", "General", 0) { DefaultValue = configCache["ICONT_as32Idq_Cmd_Additive0"] });
			this.Parameters.Add(new CategorizedParameter("ICONT_as32Idq_Cmd_Additive", "General", 1) { DefaultValue = configCache["ICONT_as32Idq_Cmd_Additive1"] });
			this.Parameters.Add(new CategorizedParameter("OSSTIM_u16Stimulus_Length", "General") { DefaultValue = configCache["OSSTIM_u16Stimulus_Length"] });

			// The aliases tie each raw logger buffer to the current quantity it records.
			this.buffers = new Parameter[]
			{
				new Parameter("OSDL_au32Buffer_0", alias: "CMNT_as32Idq_Estim"),
				new Parameter("OSDL_au32Buffer_1", alias: "ICONT_as32Idq_Cmd"),
			};
		}

		#endregion Constructors

		#region Properties

		public override object Properties
		{
			get
			{
				// The collection and its change handlers are built once. Later reads only reapply
				// the additive-offset visibility through UpdateProperties.
				if (this.properties == null)
				{
					this.properties = base.Properties as DynamicPropertyCollection;

					// A new axis needs a different logger variable index, so the next capture must
					// reconfigure the logger. Raising PropertyChanged lets the grid refresh and
					// pick up the visibility swap made by UpdateProperties.
					this.properties["ICONT_en16IContTuningMode_AxisSelect"].AddValueChanged(
						this.properties,
						delegate(object sender, EventArgs e)
						{
							this.firstCapture = true;
							this.OnPropertyChanged("Properties");
						});

					foreach (string key in CurrentControllerStepMode.configCache.Keys)
					{
						// A local copy, so that each closure holds its own key rather than the
						// shared loop variable.
						string cacheKey = key;
						this.properties[cacheKey].AddValueChanged(
							this.properties,
							delegate(object s, EventArgs e)
							{
								CurrentControllerStepMode.configCache[cacheKey] = this.properties[cacheKey].GetValue(s);
							});
					}
				}

				this.UpdateProperties();

				return this.properties;
			}
		}

		public override bool CursorVisible
		{
			get
			{
				return this.cursorVisible;
			}
			set
			{
				this.cursorVisible = value;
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
				// Acts only on a real change. It requires both graphs to exist, so InitializeViews
				// must have run.
				if (this.pointsVisible != value)
				{
					// Points take each plot's line color so that markers and lines match.
					PointStyle pointStyle = value ? PointStyle.SolidDiamond : PointStyle.None;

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
				if (this.zoomMode != value)
				{
					XYGraph[] graphs = { this.liveGraph, this.captureGraph };
					foreach (XYGraph graph in graphs)
					{
						// For example, Horizontal sets ZoomX and clears ZoomY. Any value other
						// than All or Horizontal keeps only ZoomY.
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

		public override System.Collections.Generic.IEnumerable<string> VolatileParameters
		{
			get
			{
				// Built lazily on first read; the same array is returned on every later read.
				if (this.volatileParameters == null)
				{
					this.volatileParameters = new string[]
					{
						"ICONT_en16IContTuningMode_AxisSelect",
						"ICONT_as32Idq_Cmd_Additive",
						"OSSTIM_s32Stimulus_Amplitude",
						"OSSTIM_u16SamplePeriodFactor",
						"OSSTIM_biStimulus_ControlWord",
						"OSDL_biDataLog_ControlWord",
						"OSDL_u16Trigger_IDN",
						"OSDL_u16SamplePeriodFactor",
						"OSDL_u16PreTriggerSamples",
						"OSDL_s32Trigger_Value"
					};
				}

				return this.volatileParameters;
			}
		}

		private InductanceAxis SelectedAxis
		{
			get
			{
				if (this.properties != null)
				{
                    // Only the exact string "Daxis" selects D. Any other value, or a collection
                    // not yet built, yields Q.
                    return (string)this.properties["ICONT_en16IContTuningMode_AxisSelect"].GetValue(this.properties) == "Daxis" ? InductanceAxis.D : InductanceAxis.Q;
                }
				else
					return InductanceAxis.Q;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// The views are built only when none exist; later calls just reset the active view to the
		/// first one. View 0 is the live panel and view 1 the capture panel, and Capture and the
		/// zoom methods rely on that order.
		/// </summary>
		public void InitializeViews()
		{
			try
			{
				if (this.Views.Count() == 0)
				{
                    var xaxis1 = new NationalInstruments.UI.XAxis();
                    xaxis1.Caption = "Time [s]";
                    // Strip-chart mode lets the time axis scroll as IdqCmdMeasurement_Updated
                    // appends samples.
                    xaxis1.Mode = NationalInstruments.UI.AxisMode.StripChart;
                    var yaxis1 = new NationalInstruments.UI.YAxis();
                    yaxis1.Caption = "Current [A]";

					this.liveGraph = new ScatterGraph();
					this.liveGraph.Border = Border.None;
					this.liveGraph.UseColorGenerator = true;
					this.liveGraph.ZoomAnimation = false;
					this.liveGraph.InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.EditRange;
					this.liveGraph.InteractionModeDefault = GraphDefaultInteractionMode.PanX;

                    this.liveGraph.XAxes.Add(xaxis1);
                    this.liveGraph.YAxes.Add(yaxis1);
                    // Plot 0 is the estimated current and plot 1 the commanded current, matching
                    // the append order in IdqCmdMeasurement_Updated. HistoryCapacity caps how many
                    // points each plot keeps.
                    this.liveGraph.Plots.AddRange(
                        new NationalInstruments.UI.ScatterPlot[]
						{
                            new NationalInstruments.UI.ScatterPlot(xaxis1, yaxis1){HistoryCapacity = 240000},
                            new NationalInstruments.UI.ScatterPlot(xaxis1, yaxis1){HistoryCapacity = 240000}
                        });

					this.liveGraph.Dock = DockStyle.Fill;

					Legend liveLegend = new Legend { ItemLayoutMode = LegendItemLayoutMode.ByRow, ItemSize = new Size(24, 16) };
					liveLegend.Items.Add(new LegendItem(this.liveGraph.Plots[0], "Estimated Current"));
					liveLegend.Items.Add(new LegendItem(this.liveGraph.Plots[1], "Commanded Current"));
					liveLegend.Size = new Size(512, 25);
					liveLegend.Dock = DockStyle.Top;
					liveLegend.MouseClick += this.OnLegendMouseClick;

					Panel livePanel = new Panel();
					livePanel.Name = "Live";
					livePanel.Controls.Add(this.liveGraph);
					livePanel.Controls.Add(liveLegend);

					this.AddView(livePanel);


					var xaxis2 = new NationalInstruments.UI.XAxis();
                    xaxis2.Caption = "Time [s]";
                    var yaxis2 = new NationalInstruments.UI.YAxis();
                    yaxis2.Caption = "Current [A]";

                    this.captureGraph = new WaveformGraph();
					this.captureGraph.Border = Border.None;
					this.captureGraph.UseColorGenerator = true;
					this.captureGraph.ZoomAnimation = false;
					this.captureGraph.InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.EditRange;
					this.captureGraph.InteractionModeDefault = GraphDefaultInteractionMode.PanX;

					this.captureGraph.XAxes.Add(xaxis2);
					this.captureGraph.YAxes.Add(yaxis2);
					// Plot order matches the buffers array, so Capture can plot buffer i on plot
					// i.
					this.captureGraph.Plots.AddRange(
						new NationalInstruments.UI.WaveformPlot[]
						{
							new NationalInstruments.UI.WaveformPlot(xaxis2, yaxis2),
							new NationalInstruments.UI.WaveformPlot(xaxis2, yaxis2)
						});

					this.captureGraph.Dock = DockStyle.Fill;

					Legend captureLegend = new Legend { ItemLayoutMode = LegendItemLayoutMode.ByRow, ItemSize = new Size(24, 16) };
					captureLegend.Items.Add(new LegendItem(this.captureGraph.Plots[0], "Estimated Current"));
					captureLegend.Items.Add(new LegendItem(this.captureGraph.Plots[1], "Commanded Current"));
					captureLegend.Size = new Size(512, 25);
					captureLegend.Dock = DockStyle.Top;
					captureLegend.MouseClick += this.OnLegendMouseClick;

					Panel capturePanel = new Panel();
					capturePanel.Name = "Capture";
					capturePanel.Controls.Add(this.captureGraph);
					capturePanel.Controls.Add(captureLegend);

					this.AddView(capturePanel);
				}

				this.ActiveView = this.Views.FirstOrDefault();
			}
			catch (Exception e)
			{
				Slf.LoggerService.GetLogger().Debug(e, "Error initializing step graphs.");
				// Rethrows after logging so the caller still sees the failure.
				throw e;
			}
		}

		/// <summary>
		/// Setting firstCapture forces the logger to be reconfigured at the first capture after
		/// loading. With full write access the defaults are written; otherwise the current drive
		/// values are read. Progress reports 95 and then 100, unless cancellation is pending, in
		/// which case the work is marked cancelled.
		/// </summary>
		public override void Load(BackgroundWorker worker, DoWorkEventArgs e)
		{
			this.firstCapture = true;
			if (this.Drive.WriteAccess == DriveWriteAccess.Full)
			{
				this.WriteDefaults();
			}
			else
			{
				this.ReadParameters();
			}
			worker.ReportProgress(95);

			if (worker.CancellationPending)
			{
				e.Cancel = true;
			}
			else
				worker.ReportProgress(100);
		}

		public override void Activate()
		{
			this.InitializeViews();
		}

		public override void Deactivate()
		{
			// Both axes are deregistered because either one may have been registered by the last
			// Start.
			this.MeasurementService.Deregister(this.commandedCurrent0, this.Drive, this.IdqCmdMeasurement_Updated);
			this.MeasurementService.Deregister(this.estimatedCurrent0, this.Drive);

			this.MeasurementService.Deregister(this.commandedCurrent1, this.Drive, this.IdqCmdMeasurement_Updated);
			this.MeasurementService.Deregister(this.estimatedCurrent1, this.Drive);

			this.ActiveView = null;
		}

		/// <summary>
		/// Reads this.properties, so the Properties getter must have run first. For example,
		/// additive 0.4 plus amplitude 0.3 gives maxLoad 0.7, which is refused if either continuous
		/// current limit is 0.7 or less. The additive key follows the same axis choice as
		/// UpdateProperties.
		/// </summary>
		public override bool PromptStart()
		{
			double amplitude = (double)this.properties["OSSTIM_s32Stimulus_Amplitude"].GetValue(this.properties);
			string additiveKey = this.SelectedAxis == InductanceAxis.D ? "ICONT_as32Idq_Cmd_Additive0" : "ICONT_as32Idq_Cmd_Additive1";
			double additive = (double)this.properties[additiveKey].GetValue(this.properties);

			double maxLoad = Math.Abs(additive) + Math.Abs(amplitude);

			Parameter motorMaxCurrentContinuous = new Parameter("MCTH__s32Motor_IContinuous");
			Parameter amplifierMaxCurrentContinuous = new Parameter("MCTH__s32Amplifier_IContinuous");

			using (IParameterReader reader = this.Drive.CreateReader())
			{
				// If either limit cannot be read, the start is refused after showing a
				// communication error.
				if (!reader.Read(motorMaxCurrentContinuous, amplifierMaxCurrentContinuous))
				{
					MessageBox.Show(this.Owner, Resources.ErrorCommunicationFailedText, Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					return false;
				}

				if (maxLoad >= (double)motorMaxCurrentContinuous.Value || maxLoad >= (double)amplifierMaxCurrentContinuous.Value)
				{
					MessageBox.Show(this.Owner, Resources.WarningValuesExceedLimitsText, Resources.WarningValuesExceedLimitsTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return false;
				}
			}

			if (MessageBox.Show(this.Owner, Resources.WarningMotorMayMoveText, Resources.WarningMotorMayMoveTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Throws if the test is already running. Earlier registrations are removed first so the
		/// worker can register the selected axis afresh.
		/// </summary>
		public override void Start()
		{
			if (this.IsRunning)
			{
				throw new InvalidOperationException();
			}

			this.HasError = false;

			this.ActiveView = this.Views.FirstOrDefault();

			this.liveGraph.ResetZoomPan();
			this.liveGraph.ClearData();

			this.MeasurementService.Deregister(this.commandedCurrent0, this.Drive, this.IdqCmdMeasurement_Updated);
			this.MeasurementService.Deregister(this.estimatedCurrent0, this.Drive);

			this.MeasurementService.Deregister(this.commandedCurrent1, this.Drive, this.IdqCmdMeasurement_Updated);
			this.MeasurementService.Deregister(this.estimatedCurrent1, this.Drive);

			// Captured by the worker delegate and read only after ProgressBox.Show returns. It
			// becomes false only when the control word write, the tuning-mode command and the
			// drive enable all go through.
			bool error = true;

			DoWorkEventHandler action = delegate(object s, DoWorkEventArgs ev)
			{
				Parameter enableFlag = new Parameter("OSSTIM_biStimulus_ControlWord");

				if (this.SelectedAxis == InductanceAxis.D)
				{
					// The two control words share bits 0 and 2 and differ only in bit 5 for D
					// versus bit 4 for Q: 1+4+32 = 37 versus 1+4+16 = 21.
					enableFlag.Value = (double)(1 << 0 | 1 << 2 | 1 << 5);
					this.MeasurementService.Register(this.commandedCurrent0, this.Drive, this.IdqCmdMeasurement_Updated, SampleRate.Task1);
					this.MeasurementService.Register(this.estimatedCurrent0, this.Drive, SampleRate.Task1);
				}
				else
				{
					enableFlag.Value = (double)(1 << 0 | 1 << 2 | 1 << 4);
					this.MeasurementService.Register(this.commandedCurrent1, this.Drive, this.IdqCmdMeasurement_Updated, SampleRate.Task1);
					this.MeasurementService.Register(this.estimatedCurrent1, this.Drive, SampleRate.Task1);
				}

				using (IParameterWriter writer = this.Drive.CreateWriter())
				{
					if (writer.Write(enableFlag))
					{
						if (this.tuningModeCommand.Execute() == ExecuteResult.Success)
						{
							this.Drive.Enable();

							error = false;
						}
					}
				}
			};

			ProgressBox.Show(this.Owner, action);

			if (!error)
			{
				// IsRunning is not set here; it turns true only when the stimulus reports
				// Running.
				this.stimulusCommand.ExecuteAsync();
			}
			else
			{
				// With IsRunning still false, the handler takes its start-failure path: it
				// disables the drive, resets tuning mode, sets HasError and shows an error.
				this.StimulusCommand_ExecuteCompleted(this, null);
			}
		}

		public override void Stop()
		{
			// Only a running stimulus is reset. The drive is disabled in
			// StimulusCommand_ExecuteCompleted, not here.
			if (this.IsRunning)
			{
				this.stimulusCommand.Reset();
			}
		}

		public override void Capture()
		{
			// Buffers are cleared first so that any buffer not filled by this capture shows up as
			// null afterwards.
			foreach (Parameter buffer in this.buffers)
			{
				buffer.Value = null;
			}

			DoWorkEventHandler work = (s, ev) =>
			{
				if (this.firstCapture)
				{
					// The vars-list index selects element 0 for D and 1 for Q, matching the
					// indices of the measurement parameters.
					Parameter[] dataLoggerParameters = new Parameter[]
					{
						new Parameter("OSDL_biDataLog_ControlWord") { Value = 0 },
						new Parameter("OSDL_u16Trigger_IDN") { Value = 34051 },
						new Parameter("OSDL_u16SamplePeriodFactor") { Value = 1 },
						new Parameter("OSDL_u16PreTriggerSamples") { Value = 512 },
						new Parameter("OSDL_s32Trigger_Value") { Value = 257 },
						new Parameter("OSDL_u32Trigger_Mask") { Value = 0 },

						new Parameter("OSDL_au16DataLog_VarsList", 0) { Value = 33050 },
						new Parameter("OSDL_au16DataLog_VarsListIndex", 0) { Value = (SelectedAxis == InductanceAxis.D ? 0 : 1) },
						new Parameter("OSDL_au16DataLog_VarsList", 1) { Value = 33006 },
						new Parameter("OSDL_au16DataLog_VarsListIndex", 1) { Value = (SelectedAxis == InductanceAxis.D ? 0 : 1) },
					};

					using (IParameterWriter writer = this.Drive.CreateWriter())
					{
						// On a failed write the worker returns without triggering the logger.
						// firstCapture stays true so the next capture retries, and the null
						// buffers lead to the error box.
						if (!writer.TryWrite(dataLoggerParameters))
							return;
					}
					this.firstCapture = false;
				}

				// The logger starts asynchronously, and the worker then blocks until the
				// completion handler sets captureComplete.
				this.dataLoggerCommand.ExecuteAsync();
				captureComplete.WaitOne();
			};

			ProgressBox.Show(this.Owner, work);

			if (this.buffers.Any(x => x.Value == null))
			{
				MessageBox.Show(this.Owner, Resources.ErrorFailedToCaptureDataText, Resources.ErrorFailedToCaptureDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			else
			{
				double captureLength = 1.0;
				// The sample spacing is 1.0 times the Task0 period in seconds. For a period of
				// 0.0001 s, for instance, sample 2048 plots at 0.2048 s.
				double delta = captureLength * SampleRate.Task0.Seconds;

				for (int i = 0; i < this.buffers.Length; i++)
				{
					this.captureGraph.Plots[i].PlotY((double[])this.buffers[i].Value, 0.0, delta);
				}

				// Switches to the capture panel (view 1) and sets HasData only when both buffers
				// were filled.
				this.ActiveView = this.Views.ElementAt(1);
				this.HasData = true;
			}
		}

		public override void Save()
		{
			FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
			folderBrowser.Description = Resources.LabelSelectCaptureFolder;

			if (folderBrowser.ShowDialog(this.Owner) == DialogResult.OK)
			{
				// Both files share a prefix built from the chosen folder and the local time in
				// yyMMdd_HHmmss form, so one capture's files sort together.
				string timestamp = Path.Combine(folderBrowser.SelectedPath, DateTime.Now.ToString("yyMMdd_HHmmss"));

				double captureLength = 1.0;
				// Same spacing as in Capture, so the saved time base matches the plotted one.
				double delta = captureLength * SampleRate.Task0.Seconds;
				SaveBuffer((double[])this.buffers[0].Value, delta, timestamp + "_estimated_current.dat");
				SaveBuffer((double[])this.buffers[1].Value, delta, timestamp + "_commanded_current.dat");
			}
		}

		public override void ZoomIn()
		{
			// Any view other than view 0 is treated as the capture view. 1.2 zooms in and
			// ZoomOut's 0.8 zooms out.
			if (this.ActiveView == this.Views.ElementAt(0))
			{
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

		#endregion Methods

		/// <summary>
		/// The stimulus sample period factor of 64 is written first. If that write fails, false is
		/// returned without calling the base defaults.
		/// </summary>
		public override bool WriteDefaults()
		{
			using (IParameterWriter writer = this.Drive.CreateWriter())
			{
				if (!writer.Write(new Parameter("OSSTIM_u16SamplePeriodFactor"), 64.0))
				{
					return false;
				}
			}

			return base.WriteDefaults();
		}

		#region Private Methods

		/// <summary>
		/// Only the additive offset for the selected axis is browsable: index 0 for D and index 1
		/// for Q, the same choice PromptStart uses when checking limits.
		/// </summary>
		private void UpdateProperties()
		{
			if (this.properties != null)
			{
				if (this.SelectedAxis == InductanceAxis.D)
				{
					this.properties["ICONT_as32Idq_Cmd_Additive0"].Attributes.Add(new BrowsableAttribute(true), true);
					this.properties["ICONT_as32Idq_Cmd_Additive1"].Attributes.Add(new BrowsableAttribute(false), true);
				}
				else
				{
					this.properties["ICONT_as32Idq_Cmd_Additive0"].Attributes.Add(new BrowsableAttribute(false), true);
					this.properties["ICONT_as32Idq_Cmd_Additive1"].Attributes.Add(new BrowsableAttribute(true), true);
				}
			}
		}

		private void StimulusCommand_ExecuteStateChanged(object sender, ExecuteStateChangedEventArgs e)
		{
			// This is the only place IsRunning becomes true, so Start's caller sees it only once
			// the drive reports that the stimulus is running.
			if (e.State == ExecuteState.Running)
			{
				this.IsRunning = true;
			}
		}

		/// <summary>
		/// Completion event for stimulus signal generation command
		/// </summary>
		private void StimulusCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
		{
			// IsRunning tells a normal end apart from a failed start, since Start calls this
			// handler with null arguments before IsRunning was ever set. Both paths disable the
			// drive and reset tuning mode.
			if (this.IsRunning)
			{
				this.IsRunning = false;
				this.Drive.Disable();
				this.tuningModeCommand.Reset();
			}
			else // Error has occurred at startup
			{
				this.Drive.Disable();
				this.tuningModeCommand.Reset();

				this.HasError = true;

				MessageBox.Show(this.Owner, "Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Completion event for data logger command
		/// </summary>
		private void DataLoggerCommand_ExecuteCompleted(object sender, ExecuteCompletedEventArgs e)
		{
			// On success the buffers are read on a thread-pool thread so this handler returns at
			// once. Read errors are logged, and captureComplete is set either way so the Capture
			// worker's wait ends.
			if (e.Result == ExecuteResult.Success)
			{
                //ncrunch: no coverage start
                WaitCallback callback = s =>
                {
                    try
                    {
                        using (IParameterReader reader = this.Drive.CreateReader())
                        {
                            foreach (Parameter buffer in this.buffers)
                            {
                                reader.Read(buffer);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Slf.LoggerService.GetLogger().Error(ex, "An error occurred whilst capturing step response");
                    }

                    // Signal completion
                    captureComplete.Set();
                };

                ThreadPool.QueueUserWorkItem(callback);
                //ncrunch: no coverage end
            }
			else
			{
				// Signal completion
				captureComplete.Set();
			}
		}

		/// <summary>
		/// Raised for the commanded-current registration only. It fetches both sample sets for the
		/// selected axis and appends them on the UI thread through Invoke, because the graph may
		/// only be touched from there.
		/// </summary>
		private void IdqCmdMeasurement_Updated(object sender, EventArgs e)
		{
			IEnumerable<MeasurementSample> estimatedMeasurementSamples;
			IEnumerable<MeasurementSample> commandedMeasurementSamples;

			if (this.SelectedAxis == InductanceAxis.D)
			{
				estimatedMeasurementSamples = this.MeasurementService.GetSamples(this.estimatedCurrent0, this.Drive);
				commandedMeasurementSamples = this.MeasurementService.GetSamples(this.commandedCurrent0, this.Drive);
			}
			else
			{
				estimatedMeasurementSamples = this.MeasurementService.GetSamples(this.estimatedCurrent1, this.Drive);
				commandedMeasurementSamples = this.MeasurementService.GetSamples(this.commandedCurrent1, this.Drive);
			}

			//ncrunch: no coverage start
			this.liveGraph.Invoke(new Action(
				() =>
				{
					// Timestamp times 1e-7 gives seconds on the time axis, so a timestamp of
					// 10,000,000 plots at 1.0 s.
					this.liveGraph.Plots[0].PlotXYAppend(estimatedMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(), estimatedMeasurementSamples.Select(x => x.Value).ToArray());
					this.liveGraph.Plots[1].PlotXYAppend(commandedMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(), commandedMeasurementSamples.Select(x => x.Value).ToArray());
				}));
            //ncrunch: no coverage end   
		}

		#endregion Private Methods
	}
}
