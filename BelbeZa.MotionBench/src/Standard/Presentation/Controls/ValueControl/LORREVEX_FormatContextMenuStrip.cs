namespace BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Infrastructure;
    using LORREVEX.RT;

    /// <summary>
    /// The context menu of a value display: "Show Units" (item 0) and the "Format" submenu
    /// (item 1), which set the owner's ShowUnits and LORREVEXFormatString. Owners add their own
    /// items after these two.
    /// </summary>
    public class LORREVEX_FormatContextMenuStrip : ContextMenuStrip
    {
        public ToolStripMenuItem tsmiUnits;
        public ToolStripMenuItem tsmiFormat;

        private readonly IMCDValueFormat owner;

        public LORREVEX_FormatContextMenuStrip(IMCDValueFormat owner)
        {
            this.owner = owner;
            this.ShowCheckMargin = true;
            this.ShowImageMargin = false;

            this.tsmiUnits = new ToolStripMenuItem("Show Units") { Name = "tsmiUnits", CheckOnClick = true };
            this.tsmiUnits.Click += (s, e) => this.owner.ShowUnits = this.tsmiUnits.Checked;

            this.tsmiFormat = new ToolStripMenuItem("Format") { Name = "tsmiFormat" };
            this.AddFormat("tsmiPhys", "Physical", LORREVEX_ValDisplayType.Physical);
            this.AddFormat("tsmiRep", "Representational", LORREVEX_ValDisplayType.Represented);
            this.AddFormat("tsmiRaw", "Raw", LORREVEX_ValDisplayType.RawData);
            this.AddFormat("tsmiBin", "Binary", LORREVEX_ValDisplayType.Binary);
            this.AddFormat("tsmiASCII", "ASCII", LORREVEX_ValDisplayType.ASCII);
            this.AddFormat("tsmiSERCOS", owner.FieldBusType == FieldBusType.CoE ? "CoE" : "SoE", LORREVEX_ValDisplayType.Sercos);

            this.Items.Add(this.tsmiUnits);
            this.Items.Add(this.tsmiFormat);
        }

        /// <summary>
        /// Shows the value in the format (a LORREVEX_ValDisplayType); null or empty keeps the
        /// current one.
        /// </summary>
        public void SelectFormat(string format)
        {
            if (!string.IsNullOrEmpty(format))
            {
                this.owner.LORREVEXFormatString = format;
            }

            this.UpdateChecks();
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            this.UpdateChecks();
            base.OnOpening(e);
        }

        private void AddFormat(string name, string text, string format)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name, Tag = format };
            item.Click += (s, e) => this.SelectFormat(format);
            this.tsmiFormat.DropDownItems.Add(item);
        }

        /// <summary>
        /// Checks the owner's format (with or without units) and its units; units apply only to
        /// the physical and profile formats.
        /// </summary>
        private void UpdateChecks()
        {
            string format = this.owner.LORREVEXFormatString ?? string.Empty;
            foreach (ToolStripMenuItem item in this.tsmiFormat.DropDownItems)
            {
                item.Checked = format.StartsWith((string)item.Tag, StringComparison.Ordinal);
            }

            this.tsmiUnits.Checked = this.owner.ShowUnits;
            this.tsmiUnits.Enabled = format.StartsWith(LORREVEX_ValDisplayType.Physical, StringComparison.Ordinal)
                || format.StartsWith(LORREVEX_ValDisplayType.Sercos, StringComparison.Ordinal);
        }
    }
}
