namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    partial class GraphLegend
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
            this.axLegend = new NationalInstruments.UI.WindowsForms.Legend();
            ((System.ComponentModel.ISupportInitialize)(this.axLegend)).BeginInit();
            this.SuspendLayout();
            // 
            // axLegend
            // 
            this.axLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axLegend.Location = new System.Drawing.Point(0, 0);
            this.axLegend.Name = "axLegend";
            this.axLegend.Size = new System.Drawing.Size(150, 150);
            this.axLegend.TabIndex = 0;
            this.axLegend.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Legend1_MouseClick);
            this.axLegend.DoubleClick += new System.EventHandler(this.AxLegend_DoubleClick);
            // 
            // GraphLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axLegend);
            this.Name = "GraphLegend";
            ((System.ComponentModel.ISupportInitialize)(this.axLegend)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        private NationalInstruments.UI.WindowsForms.Legend axLegend;
    }
}
