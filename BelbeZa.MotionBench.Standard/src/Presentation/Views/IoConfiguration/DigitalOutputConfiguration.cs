/*
 * Shows and edits the digital output settings of one device. OnLoad registers a measurement of the
 * physical output bits, which the read-only bitmask mirrors, and fills the rows from
 * DigitalIOConfigService. SaveParameters pushes the rows back to the service, and changing a row's
 * hardware on/off state drives the outputs at once through ControlOutputs. All three, and
 * UpdateControls, share ioDefinitionControlList, whose order sets which row maps to which output
 * bit. OnLoad must run before UpdateControls, SaveParameters or any row event, because the list is
 * null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration
{
    /// <summary>
    /// One row per digital output, written back through DigitalIOConfigService. Rows map to output
    /// bits in reverse order of the sorted list.
    /// </summary>
    public class DigitalOutputConfiguration : DigitalConfiguration
    {
        /// <summary>
        /// Passed with the measurement registration so the physical output values come from this
        /// device.
        /// </summary>
        private readonly Device device;
        /// <summary>
        /// Built by InitIoDefinitionControls and replaced on every load.
        /// </summary>
        private List<IoDefinitionCtrl> ioDefinitionControlList;
        private Label label8;
        private Label label3;
        private IoDefinitionCtrl ioDefinitionCtrl6;
        private IoDefinitionCtrl ioDefinitionCtrl5;
        private IoDefinitionCtrl ioDefinitionCtrl1;
        private IoDefinitionCtrl ioDefinitionCtrl4;
        private IoDefinitionCtrl ioDefinitionCtrl3;
        private IoDefinitionCtrl ioDefinitionCtrl2;
        private Label label1;
        /// <summary>
        /// Set up by the designer as read-only, vertical and six bits wide.
        /// </summary>
        private Bitmask bitmaskCtrl_DigitalOutputs;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only stores the device and builds the designer controls. The rows hold designer defaults
        /// until OnLoad fills them.
        /// </summary>
        public DigitalOutputConfiguration(Device device)
        {
            this.device = device;
            this.InitializeComponent();
        }

        /// <summary>
        /// The physical output measurement is registered only on the first load. The rows are
        /// reread from the service on every load.
        /// </summary>
        public override void OnLoad(IMeasurementService measurementService)
        {
            // A null service field marks the first load. Registration then uses that field, not
            // the parameter, so it relies on base.OnLoad having stored the service.
            if (this.measurementService == null)
            {
                base.OnLoad(measurementService);
                this.measurementService.Register(new Parameter("HWDIO__u32OutputValues_Physical"), device, this.OutputValuesPhysicalMeasurement_Updated, SampleRate.Task1);
            }

            // Runs on every load, so rows pick up values the service may have changed since the
            // last load.
            InitIoDefinitionControls(this);
        }

        /// <summary>
        /// Rows are editable only with expert access. Every other level leaves them disabled.
        /// </summary>
        public override void UpdateControls(DriveWriteAccess driveWriteAccess)
        {
            // Full is the only level that sets this to true.
            bool isWritable = false;

            if (driveWriteAccess == DriveWriteAccess.Full)
            {
                isWritable = true;
            }

            EnableIoDefinitionControls(isWritable);
        }

        /// <summary>
        /// Reads the row controls, so it must run on the UI thread. Calls from other threads are
        /// marshalled with Invoke.
        /// </summary>
        public override void SaveParameters()
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread to finish the save, and the calling thread then
                // skips the else branch.
                this.Invoke(new Action(SaveParameters));
            }
            else
            {
                int noOfOutputs = DigitalIOConfigService.NoOfOutputs;
                // All three arrays start all false, so an output with no row keeps a false bit.
                BitArray safeMaskHw = new BitArray(noOfOutputs);
                BitArray polarity = new BitArray(noOfOutputs);
                BitArray digitalOutputs = new BitArray(noOfOutputs);

                // The first sorted row gets the highest bit. With 6 outputs, ioDefinitionCtrl6
                // writes bit 5 and ioDefinitionCtrl1 writes bit 0. The list must not hold more
                // rows than NoOfOutputs, or the index drops below zero and BitArray.Set throws.
                foreach (IoDefinitionCtrl ioDefinitionCtrl in ioDefinitionControlList)
                {
                    // Decremented before use, so the index runs NoOfOutputs - 1 down to 0.
                    noOfOutputs--;
                    safeMaskHw.Set(noOfOutputs, ioDefinitionCtrl.SafeMaskHw);
                    // A set polarity bit means ActiveLow. InitIoDefinitionControls reads it back
                    // the same way.
                    polarity.Set(noOfOutputs, ioDefinitionCtrl.Polarity == Polarity.ActiveLow);
                    digitalOutputs.Set(noOfOutputs, ioDefinitionCtrl.HardwareControlledOn);

                    // The general-purpose masks go to the service one output at a time, unlike the
                    // hardware safe state, which joins a whole-port array.
                    DigitalIOConfigService.SetSafeMask(noOfOutputs, ioDefinitionCtrl.SafeMaskGP);
                    DigitalIOConfigService.SetMask(noOfOutputs, ioDefinitionCtrl.Mask);
                    DigitalIOConfigService.SetInvertMask(noOfOutputs, ioDefinitionCtrl.InvertMask);

                    // InitIoDefinitionControls reads an Idn of 0 back as hardware-controlled. Any
                    // row that is not general-purpose, or has nothing selected, is therefore
                    // stored as 0.
                    if (ioDefinitionCtrl.SelectedIdn != null && ioDefinitionCtrl.CurrentControlState == IoDefinitionCtrl.ControlState.GeneralPurpose)
                    {
                        DigitalIOConfigService.SetOutputIdnData(noOfOutputs, ioDefinitionCtrl.SelectedIdn);
                    }
                    else
                    {
                        DigitalIOConfigService.SetOutputIdnData(noOfOutputs, new IdnData { Idn = 0 });
                        // Puts the row's selection back on the first entry of IdnDataList so it
                        // matches what was stored.
                        ioDefinitionCtrl.SelectedIdn = DigitalIOConfigService.IdnDataList[0];
                    }

                    // A row is marked saved once its values are handed to the service.
                    ioDefinitionCtrl.IsSaved = true;
                }

                // The whole-port bit arrays follow the per-output values, and Write comes last so
                // one write carries all of them.
                DigitalIOConfigService.SetOutputPolarity(polarity);
                DigitalIOConfigService.SetDefaultSafeState(safeMaskHw);
                DigitalIOConfigService.SetDigitalOutput(digitalOutputs);

                DigitalIOConfigService.Write();
            }
        }

        private void EnableIoDefinitionControls(bool enabled)
        {
            // Only the collected rows change. The bitmask and labels keep their state.
            ioDefinitionControlList.ForEach(x => x.Enabled = enabled);
        }

        /// <summary>
        /// Mirrors the physical output bits in the read-only bitmask on every measurement update.
        /// </summary>
        private void OutputValuesPhysicalMeasurement_Updated(object sender, EventArgs e)
        {
            // A sender that is not an IMeasurement is ignored.
            IMeasurement measurement = sender as IMeasurement;

            if (measurement != null)
            {
                // The value passes through double before becoming the bit pattern, so any fraction
                // is dropped.
                bitmaskCtrl_DigitalOutputs.Value = (ulong)(double)measurement.Parameter.Value;
            }
        }

        /// <summary>
        /// Collects every IoDefinitionCtrl depth first into the shared list. The recursive calls
        /// fill that list in place, so only the top-level return value is used. Names sort as
        /// strings, so the bit mapping holds only while the name suffixes stay single digits.
        /// </summary>
        private List<IoDefinitionCtrl> GetIoDefinitionControlList(Control parent, List<IoDefinitionCtrl> list)
        {
            // The top-level call passes null, and the recursive calls share that one list.
            if (list == null)
            {
                list = new List<IoDefinitionCtrl>();
            }

            foreach (Control control in parent.Controls)
            {
                // Containers are searched before the container itself is checked, so nested rows
                // are found at any depth.
                if (control.HasChildren)
                {
                    GetIoDefinitionControlList(control, list);
                }

                IoDefinitionCtrl tmpControl = control as IoDefinitionCtrl;

                if (tmpControl != null)
                {
                    list.Add(tmpControl);
                }
            }

            // Sort results so that they're the same on all computers
            var newList = list.OrderByDescending(x => x.Name).ToList();
            // With the designer names ioDefinitionCtrl1 to 6 this yields 6, 5, 4, 3, 2, 1. A row
            // named ioDefinitionCtrl10 would sort as 6, 5, 4, 3, 2, 10, 1 and shift the bit
            // mapping.
            return newList;
        }

        private void InitIoDefinitionControls(Control parent)
        {
            // Used to invoke the InitIoDefinitionControl to this thread in case an external thread calls this method
            if (this.InvokeRequired)
            {
                // Invoke blocks until the rows are filled on the UI thread.
                this.Invoke(new MethodInvoker(delegate { InitIoDefinitionControls(parent); }));
            }
            else
            {
                // Rebuilt on every load, but from the same row controls, which is why their
                // handlers are removed below.
                ioDefinitionControlList = GetIoDefinitionControlList(parent, null);
                // The whole-port arrays are read once and indexed per output inside the loop.
                BitArray polarity = DigitalIOConfigService.GetOutputPolarity();
                BitArray safeMaskHw = DigitalIOConfigService.GetDefaultSafeState();
                BitArray digitalOutputs = DigitalIOConfigService.GetDigitalOutput();
                int noOfOutputs = DigitalIOConfigService.NoOfOutputs;

                // Uses the same reverse mapping as SaveParameters: the first sorted row reads bit
                // NoOfOutputs - 1.
                foreach (IoDefinitionCtrl tmpControl in ioDefinitionControlList)
                {
                    noOfOutputs--;
                    // Removing before adding keeps one subscription per row across repeated loads.
                    tmpControl.PropertyChanged -= TmpControl_PropertyChanged;
                    tmpControl.IOConfigService = DigitalIOConfigService;
                    // The next check reads Idn from this value, so the service must return an
                    // IdnData for every index.
                    tmpControl.SelectedIdn = DigitalIOConfigService.GetOutputIdnData(noOfOutputs);

                    // Idn 0 marks a hardware-controlled output. Only then is the On/Off state
                    // taken from the output bits.
                    if (tmpControl.SelectedIdn.Idn == 0)
                    {
                        tmpControl.CurrentControlState = IoDefinitionCtrl.ControlState.HardwareControlled;

                        // Only a hardware-controlled row takes its On/Off state from the stored
                        // output bits. General-purpose rows keep their present state.
                        if (digitalOutputs.Get(noOfOutputs))
                        {
                            tmpControl.CurrentHardwareIOState = IoDefinitionCtrl.HardwareIOState.On;
                        }
                        else
                        {
                            tmpControl.CurrentHardwareIOState = IoDefinitionCtrl.HardwareIOState.Off;
                        }
                    }
                    else
                    {
                        tmpControl.CurrentControlState = IoDefinitionCtrl.ControlState.GeneralPurpose;
                    }

                    // These getters and the array reads mirror the setters in SaveParameters,
                    // index for index.
                    tmpControl.InvertMask = DigitalIOConfigService.GetInvertMask(noOfOutputs);
                    tmpControl.Mask = DigitalIOConfigService.GetMask(noOfOutputs);
                    tmpControl.SafeMaskGP = DigitalIOConfigService.GetSafeMask(noOfOutputs);
                    tmpControl.SafeMaskHw = safeMaskHw.Get(noOfOutputs);
                    tmpControl.Polarity = polarity.Get(noOfOutputs) ? Polarity.ActiveLow : Polarity.ActiveHigh;
                    // Attached after the row is filled, so loading the values does not drive the
                    // outputs through ControlOutputs.
                    tmpControl.PropertyChanged += TmpControl_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Drives the outputs at once from the rows' hardware on/off settings, in the same bit
        /// order as saving. The row count must equal NoOfOutputs, otherwise it throws before
        /// anything is sent.
        /// </summary>
        private void ControlOutputs()
        {
            // Counted down with the pre-decrement below, so the first sorted row sets bit
            // NoOfOutputs - 1, as when saving.
            int noOfOutputs = DigitalIOConfigService.NoOfOutputs;
            BitArray digitalOutputs = new BitArray(noOfOutputs);

            // The row count is checked before any bit is set, so a mismatch sends nothing.
            if (ioDefinitionControlList.Count != noOfOutputs)
            {
                throw new Exception("Invalid bit array size");
            }

            foreach (IoDefinitionCtrl tmpControl in ioDefinitionControlList)
            {
                digitalOutputs.Set(--noOfOutputs, tmpControl.HardwareControlledOn);
            }

            // Sends the bits through ControlDigitalOutput instead of the Set and Write calls used
            // when saving.
            DigitalIOConfigService.ControlDigitalOutput(digitalOutputs);
        }

        /// <summary>
        /// Only a change of the hardware on/off state drives the outputs. Other row edits wait for
        /// SaveParameters.
        /// </summary>
        private void TmpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched as an exact, case-sensitive property name. Polarity, masks and selection
            // changes fall through.
            if (e.PropertyName.Equals("CurrentHardwareIOState"))
            {
                ControlOutputs();
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Here components is always null, so only the base disposal does work.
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
            this.label8 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ioDefinitionCtrl1 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.ioDefinitionCtrl6 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.bitmaskCtrl_DigitalOutputs = new BelbeZa.MotionBench.Standard.Presentation.Controls.Bitmask();
            this.ioDefinitionCtrl5 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.label1 = new System.Windows.Forms.Label();
            this.ioDefinitionCtrl2 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.ioDefinitionCtrl4 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.ioDefinitionCtrl3 = new BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(437, 7);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Polarity";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(189, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Safe State";
            // 
            // ioDefinitionCtrl1
            // 
            this.ioDefinitionCtrl1.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl1.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl1.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl1.IOConfigService = null;
            this.ioDefinitionCtrl1.IsSaved = true;
            this.ioDefinitionCtrl1.Location = new System.Drawing.Point(61, 37);
            this.ioDefinitionCtrl1.Mask = ((uint)(0u));
            this.ioDefinitionCtrl1.Name = "ioDefinitionCtrl1";
            this.ioDefinitionCtrl1.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl1.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl1.SafeMaskHw = false;
            this.ioDefinitionCtrl1.SelectedIdn = null;
            this.ioDefinitionCtrl1.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl1.TabIndex = 2;
            // 
            // ioDefinitionCtrl6
            // 
            this.ioDefinitionCtrl6.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl6.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl6.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl6.IOConfigService = null;
            this.ioDefinitionCtrl6.IsSaved = true;
            this.ioDefinitionCtrl6.Location = new System.Drawing.Point(61, 347);
            this.ioDefinitionCtrl6.Mask = ((uint)(0u));
            this.ioDefinitionCtrl6.Name = "ioDefinitionCtrl6";
            this.ioDefinitionCtrl6.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl6.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl6.SafeMaskHw = false;
            this.ioDefinitionCtrl6.SelectedIdn = null;
            this.ioDefinitionCtrl6.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl6.TabIndex = 9;
            // 
            // bitmaskCtrl_DigitalOutputs
            // 
            this.bitmaskCtrl_DigitalOutputs.AutoLayout = false;
            this.bitmaskCtrl_DigitalOutputs.BitCount = ((uint)(6u));
            this.bitmaskCtrl_DigitalOutputs.BitNotSetColor = System.Drawing.Color.LightGray;
            this.bitmaskCtrl_DigitalOutputs.BitSetColor = System.Drawing.Color.SkyBlue;
            this.bitmaskCtrl_DigitalOutputs.Cursor = System.Windows.Forms.Cursors.Default;
            this.bitmaskCtrl_DigitalOutputs.ForeColor = System.Drawing.Color.Black;
            this.bitmaskCtrl_DigitalOutputs.Location = new System.Drawing.Point(4, 39);
            this.bitmaskCtrl_DigitalOutputs.Name = "bitmaskCtrl_DigitalOutputs";
            this.bitmaskCtrl_DigitalOutputs.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.bitmaskCtrl_DigitalOutputs.ReadOnly = true;
            this.bitmaskCtrl_DigitalOutputs.Size = new System.Drawing.Size(41, 366);
            this.bitmaskCtrl_DigitalOutputs.TabIndex = 1;
            this.bitmaskCtrl_DigitalOutputs.Value = ((ulong)(0ul));
            // 
            // ioDefinitionCtrl5
            // 
            this.ioDefinitionCtrl5.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl5.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl5.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl5.IOConfigService = null;
            this.ioDefinitionCtrl5.IsSaved = true;
            this.ioDefinitionCtrl5.Location = new System.Drawing.Point(61, 285);
            this.ioDefinitionCtrl5.Mask = ((uint)(0u));
            this.ioDefinitionCtrl5.Name = "ioDefinitionCtrl5";
            this.ioDefinitionCtrl5.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl5.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl5.SafeMaskHw = false;
            this.ioDefinitionCtrl5.SelectedIdn = null;
            this.ioDefinitionCtrl5.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl5.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "State";
            // 
            // ioDefinitionCtrl2
            // 
            this.ioDefinitionCtrl2.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl2.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl2.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl2.IOConfigService = null;
            this.ioDefinitionCtrl2.IsSaved = true;
            this.ioDefinitionCtrl2.Location = new System.Drawing.Point(61, 99);
            this.ioDefinitionCtrl2.Mask = ((uint)(0u));
            this.ioDefinitionCtrl2.Name = "ioDefinitionCtrl2";
            this.ioDefinitionCtrl2.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl2.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl2.SafeMaskHw = false;
            this.ioDefinitionCtrl2.SelectedIdn = null;
            this.ioDefinitionCtrl2.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl2.TabIndex = 5;
            // 
            // ioDefinitionCtrl4
            // 
            this.ioDefinitionCtrl4.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl4.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl4.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl4.IOConfigService = null;
            this.ioDefinitionCtrl4.IsSaved = true;
            this.ioDefinitionCtrl4.Location = new System.Drawing.Point(61, 223);
            this.ioDefinitionCtrl4.Mask = ((uint)(0u));
            this.ioDefinitionCtrl4.Name = "ioDefinitionCtrl4";
            this.ioDefinitionCtrl4.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl4.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl4.SafeMaskHw = false;
            this.ioDefinitionCtrl4.SelectedIdn = null;
            this.ioDefinitionCtrl4.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl4.TabIndex = 7;
            // 
            // ioDefinitionCtrl3
            // 
            this.ioDefinitionCtrl3.CurrentControlState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.ControlState.HardwareControlled;
            this.ioDefinitionCtrl3.CurrentHardwareIOState = BelbeZa.MotionBench.Standard.Presentation.Controls.IoDefinitionCtrl.HardwareIOState.Off;
            this.ioDefinitionCtrl3.InvertMask = ((uint)(0u));
            this.ioDefinitionCtrl3.IOConfigService = null;
            this.ioDefinitionCtrl3.IsSaved = true;
            this.ioDefinitionCtrl3.Location = new System.Drawing.Point(61, 161);
            this.ioDefinitionCtrl3.Mask = ((uint)(0u));
            this.ioDefinitionCtrl3.Name = "ioDefinitionCtrl3";
            this.ioDefinitionCtrl3.Polarity = BelbeZa.MotionBench.Standard.Domain.Polarity.ActiveHigh;
            this.ioDefinitionCtrl3.SafeMaskGP = ((uint)(0u));
            this.ioDefinitionCtrl3.SafeMaskHw = false;
            this.ioDefinitionCtrl3.SelectedIdn = null;
            this.ioDefinitionCtrl3.Size = new System.Drawing.Size(534, 56);
            this.ioDefinitionCtrl3.TabIndex = 6;
            // 
            // DigitalOutputConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ioDefinitionCtrl1);
            this.Controls.Add(this.ioDefinitionCtrl6);
            this.Controls.Add(this.bitmaskCtrl_DigitalOutputs);
            this.Controls.Add(this.ioDefinitionCtrl5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ioDefinitionCtrl2);
            this.Controls.Add(this.ioDefinitionCtrl4);
            this.Controls.Add(this.ioDefinitionCtrl3);
            this.Name = "DigitalOutputConfiguration";
            this.Size = new System.Drawing.Size(600, 424);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
