/*
 * A user control that lists ten digital inputs and lets one of them be picked for a digital input
 * function. Each input is a radio button in one shared group, beside its own panel holding an
 * Active High and Active Low pair. The constructor builds the designer controls first and then
 * pairs each input button with its polarity panel by position. Initialize reads the device's I/O
 * configuration and relabels every input that already carries a named trigger. It disables each
 * such input except the function's own, and then checks the function's input unless its index is
 * -1.
 */
using BelbeZa.MotionBench.Standard.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public class DigitalInputSelection : UserControl
    {
        #region class InputControlAssembly
        /// <summary>
        /// Groups one input row's controls so they can be enabled or disabled together; Initialize
        /// expects element 0 to be the row's input RadioButton, because it casts that control and
        /// rewrites its text.
        /// </summary>
        private class InputControlAssembly
        {
            public List<Control> Controls
            {
                get;
                set;
            }

            /// <summary>
            /// Sets Enabled on every control in the row, so for rows built by
            /// InitInputControlAssembly both the input button and its whole polarity panel change
            /// state.
            /// </summary>
            public void Enable(bool enable)
            {
                foreach (var control in this.Controls)
                {
                    control.Enabled = enable;
                }
            }
        }
        #endregion

        /// <summary>
        /// Ten rows in input order; list position i matches the i used by the config service, so
        /// row 0 holds the button labeled "1".
        /// </summary>
        private List<InputControlAssembly> inputControlAssemblyList;

        public DigitalInputSelection()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because the rows capture references to the
            // designer's controls, which are null before it runs.
            InitInputControlAssembly();
        }

        /// <summary>
        /// Set only through Initialize; its Index selects the row belonging to this function, and
        /// -1 means none.
        /// </summary>
        public DigitalInputFuntion DigitalInputFuntion
        {
            get;
            private set;
        }

        public Polarity Polarity
        {
            get;
            set;
        }

        /// <summary>
        /// Relabels rows and disables them but never re-enables one, so a second call keeps the
        /// changes made by the first.
        /// </summary>
        public void Initialize(DigitalInputFuntion digitalInputFuntion)
        {
            this.DigitalInputFuntion = digitalInputFuntion;

            var configService =
                    new DigitalIOConfigService(
                        this.DigitalInputFuntion.Device);

            configService.Read();

            // Each i indexes inputControlAssemblyList, so NoOfInputs must not exceed the ten rows
            // built there.
            for (int i = 0; i < configService.NoOfInputs; i++)
            {
                var dcsTrigger = configService.GetTriggetIdn(i);

                // An input with no trigger, or with a trigger whose ParameterName is null or
                // empty, keeps its designer number label and stays enabled.
                if (dcsTrigger != null             
                    && (!String.IsNullOrEmpty(dcsTrigger.ParameterName)))
                {
                    this.inputControlAssemblyList[i].Controls[0].Text = dcsTrigger.Name;

                    // Example: with Index 2 and triggers on inputs 1 and 2, row 1 is relabeled and
                    // disabled, row 2 is relabeled but stays selectable, and rows 0 and 3 are left
                    // unchanged.
                    if (this.DigitalInputFuntion.Index != i)
                    {
                        this.inputControlAssemblyList[i].Enable(false);
                    }
                }
            }

            // Checking this button clears any other checked input, because all ten input buttons
            // share panel1 as one radio group; the index must lie in 0..9.
            if (this.DigitalInputFuntion.Index != -1)
            {
                ((RadioButton)this.inputControlAssemblyList[this.DigitalInputFuntion.Index].Controls[0]).Checked = true;
            }

        }

        /// <summary>
        /// List position fixes the pairing: input button N goes with panel N+1.
        /// </summary>
        private void InitInputControlAssembly()
        {
            this.inputControlAssemblyList = new List<InputControlAssembly>();
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput1, this.panel2} });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput2, this.panel3 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput3, this.panel4 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput4, this.panel5 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput5, this.panel6 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput6, this.panel7 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput7, this.panel8 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput8, this.panel9 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput9, this.panel10 } });
            this.inputControlAssemblyList.Add(new InputControlAssembly() { Controls = new List<Control>() { this.radioButton_DigitalInput10, this.panel11 } });
        }


        #region Component Designer generated code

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
        private void InitializeComponent()
        {
            this.radioButtonActiveLow1 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh1 = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButton_DigitalInput1 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButton_DigitalInput2 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput3 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput4 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput5 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput6 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput7 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput8 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput9 = new System.Windows.Forms.RadioButton();
            this.radioButton_DigitalInput10 = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow2 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh2 = new System.Windows.Forms.RadioButton();
            this.panel4 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow3 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh3 = new System.Windows.Forms.RadioButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow4 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh4 = new System.Windows.Forms.RadioButton();
            this.panel6 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow5 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh5 = new System.Windows.Forms.RadioButton();
            this.panel7 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow6 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh6 = new System.Windows.Forms.RadioButton();
            this.panel8 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow7 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh7 = new System.Windows.Forms.RadioButton();
            this.panel9 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow8 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh8 = new System.Windows.Forms.RadioButton();
            this.panel10 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow9 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh9 = new System.Windows.Forms.RadioButton();
            this.panel11 = new System.Windows.Forms.Panel();
            this.radioButtonActiveLow10 = new System.Windows.Forms.RadioButton();
            this.radioButtonActiveHigh10 = new System.Windows.Forms.RadioButton();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel11.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonActiveLow1
            // 
            this.radioButtonActiveLow1.AutoSize = true;
            this.radioButtonActiveLow1.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow1.Name = "radioButtonActiveLow1";
            this.radioButtonActiveLow1.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow1.TabIndex = 6;
            this.radioButtonActiveLow1.TabStop = true;
            this.radioButtonActiveLow1.Text = "Active Low";
            this.radioButtonActiveLow1.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh1
            // 
            this.radioButtonActiveHigh1.AutoSize = true;
            this.radioButtonActiveHigh1.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh1.Name = "radioButtonActiveHigh1";
            this.radioButtonActiveHigh1.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh1.TabIndex = 5;
            this.radioButtonActiveHigh1.TabStop = true;
            this.radioButtonActiveHigh1.Text = "Active High";
            this.radioButtonActiveHigh1.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(98, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Polarity";
            // 
            // radioButton_DigitalInput1
            // 
            this.radioButton_DigitalInput1.AutoSize = true;
            this.radioButton_DigitalInput1.Location = new System.Drawing.Point(3, 3);
            this.radioButton_DigitalInput1.Name = "radioButton_DigitalInput1";
            this.radioButton_DigitalInput1.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput1.TabIndex = 14;
            this.radioButton_DigitalInput1.TabStop = true;
            this.radioButton_DigitalInput1.Text = "1";
            this.radioButton_DigitalInput1.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Input";
            // 
            // radioButton_DigitalInput2
            // 
            this.radioButton_DigitalInput2.AutoSize = true;
            this.radioButton_DigitalInput2.Location = new System.Drawing.Point(3, 29);
            this.radioButton_DigitalInput2.Name = "radioButton_DigitalInput2";
            this.radioButton_DigitalInput2.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput2.TabIndex = 18;
            this.radioButton_DigitalInput2.TabStop = true;
            this.radioButton_DigitalInput2.Text = "2";
            this.radioButton_DigitalInput2.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput3
            // 
            this.radioButton_DigitalInput3.AutoSize = true;
            this.radioButton_DigitalInput3.Location = new System.Drawing.Point(3, 55);
            this.radioButton_DigitalInput3.Name = "radioButton_DigitalInput3";
            this.radioButton_DigitalInput3.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput3.TabIndex = 21;
            this.radioButton_DigitalInput3.TabStop = true;
            this.radioButton_DigitalInput3.Text = "3";
            this.radioButton_DigitalInput3.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput4
            // 
            this.radioButton_DigitalInput4.AutoSize = true;
            this.radioButton_DigitalInput4.Location = new System.Drawing.Point(3, 82);
            this.radioButton_DigitalInput4.Name = "radioButton_DigitalInput4";
            this.radioButton_DigitalInput4.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput4.TabIndex = 24;
            this.radioButton_DigitalInput4.TabStop = true;
            this.radioButton_DigitalInput4.Text = "4";
            this.radioButton_DigitalInput4.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput5
            // 
            this.radioButton_DigitalInput5.AutoSize = true;
            this.radioButton_DigitalInput5.Location = new System.Drawing.Point(3, 108);
            this.radioButton_DigitalInput5.Name = "radioButton_DigitalInput5";
            this.radioButton_DigitalInput5.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput5.TabIndex = 27;
            this.radioButton_DigitalInput5.TabStop = true;
            this.radioButton_DigitalInput5.Text = "5";
            this.radioButton_DigitalInput5.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput6
            // 
            this.radioButton_DigitalInput6.AutoSize = true;
            this.radioButton_DigitalInput6.Location = new System.Drawing.Point(3, 134);
            this.radioButton_DigitalInput6.Name = "radioButton_DigitalInput6";
            this.radioButton_DigitalInput6.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput6.TabIndex = 30;
            this.radioButton_DigitalInput6.TabStop = true;
            this.radioButton_DigitalInput6.Text = "6";
            this.radioButton_DigitalInput6.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput7
            // 
            this.radioButton_DigitalInput7.AutoSize = true;
            this.radioButton_DigitalInput7.Location = new System.Drawing.Point(3, 160);
            this.radioButton_DigitalInput7.Name = "radioButton_DigitalInput7";
            this.radioButton_DigitalInput7.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput7.TabIndex = 33;
            this.radioButton_DigitalInput7.TabStop = true;
            this.radioButton_DigitalInput7.Text = "7";
            this.radioButton_DigitalInput7.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput8
            // 
            this.radioButton_DigitalInput8.AutoSize = true;
            this.radioButton_DigitalInput8.Location = new System.Drawing.Point(3, 186);
            this.radioButton_DigitalInput8.Name = "radioButton_DigitalInput8";
            this.radioButton_DigitalInput8.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput8.TabIndex = 36;
            this.radioButton_DigitalInput8.TabStop = true;
            this.radioButton_DigitalInput8.Text = "8";
            this.radioButton_DigitalInput8.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput9
            // 
            this.radioButton_DigitalInput9.AutoSize = true;
            this.radioButton_DigitalInput9.Location = new System.Drawing.Point(3, 212);
            this.radioButton_DigitalInput9.Name = "radioButton_DigitalInput9";
            this.radioButton_DigitalInput9.Size = new System.Drawing.Size(31, 17);
            this.radioButton_DigitalInput9.TabIndex = 39;
            this.radioButton_DigitalInput9.TabStop = true;
            this.radioButton_DigitalInput9.Text = "9";
            this.radioButton_DigitalInput9.UseVisualStyleBackColor = true;
            // 
            // radioButton_DigitalInput10
            // 
            this.radioButton_DigitalInput10.AutoSize = true;
            this.radioButton_DigitalInput10.Location = new System.Drawing.Point(3, 238);
            this.radioButton_DigitalInput10.Name = "radioButton_DigitalInput10";
            this.radioButton_DigitalInput10.Size = new System.Drawing.Size(37, 17);
            this.radioButton_DigitalInput10.TabIndex = 42;
            this.radioButton_DigitalInput10.TabStop = true;
            this.radioButton_DigitalInput10.Text = "10";
            this.radioButton_DigitalInput10.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButton_DigitalInput1);
            this.panel1.Controls.Add(this.radioButton_DigitalInput10);
            this.panel1.Controls.Add(this.radioButton_DigitalInput2);
            this.panel1.Controls.Add(this.radioButton_DigitalInput3);
            this.panel1.Controls.Add(this.radioButton_DigitalInput4);
            this.panel1.Controls.Add(this.radioButton_DigitalInput9);
            this.panel1.Controls.Add(this.radioButton_DigitalInput5);
            this.panel1.Controls.Add(this.radioButton_DigitalInput6);
            this.panel1.Controls.Add(this.radioButton_DigitalInput7);
            this.panel1.Controls.Add(this.radioButton_DigitalInput8);
            this.panel1.Location = new System.Drawing.Point(9, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(88, 259);
            this.panel1.TabIndex = 43;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioButtonActiveLow1);
            this.panel2.Controls.Add(this.radioButtonActiveHigh1);
            this.panel2.Location = new System.Drawing.Point(101, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(193, 25);
            this.panel2.TabIndex = 44;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.radioButtonActiveLow2);
            this.panel3.Controls.Add(this.radioButtonActiveHigh2);
            this.panel3.Location = new System.Drawing.Point(101, 51);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(193, 25);
            this.panel3.TabIndex = 45;
            // 
            // radioButtonActiveLow2
            // 
            this.radioButtonActiveLow2.AutoSize = true;
            this.radioButtonActiveLow2.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow2.Name = "radioButtonActiveLow2";
            this.radioButtonActiveLow2.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow2.TabIndex = 6;
            this.radioButtonActiveLow2.TabStop = true;
            this.radioButtonActiveLow2.Text = "Active Low";
            this.radioButtonActiveLow2.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh2
            // 
            this.radioButtonActiveHigh2.AutoSize = true;
            this.radioButtonActiveHigh2.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh2.Name = "radioButtonActiveHigh2";
            this.radioButtonActiveHigh2.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh2.TabIndex = 5;
            this.radioButtonActiveHigh2.TabStop = true;
            this.radioButtonActiveHigh2.Text = "Active High";
            this.radioButtonActiveHigh2.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.radioButtonActiveLow3);
            this.panel4.Controls.Add(this.radioButtonActiveHigh3);
            this.panel4.Location = new System.Drawing.Point(101, 77);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(193, 25);
            this.panel4.TabIndex = 46;
            // 
            // radioButtonActiveLow3
            // 
            this.radioButtonActiveLow3.AutoSize = true;
            this.radioButtonActiveLow3.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow3.Name = "radioButtonActiveLow3";
            this.radioButtonActiveLow3.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow3.TabIndex = 6;
            this.radioButtonActiveLow3.TabStop = true;
            this.radioButtonActiveLow3.Text = "Active Low";
            this.radioButtonActiveLow3.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh3
            // 
            this.radioButtonActiveHigh3.AutoSize = true;
            this.radioButtonActiveHigh3.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh3.Name = "radioButtonActiveHigh3";
            this.radioButtonActiveHigh3.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh3.TabIndex = 5;
            this.radioButtonActiveHigh3.TabStop = true;
            this.radioButtonActiveHigh3.Text = "Active High";
            this.radioButtonActiveHigh3.UseVisualStyleBackColor = true;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.radioButtonActiveLow4);
            this.panel5.Controls.Add(this.radioButtonActiveHigh4);
            this.panel5.Location = new System.Drawing.Point(101, 104);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(193, 25);
            this.panel5.TabIndex = 45;
            // 
            // radioButtonActiveLow4
            // 
            this.radioButtonActiveLow4.AutoSize = true;
            this.radioButtonActiveLow4.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow4.Name = "radioButtonActiveLow4";
            this.radioButtonActiveLow4.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow4.TabIndex = 6;
            this.radioButtonActiveLow4.TabStop = true;
            this.radioButtonActiveLow4.Text = "Active Low";
            this.radioButtonActiveLow4.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh4
            // 
            this.radioButtonActiveHigh4.AutoSize = true;
            this.radioButtonActiveHigh4.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh4.Name = "radioButtonActiveHigh4";
            this.radioButtonActiveHigh4.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh4.TabIndex = 5;
            this.radioButtonActiveHigh4.TabStop = true;
            this.radioButtonActiveHigh4.Text = "Active High";
            this.radioButtonActiveHigh4.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.radioButtonActiveLow5);
            this.panel6.Controls.Add(this.radioButtonActiveHigh5);
            this.panel6.Location = new System.Drawing.Point(101, 130);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(193, 25);
            this.panel6.TabIndex = 45;
            // 
            // radioButtonActiveLow5
            // 
            this.radioButtonActiveLow5.AutoSize = true;
            this.radioButtonActiveLow5.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow5.Name = "radioButtonActiveLow5";
            this.radioButtonActiveLow5.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow5.TabIndex = 6;
            this.radioButtonActiveLow5.TabStop = true;
            this.radioButtonActiveLow5.Text = "Active Low";
            this.radioButtonActiveLow5.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh5
            // 
            this.radioButtonActiveHigh5.AutoSize = true;
            this.radioButtonActiveHigh5.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh5.Name = "radioButtonActiveHigh5";
            this.radioButtonActiveHigh5.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh5.TabIndex = 5;
            this.radioButtonActiveHigh5.TabStop = true;
            this.radioButtonActiveHigh5.Text = "Active High";
            this.radioButtonActiveHigh5.UseVisualStyleBackColor = true;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.radioButtonActiveLow6);
            this.panel7.Controls.Add(this.radioButtonActiveHigh6);
            this.panel7.Location = new System.Drawing.Point(101, 156);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(193, 25);
            this.panel7.TabIndex = 45;
            // 
            // radioButtonActiveLow6
            // 
            this.radioButtonActiveLow6.AutoSize = true;
            this.radioButtonActiveLow6.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow6.Name = "radioButtonActiveLow6";
            this.radioButtonActiveLow6.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow6.TabIndex = 6;
            this.radioButtonActiveLow6.TabStop = true;
            this.radioButtonActiveLow6.Text = "Active Low";
            this.radioButtonActiveLow6.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh6
            // 
            this.radioButtonActiveHigh6.AutoSize = true;
            this.radioButtonActiveHigh6.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh6.Name = "radioButtonActiveHigh6";
            this.radioButtonActiveHigh6.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh6.TabIndex = 5;
            this.radioButtonActiveHigh6.TabStop = true;
            this.radioButtonActiveHigh6.Text = "Active High";
            this.radioButtonActiveHigh6.UseVisualStyleBackColor = true;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.radioButtonActiveLow7);
            this.panel8.Controls.Add(this.radioButtonActiveHigh7);
            this.panel8.Location = new System.Drawing.Point(101, 182);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(193, 25);
            this.panel8.TabIndex = 45;
            // 
            // radioButtonActiveLow7
            // 
            this.radioButtonActiveLow7.AutoSize = true;
            this.radioButtonActiveLow7.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow7.Name = "radioButtonActiveLow7";
            this.radioButtonActiveLow7.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow7.TabIndex = 6;
            this.radioButtonActiveLow7.TabStop = true;
            this.radioButtonActiveLow7.Text = "Active Low";
            this.radioButtonActiveLow7.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh7
            // 
            this.radioButtonActiveHigh7.AutoSize = true;
            this.radioButtonActiveHigh7.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh7.Name = "radioButtonActiveHigh7";
            this.radioButtonActiveHigh7.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh7.TabIndex = 5;
            this.radioButtonActiveHigh7.TabStop = true;
            this.radioButtonActiveHigh7.Text = "Active High";
            this.radioButtonActiveHigh7.UseVisualStyleBackColor = true;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.radioButtonActiveLow8);
            this.panel9.Controls.Add(this.radioButtonActiveHigh8);
            this.panel9.Location = new System.Drawing.Point(101, 208);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(193, 25);
            this.panel9.TabIndex = 45;
            // 
            // radioButtonActiveLow8
            // 
            this.radioButtonActiveLow8.AutoSize = true;
            this.radioButtonActiveLow8.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow8.Name = "radioButtonActiveLow8";
            this.radioButtonActiveLow8.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow8.TabIndex = 6;
            this.radioButtonActiveLow8.TabStop = true;
            this.radioButtonActiveLow8.Text = "Active Low";
            this.radioButtonActiveLow8.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh8
            // 
            this.radioButtonActiveHigh8.AutoSize = true;
            this.radioButtonActiveHigh8.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh8.Name = "radioButtonActiveHigh8";
            this.radioButtonActiveHigh8.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh8.TabIndex = 5;
            this.radioButtonActiveHigh8.TabStop = true;
            this.radioButtonActiveHigh8.Text = "Active High";
            this.radioButtonActiveHigh8.UseVisualStyleBackColor = true;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.radioButtonActiveLow9);
            this.panel10.Controls.Add(this.radioButtonActiveHigh9);
            this.panel10.Location = new System.Drawing.Point(101, 234);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(193, 25);
            this.panel10.TabIndex = 45;
            // 
            // radioButtonActiveLow9
            // 
            this.radioButtonActiveLow9.AutoSize = true;
            this.radioButtonActiveLow9.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow9.Name = "radioButtonActiveLow9";
            this.radioButtonActiveLow9.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow9.TabIndex = 6;
            this.radioButtonActiveLow9.TabStop = true;
            this.radioButtonActiveLow9.Text = "Active Low";
            this.radioButtonActiveLow9.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh9
            // 
            this.radioButtonActiveHigh9.AutoSize = true;
            this.radioButtonActiveHigh9.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh9.Name = "radioButtonActiveHigh9";
            this.radioButtonActiveHigh9.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh9.TabIndex = 5;
            this.radioButtonActiveHigh9.TabStop = true;
            this.radioButtonActiveHigh9.Text = "Active High";
            this.radioButtonActiveHigh9.UseVisualStyleBackColor = true;
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.radioButtonActiveLow10);
            this.panel11.Controls.Add(this.radioButtonActiveHigh10);
            this.panel11.Location = new System.Drawing.Point(101, 260);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(193, 25);
            this.panel11.TabIndex = 45;
            // 
            // radioButtonActiveLow10
            // 
            this.radioButtonActiveLow10.AutoSize = true;
            this.radioButtonActiveLow10.Location = new System.Drawing.Point(100, 3);
            this.radioButtonActiveLow10.Name = "radioButtonActiveLow10";
            this.radioButtonActiveLow10.Size = new System.Drawing.Size(78, 17);
            this.radioButtonActiveLow10.TabIndex = 6;
            this.radioButtonActiveLow10.TabStop = true;
            this.radioButtonActiveLow10.Text = "Active Low";
            this.radioButtonActiveLow10.UseVisualStyleBackColor = true;
            // 
            // radioButtonActiveHigh10
            // 
            this.radioButtonActiveHigh10.AutoSize = true;
            this.radioButtonActiveHigh10.Location = new System.Drawing.Point(2, 3);
            this.radioButtonActiveHigh10.Name = "radioButtonActiveHigh10";
            this.radioButtonActiveHigh10.Size = new System.Drawing.Size(80, 17);
            this.radioButtonActiveHigh10.TabIndex = 5;
            this.radioButtonActiveHigh10.TabStop = true;
            this.radioButtonActiveHigh10.Text = "Active High";
            this.radioButtonActiveHigh10.UseVisualStyleBackColor = true;
            // 
            // DigitalInputSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.panel10);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = "DigitalInputSelection";
            this.Size = new System.Drawing.Size(302, 295);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private RadioButton radioButtonActiveLow1;
        private RadioButton radioButtonActiveHigh1;
        private Label label2;
        private RadioButton radioButton_DigitalInput1;
        private Label label1;
        private RadioButton radioButton_DigitalInput2;
        private RadioButton radioButton_DigitalInput3;
        private RadioButton radioButton_DigitalInput4;
        private RadioButton radioButton_DigitalInput5;
        private RadioButton radioButton_DigitalInput6;
        private RadioButton radioButton_DigitalInput7;
        private RadioButton radioButton_DigitalInput8;
        private RadioButton radioButton_DigitalInput9;
        private RadioButton radioButton_DigitalInput10;
        /// <summary>
        /// panel1 holds all ten input buttons, so only one input can be chosen; panels 2 to 11 each
        /// hold a single polarity pair, so each row's polarity is chosen independently.
        /// </summary>
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private RadioButton radioButtonActiveLow2;
        private RadioButton radioButtonActiveHigh2;
        private Panel panel4;
        private RadioButton radioButtonActiveLow3;
        private RadioButton radioButtonActiveHigh3;
        private Panel panel5;
        private RadioButton radioButtonActiveLow4;
        private RadioButton radioButtonActiveHigh4;
        private Panel panel6;
        private RadioButton radioButtonActiveLow5;
        private RadioButton radioButtonActiveHigh5;
        private Panel panel7;
        private RadioButton radioButtonActiveLow6;
        private RadioButton radioButtonActiveHigh6;
        private Panel panel8;
        private RadioButton radioButtonActiveLow7;
        private RadioButton radioButtonActiveHigh7;
        private Panel panel9;
        private RadioButton radioButtonActiveLow8;
        private RadioButton radioButtonActiveHigh8;
        private Panel panel10;
        private RadioButton radioButtonActiveLow9;
        private RadioButton radioButtonActiveHigh9;
        private Panel panel11;
        private RadioButton radioButtonActiveLow10;
        private RadioButton radioButtonActiveHigh10; 
    }
}
