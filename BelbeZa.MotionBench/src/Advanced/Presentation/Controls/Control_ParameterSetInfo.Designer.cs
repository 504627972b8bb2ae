namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    public partial class Control_ParameterSetInfo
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.button_SaveToFile = new System.Windows.Forms.Button();
            this.button_WriteToDevice = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_ParameterSetLabel = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button_LoadFromFile = new System.Windows.Forms.Button();
            this.button_LoadFromDevice = new System.Windows.Forms.Button();
            this.textBox_Notes = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_Filename = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label_SetIndex = new System.Windows.Forms.Label();
            this.numericUpDown_ParameterCount = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_SetIndex = new System.Windows.Forms.NumericUpDown();
            this.textBox_Database = new System.Windows.Forms.TextBox();
            this.label_DatabaseRefernce = new System.Windows.Forms.Label();
            this.button_SelectDatabase = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressBarLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ParameterCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_SetIndex)).BeginInit();
            this.SuspendLayout();
            // 
            // button_SaveToFile
            // 
            this.button_SaveToFile.Location = new System.Drawing.Point(227, 224);
            this.button_SaveToFile.Name = "button_SaveToFile";
            this.button_SaveToFile.Size = new System.Drawing.Size(102, 28);
            this.button_SaveToFile.TabIndex = 0;
            this.button_SaveToFile.Text = "Save to file...";
            this.button_SaveToFile.UseVisualStyleBackColor = true;
            this.button_SaveToFile.Click += new System.EventHandler(this.Button_SaveToFile_Click);
            // 
            // button_WriteToDevice
            // 
            this.button_WriteToDevice.Location = new System.Drawing.Point(228, 258);
            this.button_WriteToDevice.Name = "button_WriteToDevice";
            this.button_WriteToDevice.Size = new System.Drawing.Size(102, 28);
            this.button_WriteToDevice.TabIndex = 1;
            this.button_WriteToDevice.Text = "Save to Device...";
            this.button_WriteToDevice.UseVisualStyleBackColor = true;
            this.button_WriteToDevice.Click += new System.EventHandler(this.Button_WriteToDevice_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(73, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Label";
            // 
            // textBox_ParameterSetLabel
            // 
            this.textBox_ParameterSetLabel.Location = new System.Drawing.Point(111, 41);
            this.textBox_ParameterSetLabel.Name = "textBox_ParameterSetLabel";
            this.textBox_ParameterSetLabel.Size = new System.Drawing.Size(330, 20);
            this.textBox_ParameterSetLabel.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Total Parameters:";
            // 
            // button_LoadFromFile
            // 
            this.button_LoadFromFile.Location = new System.Drawing.Point(112, 224);
            this.button_LoadFromFile.Name = "button_LoadFromFile";
            this.button_LoadFromFile.Size = new System.Drawing.Size(109, 28);
            this.button_LoadFromFile.TabIndex = 0;
            this.button_LoadFromFile.Text = "Load from File...";
            this.button_LoadFromFile.UseVisualStyleBackColor = true;
            this.button_LoadFromFile.Click += new System.EventHandler(this.Button_LoadFromFile_Click);
            // 
            // button_LoadFromDevice
            // 
            this.button_LoadFromDevice.Location = new System.Drawing.Point(112, 258);
            this.button_LoadFromDevice.Name = "button_LoadFromDevice";
            this.button_LoadFromDevice.Size = new System.Drawing.Size(110, 28);
            this.button_LoadFromDevice.TabIndex = 4;
            this.button_LoadFromDevice.Text = "Load from Device...";
            this.button_LoadFromDevice.UseVisualStyleBackColor = true;
            this.button_LoadFromDevice.Click += new System.EventHandler(this.Button_LoadFromDevice_Click);
            // 
            // textBox_Notes
            // 
            this.textBox_Notes.Location = new System.Drawing.Point(111, 91);
            this.textBox_Notes.Multiline = true;
            this.textBox_Notes.Name = "textBox_Notes";
            this.textBox_Notes.Size = new System.Drawing.Size(330, 84);
            this.textBox_Notes.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(67, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Output";
            // 
            // textBox_Filename
            // 
            this.textBox_Filename.Location = new System.Drawing.Point(111, 65);
            this.textBox_Filename.Name = "textBox_Filename";
            this.textBox_Filename.Size = new System.Drawing.Size(330, 20);
            this.textBox_Filename.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Filename / Device";
            // 
            // label_SetIndex
            // 
            this.label_SetIndex.AutoSize = true;
            this.label_SetIndex.Location = new System.Drawing.Point(310, 18);
            this.label_SetIndex.Name = "label_SetIndex";
            this.label_SetIndex.Size = new System.Drawing.Size(55, 13);
            this.label_SetIndex.TabIndex = 2;
            this.label_SetIndex.Text = "Set Index:";
            // 
            // numericUpDown_ParameterCount
            // 
            this.numericUpDown_ParameterCount.Enabled = false;
            this.numericUpDown_ParameterCount.Location = new System.Drawing.Point(112, 15);
            this.numericUpDown_ParameterCount.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.numericUpDown_ParameterCount.Name = "numericUpDown_ParameterCount";
            this.numericUpDown_ParameterCount.ReadOnly = true;
            this.numericUpDown_ParameterCount.Size = new System.Drawing.Size(102, 20);
            this.numericUpDown_ParameterCount.TabIndex = 5;
            // 
            // numericUpDown_SetIndex
            // 
            this.numericUpDown_SetIndex.Enabled = false;
            this.numericUpDown_SetIndex.Location = new System.Drawing.Point(371, 16);
            this.numericUpDown_SetIndex.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.numericUpDown_SetIndex.Name = "numericUpDown_SetIndex";
            this.numericUpDown_SetIndex.ReadOnly = true;
            this.numericUpDown_SetIndex.Size = new System.Drawing.Size(70, 20);
            this.numericUpDown_SetIndex.TabIndex = 6;
            // 
            // textBox_Database
            // 
            this.textBox_Database.Location = new System.Drawing.Point(112, 185);
            this.textBox_Database.Name = "textBox_Database";
            this.textBox_Database.ReadOnly = true;
            this.textBox_Database.Size = new System.Drawing.Size(330, 20);
            this.textBox_Database.TabIndex = 3;
            // 
            // label_DatabaseRefernce
            // 
            this.label_DatabaseRefernce.AutoSize = true;
            this.label_DatabaseRefernce.Location = new System.Drawing.Point(53, 188);
            this.label_DatabaseRefernce.Name = "label_DatabaseRefernce";
            this.label_DatabaseRefernce.Size = new System.Drawing.Size(53, 13);
            this.label_DatabaseRefernce.TabIndex = 2;
            this.label_DatabaseRefernce.Text = "Database";
            // 
            // button_SelectDatabase
            // 
            this.button_SelectDatabase.Location = new System.Drawing.Point(448, 184);
            this.button_SelectDatabase.Name = "button_SelectDatabase";
            this.button_SelectDatabase.Size = new System.Drawing.Size(42, 21);
            this.button_SelectDatabase.TabIndex = 7;
            this.button_SelectDatabase.Text = "...";
            this.button_SelectDatabase.UseVisualStyleBackColor = true;
            this.button_SelectDatabase.Click += new System.EventHandler(this.Button_SelectDatabase_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(112, 316);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(217, 23);
            this.progressBar.TabIndex = 8;
            // 
            // progressBarLabel
            // 
            this.progressBarLabel.AutoSize = true;
            this.progressBarLabel.Location = new System.Drawing.Point(109, 300);
            this.progressBarLabel.Name = "progressBarLabel";
            this.progressBarLabel.Size = new System.Drawing.Size(0, 13);
            this.progressBarLabel.TabIndex = 9;
            // 
            // Control_ParameterSetInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBarLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.button_SelectDatabase);
            this.Controls.Add(this.numericUpDown_SetIndex);
            this.Controls.Add(this.numericUpDown_ParameterCount);
            this.Controls.Add(this.button_LoadFromDevice);
            this.Controls.Add(this.label_SetIndex);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_Notes);
            this.Controls.Add(this.textBox_Filename);
            this.Controls.Add(this.textBox_Database);
            this.Controls.Add(this.textBox_ParameterSetLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label_DatabaseRefernce);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_WriteToDevice);
            this.Controls.Add(this.button_LoadFromFile);
            this.Controls.Add(this.button_SaveToFile);
            this.Name = "Control_ParameterSetInfo";
            this.Size = new System.Drawing.Size(521, 362);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ParameterCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_SetIndex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button button_SaveToFile;
        private System.Windows.Forms.Button button_WriteToDevice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_ParameterSetLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button_LoadFromFile;
        private System.Windows.Forms.Button button_LoadFromDevice;
        private System.Windows.Forms.TextBox textBox_Notes;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox_Filename;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label_SetIndex;
        private System.Windows.Forms.NumericUpDown numericUpDown_ParameterCount;
        private System.Windows.Forms.NumericUpDown numericUpDown_SetIndex;
        private System.Windows.Forms.TextBox textBox_Database;
        private System.Windows.Forms.Label label_DatabaseRefernce;
        private System.Windows.Forms.Button button_SelectDatabase;
        private System.Windows.Forms.Label progressBarLabel;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
