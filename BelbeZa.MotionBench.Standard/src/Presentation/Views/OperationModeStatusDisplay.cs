/*
 * User control that lists monitored parameters in an ObjectListView with name, value and unit
 * columns, keeping the values current from the measurement service. AddMonitorParameter registers
 * a parameter, wraps it in a MeasurmentData with its own cursor and rebuilds the list. Only the
 * first parameter added is registered with OnMeasurement_Updated. On each update that method reads
 * every row's samples through its cursor, stores the last value and rebuilds the list on the UI
 * thread. Callers and the callback share the list, so it is guarded by a lock and the callback
 * iterates over a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;

using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Properties;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Devices.Applications.Services;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class OperationModeStatusDisplay : UserControl
    {
        #region Fields

        private Device device;
        private IMeasurementService measurementService;

        private List<MeasurmentData> measurmentDataList = new List<MeasurmentData>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="OperationModeStatusDisplay"/> control.
        /// </summary>
        public OperationModeStatusDisplay()
        {
            // Throws at runtime, so this constructor serves only the designer; real use needs the
            // device and service overload.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="OperationModeStatusDisplay"/> control.
        /// </summary>
        public OperationModeStatusDisplay(Device device, IMeasurementService measurementService)
        {
            this.device = device;
            this.measurementService = measurementService;

            InitializeComponent();

            // The list view is bound to the row list once, so rows added later show only after
            // BuildList.
            this.listView_Measurments.SetObjects(measurmentDataList);
        }



        #endregion

        #region Methods


        public void AddMonitorParameter(DeviceParameter parameter)
        {
            // The first parameter added carries the update callback that refreshes every row;
            // later ones are sampled without it.
            if (measurmentDataList.Count == 0)
            {
                this.measurementService.Register(parameter, this.device, OnMeasurement_Updated, SampleRate.Task1);
            }
            else
            {
                this.measurementService.Register(parameter, this.device, SampleRate.Task1);
            }

            MeasurmentData meterData = new MeasurmentData(parameter, measurementService.CreateCursor(parameter, this.device));
            lock (measurmentDataList) { measurmentDataList.Add(meterData); }

            // Invoke marshals the rebuild to the list view's UI thread and blocks until it
            // finishes.
            this.listView_Measurments.Invoke((Action)(() =>
            {
                this.listView_Measurments.BuildList();
            }));
        }

        public void AddMonitorParameter(DeviceParameter parameter, IDisplayFormatter formater)
        {
            if (measurmentDataList.Count == 0)
            {
                this.measurementService.Register(parameter, this.device, OnMeasurement_Updated, SampleRate.Task1);
            }
            else
            {
                this.measurementService.Register(parameter, this.device, SampleRate.Task1);
            }

            // Same as the overload above, except this row's DisplayValue uses the given formatter.
            MeasurmentData meterData = new MeasurmentData(parameter, measurementService.CreateCursor(parameter, this.device), formater);
            lock (measurmentDataList) { measurmentDataList.Add(meterData); }

            this.listView_Measurments.Invoke((Action)(() =>
            {
                this.listView_Measurments.BuildList();
            }));
        }

        public void Reset()
        {
            // Each row gets a new cursor from CreateCursor; the shown values stay until the next
            // update overwrites them.
            foreach (MeasurmentData data in measurmentDataList)
            {
                data.ResetCursor(measurementService.CreateCursor(data.Parameter, this.device));
            }
        }

        public void ResizeListViewColumns()
        {
            // Set the name column to the width of the panel less the other columns.
            //This is a fudge to add a margin value to prevent bottom components\scrollbar 
            // from overlapping it.
            double availableWidtht = this.Width - (SystemInformation.BorderSize.Width + SystemInformation.Border3DSize.Width + 223);
            // With a 293-pixel width, 1-pixel borders and 2-pixel 3D borders, the name column gets
            // 293 - 226 = 67. A control narrower than the subtracted total gives a negative width.
            listView_Measurments.Columns[0].Width = (int)availableWidtht;
            listView_Measurments.Columns[1].Width = 170;
            listView_Measurments.Columns[2].Width = 50;
        }

        private void OnMeasurement_Updated(object sender, EventArgs e)
        {
            MeasurmentData[] snapshot;
            // Copying under the lock lets AddMonitorParameter add rows during the loop without
            // breaking the foreach.
            lock (measurmentDataList) { snapshot = measurmentDataList.ToArray(); }
            foreach (MeasurmentData data in snapshot)
            {
                IEnumerable<MeasurementSample> samples = this.measurementService.GetSamples(data.Parameter, this.device, data.Cursor);
                // A row with no new samples through its cursor keeps its previous value.
                if (samples != null && samples.Count() > 0)
                {
                    // Raises the row's PropertyChanged; the list is rebuilt once after all rows
                    // are read.
                    data.Value = samples.Last().Value;
                }
            }

            this.listView_Measurments.Invoke((Action)(() =>
            {
                this.listView_Measurments.BuildList();
            }));
        }

        #endregion
    }
}
