/*
 * Plots real-time measurement items on a National Instruments scatter graph, giving each added
 * item its own plot and Y axis; items arrive by drag and drop or from saved state. Two graph
 * cursors can be shown singly or as a pair. Moving cursor 0 passes its X position to every signal
 * item, and when the global cursor is on, the other windows copy the cursor positions through
 * static events and a static position array. Toolbar clicks set the zoom mode, the cursor mode and
 * autoscaling, then refresh the button states and cursor settings. StoreState writes the signals,
 * plots and axes to XML. LoadState looks the signals up again in the measurement service, re-adds
 * them and reapplies the plot and axis settings, shifting indices when some signals are not found.
 */
#region

using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BelbeZa.MotionBench.Advanced.Presentation.Controls;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using LORREVEX.RT;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

#endregion

namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
	/// <summary>
	/// MEF creates a separate instance for each import because of the non-shared policy. The static
	/// cursor members below are the only state those instances share.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class GraphWindow : BaseWindow
	{
		#region Global Measurement Cursor

		/// <summary>
		/// Supplies LegacyMeasurements, which LoadState searches to find saved signals again.
		/// </summary>
		private readonly IMeasurementService measurementService;

		/// <summary>
		/// X positions of cursor 0 and cursor 1, shared by every GraphWindow. AfterCursorMoved
		/// writes them and HandleGlobalMeasurementCursorChanged copies them into the other windows'
		/// cursors.
		/// </summary>
		static readonly double[] globalCursorPositions = new double[2];

		/// <summary>
		/// Every window subscribes to both static events in InitCursorEventhandlers and
		/// unsubscribes in Dispose.
		/// </summary>
		public static event EventHandler GlobalMeasurementCursor_EnabledChanged;
		/// <summary>
		/// The window whose cursor moved raises this with itself as sender, so each receiver can
		/// ignore its own change.
		/// </summary>
		public static event EventHandler GlobalMeasurementCursorChanged;

		/// <summary>
		/// AddMeasurementItem appends to this list in the same call that adds the plot, so item n
		/// matches axGraph.Plots[n]. SetUpPlot relies on that match.
		/// </summary>
		private RTUIGraphSignalList rtUIGraphSignalList;

		public RTUIGraphSignalList GraphSignalList
		{
			get { return this.rtUIGraphSignalList; }
		}

		/// <summary>
		/// Y axis wrappers, one for each added signal item, appended together with the graph's own
		/// Y axes.
		/// </summary>
		private RTUIGraphAxisList rtUIGraphYAxisList;

		public RTUIGraphAxisList GraphAxisList
		{
			get { return this.rtUIGraphYAxisList; }
		}

		/// <summary>
		/// InitializeComponent must run first, because every later step uses controls it creates.
		/// The designer's sample plot and Y axis are cleared at the end, so Plots and YAxes hold
		/// only measurement items and stay aligned with the two lists. The designer's X axis is
		/// kept.
		/// </summary>
		[ImportingConstructor]
		public GraphWindow(IMeasurementService measurementService)
		{
			this.measurementService = measurementService;
			InitializeComponent();
			// Both tool strips go in the first row of the panel: Mono's tool strip panel lays out
			// rows side by side only, and would leave the strip placed in a second row unseen.
			toolStrip1.Top = 0;

			// The property editors on the instrument strip edit the graph's Plots and YAxes
			// collections, named by property.
			toolStripPropertyEditor_Graph.Source = new PropertyEditorSource(axGraph, "Plots");
			toolStripPropertyEditor_Axes.Source = new PropertyEditorSource(axGraph, "YAxes");

			InitCursorEventhandlers();

			rtUIGraphSignalList = new RTUIGraphSignalList();
			rtUIGraphYAxisList = new RTUIGraphAxisList();
			rtUIGraphSignalList.ListChanged += HandleSignalListChanged;

			customLegend1.ParentGraphForm = this;
			// Cursor 0 gets two handlers: this one feeds CurrentX to the signal items, and the one
			// from InitCursorEventhandlers shares positions with other windows.
			this.axGraph.Cursors[0].AfterMove += GraphWindow_AfterMove;

			Update_graph_cursor_settings();
			UpdateGraphToolstrip();
			// Replaces the designer's interaction mode with the field defaults: zoom on X only,
			// pan on both axes, plus cursor dragging, caption dragging and range editing.
			this.axGraph.InteractionMode = graphInteractionModeZoom | graphInteractionModePan | graphInteractionModeOther;

			this.axGraph.Plots.Clear();
			this.axGraph.YAxes.Clear();
		}

		private bool singleCursor;

		/// <summary>
		/// Acts only on a real change. For each signal item it first reloads CurrentX from cursor
		/// 0, which refreshes the current data point of every item, and then sets that item's
		/// single-cursor flag. An exception while reading the cursor is swallowed, and the flag is
		/// still set.
		/// </summary>
		public bool SingleCursor
		{
			get { return singleCursor; }
			set
			{
				if (singleCursor != value)
				{
					singleCursor = value;
					foreach (RTUIGraphSignalListItem listItem in rtUIGraphSignalList)
					{
						try
						{
							CurrentX = this.axGraph.Cursors[0].XPosition;
						}
						catch
						{
						}
						finally
						{
						}
						listItem.RtMeasurementItem.SingleCursor = singleCursor;
					}
				}
			}
		}


		double singleCursorX = 0;

		/// <summary>
		/// Stores the X value and asks every signal item for its data point at that X. An item that
		/// throws is skipped, and the remaining items are still updated.
		/// </summary>
		public double CurrentX
		{
			get { return singleCursorX; }
			set
			{
				singleCursorX = value;

				foreach (RTUIGraphSignalListItem listItem in rtUIGraphSignalList)
				{
					try
					{
						listItem.UpdateCurrentDataPoint(singleCursorX);
					}
					catch
					{
					}
					finally
					{
					}
				}
			}
		}


		/// <summary>
		/// Wired to cursor 0 only. The sender is cast to XYCursor, so this handler must only be
		/// attached to XYCursor events.
		/// </summary>
		public void GraphWindow_AfterMove(object sender, AfterMoveXYCursorEventArgs e)
		{
			var xyCursor = sender as XYCursor;
			CurrentX = xyCursor.XPosition;
		}

		/// <summary>
		/// Sets each plot's Y axis mode to AutoScaleVisibleLoose and then restores the previous
		/// mode, so afterwards the axis keeps the mode it had before. An axis shared by several
		/// plots goes through this once for each plot.
		/// </summary>
		public void AutoScaleNow()
		{
			foreach (ScatterPlot plot in this.axGraph.Plots)
			{
				AxisMode tempMode = plot.YAxis.Mode;

				plot.YAxis.Mode = AxisMode.AutoScaleVisibleLoose;
				plot.YAxis.Mode = tempMode;
			}
		}

		public void HandleSignalListChanged(object sender, ListChangedEventArgs evArgs)
		{
			switch (evArgs.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					break;
				default:
					break;
			}
		}

		#endregion

		#region Graphical 'cursor lock' measurement cursors over all measurement plots i.e. cursor in time
		private LORREVEX_RTGraph_CursorMode cursorMode;

		/// <summary>
		/// Setting Single turns SingleCursor on; any other value, Dual included, turns it off. The
		/// setter leaves cursor visibility and the toolbar unchanged. The click handler updates
		/// both afterwards.
		/// </summary>
		public LORREVEX_RTGraph_CursorMode CursorMode
		{
			get
			{
				return cursorMode;
			}
			set
			{
				cursorMode = value;
				switch (cursorMode)
				{
					case LORREVEX_RTGraph_CursorMode.Single:
						SingleCursor = true;
						break;
					default:
						SingleCursor = false;
						break;
				}

			}
		}

		/// <summary>
		/// When an item with the same Name and IndexString is already plotted, the new list item
		/// gets that item's colour, so one signal keeps one colour; otherwise null is passed.
		/// Nothing stops the same item being added twice, which creates a second plot and Y axis.
		/// </summary>
		public void AddMeasurementItem(LORREVEX_RTMeasurementItem nodeSource)
		{

			//Take the colour of any existint vertical plot... THIS COULD GO WRONG!
			Color? existingColour = null;
			foreach (RTUIGraphSignalListItem rtUIGraphSignalListItem in this.rtUIGraphSignalList)
			{
				if (rtUIGraphSignalListItem.RtMeasurementItem.Name == nodeSource.Name &&
					rtUIGraphSignalListItem.RtMeasurementItem.IndexString == nodeSource.IndexString)
				{
					existingColour = rtUIGraphSignalListItem.RtMeasurementItem.Colour;
					break;
				}
			}

			RTUIGraphSignalListItem newListItem = new RTUIGraphSignalListItem(nodeSource, existingColour);
			// These four adds keep the axis wrappers, graph Y axes, graph plots and signal list
			// the same length and in the same order. The signal list is updated last, after the
			// graph already holds the plot.
			this.rtUIGraphYAxisList.Add(newListItem.YAxis);
			this.axGraph.YAxes.Add(newListItem.YAxis.NiYAxis);
			this.axGraph.Plots.Add(newListItem.NiPlot);
			this.rtUIGraphSignalList.Add(newListItem);
		}

		private void AxCWGraph1_DblClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Also sets e.Effect as a side effect. Form_DragOver uses only that effect and ignores the
		/// return value.
		/// </summary>
		public static bool DragDroppable(DragEventArgs e)
		{
			// Only a dragged LORREVEX_RTMeasurementItem is accepted, and it is copied. Anything else
			// gets no drop effect.
			if ((LORREVEX_RTMeasurementItem)e.Data.GetData(typeof(LORREVEX_RTMeasurementItem)) != null)
			{
				e.Effect = DragDropEffects.Copy;
				return true;
			}
			else
			{
				e.Effect = DragDropEffects.None;
				return false;
			}
		}

		private void Form_DragOver(object sender, DragEventArgs e)
		{
			DragDroppable(e);
		}

		/// <summary>
		/// Reads the dropped measurement item and plots it. It relies on DragOver having allowed
		/// Copy only for measurement items.
		/// </summary>
		public void Form_DragDrop(object sender, DragEventArgs e)
		{
			{
				LORREVEX_RTMeasurementItem nodeSource = (LORREVEX_RTMeasurementItem)e.Data.GetData(typeof(LORREVEX_RTMeasurementItem));
				AddMeasurementItem(nodeSource);
			}
		}

		/// <summary>
		/// Static, so a toggle in any window applies to all of them. The enabled event fires only
		/// when the value really changes, with null sender and null arguments.
		/// </summary>
		public static bool GlobalMeasurementCursor_Enabled
		{
			get => globalMeasurementCursorEnabled;
			set
			{
				bool wasEnabled = globalMeasurementCursorEnabled;
				globalMeasurementCursorEnabled = value;
				if (globalMeasurementCursorEnabled != wasEnabled)
				{
					if (GlobalMeasurementCursor_EnabledChanged != null)
						GlobalMeasurementCursor_EnabledChanged(null, null);
				}
			}
		}

		/// <summary>
		/// Shared by all GraphWindow instances; starts disabled.
		/// </summary>
		static bool globalMeasurementCursorEnabled = false;

		/// <summary>
		/// Hooks both cursors to the shared-position logic and subscribes this window to the two
		/// static events. The static subscriptions hold a reference to the window until Dispose
		/// removes them.
		/// </summary>
		private void InitCursorEventhandlers()
		{
			this.axGraph.Cursors[0].AfterMove += AfterCursorMoved;
			this.axGraph.Cursors[1].AfterMove += AfterCursorMoved;
			GlobalMeasurementCursorChanged += HandleGlobalMeasurementCursorChanged;
			GlobalMeasurementCursor_EnabledChanged += HandleGlobalMeasurementCursor_EnabledChanged;
		}

		/// <summary>
		/// Keeps this window's Global Cursor button in step when any window toggles the setting.
		/// </summary>
		private void HandleGlobalMeasurementCursor_EnabledChanged(object sender, EventArgs e)
		{
			toolStripButton_GlobalCursor.Checked = GlobalMeasurementCursor_Enabled;
		}

		/// <summary>
		/// True only while this window is copying the shared positions into its own cursors.
		/// </summary>
		private bool applyingGlobalCursor;

		/// <summary>
		/// The window that raised the event is skipped, because its cursors already hold these
		/// values.
		/// </summary>
		private void HandleGlobalMeasurementCursorChanged(object sender, EventArgs e)
		{
			if (sender == this)
			{
				return;
			}

			// Setting XPosition here can raise AfterMove, which calls AfterCursorMoved. That call
			// ignores these moves, so the shared positions are kept and the event is not raised
			// again.
			applyingGlobalCursor = true;
			try
			{
				// Both cursors are set whatever the cursor mode, even when one or both are hidden.
				this.axGraph.Cursors[0].XPosition = globalCursorPositions[0];
				this.axGraph.Cursors[1].XPosition = globalCursorPositions[1];
			}
			finally
			{
				applyingGlobalCursor = false;
			}
		}

		/// <summary>
		/// Records both cursor positions in the static array on every move that does not come from
		/// another window, even while sharing is off, but raises the event only when sharing is on.
		/// Example: with sharing on, dragging cursor 1 of window A to 5.0 stores [x0, 5.0] and
		/// raises the event with A as sender; every other window then sets its cursors to x0 and
		/// 5.0.
		/// </summary>
		private void AfterCursorMoved(object sender, EventArgs e)
		{
			if (applyingGlobalCursor)
			{
				return;
			}
			globalCursorPositions[0] = this.axGraph.Cursors[0].XPosition;
			globalCursorPositions[1] = this.axGraph.Cursors[1].XPosition;
			if (GlobalMeasurementCursor_Enabled)
			{
				if (GlobalMeasurementCursorChanged != null)
				{
					GlobalMeasurementCursorChanged(this, null);
				}
			}
		}

		#endregion

		#region Actions performed when user wishes to configure graph

		/// <summary>
		/// InteractionMode is built from these three parts. The zoom part comes from the toolbar,
		/// the pan part is reset to both axes on every click, and the other flags never change.
		/// </summary>
		GraphInteractionModes graphInteractionModePan = GraphInteractionModes.PanY | GraphInteractionModes.PanX;
		GraphInteractionModes graphInteractionModeZoom = GraphInteractionModes.ZoomX;
		GraphInteractionModes graphInteractionModeOther = GraphInteractionModes.DragCursor | GraphInteractionModes.DragAnnotationCaption | GraphInteractionModes.EditRange;

		/// <summary>
		/// Shared click handler for most toolbar buttons, which it tells apart by sender. Single
		/// and Dual each toggle: clicking the active mode returns to None, clicking the other one
		/// switches to it. Auto Fit and Reset Axes both run AutoScaleNow. After any of these
		/// clicks, InteractionMode is rebuilt and the button states and cursor settings are
		/// refreshed.
		/// </summary>
		private void ToolStripButton_SetGraphProperty_Click(object sender, EventArgs e)
		{
			if (sender == toolStripButton_ZoomXY)
			{
				graphInteractionModeZoom = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY;
			}
			else if (sender == toolStripButton_ZoomX)
			{
				graphInteractionModeZoom = GraphInteractionModes.ZoomX;
			}
			else if (sender == toolStripButton_ZoomY)
			{
				graphInteractionModeZoom = GraphInteractionModes.ZoomY;
			}
			else if (sender == toolStripButton_AutoFixNow)
			{
				AutoScaleNow();
			}
			else if (sender == toolStripButton_ResetAxes)
			{
				AutoScaleNow();
			}
			else if (sender == toolStripButton_GlobalCursor)
			{
				// Changing the static setting raises the enabled event, which updates this button
				// in every window.
				GlobalMeasurementCursor_Enabled = !GlobalMeasurementCursor_Enabled;
			}
			else if (sender == toolStripButton_CursorMode_Single)
			{
				if (CursorMode == LORREVEX_RTGraph_CursorMode.Single)
				{
					CursorMode = LORREVEX_RTGraph_CursorMode.None;
				}
				else
				{
					CursorMode = LORREVEX_RTGraph_CursorMode.Single;
				}
			}
			else if (sender == toolStripButton_CursorMode_Dual)
			{
				if (CursorMode == LORREVEX_RTGraph_CursorMode.Dual)
				{
					CursorMode = LORREVEX_RTGraph_CursorMode.None;
				}
				else
				{
					CursorMode = LORREVEX_RTGraph_CursorMode.Dual;
				}
			}

			graphInteractionModePan = GraphInteractionModes.PanY | GraphInteractionModes.PanX;
			this.axGraph.InteractionMode = graphInteractionModeZoom | graphInteractionModePan | graphInteractionModeOther;

			UpdateGraphToolstrip();
			Update_graph_cursor_settings();
		}

		/// <summary>
		/// Sets each check mark from the current state rather than flipping it, so the buttons
		/// match however that state was reached. The zoom checks test for exact equality, so
		/// exactly one of them is checked for each of the three values the click handler sets.
		/// </summary>
		private void UpdateGraphToolstrip()
		{
			toolStripButton_ZoomXY.Checked = graphInteractionModeZoom == (GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY);
			toolStripButton_ZoomX.Checked = graphInteractionModeZoom == GraphInteractionModes.ZoomX;
			toolStripButton_ZoomY.Checked = graphInteractionModeZoom == GraphInteractionModes.ZoomY;

			//Same with global mmt curs...
			toolStripButton_GlobalCursor.Checked = globalMeasurementCursorEnabled;

			//...and single, dual and deactivate from CursorMode
			switch (CursorMode)
			{
				case LORREVEX_RTGraph_CursorMode.Single:
					toolStripButton_CursorMode_Single.Checked = true;
					toolStripButton_CursorMode_Dual.Checked = false;
					break;
				case LORREVEX_RTGraph_CursorMode.Dual:
					toolStripButton_CursorMode_Single.Checked = false;
					toolStripButton_CursorMode_Dual.Checked = true;
					break;
				default:
					toolStripButton_CursorMode_Single.Checked = false;
					toolStripButton_CursorMode_Dual.Checked = false;
					break;
			}
		}

		/// <summary>
		/// Binds both cursors to the first plot with nearest-point snapping, but only when plots
		/// exist and cursor 0 is not already on plot 0, so repeated calls leave existing bindings
		/// alone. It then shows cursor 0 for Single, both cursors for Dual and neither otherwise.
		/// </summary>
		private void Update_graph_cursor_settings()
		{
			//new graph cursor configuration (Grid Cursors Architecture change)
			if (this.axGraph.Plots.Count > 0)
			{
				if (this.axGraph.Cursors[0].Plot != this.axGraph.Plots[(0)])
				{
					this.axGraph.Cursors[0].Plot = this.axGraph.Plots[(0)];
					this.axGraph.Cursors[1].Plot = this.axGraph.Plots[(0)];
					this.axGraph.Cursors[0].SnapMode = CursorSnapMode.NearestPoint;
					this.axGraph.Cursors[1].SnapMode = CursorSnapMode.NearestPoint;
				}
			}
			switch (CursorMode)
			{
				case LORREVEX_RTGraph_CursorMode.Single:
					this.axGraph.Cursors[0].Visible = true;
					this.axGraph.Cursors[1].Visible = false;
					break;
				case LORREVEX_RTGraph_CursorMode.Dual:
					this.axGraph.Cursors[0].Visible = true;
					this.axGraph.Cursors[1].Visible = true;
					break;
				default:
					this.axGraph.Cursors[0].Visible = false;
					this.axGraph.Cursors[1].Visible = false;
					break;
			}
		}

		#endregion

		#region Store and Load State

		/// <summary>
		/// Appends four child elements in order: signalList, plots, xAxes and yAxes. Signals are
		/// identified by name, device name and IndexX, which LoadState matches against the
		/// measurement service. A plot's axes are stored as positions in the graph's axis
		/// collections, with 0 written when no axis matches by reference.
		/// </summary>
		public override void StoreState(XmlNode thisNode)
		{
			base.StoreState(thisNode);

			//Store signals in list
			XmlElement childList = thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("signalList")) as XmlElement;
			foreach (RTUIGraphSignalListItem listItem in rtUIGraphSignalList)
			{
				XmlElement child = childList.AppendChild(thisNode.OwnerDocument.CreateElement("signal")) as XmlElement;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("name")).Value = listItem.RtMeasurementItem.Name;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("device")).Value = listItem.RtMeasurementItem.rtCharacteristic.rtDevice.Name;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("index")).Value = listItem.RtMeasurementItem.IndexX.ToString();
			};

			//Store the plots
			childList = thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("plots")) as XmlElement;
			for (int ctr = 0; ctr < this.axGraph.Plots.Count; ++ctr)
			{
				XmlElement child = childList.AppendChild(thisNode.OwnerDocument.CreateElement("plot")) as XmlElement;
				int index = 0;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("plotIndex")).Value
					= ctr.ToString();
				for (int ix = 0; ix < this.axGraph.XAxes.Count; ++ix)
				{
					if (this.axGraph.XAxes[ix] == this.axGraph.Plots[ctr].XAxis)
					{
						index = ix;
						break;
					}
				}
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("assignedXAxisIndex")).Value = index.ToString();
				index = 0;
				for (int ix = 0; ix < this.axGraph.YAxes.Count; ++ix)
				{
					if (this.axGraph.YAxes[ix] == this.axGraph.Plots[ctr].YAxis)
					{
						index = ix;
						break;
					}
				}
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("assignedYAxisIndex")).Value = index.ToString();
				// Axis modes are written as integers and cast back in SetUpPlot. Booleans are
				// written through ToString, which bool.Parse reads back.
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("xAxisMode")).Value
					= ((int)this.axGraph.Plots[ctr].XAxis.Mode).ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("yAxisMode")).Value
					= ((int)this.axGraph.Plots[ctr].YAxis.Mode).ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("xAxisVisible")).Value 
					= this.axGraph.Plots[ctr].XAxis.Visible.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("yAxisVisible")).Value
					= this.axGraph.Plots[ctr].YAxis.Visible.ToString();
				// Colours are saved by Color.Name. A colour that has no known name is saved as its
				// hex name, which ColorFromStoredName turns back into the same colour.
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("lineColor")).Value
					= this.axGraph.Plots[ctr].LineColor.Name.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("pointColor")).Value =
					this.axGraph.Plots[ctr].PointColor.Name.ToString();
				// SetUpPlot compares this text with the names in its switch. Any other text loads
				// back as PointStyle.None.
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("pointStyle")).Value =
					this.axGraph.Plots[ctr].PointStyle.ToString();
			}

			//Store the XAxes
			childList = thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("xAxes")) as XmlElement;
			for (int ctr = 0; ctr < this.axGraph.XAxes.Count; ++ctr)
			{
				XmlElement child = childList.AppendChild(thisNode.OwnerDocument.CreateElement("xAxis")) as XmlElement;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("xAxisIndex")).Value
					= ctr.ToString();
				// Range values are formatted in the current culture, and SetUpXAxes and SetUpYAxes
				// read them with double.Parse in the current culture too.
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("rangeMinimum")).Value
					= this.axGraph.XAxes[ctr].Range.Minimum.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("rangeMaximum")).Value
					= this.axGraph.XAxes[ctr].Range.Maximum.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("xAxisVisible")).Value
					= this.axGraph.XAxes[ctr].Visible.ToString();
			}

			//Store the YAxes
			childList = thisNode.AppendChild(thisNode.OwnerDocument.CreateElement("yAxes")) as XmlElement;
			for (int ctr = 0; ctr < this.axGraph.YAxes.Count; ++ctr)
			{
				XmlElement child = childList.AppendChild(thisNode.OwnerDocument.CreateElement("yAxis")) as XmlElement;
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("yAxisIndex")).Value
					= ctr.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("rangeMinimum")).Value
					= this.axGraph.YAxes[ctr].Range.Minimum.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("rangeMaximum")).Value
					= this.axGraph.YAxes[ctr].Range.Maximum.ToString();
				child.Attributes.Append(thisNode.OwnerDocument.CreateAttribute("yAxisVisible")).Value
					= this.axGraph.YAxes[ctr].Visible.ToString();
			}
		}

		/// <summary>
		/// Applies one saved plot element to axGraph.Plots[plotIndex]: links the plot to the given
		/// X and Y axes, sets the mode and visibility of those axes, and sets the colours and point
		/// style. The line colour goes to the measurement item of the matching signal, not to the
		/// plot, so plotIndex must also be valid in the signal list. A missing attribute reads as
		/// an empty string, and the Parse calls throw on it.
		/// </summary>
		void SetUpPlot(int plotIndex, int assignedXAxisIndex, int assignedYAxisIndex, XmlElement childNode)
		{
			int axisScaleMode = 0;
			int axisScaleMode2 = 0;
			bool axisVisible = true;
			bool axis2Visible = true;
			string lineColor = string.Empty;
			string pointColor = string.Empty;
			string pointStyle = string.Empty;
			PointStyle pointStyleType = PointStyle.None;

			this.axGraph.Plots[plotIndex].XAxis = this.axGraph.XAxes[assignedXAxisIndex];
			this.axGraph.Plots[plotIndex].YAxis = this.axGraph.YAxes[assignedYAxisIndex];
			axisScaleMode = int.Parse(childNode.GetAttribute("xAxisMode"));
			this.axGraph.Plots[plotIndex].XAxis.Mode = (AxisMode)axisScaleMode;
			axisScaleMode2 = int.Parse(childNode.GetAttribute("yAxisMode"));
			this.axGraph.Plots[plotIndex].YAxis.Mode = (AxisMode)axisScaleMode2;
			axisVisible = bool.Parse(childNode.GetAttribute("xAxisVisible"));
			this.axGraph.Plots[plotIndex].XAxis.Visible = axisVisible;
			axis2Visible = bool.Parse(childNode.GetAttribute("yAxisVisible"));
			this.axGraph.Plots[plotIndex].YAxis.Visible = axis2Visible;
			lineColor = childNode.GetAttribute("lineColor");
			this.rtUIGraphSignalList[plotIndex].RtMeasurementItem.Colour = ColorFromStoredName(lineColor);
			pointColor = childNode.GetAttribute("pointColor");
			this.axGraph.Plots[plotIndex].PointColor = ColorFromStoredName(pointColor);
			pointStyle = childNode.GetAttribute("pointStyle");
			// Unknown or empty names fall back to None.
			switch (pointStyle)
			{
				case "None":
					pointStyleType = PointStyle.None;
					break;
				case "Cross":
					pointStyleType = PointStyle.Cross;
					break;
				case "EmptyCircle":
					pointStyleType = PointStyle.EmptyCircle;
					break;
				case "EmptyDiamond":
					pointStyleType = PointStyle.EmptyDiamond;
					break;
				case "EmptySquare":
					pointStyleType = PointStyle.EmptySquare;
					break;
				case "EmptyTriangleDown":
					pointStyleType = PointStyle.EmptyTriangleDown;
					break;
				case "EmptyTriangleLeft":
					pointStyleType = PointStyle.EmptyTriangleLeft;
					break;
				case "EmptyTriangleRight":
					pointStyleType = PointStyle.EmptyTriangleRight;
					break;
				case "EmptyTriangleUp":
					pointStyleType = PointStyle.EmptyTriangleUp;
					break;
				case "Plus":
					pointStyleType = PointStyle.Plus;
					break;
				case "SolidCircle":
					pointStyleType = PointStyle.SolidCircle;
					break;
				case "SolidDiamond":
					pointStyleType = PointStyle.SolidDiamond;
					break;
				case "SolidSquare":
					pointStyleType = PointStyle.SolidSquare;
					break;
				case "SolidTriangleDown":
					pointStyleType = PointStyle.SolidTriangleDown;
					break;
				case "SolidTriangleLeft":
					pointStyleType = PointStyle.SolidTriangleLeft;
					break;
				case "SolidTriangleRight":
					pointStyleType = PointStyle.SolidTriangleRight;
					break;
				case "SolidTriangleUp":
					pointStyleType = PointStyle.SolidTriangleUp;
					break;
				default:
					pointStyleType = PointStyle.None;
					break;
			}
			this.axGraph.Plots[plotIndex].PointStyle = pointStyleType;
		}

		/// <summary>
		/// Color.FromName returns a colour that is not a known colour when it does not recognise
		/// the name, and the text is then tried as hexadecimal ARGB. Example: "ff0080c0" parses to
		/// the int 0xFF0080C0, negative as a signed value, which HexNumber parsing accepts; the
		/// result is opaque red 0, green 128, blue 192. Text that is neither a colour name nor
		/// hexadecimal is returned as the unknown named colour.
		/// </summary>
		private static Color ColorFromStoredName(string name)
		{
			Color colour = Color.FromName(name);
			int argb;
			if (!colour.IsKnownColor && int.TryParse(name, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
			{
				return Color.FromArgb(argb);
			}
			return colour;
		}

		/// <summary>
		/// Restores the saved range of X axis xAxesIndex from the minimum and maximum attributes.
		/// </summary>
		void SetUpXAxes(int xAxesIndex, XmlElement childNode)
		{
			double rangeMinimum = 0;
			double rangeMaximum = 0;

			rangeMinimum = double.Parse(childNode.GetAttribute("rangeMinimum"));
			rangeMaximum = double.Parse(childNode.GetAttribute("rangeMaximum"));
			Range rxVerticalRange = new Range(rangeMinimum, rangeMaximum);
			this.axGraph.XAxes[xAxesIndex].Range = rxVerticalRange;
			bool axisVisible = bool.Parse(childNode.GetAttribute("xAxisVisible"));
			if (this.axGraph.YAxes.Count > 0)
			{
				this.axGraph.YAxes[(xAxesIndex)].Visible = axisVisible;
			}
		}

		/// <summary>
		/// Restores the saved range and visibility of Y axis yAxesIndex.
		/// </summary>
		void SetUpYAxes(int yAxesIndex, XmlElement childNode)
		{
			double rangeMinimum = 0;
			double rangeMaximum = 0;

			rangeMinimum = double.Parse(childNode.GetAttribute("rangeMinimum"));
			rangeMaximum = double.Parse(childNode.GetAttribute("rangeMaximum"));
			Range rxVerticalRange = new Range(rangeMinimum, rangeMaximum);
			this.axGraph.YAxes[yAxesIndex].Range = rxVerticalRange;
			if (this.axGraph.YAxes.Count > 0)
			{
				bool axisVisible = bool.Parse(childNode.GetAttribute("yAxisVisible"));
				this.axGraph.YAxes[yAxesIndex].Visible = axisVisible;
			}
		}
		/// <summary>
		/// Runs in phases. First, each saved signal is looked up in
		/// measurementService.LegacyMeasurements by name, device name and index and re-added
		/// through AddMeasurementItem. A signal that is not found, or whose lookup throws, has its
		/// saved position recorded in removedValues. Then the plots and axes are set up. When
		/// nothing was removed, the saved indices are used as they are. Otherwise the elements of
		/// removed signals are skipped and later ones are renumbered to close the gaps.
		/// </summary>
		public override void LoadState(XmlNode thisNode)
		{
			// The below variable keeps track of all the removed measurement items
			System.Collections.Generic.List<int> removedValues = new System.Collections.Generic.List<int>();
			base.LoadState(thisNode);

			//Retrieve signals and try to add them back in list
			XmlElement signalListElement = thisNode.SelectSingleNode("signalList") as XmlElement;
			if (signalListElement != null)
			{
				int iterator = 0;
				// iterator counts every saved signal element, found or not, so removedValues holds
				// positions in the saved list.
				foreach (XmlElement child in signalListElement.ChildNodes)
				{
					bool foundItem = false;
					string signalName = string.Empty;
					try
					{
						signalName = child.GetAttribute("name");
						string deviceName = child.GetAttribute("device");
						// ushort.Parse rejects negative indices and indices above 65535. The catch
						// below swallows that error, and the signal then counts as removed.
						int signalIndex = ushort.Parse(child.GetAttribute("index"));
						foreach (LORREVEX_RTMeasurementItem item in measurementService.LegacyMeasurements)
						{
							if (item.Name == signalName &&
								item.rtCharacteristic.rtDevice.Name == deviceName &&
								item.IndexX == signalIndex)
							{
								foundItem = true;
								AddMeasurementItem(item);
								break;
							}
						}
					}
					catch
					{
					}
					finally
					{
					}
					if (!foundItem)
					{
						removedValues.Add(iterator);
					}
					++iterator;
				}
			}
			bool removedPlotsExist = removedValues.Count > 0;
			signalListElement = thisNode.SelectSingleNode("plots") as XmlElement;
			if (signalListElement != null)
			{
				// The thought process behind the usage of the below variable is that the graph can only reset based 
				// on the y axes indices. So initially, the yAxes indices are collected. Then if a 
				// measurement graph or graphs are improperly installed, the remaining indices accounting for the removed items
				// are subtracted and based on the result, the graph is set up properly
				System.Collections.Generic.List<int> originalYAxisIndices = new System.Collections.Generic.List<int>();
				foreach (XmlElement child in signalListElement.ChildNodes)
				{
					originalYAxisIndices.Add(int.Parse(child.GetAttribute("assignedYAxisIndex")));
				}

				System.Collections.Generic.List<int> countVal = new System.Collections.Generic.List<int>();
				if (removedValues.Count > 0)
				{
					// Lowers each saved Y index by the number of removed positions below it.
					// Example: saved indices [0,1,2,3] with signal 1 removed give [0,1,1,2]. The
					// entry for the removed signal is skipped later, so the three remaining
					// signals get 0, 1 and 2.
					countVal = originalYAxisIndices.Select(x => x - removedValues.Count(y => y < x)).ToList();
				}
				if (!removedPlotsExist)
				{
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						int plotIndex = int.Parse(child.GetAttribute("plotIndex"));
						int assignedXAxisIndex = int.Parse(child.GetAttribute("assignedXAxisIndex"));
						int assignedYAxisIndex = int.Parse(child.GetAttribute("assignedYAxisIndex"));
						SetUpPlot(plotIndex, assignedXAxisIndex, assignedYAxisIndex, child);
					}
				}
				else
				{
					// iterator walks the saved plot elements and iterator2 counts the plots
					// actually created, so the nth remaining signal maps to axGraph.Plots[n].
					// index stays 0, so every remaining plot is tied to the first X axis.
					int iterator = 0;
					int iterator2 = 0;
					int index = 0;
					int yAxis = 0;
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						if (removedValues.Contains(iterator))
						{
							++iterator;
							continue;
						}
						else
						{
							if (countVal.Count > 0)
							{
								// countVal is indexed by saved position, not by the count of
								// remaining signals.
								yAxis = countVal[iterator];
							}
							else
							{
								yAxis = int.Parse(child.GetAttribute("assignedYAxisIndex"));
							}
							SetUpPlot(iterator2, index, yAxis, child);
							++iterator;
							++iterator2;
						}
					}
				}
			}

			signalListElement = thisNode.SelectSingleNode("xAxes") as XmlElement;
			if (signalListElement != null)
			{
				if (!removedPlotsExist)
				{
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						int xAxesIndex = int.Parse(child.GetAttribute("xAxisIndex"));
						SetUpXAxes(xAxesIndex, child);
					}
				}
				else
				{
					int iterator = 0;
					int iterator2 = 0;
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						if (removedValues.Contains(iterator2))
						{
							++iterator2;
							continue;
						}
						else
						{
							SetUpXAxes(iterator, child);
							++iterator;
						}
					}
				}
			}

			signalListElement = thisNode.SelectSingleNode("yAxes") as XmlElement;
			if (signalListElement != null)
			{
				if (!removedPlotsExist)
				{
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						int yAxesIndex = int.Parse(child.GetAttribute("yAxisIndex"));
						SetUpYAxes(yAxesIndex, child);
					}
				}
				else
				{
					// Saved Y axis elements at removed signal positions are skipped and the rest
					// are renumbered from 0. This relies on one saved Y axis per signal, in signal
					// order.
					int iterator = 0;
					int iterator2 = 0;
					foreach (XmlElement child in signalListElement.ChildNodes)
					{
						if (removedValues.Contains(iterator2))
						{
							++iterator2;
							continue;
						}
						else
						{
							SetUpYAxes(iterator, child);
							++iterator;
							++iterator2;
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// The static events must be unsubscribed, or their delegates would keep this disposed
		/// window reachable and keep calling it. Resetting CursorMode to None clears the
		/// single-cursor flag on every measurement item, if it was set, before the list is cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				GlobalMeasurementCursorChanged -= HandleGlobalMeasurementCursorChanged;
				GlobalMeasurementCursor_EnabledChanged -= HandleGlobalMeasurementCursor_EnabledChanged;
				CursorMode = LORREVEX_RTGraph_CursorMode.None;
				rtUIGraphSignalList.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Passes this window and its own signal list and Y axis list to the configuration form.
		/// </summary>
		private void ToolStripButton_ConfigureGraph_Click(object sender, EventArgs e)
		{
			Form_GraphConfiguration frm = new Form_GraphConfiguration();
			frm.Show(this, this.rtUIGraphSignalList, this.rtUIGraphYAxisList);
		}

		/// <summary>
		/// Single puts cursor 0 at the middle of the first X axis range; Dual puts the two cursors
		/// at one third and two thirds of it. Example: a range of 0 to 12 gives 6 for Single, and 4
		/// and 8 for Dual. Any exception is swallowed.
		/// </summary>
		private void ToolStripButton_RecenterCursors_Click(object sender, EventArgs e)
		{
			try
			{
				switch (CursorMode)
				{
					case LORREVEX_RTGraph_CursorMode.Single:
						this.axGraph.Cursors[0].XPosition = this.axGraph.XAxes[(0)].Range.Minimum
							+ (this.axGraph.XAxes[(0)].Range.Maximum - this.axGraph.XAxes[(0)].Range.Minimum) / 2;
						break;
					case LORREVEX_RTGraph_CursorMode.Dual:
						this.axGraph.Cursors[0].XPosition = this.axGraph.XAxes[(0)].Range.Minimum
							+ (this.axGraph.XAxes[(0)].Range.Maximum - this.axGraph.XAxes[(0)].Range.Minimum) * (1.0 / 3);
						this.axGraph.Cursors[1].XPosition = this.axGraph.XAxes[(0)].Range.Minimum
							+ (this.axGraph.XAxes[(0)].Range.Maximum - this.axGraph.XAxes[(0)].Range.Minimum) * (2.0 / 3);
						break;
					default:
						break;
				}
			}
			catch
			{ }
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Lays out the legend in the left panel of the split and the graph in the right one, with
		/// two cursors bound to a sample plot and a Y axis that the constructor clears. The form
		/// gets DragOver and DragDrop handlers, the left panel gets only DragOver, and most toolbar
		/// buttons share ToolStripButton_SetGraphProperty_Click.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphWindow));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.graphLegend1 = new BelbeZa.MotionBench.Advanced.Presentation.Controls.GraphLegend();
			this.customLegend1 = new BelbeZa.MotionBench.Advanced.Presentation.Controls.GraphLegend();
			this.axGraph = new NationalInstruments.UI.WindowsForms.ScatterGraph();
			this.xyCursor1 = new NationalInstruments.UI.XYCursor();
			this.scatterPlot1 = new NationalInstruments.UI.ScatterPlot();
			this.xAxis1 = new NationalInstruments.UI.XAxis();
			this.yAxis1 = new NationalInstruments.UI.YAxis();
			this.xyCursor2 = new NationalInstruments.UI.XYCursor();
			this.instrumentControlStrip2 = new NationalInstruments.UI.WindowsForms.InstrumentControlStrip();
			this.toolStripPropertyEditor_Graph = new NationalInstruments.UI.WindowsForms.ToolStripPropertyEditor();
			this.toolStripPropertyEditor_Axes = new NationalInstruments.UI.WindowsForms.ToolStripPropertyEditor();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButton_AutoFixNow = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_ResetAxes = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton_CursorMode_Single = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_CursorMode_Dual = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_GlobalCursor = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_RecenterCursors = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton_ZoomXY = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_ZoomX = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton_ZoomY = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton_ConfigureGraph = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axGraph)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xyCursor2)).BeginInit();
			this.instrumentControlStrip2.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(923, 394);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(923, 444);
			this.toolStripContainer1.TabIndex = 3;
			this.toolStripContainer1.Text = "toolStripContainer1";
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.instrumentControlStrip2);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.graphLegend1);
			this.splitContainer1.Panel1.Controls.Add(this.customLegend1);
			this.splitContainer1.Panel1.DragOver += new System.Windows.Forms.DragEventHandler(this.Form_DragOver);
			this.splitContainer1.Panel2.Controls.Add(this.axGraph);
			this.splitContainer1.Size = new System.Drawing.Size(923, 394);
			this.splitContainer1.SplitterDistance = 154;
			this.splitContainer1.TabIndex = 4;
			// 
			// graphLegend1
			// 
			this.graphLegend1.Location = new System.Drawing.Point(109, 246);
			this.graphLegend1.Name = "graphLegend1";
			this.graphLegend1.ParentGraphForm = null;
			this.graphLegend1.SelectedIdx = 0;
			this.graphLegend1.Size = new System.Drawing.Size(150, 150);
			this.graphLegend1.TabIndex = 5;
			// 
			// customLegend1
			// 
			this.customLegend1.AutoScroll = true;
			this.customLegend1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customLegend1.Location = new System.Drawing.Point(0, 0);
			this.customLegend1.Name = "customLegend1";
			this.customLegend1.ParentGraphForm = null;
			this.customLegend1.SelectedIdx = 0;
			this.customLegend1.Size = new System.Drawing.Size(154, 394);
			this.customLegend1.TabIndex = 4;
			// 
			// axGraph
			// 
			this.axGraph.Cursors.AddRange(new NationalInstruments.UI.XYCursor[] {
			this.xyCursor1,
			this.xyCursor2});
			this.axGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axGraph.InteractionMode = ((NationalInstruments.UI.GraphInteractionModes)((((((((NationalInstruments.UI.GraphInteractionModes.ZoomX
			| NationalInstruments.UI.GraphInteractionModes.ZoomY)
			| NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint)
			| NationalInstruments.UI.GraphInteractionModes.PanX)
			| NationalInstruments.UI.GraphInteractionModes.PanY)
			| NationalInstruments.UI.GraphInteractionModes.DragCursor)
			| NationalInstruments.UI.GraphInteractionModes.DragAnnotationCaption)
			| NationalInstruments.UI.GraphInteractionModes.EditRange)));
			this.axGraph.Location = new System.Drawing.Point(0, 0);
			this.axGraph.Name = "axGraph";
			this.axGraph.Plots.AddRange(new NationalInstruments.UI.ScatterPlot[] {
			this.scatterPlot1});
			this.axGraph.Size = new System.Drawing.Size(765, 394);
			this.axGraph.TabIndex = 0;
			this.axGraph.UseColorGenerator = true;
			this.axGraph.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
			this.xAxis1});
			this.axGraph.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
			this.yAxis1});
			this.axGraph.ZoomAnimation = false;
			// 
			// xyCursor1
			// 
			this.xyCursor1.Color = System.Drawing.Color.White;
			this.xyCursor1.HorizontalCrosshairMode = NationalInstruments.UI.CursorCrosshairMode.None;
			this.xyCursor1.Plot = this.scatterPlot1;
			// 
			// scatterPlot1
			// 
			this.scatterPlot1.XAxis = this.xAxis1;
			this.scatterPlot1.YAxis = this.yAxis1;
			// 
			// xyCursor2
			// 
			this.xyCursor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
			this.xyCursor2.HorizontalCrosshairMode = NationalInstruments.UI.CursorCrosshairMode.None;
			this.xyCursor2.Plot = this.scatterPlot1;
			// 
			// instrumentControlStrip2
			// 
			this.instrumentControlStrip2.Dock = System.Windows.Forms.DockStyle.None;
			this.instrumentControlStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripPropertyEditor_Graph,
			this.toolStripPropertyEditor_Axes});
			this.instrumentControlStrip2.Location = new System.Drawing.Point(18, 0);
			this.instrumentControlStrip2.Name = "instrumentControlStrip2";
			this.instrumentControlStrip2.Size = new System.Drawing.Size(132, 25);
			this.instrumentControlStrip2.TabIndex = 6;
			// 
			// toolStripPropertyEditor_Graph
			// 
			this.toolStripPropertyEditor_Graph.AutoSize = false;
			this.toolStripPropertyEditor_Graph.DisplayMode = NationalInstruments.UI.PropertyEditorDisplayMode.Value;
			this.toolStripPropertyEditor_Graph.Name = "toolStripPropertyEditor_Graph";
			this.toolStripPropertyEditor_Graph.RenderMode = NationalInstruments.UI.PropertyEditorRenderMode.System;
			this.toolStripPropertyEditor_Graph.Size = new System.Drawing.Size(60, 21);
			// 
			// toolStripPropertyEditor_Axes
			// 
			this.toolStripPropertyEditor_Axes.AutoSize = false;
			this.toolStripPropertyEditor_Axes.Name = "toolStripPropertyEditor_Axes";
			this.toolStripPropertyEditor_Axes.RenderMode = NationalInstruments.UI.PropertyEditorRenderMode.System;
			this.toolStripPropertyEditor_Axes.Size = new System.Drawing.Size(60, 21);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButton_AutoFixNow,
			this.toolStripButton_ResetAxes,
			this.toolStripSeparator2,
			this.toolStripButton_CursorMode_Single,
			this.toolStripButton_CursorMode_Dual,
			this.toolStripButton_GlobalCursor,
			this.toolStripButton_RecenterCursors,
			this.toolStripSeparator1,
			this.toolStripButton_ZoomXY,
			this.toolStripButton_ZoomX,
			this.toolStripButton_ZoomY,
			this.toolStripSeparator3,
			this.toolStripButton_ConfigureGraph});
			this.toolStrip1.Location = new System.Drawing.Point(3, 25);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(564, 25);
			this.toolStrip1.TabIndex = 4;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButton_AutoFixNow
			// 
			this.toolStripButton_AutoFixNow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_AutoFixNow.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_AutoFixNow.Image")));
			this.toolStripButton_AutoFixNow.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_AutoFixNow.Name = "toolStripButton_AutoFixNow";
			this.toolStripButton_AutoFixNow.Size = new System.Drawing.Size(53, 22);
			this.toolStripButton_AutoFixNow.Text = "Auto Fit";
			this.toolStripButton_AutoFixNow.ToolTipText = "Auto Fit";
			this.toolStripButton_AutoFixNow.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_ResetAxes
			// 
			this.toolStripButton_ResetAxes.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_ResetAxes.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ResetAxes.Image")));
			this.toolStripButton_ResetAxes.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_ResetAxes.Name = "toolStripButton_ResetAxes";
			this.toolStripButton_ResetAxes.Size = new System.Drawing.Size(66, 22);
			this.toolStripButton_ResetAxes.Text = "Reset Axes";
			this.toolStripButton_ResetAxes.ToolTipText = "Reset Axes";
			this.toolStripButton_ResetAxes.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton_CursorMode_Single
			// 
			this.toolStripButton_CursorMode_Single.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_CursorMode_Single.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CursorMode_Single.Image")));
			this.toolStripButton_CursorMode_Single.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_CursorMode_Single.Name = "toolStripButton_CursorMode_Single";
			this.toolStripButton_CursorMode_Single.Size = new System.Drawing.Size(81, 22);
			this.toolStripButton_CursorMode_Single.Text = "Single Cursor";
			this.toolStripButton_CursorMode_Single.ToolTipText = "Single measurement cursor";
			this.toolStripButton_CursorMode_Single.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_CursorMode_Dual
			// 
			this.toolStripButton_CursorMode_Dual.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_CursorMode_Dual.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CursorMode_Dual.Image")));
			this.toolStripButton_CursorMode_Dual.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_CursorMode_Dual.Name = "toolStripButton_CursorMode_Dual";
			this.toolStripButton_CursorMode_Dual.Size = new System.Drawing.Size(73, 22);
			this.toolStripButton_CursorMode_Dual.Text = "Dual Cursor";
			this.toolStripButton_CursorMode_Dual.ToolTipText = "Dual difference cursor";
			this.toolStripButton_CursorMode_Dual.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_GlobalCursor
			// 
			this.toolStripButton_GlobalCursor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_GlobalCursor.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_GlobalCursor.Image")));
			this.toolStripButton_GlobalCursor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_GlobalCursor.Name = "toolStripButton_GlobalCursor";
			this.toolStripButton_GlobalCursor.Size = new System.Drawing.Size(83, 22);
			this.toolStripButton_GlobalCursor.Text = "Global Cursor";
			this.toolStripButton_GlobalCursor.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_RecenterCursors
			// 
			this.toolStripButton_RecenterCursors.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton_RecenterCursors.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_RecenterCursors.Image")));
			this.toolStripButton_RecenterCursors.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_RecenterCursors.Name = "toolStripButton_RecenterCursors";
			this.toolStripButton_RecenterCursors.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton_RecenterCursors.Text = "toolStripButton_Recenter";
			this.toolStripButton_RecenterCursors.Click += new System.EventHandler(this.ToolStripButton_RecenterCursors_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton_ZoomXY
			// 
			this.toolStripButton_ZoomXY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_ZoomXY.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ZoomXY.Image")));
			this.toolStripButton_ZoomXY.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_ZoomXY.Name = "toolStripButton_ZoomXY";
			this.toolStripButton_ZoomXY.Size = new System.Drawing.Size(32, 22);
			this.toolStripButton_ZoomXY.Text = "ZXY";
			this.toolStripButton_ZoomXY.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_ZoomX
			// 
			this.toolStripButton_ZoomX.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_ZoomX.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ZoomX.Image")));
			this.toolStripButton_ZoomX.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_ZoomX.Name = "toolStripButton_ZoomX";
			this.toolStripButton_ZoomX.Size = new System.Drawing.Size(25, 22);
			this.toolStripButton_ZoomX.Text = "ZX";
			this.toolStripButton_ZoomX.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripButton_ZoomY
			// 
			this.toolStripButton_ZoomY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_ZoomY.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ZoomY.Image")));
			this.toolStripButton_ZoomY.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_ZoomY.Name = "toolStripButton_ZoomY";
			this.toolStripButton_ZoomY.Size = new System.Drawing.Size(25, 22);
			this.toolStripButton_ZoomY.Text = "ZY";
			this.toolStripButton_ZoomY.Click += new System.EventHandler(this.ToolStripButton_SetGraphProperty_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton_ConfigureGraph
			// 
			this.toolStripButton_ConfigureGraph.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButton_ConfigureGraph.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_ConfigureGraph.Image")));
			this.toolStripButton_ConfigureGraph.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_ConfigureGraph.Name = "toolStripButton_ConfigureGraph";
			this.toolStripButton_ConfigureGraph.Size = new System.Drawing.Size(73, 22);
			this.toolStripButton_ConfigureGraph.Text = "Configure...";
			this.toolStripButton_ConfigureGraph.Click += new System.EventHandler(this.ToolStripButton_ConfigureGraph_Click);
			// 
			// GraphWindow
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(923, 444);
			this.Controls.Add(this.toolStripContainer1);
			this.Name = "GraphWindow";
			this.Text = "Graph Window";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form_DragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.Form_DragOver);
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axGraph)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xyCursor2)).EndInit();
			this.instrumentControlStrip2.ResumeLayout(false);
			this.instrumentControlStrip2.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Docked to fill the left panel; the constructor sets this window as its ParentGraphForm.
		/// graphLegend1 keeps a null ParentGraphForm.
		/// </summary>
		private BelbeZa.MotionBench.Advanced.Presentation.Controls.GraphLegend customLegend1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButton_ResetAxes;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton toolStripButton_CursorMode_Single;
		private System.Windows.Forms.ToolStripButton toolStripButton_CursorMode_Dual;
		private System.Windows.Forms.ToolStripButton toolStripButton_AutoFixNow;
		/// <summary>
		/// Holds every plot and axis plus both cursors. Cursors[0] is xyCursor1 and Cursors[1] is
		/// xyCursor2.
		/// </summary>
		private NationalInstruments.UI.WindowsForms.ScatterGraph axGraph;
		private NationalInstruments.UI.XAxis xAxis1;
		private NationalInstruments.UI.YAxis yAxis1;
		private NationalInstruments.UI.ScatterPlot scatterPlot1;
		private NationalInstruments.UI.XYCursor xyCursor1;
		private NationalInstruments.UI.XYCursor xyCursor2;
		private System.Windows.Forms.ToolStripButton toolStripButton_ZoomXY;
		private System.Windows.Forms.ToolStripButton toolStripButton_ZoomX;
		private System.Windows.Forms.ToolStripButton toolStripButton_ZoomY;
		private System.Windows.Forms.ToolStripButton toolStripButton_GlobalCursor;
		private NationalInstruments.UI.WindowsForms.InstrumentControlStrip instrumentControlStrip2;
		private NationalInstruments.UI.WindowsForms.ToolStripPropertyEditor toolStripPropertyEditor_Axes;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton toolStripButton_ConfigureGraph;
		private NationalInstruments.UI.WindowsForms.ToolStripPropertyEditor toolStripPropertyEditor_Graph;
		private System.Windows.Forms.ToolStripButton toolStripButton_RecenterCursors;
		private BelbeZa.MotionBench.Advanced.Presentation.Controls.GraphLegend graphLegend1;

		#endregion
	}
}
