/*
 * Shows one legend entry per signal in the parent GraphWindow's GraphSignalList and rebuilds the
 * entries whenever that list or a signal's display name changes. ParentGraphForm must be set
 * before UpdateList runs, because UpdateList reads the parent's list. A click selects an entry,
 * which bolds that signal's Y axis caption and outlines the entry when it is drawn. A double click
 * opens the signal's style dialog and reapplies its plot style.
 */
namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    using BelbeZa.MotionBench.Advanced.Presentation.Views;
    using NationalInstruments.UI;
    using NationalInstruments.UI.WindowsForms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    


    public partial class GraphLegend : UserControl
    {

        private RTUIGraphSignalListItem selectedItem;
        private GraphWindow parentForm;

        /// <summary>
        /// Starts at 0, so the first entry is outlined before any click.
        /// </summary>
        int selectedIdx;

        #region Public
        public GraphWindow ParentGraphForm
        {
            get
            {
                return parentForm;
            }
            set
            {
                // Moves the ListChanged subscription from the old parent to the new one, so only
                // one list drives rebuilds.
                if (parentForm != null && parentForm.GraphSignalList != null)
                {
                    parentForm.GraphSignalList.ListChanged -= HandleSignalListChanged;
                }

                parentForm = value;

                if (parentForm != null && parentForm.GraphSignalList != null)
                {
                    parentForm.GraphSignalList.ListChanged += HandleSignalListChanged;
                }
            }
        }

        public GraphLegend()
        {
            InitializeComponent();
        }

        public void HandleSignalListChanged(object sender, ListChangedEventArgs evArgs)
        {
            UpdateList();
        }
         
        private void Legend1_MouseClick(object sender, MouseEventArgs e)
        {
            LegendItem selectedLegendItem =  this.axLegend.GetItemAt(e.X, e.Y);
            if (selectedLegendItem != null)
            {
                SelectedIdx = this.axLegend.Items.IndexOf(selectedLegendItem);
                this.axLegend.Refresh();
            }
        }

      

        public void UpdateList()
        {
            try
            {
                // A disposed legend is ignored here, and the rebuild continues.
                this.axLegend.Items.Clear();
            }
            catch(ObjectDisposedException)
            {
            }
            int i = 0;

            foreach (RTUIGraphSignalListItem rtMedItem in parentForm.GraphSignalList) 
            {
                try
                {
                    LegendItem graphLegendItem = new LegendItem(rtMedItem.NiPlot, rtMedItem.RtMeasurementItem.Display_name);
                    this.axLegend.Items.Add(graphLegendItem);
                    // Unsubscribing first keeps one handler per signal even though every rebuild
                    // subscribes again.
                    rtMedItem.RtMeasurementItem.Display_nameChange -= HandleDisplayNameChange;
                    rtMedItem.RtMeasurementItem.Display_nameChange += HandleDisplayNameChange;
                    graphLegendItem.AfterDraw += GraphAfterDraw;
                    i++;
                }
                catch
                {
                }
            }
        }




        public void HandleDisplayNameChange(object sender, EventArgs e)
        {
            UpdateList();
        }


        public void GraphAfterDraw(object sender, AfterDrawLegendItemEventArgs e)
        {
            // Outlines only the selected entry, in dark gray along the clip bounds. The -1 keeps
            // the right and bottom edges inside the area.
            if (SelectedIdx >= 0 && SelectedIdx < this.axLegend.Items.Count && (sender as LegendItem) == this.axLegend.Items[SelectedIdx])
            {
                Pen dashPen = new Pen(Color.DarkGray, 1);

                Graphics g = e.Graphics;
                g.DrawRectangle(dashPen, g.ClipBounds.X, g.ClipBounds.Y, g.ClipBounds.Width - 1, g.ClipBounds.Height - 1);
            }
        }


        private void AxLegend_DoubleClick(object sender, EventArgs e)
        {
            MouseEventArgs mouse = e as MouseEventArgs;
            LegendItem selectedLegend = axLegend.GetItemAt(mouse.X, mouse.Y);
            if (selectedLegend != null)
            {
                this.SelectedIdx = this.axLegend.Items.IndexOf(selectedLegend);
                // The legend index is used directly as the index into GraphSignalList.
                this.ParentGraphForm.GraphSignalList[this.SelectedIdx].mySignalStyle.EditDialog();

                // Update plot immediately to show new color/style
                this.ParentGraphForm.GraphSignalList[this.SelectedIdx].UpdatePlotStyle();
            }
        }

        #endregion
        /// <summary>
        /// Handles changes to the selected graph index, setting the Y axis caption of the selected curve to bold
        /// and resetting the caption of the previously selected curve.
        /// </summary>
        public int SelectedIdx
        {
            get
            {
                return selectedIdx;
            }
            set
            {
                // Set selected curve to bold, set previously selected back to normal
                selectedIdx = value;
                // selectedIdx is stored before this block, so it keeps the new value even if any
                // step below throws; all exceptions are swallowed.
                try
                {
                    Font fnt;

                    // Reset previous curve, if existing
                    if (selectedItem != null)
                    {
                        fnt = new Font(selectedItem.YAxis.NiYAxis.CaptionFont, FontStyle.Regular);
                        selectedItem.YAxis.NiYAxis.CaptionFont = fnt;
                    }

                    // Update selected item
                    if (parentForm != null)
                        selectedItem = parentForm.GraphSignalList[value];

                    // Embolden the Y axis caption of the selected curve
                    if (selectedItem != null)
                    {
                        fnt = new Font(selectedItem.YAxis.NiYAxis.CaptionFont, FontStyle.Bold);
                        selectedItem.YAxis.NiYAxis.CaptionFont = fnt;

                    }   
                 
                    
                }
                catch { }
            }
        }

    }
}
