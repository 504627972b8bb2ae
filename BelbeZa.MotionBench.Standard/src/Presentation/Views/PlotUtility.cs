/*
 * Mouse-click handlers for a NationalInstruments legend. One toggles the visibility of the XYPlot
 * behind the clicked legend item, and the other shows or hides that plot's Y axis. HideYAxis reads
 * the plots' Visible flags, so it reflects a toggle only when it runs after
 * LegendMouseClickHandler on the same click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public static class PlotUtility
    {

        public static void LegendMouseClickHandler(object sender, MouseEventArgs e)
        {
            Legend mylegend = sender as Legend;

            if (mylegend != null)
            {
                // get the legend item at the specified point
                LegendItem p = mylegend.GetItemAt(e.X, e.Y);
                if (p != null)
                {
                    XYPlot plot = p.Source as XYPlot;
                    if (plot != null)
                    {
                        if (plot.Visible)
                        {
                            // hide the corresponding plot

                            plot.Tag = plot.LineColor;
                            plot.Visible = false;
                            plot.LineColor = Color.Black;
                        }
                        else
                        {
                            // This cast needs Tag to hold the Color saved when the plot was hidden
                            // here.
                            plot.LineColor = (Color)plot.Tag;

                            // show the corresponding plot
                            plot.Visible = true;
                        }
                    }
                }
                // This redraws the legend even when the click missed every item.
                mylegend.Refresh();

            }


        }


        public static void HideYAxis(object sender, MouseEventArgs e)
        {
            Legend mylegend = sender as Legend;

            if (mylegend != null)
            {
                // get the legend item at the specified point
                LegendItem p = mylegend.GetItemAt(e.X, e.Y);
                if (p != null)
                {
                    XYPlot plot = p.Source as XYPlot;
                    if (plot != null)
                    {
                        // The axis stays visible if any visible plot uses it. With plots A and B
                        // on one axis, hiding A keeps the axis, and hiding B too removes it.
                        bool isYaxisVisible = false;
                        for (int i = 0; i < mylegend.Items.Count; i++)
                        {
                            LegendItem item = mylegend.Items[i];

                            XYPlot s = item.Source as XYPlot;
                            if (plot.YAxis.Equals(s.YAxis) && s.Visible == true)
                            {
                                isYaxisVisible = true;
                                break;
                            }
                        }
                        plot.YAxis.Visible = isYaxisVisible;
                    }
                }
                mylegend.Refresh();
            }

        }


        }
}
