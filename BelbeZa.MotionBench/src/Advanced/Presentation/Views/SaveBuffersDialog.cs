namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using FileDialogExtenders;
    using LORREVEX.RT;
    using NationalInstruments.Tdms;
    using MeasurementSample = BelbeZa.MotionBench.Infrastructure.RT.MeasurementSample;

    /// <summary>
    /// The options of Save Buffers: which measurements' buffers go into the TDMS file. Save
    /// writes one channel group with a time channel (seconds) and a value channel (physical
    /// units) per measurement.
    /// </summary>
    public class SaveBuffersDialog : FileDialogControlBase
    {
        private readonly CheckedListBox listMeasurements;

        public SaveBuffersDialog(IMeasurementService measurementService)
        {
            this.Text = "Save Buffers";
            this.Size = new Size(320, 160);
            this.listMeasurements = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Display_name" };
            foreach (LORREVEX_RTMeasurementItem item in measurementService.LegacyMeasurements)
            {
                this.listMeasurements.Items.Add(item, true);
            }

            this.Controls.Add(this.listMeasurements);
            this.Controls.Add(new Label { Text = "Measurements to save:", Dock = DockStyle.Top });
        }

        /// <summary>
        /// Writes the buffers of the chosen measurements to fileName; an exception tells the
        /// caller (a progress box's work) that writing failed.
        /// </summary>
        public void Save(object sender, DoWorkEventArgs e, string fileName)
        {
            LORREVEX_RTMeasurementItem[] items = this.listMeasurements.CheckedItems.Cast<LORREVEX_RTMeasurementItem>().ToArray();
            using (TdmsFile file = new TdmsFile(fileName, new TdmsFileOptions()))
            {
                TdmsChannelGroup group = file.AddChannelGroup("Measurements");
                foreach (LORREVEX_RTMeasurementItem item in items)
                {
                    MeasurementSample[] samples = item.rtMeasurementItemBuffer.GetBufferAsPhysical();
                    TdmsChannel time = group.AddChannel(item.Display_name + " Time", TdmsDataType.Double, item.Device, "s");
                    TdmsChannel values = group.AddChannel(item.Display_name, TdmsDataType.Double, item.Device, item.cachedValue.Unit);
                    time.AppendData(samples.Select(x => x.Timestamp * 0.0000001).ToArray());
                    values.AppendData(samples.Select(x => x.Value).ToArray());
                }

                file.Save();
            }
        }
    }
}
