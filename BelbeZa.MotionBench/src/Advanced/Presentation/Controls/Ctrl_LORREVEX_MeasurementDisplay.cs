/*
 * Shows one live measurement item as formatted text in a black text box, with two small picture
 * boxes next to it acting as a heartbeat. The RtMeasurementItem setter connects the control to the
 * item's value-changed, data-dropped, colour-change and delete events. On a value change, the
 * update moves to the UI thread, formats the item's cached value with the current format string,
 * and shifts a pulse image into the heartbeat. ShowUnits and LORREVEXFormatString work as a pair,
 * adding or removing a UNITS suffix on the PHYS and SERCOS formats, and the format context menu
 * mirrors the unit choice.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Advanced.Presentation.Views;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Properties;
using BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl;
using BelbeZa.MotionBench.Advanced.Presentation;

namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    public partial class Ctrl_LORREVEX_MeasurementDisplay : UserControl, IMCDValueFormat
    {
        bool showUnit = true;

        private ToolStripMenuItem mnuItemShowDBObject;

        public event EventHandler OnDelete;

        public string displayType = "PHYS";

        private LORREVEX.RT.LORREVEX_RTMeasurementItem rtMeasurementItem = null;



        public Ctrl_LORREVEX_MeasurementDisplay(LORREVEX.RT.LORREVEX_RTMeasurementItem MeasurementItem)
        {
            InitializeComponent();

            // This must come before the format is set, because the LORREVEXFormatString setter calls
            // UpdateText, which reads the item's cached value.
            this.RtMeasurementItem = MeasurementItem;

            pbHeartbeat0.Image = pbHeartbeat0.InitialImage;
            pbHeartbeat1.Image = pbHeartbeat1.InitialImage;

            // The item starts in SERCOS format only when the Authority setting equals this value,
            // the item does not display physical values, and its characteristic has a profile
            // parameter. Because ShowUnits is already true here, the SERCOS case is stored as
            // SERCOSUNITS, while "PHYS" equals the initial displayType and is returned from the
            // setter unchanged.
            if (Settings.Default.Authority == 32768 && MeasurementItem.DisplayPhysical == false && MeasurementItem.RtCharacteristic.dbCharacteristic.HasProfileParameter == true)
            {
                this.LORREVEXFormatString = "SERCOS";
            }
            else
            {
                this.LORREVEXFormatString = "PHYS";
            }

            textBox1.BackColor = Color.Black;
            textBox1.ForeColor = MeasurementItem.Colour;

            textBox1.ContextMenuStrip = new LORREVEX_FormatContextMenuStrip(this);
            textBox1.ContextMenuStrip.Items.Add(new ToolStripSeparator());

            // The menu item is kept in a field, but only its click handler is used here.
            textBox1.ContextMenuStrip.Items.Add(mnuItemShowDBObject = new ToolStripMenuItem("Database Object...", null, MenuItem_Display_Show_DBObject_OnClick));
            textBox1.ContextMenuStrip.Items[2].Select();

            // This call runs after the context menu exists because the ShowUnits setter casts that
            // menu. It also turns the PHYS default into PHYSUNITS, which the earlier format
            // assignment skipped.
            this.ShowUnits = true;
            
        } // Ctrl_LORREVEX_MeasurementDisplay

        /// <summary>
        /// The owner is told about the deletion first, then setting the property to null detaches
        /// every handler from the deleted item.
        /// </summary>
        private void MeasurementItem_OnDelete(object sender, EventArgs e)
        {
            if (OnDelete != null)
                OnDelete(this, new EventArgs());

                RtMeasurementItem = null;
        } // MeasurementItem_OnDelete

        private void MeasurementItem_OnColorChange(object sender, EventArgs e)
        {
            LORREVEX.RT.LORREVEX_RTMeasurementItem rtItem = sender as LORREVEX.RT.LORREVEX_RTMeasurementItem;
            if (rtItem != null)
                this.textBox1.ForeColor = rtItem.Colour;
        } // MeasurementItem_OnColorChange

        public bool ShowUnits
        {
            get
            {
                return showUnit;
            }
            set
            {
                showUnit = value;

                // The rewritten format passes through the LORREVEXFormatString setter, which reads the
                // field already updated above, so the suffix stays consistent.
                if (showUnit)
                {
                    // Only the four PHYS and SERCOS variants are rewritten; any other format
                    // string is kept as it is, and only the menu check and the text are refreshed.
                    if (LORREVEXFormatString == "PHYS")
                    {
                        LORREVEXFormatString = "PHYSUNITS";
                    }
                    else if (LORREVEXFormatString == "SERCOS")
                    {
                        LORREVEXFormatString = "SERCOSUNITS";
                    }
                }
                else
                {
                    if (LORREVEXFormatString == "PHYSUNITS")
                    {
                        LORREVEXFormatString = "PHYS";
                    }
                    else if (LORREVEXFormatString == "SERCOSUNITS")
                    {
                        LORREVEXFormatString = "SERCOS";
                    }
                }

                ((LORREVEX_FormatContextMenuStrip)textBox1.ContextMenuStrip).tsmiUnits.Checked = showUnit;
                UpdateText();
            }//set
        } //showunits

        public string LORREVEXFormatString
        {
            get { return displayType; }
            set
            {
                // The equality check runs before normalisation, so setting "PHYS" while
                // displayType is already "PHYS" returns early even when ShowUnits is true. Values
                // outside the PHYS and SERCOS families are stored exactly as given.
                if (displayType == value)
                    return;
                else if (value == "PHYS" || value == "PHYSUNITS")
                {
                    if (ShowUnits)
                    { value = "PHYSUNITS"; }
                    else
                    {
                        value = "PHYS";
                    }
                }
                else if (value == "SERCOS" || value == "SERCOSUNITS")
                {
                    if (ShowUnits)
                    { value = "SERCOSUNITS"; }
                    else
                    {
                        value = "SERCOS";
                    }
                }

                displayType = value;
                UpdateText();
            }
        } // LORREVEXFormatString

        public FieldBusType FieldBusType
        {
            get {
                // Walks from the current item to its device's profile factory, so this needs an
                // item to be attached.
                return rtMeasurementItem.rtCharacteristic.rtDevice.dbDevice.ProfileFactory.FieldBusType;
            }
        }

        public LORREVEX.RT.LORREVEX_RTMeasurementItem RtMeasurementItem
        {
            get { return rtMeasurementItem; }

            // Handlers are removed from the old item before they are added to the new one, so an
            // item replaced through this property no longer drives this control. Setting null just
            // detaches.
            set
            {
                if (rtMeasurementItem != null)
                {
                    rtMeasurementItem.OnMeasurementItemValueChanged -= MeasurementItemValueChanged;
                    rtMeasurementItem.OnMeasurementItemDataDropped -= MeasurementItemDataDropped;
                    rtMeasurementItem.OnColorChange -= MeasurementItem_OnColorChange;
                    rtMeasurementItem.OnDelete -= MeasurementItem_OnDelete;
                }

                if (value != null)
                {
                    value.OnMeasurementItemValueChanged += new LORREVEX.RT.LORREVEX_RTMeasurementItem.MeasurementItemValueChangedHandler(MeasurementItemValueChanged);
                    value.OnMeasurementItemDataDropped += new LORREVEX.RT.LORREVEX_RTMeasurementItem.MeasurementItemValueChangedHandler(MeasurementItemDataDropped);
                    value.OnColorChange += MeasurementItem_OnColorChange;
                    value.OnDelete += MeasurementItem_OnDelete;
                }

                rtMeasurementItem = value;
            }
        } // RtMeasurementItem

        private void MenuItem_Display_Show_DBObject_OnClick(object sender, EventArgs e)
        {
            LORREVEX_DB_UI_Utils.Show_DBObj_EditDialog_Modal(this.rtMeasurementItem.RtCharacteristic.dbCharacteristic);
        }

        /// <summary>
        /// The new value argument is ignored; UpdateDisplay reads the item's cached value instead.
        /// </summary>
        public void MeasurementItemValueChanged(LORREVEX.RT.LORREVEX_Value newValue)
        {
            UpdateDisplay();
        } // MeasurementItemValueChanged

        /// <summary>
        /// The heartbeat works like a two-frame shift register: the left box takes the right box's
        /// previous image and the right box shows the newest event. A dropped sample shifts in a
        /// flat line.
        /// </summary>
        public void MeasurementItemDataDropped(LORREVEX.RT.LORREVEX_Value newValue)
        {
            this.pbHeartbeat0.Image = pbHeartbeat1.Image;
            this.pbHeartbeat1.Image = Properties.Resources.flatLine;
        } // MeasurementItemDataDropped

        public void UpdateDisplay()
        {
            // The item's events can be raised off the UI thread; Invoke reruns this method on the
            // control's thread and waits for it to finish.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(UpdateDisplay));
                return;
            }

            UpdateText();

            pbHeartbeat0.Image = pbHeartbeat1.Image;
            this.pbHeartbeat1.Image = Properties.Resources.pulse;
        }

        public void UpdateText()
        {
            // When the cached value is null, the text box keeps its previous text.
            LORREVEX.RT.LORREVEX_Value value = rtMeasurementItem.cachedValue;

            if (value != null)
            {
                textBox1.Text = value.ToString(LORREVEXFormatString, null);
            }

        }

        public void SelectFormat(string format)
        {
            // The cast depends on the constructor having installed the
            // LORREVEX_FormatContextMenuStrip, which carries out the actual format change.
            LORREVEX_FormatContextMenuStrip lorrevexFormat = (LORREVEX_FormatContextMenuStrip)this.textBox1.ContextMenuStrip;

            lorrevexFormat.SelectFormat(format);
        }

        // Show measurement item properties, modally
        private void TextBox1_DoubleClick(object sender, EventArgs e)
        {
            // The dialog opens only when both an item and its characteristic are present, so
            // double-clicking after the item is deleted does nothing.
            if( rtMeasurementItem != null && rtMeasurementItem.RtCharacteristic != null)
            {
                Form_EditCharacteristic form = new Form_EditCharacteristic();
                form.ShowDialog(rtMeasurementItem.RtCharacteristic.dbCharacteristic, true);
            }
        }//show entity dialog

        public void SetFontForTextBoxHeight(int TextBoxHeight)
        {
            Font currentFont = this.Font;
            float desiredHeight = (float)TextBoxHeight;

            // This first font only supplies the family and style in pixel units; its size is
            // replaced below.
            Font newFont = new Font(currentFont.FontFamily, currentFont.Size, currentFont.Style, GraphicsUnit.Pixel);
            if (desiredHeight < 8)
            {
                desiredHeight = 8;
            }

            // The em height divided by the line spacing converts a wanted line height into an em
            // size, after 7 pixels are taken off the requested height. Heights below 8 are raised
            // to 8, so the result stays at least one pixel times that ratio. For example, with a
            // height of 20 and a family whose em height is 2048 and line spacing is 2355, the size
            // is 13 × 2048 / 2355, about 11.3 pixels.
            float emHeight = newFont.FontFamily.GetEmHeight(newFont.Style);
            float lineSpacingEmUnits = newFont.FontFamily.GetLineSpacing(newFont.Style);
            float newSize = ((desiredHeight - 7) * emHeight / lineSpacingEmUnits);

            newFont = new Font(newFont.FontFamily, newSize, newFont.Style, GraphicsUnit.Pixel);
            this.Font = newFont;

        }

        /// <summary>
        /// Clears both heartbeat frames at once, unlike a dropped sample, which shifts in only one
        /// flat frame.
        /// </summary>
        internal void FlatLine()
        {
            pbHeartbeat0.Image = Properties.Resources.flatLine;
            pbHeartbeat1.Image = Properties.Resources.flatLine;
        }
    }
}
