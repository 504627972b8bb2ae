/*
 * A user control that shows one plot page at a time inside panel_Plot and forwards the toolbar's
 * zoom, points, cursor and full-view actions to that page. AddPlotPage and RemovePlotPage keep
 * plotPages and the combo box items in the same order and choose the displayed page. Picking a
 * combo entry swaps the page control in the panel and raises PlotChanged. The label, separator and
 * combo box are shown only while more than one page is held. Most toolbar handlers call
 * CurrentPlotPage directly, so a page must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Embedded on the plot page. Holds the current graph (currentPage), some
    /// buttons and a dropdown to select the current graph from graphPages.
    /// </summary>
    public partial class PlotFrame : UserControl
    {
        /// <summary>
        /// Backing field for CurrentPlotPage; it only changes when the assigned value is also a
        /// Control.
        /// </summary>
        private IPlotPage plotPage;
        /// <summary>
        /// Starts as All, which matches the "All" text the designer gives buttonZoom.
        /// </summary>
        private PageZoom zoomMode = PageZoom.All;
        private bool cursorButtonVisible = false;
        /// <summary>
        /// Its order must match comboBoxGraphs.Items, because the combo's SelectedIndex is used as
        /// an index into this list.
        /// </summary>
        List<IPlotPage> plotPages = new List<IPlotPage>();

        public PlotFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter acts only on a real change, shows the enum name on the drop-down button and
        /// pushes the mode to the page current at that moment.
        /// </summary>
        private PageZoom ZoomMode
        {
            get
            {
                return zoomMode;
            }
            set
            {
                if (zoomMode != value)
                {
                    buttonZoom.Text = value.ToString();
                    zoomMode = value;
                    this.CurrentPlotPage.ZoomMode = value;
                }
            }
        }

        /// <summary>
        /// The plot pages shown on the plot view.
        /// </summary>
        public List<IPlotPage> PlotPages
        {
            get
            {
                return plotPages;
            }
            private set
            {
                plotPages = value;
            }
        }

        /// <summary>
        /// Respond to full view button's click.
        /// </summary>
        public event EventHandler FullViewClick
        {
            add
            {
                buttonFullView.Click += value;
            }
            remove
            {
                buttonFullView.Click -= value;
            }
        }

        /// <summary>
        /// The index of the displayed graph is passed in EventArgs.
        /// </summary>
        public event EventHandler PlotChanged;

        /// <summary>
        /// Add the graph sepcified by the Graph argument to the page displayed on the GUI.
        /// </summary>
        public void AddPlotPage(IPlotPage plotPage)
        {
            this.PlotPages.Add(plotPage);
            // With one page the selector stays hidden; adding a second page shows it.
            bool showPlotSelector = this.PlotPages.Count > 1;
            toolStripLabel1.Visible = showPlotSelector;
            toolStripSeparator1.Visible = showPlotSelector;
            comboBoxGraphs.Visible = showPlotSelector;

            this.comboBoxGraphs.Items.Add(plotPage.PageName);

            // Only the first page added becomes current. The handler is detached around
            // SelectedIndex = 0 so the page is not set and initialised a second time and
            // PlotChanged is not raised.
            if (this.PlotPages.Count == 1)
            {
                this.CurrentPlotPage = plotPage;

                this.comboBoxGraphs.SelectedIndexChanged -= this.comboBoxGraphs_SelectedIndexChanged;
                comboBoxGraphs.SelectedIndex = 0;
                this.comboBoxGraphs.SelectedIndexChanged += this.comboBoxGraphs_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Remove a plot page from the plot view.
        /// </summary>
        public void RemovePlotPage(IPlotPage plotPage)
        {
            this.PlotPages.Remove(plotPage);
            // Items.Remove drops the first combo entry equal to the page name.
            this.comboBoxGraphs.Items.Remove(plotPage.PageName);

            // When no pages remain, SelectedIndex -1 clears the combo selection.
            if (this.PlotPages.Count < 1)
            {
                this.CurrentPlotPage = null;

                this.comboBoxGraphs.SelectedIndexChanged -= this.comboBoxGraphs_SelectedIndexChanged;

                comboBoxGraphs.SelectedIndex = -1;
            }
            else
            {
                // After any removal the first remaining page is shown, even if the removed page
                // was not the current one; with A, B, C showing C, removing B shows A.
                this.CurrentPlotPage = this.PlotPages[0];

                this.comboBoxGraphs.SelectedIndexChanged -= this.comboBoxGraphs_SelectedIndexChanged;

                comboBoxGraphs.SelectedIndex = 0;

                this.comboBoxGraphs.SelectedIndexChanged += this.comboBoxGraphs_SelectedIndexChanged;
            }

            bool showPlotSelector = this.PlotPages.Count > 1;
            toolStripLabel1.Visible = showPlotSelector;
            toolStripSeparator1.Visible = showPlotSelector;
            comboBoxGraphs.Visible = showPlotSelector;
        }

        /// <summary>
        /// Set the graph to be displayed on the GUI.
        /// </summary>
        public IPlotPage CurrentPlotPage
        {
            get
            {
                return plotPage;
            }
            set
            {
                // Values that are not Controls, null included, leave the field and the panel
                // unchanged.
                if ((value as Control) != null)
                {
                    Control plotPageControl = (Control)value;
                    plotPage = value;

                    // The panel holds at most one page control, so the one at index 0 is replaced.
                    if (panel_Plot.Controls.Count > 0)
                    {
                        panel_Plot.Controls.RemoveAt(0);
                    }

                    plotPageControl.Dock = DockStyle.Fill;
                    panel_Plot.Controls.Add(plotPageControl);

                    // InitPage runs only after the control is docked and added to the panel.
                    plotPage.InitPage();
                }
            }
        }

        /// <summary>
        /// Set the cursor button visible or invisible
        /// </summary>
        public bool ShowCursorButton
        {
            get
            {
                return cursorButtonVisible;
            }
            set
            {
                if (cursorButtonVisible != value)
                {
                    cursorButtonVisible = value;
                    toolStripSeparator2.Visible = cursorButtonVisible;
                    buttonShowCursor.Visible = cursorButtonVisible;
                }
            }
        }

        /// <summary>
        /// Set the cursor visible or invisible on the current plot page
        /// </summary>
        public bool CursorVisible
        {
            // The state lives on the current page. The setter also syncs the button's check state
            // and its show/hide label.
            get
            {
                return CurrentPlotPage.CursorVisible;
            }
            set
            {
                if (CurrentPlotPage.CursorVisible != value)
                {
                    CurrentPlotPage.CursorVisible = value;
                    buttonShowCursor.Checked = value;
                    buttonShowCursor.Text = value ? Properties.Resources.LabelHideCursor : Properties.Resources.LabelShowCursor;
                }
            }
        }

        private void buttonZoomIn_Click(object sender, EventArgs e)
        {
            this.CurrentPlotPage.ZoomIn();
        }

        private void buttonZoomOut_Click(object sender, EventArgs e)
        {
            this.CurrentPlotPage.ZoomOut();
        }

        private void buttonZoomFit_Click(object sender, EventArgs e)
        {
            this.CurrentPlotPage.ZoomFit();
        }

        private void buttonZoomMode_Click(object sender, EventArgs e)
        {
            // The menu item's Text is parsed as a PageZoom name, so the Vertical, Horizontal and
            // All items must keep text that matches the enum members.
            ZoomMode = (PageZoom)Enum.Parse(typeof(PageZoom), ((ToolStripItem)sender).Text);
        }

        private void buttonShowPoints_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click fires, so Checked is the new
            // state.
            this.CurrentPlotPage.PointsVisible = buttonShowPoints.Checked;
            buttonShowPoints.Text = buttonShowPoints.Checked ?
                Properties.Resources.LabelHidePoints :
                Properties.Resources.LabelShowPoints;
        }

        private void buttonFullView_Click(object sender, EventArgs e)
        {
            // Every page is toggled, not just the current one, so all pages stay in the same mode.
            // The icon and label then follow the current page's new state.
            foreach (IPlotPage page in plotPages)
            {
                page.FullView = !page.FullView;
            }

            if (this.CurrentPlotPage.FullView)
            {
                buttonFullView.Image = Properties.Resources.shrink16;
                buttonFullView.Text = Properties.Resources.LabelNormalView;
            }
            else
            {
                buttonFullView.Image = Properties.Resources.expand16;
                buttonFullView.Text = Properties.Resources.LabelFullView;
            }
        }

        private void comboBoxGraphs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against an index at or past the end of plotPages.
            if (plotPages.Count > comboBoxGraphs.SelectedIndex)
            {
                int index = comboBoxGraphs.SelectedIndex;
                Control ctrl = plotPages[index] as Control;
                if (ctrl != null)
                {
                    this.CurrentPlotPage = plotPages[index];

                    if (PlotChanged != null)
                    {
                        // The selected index is passed as the sender, with EventArgs.Empty as the
                        // arguments.
                        PlotChanged(index, EventArgs.Empty);
                    }
                }
            }
        }


        private void buttonShowCursor_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked, so the property setter sees a change and
            // updates the page and the label.
            this.CursorVisible = buttonShowCursor.Checked;
        }
    }
}
