namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    partial class IoDefinitionCtrl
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
            this.components = new System.ComponentModel.Container();
            this.checkBox_SafeState = new System.Windows.Forms.CheckBox();
            this.button_details = new System.Windows.Forms.Button();
            this.radioButton_Off = new System.Windows.Forms.RadioButton();
            this.radioButton_On = new System.Windows.Forms.RadioButton();
            this.groupBox_HW = new System.Windows.Forms.GroupBox();
            this.radioButton_HW = new System.Windows.Forms.RadioButton();
            this.groupBox_GP = new System.Windows.Forms.GroupBox();
            this.label_IdnSelected = new System.Windows.Forms.Label();
            this.radioButton_GP = new System.Windows.Forms.RadioButton();
            this.toolTipDisabled = new System.Windows.Forms.ToolTip(this.components);
            this.radioButtonActiveLow = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox_HW.SuspendLayout();
            this.groupBox_GP.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox_SafeState
            // 
            this.checkBox_SafeState.AutoSize = true;
            this.checkBox_SafeState.Location = new System.Drawing.Point(148, 24);
            this.checkBox_SafeState.Name = "checkBox_SafeState";
            this.checkBox_SafeState.Size = new System.Drawing.Size(15, 14);
            this.checkBox_SafeState.TabIndex = 11;
            this.checkBox_SafeState.UseVisualStyleBackColor = true;
            this.checkBox_SafeState.CheckedChanged += new System.EventHandler(this.checkBox_SafeState_CheckedChanged);
            // 
            // button_details
            // 
            this.button_details.Location = new System.Drawing.Point(136, 18);
            this.button_details.Name = "button_details";
            this.button_details.Size = new System.Drawing.Size(35, 23);
            this.button_details.TabIndex = 10;
            this.button_details.Text = "...";
            this.toolTipDisabled.SetToolTip(this.button_details, "General Purpose must be selected before this output can be configured");
            this.button_details.UseVisualStyleBackColor = true;
            this.button_details.Click += new System.EventHandler(this.button_details_Click);
            // 
            // radioButton_Off
            // 
            this.radioButton_Off.AutoSize = true;
            this.radioButton_Off.Checked = true;
            this.radioButton_Off.Location = new System.Drawing.Point(84, 23);
            this.radioButton_Off.Name = "radioButton_Off";
            this.radioButton_Off.Size = new System.Drawing.Size(39, 17);
            this.radioButton_Off.TabIndex = 8;
            this.radioButton_Off.TabStop = true;
            this.radioButton_Off.Text = "Off";
            this.radioButton_Off.UseVisualStyleBackColor = true;
            this.radioButton_Off.MouseUp += new System.Windows.Forms.MouseEventHandler(this.radioButton_Off_CheckedChanged);
            // 
            // radioButton_On
            // 
            this.radioButton_On.AutoSize = true;
            this.radioButton_On.Location = new System.Drawing.Point(27, 23);
            this.radioButton_On.Name = "radioButton_On";
            this.radioButton_On.Size = new System.Drawing.Size(39, 17);
            this.radioButton_On.TabIndex = 7;
            this.radioButton_On.Text = "On";
            this.radioButton_On.UseVisualStyleBackColor = true;
            this.radioButton_On.MouseUp += new System.Windows.Forms.MouseEventHandler(this.radioButton_On_CheckedChanged);
            // 
            // groupBox_HW
            // 
            this.groupBox_HW.Controls.Add(this.radioButton_Off);
            this.groupBox_HW.Controls.Add(this.radioButton_On);
            this.groupBox_HW.Controls.Add(this.checkBox_SafeState);
            this.groupBox_HW.Location = new System.Drawing.Point(3, 1);
            this.groupBox_HW.Name = "groupBox_HW";
            this.groupBox_HW.Size = new System.Drawing.Size(174, 52);
            this.groupBox_HW.TabIndex = 13;
            this.groupBox_HW.TabStop = false;
            // 
            // radioButton_HW
            // 
            this.radioButton_HW.AutoSize = true;
            this.radioButton_HW.Checked = true;
            this.radioButton_HW.Location = new System.Drawing.Point(16, 0);
            this.radioButton_HW.Name = "radioButton_HW";
            this.radioButton_HW.Size = new System.Drawing.Size(121, 17);
            this.radioButton_HW.TabIndex = 0;
            this.radioButton_HW.TabStop = true;
            this.radioButton_HW.Text = "Hardware Controlled";
            this.radioButton_HW.UseVisualStyleBackColor = true;
            this.radioButton_HW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.radioButton_HW_MouseUp);
            // 
            // groupBox_GP
            // 
            this.groupBox_GP.Controls.Add(this.label_IdnSelected);
            this.groupBox_GP.Controls.Add(this.button_details);
            this.groupBox_GP.Enabled = false;
            this.groupBox_GP.Location = new System.Drawing.Point(184, 1);
            this.groupBox_GP.Name = "groupBox_GP";
            this.groupBox_GP.Size = new System.Drawing.Size(182, 52);
            this.groupBox_GP.TabIndex = 14;
            this.groupBox_GP.TabStop = false;
            // 
            // label_IdnSelected
            // 
            this.label_IdnSelected.AutoEllipsis = true;
            this.label_IdnSelected.Location = new System.Drawing.Point(26, 25);
            this.label_IdnSelected.Name = "label_IdnSelected";
            this.label_IdnSelected.Size = new System.Drawing.Size(103, 13);
            this.label_IdnSelected.TabIndex = 11;
            this.label_IdnSelected.Text = "No IDN selected";
            // 
            // radioButton_GP
            // 
            this.radioButton_GP.AutoSize = true;
            this.radioButton_GP.Location = new System.Drawing.Point(196, 0);
            this.radioButton_GP.Name = "radioButton_GP";
            this.radioButton_GP.Size = new System.Drawing.Size(104, 17);
            this.radioButton_GP.TabIndex = 0;
            this.radioButton_GP.Text = "General Purpose";
            this.radioButton_GP.UseVisualStyleBackColor = true;
            this.radioButton_GP.MouseUp += new System.Windows.Forms.MouseEventHandler(this.radioButton_GP_MouseUp);
            // 
            // radioButtonActiveLow
            // 
            this.radioButtonActiveLow.AutoSize = true;
            this.radioButtonActiveLow.Location = new System.Drawing.Point(88, 1);
            this.radioButtonActiveLow.Name = "radioButtonActiveLow";
            this.radioButtonActiveLow.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow.TabIndex = 16;
            this.radioButtonActiveLow.TabStop = true;
            this.radioButtonActiveLow.Text = "Active Low";
            this.radioButtonActiveLow.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh
            // 
            this.radioButtonActiveHigh.AutoSize = true;
            this.radioButtonActiveHigh.Location = new System.Drawing.Point(3, 1);
            this.radioButtonActiveHigh.Name = "radioButtonActiveHigh";
            this.radioButtonActiveHigh.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh.TabIndex = 15;
            this.radioButtonActiveHigh.TabStop = true;
            this.radioButtonActiveHigh.Text = "Active High";
            this.radioButtonActiveHigh.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButtonActiveHigh);
            this.panel1.Controls.Add(this.radioButtonActiveLow);
            this.panel1.Location = new System.Drawing.Point(372, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(167, 24);
            this.panel1.TabIndex = 17;
            // 
            // IoDefinitionCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.radioButton_GP);
            this.Controls.Add(this.radioButton_HW);
            this.Controls.Add(this.groupBox_GP);
            this.Controls.Add(this.groupBox_HW);
            this.Name = "IoDefinitionCtrl";
            this.Size = new System.Drawing.Size(539, 54);
            this.EnabledChanged += new System.EventHandler(this.IoDefinitionCtrl_EnabledChanged);
            this.groupBox_HW.ResumeLayout(false);
            this.groupBox_HW.PerformLayout();
            this.groupBox_GP.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBox_SafeState;
        private System.Windows.Forms.Button button_details;
        private System.Windows.Forms.RadioButton radioButton_Off;
        private System.Windows.Forms.RadioButton radioButton_On;
        private System.Windows.Forms.GroupBox groupBox_HW;
        private System.Windows.Forms.RadioButton radioButton_HW;
        private System.Windows.Forms.GroupBox groupBox_GP;
        private System.Windows.Forms.Label label_IdnSelected;
        private System.Windows.Forms.RadioButton radioButton_GP;
        private System.Windows.Forms.ToolTip toolTipDisabled;
        private System.Windows.Forms.RadioButton radioButtonActiveLow;
        private System.Windows.Forms.RadioButton radioButtonActiveHigh;
        private System.Windows.Forms.Panel panel1;
    }
}
