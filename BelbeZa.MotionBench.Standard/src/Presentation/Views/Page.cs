using System;
using System.ComponentModel;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Applications.Services;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using CommonServiceLocator;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The base of the Standard mode pages. The main window creates a page for the selected node,
    /// hands it the device and the services, runs Start on a background worker, then Activate on
    /// the UI thread and enables it; Stop runs before the page is removed. A page starts disabled.
    /// </summary>
    public class Page : UserControl
    {
        /// <summary>
        /// Tool tips of controls that are disabled; ToolTipHandler shows them, as WinForms shows no
        /// tool tip over a disabled control.
        /// </summary>
        protected ToolTip toolTipDisabled;

        private ToolTipHandler toolTipHandler;
        private IMeasurementService measurementService;

        public Page()
        {
            this.toolTipDisabled = new ToolTip();
            this.toolTipHandler = new ToolTipHandler(this, this.toolTipDisabled);
            this.Enabled = false;
        }

        public Device Device { get; set; }

        public Drive Drive { get; set; }

        public IParameterAccessService ParameterAccessService { get; set; }

        public INavigationService NavigationService { get; set; }

        public int DefaultAuthority { get; set; }

        /// <summary>
        /// The program's measurement service, looked up on first use.
        /// </summary>
        public IMeasurementService MeasurementService
        {
            get
            {
                if (this.measurementService == null)
                {
                    this.measurementService = ServiceLocator.Current.GetInstance<IMeasurementService>();
                }

                return this.measurementService;
            }
        }

        /// <summary>
        /// Loads the page; runs on the worker of the main window's progress box.
        /// </summary>
        public void Start(BackgroundWorker worker, DoWorkEventArgs e)
        {
            this.OnLoad(worker, e);
        }

        /// <summary>
        /// Called on the UI thread once Start has run.
        /// </summary>
        public void Activate()
        {
            this.OnActivated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called before the page is removed.
        /// </summary>
        public void Stop()
        {
            this.OnClosing(this, EventArgs.Empty);
        }

        protected virtual void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
        }

        protected virtual void OnActivated(object sender, EventArgs e)
        {
        }

        protected virtual void OnClosing(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.toolTipDisabled.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
