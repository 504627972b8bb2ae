namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using BelbeZa.MotionBench.Common.Presentation.Views;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Infrastructure.RT;
    using LORREVEX.RT;

    /// <summary>
    /// Shows the root mean square of measured signals dropped from the measurement list, over the
    /// samples of the current measurement: it starts again when a measurement starts.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RmsWindow : BaseWindow
    {
        private readonly IMeasurementService measurementService;
        private readonly DataGridView grid;
        private readonly List<Signal> signals = new List<Signal>();

        [ImportingConstructor]
        public RmsWindow(IMeasurementService measurementService)
        {
            this.measurementService = measurementService;
            this.Text = "RMS";
            this.ClientSize = new Size(420, 160);
            this.grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = true,
                ReadOnly = true,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            this.grid.Columns.Add("Signal", "Signal");
            this.grid.Columns.Add("Rms", "RMS");
            this.grid.Columns.Add("Samples", "Samples");
            this.grid.UserDeletedRow += (s, e) => this.Remove((Signal)e.Row.Tag);
            this.Controls.Add(this.grid);

            this.AllowDrop = true;
            this.DragOver += (s, e) => DragDroppable(e);
            this.DragDrop += this.Form_DragDrop;
        }

        /// <summary>
        /// Accepts a measurement from the measurement list.
        /// </summary>
        public static bool DragDroppable(DragEventArgs e)
        {
            if (e.Data.GetData(typeof(LORREVEX_RTMeasurementItem)) is LORREVEX_RTMeasurementItem)
            {
                e.Effect = DragDropEffects.Copy;
                return true;
            }

            e.Effect = DragDropEffects.None;
            return false;
        }

        public void Form_DragDrop(object sender, DragEventArgs e)
        {
            if (DragDroppable(e))
            {
                this.AddMeasurementItem((LORREVEX_RTMeasurementItem)e.Data.GetData(typeof(LORREVEX_RTMeasurementItem)));
            }
        }

        public void AddMeasurementItem(LORREVEX_RTMeasurementItem item)
        {
            Signal signal = new Signal(this, item);
            this.signals.Add(signal);
            signal.Row = this.grid.Rows[this.grid.Rows.Add()];
            signal.Row.Tag = signal;
            signal.Show();
        }

        public override void StoreState(XmlNode thisNode)
        {
            base.StoreState(thisNode);
            foreach (Signal signal in this.signals)
            {
                XmlElement item = thisNode.OwnerDocument.CreateElement("item");
                thisNode.AppendChild(item);
                item.AppendChild(thisNode.OwnerDocument.CreateElement("device")).InnerText = signal.Item.Device;
                item.AppendChild(thisNode.OwnerDocument.CreateElement("name")).InnerText = signal.Item.Name;
                item.AppendChild(thisNode.OwnerDocument.CreateElement("index")).InnerText = signal.Item.IndexX.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Takes back the signals that are still in the measurement list.
        /// </summary>
        public override void LoadState(XmlNode thisNode)
        {
            base.LoadState(thisNode);
            foreach (XmlNode node in thisNode.SelectNodes("item"))
            {
                string device = node.SelectSingleNode("device")?.InnerText.Trim();
                string name = node.SelectSingleNode("name")?.InnerText.Trim();
                int index;
                int.TryParse(node.SelectSingleNode("index")?.InnerText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index);
                LORREVEX_RTMeasurementItem item = this.measurementService.LegacyMeasurements
                    .FirstOrDefault(x => x.Device == device && x.Name == name && x.IndexX == index);
                if (item != null)
                {
                    this.AddMeasurementItem(item);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Signal signal in this.signals.ToArray())
                {
                    signal.Detach();
                }
            }

            base.Dispose(disposing);
        }

        private void Remove(Signal signal)
        {
            signal.Detach();
            this.signals.Remove(signal);
            if (signal.Row.DataGridView != null)
            {
                this.grid.Rows.Remove(signal.Row);
            }
        }

        /// <summary>
        /// One signal with the sum of the squares of its samples, read through a cursor of its own.
        /// </summary>
        private sealed class Signal
        {
            private readonly RmsWindow window;
            private IMeasurementCursor cursor;
            private double sumOfSquares;
            private long count;

            public Signal(RmsWindow window, LORREVEX_RTMeasurementItem item)
            {
                this.window = window;
                this.Item = item;
                this.Restart(null, EventArgs.Empty);
                item.OnMeasurementItemValueChanged += this.Item_ValueChanged;
                item.rtMeasurementItemBuffer.OnClearBuffer += this.Restart;
                item.OnDelete += this.Item_OnDelete;
            }

            public LORREVEX_RTMeasurementItem Item { get; }

            public DataGridViewRow Row { get; set; }

            public void Detach()
            {
                this.Item.OnMeasurementItemValueChanged -= this.Item_ValueChanged;
                this.Item.rtMeasurementItemBuffer.OnClearBuffer -= this.Restart;
                this.Item.OnDelete -= this.Item_OnDelete;
            }

            public void Show()
            {
                this.Row.Cells[0].Value = this.Item.Display_name;
                this.Row.Cells[1].Value = this.count == 0 ? string.Empty
                    : string.Format(CultureInfo.CurrentCulture, "{0:G6} {1}", Math.Sqrt(this.sumOfSquares / this.count), this.Item.cachedValue.Unit).Trim();
                this.Row.Cells[2].Value = this.count;
            }

            private void Restart(object sender, EventArgs e)
            {
                this.cursor = this.Item.CreateNewMeasurementCursor(this.Item.DisplayPhysical);
                this.sumOfSquares = 0;
                this.count = 0;
            }

            private void Item_ValueChanged(LORREVEX_Value newValue)
            {
                if (this.window.InvokeRequired)
                {
                    this.window.BeginInvoke(new Action(() => this.Item_ValueChanged(newValue)));
                    return;
                }

                double[] values;
                this.cursor.GetRange(out values);
                foreach (double value in values)
                {
                    this.sumOfSquares += value * value;
                }

                this.count += values.Length;
                if (this.Row.DataGridView != null)
                {
                    this.Show();
                }
            }

            private void Item_OnDelete(object sender, EventArgs e)
            {
                this.window.Remove(this);
            }
        }
    }
}
