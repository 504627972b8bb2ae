/*
 * A WinForms user control for one input line: an index label, a drop-down of function triggers and
 * a pair of active-high/active-low radio buttons. Callers fill the drop-down with
 * SetAvailableFunctionList and read or set the chosen trigger through CurrentDcsFuntionTrigger. A
 * user's pick reaches that same property through the SelectedIndexChanged handler, and
 * PropertyChanged is raised only when the trigger's ToString text changes. Polarity reads and
 * writes the radio buttons directly and raises no notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using BelbeZa.MotionBench.Standard.Domain;
using System.Linq;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration
{
    public class InputTriggerCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 0 while the label shows its designer text, so setting Index to 0 first leaves
        /// that text in place.
        /// </summary>
        private int index = 0;
        private List<DCSFunctionTrigger> funtionTriggerList;
        /// <summary>
        /// Null until the first non-null assignment; after that, a null value can never clear it.
        /// </summary>
        private DCSFunctionTrigger currentDcsFuntionTrigger;
        private Label label_Index;
        private ComboBox comboBox_TriggerFunction;
        private RadioButton radioButtonActiveHigh;
        private RadioButton radioButtonActiveLow;
        private System.ComponentModel.IContainer components = null;

        public InputTriggerCtrl()
        {
            InitializeComponent();
        }

        [DefaultValue(0), Category("InputTriggerCtrl")]
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                if (this.index != value)
                {
                    this.index = value;
                    this.label_Index.Text = index.ToString();
                }
            }
        }

        /// <summary>
        /// Any state other than Active Low checked, including neither button checked, reads as
        /// ActiveHigh.
        /// </summary>
        public Polarity Polarity
        {
            get
            {
                var value = Polarity.ActiveHigh;

                if (this.radioButtonActiveLow.Checked)
                {
                    value = Polarity.ActiveLow;
                }

                return value;
            }

            set
            {
                // A value matching neither case leaves both buttons as they are.
                switch (value)
                {
                    case Polarity.ActiveLow:
                        {
                            this.radioButtonActiveLow.Checked = true;
                        }
                        break;
                    case Polarity.ActiveHigh:
                        {
                            this.radioButtonActiveHigh.Checked = true;
                        }
                        break;
                }
            }
        }

        public IDigitalIOConfigService IOConfigService { get; set; }

        public void SetAvailableFunctionList(List<DCSFunctionTrigger> newfuntionTriggerList)
        {
            // Detached so that rebinding DataSource and setting Text do not push a selection back
            // into CurrentDcsFuntionTrigger while the list is swapped.
            this.comboBox_TriggerFunction.SelectedIndexChanged -= this.comboBox_TriggerFunction_SelectedIndexChanged;
            // A copy, so appending the current trigger below never changes the caller's list.
            this.funtionTriggerList = new List<DCSFunctionTrigger>(newfuntionTriggerList);

            // With no current trigger yet, the copy is stored but the combo box is not rebound.
            if (this.currentDcsFuntionTrigger != null)
            {
                var currentText = this.currentDcsFuntionTrigger.Name;

                // Keeps the current trigger selectable even when the new list no longer offers it.
                if (!this.funtionTriggerList.Contains(currentDcsFuntionTrigger))
                {
                    this.funtionTriggerList.Add(currentDcsFuntionTrigger);
                }

                this.comboBox_TriggerFunction.DataSource = this.funtionTriggerList;

                // Setting Text on a DropDownList selects the item whose displayed text matches the
                // name.
                if (!this.comboBox_TriggerFunction.Text.Equals(currentText) )
                {
                    this.comboBox_TriggerFunction.Text = currentText;
                }
            }

            this.comboBox_TriggerFunction.SelectedIndexChanged += this.comboBox_TriggerFunction_SelectedIndexChanged;
        }

        public DCSFunctionTrigger CurrentDcsFuntionTrigger
        {
            get
            {
                return this.currentDcsFuntionTrigger;
            }
            set
            {
                if (value == null)
                {
                    // A combo box with nothing selected keeps the current trigger.
                    return;
                }

                // Triggers are compared by their ToString text, so an equal-looking replacement
                // object is not stored and raises no event.
                if (currentDcsFuntionTrigger == null || !this.currentDcsFuntionTrigger.ToString().Equals(value.ToString()))
                {
                    this.currentDcsFuntionTrigger = value;

                    if (this.currentDcsFuntionTrigger != null)
                    {
                        // The handler is attached here, so this may re-enter the setter with the
                        // selected item; the text comparison above makes that pass a no-op when
                        // the texts match.
                        this.comboBox_TriggerFunction.Text = this.currentDcsFuntionTrigger.Name;
                    }

                    // Notify the underlying code
                    this.OnPropertyChanged("CurrentDcsFuntionTrigger");
                }
            }
        }

        private void comboBox_TriggerFunction_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast yields null for no selection, which the setter ignores.
            this.CurrentDcsFuntionTrigger = this.comboBox_TriggerFunction.SelectedItem as DCSFunctionTrigger;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Null when no one has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The child controls belong to Controls, which base.Dispose releases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Index = new System.Windows.Forms.Label();
            this.comboBox_TriggerFunction = new System.Windows.Forms.ComboBox();
            this.radioButtonActiveHigh = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveLow = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label_Index
            // 
            this.label_Index.AutoSize = true;
            this.label_Index.Location = new System.Drawing.Point(4, 9);
            this.label_Index.Name = "label_Index";
            this.label_Index.Size = new System.Drawing.Size(32, 13);
            this.label_Index.TabIndex = 0;
            this.label_Index.Text = "index";
            // 
            // comboBox_TriggerFunction
            // 
            this.comboBox_TriggerFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_TriggerFunction.FormattingEnabled = true;
            this.comboBox_TriggerFunction.Location = new System.Drawing.Point(65, 5);
            this.comboBox_TriggerFunction.Name = "comboBox_TriggerFunction";
            this.comboBox_TriggerFunction.Size = new System.Drawing.Size(300, 21);
            this.comboBox_TriggerFunction.TabIndex = 1;
            this.comboBox_TriggerFunction.SelectedIndexChanged += new System.EventHandler(this.comboBox_TriggerFunction_SelectedIndexChanged);
            // 
            // radioButtonActiveHigh
            // 
            this.radioButtonActiveHigh.AutoSize = true;
            this.radioButtonActiveHigh.Location = new System.Drawing.Point(377, 7);
            this.radioButtonActiveHigh.Name = "radioButtonActiveHigh";
            this.radioButtonActiveHigh.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh.TabIndex = 3;
            this.radioButtonActiveHigh.TabStop = true;
            this.radioButtonActiveHigh.Text = "Active High";
            this.radioButtonActiveHigh.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveLow
            // 
            this.radioButtonActiveLow.AutoSize = true;
            this.radioButtonActiveLow.Location = new System.Drawing.Point(462, 7);
            this.radioButtonActiveLow.Name = "radioButtonActiveLow";
            this.radioButtonActiveLow.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow.TabIndex = 4;
            this.radioButtonActiveLow.TabStop = true;
            this.radioButtonActiveLow.Text = "Active Low";
            this.radioButtonActiveLow.UseVisualStyleBackColor = true;
            // 
            // InputTriggerCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonActiveLow);
            this.Controls.Add(this.radioButtonActiveHigh);
            this.Controls.Add(this.comboBox_TriggerFunction);
            this.Controls.Add(this.label_Index);
            this.Name = "InputTriggerCtrl";
            this.Size = new System.Drawing.Size(539, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
