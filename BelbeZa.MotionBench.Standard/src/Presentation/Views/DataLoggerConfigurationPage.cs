using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Domain.DataLogger;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;
using CommonServiceLocator;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The drive's data logger: its trigger (type, parameter, element, comparison, value, mask)
    /// and the signals it records, in a property grid; Apply writes them to the drive, Capture
    /// records and plots the signals, Save writes the recording, Export and Import write the
    /// configuration to and read it from an XML file.
    /// </summary>
    public class DataLoggerConfigurationPage : Page
    {
        private const string TriggerTypeProperty = "TriggerType";
        private const string ComparisonTypeProperty = "ComparisonType";
        private const string TriggerIndexProperty = "TriggerIDNIndex";

        private readonly DataLoggerConfigurationData data = new DataLoggerConfigurationData();
        private readonly PropertyGrid propertyGrid;
        private readonly DataloggerParameterPlot dataloggerParameterPlot;
        private DynamicPropertyCollection properties;

        public DataLoggerConfigurationPage()
        {
            ToolStrip toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
            toolStrip.Items.AddRange(new ToolStripItem[]
            {
                new ToolStripButton("Apply", null, (s, e) => this.Apply()),
                new ToolStripButton(Resources.LabelCapture, null, (s, e) => this.Capture()),
                new ToolStripButton("Save", null, (s, e) => this.dataloggerParameterPlot.SaveParameters(ServiceLocator.Current.GetInstance<ISaveBufferService>())),
                new ToolStripSeparator(),
                new ToolStripButton("Export", null, (s, e) => this.Export()),
                new ToolStripButton("Import", null, (s, e) => this.Import()),
            });

            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Categorized };
            this.dataloggerParameterPlot = new DataloggerParameterPlot { Dock = DockStyle.Fill };

            SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            splitContainer.Panel1.Controls.Add(this.propertyGrid);
            splitContainer.Panel2.Controls.Add(this.dataloggerParameterPlot);
            this.Controls.Add(splitContainer);
            this.Controls.Add(toolStrip);
            this.Size = new Size(800, 600);
            splitContainer.SplitterDistance = 300;
        }

        public DynamicPropertyCollection Properties
        {
            get { return this.properties; }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);
            this.data.Initialise(this.Device);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            this.dataloggerParameterPlot.DataLoggerConfigurationData = this.data;
            this.dataloggerParameterPlot.InitPlot(new ParameterWaveFormPlot(this.Device));
            this.ShowProperties();
        }

        /// <summary>
        /// One property per data logger parameter (its value as read; an edit changes it), the
        /// trigger type and comparison, and the element of the trigger parameter. A change of the
        /// trigger type or parameter changes others, so the grid is built again.
        /// </summary>
        private void ShowProperties()
        {
            this.properties = new DynamicPropertyCollection();

            this.Add(TriggerTypeProperty, typeof(TriggerType), this.data.TriggerType, Resources.DataLoggerTrigger, Resources.TriggerType, value =>
            {
                this.data.TriggerType = (TriggerType)value;
                return true;
            });
            this.Add(ComparisonTypeProperty, typeof(ComparisonType), this.data.ComparisonType, Resources.DataLoggerTrigger, Resources.ComparisonType, value =>
            {
                this.data.ComparisonType = (ComparisonType)value;
                return false;
            });
            this.Add(TriggerIndexProperty, typeof(int), this.data.TriggerParameter.Index, Resources.DataLoggerTrigger, Resources.TriggerIDN + " index", value =>
            {
                this.data.TriggerParameter.Index = (int)value;
                return false;
            });

            foreach (CategorizedParameter parameter in this.data.DataLoggerParameters)
            {
                CategorizedParameter dataLoggerParameter = parameter;
                DeviceParameter deviceParameter = new DeviceParameter(new Parameter(parameter.Name, parameter.Index), this.Device);
                string displayName = parameter.Index == null ? deviceParameter.DisplayName : string.Format("{0} [{1}]", deviceParameter.DisplayName, parameter.Index);
                this.Add(parameter.UniqueName, parameter.Value != null ? parameter.Value.GetType() : typeof(double), parameter.Value, parameter.Category, displayName, value =>
                {
                    dataLoggerParameter.Value = value;
                    if (dataLoggerParameter.Name == "OSDL_u16Trigger_IDN")
                    {
                        // The trigger value is scaled as the new trigger parameter is; it starts
                        // as the drive holds it.
                        this.data.UpdateTriggerValueParameter(dataLoggerParameter);
                        using (IParameterReader reader = this.Device.CreateReader())
                        {
                            reader.Read(this.data.DataLoggerParameters[1]);
                        }

                        this.data.TriggerParameter = new ArrayParameter(new DeviceParameter(dataLoggerParameter, this.Device), new TriggerIdnIndex(this.Device));
                        return true;
                    }

                    return false;
                });
            }

            this.propertyGrid.SelectedObject = this.properties;
        }

        /// <param name="changed">Takes the new value; true when the grid is to be built again.</param>
        private void Add(string name, Type type, object value, string category, string displayName, Func<object, bool> changed)
        {
            DynamicPropertyDescriptor property = new DynamicPropertyDescriptor(name, type, value, new CategoryAttribute(category), new DisplayNameAttribute(displayName));
            property.AddValueChanged(this.properties, (s, e) =>
            {
                if (changed(property.GetValue(s)))
                {
                    this.BeginInvoke(new Action(this.ShowProperties));
                }
            });
            this.properties.Add(property);
        }

        /// <summary>
        /// Writes the data logger parameters, then the trigger and the control word.
        /// </summary>
        private bool Apply()
        {
            bool written;
            using (IParameterWriter writer = this.Device.CreateWriter())
            {
                written = writer.TryWrite(this.data.DataLoggerParameters);
            }

            this.data.Update();
            return written;
        }

        /// <summary>
        /// Applies the configuration, runs the data logger and plots its buffers, one trace per
        /// recorded signal.
        /// </summary>
        private void Capture()
        {
            this.Apply();
            this.dataloggerParameterPlot.Initialize(this.Device);
            if (this.data.DataLoggerBuffers.All(x => Convert.ToDouble(x.Value) == 0))
            {
                MessageBox.Show(this, Resources.LabelNoIdnSelected, Resources.DataloggerConfigurationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            this.data.ResetTrigger();
            ExecuteResult result = ExecuteResult.Failed;
            ProgressBox.Show(this, (s, e) => result = new ProcedureCommand(this.Device, "OSDL_biDataLog_ProcCmd").Execute());

            if (result == ExecuteResult.Success)
            {
                this.dataloggerParameterPlot.CaptureDatalog();
            }
            else
            {
                MessageBox.Show(this, Resources.ErrorFailedToCaptureDataText, Resources.ErrorFailedToCaptureDataTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Export()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", Title = Resources.DataloggerConfiguration })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK && !this.data.Export(dialog.FileName))
                {
                    MessageBox.Show(this, Resources.ErrorDataloggerConfigurationExport, Resources.DataloggerConfigurationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the file's configuration to the drive and shows the drive's configuration.
        /// </summary>
        private void Import()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml", Title = Resources.DataloggerConfiguration })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    bool imported;
                    try
                    {
                        imported = this.data.Import(dialog.FileName);
                    }
                    catch (InvalidOperationException)
                    {
                        imported = false;
                    }

                    if (!imported)
                    {
                        MessageBox.Show(this, Resources.ErrorDataloggerConfigurationImport, Resources.DataloggerConfigurationErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    this.data.Initialise(this.Device);
                    this.ShowProperties();
                }
            }
        }
    }
}
