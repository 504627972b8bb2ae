/*
 * A WinForms user control that shows the name of one characteristic in a label with a tooltip.
 * SetUnits builds a bracketed unit suffix, picks the label text through SercosInterfaceFormatter
 * according to DispMode, and assigns it to DisplayText, whose setter calls SetText to write the
 * label and tooltip. RtCharacteristic must be set before SetUnits is called, because SetUnits and
 * SetText both read it. SetShowUnits, SetUnits and SetText each re-run themselves on the UI thread
 * when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LORREVEX;
using LORREVEX.RT;

namespace LORREVEX
{
    public class ParameterDisplayLabel : UserControl
    {
        /// <summary>
        /// The control whose Text and tooltip SetText writes. The constructor points it at label1.
        /// </summary>
        private Control nameControl;
        private string variableName;
        private int indexX;
        private DisplayMode dispMode;
        private bool showUnits;
        private LORREVEX_RTCharacteristic rtCharacteristic;
        private string displayText;
        private string units;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;

        public enum DisplayMode
        {
            DisplayNameAndId,
            DisplayIdOnly,
            DisplayNameOnly
        }

        public ParameterDisplayLabel()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because label1 does not exist before that
            // call.
            this.nameControl = this.label1;
        }

        public Control NameControl
        {
            get { return nameControl; }
        }

        [Browsable(true)]
        [Category("LORREVEX")]
        [DisplayName("Variable Name")]
        [DefaultValue("(none)")]
        public string VariableName
        {
            get { return variableName; }
            set { variableName = value; }
        }

        [Browsable(true)]
        [Category("LORREVEX")]
        [DisplayName("IndexX")]
        public int IndexX
        {
            get { return indexX; }
            set { indexX = value; }
        }

        [Browsable(true)]
        [Category("LORREVEX")]
        [DisplayName("Display Mode")]
        public DisplayMode DispMode
        {
            get { return dispMode; }
            set { dispMode = value; }
        }

        public delegate void SetShowUnitsDelegate(bool yesNo); 
        /// <summary>
        /// Invoke waits until the UI thread has run the call, so the flag is stored before this
        /// method returns.
        /// </summary>
        public void SetShowUnits(bool yesNo)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetShowUnitsDelegate(SetShowUnits), new object[] { yesNo });
                return; // skip in case of INVOKE
            }

            this.showUnits = yesNo;
        }

        [Browsable(true)]
        [Category("LORREVEX")]
        [DisplayName("Show Units")]
        public bool ShowUnits
        {
            get { return this.showUnits; }
            // This only stores the flag. The label text changes on the next SetUnits, when SetText
            // reads ShowUnits.
            set { this.SetShowUnits(value);  }
        }

        [Browsable(false)]
        public LORREVEX_RTCharacteristic RtCharacteristic
        {
            get { return rtCharacteristic; }
            set
            {
                // Only assign if value changes
                if (!object.ReferenceEquals(rtCharacteristic, value))
                {
                    rtCharacteristic = value;
                }
            }
        }

        public delegate void StringDelegate(string s);

        [Browsable(false)]
        private string DisplayText
        {
            get { return this.displayText; }
            set
            {
                this.displayText = value;
                SetText(this.displayText);
            }
        }

        public delegate void SetUnitsDelegate(int defaultAuthority);
        /// <summary>
        /// When defaultAuthority is 32768 and the characteristic has scaling, the unit comes from a
        /// runtime value's ScaledUnit. For arrays, element 0 supplies it. In every other case the
        /// database Unit is used.
        /// </summary>
        public void SetUnits(int defaultAuthority)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetUnitsDelegate(SetUnits), new object[] { defaultAuthority });
                return; // skip in case of INVOKE
            }

            bool isArray = this.rtCharacteristic.dbCharacteristic.ArraySize != 0;

            if (defaultAuthority == 32768 && this.rtCharacteristic.HasScaling)
            {
                LORREVEX_Value value;
                if (isArray)
                {
                    LORREVEX_ValueArray array = new LORREVEX_ValueArray(rtCharacteristic);
                    value = array.GetValue(0);
                    // new char[1] holds a single '\0', so Trim strips NUL padding from both ends.
                    // For example, "mm\0\0" becomes " [mm]".
                    this.units = " [" + value.ScaledUnit.Trim(new char[1]) + "]";
                }
                else
                {
                    value = new LORREVEX_Value(this.rtCharacteristic);
                    this.units = " [" + value.ScaledUnit.Trim(new char[1]) + "]";
                }

            }
            else
                this.units = " [" + this.rtCharacteristic.dbCharacteristic.Unit + "]";

            // A DispMode outside these three cases leaves DisplayText unset, so the label is not
            // rewritten.
            switch (DispMode)
            {
                case DisplayMode.DisplayNameAndId:
                    this.DisplayText = SercosInterfaceFormatter.DisplayName(rtCharacteristic, this.indexX, true);
                    break;
                case DisplayMode.DisplayIdOnly:
                    this.DisplayText = SercosInterfaceFormatter.DisplayId(rtCharacteristic);
                    break;
                case DisplayMode.DisplayNameOnly:
                    this.DisplayText = SercosInterfaceFormatter.DisplayName(rtCharacteristic, this.indexX, false);
                    break;
            }
        }


        /// <summary>
        /// This checks InvokeRequired on nameControl rather than on this control, because
        /// nameControl is the control being written.
        /// </summary>
        private void SetText(string text) // just a bit of INVOKE help evast the many nagging ILLEGAL THREAD INVOCATION exception
        {
            if (this.nameControl.InvokeRequired)
            {
                this.nameControl.Invoke(new StringDelegate(SetText), new object[] { text });
                return; // skip in case of INVOKE
            }

            // reset first
            nameControl.Text = text;
            if (this.ShowUnits && !this.units.Contains("[]"))
                nameControl.Text += this.units;

            // The tooltip shows the id on its first line and the description on a second line
            // after "\n ".
            string tooltip = SercosInterfaceFormatter.DisplayId(rtCharacteristic);
            tooltip += "\n " + rtCharacteristic.dbCharacteristic.DisplayedDescription;
            toolTip1.SetToolTip(nameControl, tooltip);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it also releases the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: label1 auto-sizes and is anchored bottom, left and right. It keeps its
        /// placeholder text until the first SetUnits call.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Signal empty label";
            // 
            // ParameterDisplayLabel
            // 
            this.Controls.Add(this.label1);
            this.Name = "ParameterDisplayLabel";
            this.Size = new System.Drawing.Size(221, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
