using System.Drawing;
using System.Windows.Forms;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Common.Presentation.Views
{
    /// <summary>
    /// The program's name, company and versions.
    /// </summary>
    internal class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About MotionBench";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 150);

            var labelProduct = new Label { Name = "labelProduct", Text = ApplicationInfo.ProductName, Location = new Point(12, 12), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            var labelVersion = new Label { Name = "labelVersion", Text = string.Format("Version {0} ({1})", ApplicationInfo.InformationalVersion, ApplicationInfo.FileVersion), Location = new Point(12, 40), AutoSize = true };
            var labelCompany = new Label { Name = "labelCompany", Text = ApplicationInfo.Company, Location = new Point(12, 64), AutoSize = true };
            var buttonOk = new Button { Text = "OK", Location = new Point(233, 113), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            AcceptButton = buttonOk;
            CancelButton = buttonOk;

            Controls.AddRange(new Control[] { labelProduct, labelVersion, labelCompany, buttonOk });
        }
    }
}
