using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Common.Presentation.Views
{
    /// <summary>
    /// Runs a piece of work while a small progress window is shown, and returns when the work has
    /// ended: OK when it ran through, Cancel when it was cancelled (e.Cancel), Abort when it threw.
    /// The work gets a BackgroundWorker as sender, through which it can report progress and see
    /// a cancel request.
    /// </summary>
    public class ProgressBox : Form
    {
        private readonly ProgressBar progressBar;
        private readonly Label labelMessage;
        private readonly Button buttonCancel;
        private readonly BackgroundWorker worker;
        private readonly DoWorkEventHandler work;
        private readonly object argument;
        private readonly bool closeOnFinished;

        private ProgressBox(DoWorkEventHandler work, object argument, bool closeOnFinished, bool runAsync)
        {
            this.work = work;
            this.argument = argument;
            this.closeOnFinished = closeOnFinished;

            Text = "Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 96);

            labelMessage = new Label { Location = new Point(12, 12), Size = new Size(296, 32), Text = "Please wait..." };
            progressBar = new ProgressBar { Location = new Point(12, 48), Size = new Size(296, 16), Style = ProgressBarStyle.Marquee };
            buttonCancel = new Button { Location = new Point(233, 68), Size = new Size(75, 23), Text = "Cancel", Visible = runAsync };
            buttonCancel.Click += ButtonCancel_Click;
            Controls.AddRange(new Control[] { labelMessage, progressBar, buttonCancel });

            worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = runAsync };
            worker.DoWork += work;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs the work on a background thread while the box is shown modally.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, DoWorkEventHandler work, bool closeOnFinished = true, bool runAsync = true)
        {
            return Show(owner, work, null, closeOnFinished, runAsync);
        }

        public static DialogResult Show(DoWorkEventHandler work, bool closeOnFinished = true, bool runAsync = true)
        {
            return Show(null, work, null, closeOnFinished, runAsync);
        }

        /// <summary>
        /// runAsync: the work runs on a background thread, and the box has a Cancel button;
        /// otherwise it runs on the calling (UI) thread once the box is up, so it may touch
        /// controls. closeOnFinished: when false, a failure leaves the box open with the
        /// error until the user closes it.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, DoWorkEventHandler work, object argument, bool closeOnFinished, bool runAsync)
        {
            using (var box = new ProgressBox(work, argument, closeOnFinished, runAsync))
            {
                box.Shown += (s, e) => box.Start(runAsync);
                box.ShowDialog(owner);
                return box.DialogResult;
            }
        }

        private void Start(bool runAsync)
        {
            if (runAsync)
            {
                worker.RunWorkerAsync(argument);
                return;
            }

            Update();

            var e = new DoWorkEventArgs(argument);
            Exception error = null;
            try
            {
                work(worker, e);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            Finish(error, e.Cancel);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.ProgressPercentage));
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Finish(e.Error, e.Error == null && e.Cancelled);
        }

        private void Finish(Exception error, bool cancelled)
        {
            if (error != null && !closeOnFinished)
            {
                // The box stays up with the error; closing it ends Show with Abort.
                progressBar.Visible = false;
                labelMessage.Text = error.Message;
                buttonCancel.Text = "Close";
                buttonCancel.Visible = true;
                buttonCancel.Click -= ButtonCancel_Click;
                buttonCancel.DialogResult = DialogResult.Abort;
                return;
            }

            // Setting the result closes the box.
            DialogResult = error != null ? DialogResult.Abort : cancelled ? DialogResult.Cancel : DialogResult.OK;
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;
            worker.CancelAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                worker.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
