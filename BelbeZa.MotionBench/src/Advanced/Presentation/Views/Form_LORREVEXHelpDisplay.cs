namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using LORREVEX.Help;

    /// <summary>
    /// Shows the help of the item last selected (DisplayItem), in every open help window.
    /// </summary>
    public class Form_LORREVEXHelpDisplay : Form
    {
        private static IMCDHelpInfoProvider displayItem;
        private readonly TextBox textBox;

        public Form_LORREVEXHelpDisplay()
        {
            this.Text = "Help";
            this.ClientSize = new Size(400, 300);
            this.textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.Controls.Add(this.textBox);

            DisplayItemChanged += this.ShowItem;
            this.FormClosed += (s, e) => DisplayItemChanged -= this.ShowItem;
            this.ShowItem(null, EventArgs.Empty);
        }

        private static event EventHandler DisplayItemChanged;

        public static IMCDHelpInfoProvider DisplayItem
        {
            get
            {
                return displayItem;
            }

            set
            {
                displayItem = value;
                DisplayItemChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        private void ShowItem(object sender, EventArgs e)
        {
            XmlNode help = displayItem == null ? null : displayItem.GetHelpXml();
            this.textBox.Text = help == null ? string.Empty : help.InnerText;
        }
    }
}
