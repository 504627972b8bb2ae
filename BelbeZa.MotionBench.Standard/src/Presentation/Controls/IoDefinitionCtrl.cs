/*
 * A WinForms user control that defines one digital I/O as either hardware controlled (On/Off plus
 * a safe-state box) or general purpose (masks and an IDN chosen in a configuration dialog), with
 * an active-high or active-low polarity. Public properties and radio buttons are kept in step:
 * setters check the matching button, and mouse-up handlers write the properties back.
 * UpdateControlState enables one group box or the other from the control state and the IsSaved
 * flag, then refreshes the tooltips. Only CurrentHardwareIOState and CurrentControlState raise
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    public partial class IoDefinitionCtrl : UserControl, INotifyPropertyChanged
    {
        public enum HardwareIOState
        {
            On,
            Off
        };

        /// <summary>
        /// Starts at Off because the designer checks radioButton_Off, so the field and the UI agree
        /// before any set.
        /// </summary>
        private HardwareIOState hardwareIOState = HardwareIOState.Off;

        public HardwareIOState CurrentHardwareIOState
        {
            get { return hardwareIOState; }
            set
            {
                // Setting the same value does nothing and raises no PropertyChanged. Checking one
                // radio button clears its partner in groupBox_HW.
                if (hardwareIOState != value)
                {
                    hardwareIOState = value;
                    switch (hardwareIOState)
                    {
                        case HardwareIOState.On:
                            radioButton_On.Checked = true;
                            break;
                        case HardwareIOState.Off:
                            radioButton_Off.Checked = true;
                            break;
                    }
          
                    OnPropertyChanged("CurrentHardwareIOState");
                }
            }
        }

        private ControlState controlState = ControlState.HardwareControlled;
        public ControlState CurrentControlState
        {
            get { return controlState; }
            set
            {
                if (controlState != value)
                {
                    controlState = value;
                    switch (controlState)
                    {
                        case ControlState.GeneralPurpose:
                            radioButton_GP.Checked = true;
                            break;
                        case ControlState.HardwareControlled:
                            radioButton_HW.Checked = true;
                            break;
                    }

                    // Re-enables the group boxes before listeners hear of the change, so handlers
                    // see the new Enabled state.
                    UpdateControlState();
                    OnPropertyChanged("CurrentControlState");
                }
            }
        }

        public IDigitalIOConfigService IOConfigService
        {
            get;
            set;
        }

        private IdnData idnData;
        public IdnData SelectedIdn
        {
            get { return idnData; }
            set
            {
                if (idnData != value)
                {
                    idnData = value;
                    if (idnData != null)
                    {
                        label_IdnSelected.Text = idnData.ToString();
                    }
                    else
                    {
                        // A null IDN shows the resource text in place of the designer's default
                        // label. Changing the IDN does not itself call UpdateControlState.
                        label_IdnSelected.Text = Properties.Resources.LabelNoIdnSelected;
                    }
                }
            }
        }

        /// <summary>
        /// InvertMask, Mask and SafeMaskGP are plain storage. Only the details dialog reads and
        /// writes them here.
        /// </summary>
        public uint InvertMask
        {
            get;
            set;
        }

        public uint Mask
        {
            get;
            set;
        }

        public uint SafeMaskGP
        {
            get;
            set;
        }

        public bool SafeMaskHw
        {
            // Backed by the checkbox itself, so it always reflects what the user sees.
            get { return checkBox_SafeState.Checked; }
            set { checkBox_SafeState.Checked = value; }
        }

        public Polarity Polarity
        {
            get
            {
                // If neither polarity button is checked (the designer checks neither), the getter
                // reports ActiveHigh.
                Polarity polarity = Polarity.ActiveHigh;
                if (radioButtonActiveLow.Checked)
                {
                    polarity = Polarity.ActiveLow;
                }
                return polarity;
            }
            set
            {
                switch (value)
                { 
                    case Polarity.ActiveLow:
                        radioButtonActiveLow.Checked = true;
                        break;
                    case Polarity.ActiveHigh:
                        radioButtonActiveHigh.Checked = true;
                        break;
                }
            }
        }
        public bool HardwareControlledOn
        {
            get
            {
                // True only when the output is hardware controlled and set On. In general-purpose
                // mode it is false whatever the On/Off buttons show.
                return CurrentControlState == ControlState.HardwareControlled
                           ? CurrentHardwareIOState == HardwareIOState.On
                           : false;
            }
        }

        public bool IsSaved
        {
            get { return isSaved; }
            // A change re-runs UpdateControlState, because the hardware group is enabled only
            // while saved.
            set  {
                if (isSaved != value)
                {
                    isSaved = value;
                    UpdateControlState();
                }
            }
        }

        public IoDefinitionCtrl()
        {
            InitializeComponent();

            // isSaved starts false, so this assignment changes it and runs UpdateControlState
            // once. With no IDN selected and the HW button checked, groupBox_HW is enabled and
            // groupBox_GP is disabled.
            IsSaved = true;                 // Flag this control as saved by default
            toolTipHandler = new ToolTipHandler(this, toolTipDisabled);
        }

        private bool isSaved;
        private ToolTipHandler toolTipHandler;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Wired to MouseUp, not CheckedChanged, so it runs when the user releases the mouse, not
        /// when code sets Checked.
        /// </summary>
        private void radioButton_On_CheckedChanged(object sender, EventArgs e)
        {
            CurrentHardwareIOState = HardwareIOState.On;
        }

        private void radioButton_Off_CheckedChanged(object sender, EventArgs e)
        {
            CurrentHardwareIOState = HardwareIOState.Off;
        }

        private void button_details_Click(object sender, EventArgs e)
        {
            // With no IDN selected, the dialog gets an empty display name.
            var selectedIdn = string.Empty;
            if (SelectedIdn != null)
            {
                selectedIdn = SelectedIdn.DisplayName;
            }

            var configDialog = new DigitalIOConfigDialog(IOConfigService, selectedIdn)
            {
                SafeMask = SafeMaskGP,
                Mask = Mask,
                InvertMask = InvertMask,
            };

            // Values are copied back only on OK, so cancelling leaves masks and IDN untouched.
            if (configDialog.ShowDialog() == DialogResult.OK)
            {
                Mask = configDialog.Mask;
                SafeMaskGP = configDialog.SafeMask;
                InvertMask = configDialog.InvertMask;
                SelectedIdn = configDialog.SelectedIdn;
            }
        }

        private void checkBox_SafeState_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the same value back to the checkbox. CheckBox raises CheckedChanged only on a
            // real change, so this does not loop.
            SafeMaskHw = checkBox_SafeState.Checked;
        }
        
        private void radioButton_HW_MouseUp(object sender, MouseEventArgs e)
        {
            CurrentControlState = ControlState.HardwareControlled;
            // Called again even though the setter calls it, because the setter skips it when the
            // state is already HardwareControlled.
            UpdateControlState();
        }

        private void radioButton_GP_MouseUp(object sender, MouseEventArgs e)
        {
            CurrentControlState = ControlState.GeneralPurpose;
            UpdateControlState();
        }

        private void IoDefinitionCtrl_EnabledChanged(object sender, EventArgs e)
        {
            SetToolTipMessage();
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Local Methods

        /// <summary>
        /// Sets each item's tool tip message
        /// </summary>
        private void SetToolTipMessage()
        {
            // A disabled control shows no tooltips. An enabled one explains why its inner parts
            // are disabled.
            if (Enabled)
            {
                SetConfigButtonToolTip();
                SetIoControlToolTip();
            }
            else
            {
                toolTipDisabled.SetToolTip(button_details, string.Empty);
                toolTipDisabled.SetToolTip(radioButton_Off, string.Empty);
                toolTipDisabled.SetToolTip(radioButton_On, string.Empty);
            }
        }

        private void SetConfigButtonToolTip()
        {
            if (!groupBox_GP.Enabled)
            {
                toolTipDisabled.SetToolTip(button_details, Resources.ToolTipGpioText);
            }
            else
            {
                toolTipDisabled.SetToolTip(button_details, string.Empty);
            }
        }

        private void SetIoControlToolTip()
        {
            if (!groupBox_HW.Enabled)
            {
                // A disabled HW group gets different text when hardware control is chosen but
                // blocked (unsaved) than when general purpose is chosen.
                if (radioButton_HW.Checked)
                {
                    toolTipDisabled.SetToolTip(radioButton_Off, Resources.ToolTipHwIoText);
                    toolTipDisabled.SetToolTip(radioButton_On, Resources.ToolTipHwIoText);
                }
                else
                {
                    toolTipDisabled.SetToolTip(radioButton_Off, Resources.ToolTipHwIoNotSelectedText);
                    toolTipDisabled.SetToolTip(radioButton_On, Resources.ToolTipHwIoNotSelectedText);
                }
            }
            else
            {
                toolTipDisabled.SetToolTip(radioButton_Off, string.Empty);
                toolTipDisabled.SetToolTip(radioButton_On, string.Empty);
            }
        }

        private void UpdateControlState()
        {
            // A selected, nonzero IDN marks the control unsaved. The IsSaved setter re-enters this
            // method once. The inner call finds IsSaved already false, so it does not recurse
            // further.
            if (SelectedIdn != null &&
                SelectedIdn.Idn != 0)
            {
                IsSaved = false;
            }

            switch (CurrentControlState)
            {
                case ControlState.GeneralPurpose:
                    groupBox_GP.Enabled = radioButton_GP.Checked;
                    groupBox_HW.Enabled = !radioButton_GP.Checked;
                    break;
                case ControlState.HardwareControlled:
                    // Example: HW chosen with IDN 5 selected, so IsSaved is false and groupBox_HW
                    // is disabled. GP stays disabled because the HW button is checked.
                    groupBox_HW.Enabled = IsSaved && radioButton_HW.Checked;
                    groupBox_GP.Enabled = !radioButton_HW.Checked;
                    break;
            }

            SetToolTipMessage();
        }

        public enum ControlState
        {
            /// <summary>
            /// First member, so it is the default value of ControlState.
            /// </summary>
            HardwareControlled,
            GeneralPurpose
        };

        #endregion
    }
}
