namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Common.Presentation.Views;
    using BelbeZa.MotionBench.Infrastructure.Logging;

    /// <summary>
    /// Lists the messages the program logs from the time the window opens, newest last. The
    /// messages come from the log watcher, the log4net appender that keeps the latest message.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventLogWindow : BaseWindow
    {
        /// <summary>
        /// The oldest lines are dropped beyond this many.
        /// </summary>
        private const int MaximumLines = 1000;

        private readonly ListBox listMessages;
        private readonly ILogWatcher logWatcher;

        public EventLogWindow()
        {
            this.Text = "Event Log";
            this.ClientSize = new Size(600, 150);
            this.listMessages = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
            this.Controls.Add(this.listMessages);

            this.logWatcher = LoggingService.LogWatcher;
            if (this.logWatcher != null)
            {
                this.logWatcher.Updated += this.LogWatcher_Updated;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.logWatcher != null)
            {
                this.logWatcher.Updated -= this.LogWatcher_Updated;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the thread that logged; the line is added on the window's thread.
        /// </summary>
        private void LogWatcher_Updated(object sender, EventArgs e)
        {
            LogMessage message = ((ILogWatcher)sender).LogMessage;
            string line = string.Format(CultureInfo.CurrentCulture, "{0:G}  {1}", message.TimeStamp, message.Message.TrimEnd());
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.BeginInvoke(new Action(() => this.AddLine(line)));
                }
            }
            else
            {
                this.AddLine(line);
            }
        }

        private void AddLine(string line)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.listMessages.Items.Add(line);
            if (this.listMessages.Items.Count > MaximumLines)
            {
                this.listMessages.Items.RemoveAt(0);
            }

            this.listMessages.TopIndex = this.listMessages.Items.Count - 1;
        }
    }
}
