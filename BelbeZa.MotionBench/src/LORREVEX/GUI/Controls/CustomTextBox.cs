namespace LORREVEX.GUI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Infrastructure;
    using BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl;
    using LORREVEX.DB;
    using LORREVEX.RT;

    /// <summary>
    /// A text box that shows one element of a characteristic in the chosen format and takes a
    /// value typed in that format. Its own copy of the value (Val) does the conversions; the
    /// binding to the cached value of the characteristic reads and writes RepresentedVal.
    /// </summary>
    public class CustomTextBox : TextBox, IValueControl, IMCDValueFormat
    {
        private readonly LORREVEX_RTCharacteristic characteristic;
        private readonly Dictionary<int, double> initialValues = new Dictionary<int, double>();
        private string format = LORREVEX_ValDisplayType.Physical;
        private bool showUnits;
        private bool valid = true;
        private bool showing;
        private bool edited;

        public CustomTextBox(LORREVEX_RTCharacteristic characteristic, int[] indices)
        {
            this.characteristic = characteristic;
            this.Val = new LORREVEX_Value(characteristic);
            this.CurrentIndices = indices;

            // The menu is the owner's ContextMenuStrip; a text box's own edit menu (some
            // platforms give every text box one) would be shown in its place.
            this.ContextMenu = null;
        }

        /// <summary>
        /// Raised when a value is taken over in the control (typed, stepped, reset).
        /// </summary>
        public event EventHandler RepresentedValChanged;

        public LORREVEX_Value Val { get; private set; }

        /// <summary>
        /// The represented value; reading it first takes over what the user typed.
        /// </summary>
        public double RepresentedVal
        {
            get
            {
                if (this.edited)
                {
                    this.ParseText();
                }

                return this.Val.Represented;
            }

            set
            {
                this.edited = false;
                this.Val.Represented = value;
                this.ShowValue();
            }
        }

        public bool Valid
        {
            get
            {
                return this.valid;
            }

            set
            {
                this.valid = value;
                this.BackColor = value ? SystemColors.Window : SystemColors.Control;
            }
        }

        public int[] CurrentIndices { get; set; }

        public string LORREVEXFormatString
        {
            get
            {
                return this.format;
            }

            set
            {
                this.format = value;
                this.ShowValue();
            }
        }

        public bool ShowUnits
        {
            get
            {
                return this.showUnits;
            }

            set
            {
                this.showUnits = value;
                this.ShowValue();
            }
        }

        public FieldBusType FieldBusType
        {
            get { return this.characteristic.rtDevice.dbDevice.ProfileFactory.FieldBusType; }
        }

        public void SetInitialValue(double represented, int[] indices)
        {
            this.initialValues[indices[0]] = represented;
        }

        public bool InitialValueSet(int[] indices)
        {
            return this.initialValues.ContainsKey(indices[0]);
        }

        public void ResetValue()
        {
            double initial;
            if (this.initialValues.TryGetValue(this.CurrentIndices[0], out initial))
            {
                this.Val.Represented = initial;
                this.Changed();
            }
        }

        public void IncreaseValue(double increment)
        {
            this.Step(x => x + increment);
        }

        public void DecreaseValue(double increment)
        {
            this.Step(x => x - increment);
        }

        public void MultiplyValue(double factor)
        {
            this.Step(x => x * factor);
        }

        public void DivideValue(double factor)
        {
            this.Step(x => x / factor);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!this.showing)
            {
                this.edited = true;
            }
        }

        /// <summary>
        /// Return takes over the typed value, before the owner moves on.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Commit();
            }

            base.OnKeyDown(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this.Commit();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// A typed value goes to the bound value, which writes it to the device.
        /// </summary>
        private void Commit()
        {
            if (this.edited)
            {
                this.ParseText();
                this.RepresentedValChanged?.Invoke(this, EventArgs.Empty);
                foreach (Binding binding in this.DataBindings)
                {
                    binding.WriteValue();
                }
            }
        }

        /// <summary>
        /// Steps the value in the units shown: physical, profile or represented.
        /// </summary>
        private void Step(Func<double, double> step)
        {
            if (this.edited)
            {
                this.ParseText();
            }

            switch (this.BaseFormat)
            {
                case LORREVEX_ValDisplayType.Physical:
                    this.Val.Physical = step(this.Val.Physical);
                    break;
                case LORREVEX_ValDisplayType.Sercos:
                    this.Val.ScaledValue = step(this.Val.ScaledValue);
                    break;
                default:
                    this.Val.Represented = step(this.Val.Represented);
                    break;
            }

            this.Changed();
        }

        private void Changed()
        {
            this.ShowValue();
            this.edited = false;
            this.RepresentedValChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The format without its units: PHYSUNITS reads as PHYS, SERCOSUNITS as SERCOS.
        /// </summary>
        private string BaseFormat
        {
            get
            {
                switch (this.format)
                {
                    case LORREVEX_ValDisplayType.PhysicalWithUnits:
                        return LORREVEX_ValDisplayType.Physical;
                    case LORREVEX_ValDisplayType.SercosWithUnits:
                        return LORREVEX_ValDisplayType.Sercos;
                    default:
                        return this.format;
                }
            }
        }

        private void ShowValue()
        {
            this.showing = true;
            try
            {
                this.Text = this.Val.ToString(this.format, null);
            }
            finally
            {
                this.showing = false;
            }
        }

        /// <summary>
        /// Takes the typed text into Val. Text that does not parse in the format leaves the value
        /// as it was, and the value is shown again.
        /// </summary>
        private void ParseText()
        {
            this.edited = false;
            string text = this.Text.Trim();
            string unit = this.format == LORREVEX_ValDisplayType.PhysicalWithUnits ? this.Val.Unit
                : this.format == LORREVEX_ValDisplayType.SercosWithUnits ? this.Val.ScaledUnit : null;
            if (!string.IsNullOrEmpty(unit) && text.EndsWith(unit, StringComparison.Ordinal))
            {
                text = text.Substring(0, text.Length - unit.Length).Trim();
            }

            double number;
            byte[] data;
            bool isNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
            switch (this.BaseFormat)
            {
                case LORREVEX_ValDisplayType.Physical:
                    LORREVEX_DBCompu_Method_TabVerb table = this.characteristic.dbCompuMethod as LORREVEX_DBCompu_Method_TabVerb;
                    if (table != null && table.DbCompu_VTAB.Items.ContainsValue(text))
                    {
                        this.Val.Represented = table.DbCompu_VTAB.Items.First(x => x.Value == text).Key;
                    }
                    else if (isNumber)
                    {
                        this.Val.Physical = number;
                    }

                    break;
                case LORREVEX_ValDisplayType.Sercos:
                    if (isNumber)
                    {
                        this.Val.ScaledValue = number;
                    }

                    break;
                case LORREVEX_ValDisplayType.Represented:
                    if (isNumber)
                    {
                        this.Val.Represented = number;
                    }

                    break;
                case LORREVEX_ValDisplayType.RawData:
                    if (LORREVEX_Value.TryParseRawStringToData(text, out data))
                    {
                        this.Val.Data = data;
                    }

                    break;
                case LORREVEX_ValDisplayType.Binary:
                    if (LORREVEX_Value.TryParseBinaryStringToData(text, out data))
                    {
                        this.Val.Data = data;
                    }

                    break;
                case LORREVEX_ValDisplayType.ASCII:
                    if (text.Length > 0)
                    {
                        this.Val.Data = LORREVEX_Value.ASCIIToByte(text)[0];
                    }

                    break;
            }

            this.ShowValue();
        }
    }
}
