namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    partial class PlotFrame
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
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.buttonFullView = new System.Windows.Forms.ToolStripButton();
            this.buttonZoomIn = new System.Windows.Forms.ToolStripButton();
            this.buttonZoomOut = new System.Windows.Forms.ToolStripButton();
            this.buttonZoomFit = new System.Windows.Forms.ToolStripButton();
            this.buttonZoom = new System.Windows.Forms.ToolStripDropDownButton();
            this.buttonZoomVertical = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonZoomHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonZoomAll = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonShowPoints = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.comboBoxGraphs = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonShowCursor = new System.Windows.Forms.ToolStripButton();
            this.panel_Plot = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonFullView,
            this.buttonZoomIn,
            this.buttonZoomOut,
            this.buttonZoomFit,
            this.buttonZoom,
            this.buttonShowPoints,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this.comboBoxGraphs,
            this.toolStripSeparator2,
            this.buttonShowCursor});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.MinimumSize = new System.Drawing.Size(0, 25);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(516, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // buttonFullView
            // 
            this.buttonFullView.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttonFullView.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.expand16;
            this.buttonFullView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonFullView.Name = "buttonFullView";
            this.buttonFullView.Size = new System.Drawing.Size(74, 22);
            this.buttonFullView.Text = "Full View";
            this.buttonFullView.Click += new System.EventHandler(this.buttonFullView_Click);
            // 
            // buttonZoomIn
            // 
            this.buttonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonZoomIn.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.zoomIn16;
            this.buttonZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonZoomIn.Name = "buttonZoomIn";
            this.buttonZoomIn.Size = new System.Drawing.Size(23, 22);
            this.buttonZoomIn.Text = "Zoom In";
            this.buttonZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
            // 
            // buttonZoomOut
            // 
            this.buttonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonZoomOut.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.zoomOut16;
            this.buttonZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonZoomOut.Name = "buttonZoomOut";
            this.buttonZoomOut.Size = new System.Drawing.Size(23, 22);
            this.buttonZoomOut.Text = "Zoom Out";
            this.buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
            // 
            // buttonZoomFit
            // 
            this.buttonZoomFit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonZoomFit.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.zoomFit16;
            this.buttonZoomFit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonZoomFit.Name = "buttonZoomFit";
            this.buttonZoomFit.Size = new System.Drawing.Size(23, 22);
            this.buttonZoomFit.Text = "toolStripButton1";
            this.buttonZoomFit.ToolTipText = "Zoom Fit";
            this.buttonZoomFit.Click += new System.EventHandler(this.buttonZoomFit_Click);
            // 
            // buttonZoom
            // 
            this.buttonZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonZoomVertical,
            this.buttonZoomHorizontal,
            this.buttonZoomAll});
            this.buttonZoom.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.magnifier16;
            this.buttonZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonZoom.Name = "buttonZoom";
            this.buttonZoom.Size = new System.Drawing.Size(50, 22);
            this.buttonZoom.Text = "All";
            this.buttonZoom.ToolTipText = "Specify the zoom type. SHIFT + Click\'n\'Drag to zoom.";
            // 
            // buttonZoomVertical
            // 
            this.buttonZoomVertical.Name = "buttonZoomVertical";
            this.buttonZoomVertical.Size = new System.Drawing.Size(129, 22);
            this.buttonZoomVertical.Text = "Vertical";
            this.buttonZoomVertical.Click += new System.EventHandler(this.buttonZoomMode_Click);
            // 
            // buttonZoomHorizontal
            // 
            this.buttonZoomHorizontal.Name = "buttonZoomHorizontal";
            this.buttonZoomHorizontal.Size = new System.Drawing.Size(129, 22);
            this.buttonZoomHorizontal.Text = "Horizontal";
            this.buttonZoomHorizontal.Click += new System.EventHandler(this.buttonZoomMode_Click);
            // 
            // buttonZoomAll
            // 
            this.buttonZoomAll.Name = "buttonZoomAll";
            this.buttonZoomAll.Size = new System.Drawing.Size(129, 22);
            this.buttonZoomAll.Text = "All";
            this.buttonZoomAll.Click += new System.EventHandler(this.buttonZoomMode_Click);
            // 
            // buttonShowPoints
            // 
            this.buttonShowPoints.CheckOnClick = true;
            this.buttonShowPoints.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.graphPoints16;
            this.buttonShowPoints.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonShowPoints.Name = "buttonShowPoints";
            this.buttonShowPoints.Size = new System.Drawing.Size(92, 22);
            this.buttonShowPoints.Text = "Show Points";
            this.buttonShowPoints.ToolTipText = "Show / Hide data points on the graph";
            this.buttonShowPoints.Click += new System.EventHandler(this.buttonShowPoints_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(35, 22);
            this.toolStripLabel1.Text = "View:";
            this.toolStripLabel1.Visible = false;
            // 
            // comboBoxGraphs
            // 
            this.comboBoxGraphs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGraphs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.comboBoxGraphs.Name = "comboBoxGraphs";
            this.comboBoxGraphs.Size = new System.Drawing.Size(121, 25);
            this.comboBoxGraphs.Visible = false;
            this.comboBoxGraphs.SelectedIndexChanged += new System.EventHandler(this.comboBoxGraphs_SelectedIndexChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator2.Visible = false;
            // 
            // buttonShowCursor
            // 
            this.buttonShowCursor.CheckOnClick = true;
            this.buttonShowCursor.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.cursorControl;
            this.buttonShowCursor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonShowCursor.Name = "buttonShowCursor";
            this.buttonShowCursor.Size = new System.Drawing.Size(94, 22);
            this.buttonShowCursor.Text = "Show Cursor";
            this.buttonShowCursor.ToolTipText = "Show / Hide cursor on the graph";
            this.buttonShowCursor.Visible = false;
            this.buttonShowCursor.Click += new System.EventHandler(this.buttonShowCursor_Click);
            // 
            // panel_Plot
            // 
            this.panel_Plot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Plot.Location = new System.Drawing.Point(0, 25);
            this.panel_Plot.Name = "panel_Plot";
            this.panel_Plot.Size = new System.Drawing.Size(516, 364);
            this.panel_Plot.TabIndex = 19;
            // 
            // PlotFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel_Plot);
            this.Controls.Add(this.toolStrip);
            this.Name = "PlotFrame";
            this.Size = new System.Drawing.Size(516, 389);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton buttonFullView;
        private System.Windows.Forms.ToolStripButton buttonZoomIn;
        private System.Windows.Forms.ToolStripButton buttonZoomOut;
        private System.Windows.Forms.ToolStripButton buttonZoomFit;
        private System.Windows.Forms.ToolStripDropDownButton buttonZoom;
        private System.Windows.Forms.ToolStripMenuItem buttonZoomVertical;
        private System.Windows.Forms.ToolStripMenuItem buttonZoomHorizontal;
        private System.Windows.Forms.ToolStripMenuItem buttonZoomAll;
        private System.Windows.Forms.ToolStripButton buttonShowPoints;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripComboBox comboBoxGraphs;
        private System.Windows.Forms.Panel panel_Plot;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton buttonShowCursor;
    }
}
