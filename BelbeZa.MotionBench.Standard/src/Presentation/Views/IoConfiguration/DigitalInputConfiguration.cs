/*
 * A WinForms panel of ten rows, each pairing a trigger function and a polarity with one digital
 * input of a drive, read from and written back through DigitalIOConfigService. OnLoad calls
 * InitControls, which collects the InputTriggerCtrl rows in descending Index order and maps each
 * row to a drive input by counting down from NoOfInputs. It then loads each row's trigger and
 * polarity and gives every row one shared list of functions no row has taken. Whenever a row
 * raises PropertyChanged, that list is rebuilt. SaveParameters walks the rows in the same order to
 * write triggers and polarity, then calls Write, and UpdateControls enables the rows only for full
 * write access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration
{
    public class DigitalInputConfiguration : DigitalConfiguration
    {
        private Device device;
        private Label label1;
        private InputTriggerCtrl inputTriggerCtrl1;
        private InputTriggerCtrl inputTriggerCtrl2;
        private InputTriggerCtrl inputTriggerCtrl3;
        private InputTriggerCtrl inputTriggerCtrl4;
        private InputTriggerCtrl inputTriggerCtrl5;
        private InputTriggerCtrl inputTriggerCtrl6;
        private InputTriggerCtrl inputTriggerCtrl7;
        private InputTriggerCtrl inputTriggerCtrl8;
        private InputTriggerCtrl inputTriggerCtrl9;
        private InputTriggerCtrl inputTriggerCtrl10;
        private Label label3;
        private Label label2;
        /// <summary>
        /// Empty until the first InitControls. Until then, EnableControls changes nothing and
        /// SaveParameters writes a polarity array with every bit false.
        /// </summary>
        private List<InputTriggerCtrl> inputTriggerCtrlList = new List<InputTriggerCtrl>();
        private IContainer components = null;

        public DigitalInputConfiguration(Device device)
        {
            InitializeComponent();
            this.device = device;
        }

        /// <summary>
        /// When IsDcsmSupported returns false nothing is read, so the rows keep their designer
        /// defaults of no trigger and active-high.
        /// </summary>
        public override void OnLoad(IMeasurementService measurementService)
        {
            if (DigitalIOConfigService.IsDcsmSupported())
            {
                // base.OnLoad runs only while no measurement service is set yet. The controls are
                // re-read on every load.
                if (this.measurementService == null)
                {
                    base.OnLoad(measurementService);
                }

                this.InitControls(this);
            }
        }

        #region Implementation of IDigitalIOConfig

        public override void UpdateControls(DriveWriteAccess driveWriteAccess)
        {
            var enabled = false;
            // Any other access level disables all input controls.
            if (driveWriteAccess == DriveWriteAccess.Full)
            {
                enabled = true;
            }

            this.EnableControls(enabled);
        }

        public override void SaveParameters()
        {
            // Invoke is synchronous, so a caller on another thread returns only after the values
            // have been read and written on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.SaveParameters));
            }
            else
            {
                var nu = DigitalIOConfigService.NoOfInputs;
                // The array is sized to NoOfInputs and starts all false, meaning active-high. With
                // ten rows and NoOfInputs of 10, every bit from 9 down to 0 is set or cleared
                // once.
                var ba = new BitArray(nu);

                foreach (var control in this.inputTriggerCtrlList)
                {
                    // Decrement before use so the first control gets NoOfInputs - 1. This must
                    // stay in step with the mapping in InitControls, or functions and polarities
                    // land on the wrong inputs.
                    --nu;

                    // A control with no trigger leaves that input's function on the drive
                    // untouched.
                    if (control.CurrentDcsFuntionTrigger != null)
                    {
                        DigitalIOConfigService.SetTriggetIdn(nu, control.CurrentDcsFuntionTrigger);
                    }

                    // A set bit means active-low, the same meaning InitControls reads back.
                    // Polarity is written even for inputs whose trigger is null.
                    ba.Set(nu, control.Polarity == Polarity.ActiveLow);
                }

                // Write comes last, after every trigger and the whole polarity array have been
                // passed to the service.
                DigitalIOConfigService.SetInputPolarity(ba);
                DigitalIOConfigService.Write();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks the control tree depth-first and adds each InputTriggerCtrl found at any depth to
        /// list, starting a new list if null is passed. It returns a new list sorted by Index
        /// rather than the one it filled.
        /// </summary>
        private List<InputTriggerCtrl> GetInputTriggerCtrlList(Control parent, List<InputTriggerCtrl> list)
        {
            if (list == null)
            {
                list = new List<InputTriggerCtrl>();
            }

            foreach (Control control in parent.Controls)
            {
                if (control.HasChildren)
                {
                    // The nested call adds into the same list instance, so its sorted return value
                    // can be ignored. Only the outermost call's ordering is used.
                    this.GetInputTriggerCtrlList(control, list);
                }

                var inputTriggerCtrl = control as InputTriggerCtrl;

                if (inputTriggerCtrl != null)
                {
                    list.Add(inputTriggerCtrl);
                }
            }

            // The descending sort puts inputTriggerCtrl10 first. InitControls and SaveParameters
            // rely on this order: they count a drive input number down from NoOfInputs for each
            // control. With NoOfInputs of 10, Index 10 maps to input 9 and Index 1 to input 0.
            var orderdlist = list.OrderByDescending(x => x.Index).ToList();
            return orderdlist;
        }

        private void EnableControls(bool enabled)
        {
            this.inputTriggerCtrlList.ForEach(x => x.Enabled = enabled);
        }

        private void InitControls(Control parent)
        {
            // Invoke blocks until the UI thread has run InitControls, so OnLoad returns only after
            // the rows are filled.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(
                        () => this.InitControls(parent)));
            }

            else
            {
                try
                {
                    // GetInputTriggerCtrlList appends to the list it is given, so without this a
                    // second load would collect every control twice.
                    this.inputTriggerCtrlList.Clear();
                    // The field now holds the newly sorted list, not the instance that was just
                    // cleared.
                    this.inputTriggerCtrlList = this.GetInputTriggerCtrlList(this, this.inputTriggerCtrlList);

                    // A true bit reads as active-low, the same meaning SaveParameters writes.
                    var polarityList = DigitalIOConfigService.GetInputPolarity();
                    var nu = DigitalIOConfigService.NoOfInputs;

                    foreach (var control in this.inputTriggerCtrlList)
                    {
                        var ctrl = control;
                        // Same countdown as SaveParameters: with NoOfInputs of 10, the first row
                        // (Index 10) reads input 9 and the last (Index 1) reads input 0.
                        --nu;

                        var trigger = DigitalIOConfigService.GetTriggetIdn(nu);

                        if (trigger != null)
                        {
                            ctrl.CurrentDcsFuntionTrigger = trigger;
                            ctrl.Polarity = polarityList.Get(nu)
                                                ? Polarity.ActiveLow
                                                : Polarity.ActiveHigh;
                            // Only rows that received a trigger get the service. Hidden rows keep
                            // whatever service they had before.
                            ctrl.IOConfigService = this.DigitalIOConfigService;
                            ctrl.Visible = true;
                        }
                        else
                        {
                            // Inputs the drive reports without a trigger are hidden rather than
                            // shown empty.
                            ctrl.Visible = false;
                        }
                    }

                    // Built only after every trigger is loaded, so each row's current function is
                    // already left out of the list.
                    var functionList = this.GetAvailableTriggerFunctions();

                    foreach (var control in this.inputTriggerCtrlList)
                    {
                        var ctrl = control;
                        ctrl.SetAvailableFunctionList(functionList);
                        // Removing before adding keeps exactly one subscription per row across
                        // repeated loads.
                        ctrl.PropertyChanged -= this.control_PropertyChanged;
                        ctrl.PropertyChanged += this.control_PropertyChanged;
                    }
                }
                catch (Exception ex)
                {
                    // A failure partway through leaves the rows already handled with new values
                    // and the rest with their old ones. It also skips handing out the function
                    // list and re-attaching handlers.
                    MessageBox.Show(ex.Message, Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
           
        }

        /// <summary>
        /// Every control gets this same list. A function assigned to any input is removed by Name,
        /// so it is not offered to the others. Assignments with an empty ParameterName are not
        /// removed.
        /// </summary>
        private List<DCSFunctionTrigger> GetAvailableTriggerFunctions()
        {
            var list = DCSFunctionTrigger.CreateList();

            foreach (var control in this.inputTriggerCtrlList)
            {
                if (control.CurrentDcsFuntionTrigger != null
                    && !string.IsNullOrEmpty(control.CurrentDcsFuntionTrigger.ParameterName))
                {
                    // Matching is by Name, and only the first entry with that Name is removed. If
                    // two rows hold the same function, the second finds nothing and the list is
                    // unchanged.
                    var trigger = list.FirstOrDefault(s => s.Name == control.CurrentDcsFuntionTrigger.Name);

                    if (trigger != null)
                    {
                        list.Remove(trigger);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Any change on any row rebuilds the shared list, whatever the sender or property name.
        /// Detaching every handler first means a PropertyChanged raised while the lists are being
        /// replaced does not call back into this method.
        /// </summary>
        private void control_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Disable the events
            foreach (var control in this.inputTriggerCtrlList)
            {
                var ctrl = control;
                ctrl.PropertyChanged -= this.control_PropertyChanged;
            }

            var functionList = this.GetAvailableTriggerFunctions();

            foreach (var control in this.inputTriggerCtrlList)
            {
                var ctrl = control;
                ctrl.SetAvailableFunctionList(functionList);
                // Each row's handler is re-attached only after its own list has been set, so
                // events it raises during that set go unhandled.
                ctrl.PropertyChanged += this.control_PropertyChanged;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout stacks the ten rows 46 pixels apart with Index 1 at the top. The
        /// Controls.Add order is reversed, but the Index sort decides which drive input each row
        /// maps to.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.inputTriggerCtrl1 = new InputTriggerCtrl();
            this.inputTriggerCtrl2 = new InputTriggerCtrl();
            this.inputTriggerCtrl3 = new InputTriggerCtrl();
            this.inputTriggerCtrl4 = new InputTriggerCtrl();
            this.inputTriggerCtrl5 = new InputTriggerCtrl();
            this.inputTriggerCtrl6 = new InputTriggerCtrl();
            this.inputTriggerCtrl7 = new InputTriggerCtrl();
            this.inputTriggerCtrl8 = new InputTriggerCtrl();
            this.inputTriggerCtrl9 = new InputTriggerCtrl();
            this.inputTriggerCtrl10 = new InputTriggerCtrl();
            this.label3 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(31, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Input";
            // 
            // inputTriggerCtrl1
            // 
            this.inputTriggerCtrl1.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl1.Index = 1;
            this.inputTriggerCtrl1.IOConfigService = null;
            this.inputTriggerCtrl1.Location = new Point(11, 31);
            this.inputTriggerCtrl1.Name = "inputTriggerCtrl1";
            this.inputTriggerCtrl1.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl1.Size = new Size(533, 34);
            this.inputTriggerCtrl1.TabIndex = 2;
            // 
            // inputTriggerCtrl2
            // 
            this.inputTriggerCtrl2.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl2.Index = 2;
            this.inputTriggerCtrl2.IOConfigService = null;
            this.inputTriggerCtrl2.Location = new Point(11, 77);
            this.inputTriggerCtrl2.Name = "inputTriggerCtrl2";
            this.inputTriggerCtrl2.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl2.Size = new Size(533, 34);
            this.inputTriggerCtrl2.TabIndex = 3;
            // 
            // inputTriggerCtrl3
            // 
            this.inputTriggerCtrl3.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl3.Index = 3;
            this.inputTriggerCtrl3.IOConfigService = null;
            this.inputTriggerCtrl3.Location = new Point(11, 123);
            this.inputTriggerCtrl3.Name = "inputTriggerCtrl3";
            this.inputTriggerCtrl3.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl3.Size = new Size(533, 34);
            this.inputTriggerCtrl3.TabIndex = 4;
            // 
            // inputTriggerCtrl4
            // 
            this.inputTriggerCtrl4.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl4.Index = 4;
            this.inputTriggerCtrl4.IOConfigService = null;
            this.inputTriggerCtrl4.Location = new Point(11, 169);
            this.inputTriggerCtrl4.Name = "inputTriggerCtrl4";
            this.inputTriggerCtrl4.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl4.Size = new Size(533, 34);
            this.inputTriggerCtrl4.TabIndex = 5;
            // 
            // inputTriggerCtrl5
            // 
            this.inputTriggerCtrl5.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl5.Index = 5;
            this.inputTriggerCtrl5.IOConfigService = null;
            this.inputTriggerCtrl5.Location = new Point(11, 215);
            this.inputTriggerCtrl5.Name = "inputTriggerCtrl5";
            this.inputTriggerCtrl5.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl5.Size = new Size(533, 34);
            this.inputTriggerCtrl5.TabIndex = 6;
            // 
            // inputTriggerCtrl6
            // 
            this.inputTriggerCtrl6.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl6.Index = 6;
            this.inputTriggerCtrl6.IOConfigService = null;
            this.inputTriggerCtrl6.Location = new Point(11, 261);
            this.inputTriggerCtrl6.Name = "inputTriggerCtrl6";
            this.inputTriggerCtrl6.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl6.Size = new Size(533, 34);
            this.inputTriggerCtrl6.TabIndex = 7;
            // 
            // inputTriggerCtrl7
            // 
            this.inputTriggerCtrl7.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl7.Index = 7;
            this.inputTriggerCtrl7.IOConfigService = null;
            this.inputTriggerCtrl7.Location = new Point(11, 307);
            this.inputTriggerCtrl7.Name = "inputTriggerCtrl7";
            this.inputTriggerCtrl7.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl7.Size = new Size(533, 34);
            this.inputTriggerCtrl7.TabIndex = 8;
            // 
            // inputTriggerCtrl8
            // 
            this.inputTriggerCtrl8.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl8.Index = 8;
            this.inputTriggerCtrl8.IOConfigService = null;
            this.inputTriggerCtrl8.Location = new Point(11, 353);
            this.inputTriggerCtrl8.Name = "inputTriggerCtrl8";
            this.inputTriggerCtrl8.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl8.Size = new Size(533, 34);
            this.inputTriggerCtrl8.TabIndex = 9;
            // 
            // inputTriggerCtrl9
            // 
            this.inputTriggerCtrl9.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl9.Index = 9;
            this.inputTriggerCtrl9.IOConfigService = null;
            this.inputTriggerCtrl9.Location = new Point(11, 399);
            this.inputTriggerCtrl9.Name = "inputTriggerCtrl9";
            this.inputTriggerCtrl9.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl9.Size = new Size(533, 34);
            this.inputTriggerCtrl9.TabIndex = 10;
            // 
            // inputTriggerCtrl10
            // 
            this.inputTriggerCtrl10.CurrentDcsFuntionTrigger = null;
            this.inputTriggerCtrl10.Index = 10;
            this.inputTriggerCtrl10.IOConfigService = null;
            this.inputTriggerCtrl10.Location = new Point(11, 445);
            this.inputTriggerCtrl10.Name = "inputTriggerCtrl10";
            this.inputTriggerCtrl10.Polarity = Polarity.ActiveHigh;
            this.inputTriggerCtrl10.Size = new Size(533, 34);
            this.inputTriggerCtrl10.TabIndex = 11;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(77, 11);
            this.label3.Name = "label3";
            this.label3.Size = new Size(82, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "DCSM Function";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(386, 11);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Polarity";
            // 
            // DigitalInputConfiguration
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.inputTriggerCtrl10);
            this.Controls.Add(this.inputTriggerCtrl9);
            this.Controls.Add(this.inputTriggerCtrl8);
            this.Controls.Add(this.inputTriggerCtrl7);
            this.Controls.Add(this.inputTriggerCtrl6);
            this.Controls.Add(this.inputTriggerCtrl5);
            this.Controls.Add(this.inputTriggerCtrl4);
            this.Controls.Add(this.inputTriggerCtrl3);
            this.Controls.Add(this.inputTriggerCtrl2);
            this.Controls.Add(this.inputTriggerCtrl1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "DigitalInputConfiguration";
            this.Size = new Size(600, 574);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
