namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    partial class Ctrl_LORREVEX_MeasurementDisplay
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pbHeartbeat0 = new System.Windows.Forms.PictureBox();
            this.pbHeartbeat1 = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeartbeat0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeartbeat1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(48, 0);
            this.textBox1.Margin = new System.Windows.Forms.Padding(0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(211, 20);
            this.textBox1.TabIndex = 2;
            this.textBox1.DoubleClick += new System.EventHandler(this.TextBox1_DoubleClick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(259, 20);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.pbHeartbeat0);
            this.flowLayoutPanel1.Controls.Add(this.pbHeartbeat1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(16, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(32, 20);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // pbHeartbeat0
            // 
            this.pbHeartbeat0.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbHeartbeat0.InitialImage = global::BelbeZa.MotionBench.Properties.Resources.flatLine;
            this.pbHeartbeat0.Location = new System.Drawing.Point(0, 0);
            this.pbHeartbeat0.Margin = new System.Windows.Forms.Padding(0);
            this.pbHeartbeat0.Name = "pbHeartbeat0";
            this.pbHeartbeat0.Size = new System.Drawing.Size(16, 20);
            this.pbHeartbeat0.TabIndex = 2;
            this.pbHeartbeat0.TabStop = false;
            // 
            // pbHeartbeat1
            // 
            this.pbHeartbeat1.InitialImage = global::BelbeZa.MotionBench.Properties.Resources.flatLine;
            this.pbHeartbeat1.Location = new System.Drawing.Point(16, 0);
            this.pbHeartbeat1.Margin = new System.Windows.Forms.Padding(0);
            this.pbHeartbeat1.Name = "pbHeartbeat1";
            this.pbHeartbeat1.Size = new System.Drawing.Size(16, 20);
            this.pbHeartbeat1.TabIndex = 3;
            this.pbHeartbeat1.TabStop = false;
            // 
            // Ctrl_LORREVEX_MeasurementDisplay
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Ctrl_LORREVEX_MeasurementDisplay";
            this.Size = new System.Drawing.Size(259, 20);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbHeartbeat0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeartbeat1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.PictureBox pbHeartbeat0;
        private System.Windows.Forms.PictureBox pbHeartbeat1;
    }
}
