using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// A page that runs a <see cref="PageMode"/>: its settings in a property grid, its active view
    /// beside them, and a tool strip to start, stop and capture the test, save the capture and
    /// zoom the graphs. The mode is made and loaded when the page starts, its views are built
    /// when the page is activated, and it is stopped when the page closes.
    /// </summary>
    public abstract class PageModePage : Page
    {
        private readonly SplitContainer splitContainer;
        private readonly PropertyGrid propertyGrid;
        private readonly Panel viewPanel;
        private readonly ToolStrip toolStrip;
        private readonly ToolStripButton buttonStart;
        private readonly ToolStripButton buttonStop;
        private readonly ToolStripButton buttonCapture;
        private readonly ToolStripButton buttonSave;
        private readonly ToolStripButton buttonShowPoints;
        private PageMode mode;

        protected PageModePage()
        {
            this.buttonStart = new ToolStripButton(Resources.LabelStart, null, (s, e) => this.StartTest());
            this.buttonStop = new ToolStripButton(Resources.LabelStop, null, (s, e) => this.mode.Stop());
            this.buttonCapture = new ToolStripButton(Resources.LabelCapture, null, (s, e) => this.mode.Capture());
            this.buttonSave = new ToolStripButton("Save", null, (s, e) => this.mode.Save());
            this.buttonShowPoints = new ToolStripButton(Resources.LabelShowPoints, Resources.graphPoints16) { CheckOnClick = true };
            this.buttonShowPoints.Click += (s, e) =>
            {
                this.mode.PointsVisible = this.buttonShowPoints.Checked;
                this.buttonShowPoints.Text = this.buttonShowPoints.Checked ? Resources.LabelHidePoints : Resources.LabelShowPoints;
            };

            this.toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.buttonStart,
                this.buttonStop,
                this.buttonCapture,
                this.buttonSave,
                new ToolStripSeparator(),
                new ToolStripButton("Zoom In", Resources.zoomIn16, (s, e) => this.mode.ZoomIn()) { DisplayStyle = ToolStripItemDisplayStyle.Image },
                new ToolStripButton("Zoom Out", Resources.zoomOut16, (s, e) => this.mode.ZoomOut()) { DisplayStyle = ToolStripItemDisplayStyle.Image },
                new ToolStripButton("Zoom Fit", Resources.zoomFit16, (s, e) => this.mode.ZoomFit()) { DisplayStyle = ToolStripItemDisplayStyle.Image },
                this.buttonShowPoints,
            });

            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Categorized };
            this.viewPanel = new Panel { Dock = DockStyle.Fill };

            this.splitContainer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            this.splitContainer.Panel1.Controls.Add(this.propertyGrid);
            this.splitContainer.Panel2.Controls.Add(this.viewPanel);
            this.splitContainer.Panel2.Controls.Add(this.toolStrip);

            this.Controls.Add(this.splitContainer);
            this.Size = new Size(800, 600);
            this.splitContainer.SplitterDistance = 280;
        }

        /// <summary>
        /// The test this page runs; made when the page starts.
        /// </summary>
        public PageMode Mode
        {
            get { return this.mode; }
        }

        protected abstract PageMode CreateMode();

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.mode = this.CreateMode();
            this.mode.Load(worker, e);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            this.mode.PropertyChanged += this.Mode_PropertyChanged;
            this.mode.Activate();
            this.propertyGrid.SelectedObject = this.mode.Properties;
            this.ShowActiveView();
            this.UpdateButtons();

            this.MeasurementService.Start();
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            // A page of an offline drive is never started, so it has no mode.
            if (this.mode != null)
            {
                this.mode.PropertyChanged -= this.Mode_PropertyChanged;
                this.mode.Stop();
                this.mode.Deactivate();
                this.MeasurementService.Stop();
            }
        }

        /// <summary>
        /// The mode registers its measurements as it starts, so the measurement service is started
        /// again afterwards to sample them.
        /// </summary>
        private void StartTest()
        {
            if (this.mode.PromptStart())
            {
                this.MeasurementService.Stop();
                this.mode.Start();
                this.MeasurementService.Start();
            }
        }

        private void Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The mode's commands report from pool threads.
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.BeginInvoke(new Action(() => this.Mode_PropertyChanged(sender, e)));
                }

                return;
            }

            if (e.PropertyName == "ActiveView")
            {
                this.ShowActiveView();
            }
            else if (e.PropertyName == "Properties")
            {
                this.propertyGrid.SelectedObject = this.mode.Properties;
            }
            else
            {
                this.UpdateButtons();
            }
        }

        private void ShowActiveView()
        {
            Control view = this.mode.ActiveView;
            if (!this.viewPanel.Controls.Cast<Control>().SequenceEqual(view == null ? new Control[0] : new[] { view }))
            {
                this.viewPanel.Controls.Clear();
                if (view != null)
                {
                    view.Dock = DockStyle.Fill;
                    this.viewPanel.Controls.Add(view);
                }
            }
        }

        private void UpdateButtons()
        {
            bool fullAccess = this.Drive.WriteAccess == DriveWriteAccess.Full;
            this.buttonStart.Enabled = fullAccess && !this.mode.IsRunning;
            this.buttonStart.ToolTipText = fullAccess ? Resources.LabelStart : Resources.LabelFullWriteAccessRequired;
            this.buttonStop.Enabled = this.mode.IsRunning;
            this.buttonSave.Enabled = this.mode.HasData;
        }
    }
}
