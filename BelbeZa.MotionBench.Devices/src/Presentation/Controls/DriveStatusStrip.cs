/*
 * Shows a drive's enabled state, position estimate, error state and STO state as a row of
 * tool-strip labels. Every label is filled once when the control loads. After that, each
 * PropertyChanged notification from the drive is matched by property name and queued onto the UI
 * thread with BeginInvoke, so only the affected label is refreshed. A label's Enabled flag sets
 * its emphasis, so some labels are lit for problems and others for normal states.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using Slf;

namespace BelbeZa.MotionBench.Devices.Presentation.Controls
{
    internal partial class DriveStatusStrip : UserControl
    {
        /// <summary>
        /// Set once in the constructor and never null; every update method reads its state from it.
        /// </summary>
        private Drive drive;

        public DriveStatusStrip(Drive drive)
        {
            this.drive = drive ?? throw new ArgumentNullException("drive");
            InitializeComponent();
        }

        /// <summary>
        /// Subscribing only after the initial refresh, once the control has loaded and has a
        /// handle, gives the BeginInvoke calls in the handler a window to post to.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Do an initial refresh of all the status labels.
            UpdateEnabledStatus();
            UpdatePosition();
            UpdateErrorStatus();
            UpdateStoStatus();

            // Update the status when any status properties change.
            drive.PropertyChanged += OnDevicePropertyChanged;
        }

        /// <summary>
        /// Detaching the handler stops the drive from keeping this control alive and from queuing
        /// updates to it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop listening to events from the Drive.
                drive.PropertyChanged -= OnDevicePropertyChanged;

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Unlisted property names are ignored. CanEnable triggers the error refresh because the
        /// ready and bus-voltage texts depend on it.
        /// </summary>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                BeginInvoke(new Action(UpdateEnabledStatus));
            }
            else if (e.PropertyName == "HasError" || e.PropertyName == "CanEnable")
            {
                // Invoke an update of the error status.
                BeginInvoke(new Action(UpdateErrorStatus));
            }
            else if (e.PropertyName == "HasStoActive" || e.PropertyName == "HasStoFault")
            {
                // Invoke an update of the STO status.
                BeginInvoke(new Action(UpdateStoStatus));
            }
            else if (e.PropertyName == "PositionEstimate")
            {
                BeginInvoke(new Action(UpdatePosition));
            }
        }

        private void UpdateEnabledStatus()
        {
            if (drive.IsEnabled)
            {
                labelEnabled.Text = Properties.Resources.LabelEnabled;
                // The emphasis is inverted here: the label is greyed once the drive is enabled and
                // lit while it is disabled.
                labelEnabled.Enabled = false;
            }
            else
            {
                labelEnabled.Text = Properties.Resources.LabelDisabled;
                labelEnabled.Enabled = true;
            }
        }

        private void UpdateErrorStatus()
        {
            if (drive.HasError)
            {
                string errorMessage = string.Format(CultureInfo.CurrentCulture,
                    Properties.Resources.LabelErrorCodeErrorMessage, drive.ErrorCode,
                    drive.ErrorMessage);
                // Logged at Info on every refresh while an error is present, so each later
                // HasError or CanEnable notification logs the message again.
                LoggerService.GetLogger().Info(string.Format("Drive error ({0}): {1}", drive.Name, errorMessage));
                labelError.Text = errorMessage;
                labelError.Enabled = true;
            }
            else if (drive.CanEnable)
            {
                labelError.Text = Properties.Resources.LabelReady;
                labelError.Enabled = false;
            }
            else if (!drive.PreventEnable)
            {
                // Reached when there is no error and the drive cannot enable. If PreventEnable is
                // set, the label keeps whatever text it had before.
                labelError.Text = Properties.Resources.BusVoltageErrorMessage;
                labelError.Enabled = true;
            }
        }

        private void UpdatePosition()
        {
            // A null estimate and an empty one both show the unknown-position text.
            if (string.IsNullOrEmpty(drive.PositionEstimate))
            {
                labelPosition.Text = Properties.Resources.LabelPositionUnknown;
                labelPosition.Enabled = false;
            }
            else
            {
                labelPosition.Text = drive.PositionEstimate;
                labelPosition.Enabled = true;
            }
        }

        private void UpdateStoStatus()
        {
            if (!drive.HasStoSupport)
            {
                // Once hidden, nothing in this control shows the STO label or its separator again.
                labelSto.Visible = false;
                toolStripSeparator3.Visible = false;
            }
            else if (drive.HasStoFault)
            {
                // Fault is checked before active, so a drive reporting both shows the fault text.
                labelSto.Text = Properties.Resources.LabelStoFault;
                labelSto.Enabled = true;
            }
            else if (drive.HasStoActive)
            {
                labelSto.Text = Properties.Resources.LabelStoActive;
                labelSto.Enabled = true;
            }
            else
            {
                labelSto.Text = Properties.Resources.LabelStoInactive;
                labelSto.Enabled = false;
            }
        }
    }
}
