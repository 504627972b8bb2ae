/*
 * Shows a modal prompt for when a drive's configuration differs from its library motor definition,
 * and reports the user's choice only through the DialogResult that closes it: Yes to overwrite the
 * device from the library, Retry to overwrite the library from the device, No to import the device
 * configuration as a new custom motor, or Cancel. Callers set EnableDeviceToLibrary before showing
 * it to allow or block the Retry option.
 */
namespace BelbeZa.MotionBench.Standard.Presentation.Views.MotorConfiguration
{
    using BelbeZa.MotionBench.Connections.Presentation.Controls;
    using BelbeZa.MotionBench.Standard.Presentation.Controls;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SyncConflictDialog : Form
    {
        private ToolTipHandler toolTipHandler;
        private CommandLink buttonSynchronize;
        private CommandLink buttonImport;
        private Panel panel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label label1;
        private Label label2;
        private Button buttonCancel;
        private CommandLink buttonSynchronizeLirary;
        private ToolTip toolTipDisabled;
        private IContainer components = null;

        public SyncConflictDialog(string motorName)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the motor name replaces the '<name>' placeholder
            // description set there.
            this.buttonSynchronize.Description = string.Format("Device configuration will be overwritten with values from the motor definition '{0}'.", motorName);
            this.toolTipHandler = new ToolTipHandler(this, this.toolTipDisabled);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.buttonSynchronize = new CommandLink();
            this.buttonImport = new CommandLink();
            this.panel2 = new Panel();
            this.buttonCancel = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.buttonSynchronizeLirary = new CommandLink();
            this.label1 = new Label();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.label2 = new Label();
            this.toolTipDisabled = new ToolTip(this.components);
            this.panel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            base.SuspendLayout();
            this.buttonSynchronize.BackColor = Color.White;
            this.buttonSynchronize.Description = "Device configuration will be overwritten with values from the motor definition '<name>'.";
            this.buttonSynchronize.DialogResult = DialogResult.Yes;
            this.buttonSynchronize.FlatStyle = FlatStyle.System;
            this.buttonSynchronize.Location = new Point(0x12, 3);
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.Size = new Size(0x17e, 0x48);
            this.buttonSynchronize.TabIndex = 0;
            this.buttonSynchronize.TabStop = false;
            this.buttonSynchronize.Text = "Synchronize device with library";
            this.buttonSynchronize.UseVisualStyleBackColor = false;
            this.buttonImport.BackColor = Color.White;
            this.buttonImport.Description = "Create a new custom motor from the device's current configuration.";
            this.buttonImport.DialogResult = DialogResult.No;
            this.buttonImport.FlatStyle = FlatStyle.System;
            this.buttonImport.Location = new Point(0x12, 0x9f);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new Size(0x17e, 0x48);
            this.buttonImport.TabIndex = 1;
            this.buttonImport.TabStop = false;
            this.buttonImport.Text = "Import device configuration";
            this.buttonImport.UseVisualStyleBackColor = false;
            this.panel2.Controls.Add(this.buttonCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 0x160);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x1a6, 0x30);
            this.panel2.TabIndex = 3;
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(0x14f, 13);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(0x4b, 0x17);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.flowLayoutPanel1.BackColor = Color.White;
            this.flowLayoutPanel1.Controls.Add(this.buttonSynchronize);
            this.flowLayoutPanel1.Controls.Add(this.buttonSynchronizeLirary);
            this.flowLayoutPanel1.Controls.Add(this.buttonImport);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new Point(0, 0x6b);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new Padding(15, 0, 15, 0);
            this.flowLayoutPanel1.Size = new Size(0x1a6, 0xf5);
            this.flowLayoutPanel1.TabIndex = 2;
            this.buttonSynchronizeLirary.BackColor = Color.White;
            this.buttonSynchronizeLirary.Description = "Library configuration will be overwritten with values from the device";
            this.buttonSynchronizeLirary.DialogResult = DialogResult.Retry;
            this.buttonSynchronizeLirary.FlatStyle = FlatStyle.System;
            this.buttonSynchronizeLirary.Location = new Point(0x12, 0x51);
            this.buttonSynchronizeLirary.Name = "buttonSynchronizeLirary";
            this.buttonSynchronizeLirary.Size = new Size(0x17e, 0x48);
            this.buttonSynchronizeLirary.TabIndex = 2;
            this.buttonSynchronizeLirary.TabStop = false;
            this.buttonSynchronizeLirary.Text = "Synchronize library with device";
            this.toolTipDisabled.SetToolTip(this.buttonSynchronizeLirary, "Only custom motor libraries can be overwritten");
            this.buttonSynchronizeLirary.UseVisualStyleBackColor = false;
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.ForeColor = Color.FromArgb(0x15, 0x1c, 0x55);
            this.label1.Location = new Point(0x12, 20);
            this.label1.Margin = new Padding(3, 0, 3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x17e, 0x2a);
            this.label1.TabIndex = 0;
            this.label1.Text = "The configuration on the drive differs from the motor definition in the library.";
            this.flowLayoutPanel2.BackColor = Color.White;
            this.flowLayoutPanel2.Controls.Add(this.label1);
            this.flowLayoutPanel2.Controls.Add(this.label2);
            this.flowLayoutPanel2.Dock = DockStyle.Top;
            this.flowLayoutPanel2.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Padding = new Padding(15, 20, 10, 20);
            this.flowLayoutPanel2.Size = new Size(0x1a6, 0x6b);
            this.flowLayoutPanel2.TabIndex = 0;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(0x12, 0x43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x113, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Click on how you would like to resolve this conflict";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1a6, 400);
            base.Controls.Add(this.flowLayoutPanel1);
            base.Controls.Add(this.flowLayoutPanel2);
            base.Controls.Add(this.panel2);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "SyncConflictDialog";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Configuration Mismatch";
            this.panel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            base.ResumeLayout(false);
        }

        public bool EnableDeviceToLibrary
        {
            get
            {
                return this.buttonSynchronizeLirary.Enabled;
            }
            set
            {
                // Writes Enabled only when the value actually changes, so setting the current
                // state again is a no-op.
                if (value != this.buttonSynchronizeLirary.Enabled)
                {
                    this.buttonSynchronizeLirary.Enabled = value;
                }
            }
        }
    }
}
