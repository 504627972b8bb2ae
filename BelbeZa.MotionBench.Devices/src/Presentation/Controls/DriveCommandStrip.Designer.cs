namespace BelbeZa.MotionBench.Devices.Presentation.Controls {
    partial class DriveCommandStrip {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DriveCommandStrip));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonEnable = new System.Windows.Forms.ToolStripButton();
            this.buttonReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonWriteAccess = new System.Windows.Forms.ToolStripDropDownButton();
            this.readonlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.protectedWriteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullWriteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.buttonEnable,
            this.buttonReset,
            this.toolStripSeparator2,
            this.buttonWriteAccess});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(251, 25);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 0;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // buttonEnable
            // 
            this.buttonEnable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonEnable.Image = ((System.Drawing.Image)(resources.GetObject("buttonEnable.Image")));
            this.buttonEnable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonEnable.Name = "buttonEnable";
            this.buttonEnable.Size = new System.Drawing.Size(46, 22);
            this.buttonEnable.Text = Properties.Resources.LabelEnable;
            this.buttonEnable.ToolTipText = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelEnableDrive;
            this.buttonEnable.Click += new System.EventHandler(this.ButtonEnable_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonReset.Image = ((System.Drawing.Image)(resources.GetObject("buttonReset.Image")));
            this.buttonReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(67, 22);
            this.buttonReset.Text = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelResetError;
            this.buttonReset.ToolTipText = Properties.Resources.LabelResetDriveError;
            this.buttonReset.Click += new System.EventHandler(this.ButtonReset_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // buttonWriteAccess
            // 
            this.buttonWriteAccess.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.readonlyToolStripMenuItem,
            this.protectedWriteToolStripMenuItem,
            this.fullWriteToolStripMenuItem});
            this.buttonWriteAccess.Image = global::BelbeZa.MotionBench.Devices.Properties.Resources.book16;
            this.buttonWriteAccess.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonWriteAccess.Name = "buttonWriteAccess";
            this.buttonWriteAccess.Size = new System.Drawing.Size(92, 22);
            this.buttonWriteAccess.Text = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelReadOnly;
            this.buttonWriteAccess.ToolTipText = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelSetDriveWriteAccess;
            // 
            // readonlyToolStripMenuItem
            // 
            this.readonlyToolStripMenuItem.Image = global::BelbeZa.MotionBench.Devices.Properties.Resources.book16;
            this.readonlyToolStripMenuItem.Name = "readonlyToolStripMenuItem";
            this.readonlyToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.readonlyToolStripMenuItem.Text = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelReadOnly;
            this.readonlyToolStripMenuItem.Click += new System.EventHandler(this.ButtonWriteAccess_Click);
            // 
            // protectedWriteToolStripMenuItem
            // 
            this.protectedWriteToolStripMenuItem.Image = global::BelbeZa.MotionBench.Devices.Properties.Resources.lock16;
            this.protectedWriteToolStripMenuItem.Name = "protectedWriteToolStripMenuItem";
            this.protectedWriteToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.protectedWriteToolStripMenuItem.Text = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelProtectedWrite;
            this.protectedWriteToolStripMenuItem.Click += new System.EventHandler(this.ButtonWriteAccess_Click);
            // 
            // fullWriteToolStripMenuItem
            // 
            this.fullWriteToolStripMenuItem.Image = global::BelbeZa.MotionBench.Devices.Properties.Resources.pen16;
            this.fullWriteToolStripMenuItem.Name = "fullWriteToolStripMenuItem";
            this.fullWriteToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.fullWriteToolStripMenuItem.Text = global::BelbeZa.MotionBench.Devices.Properties.Resources.LabelFullWrite;
            this.fullWriteToolStripMenuItem.Click += new System.EventHandler(this.ButtonWriteAccess_Click);
            // 
            // DriveCommandStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(50, 0);
            this.Name = "DriveCommandStrip";
            this.Size = new System.Drawing.Size(251, 25);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton buttonEnable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton buttonReset;
        private System.Windows.Forms.ToolStripDropDownButton buttonWriteAccess;
        private System.Windows.Forms.ToolStripMenuItem readonlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem protectedWriteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullWriteToolStripMenuItem;


    }
}
