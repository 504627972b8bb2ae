/*
 * Shows a drive's SoE scaling settings in a PropertyGrid and sends them back to the drive on
 * request. OnLoad, which may run on a worker, takes the page's Device as a Drive, creates
 * scalingData, subscribes to drive and data events, and builds the grid through
 * InitPropertiesGrid, which reads the device into scalingData before adding entries.
 * RefreshControls then moves to the UI thread and UpdateScalingType decides which factor, exponent
 * and rotary entries are visible. A grid edit writes the new value into scalingData through a
 * per-entry handler; a scaling type edit rebuilds the whole grid instead. Drive events and
 * OnActivated call Refresh to recompute which controls are enabled, and OnClosing unhooks the
 * events, stops measurements and disposes the grid. OnLoad must run before Refresh, the handlers
 * or OnClosing, because they use drive and scalingData as OnLoad leaves them.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using LORREVEX.RT;
using Slf;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Domain;
#endregion

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Settings page that edits the drive's scaling through a PropertyGrid bound to a
    /// DynamicPropertyCollection. The grid only shows factor and exponent entries that apply to the
    /// chosen scaling type and methods. The apply controls require write access other than ReadOnly
    /// and a disabled drive.
    /// </summary>
    public class SoEScalingPage : Page
    {
        #region Fields
        /// <summary>
        /// This is the grid's selected object for the page's lifetime. InitPropertiesGrid clears
        /// and refills this same instance rather than replacing it, so the binding made in the
        /// constructor stays valid.
        /// </summary>
        private DynamicPropertyCollection scalingProperties = new DynamicPropertyCollection();
        /// <summary>
        /// Set once in OnLoad from Device. Refresh reads its WriteAccess and IsEnabled without a
        /// null check, so any path into Refresh requires OnLoad to have run first.
        /// </summary>
        private Drive drive;
        /// <summary>
        /// Holds the scaling type, the four methods and the parameter list that the grid shows. The
        /// grid handlers write into it and applyScaling_Click asks it to apply. OnClosing unhooks
        /// it without a null check, so closing also relies on OnLoad having created it.
        /// </summary>
        private SoEScalingData scalingData;

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private PanelEx panelEx1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.LinkLabel linkLabelPositionSaling;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBoxPositionScaling;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.LinkLabel linkLabelVelocityScaling;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pictureBoxVelocityScaling;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.LinkLabel linkLabelAccelerationScaling;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBoxAccelerationScaling;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructors
        public SoEScalingPage()
        {
            // InitializeComponent must come first, because it creates propertyGrid1, which the
            // next line assigns.
            InitializeComponent();
            // The collection is still empty here. The grid sees the entries that OnLoad adds later
            // because the instance stays the same.
            propertyGrid1.SelectedObject = scalingProperties;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This hides Control.Refresh with new, so a call through a Control or Page reference
        /// reaches only the base version and skips the enable logic below.
        /// </summary>
        public new void Refresh()
        {
            // Panel1MinSize is 300, so the grid is normally at least 300 wide and the distance
            // stays at or above 150. With the designer width of 458 the distance is 308.
            var splitterDistance = propertyGrid1.Width - 150;
            propertyGrid1.MoveSplitterTo(splitterDistance);

            // Grid editing needs only write access. The apply controls below also require the
            // drive to be disabled.
            if (drive.WriteAccess != DriveWriteAccess.None)
            {
                propertyGrid1.Enabled = true;
            }
            else
            {
                propertyGrid1.Enabled = false;
            }

            // For example, with write access other than None and the drive enabled, the grid is
            // editable but all six apply controls are disabled. With WriteAccess None, both the
            // grid and the apply controls are disabled, whatever IsEnabled is.
            var enabled = (drive.WriteAccess != DriveWriteAccess.None && !drive.IsEnabled);
            linkLabelPositionSaling.Enabled = enabled;
            pictureBoxPositionScaling.Enabled = enabled;
            linkLabelVelocityScaling.Enabled = enabled;
            pictureBoxVelocityScaling.Enabled = enabled;
            linkLabelAccelerationScaling.Enabled = enabled;
            pictureBoxAccelerationScaling.Enabled = enabled;

            // Repaints the grid so the new Enabled state shows at once.
            propertyGrid1.Refresh();
            // Calls the Refresh that this method hides, so the page itself is still redrawn after
            // the enable logic.
            base.Refresh();
        }

        #region Page Overrides

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The DoWorkEventArgs parameter means this may run on a worker thread, which is why
            // RefreshControls marshals to the UI thread.
            base.OnLoad(worker, e);
            // Device must be a Drive; otherwise drive is null and the subscription on the next
            // line throws.
            drive = Device as Drive;
            // A new instance on every load. Its values stay at their defaults until
            // InitPropertiesGrid calls Initialise with the device.
            scalingData = new SoEScalingData();
            // Both drive subscriptions are removed in OnClosing. The handlers marshal to the UI
            // thread, so the drive may raise these events from any thread.
            drive.PropertyChanged += OnDevicePropertyChanged;
            drive.WriteAccessChanged += OnDriveWriteAccessChanged;
            // Any change to scalingData re-runs the visibility rules, including changes made by
            // the method handlers.
            scalingData.PropertyChanged += scalingData_PropertyChanged;
    
            // Runs on whatever thread called OnLoad. Only the last step, RefreshControls, switches
            // to the UI thread.
            InitPropertiesGrid();
        }

        /// <summary>
        /// The property name is ignored, so any change to scalingData reruns the whole visibility
        /// pass, not only the part for the changed property.
        /// </summary>
        void scalingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateScalingType();
        }

        /// <summary>
        /// Unhooks the drive events so the drive no longer calls into this page. Then it stops the
        /// measurement started in OnActivated.
        /// </summary>
        protected override void OnClosing(object sender, EventArgs e)
        {
            // The base closing logic runs before this page releases anything of its own.
            base.OnClosing(sender, e);
            if (drive != null)
            {
                drive.PropertyChanged -= OnDevicePropertyChanged;
                drive.WriteAccessChanged -= OnDriveWriteAccessChanged;
            }
            scalingData.PropertyChanged -= scalingData_PropertyChanged;

            // Pairs with MeasurementService.Start in OnActivated, but is called on every close,
            // whether or not Start ran or succeeded.
            MeasurementService.Stop();

            // The drive handlers were removed above, so later IsEnabled or WriteAccess changes no
            // longer call Refresh, which uses this grid.
            propertyGrid1.Dispose();
        }

        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties affect the enable state. BeginInvoke posts the refresh to
            // the UI thread without blocking the thread that raised the event.
            if (e.PropertyName == "IsEnabled" || e.PropertyName == "HasError")
            {
                // Refresh reads IsEnabled when it runs on the UI thread, which can be later than
                // the event, so it uses the value current at that time.
                BeginInvoke((Action)Refresh);
            }
        }

        private void OnDriveWriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            // Invoke is synchronous, so the raising thread waits until the UI thread has
            // re-entered this handler and refreshed.
            if (InvokeRequired)
            {
                // Passes the same sender and e to this handler on the UI thread, where
                // InvokeRequired is false and the else branch refreshes.
                Invoke(new EventHandler<DriveWriteAccessChangeEventArgs>(OnDriveWriteAccessChanged), sender, e);
            }
            else
            {
                Refresh();
            }
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            // Refresh runs before Start so the controls match the drive state even if starting
            // measurements fails.
            this.Refresh();

            try
            {
                // Only LORREVEX_RTException is caught below. Any other exception from Start leaves
                // OnActivated.
                MeasurementService.Start();
            }
            catch (LORREVEX_RTException ex)
            {
                // Only the message is logged and activation continues, so the page stays usable
                // with the controls that Refresh has already set.
                LoggerService.GetLogger().Error("Drive error while activating SoE scaling page: "
                                                                       + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Full rebuild: reload scalingData from the device, add the type and four method entries
        /// with their change handlers, add the device parameters, then reset visibility.
        /// </summary>
        private void InitPropertiesGrid()
        {
            // Removes every entry, including the device parameter descriptors, so each rebuild
            // adds all of them again from scalingData.ScalingParameters.
            scalingProperties.Clear();

            // This must run before the entries are added, because their initial values and
            // DefaultValueAttribute come from scalingData.
            scalingData.Initialise(Device);

            // The default is the value just read, so the grid shows a loaded value as unchanged
            // and an edited value as changed.
            scalingProperties.Add(Properties.Resources.ScalingTypeLabel, typeof(SoEScalingTypes),
                                  scalingData.ScalingType, new CategoryAttribute(Properties.Resources.ScalingTypeLabel),
                                  new TypeConverterAttribute(typeof(EnumToStringConverter)),
                                  new DefaultValueAttribute(scalingData.ScalingType));
            // The handler fires when the grid writes a new value into this entry. Entries are
            // keyed by their resource label, so that label must not equal another entry's label or
            // a device parameter name.
            scalingProperties[Properties.Resources.ScalingTypeLabel].AddValueChanged(scalingProperties,
                                                                                        OnScalingTypeChanged);

            // Same shape as the type entry. Each method entry sits in its own category, so the
            // grid groups it with the factor and exponent it controls.
            scalingProperties.Add(Properties.Resources.PositionScalingMethodLabel, typeof(SoEScalingMethods),
                                  scalingData.PositionScalingMethod,
                                  new CategoryAttribute(Properties.Resources.PositionScalingSettings),
                                  new TypeConverterAttribute(typeof(EnumToStringConverter)),
                                  new DefaultValueAttribute(scalingData.PositionScalingMethod));
            scalingProperties[Properties.Resources.PositionScalingMethodLabel].AddValueChanged(scalingProperties,
                                                                                        OnPositionScalingMethodChanged);

            scalingProperties.Add(Properties.Resources.VelocityScalingMethodLabel, typeof(SoEScalingMethods),
                                  scalingData.VelocityScalingMethod,
                                  new CategoryAttribute(Properties.Resources.VelocityScalingSettings),
                                  new TypeConverterAttribute(typeof(EnumToStringConverter)),
                                  new DefaultValueAttribute(scalingData.VelocityScalingMethod));
            scalingProperties[Properties.Resources.VelocityScalingMethodLabel].AddValueChanged(scalingProperties,
                                                                                        OnVelocityScalingMethodChanged);

             scalingProperties.Add(Properties.Resources.AccelerationScalingMethodLabel, typeof(SoEScalingMethods),
                                   scalingData.AccelerationScalingMethod,
                                   new CategoryAttribute(Properties.Resources.AccelerationScalingSettings),
                                   new TypeConverterAttribute(typeof(EnumToStringConverter)),
                                   new DefaultValueAttribute(scalingData.AccelerationScalingMethod));
             scalingProperties[Properties.Resources.AccelerationScalingMethodLabel].AddValueChanged(scalingProperties,
                                                                                         OnAccelerationScalingMethodChanged);

             // The category and display name set here are provisional. UpdateScalingType replaces
             // them according to the scaling type.
             scalingProperties.Add(Properties.Resources.TorqueScalingMethodLabel, typeof(SoEScalingMethods),
                                   scalingData.TorqueScalingMethod,
                                   new CategoryAttribute(scalingData.GetCategoryName()),
                                   new TypeConverterAttribute(typeof(EnumToStringConverter)),
                                   new DefaultValueAttribute(scalingData.TorqueScalingMethod),
                                   new DisplayNameAttribute(Properties.Resources.ScalingMethodLabel));

             // The torque entry is the only one whose category and display name change after
             // creation, through UpdateScalingType.
             scalingProperties[Properties.Resources.TorqueScalingMethodLabel].AddValueChanged(scalingProperties,
                                                                                        OnTorqueScalingMethodChanged);

             
            // UpdateScalingType looks these entries up by their parameter names, so
            // ScalingParameters must contain every name it uses.
            scalingProperties.AddRange(
                scalingData.ScalingParameters
                    .Select(x => new DeviceParameterDescriptor(Device, x, x.Category))
                    .ToArray());
         
            // The names include the device parameters just added, so the loop below covers both
            // the fixed entries and the parameter descriptors.
            var propertyNames = scalingProperties.GetPropertyNames();

            // Every entry except "IsDirty" is marked browsable first. UpdateScalingType then hides
            // the ones that don't apply.
            foreach (var name in propertyNames)
            {
                if (name.Equals("IsDirty"))
                {
                    continue;
                }
                scalingProperties[name].Attributes.Add(new BrowsableAttribute(true), true);
            }

            // Last step, so the visibility pass sees a fully built collection and the scalingData
            // values just read.
            RefreshControls();
        }

        /// <summary>
        /// Marshals to the UI thread because it can be reached from OnLoad's worker.
        /// </summary>
        private void RefreshControls()
        {
            // Invoke is synchronous, so when this is reached from OnLoad's worker, the worker
            // waits until the visibility pass and repaint have finished.
            if (InvokeRequired)
            {
                // The lambda calls this method again on the UI thread, where it takes the else
                // branch.
                Invoke((MethodInvoker)(() => RefreshControls()));
            }
           
            else
            {
                // Visibility is set before the grid repaints, so the repaint shows the final set
                // of entries.
                UpdateScalingType();

                propertyGrid1.Refresh();

                scalingProperties.Refresh();
            }
        }

        /// <summary>
        /// The visibility update happens through scalingData_PropertyChanged, not here.
        /// </summary>
        private void OnPositionScalingMethodChanged(object sender, EventArgs e)
        {
            // sender is scalingProperties, the component registered with AddValueChanged.
            var scalingType = (SoEScalingMethods)scalingProperties[Properties.Resources.PositionScalingMethodLabel].GetValue(sender);

            // The cast relies on the entry having been added with type SoEScalingMethods in
            // InitPropertiesGrid.
            scalingData.PositionScalingMethod = scalingType;
           
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Same steps as the position handler, for the velocity method entry.
        /// </summary>
        private void OnVelocityScalingMethodChanged(object sender, EventArgs e)
        {
            var scalingType = (SoEScalingMethods)scalingProperties[Properties.Resources.VelocityScalingMethodLabel].GetValue(sender);

            scalingData.VelocityScalingMethod = scalingType;
           
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Same steps as the position handler, for the acceleration method entry.
        /// </summary>
        private void OnAccelerationScalingMethodChanged(object sender, EventArgs e)
        {
            var scalingType = (SoEScalingMethods)scalingProperties[Properties.Resources.AccelerationScalingMethodLabel].GetValue(sender);

            scalingData.AccelerationScalingMethod = scalingType;
           
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Same steps as the position handler, for the torque method entry, whose display name
        /// reads force or torque depending on the scaling type.
        /// </summary>
        private void OnTorqueScalingMethodChanged(object sender, EventArgs e)
        {
            var scalingType = (SoEScalingMethods)scalingProperties[Properties.Resources.TorqueScalingMethodLabel].GetValue(sender);

            scalingData.TorqueScalingMethod = scalingType;
           
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Rebuilds the entries, then recomputes the enable state through Refresh.
        /// </summary>
        private void UpdatePropertyGrid()
        {
            InitPropertiesGrid();
            UpdateScalingType();
            // Refresh uses drive, so UpdatePropertyGrid, like the type handler and
            // applyScaling_Click that call it, is only valid after OnLoad.
            Refresh();
        }

        /// <summary>
        /// Unlike the method handlers, a type change rebuilds the whole grid.
        /// </summary>
        private void OnScalingTypeChanged(object sender, EventArgs e)
        {
            // The new type is stored in scalingData before the rebuild. The rebuild clears
            // scalingProperties, so this entry's descriptor is replaced by a new one with fresh
            // value-changed handlers.
            scalingData.ScalingType = (SoEScalingTypes)scalingProperties[Properties.Resources.ScalingTypeLabel].GetValue(sender);

            UpdatePropertyGrid();
        }

        /// <summary>
        /// Linear shows the linear position factor and exponent and labels the torque method as
        /// force. Rotary shows rotary resolution and modulo and labels it as torque. Each
        /// factor/exponent pair is shown only when its method is ParameterScaling. Any other type
        /// value leaves visibility unchanged.
        /// </summary>
        private void UpdateScalingType()
        {
            switch (scalingData.ScalingType)
            {
                case SoEScalingTypes.Linear:
                    // The category and display name are set on every pass, so they follow the
                    // current type after a switch between Linear and Rotary.
                    scalingProperties[Properties.Resources.TorqueScalingMethodLabel].Attributes.Add(
                        new CategoryAttribute(scalingData.GetCategoryName()), true);
                    scalingProperties[Properties.Resources.TorqueScalingMethodLabel].Attributes.Add(
                        new DisplayNameAttribute(Properties.Resources.ForceLabel + " " + Properties.Resources.ScalingMethodLabel),
                        true);

                    // For example, Linear with position ParameterScaling and velocity on another
                    // method shows LinFactor and LinExp but hides the velocity pair.
                    bool isParameterScaling =
                        scalingData.PositionScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Position_LinFactor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Position_LinExp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.VelocityScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Velocity_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Velocity_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.AccelerationScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Acceleration_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Acceleration_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.TorqueScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Torque_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Torque_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    // Under Linear these two are always hidden, whatever the position method.
                    scalingProperties["ECSOESC__u32Scale_Position_RotResolution"].Attributes.Add(
                      new BrowsableAttribute(false), true);
                    scalingProperties["JCMOD__s32ModuloValue"].Attributes.Add(
                         new BrowsableAttribute(false), true);

                    break;
                // Rotary mirrors Linear for velocity, acceleration and torque. It differs only in
                // which position entries can appear and in the torque label.
                case SoEScalingTypes.Rotary:
                    scalingProperties[Properties.Resources.TorqueScalingMethodLabel].Attributes.Add(
                        new CategoryAttribute(scalingData.GetCategoryName()), true);
                    scalingProperties[Properties.Resources.TorqueScalingMethodLabel].Attributes.Add(
                        new DisplayNameAttribute(Properties.Resources.TorqueLabel + " " + Properties.Resources.ScalingMethodLabel),
                        true);

                    // Under Rotary the linear position pair is always hidden.
                    scalingProperties["ECSOESC__u16Scale_Position_LinFactor"].Attributes.Add(
                        new BrowsableAttribute(false), true);
                    scalingProperties["ECSOESC__s16Scale_Position_LinExp"].Attributes.Add(
                        new BrowsableAttribute(false), true);

                    // For example, Rotary with the position method ParameterScaling shows
                    // RotResolution and the modulo value. With any other position method both are
                    // hidden, and the linear position pair is hidden in either case.
                    isParameterScaling = scalingData.PositionScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u32Scale_Position_RotResolution"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["JCMOD__s32ModuloValue"].Attributes.Add(
                     new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.VelocityScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Velocity_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Velocity_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.AccelerationScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Acceleration_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Acceleration_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    isParameterScaling = scalingData.TorqueScalingMethod == SoEScalingMethods.ParameterScaling;
                    scalingProperties["ECSOESC__u16Scale_Torque_Factor"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);
                    scalingProperties["ECSOESC__s16Scale_Torque_Exp"].Attributes.Add(
                        new BrowsableAttribute(isParameterScaling), true);

                    break;
            }
            // Runs for every type, including values without a case, so the grid always repaints
            // after a pass.
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Wired only to the acceleration link and picture box. The position and velocity panels
        /// start hidden and have no click handler.
        /// </summary>
        private void applyScaling_Click(object sender, EventArgs e)
        {
            // A false result brings up the error box. Either way the code then continues to the
            // rebuild below.
            if (!scalingData.ApplyScaling())
            {
                // The message box is modal, so the rebuild below starts only after the user closes
                // it.
                MessageBox.Show(Properties.Resources.ScalingErrorMessage,
                     Properties.Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            // Runs whether or not ApplyScaling succeeded, so the grid reflects the drive after the
            // attempt.
            UpdatePropertyGrid();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Only the components container and the base are released here. propertyGrid1 is disposed
        /// earlier, in OnClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a split view. The left panel is fixed with a 300-pixel minimum and holds the
        /// categorized grid without its toolbar. The right side holds a top-down flow of three
        /// apply panels, each an icon beside a link and a caption. The toolTipDisabled tooltips
        /// give the write-access and disabled-drive conditions that Refresh enforces.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panelEx1 = new PanelEx();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabelPositionSaling = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBoxPositionScaling = new System.Windows.Forms.PictureBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabelVelocityScaling = new System.Windows.Forms.LinkLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBoxVelocityScaling = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.linkLabelAccelerationScaling = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxAccelerationScaling = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPositionScaling)).BeginInit();
            this.panel4.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVelocityScaling)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccelerationScaling)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.splitContainer1.Panel1MinSize = 300;
            this.splitContainer1.Panel2.Controls.Add(this.panelEx1);
            this.splitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.splitContainer1.Size = new System.Drawing.Size(783, 650);
            this.splitContainer1.SplitterDistance = 458;
            this.splitContainer1.TabIndex = 0;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 3);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(458, 647);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // panelEx1
            // 
            this.panelEx1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.panelEx1.BorderWidth = 1;
            this.panelEx1.Controls.Add(this.flowLayoutPanel1);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 3);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new System.Windows.Forms.Padding(3);
            this.panelEx1.Size = new System.Drawing.Size(321, 647);
            this.panelEx1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Controls.Add(this.panel4);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(24, 24, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(315, 641);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel3.Controls.Add(this.flowLayoutPanel4);
            this.panel3.Controls.Add(this.pictureBoxPositionScaling);
            this.panel3.Location = new System.Drawing.Point(27, 27);
            this.panel3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(312, 47);
            this.panel3.TabIndex = 15;
            this.panel3.Visible = false;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel4.Controls.Add(this.linkLabelPositionSaling);
            this.flowLayoutPanel4.Controls.Add(this.label4);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(32, 0);
            this.flowLayoutPanel4.MaximumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel4.MinimumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
            this.flowLayoutPanel4.Size = new System.Drawing.Size(280, 47);
            this.flowLayoutPanel4.TabIndex = 8;
            // 
            // linkLabelPositionSaling
            // 
            this.linkLabelPositionSaling.AutoSize = true;
            this.linkLabelPositionSaling.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelPositionSaling.Location = new System.Drawing.Point(9, 3);
            this.linkLabelPositionSaling.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.linkLabelPositionSaling.Name = "linkLabelPositionSaling";
            this.linkLabelPositionSaling.Size = new System.Drawing.Size(111, 13);
            this.linkLabelPositionSaling.TabIndex = 0;
            this.linkLabelPositionSaling.TabStop = true;
            this.linkLabelPositionSaling.Text = "Apply Position Scaling";
            this.toolTipDisabled.SetToolTip(this.linkLabelPositionSaling, "The Drive must be disabled and write access other than Read-Only is required to perform this operation.");
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(214, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Trigger a position scaling update calculation";
            // 
            // pictureBoxPositionScaling
            // 
            this.pictureBoxPositionScaling.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxPositionScaling.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxPositionScaling.Image = Properties.Resources.applyPosition;
            this.pictureBoxPositionScaling.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxPositionScaling.MinimumSize = new System.Drawing.Size(32, 32);
            this.pictureBoxPositionScaling.Name = "pictureBoxPositionScaling";
            this.pictureBoxPositionScaling.Size = new System.Drawing.Size(32, 47);
            this.pictureBoxPositionScaling.TabIndex = 7;
            this.pictureBoxPositionScaling.TabStop = false;
            this.toolTipDisabled.SetToolTip(this.pictureBoxPositionScaling, "Write access other than Read-Only is required to perform this operation.");
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel4.Controls.Add(this.flowLayoutPanel5);
            this.panel4.Controls.Add(this.pictureBoxVelocityScaling);
            this.panel4.Location = new System.Drawing.Point(27, 83);
            this.panel4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(312, 47);
            this.panel4.TabIndex = 16;
            this.panel4.Visible = false;
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.AutoSize = true;
            this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel5.Controls.Add(this.linkLabelVelocityScaling);
            this.flowLayoutPanel5.Controls.Add(this.label5);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(32, 0);
            this.flowLayoutPanel5.MaximumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel5.MinimumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
            this.flowLayoutPanel5.Size = new System.Drawing.Size(280, 47);
            this.flowLayoutPanel5.TabIndex = 8;
            // 
            // linkLabelVelocityScaling
            // 
            this.linkLabelVelocityScaling.AutoSize = true;
            this.linkLabelVelocityScaling.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelVelocityScaling.Location = new System.Drawing.Point(9, 3);
            this.linkLabelVelocityScaling.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.linkLabelVelocityScaling.Name = "linkLabelVelocityScaling";
            this.linkLabelVelocityScaling.Size = new System.Drawing.Size(117, 13);
            this.linkLabelVelocityScaling.TabIndex = 0;
            this.linkLabelVelocityScaling.TabStop = true;
            this.linkLabelVelocityScaling.Text = "Apply Veleocity Scaling";
            this.toolTipDisabled.SetToolTip(this.linkLabelVelocityScaling, "The Drive must be disabled and write access other than Read-Only is required to perform this operation.");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(214, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Trigger a velocity scaling update calculation";
            // 
            // pictureBoxVelocityScaling
            // 
            this.pictureBoxVelocityScaling.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxVelocityScaling.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxVelocityScaling.Image = Properties.Resources.applyVelocity;
            this.pictureBoxVelocityScaling.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxVelocityScaling.MinimumSize = new System.Drawing.Size(32, 32);
            this.pictureBoxVelocityScaling.Name = "pictureBoxVelocityScaling";
            this.pictureBoxVelocityScaling.Size = new System.Drawing.Size(32, 47);
            this.pictureBoxVelocityScaling.TabIndex = 7;
            this.pictureBoxVelocityScaling.TabStop = false;
            this.toolTipDisabled.SetToolTip(this.pictureBoxVelocityScaling, "Write access other than Read-Only is required to perform this operation.");
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.flowLayoutPanel2);
            this.panel1.Controls.Add(this.pictureBoxAccelerationScaling);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(27, 139);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(312, 47);
            this.panel1.TabIndex = 13;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.linkLabelAccelerationScaling);
            this.flowLayoutPanel2.Controls.Add(this.label1);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(32, 0);
            this.flowLayoutPanel2.MaximumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel2.MinimumSize = new System.Drawing.Size(280, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
            this.flowLayoutPanel2.Size = new System.Drawing.Size(280, 47);
            this.flowLayoutPanel2.TabIndex = 8;
            // 
            // linkLabelAccelerationScaling
            // 
            this.linkLabelAccelerationScaling.AutoSize = true;
            this.linkLabelAccelerationScaling.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelAccelerationScaling.Location = new System.Drawing.Point(9, 3);
            this.linkLabelAccelerationScaling.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.linkLabelAccelerationScaling.Name = "linkLabelAccelerationScaling";
            this.linkLabelAccelerationScaling.Size = new System.Drawing.Size(71, 13);
            this.linkLabelAccelerationScaling.TabIndex = 0;
            this.linkLabelAccelerationScaling.TabStop = true;
            this.linkLabelAccelerationScaling.Text = "Apply Scaling";
            this.toolTipDisabled.SetToolTip(this.linkLabelAccelerationScaling, "The Drive must be disabled and write access other than Read-Only is required to perform this operation.");
            this.linkLabelAccelerationScaling.Click += new System.EventHandler(this.applyScaling_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Trigger to update scaling calculation";
            // 
            // pictureBoxAccelerationScaling
            // 
            this.pictureBoxAccelerationScaling.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxAccelerationScaling.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxAccelerationScaling.Image = Properties.Resources.applyAcceleration;
            this.pictureBoxAccelerationScaling.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxAccelerationScaling.MinimumSize = new System.Drawing.Size(32, 32);
            this.pictureBoxAccelerationScaling.Name = "pictureBoxAccelerationScaling";
            this.pictureBoxAccelerationScaling.Size = new System.Drawing.Size(32, 47);
            this.pictureBoxAccelerationScaling.TabIndex = 7;
            this.pictureBoxAccelerationScaling.TabStop = false;
            this.toolTipDisabled.SetToolTip(this.pictureBoxAccelerationScaling, "Write access other than Read-Only is required to perform this operation.");
            this.pictureBoxAccelerationScaling.Click += new System.EventHandler(this.applyScaling_Click);
            // 
            // SoEScalingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SoEScalingPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPositionScaling)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVelocityScaling)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAccelerationScaling)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
