namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    partial class MeasurementListWindow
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementListWindow));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tslX = new System.Windows.Forms.ToolStripLabel();
            this.tscbX = new System.Windows.Forms.ToolStripComboBox();
            this.tssY = new System.Windows.Forms.ToolStripSeparator();
            this.tslY = new System.Windows.Forms.ToolStripLabel();
            this.tscbY = new System.Windows.Forms.ToolStripComboBox();
            this.tssZ = new System.Windows.Forms.ToolStripSeparator();
            this.tslZ = new System.Windows.Forms.ToolStripLabel();
            this.tscbZ = new System.Windows.Forms.ToolStripComboBox();
            this.tss4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsl4 = new System.Windows.Forms.ToolStripLabel();
            this.tscb4 = new System.Windows.Forms.ToolStripComboBox();
            this.tss5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsl5 = new System.Windows.Forms.ToolStripLabel();
            this.tscb5 = new System.Windows.Forms.ToolStripComboBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip2);
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dataGridView1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(778, 105);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(778, 155);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslX,
            this.tscbX,
            this.tssY,
            this.tslY,
            this.tscbY,
            this.tssZ,
            this.tslZ,
            this.tscbZ,
            this.tss4,
            this.tsl4,
            this.tscb4,
            this.tss5,
            this.tsl5,
            this.tscb5});
            this.toolStrip2.Location = new System.Drawing.Point(3, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(480, 25);
            this.toolStrip2.TabIndex = 0;
            // 
            // tslX
            // 
            this.tslX.Name = "tslX";
            this.tslX.Size = new System.Drawing.Size(14, 22);
            this.tslX.Text = "X";
            // 
            // tscbX
            // 
            this.tscbX.Name = "tscbX";
            this.tscbX.Size = new System.Drawing.Size(75, 25);
            // 
            // tssY
            // 
            this.tssY.Name = "tssY";
            this.tssY.Size = new System.Drawing.Size(6, 25);
            // 
            // tslY
            // 
            this.tslY.Name = "tslY";
            this.tslY.Size = new System.Drawing.Size(14, 22);
            this.tslY.Text = "Y";
            // 
            // tscbY
            // 
            this.tscbY.Name = "tscbY";
            this.tscbY.Size = new System.Drawing.Size(75, 25);
            // 
            // tssZ
            // 
            this.tssZ.Name = "tssZ";
            this.tssZ.Size = new System.Drawing.Size(6, 25);
            // 
            // tslZ
            // 
            this.tslZ.Name = "tslZ";
            this.tslZ.Size = new System.Drawing.Size(14, 22);
            this.tslZ.Text = "Z";
            // 
            // tscbZ
            // 
            this.tscbZ.Name = "tscbZ";
            this.tscbZ.Size = new System.Drawing.Size(75, 25);
            // 
            // tss4
            // 
            this.tss4.Name = "tss4";
            this.tss4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsl4
            // 
            this.tsl4.Name = "tsl4";
            this.tsl4.Size = new System.Drawing.Size(13, 22);
            this.tsl4.Text = "4";
            // 
            // tscb4
            // 
            this.tscb4.Name = "tscb4";
            this.tscb4.Size = new System.Drawing.Size(75, 25);
            // 
            // tss5
            // 
            this.tss5.Name = "tss5";
            this.tss5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsl5
            // 
            this.tsl5.Name = "tsl5";
            this.tsl5.Size = new System.Drawing.Size(13, 22);
            this.tsl5.Text = "5";
            // 
            // tscb5
            // 
            this.tscb5.Name = "tscb5";
            this.tscb5.Size = new System.Drawing.Size(75, 25);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowDrop = true;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(778, 105);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form_DragDrop);
            this.dataGridView1.DragOver += new System.Windows.Forms.DragEventHandler(this.Form_DragOver);
            this.dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGridView1_MouseDown);
            // 
            // BottomToolStripPanel
            // 
            this.BottomToolStripPanel.Location = new System.Drawing.Point(0, 0);
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.BottomToolStripPanel.Size = new System.Drawing.Size(0, 0);
            // 
            // ContentPanel
            // 
            this.ContentPanel.Size = new System.Drawing.Size(150, 14);
            // 
            // MeasurementListWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(778, 155);
            this.Controls.Add(this.toolStripContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MeasurementListWindow";
            this.Text = "Measurement List";
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripLabel tslX;
        private System.Windows.Forms.ToolStripComboBox tscbX;
        private System.Windows.Forms.ToolStripSeparator tssY;
        private System.Windows.Forms.ToolStripLabel tslY;
        private System.Windows.Forms.ToolStripComboBox tscbY;
        private System.Windows.Forms.ToolStripSeparator tssZ;
        private System.Windows.Forms.ToolStripLabel tslZ;
        private System.Windows.Forms.ToolStripComboBox tscbZ;
        private System.Windows.Forms.ToolStripSeparator tss4;
        private System.Windows.Forms.ToolStripLabel tsl4;
        private System.Windows.Forms.ToolStripComboBox tscb4;
        private System.Windows.Forms.ToolStripSeparator tss5;
        private System.Windows.Forms.ToolStripLabel tsl5;
        private System.Windows.Forms.ToolStripComboBox tscb5;
        private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
        private System.Windows.Forms.ToolStripContentPanel ContentPanel;
    }
}
