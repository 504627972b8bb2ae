/*
 * A toolbar control for one Drive, with buttons to enable or disable it, reset its error and pick
 * its write access. Clicks start drive calls through ProgressBox or a background worker. The
 * drive's PropertyChanged events call Refresh, which marshals itself onto the UI thread and
 * rebuilds every button's text and enabled state from the drive. The write-access drop-down relies
 * on each DriveWriteAccess value equalling the index of its menu item.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using Microsoft.Win32;
using Slf;

namespace BelbeZa.MotionBench.Devices.Presentation.Controls
{
    internal partial class DriveCommandStrip : UserControl
    {
        /// <summary>
        /// Registry value name passed to SHMessageBoxCheck; the constructor deletes it so the
        /// enable warning shows again.
        /// </summary>
        private const string SuppressEnableWarningKey = "MotionBenchEnabled";

        private Drive drive;
        /// <summary>
        /// Write-access menu index last shown by Refresh; -1 until the first Refresh.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// True while the drive-offline warning box is open, so further offline events during that
        /// time post no second box.
        /// </summary>
        private bool isMessageShown;

        /// <summary>
        /// Initializes a new instance of the DriveCommandStrip class.
        /// </summary>
        /// <param name="drive">The drive to be controlled.</param>
        public DriveCommandStrip(Drive drive)
        {
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }

            this.drive = drive;

            // Reset the checkbox for the enable drive dialog.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DontShowMeThisDialogAgain", true))
            {
                if (key != null)
                {
                    key.DeleteValue(SuppressEnableWarningKey, false);
                }
            }

            InitializeComponent();
        }

        #region UserControl Methods

        /// <summary>
        /// Runs whenever the control loads.
        /// </summary>
        /// <param name="e">The event parameters.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Refresh();

            // Subscribed after the first Refresh; Dispose removes the handler.
            this.drive.PropertyChanged += Drive_PropertyChanged;
        }

        /// <summary>
        /// Perform tasks before the object is disposed.
        /// </summary>
        /// <param name="disposing">Whether the object is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // If called off the UI thread, the call is re-posted to the UI thread so the handler
            // removal runs there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => Dispose(disposing)));
                return;
            }

            if (disposing)
            {
                this.drive.PropertyChanged -= Drive_PropertyChanged;

                if (components != null)
                {
                    components.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// For this button we are using the ToolStripDropDownButton in such a way that it turns the control array on or off.
        /// We should show which item is selected.
        /// This function corrects for that.
        /// </summary>
        private void Refresh()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    // If the control is already disposed, BeginInvoke throws and the update is
                    // dropped.
                    this.BeginInvoke(new Action(() => this.Refresh()));
                }
                catch (ObjectDisposedException)
                {
                }

                return;
            }

            if (drive.IsEnabled)
            {
                this.buttonEnable.Text = Properties.Resources.LabelDisable;
                this.buttonEnable.Checked = true;
            }
            else
            {
                this.buttonEnable.Text = Properties.Resources.LabelEnable;
                this.buttonEnable.Checked = false;
            }

            // Enable needs Full write access, an online drive and CanEnable; reset below needs
            // Full, online and an error.
            this.buttonEnable.Enabled = drive.WriteAccess == DriveWriteAccess.Full && drive.IsOnline && drive.CanEnable;

            if (drive.HasError && drive.WriteAccess == DriveWriteAccess.Full && drive.IsOnline)
            {
                this.buttonReset.Enabled = true;
            }
            else
            {
                this.buttonReset.Enabled = false;
            }

            // The enum value selects the menu item by position, e.g. a value of 2 picks the third
            // item, fullWriteToolStripMenuItem.
            currentIndex = (int)drive.WriteAccess;
            ToolStripItem buttonItem = this.buttonWriteAccess.DropDownItems[currentIndex];
            this.buttonWriteAccess.Text = buttonItem.Text;
            this.buttonWriteAccess.Image = buttonItem.Image;
            this.buttonWriteAccess.Enabled = drive.IsOnline;

            base.Refresh();
        }

        /// <summary>
        /// The background worker that interacts with the drive api.
        /// The main thread of the program should never directly call the drive api as it can sometimes block
        /// </summary>
        private void SetWriteAccessWorker(object sender, DoWorkEventArgs e)
        {
            // Runs on the ProgressBox worker. On success it does not call Refresh; the buttons
            // disabled by ButtonWriteAccess_Click come back when a later Refresh runs. On failure
            // the log, Refresh and error box are posted to the UI thread.
            if (Enum.IsDefined(typeof(DriveWriteAccess), e.Argument) && !this.drive.TrySetWriteAccess((DriveWriteAccess)e.Argument))
            {
                this.BeginInvoke(new Action(() =>
                    {
                        LoggerService.GetLogger().Error("Failed to acquire write access");
                        this.Refresh();
                        MessageBox.Show(Properties.Resources.ErrorSetWriteAccessFailedText, Properties.Resources.ErrorSetWriteAccessFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
            }
        }

        #region Event Handlers

        private void Drive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events may come from any thread; Refresh marshals itself.
            if (e.PropertyName == "IsEnabled" || e.PropertyName == "HasError" || e.PropertyName == "WriteAccess" || e.PropertyName == "IsOnline" || e.PropertyName == "CanEnable")
            {
                Refresh();
            }

            // Warns once when a drive in Full write access goes offline, leaving its state
            // unknown.
            if (e.PropertyName == "IsOnline" && !isMessageShown && !drive.IsOnline && drive.WriteAccess == DriveWriteAccess.Full)
            {
                this.BeginInvoke(new Action(() =>
                    {
                        isMessageShown = true;
                        MessageBox.Show(this.ParentForm, string.Format(CultureInfo.CurrentCulture, Properties.Resources.WarningDriveUnknownStateText, drive.ToString()), Properties.Resources.WarningDriveUnknownStateTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        isMessageShown = false;
                    }));
            }
        }

        private void ButtonEnable_Click(object sender, EventArgs e)
        {
            if (drive.IsEnabled)
            {
                drive.Disable();
            }
            else if (drive.IsOnline)
            {
                // SHMessageBoxCheck returns the default, OK here, without showing the box when the
                // user has suppressed it.
                if (NativeMethods.SHMessageBoxCheck(this.ParentForm.Handle, Properties.Resources.WarningDriveEnableText, Properties.Resources.WarningDriveEnableTitle, NativeMethods.MessageBoxCheckFlags.OkCancel | NativeMethods.MessageBoxCheckFlags.IconQuestion, (int)DialogResult.OK, SuppressEnableWarningKey) == (int)DialogResult.OK)
                {
                    // Enable runs inside ProgressBox, whereas Disable above is called directly on
                    // the UI thread.
                    ProgressBox.Show(this.ParentForm, (s, ev) => drive.Enable(), false, false);
                }
            }
        }

        private void ButtonReset_Click(object sender, EventArgs e)
        {
            // Disabled at once so a second click cannot queue another reset; the Refresh
            // afterwards sets it from the drive's state.
            this.buttonReset.Enabled = false;
            ProgressBox.Show(this.ParentForm, (s, ev) => drive.ResetError(), false, false);
            this.Refresh();
        }

        /// <summary>
        /// Shared by all three write-access menu items; the clicked item's index is cast to
        /// DriveWriteAccess.
        /// </summary>
        private void ButtonWriteAccess_Click(object sender, EventArgs e)
        {
            ToolStripItem source = sender as ToolStripItem;

            if (sender != null)
            {
                int requestedIndex = this.buttonWriteAccess.DropDownItems.IndexOf(source);

                if (requestedIndex == currentIndex)
                {
                    return;
                }

                // All three buttons stay disabled until Refresh rebuilds them from the drive.
                this.buttonEnable.Enabled = false;
                this.buttonReset.Enabled = false;
                this.buttonWriteAccess.Enabled = false;
                ProgressBox.Show(this.ParentForm, SetWriteAccessWorker, (DriveWriteAccess)requestedIndex, false, false);
            }
        }
        #endregion
    }
}
