namespace BelbeZa.MotionBench.ExportPlugin.Db
{
    partial class SaveToFileDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelLogicalId = new System.Windows.Forms.Label();
            this.numericUpDownLogicalId = new System.Windows.Forms.NumericUpDown();
            this.labelPrefix = new System.Windows.Forms.Label();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.checkBoxParameterDescription = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLogicalId)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLogicalId
            // 
            this.labelLogicalId.AutoSize = true;
            this.labelLogicalId.Location = new System.Drawing.Point(12, 15);
            this.labelLogicalId.Name = "labelLogicalId";
            this.labelLogicalId.Text = "Logical device id:";
            // 
            // numericUpDownLogicalId
            // 
            this.numericUpDownLogicalId.Location = new System.Drawing.Point(120, 13);
            this.numericUpDownLogicalId.Maximum = new decimal(int.MaxValue);
            this.numericUpDownLogicalId.Name = "numericUpDownLogicalId";
            this.numericUpDownLogicalId.Size = new System.Drawing.Size(152, 20);
            this.numericUpDownLogicalId.TabIndex = 0;
            this.numericUpDownLogicalId.Value = new decimal(1);
            // 
            // labelPrefix
            // 
            this.labelPrefix.AutoSize = true;
            this.labelPrefix.Location = new System.Drawing.Point(12, 43);
            this.labelPrefix.Name = "labelPrefix";
            this.labelPrefix.Text = "Prefix:";
            // 
            // textBoxPrefix
            // 
            this.textBoxPrefix.Location = new System.Drawing.Point(120, 40);
            this.textBoxPrefix.Name = "textBoxPrefix";
            this.textBoxPrefix.Size = new System.Drawing.Size(152, 20);
            this.textBoxPrefix.TabIndex = 1;
            // 
            // checkBoxParameterDescription
            // 
            this.checkBoxParameterDescription.AutoSize = true;
            this.checkBoxParameterDescription.Location = new System.Drawing.Point(12, 68);
            this.checkBoxParameterDescription.Name = "checkBoxParameterDescription";
            this.checkBoxParameterDescription.TabIndex = 2;
            this.checkBoxParameterDescription.Text = "Add parameter descriptions";
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(116, 96);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(197, 96);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // SaveToFileDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 131);
            this.Controls.Add(this.labelLogicalId);
            this.Controls.Add(this.numericUpDownLogicalId);
            this.Controls.Add(this.labelPrefix);
            this.Controls.Add(this.textBoxPrefix);
            this.Controls.Add(this.checkBoxParameterDescription);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveToFileDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save To File";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLogicalId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelLogicalId;
        private System.Windows.Forms.NumericUpDown numericUpDownLogicalId;
        private System.Windows.Forms.Label labelPrefix;
        private System.Windows.Forms.TextBox textBoxPrefix;
        private System.Windows.Forms.CheckBox checkBoxParameterDescription;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
    }
}
