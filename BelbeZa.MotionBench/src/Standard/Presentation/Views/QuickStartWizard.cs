using System.Drawing;
using System.Windows.Forms;
using BelbeZa.MotionBench.Properties;
using StandardResources = BelbeZa.MotionBench.Standard.Properties.Resources;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Shown at start once a device is added: links to the pages to begin with. Choosing one
    /// closes it with OK and names the page in SelectedLinkPageName; the shell then opens that
    /// page. "Show at start" is the StartupQuickStart setting.
    /// </summary>
    internal class QuickStartWizard : Form
    {
        private readonly CheckBox checkShowAtStart;

        public QuickStartWizard()
        {
            Text = "Quick Start";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 250);

            var labelTitle = new Label { Text = "What would you like to do?", Location = new Point(12, 12), AutoSize = true };
            Controls.Add(labelTitle);

            string[] pageNames =
            {
                StandardResources.MotorConfigurationPageName,
                StandardResources.CurrentControllerTuningPageName,
                StandardResources.VelocityControllerTuningPageName,
                StandardResources.ParametersPageName,
                StandardResources.LoadSaveParametersPageName,
            };

            int y = 42;
            foreach (var pageName in pageNames)
            {
                var link = new LinkLabel { Text = pageName, Name = pageName, Location = new Point(24, y), AutoSize = true };
                link.LinkClicked += (s, e) =>
                {
                    SelectedLinkPageName = pageName;
                    DialogResult = DialogResult.OK;
                };
                Controls.Add(link);
                y += 26;
            }

            checkShowAtStart = new CheckBox { Name = "checkShowAtStart", Text = "Show at start", Location = new Point(12, 215), AutoSize = true, Checked = Settings.Default.StartupQuickStart };
            checkShowAtStart.CheckedChanged += (s, e) => Settings.Default.StartupQuickStart = checkShowAtStart.Checked;
            var buttonClose = new Button { Text = "Close", Location = new Point(253, 213), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            CancelButton = buttonClose;
            Controls.AddRange(new Control[] { checkShowAtStart, buttonClose });
        }

        /// <summary>
        /// The text of the page node to open; null until a link is chosen.
        /// </summary>
        public string SelectedLinkPageName { get; private set; }
    }
}
