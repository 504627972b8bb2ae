/*
 * Shows live measurement readouts as a table that grows as you add to it. Each measurement that is
 * dropped onto the window, or restored from saved XML, becomes one row with a name label in column
 * 0 and a display control in column 1. myTextBoxes and myLabels are parallel lists, so index i in
 * both is the same row, and that row sits at table row i+1. Adding a row subscribes to the item's
 * name-change event and its link's DAQ state event, and deleting the display undoes both and
 * shifts later rows up. StoreState and LoadState save and rebuild the rows through XML, and the
 * Layout handler shares the panel height out among the rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NationalInstruments.Tdms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using LORREVEX.RT;
using BelbeZa.MotionBench.Advanced.Presentation.Controls;
using System.Xml;
using System.ComponentModel.Composition;

namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    //This Form is based on a Table Layout Panel which shows text boxes
    //in a similar layout to the Tabular TCP/IP window
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NumericWindow : BaseWindow
    {
        readonly BelbeZa.MotionBench.Devices.Applications.Services.IMeasurementService measurementService;
        /// <summary>
        /// Kept in step with myLabels: every add or remove touches both lists at the same index.
        /// </summary>
        List<Ctrl_LORREVEX_MeasurementDisplay> myTextBoxes = new List<Ctrl_LORREVEX_MeasurementDisplay>();
        List<Label> myLabels = new List<Label>();

        /// <summary>
        /// Provides a tabular display of measurements
        /// </summary>
        [ImportingConstructor]
        public NumericWindow(BelbeZa.MotionBench.Devices.Applications.Services.IMeasurementService measurementService)
        {
            this.measurementService = measurementService;
            InitializeComponent();

            //Clear out the rows since we are dynamically creating them
            this.tableLayoutPanel1.RowStyles.Clear();
        }

        public void AddMeasurementItem(LORREVEX_RTMeasurementItem newItem, string format = null, bool showUnits = true)
        {
            // Takes the colour of the first legacy measurement with the same Name and IndexString,
            // so a matching channel keeps one colour across windows.
            foreach (LORREVEX_RTMeasurementItem measurement in measurementService.LegacyMeasurements)
            {
                if (measurement.Name == newItem.Name &&
                    measurement.IndexString == newItem.IndexString)
                {
                    newItem.Colour = measurement.Colour;
                    break;
                }
            }

            Ctrl_LORREVEX_MeasurementDisplay newText = new Ctrl_LORREVEX_MeasurementDisplay(newItem)
            {
                Padding = new Padding(0),
                Margin = new Padding(0),
                Height = 60,
                Dock = DockStyle.Fill,
                ShowUnits = showUnits,
            };
            newText.SelectFormat(format);

            newText.OnDelete += NewText_OnDispose;
            Label newLabel = new Label() { AutoSize = true, Text = newItem.Display_name };
            newItem.Display_nameChange += NewItem_display_nameChange;

            // RowCount goes up by one for each item: with RowCount 3, the new label and display go
            // into row 3 and the table now has 4 rows.
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowCount++;

            tableLayoutPanel1.Controls.Add(newLabel, 0, tableLayoutPanel1.RowCount - 1);
            tableLayoutPanel1.Controls.Add(newText, 1, tableLayoutPanel1.RowCount - 1);

            myTextBoxes.Add(newText);
            myLabels.Add(newLabel);

            // Sizes the rows straight away instead of waiting for the panel's next Layout event.
            TableLayoutPanel1_Layout(null, null);

            // Each add subscribes once here and each delete unsubscribes once, so the subscription
            // count on a link equals the number of its rows.
            newItem.RtCharacteristic.rtDevice.rtLink.EventRTDAQStateChanged +=
                RtLink_EventRTDAQStateChanged;
        }

        private void NewItem_display_nameChange(object sender, EventArgs e)
        {
            LORREVEX_RTMeasurementItem measurement = (LORREVEX_RTMeasurementItem)sender;

            //Find the matching measurement controls
            foreach (Ctrl_LORREVEX_MeasurementDisplay control in myTextBoxes.Where(x => x.RtMeasurementItem == measurement).ToArray())
            {
                int index = myTextBoxes.IndexOf(control);
                Label label = myLabels.ElementAt(index);
                label.Text = measurement.Display_name;
            }
        }

        /// <summary>
        /// Handles a display's OnDelete. It detaches the events that AddMeasurementItem attached
        /// and then removes the row.
        /// </summary>
        private void NewText_OnDispose(object sender, EventArgs e)
        {
            Ctrl_LORREVEX_MeasurementDisplay theControl = sender as Ctrl_LORREVEX_MeasurementDisplay;

            theControl.RtMeasurementItem.RtCharacteristic.rtDevice.rtLink.EventRTDAQStateChanged -=
                RtLink_EventRTDAQStateChanged;

            theControl.RtMeasurementItem.Display_nameChange -= NewItem_display_nameChange;

            int indexOfControl = myTextBoxes.IndexOf(theControl);

            tableLayoutPanel1.Controls.Remove(theControl);
            // The display and the label are removed at the same index, which keeps the two lists
            // in step.
            myTextBoxes.RemoveAt(indexOfControl);

            Label removedLabel = myLabels.ElementAt(indexOfControl);
            tableLayoutPanel1.Controls.Remove(removedLabel);
            myLabels.RemoveAt(indexOfControl);

            // Moves each later row up by one. For example, deleting index 1 of 4 moves the rows
            // that were at table rows 3 and 4 to rows 2 and 3.
            for (int i = indexOfControl; i < myTextBoxes.Count; i++)
            {
                tableLayoutPanel1.SetRow(myLabels[i], i + 1);
                tableLayoutPanel1.SetRow(myTextBoxes[i], i + 1);
            }

            tableLayoutPanel1.RowCount--;
        }

        private void RtLink_EventRTDAQStateChanged(LinkBase rtLink, LinkBase.DAQRunState runState)
        {
            // When any subscribed link stops, every display in the window is flat-lined, including
            // those on other links.
            if (runState == LinkBase.DAQRunState.DAQ_RUNSTATE_STOPPED)
            {
                //Flat Line the numerics
                foreach (var number in myTextBoxes)
                {
                    number.FlatLine();
                }
            }
        }

        /// <summary>
        /// Shared check for drag targets: only an LORREVEX_RTMeasurementItem payload is accepted, and as
        /// a copy.
        /// </summary>
        public static bool DragDroppable(DragEventArgs e)
        {
            // The payload must come out as an LORREVEX_RTMeasurementItem. Anything else sets the
            // effect to None, which refuses the drop.
            if (e.Data.GetData(typeof(LORREVEX_RTMeasurementItem)) is LORREVEX_RTMeasurementItem item)
            {
                e.Effect = DragDropEffects.Copy;
                return true;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
            return false;
        }

        private void Form_DragOver(object sender, DragEventArgs e)
        {
            DragDroppable(e);
        }

        private void Form_DragDrop(object sender, DragEventArgs e)
        {
            // Wired to both the form and the table panel, so a drop lands the same way wherever it
            // falls.
            LORREVEX_RTMeasurementItem newItem = (LORREVEX_RTMeasurementItem)e.Data.GetData(typeof(LORREVEX_RTMeasurementItem));

            AddMeasurementItem(newItem, null, true);
        }

        /// <summary>
        /// Adds the dropped item in the same way as Form_DragDrop.
        /// </summary>
        private void Copy_form_DragDrop(object sender, DragEventArgs e)
        {
            LORREVEX_RTMeasurementItem newItem = (LORREVEX_RTMeasurementItem)e.Data.GetData(typeof(LORREVEX_RTMeasurementItem));
            AddMeasurementItem(newItem, null, true);
        }

        public override void StoreState(XmlNode formElement)
        {
            base.StoreState(formElement);
            // Writes one "item" element per display in row order, so LoadState adds them back in
            // the same order.
            foreach (Ctrl_LORREVEX_MeasurementDisplay myTextBox in myTextBoxes)
            {
                XmlElement newElement = formElement.OwnerDocument.CreateElement("item");
                formElement.AppendChild(newElement);

                XmlElement item = newElement.OwnerDocument.CreateElement("device");
                item.InnerText = myTextBox.RtMeasurementItem.RtCharacteristic.rtDevice.Name;
                newElement.AppendChild(item);

                item = newElement.OwnerDocument.CreateElement("name");
                item.InnerText = myTextBox.RtMeasurementItem.RtCharacteristic.Name;
                newElement.AppendChild(item);

                item = newElement.OwnerDocument.CreateElement("index");
                item.InnerText = myTextBox.RtMeasurementItem.IndexX.ToString();
                newElement.AppendChild(item);

                item = newElement.OwnerDocument.CreateElement("format");
                item.InnerText = myTextBox.LORREVEXFormatString.ToString();
                newElement.AppendChild(item);

                item = newElement.OwnerDocument.CreateElement("show_units");
                item.InnerText = myTextBox.ShowUnits.ToString();
                newElement.AppendChild(item);
            }
        }

        public override void LoadState(XmlNode formElement)
        {
            base.LoadState(formElement);
            foreach (XmlElement item in formElement.SelectNodes("item"))
            {
                //Parse the device name and channel name
                try
                {
                    // If "index" or "show_units" is missing or cannot be parsed, TryParse leaves 0
                    // and false. A missing "device" or "name" throws, and the empty catch skips
                    // just that item.
                    ushort.TryParse(item.SelectSingleNode("index")?.InnerText.Trim(), out ushort index);
                    string deviceName = item.SelectSingleNode("device").InnerText.Trim();
                    string channelName = item.SelectSingleNode("name").InnerText.Trim();
                    bool.TryParse(item.SelectSingleNode("show_units")?.InnerText.Trim(), out bool showUnits);
                    string format_str = item.SelectSingleNode("format")?.InnerText.Trim();

                    //Find the measurement that we want
                    foreach (LORREVEX_RTMeasurementItem measurement in measurementService.LegacyMeasurements)
                    {
                        // Only the first measurement with a matching name, device name and IndexX
                        // is added. An item that matches nothing is dropped without notice.
                        if (measurement.Name == channelName && measurement.RtCharacteristic.rtDevice.Name == deviceName &&
                            measurement.IndexX == index)
                        {
                            AddMeasurementItem(measurement, format_str, showUnits);               
                            break;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds the font size that lets s fit layoutSize and clamps it to the range. When max
        /// equals min it just uses min. When max is below min it returns the font unscaled. extent
        /// is always the measured size of the returned font.
        /// </summary>
        public static Font AppropriateFont(Graphics g, float minFontSize, float maxFontSize, Size layoutSize, string s, Font f, out SizeF extent)
        {
            if (maxFontSize == minFontSize)
            {
                f = new Font(f.FontFamily, minFontSize, f.Style);
            }
            extent = g.MeasureString(s, f);
            if (maxFontSize <= minFontSize)
                return f;

            float hRatio = layoutSize.Height / extent.Height;
            float wRatio = layoutSize.Width / extent.Width;
            // Takes the smaller ratio so the text fits both ways. For example, a 200x30 box with a
            // 100x20 extent at size 12 gives ratios 2 and 1.5, so the new size is 18, and it would
            // be clamped to 16 if max is 16.
            float ratio = (hRatio < wRatio) ? hRatio : wRatio;

            float newSize = f.Size * ratio;

            if (newSize < minFontSize)
            {
                newSize = minFontSize;
            }
            else if (newSize > maxFontSize)
            {
                newSize = maxFontSize;
            }

            f = new Font(f.FontFamily, newSize, f.Style);
            extent = g.MeasureString(s, f);
            return f;
        }

        private void TableLayoutPanel1_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                // A RowCount of 1 means there are no items, and this check also keeps the division
                // below away from zero.
                if (tableLayoutPanel1.RowCount <= 1)
                    return;
                // The height is shared among the item rows only, using integer division: a height
                // of 241 with 4 items gives 60. It never goes below 12.
                double height = tableLayoutPanel1.Height / (tableLayoutPanel1.RowCount - 1);
                if (height < 12)
                    height = 12;
                foreach (Control myTextBox in myTextBoxes)
                {
                    myTextBox.Height = Convert.ToInt32(height);
                    try
                    {
                        ((Ctrl_LORREVEX_MeasurementDisplay)myTextBox).SetFontForTextBoxHeight((int)height);
                    }
                    catch { }
                }
            }
            catch { }
        }
    }
}
