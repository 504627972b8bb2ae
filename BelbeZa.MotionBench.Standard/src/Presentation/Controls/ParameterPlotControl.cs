using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Views;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    public partial class ParameterPlotControl : UserControl
    {
        /// <summary>
        /// Set only by InitPlot. It stays null when the page given there is not an IPlotContainer,
        /// so every AddPlot overload needs InitPlot with such a page first.
        /// </summary>
        private IPlotContainer parameterPlotContainer;

        /// <summary>
        /// The cursor state and the full-view event belong to the inner plot frame; this control
        /// only forwards them.
        /// </summary>
        public bool CursorVisible
        {
            get { return this.plotFrame.CursorVisible; }
            set { this.plotFrame.CursorVisible = value; }
        }

        public event EventHandler FullViewClick
        {
            add { this.plotFrame.FullViewClick += value; }
            remove { this.plotFrame.FullViewClick -= value; }
        }

        protected IPlotPage ParameterPlot { get; private set; }

        private List<String> unitList = new List<String>();

        #region Search

        public ParameterPlotControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Add a specified parameter with its units as display label
        /// </summary>
        public void AddPlot(List<String> parameterNames, String yAxisName)
        {
            this.parameterPlotContainer.AddPlot(parameterNames, yAxisName);
        }

        public void AddPlot(List<DeviceParameter> parameters, String yAxisName)
        {
            this.parameterPlotContainer.AddPlot(parameters, yAxisName);
        }

        /// <summary>
        /// Method to add a plot to the existing plot possibly
        /// the default call into specific pages
        /// </summary>
        public void AddPlot(DeviceParameter parameter, String yAxisName)
        {
            this.parameterPlotContainer.AddPlot(parameter, yAxisName);
        }

        /// <summary>
        /// Method to add a plot simply using the name of the parameter as 
        /// the plot name
        /// </summary>
        public void AddPlot(DeviceParameter parameter)
        {
            this.parameterPlotContainer.AddPlot(parameter);
        }

        /// <summary>
        /// Method to create the plot control based on the provided
        /// Parameter Plot Page
        /// </summary>
        public void InitPlot(IPlotPage parameterPlot)
        {
            // ParameterPlot keeps the page even when it is not an IPlotContainer, and the frame
            // shows it either way.
            this.ParameterPlot = parameterPlot;
            this.parameterPlotContainer = parameterPlot as IPlotContainer;
            this.plotFrame.AddPlotPage(parameterPlot);
        }

        #endregion

    }
}
