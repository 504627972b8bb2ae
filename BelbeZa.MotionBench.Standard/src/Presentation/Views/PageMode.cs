using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// A test a page runs on the drive (a controller step, for example): its settings are the
    /// drive parameters in Parameters, shown through Properties; its graphs are the Views, of which
    /// the page shows ActiveView; Start and Stop run the test, Capture records it with the data
    /// logger and Save writes what was captured. IsRunning, HasError, HasData and ActiveView raise
    /// PropertyChanged, from whatever thread changes them.
    /// </summary>
    public abstract class PageMode : INotifyPropertyChanged
    {
        /// <summary>
        /// The property collection of Parameters, built on the first Properties get.
        /// </summary>
        protected DynamicPropertyCollection properties;

        private readonly List<Control> views = new List<Control>();
        private readonly List<CategorizedParameter> parameters = new List<CategorizedParameter>();
        private Control activeView;
        private bool isRunning;
        private bool hasError;
        private bool hasData;

        protected PageMode(IWin32Window owner, Drive drive, IMeasurementService measurementService)
        {
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }

            this.Owner = owner;
            this.Drive = drive;
            this.MeasurementService = measurementService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IWin32Window Owner { get; private set; }

        public Drive Drive { get; private set; }

        public IMeasurementService MeasurementService { get; private set; }

        /// <summary>
        /// The drive parameters the test is set up with; each DefaultValue is what WriteDefaults
        /// writes.
        /// </summary>
        public List<CategorizedParameter> Parameters
        {
            get { return this.parameters; }
        }

        /// <summary>
        /// The object a property grid shows: one property per parameter, named by its unique name
        /// (name and index), that reads and writes the drive.
        /// </summary>
        public virtual object Properties
        {
            get
            {
                DynamicPropertyCollection collection = new DynamicPropertyCollection();
                collection.AddRange(this.parameters.Select(x => new DeviceParameterDescriptor(this.Drive, (Parameter)x, x.Category)).ToArray());
                return collection;
            }
        }

        public IEnumerable<Control> Views
        {
            get { return this.views; }
        }

        public Control ActiveView
        {
            get { return this.activeView; }
            set
            {
                if (this.activeView != value)
                {
                    this.activeView = value;
                    this.OnPropertyChanged("ActiveView");
                }
            }
        }

        public bool IsRunning
        {
            get { return this.isRunning; }
            protected set
            {
                if (this.isRunning != value)
                {
                    this.isRunning = value;
                    this.OnPropertyChanged("IsRunning");
                }
            }
        }

        public bool HasError
        {
            get { return this.hasError; }
            protected set
            {
                if (this.hasError != value)
                {
                    this.hasError = value;
                    this.OnPropertyChanged("HasError");
                }
            }
        }

        public bool HasData
        {
            get { return this.hasData; }
            protected set
            {
                if (this.hasData != value)
                {
                    this.hasData = value;
                    this.OnPropertyChanged("HasData");
                }
            }
        }

        public abstract bool CursorVisible { get; set; }

        public abstract bool PointsVisible { get; set; }

        public abstract PageZoom ZoomMode { get; set; }

        /// <summary>
        /// The drive parameters the test changes.
        /// </summary>
        public abstract IEnumerable<string> VolatileParameters { get; }

        /// <summary>
        /// Sets up the drive for the test; runs on the worker of the page's start.
        /// </summary>
        public abstract void Load(BackgroundWorker worker, DoWorkEventArgs e);

        /// <summary>
        /// Builds the views; runs on the page's thread.
        /// </summary>
        public abstract void Activate();

        public abstract void Deactivate();

        /// <summary>
        /// Asks the user whether the test may start.
        /// </summary>
        public abstract bool PromptStart();

        public abstract void Start();

        public abstract void Stop();

        public abstract void Capture();

        public abstract void Save();

        public abstract void ZoomIn();

        public abstract void ZoomOut();

        public abstract void ZoomFit();

        /// <summary>
        /// Writes each parameter's DefaultValue to the drive, then reads the parameters back.
        /// </summary>
        public virtual bool WriteDefaults()
        {
            using (IParameterWriter writer = this.Drive.CreateWriter())
            {
                if (!writer.WriteDefault(this.parameters))
                {
                    return false;
                }
            }

            return this.ReadParameters();
        }

        /// <summary>
        /// Reads the parameters' values from the drive.
        /// </summary>
        public virtual bool ReadParameters()
        {
            using (IParameterReader reader = this.Drive.CreateReader())
            {
                return reader.Read(this.parameters);
            }
        }

        protected void AddView(Control view)
        {
            this.views.Add(view);
        }

        /// <summary>
        /// Writes a captured buffer to a .dat file: one line per sample, time then value.
        /// </summary>
        protected void SaveBuffer(double[] buffer, double increment, string fileName)
        {
            SaveBufferService.SaveBuffer(buffer, increment, fileName);
        }

        protected void OnLegendMouseClick(object sender, MouseEventArgs e)
        {
            PlotUtility.LegendMouseClickHandler(sender, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
