/*
 * Shows a drive's identity in a categorized property grid and draws a product picture of the
 * device over a faded, magnified copy of the same picture. OnLoad, which requires the device to be
 * a Drive, fills the shared property collection with read-only identity entries, adds editable
 * vendor-specific and mode entries for the vendor id it handles specially, and starts
 * seven-segment display monitoring when the drive has that parameter. Edits in the grid flow back
 * through the ValueChanged handlers, which rename the device or write the mode control word.
 * Activation, resizing and write-access changes all redraw, and OnClosing detaches the
 * write-access handler and disposes the display monitor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Models;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using Slf;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;
using BelbeZa.MotionBench.Standard.Properties;
using BelbeZa.MotionBench.Standard.Presentation.Controls;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class DeviceOverviewPage : Page
    {
        /// <summary>
        /// Set in OnLoad from Device; Refresh and DriveMode_ValueChanged dereference it, so both
        /// need OnLoad to have run first.
        /// </summary>
        private Drive drive;
        /// <summary>
        /// Lazily loaded device picture from resources, kept for the page's lifetime once found;
        /// stays null when no resource matches.
        /// </summary>
        Image foregroundImage;
        /// <summary>
        /// Cached faded background sized to panel2; rebuilt only when the panel size changes or a
        /// picture first becomes available.
        /// </summary>
        Image backgroundImage;
        /// <summary>
        /// Created only when the drive exposes the display parameter; null otherwise, which
        /// OnClosing checks before disposing.
        /// </summary>
        SevenSegmentData sevenSegmentData;
        /// <summary>
        /// Holds the standalone flag read from the control word at load; DriveMode_ValueChanged
        /// reads the grid rather than this field.
        /// </summary>
        private bool standaloneMode = false;
        /// <summary>
        /// Bound to the grid in the constructor, so entries added later in OnLoad appear without
        /// rebinding.
        /// </summary>
        private DynamicPropertyCollection properties = new DynamicPropertyCollection();

        public DeviceOverviewPage()
        {
            InitializeComponent();

            /// Setup the property editor
            this.propertyGrid1.SelectedObject = this.properties;
        }

        /// <summary>
        /// Refresh the contents of the page
        /// </summary>
        new public void Refresh( )
        {
            // With no write access the whole grid is disabled, which blocks edits to the editable
            // entries as well as the read-only ones.
            this.propertyGrid1.Enabled = this.drive.WriteAccess != DriveWriteAccess.None; 
            this.propertyGrid1.Refresh();
            // Hides Control.Refresh with new, so callers holding a plain Control reference skip
            // the grid and picture update.
            this.DrawDevice();

            base.Refresh();
        }

        public void DrawDevice()
        {
            try
            {
                // Guards against being called by OnSizeChanged during InitializeComponent, before
                // the designer fields exist.
                if (this.pictureBox1 == null || this.panel2 == null)
                    return;

                // Offline or missing devices clear both images in the else branch instead of
                // showing a stale picture.
                if ((this.Device != null) && (this.Device.IsOnline))
                {
                    /// lazy load on demand
                    if (this.foregroundImage == null)
                    {
                        // device_1285_30008 
                        // device_1285_30003
                        // device_1285_3232238370

                        String strDeviceResourceName = String.Format("device_{0}_{1}", this.Device.VendorId, (Int32)this.Device.ProductCode);
                        // The resource name combines vendor id and product code, so each product
                        // needs its own image resource; a missing one leaves the picture empty.
                        object objResourceValue = Properties.Resources.ResourceManager.GetObject(strDeviceResourceName);
                        if (objResourceValue != null)
                            this.foregroundImage = objResourceValue as Image;
                    }
                    this.pictureBox1.Image = this.foregroundImage;

                    // No rebuild is needed when there is no picture to draw or the cached
                    // background already matches the panel's current size.
                    Boolean optimized = (this.foregroundImage == null) || ((this.backgroundImage != null) && (this.backgroundImage.Width == this.panel2.Size.Width) && (this.backgroundImage.Height == this.panel2.Size.Height));

                    if (!optimized)
                    {
                        // A factor of 2 crops a source area half the panel's size and stretches it
                        // over the whole panel, magnifying the centre of the picture twice.
                        Int32 v = 2; // Virtual resolution 
                        // Centres the crop: for an 800x600 picture and a 473x641 panel, y = (1200
                        // - 641) / 2 / 2 = 139 and x = (1600 - 473) / 2 / 2 = 281, giving a
                        // 236x320 source rectangle.
                        Int32 y = ((this.foregroundImage.Height * v) - this.panel2.Size.Height) / 2 / v;
                        Int32 x = ((this.foregroundImage.Width * v) - this.panel2.Size.Width) / 2 / v;
                        Rectangle targetRectangle = new Rectangle(x, y, this.panel2.Size.Width / v, this.panel2.Size.Height / v);
                        Rectangle backgroundRectangle = new Rectangle(0, 0, this.panel2.Size.Width, this.panel2.Size.Height);


                        // A new bitmap replaces the cached one on every rebuild.
                        this.backgroundImage = new Bitmap(this.panel2.Size.Width, this.panel2.Size.Height);

                        using (Graphics g = Graphics.FromImage(this.backgroundImage))
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

                            // Create color matrix
                            ColorMatrix colorMatrix = new ColorMatrix();
                            // Matrix33 scales the alpha channel, so the magnified copy is drawn at
                            // 5% opacity to sit faintly behind the picture box.
                            colorMatrix.Matrix33 = 0.05F;

                            // Create image attributes
                            ImageAttributes imageAttributes = new ImageAttributes();
                            imageAttributes.SetColorMatrix(colorMatrix,
                                ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                            g.DrawImage(this.foregroundImage,
                                // Destination rectangle (location on the canvas)
                                backgroundRectangle,

                                // Source rectangle from the backgroundImage
                                targetRectangle.X, targetRectangle.Y,
                                targetRectangle.Width, targetRectangle.Height,

                                // Pixel (as opposed to inch or mile or some other unit of measure)
                                GraphicsUnit.Pixel,

                                // color manipulator/filter
                                imageAttributes);
                        }
                        
                    }
                    // Assigned even when the rebuild was skipped, so the panel always shows the
                    // current cache, which may be null when no picture exists.
                    this.panel2.BackgroundImage = this.backgroundImage as Bitmap;
                }
                else
                {
                    this.pictureBox1.Image = null;
                    this.panel2.BackgroundImage = null;

                }
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and swallowed, so a bad image resource cannot break
                // resizing or activation.
                LoggerService.GetLogger().Error(ex, "Failed to draw device image."); 
            }
        }

        #region Overrides
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the background in step with the panel size; the size check in DrawDevice
            // avoids redundant rebuilds.
            this.DrawDevice();
        }

        /// <summary>
        /// Overrides the OnLoad function and sets up the page
        /// </summary>
        protected override void OnLoad(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // Device is read only after the base load, which is what provides it.
            base.OnLoad(worker, e);

            // Any device that is not a Drive makes the load throw, so no grid entries are created
            // for it.
            this.drive = this.Device as Drive;
            if (this.drive == null)
            {
                throw new Exception(String.Format("{0} only works with Drive's", this.GetType().ToString()));
            }

            // Paired with the removal in OnClosing.
            drive.WriteAccessChanged += Drive_WriteAccessChanged;

            {
                /// Decode Vendor ID
                String strDeviceDescription = ((ushort)this.Device.VendorId == (ushort)1285) ? String.Format("Northwind Drives (0x{0:X4})", (ushort)this.Device.VendorId) : String.Format("0x{0:X4}", (ushort)this.Device.VendorId);

                // Each read-only entry uses its own value as default, so the grid never shows it
                // as modified.
                properties.Add(
                    Properties.Resources.LabelVendorId,
                    typeof(String),
                    strDeviceDescription,
                    new ReadOnlyAttribute(true),
                    new DefaultValueAttribute(strDeviceDescription),
                    new CategoryAttribute(Properties.Resources.LabelCategoryGeneral),
                    new DescriptionAttribute(Properties.Resources.LabelVendorIdDescription)
                    );
            }

            {
                /// Decode Product Code 
                String strProductDescription = String.Format("0x{0:X4}", (UInt32)this.Device.ProductCode);

                properties.Add(
                    Properties.Resources.LabelProductCode,
                    typeof(String),
                    strProductDescription,
                    new ReadOnlyAttribute(true),
                    new DefaultValueAttribute(strProductDescription),
                    new CategoryAttribute(Properties.Resources.LabelCategoryGeneral),
                    new DescriptionAttribute(Properties.Resources.LabelProductCodeDescription)
                    );
            }

            {
                /// Decode IPAddress
                IPAddress ipAddress = this.Device.EndPoint.IPAddress;

                properties.Add(
                    Properties.Resources.LabelIpAddress,
                    typeof(IPAddress),
                    ipAddress,
                    new ReadOnlyAttribute(true),
                    new DefaultValueAttribute(ipAddress),
                    new CategoryAttribute(Properties.Resources.LabelCategoryGeneral),
                    new DescriptionAttribute(Properties.Resources.LabelIpAddressDescription)
                    );
            }

            
            // Vendor-specific entries, the drive identifier editor and the display monitor exist
            // only for this vendor id.
            if ((UInt16)this.Device.VendorId == (UInt16)1285)
            {
                // Editable entry backed by the device parameter; its default is the device's
                // current name.
                this.properties.Add(new DeviceParameterDescriptor(this.Device, "VER__au8DriveIdentifier", Properties.Resources.LabelCategoryVendorSpecific, new DefaultValueAttribute(this.Device.Name)));
                // Edits are validated and applied in DriveIdentifier_ValueChanged.
                this.properties["VER__au8DriveIdentifier"].AddValueChanged(this.properties, this.DriveIdentifier_ValueChanged);

                {
                    String strFirmwareInformation = this.Device.FirmwareSignature.Version.ToString();

                    properties.Add(
                        Properties.Resources.LabelFirmwareVersion,
                        typeof(String),
                        strFirmwareInformation,
                        new ReadOnlyAttribute(true),
                        new DefaultValueAttribute(strFirmwareInformation),
                        new CategoryAttribute(Properties.Resources.LabelCategoryVendorSpecific),
                        new DescriptionAttribute(Properties.Resources.LabelFirmwareVersionDescription)
                        );
                }

                {
                    // An empty or null serial is shown as the localized not-available label.
                    String strSerial = String.IsNullOrEmpty(this.Device.SerialNumber) ? Properties.Resources.LabelSerialNotAvailable : this.Device.SerialNumber;

                    properties.Add(
                        Properties.Resources.LabelSerialNumber,
                        typeof(String),
                        strSerial,
                        new ReadOnlyAttribute(true),
                        new DefaultValueAttribute(strSerial),
                        new CategoryAttribute(Properties.Resources.LabelCategoryVendorSpecific),
                        new DescriptionAttribute(Properties.Resources.LabelSerialNumberDescription)
                        );
                }

                // The CPLD version row is added only when the drive has that parameter.
                if (this.drive != null && this.drive.ParameterExists("HWCPLD__au8CPLDVersionInfo"))
                {
                    this.properties.Add(new DeviceParameterDescriptor(this.drive, "HWCPLD__au8CPLDVersionInfo", Properties.Resources.LabelCategoryVendorSpecific));
                }

                // Drives without the display parameter keep no monitor and have the seven-segment
                // control hidden.
                if (this.Device.ParameterExists("HWLED__au8DisplayValue"))
                {
                    this.sevenSegmentData = new SevenSegmentData(this.Device);
                    this.sevenSegmentData.PropertyChanged += sevenSegmentData_PropertyChanged;
                    this.sevenSegmentData.StartMonitor();
                }
                else
                {
                    // Hidden through BeginInvoke so the change runs on the control's own thread.
                    this.sevenSegmentDisplay.BeginInvoke(new Action(() => this.sevenSegmentDisplay.Visible = false));
                }
            }

            // Mode entries appear only for drives with DCSM, and their initial values come from a
            // single read of the control word.
            if (this.drive.HasDCSM)
            {
                using (IParameterReader reader = this.Device.CreateReader())
                {
                    var parameter = new Parameter("DCSM_biControlWord");
                    reader.Read(parameter);
                    // The raw value is converted to Int32 before casting into the control word
                    // type whose fields are read below.
                    DCSMControlWord dcsmControl = (DCSMControlWord)Convert.ToInt32(parameter.Value);
                    this.standaloneMode = dcsmControl.StandaloneMode != 0;

                    string description = Resources.StandaloneMode;
                    this.properties.Add(
                        description,
                        typeof(bool),
                        this.standaloneMode,
                        new DefaultValueAttribute(dcsmControl.StandaloneMode),
                        new CategoryAttribute(Resources.Mode),
                        new DescriptionAttribute("Indicates whether the drive is operating in standalone mode"));
                    // Both mode entries share one handler, which writes the whole word from both
                    // grid values.
                    this.properties[description].AddValueChanged(this.properties, this.DriveMode_ValueChanged);

                    description = Resources.HomingOnInitialisationMode;
                    this.properties.Add(
                        description,
                        typeof(bool),
                        dcsmControl.HomingOnInitialisation != 0,
                        new DefaultValueAttribute(dcsmControl.HomingOnInitialisation),
                        new CategoryAttribute(Resources.Mode),
                        new DescriptionAttribute("Indicates whether the drive is performing homing when enabled"));
                    this.properties[description].AddValueChanged(this.properties, this.DriveMode_ValueChanged);
                }
            }
        }
        #endregion

        /// <summary>
        /// Event handler to detect changes in device display values
        /// </summary>
        void sevenSegmentData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Text changes update the display, marshalled onto the display control's thread.
            if (e.PropertyName.Equals("Text"))
                this.sevenSegmentDisplay.BeginInvoke(new Action(() => this.sevenSegmentDisplay.Value = this.sevenSegmentData.Text));

        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            // Redraws on every activation, which also picks up an online state that changed while
            // the page was hidden.
            this.Refresh();
        }

        /// <summary>
        /// Clean up the local views
        /// </summary>
        /// <param name="sender">The sender of the close event</param>
        /// <param name="e">the arguments of the close event</param>
        protected override void OnClosing(object sender, EventArgs e)
        {
            // Detached here, or a later write-access change would post to the removed page.
            if (this.drive != null)
            {
                // Unsubscribes only when OnLoad got as far as setting drive.
                this.drive.WriteAccessChanged -= Drive_WriteAccessChanged;
            }

            if (this.sevenSegmentData != null)
    	    {
                // Stops the display monitor started in OnLoad.
                this.sevenSegmentData.Dispose();
            }
        }

        private void Drive_WriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            // Posts the refresh onto the page's thread instead of running it on the thread that
            // raised the event.
            this.BeginInvoke(new Action(() => { this.Refresh(); }));
        }

        #region Event Handlers
        /// <summary>
        /// Called when the drive identifier value changes.
        /// </summary>
        private void DriveIdentifier_ValueChanged(object sender, EventArgs e)
        {
            // Reads the value the grid just stored for the identifier entry.
            String strIdentifierValue = (String)this.properties["VER__au8DriveIdentifier"].GetValue(sender);

            // Throwing rejects the edit, so a blank or whitespace-only name never reaches the
            // device.
            if (String.IsNullOrWhiteSpace(strIdentifierValue))
                throw new NotSupportedException("The value must not be an empty string.");

            // A 32-character name is accepted; 33 characters throws.
            if (strIdentifierValue.Length > 32)
                throw new NotSupportedException("The value must not exceed a length of 32.");

            this.Device.Name = strIdentifierValue;
        }

        /// <summary>
        /// Called when the drive mode changes.
        /// </summary>
        private void DriveMode_ValueChanged(object sender, EventArgs e)
        {
            // Both flags are read together because one control word carries them.
            bool newStandaloneMode = (bool)this.properties[Properties.Resources.StandaloneMode].GetValue(sender);
            bool newHomingOnInit = (bool)this.properties[Properties.Resources.HomingOnInitialisationMode].GetValue(sender);

            if (this.drive.HasDCSM)
            {
                using (IParameterWriter writer = this.Device.CreateWriter())
                {
                    // A fresh control word is built, so only the two fields set from the grid are
                    // taken from the current state.
                    DCSMControlWord dcsm = new DCSMControlWord();
                    dcsm.StandaloneMode = newStandaloneMode ? 1u : 0u;
                    dcsm.HomingOnInitialisation = newHomingOnInit ? 1u : 0u;

                    Parameter parameter = new Parameter("DCSM_biControlWord");
                    parameter.Value = (uint)dcsm;
                    // Writes the packed word in one parameter write whenever either mode entry
                    // changes.
                    writer.Write(parameter);
                }
            }
        }
        #endregion
    }
}
