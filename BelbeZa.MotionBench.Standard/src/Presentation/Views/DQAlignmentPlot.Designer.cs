namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    partial class DqAlignmentPlot
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.multiGraph1 = new NationalInstruments.UI.WindowsForms.ScatterGraph();
            this.xyCursor1 = new NationalInstruments.UI.XYCursor();
            this.thetaElectrical = new NationalInstruments.UI.ScatterPlot();
            this.xAxis = new NationalInstruments.UI.XAxis();
            this.yAxis = new NationalInstruments.UI.YAxis();
            this.xyCursor3 = new NationalInstruments.UI.XYCursor();
            this.thetaCommutation = new NationalInstruments.UI.ScatterPlot();
            this.legend1 = new NationalInstruments.UI.WindowsForms.Legend();
            this.legendItem1 = new NationalInstruments.UI.LegendItem();
            this.legendItem2 = new NationalInstruments.UI.LegendItem();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.multiGraph2 = new NationalInstruments.UI.WindowsForms.ScatterGraph();
            this.xyCursor2 = new NationalInstruments.UI.XYCursor();
            this.DQCurrentCommand = new NationalInstruments.UI.ScatterPlot();
            this.xAxis1 = new NationalInstruments.UI.XAxis();
            this.yAxis1 = new NationalInstruments.UI.YAxis();
            this.xyCursor4 = new NationalInstruments.UI.XYCursor();
            this.DQCurrentFeedback = new NationalInstruments.UI.ScatterPlot();
            this.legend2 = new NationalInstruments.UI.WindowsForms.Legend();
            this.legendItem3 = new NationalInstruments.UI.LegendItem();
            this.legendItem4 = new NationalInstruments.UI.LegendItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiGraph1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.legend1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.multiGraph2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.legend2)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer4);
            this.splitContainer1.Size = new System.Drawing.Size(826, 654);
            this.splitContainer1.SplitterDistance = 327;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.multiGraph1);
            this.splitContainer3.Panel2.Controls.Add(this.legend1);
            this.splitContainer3.Panel2MinSize = 200;
            this.splitContainer3.Size = new System.Drawing.Size(826, 327);
            this.splitContainer3.SplitterDistance = 622;
            this.splitContainer3.TabIndex = 1;
            // 
            // multiGraph1
            // 
            this.multiGraph1.Border = NationalInstruments.UI.Border.None;
            this.multiGraph1.Cursors.AddRange(new NationalInstruments.UI.XYCursor[] {
            this.xyCursor1,
            this.xyCursor3});
            this.multiGraph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multiGraph1.InteractionMode = NationalInstruments.UI.GraphInteractionModes.ZoomX
                | NationalInstruments.UI.GraphInteractionModes.ZoomY
                | NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint
                | NationalInstruments.UI.GraphInteractionModes.PanX
                | NationalInstruments.UI.GraphInteractionModes.PanY
                | NationalInstruments.UI.GraphInteractionModes.DragCursor
                | NationalInstruments.UI.GraphInteractionModes.DragAnnotationCaption
                | NationalInstruments.UI.GraphInteractionModes.EditRange;
            this.multiGraph1.Location = new System.Drawing.Point(0, 0);
            this.multiGraph1.Name = "multiGraph1";
            this.multiGraph1.Plots.AddRange(new NationalInstruments.UI.ScatterPlot[] {
            this.thetaElectrical,
            this.thetaCommutation});
            this.multiGraph1.Size = new System.Drawing.Size(622, 327);
            this.multiGraph1.TabIndex = 3;
            this.multiGraph1.UseColorGenerator = true;
            this.multiGraph1.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xAxis});
            this.multiGraph1.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yAxis});
            this.multiGraph1.Zoom += new NationalInstruments.UI.ActionEventHandler(this.multiGraph1_Zoom);
            this.multiGraph1.Pan += new NationalInstruments.UI.ActionEventHandler(this.multiGraph1_Pan);
            this.multiGraph1.ZoomPanUndone += new NationalInstruments.UI.ActionEventHandler(this.multiGraph1_ZoomPanUndone);
            this.multiGraph1.ZoomPanReset += new NationalInstruments.UI.ActionEventHandler(this.multiGraph1_ZoomPanReset);
            // 
            // xyCursor1
            // 
            this.xyCursor1.Color = System.Drawing.Color.FromArgb(255, 192, 128);
            this.xyCursor1.LabelVisible = true;
            this.xyCursor1.Plot = this.thetaElectrical;
            this.xyCursor1.Visible = false;
            // 
            // thetaElectrical
            // 
            this.thetaElectrical.HistoryCapacity = 1000000;
            this.thetaElectrical.LineColor = System.Drawing.Color.Gold;
            this.thetaElectrical.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.thetaElectrical.PointColor = System.Drawing.Color.Gold;
            this.thetaElectrical.XAxis = this.xAxis;
            this.thetaElectrical.YAxis = this.yAxis;
            // 
            // xAxis
            // 
            this.xAxis.Caption = "Time (s)";
            this.xAxis.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // yAxis
            // 
            this.yAxis.Caption = "Theta Electrical And Theta Comm. ";
            this.yAxis.MinimumWidth = 100;
            this.yAxis.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // xyCursor3
            // 
            this.xyCursor3.Color = System.Drawing.Color.FromArgb(0, 192, 0);
            this.xyCursor3.LabelVisible = true;
            this.xyCursor3.Plot = this.thetaCommutation;
            this.xyCursor3.Visible = false;
            // 
            // thetaCommutation
            // 
            this.thetaCommutation.HistoryCapacity = 1000000;
            this.thetaCommutation.LineColor = System.Drawing.Color.Lime;
            this.thetaCommutation.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.thetaCommutation.PointColor = System.Drawing.Color.Lime;
            this.thetaCommutation.XAxis = this.xAxis;
            this.thetaCommutation.YAxis = this.yAxis;
            // 
            // legend1
            // 
            this.legend1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.legend1.Items.AddRange(new NationalInstruments.UI.LegendItem[] {
            this.legendItem1,
            this.legendItem2});
            this.legend1.Location = new System.Drawing.Point(0, 0);
            this.legend1.Name = "legend1";
            this.legend1.Size = new System.Drawing.Size(200, 327);
            this.legend1.TabIndex = 12;
            // 
            // legendItem1
            // 
            this.legendItem1.Source = this.thetaElectrical;
            this.legendItem1.Text = "Theta Electrical";
            // 
            // legendItem2
            // 
            this.legendItem2.Source = this.thetaCommutation;
            this.legendItem2.Text = "Theta Commutation";
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer4.Location = new System.Drawing.Point(0, 0);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Panel1.Controls.Add(this.multiGraph2);
            this.splitContainer4.Panel2.Controls.Add(this.legend2);
            this.splitContainer4.Size = new System.Drawing.Size(826, 323);
            this.splitContainer4.SplitterDistance = 622;
            this.splitContainer4.TabIndex = 1;
            // 
            // multiGraph2
            // 
            this.multiGraph2.Border = NationalInstruments.UI.Border.None;
            this.multiGraph2.Cursors.AddRange(new NationalInstruments.UI.XYCursor[] {
            this.xyCursor2,
            this.xyCursor4});
            this.multiGraph2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multiGraph2.InteractionMode = NationalInstruments.UI.GraphInteractionModes.ZoomX
                | NationalInstruments.UI.GraphInteractionModes.ZoomY
                | NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint
                | NationalInstruments.UI.GraphInteractionModes.PanX
                | NationalInstruments.UI.GraphInteractionModes.PanY
                | NationalInstruments.UI.GraphInteractionModes.DragCursor
                | NationalInstruments.UI.GraphInteractionModes.DragAnnotationCaption
                | NationalInstruments.UI.GraphInteractionModes.EditRange;
            this.multiGraph2.Location = new System.Drawing.Point(0, 0);
            this.multiGraph2.Name = "multiGraph2";
            this.multiGraph2.Plots.AddRange(new NationalInstruments.UI.ScatterPlot[] {
            this.DQCurrentCommand,
            this.DQCurrentFeedback});
            this.multiGraph2.Size = new System.Drawing.Size(622, 323);
            this.multiGraph2.TabIndex = 4;
            this.multiGraph2.UseColorGenerator = true;
            this.multiGraph2.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xAxis1});
            this.multiGraph2.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yAxis1});
            this.multiGraph2.Zoom += new NationalInstruments.UI.ActionEventHandler(this.multiGraph2_Zoom);
            this.multiGraph2.Pan += new NationalInstruments.UI.ActionEventHandler(this.multiGraph2_Pan);
            this.multiGraph2.ZoomPanUndone += new NationalInstruments.UI.ActionEventHandler(this.multiGraph2_ZoomPanUndone);
            // 
            // xyCursor2
            // 
            this.xyCursor2.Color = System.Drawing.Color.FromArgb(255, 192, 128);
            this.xyCursor2.LabelVisible = true;
            this.xyCursor2.Plot = this.DQCurrentCommand;
            this.xyCursor2.Visible = false;
            // 
            // DQCurrentCommand
            // 
            this.DQCurrentCommand.LineColor = System.Drawing.Color.Gold;
            this.DQCurrentCommand.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.DQCurrentCommand.PointColor = System.Drawing.Color.Gold;
            this.DQCurrentCommand.XAxis = this.xAxis1;
            this.DQCurrentCommand.YAxis = this.yAxis1;
            // 
            // xAxis1
            // 
            this.xAxis1.Caption = "Time (s)";
            this.xAxis1.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // yAxis1
            // 
            this.yAxis1.Caption = "DQ Current Command And Feedback";
            this.yAxis1.MinimumWidth = 100;
            this.yAxis1.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // xyCursor4
            // 
            this.xyCursor4.Color = System.Drawing.Color.FromArgb(0, 192, 0);
            this.xyCursor4.LabelVisible = true;
            this.xyCursor4.Plot = this.DQCurrentFeedback;
            this.xyCursor4.Visible = false;
            // 
            // DQCurrentFeedback
            // 
            this.DQCurrentFeedback.LineColor = System.Drawing.Color.Lime;
            this.DQCurrentFeedback.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserDefinedColor;
            this.DQCurrentFeedback.PointColor = System.Drawing.Color.Lime;
            this.DQCurrentFeedback.XAxis = this.xAxis1;
            this.DQCurrentFeedback.YAxis = this.yAxis1;
            // 
            // legend2
            // 
            this.legend2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.legend2.Items.AddRange(new NationalInstruments.UI.LegendItem[] {
            this.legendItem3,
            this.legendItem4});
            this.legend2.Location = new System.Drawing.Point(0, 0);
            this.legend2.Name = "legend2";
            this.legend2.Size = new System.Drawing.Size(200, 323);
            this.legend2.TabIndex = 12;
            // 
            // legendItem3
            // 
            this.legendItem3.Source = this.DQCurrentCommand;
            this.legendItem3.Text = "DQ Current Command";
            // 
            // legendItem4
            // 
            this.legendItem4.Source = this.DQCurrentFeedback;
            this.legendItem4.Text = "DQ Current Feedback";
            // 
            // DqAlignmentPlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DqAlignmentPlot";
            this.Size = new System.Drawing.Size(826, 654);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.multiGraph1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.legend1)).EndInit();
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
            this.splitContainer4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.multiGraph2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.legend2)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private NationalInstruments.UI.WindowsForms.ScatterGraph multiGraph1;
        private NationalInstruments.UI.ScatterPlot thetaElectrical;
        private NationalInstruments.UI.XAxis xAxis;
        private NationalInstruments.UI.YAxis yAxis;
        private NationalInstruments.UI.ScatterPlot thetaCommutation;
        private NationalInstruments.UI.WindowsForms.Legend legend1;
        private NationalInstruments.UI.LegendItem legendItem1;
        private NationalInstruments.UI.LegendItem legendItem2;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private NationalInstruments.UI.WindowsForms.ScatterGraph multiGraph2;
        private NationalInstruments.UI.ScatterPlot DQCurrentCommand;
        private NationalInstruments.UI.XAxis xAxis1;
        private NationalInstruments.UI.YAxis yAxis1;
        private NationalInstruments.UI.ScatterPlot DQCurrentFeedback;
        private NationalInstruments.UI.WindowsForms.Legend legend2;
        private NationalInstruments.UI.LegendItem legendItem3;
        private NationalInstruments.UI.LegendItem legendItem4;
        private NationalInstruments.UI.XYCursor xyCursor1;
        private NationalInstruments.UI.XYCursor xyCursor2;
        private NationalInstruments.UI.XYCursor xyCursor3;
        private NationalInstruments.UI.XYCursor xyCursor4;
    }
}
