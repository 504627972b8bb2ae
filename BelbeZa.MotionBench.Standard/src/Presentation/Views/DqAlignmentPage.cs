using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Shows the D/Q alignment graphs (electrical and commutation angle, commanded and measured
    /// D/Q current) of the drive in a plot frame.
    /// </summary>
    public class DqAlignmentPage : Page
    {
        private readonly PlotFrame plotFrame;
        private DqAlignmentPlot dqAlignmentPlot;

        public DqAlignmentPage()
        {
            this.plotFrame = new PlotFrame { Dock = DockStyle.Fill, ShowCursorButton = true };
            this.Controls.Add(this.plotFrame);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            // Showing the plot runs its InitPage, which registers its measurements.
            this.dqAlignmentPlot = new DqAlignmentPlot(this.Device, this.MeasurementService);
            this.plotFrame.AddPlotPage(this.dqAlignmentPlot);
            this.MeasurementService.Start();
        }

        /// <summary>
        /// The plot has no way to deregister its measurements, so all are dropped.
        /// </summary>
        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            if (this.dqAlignmentPlot != null)
            {
                this.MeasurementService.Reset();
            }
        }
    }
}
