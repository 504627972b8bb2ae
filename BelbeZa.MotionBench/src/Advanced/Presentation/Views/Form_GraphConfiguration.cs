namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Advanced.Presentation.Controls;

    /// <summary>
    /// Configures the signals of a graph window: each signal's style, whether it is plotted, the
    /// signal it is plotted against (time when none) and the Y axis it is drawn on.
    /// </summary>
    public class Form_GraphConfiguration : Form
    {
        private const string Time = "Time";
        private readonly ListBox listSignals = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly PropertyGrid gridStyle = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
        private readonly CheckBox checkEnabled = new CheckBox { Text = "Plot enabled", Dock = DockStyle.Top };
        private readonly ComboBox comboXAxis = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboYAxis = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private RTUIGraphSignalList signals;
        private RTUIGraphAxisList axes;
        private bool updating;

        public Form_GraphConfiguration()
        {
            this.Text = "Graph Configuration";
            this.ClientSize = new Size(520, 320);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            Panel settings = new Panel { Dock = DockStyle.Fill };
            settings.Controls.Add(this.gridStyle);
            settings.Controls.Add(this.comboYAxis);
            settings.Controls.Add(new Label { Text = "Y axis", Dock = DockStyle.Top, Height = 16 });
            settings.Controls.Add(this.comboXAxis);
            settings.Controls.Add(new Label { Text = "X axis", Dock = DockStyle.Top, Height = 16 });
            settings.Controls.Add(this.checkEnabled);
            this.Controls.Add(settings);
            this.Controls.Add(this.listSignals);

            this.listSignals.SelectedIndexChanged += (s, e) => this.ShowSignal();
            this.checkEnabled.CheckedChanged += (s, e) => this.ApplySignal();
            this.comboXAxis.SelectedIndexChanged += (s, e) => this.ApplySignal();
            this.comboYAxis.SelectedIndexChanged += (s, e) => this.ApplySignal();
            this.gridStyle.PropertyValueChanged += (s, e) => this.Selected?.UpdatePlotStyle();
        }

        private RTUIGraphSignalListItem Selected
        {
            get { return this.listSignals.SelectedIndex < 0 ? null : this.signals[this.listSignals.SelectedIndex]; }
        }

        public void Show(IWin32Window owner, RTUIGraphSignalList signals, RTUIGraphAxisList axes)
        {
            this.signals = signals;
            this.axes = axes;
            foreach (RTUIGraphSignalListItem signal in signals)
            {
                this.listSignals.Items.Add(signal.RtMeasurementItem.Display_name);
            }

            if (this.listSignals.Items.Count > 0)
            {
                this.listSignals.SelectedIndex = 0;
            }

            // A docked window is no top-level window; its top-level form owns the dialog.
            Control control = owner as Control;
            this.Show(control != null && control.TopLevelControl != null ? control.TopLevelControl : owner);
        }

        private void ShowSignal()
        {
            RTUIGraphSignalListItem signal = this.Selected;
            this.updating = true;
            this.gridStyle.SelectedObject = signal?.mySignalStyle;
            this.comboXAxis.Items.Clear();
            this.comboYAxis.Items.Clear();
            if (signal != null)
            {
                this.checkEnabled.Checked = signal.plotEnabled;
                this.comboXAxis.Items.Add(Time);
                foreach (RTUIGraphSignalListItem other in this.signals)
                {
                    if (other != signal)
                    {
                        this.comboXAxis.Items.Add(other.RtMeasurementItem.Display_name);
                    }
                }

                this.comboXAxis.SelectedIndex = signal.rtXAxisItem == null ? 0 : this.comboXAxis.Items.IndexOf(signal.rtXAxisItem.RtMeasurementItem.Display_name);
                foreach (RTUIGraphAxisListItem axis in this.axes)
                {
                    this.comboYAxis.Items.Add(axis.Caption);
                }

                this.comboYAxis.SelectedIndex = this.axes.Cast<RTUIGraphAxisListItem>().ToList().IndexOf(signal.YAxis);
            }

            this.updating = false;
        }

        private void ApplySignal()
        {
            RTUIGraphSignalListItem signal = this.Selected;
            if (this.updating || signal == null)
            {
                return;
            }

            signal.plotEnabled = this.checkEnabled.Checked;

            RTUIGraphSignalListItem xAxisItem = this.comboXAxis.SelectedIndex <= 0 ? null
                : this.signals.Cast<RTUIGraphSignalListItem>().Where(x => x != signal).ElementAt(this.comboXAxis.SelectedIndex - 1);
            if (xAxisItem != signal.rtXAxisItem)
            {
                // Points against time and against another signal do not mix on one plot.
                signal.rtXAxisItem = xAxisItem;
                signal.RefreshAllData();
            }

            RTUIGraphAxisListItem yAxis = this.comboYAxis.SelectedIndex < 0 ? null : this.axes[this.comboYAxis.SelectedIndex];
            if (yAxis != null && yAxis != signal.YAxis)
            {
                // The signal moves to the shared axis; an axis left without signals goes.
                RTUIGraphAxisListItem oldAxis = signal.YAxis;
                oldAxis.signals.Remove(signal);
                oldAxis.UpdateCaption();
                signal.YAxis = yAxis;
                signal.NiPlot.YAxis = yAxis.NiYAxis;
                yAxis.AddSignal(signal);
                if (oldAxis.signals.Count == 0)
                {
                    oldAxis.ParentList.Remove(oldAxis);
                    oldAxis.NiYAxis.Dispose();
                }

                this.ShowSignal();
            }
        }
    }
}
