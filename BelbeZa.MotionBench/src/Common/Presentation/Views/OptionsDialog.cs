using System;
using System.Drawing;
using System.Windows.Forms;

using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Properties;

namespace BelbeZa.MotionBench.Common.Presentation.Views
{
    /// <summary>
    /// The program options: the authority level (handed to the options service), the description
    /// shown in the title ("Developer" turns the developer mode on) and whether the add-device
    /// wizard opens at start. OK applies them; Defaults sets the authority and description back.
    /// </summary>
    internal class OptionsDialog : Form
    {
        private readonly IOptionsService optionsService;
        private readonly NumericUpDown numericAuthority;
        private readonly TextBox textDescription;
        private readonly CheckBox checkStartupConnectionWizard;

        public OptionsDialog(IOptionsService optionsService)
        {
            this.optionsService = optionsService;

            Text = "Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 170);

            var labelAuthority = new Label { Text = "Authority level:", Location = new Point(12, 15), AutoSize = true };
            numericAuthority = new NumericUpDown
            {
                Name = "numericAuthority",
                Location = new Point(130, 12),
                Width = 100,
                Minimum = 0,
                Maximum = 0xFFFF,
                Value = Math.Max(0, Math.Min(0xFFFF, optionsService.Authority)),
            };

            var labelDescription = new Label { Text = "Description:", Location = new Point(12, 47), AutoSize = true };
            textDescription = new TextBox
            {
                Name = "textDescription",
                Location = new Point(130, 44),
                Width = 215,
                Text = Settings.Default.Description,
            };

            checkStartupConnectionWizard = new CheckBox
            {
                Name = "checkStartupConnectionWizard",
                Text = "Add a device at start",
                Location = new Point(130, 76),
                AutoSize = true,
                Checked = Settings.Default.StartupConnectionWizard,
            };

            var buttonDefaults = new Button { Text = "&Defaults", Location = new Point(12, 130), Size = new Size(75, 25) };
            buttonDefaults.Click += ButtonDefaults_Click;
            var buttonOk = new Button { Text = "OK", Location = new Point(189, 130), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            buttonOk.Click += ButtonOk_Click;
            var buttonCancel = new Button { Text = "Cancel", Location = new Point(270, 130), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[]
            {
                labelAuthority, numericAuthority, labelDescription, textDescription,
                checkStartupConnectionWizard, buttonDefaults, buttonOk, buttonCancel
            });
        }

        private void ButtonDefaults_Click(object sender, EventArgs e)
        {
            numericAuthority.Value = int.Parse((string)Settings.Default.Properties["Authority"].DefaultValue);
            textDescription.Text = (string)Settings.Default.Properties["Description"].DefaultValue;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            Settings.Default.StartupConnectionWizard = checkStartupConnectionWizard.Checked;
            Settings.Default.Description = textDescription.Text;
            optionsService.Authority = (int)numericAuthority.Value;
        }
    }
}
