namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    partial class ParameterPlot
    {
        private System.ComponentModel.IContainer components = null;

        private NationalInstruments.UI.WindowsForms.ScatterGraph plotGraph;
        private NationalInstruments.UI.ScatterPlot encoderCosineVsTime;
        private NationalInstruments.UI.XAxis xAxis1;
        private NationalInstruments.UI.YAxis yAxis1;
        private NationalInstruments.UI.ScatterPlot encoderSineVsTime;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.plotGraph = new NationalInstruments.UI.WindowsForms.ScatterGraph();
            this.encoderCosineVsTime = new NationalInstruments.UI.ScatterPlot();
            this.xAxis1 = new NationalInstruments.UI.XAxis();
            this.yAxis1 = new NationalInstruments.UI.YAxis();
            this.encoderSineVsTime = new NationalInstruments.UI.ScatterPlot();
            ((System.ComponentModel.ISupportInitialize)(this.plotGraph)).BeginInit();
            this.SuspendLayout();
            // 
            // plotGraph
            // 
            this.plotGraph.Border = NationalInstruments.UI.Border.None;
            this.plotGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotGraph.InteractionMode = ((NationalInstruments.UI.GraphInteractionModes)((((((NationalInstruments.UI.GraphInteractionModes.ZoomX
                | NationalInstruments.UI.GraphInteractionModes.ZoomY)
                | NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint)
                | NationalInstruments.UI.GraphInteractionModes.PanX)
                | NationalInstruments.UI.GraphInteractionModes.PanY)
                | NationalInstruments.UI.GraphInteractionModes.DragCursor)
                | NationalInstruments.UI.GraphInteractionModes.EditRange));
            this.plotGraph.Location = new System.Drawing.Point(0, 0);
            this.plotGraph.Name = "plotGraph";
            this.plotGraph.Plots.AddRange(new NationalInstruments.UI.ScatterPlot[] {
            this.encoderCosineVsTime,
            this.encoderSineVsTime});
            this.plotGraph.Size = new System.Drawing.Size(614, 417);
            this.plotGraph.TabIndex = 3;
            this.plotGraph.UseColorGenerator = true;
            this.plotGraph.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xAxis1});
            this.plotGraph.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yAxis1});
            this.plotGraph.ZoomAnimation = false;
            // 
            // encoderCosineVsTime
            // 
            this.encoderCosineVsTime.LineColor = System.Drawing.Color.DodgerBlue;
            this.encoderCosineVsTime.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.encoderCosineVsTime.PointColor = System.Drawing.Color.DodgerBlue;
            this.encoderCosineVsTime.XAxis = this.xAxis1;
            this.encoderCosineVsTime.YAxis = this.yAxis1;
            // 
            // xAxis1
            // 
            this.xAxis1.Caption = "Time [s]";
            this.xAxis1.Mode = NationalInstruments.UI.AxisMode.StripChart;
            // 
            // encoderSineVsTime
            // 
            this.encoderSineVsTime.LineColor = System.Drawing.Color.Yellow;
            this.encoderSineVsTime.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.encoderSineVsTime.XAxis = this.xAxis1;
            this.encoderSineVsTime.YAxis = this.yAxis1;
            // 
            // ParameterPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plotGraph);
            this.Name = "ParameterPlot";
            this.Size = new System.Drawing.Size(614, 417);
            ((System.ComponentModel.ISupportInitialize)(this.plotGraph)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
