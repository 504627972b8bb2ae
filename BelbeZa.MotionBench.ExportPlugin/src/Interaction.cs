using System;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.ExportPlugin.Db;

namespace BelbeZa.MotionBench.ExportPlugin
{
    /// <summary>
    /// Implementation for ExportPlugin interactions with UI.
    /// </summary>
    public class Interaction : IInteraction
    {
        private readonly Control owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="Interaction"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public Interaction(Control owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Display a confirmation message for overwriting the restore from file.
        /// </summary>
        /// <returns><c>True</c> if import to file is confirmed, otherwise <c>false</c>.</returns>
        public bool DisplayOverwriteConfirmationMessage()
        {
            // Called from a worker thread the dialog is marshalled onto the owner's UI thread,
            // which blocks until the user answers, and the answer is returned from that call.
            if (this.owner.InvokeRequired)
            {
                return (bool)this.owner.Invoke(new Func<bool>(() => this.DisplayOverwriteConfirmationMessage()));
            }

            // Only an explicit No cancels; Yes, the default button, continues the overwrite.
            if (MessageBox.Show(this.owner, "An existing MotionBench device configuration will be overwritten. Continue?", "Save To File", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return false;
            }

            return true;        
        }

        /// <summary>
        /// Display a notification message when file restore has no files.
        /// </summary>
        public void NoPartNotification()
        {
            // Same marshalling rule as the confirmation: the message box must be shown on the
            // owner's UI thread.
            if (this.owner.InvokeRequired)
            {
                this.owner.Invoke(new Action(() => this.NoPartNotification()));
                return;
            }

            MessageBox.Show(this.owner, "No MotionBench device configurations were found in the specified file.", "Restore From File", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Gets the logical Id by displaying the modal dialog.
        /// </summary>
        /// <param name="ids">The ids to be selected from.</param>
        /// <returns>The selected Logical Id in the modal dialog; -1 if cancelled.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Desired behaviour")]
        public int GetLogicalDeviceId(int[] ids)
        {
            // Starts as the cancel value, so a cancelled dialog returns -1 to the caller.
            int selected = -1;
            using (RestoreFromFileDialog dialog = new RestoreFromFileDialog())
            {
                dialog.LogicalIds = ids;
                bool isCanceled=false;
                // Invoke is used even when already on the UI thread; it blocks until the modal
                // dialog closes, so the flag and selection can be read afterwards.
                this.owner.Invoke((MethodInvoker)(() =>
                {
                    if (dialog.ShowDialog(this.owner) == DialogResult.Cancel)
                    {
                        isCanceled = true;
                    }
                }));
                // Only Cancel counts as cancelled; any other dialog result takes the dialog's
                // current selection.
                if (isCanceled)
                {
                    return -1;
                }

                selected = dialog.SelectedLogicalId;
            }

            return selected;
        }

        /// <summary>
        /// Gets the device name by displaying the modal dialog.
        /// </summary>
        /// <param name="names">The names to be selected from.</param>
        /// <param name="selectedName">The name to be preselected.</param>
        /// <returns>The selected device name in the modal dialog; empty if cancelled.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Desired behaviour")]
        public string GetDeviceName(string[] names, string selectedName = null)
        {
            string selected = string.Empty;
            using (RestoreFromFileDialog dialog = new RestoreFromFileDialog())
            {
                dialog.DeviceNames = names;
                // The preselection is applied only when the name is among the offered names; a
                // null or unknown name leaves the dialog's default.
                if (dialog.DeviceNames.Contains(selectedName))
                {
                    dialog.SelectedName = selectedName;
                }
                bool isCanceled=false;
                this.owner.Invoke((MethodInvoker)(() =>
                {
                    if (dialog.ShowDialog(this.owner) == DialogResult.Cancel)
                    {
                        isCanceled = true;
                    }
                }));
                if (isCanceled)
                {
                    // An empty string stands for cancel, so an empty device name cannot be told
                    // apart from a cancelled dialog.
                    return string.Empty;
                }

                selected = dialog.SelectedName;
            }

            return selected;
        }
    }
}
