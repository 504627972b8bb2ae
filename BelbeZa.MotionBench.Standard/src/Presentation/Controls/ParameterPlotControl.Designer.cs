namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    partial class ParameterPlotControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.plotFrame = new BelbeZa.MotionBench.Standard.Presentation.Views.PlotFrame();
            this.SuspendLayout();
            // 
            // plotFrame
            // 
            this.plotFrame.CurrentPlotPage = null;
            this.plotFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotFrame.Location = new System.Drawing.Point(0, 0);
            this.plotFrame.Name = "plotFrame";
            this.plotFrame.ShowCursorButton = true;
            this.plotFrame.Size = new System.Drawing.Size(670, 397);
            this.plotFrame.TabIndex = 0;
            // 
            // ParameterPlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plotFrame);
            this.Name = "ParameterPlotControl";
            this.Size = new System.Drawing.Size(670, 397);
            this.ResumeLayout(false);

        }

        #endregion

        private BelbeZa.MotionBench.Standard.Presentation.Views.PlotFrame plotFrame;
    }
}
