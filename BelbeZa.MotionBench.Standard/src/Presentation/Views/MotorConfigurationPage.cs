using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Presentation.Views.MotorConfiguration;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The motor library (the .amm files of the motors folder) beside the motor parameters of the
    /// selected motor. Choosing a motor whose parameters differ from the drive's asks, through the
    /// sync-conflict dialog, how to bring the two together; New adds a custom motor, Apply saves the
    /// edited motor and writes it to the drive.
    /// </summary>
    public class MotorConfigurationPage : Page
    {
        private readonly ListBox listMotors;
        private readonly PropertyGrid propertyGrid;
        private readonly ToolStripButton buttonApply;
        private IRepository<Motor> repository;
        private List<Parameter> driveParameters;
        private bool selecting;

        public MotorConfigurationPage()
        {
            this.listMotors = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            this.listMotors.SelectedIndexChanged += this.ListMotors_SelectedIndexChanged;

            this.buttonApply = new ToolStripButton("Apply", Resources.driveSave32, (s, e) => this.ApplyMotor());
            ToolStrip toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
            toolStrip.Items.Add(new ToolStripLabel(Resources.LabelMotorLibrary));
            toolStrip.Items.Add(new ToolStripButton("New", Resources.add15, (s, e) => this.NewMotor()));
            toolStrip.Items.Add(this.buttonApply);

            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Categorized };

            SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            splitContainer.Panel1.Controls.Add(this.listMotors);
            splitContainer.Panel2.Controls.Add(this.propertyGrid);
            this.Controls.Add(splitContainer);
            this.Controls.Add(toolStrip);
            this.Size = new Size(800, 600);
            splitContainer.SplitterDistance = 250;
        }

        public Motor SelectedMotor
        {
            get { return this.listMotors.SelectedItem as Motor; }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.repository = new MotorFileRepository();
            this.repository.GetAll();
            this.ReadDrive();
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            this.ShowLibrary(this.repository.GetAll().FirstOrDefault(this.MatchesDrive));

            // A drive whose motor is not in the library may have it imported.
            if (this.SelectedMotor == null && this.driveParameters != null &&
                MessageBox.Show(this, Resources.QuestionImportMotorText, Resources.QuestionImportMotorTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.ImportMotor();
            }
        }

        private void ListMotors_SelectedIndexChanged(object sender, EventArgs e)
        {
            Motor motor = this.SelectedMotor;
            this.ShowMotor(motor);

            if (!this.selecting && motor != null && this.driveParameters != null && !this.MatchesDrive(motor))
            {
                this.ResolveConflict(motor);
            }
        }

        /// <summary>
        /// Yes writes the motor to the drive, Retry takes the drive's values into the (custom)
        /// motor, No imports the drive's values as a new motor; Cancel leaves both.
        /// </summary>
        private void ResolveConflict(Motor motor)
        {
            using (SyncConflictDialog dialog = new SyncConflictDialog(motor.Name) { EnableDeviceToLibrary = !motor.ReadOnly })
            {
                switch (dialog.ShowDialog(this))
                {
                    case DialogResult.Yes:
                        this.WriteMotor(motor);
                        break;
                    case DialogResult.Retry:
                        foreach (Parameter parameter in motor.Parameters)
                        {
                            parameter.Value = this.driveParameters.Single(x => x.Equals(parameter)).Value;
                        }

                        motor.CheckMotorType();
                        this.repository.Update(motor);
                        this.repository.SaveChanges();
                        this.ShowMotor(motor);
                        break;
                    case DialogResult.No:
                        this.ImportMotor();
                        break;
                }
            }
        }

        private void NewMotor()
        {
            Motor motor = Motor.CreateMotor(MotorType.RotaryMotor);
            motor.Name = this.repository.GetAll().Select(x => x.Name).GenerateUnique("Custom motor ", 1, false, true);
            motor.Image = Resources.custom_motor;
            this.AddMotor(motor);
        }

        private void ImportMotor()
        {
            Motor motor = new Motor
            {
                Name = this.repository.GetAll().Select(x => x.Name).GenerateUnique("Custom motor ", 1, false, true),
                Parameters = this.driveParameters.Select(x => (Parameter)new CategorizedParameter(x.Name, ((CategorizedParameter)x).Category, x.Index) { Value = x.Value }).ToList(),
                Image = Resources.custom_motor,
            };
            motor.CheckMotorType();
            this.AddMotor(motor);
        }

        private void AddMotor(Motor motor)
        {
            this.repository.Add(motor);
            this.repository.SaveChanges();
            this.ShowLibrary(motor);
        }

        /// <summary>
        /// Saves the edits of a custom motor to the library and writes the motor to the drive.
        /// </summary>
        private void ApplyMotor()
        {
            Motor motor = this.SelectedMotor;
            if (motor == null)
            {
                MessageBox.Show(this, Resources.LabelPleaseSelectMotor, Resources.MotorConfigurationPageName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!motor.ReadOnly)
            {
                motor.CheckMotorType();
                this.repository.Update(motor);
                this.repository.SaveChanges();
            }

            this.WriteMotor(motor);
        }

        private void WriteMotor(Motor motor)
        {
            bool written;
            using (IParameterWriter writer = this.Drive.CreateWriter())
            {
                written = writer.TryWrite(motor.Parameters);
            }

            this.ReadDrive();
            if (!written)
            {
                MessageBox.Show(this, Resources.ErrorCommunicationFailedText, Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the drive's values of the motor parameters; null when the drive lacks some.
        /// </summary>
        private void ReadDrive()
        {
            List<Parameter> parameters = Motor.CreateMotor(MotorType.RotaryMotor).Parameters;
            using (IParameterReader reader = this.Drive.CreateReader())
            {
                this.driveParameters = parameters.All(x => this.Drive.ParameterExists(x.Name)) && reader.Read(parameters) ? parameters : null;
            }
        }

        private bool MatchesDrive(Motor motor)
        {
            return this.driveParameters != null && motor.Parameters != null &&
                this.driveParameters.All(x => motor.Parameters.Any(y => y.Equals(x) && SameValue(x.Value, y.Value)));
        }

        /// <summary>
        /// Numbers are equal within the drive's rounding; other values by Equals.
        /// </summary>
        private static bool SameValue(object driveValue, object motorValue)
        {
            if (driveValue is double && motorValue is double)
            {
                double a = (double)driveValue, b = (double)motorValue;
                return Math.Abs(a - b) <= 1e-9 + 1e-6 * Math.Abs(b);
            }

            return Equals(driveValue, motorValue);
        }

        private void ShowLibrary(Motor selected)
        {
            this.selecting = true;
            try
            {
                this.listMotors.Items.Clear();
                this.listMotors.Items.AddRange(this.repository.GetAll().OrderBy(x => x.Name).ToArray());
                this.listMotors.SelectedItem = selected;
                this.ShowMotor(selected);
            }
            finally
            {
                this.selecting = false;
            }
        }

        /// <summary>
        /// One property per motor parameter, read-only for a library motor; an edit changes the
        /// motor's parameter.
        /// </summary>
        private void ShowMotor(Motor motor)
        {
            if (motor == null)
            {
                this.propertyGrid.SelectedObject = null;
                return;
            }

            DynamicPropertyCollection properties = new DynamicPropertyCollection();
            foreach (Parameter parameter in motor.Parameters)
            {
                Parameter motorParameter = parameter;
                CategorizedParameter categorized = parameter as CategorizedParameter;
                DeviceParameter deviceParameter = this.Drive.ParameterExists(parameter.Name) ? new DeviceParameter(new Parameter(parameter.Name, parameter.Index), this.Drive) : null;
                string displayName = deviceParameter == null ? parameter.UniqueName
                    : string.IsNullOrEmpty(deviceParameter.Units) ? deviceParameter.DisplayName : string.Format("{0} [{1}]", deviceParameter.DisplayName, deviceParameter.Units);

                DynamicPropertyDescriptor property = new DynamicPropertyDescriptor(
                    parameter.UniqueName,
                    parameter.Value != null ? parameter.Value.GetType() : typeof(double),
                    parameter.Value,
                    new CategoryAttribute(categorized != null ? categorized.Category : Resources.LabelMotorType),
                    new DisplayNameAttribute(displayName),
                    new ReadOnlyAttribute(motor.ReadOnly));
                property.AddValueChanged(properties, (s, e) => motorParameter.Value = property.GetValue(s));
                properties.Add(property);
            }

            this.propertyGrid.SelectedObject = properties;
        }
    }
}
