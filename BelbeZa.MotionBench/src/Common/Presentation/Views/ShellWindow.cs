/*
 * Main MDI shell form, hosting two configuration modes. In standard mode it shows one maximized
 * MainWindow child and merges that child's menu into its own. In advanced mode it hosts dockable
 * tool and view windows through a docking manager and saves them as an XML workspace. Services
 * arrive through the constructor, and the form listens to the file, measurement, device and
 * settings services, moving UI updates onto the UI thread. Save and Open write and read device
 * names, legacy measurement items, per-window state and the docking layout. Drag-drop, active only
 * in advanced mode, offers a context menu that creates a window fed with the dropped data.
 */
namespace BelbeZa.MotionBench.Common.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using BelbeZa.MotionBench.Advanced.Presentation.Controls;
    using BelbeZa.MotionBench.Advanced.Presentation.Views;
    using BelbeZa.MotionBench.Common.Applications.Services;
    using BelbeZa.MotionBench.Common.Presentation;
    using BelbeZa.MotionBench.Common.Presentation.Views;
    using BelbeZa.MotionBench.Properties;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Standard.Applications.Services;
    using BelbeZa.MotionBench.Standard.Presentation.Controls;
    using BelbeZa.MotionBench.Standard.Presentation.Views;
    using Crownwood.Magic.Common;
    using Crownwood.Magic.Docking;
    using FileDialogExtenders;
    using CommonServiceLocator;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using XmlElement = System.Xml.XmlElement;
    using XmlNode = System.Xml.XmlNode;
    using XmlDocument = System.Xml.XmlDocument;

    /// <summary>
    /// Exported so the composition container builds the shell through its importing constructor. As
    /// IShellService it also lets other parts add command and status items to its strips.
    /// </summary>
    [Export]
    public class ShellWindow : Form, IShellService
    {
        #region Private Fields

        /// <summary>
        /// Child form list.
        /// </summary>
        public List<BaseWindow> childWindows = new List<BaseWindow>();
        /// <summary>
        /// Services injected once through the constructor and kept for the form's lifetime.
        /// Handlers subscribed to them in the constructor and in ShellWindow_Load tie their events
        /// to this form.
        /// </summary>
        private readonly IFileService fileService;
        private readonly IOptionsService optionsService;
        private readonly IConnectionService connectionService;
        private readonly IDeviceService deviceService;
        private readonly IMeasurementService measurementService;
        private readonly INavigationService navigationService;
        private readonly BelbeZa.MotionBench.Standard.Controllers.IDatabaseController databaseController;
        /// <summary>
        /// Device export choices from the last accepted Export dialog. They are handed back to the
        /// dialog so it reopens with them. The list starts empty and lives only in memory.
        /// </summary>
        private IEnumerable<DeviceExportSettings> saveAllToFileSettings = new List<DeviceExportSettings>();
        /// <summary>
        /// Device names chosen in the last accepted Import dialog, handed back to the dialog on its
        /// next opening. The list starts empty and lives only in memory.
        /// </summary>
        private List<string> restoreAllFromFileSettings = new List<string>();

        // Keep track of all missing data for xml restore, to determine if confirmation is required
        private List<XmlNode> allMissingData = new List<XmlNode>();

        /// <summary>
        /// Docking Manager instance.
        /// </summary>
        protected DockingManager dockingManager;

        /// <summary>
        /// Copy of the last drop event's arguments. The context menu click handlers run after
        /// ShellWindow_DragDrop has returned, and the Graph, Matrix and Rms handlers replay these
        /// arguments into their new window.
        /// </summary>
        private DragEventArgs dragEventArgs;
        /// <summary>
        /// Data object of the last drop, read by the Numeric, Calibration and Measurement context
        /// menu handlers.
        /// </summary>
        private IDataObject dragDropData;
        /// <summary>
        /// Image-only status label that marks running measurements.
        /// MeasurementService_PropertyChanged adds it while measurements run and removes it when
        /// they stop.
        /// </summary>
        private ToolStripStatusLabel measurementStatus;
        private IDisplayTypeProvider displayTypeProvider;
        /// <summary>
        /// The standard-mode MainWindow whose menu strip is merged into the shell's.
        /// LoadAdvancedMode uses it to undo the merge and then sets it to null.
        /// MenuItemDevice_DropDownOpening forwards to it only while it is set.
        /// </summary>
        private MainWindow currentMdiChild;

        /// <summary>
        /// Container that owns the designer-created tool tip and drag-drop context menu.
        /// </summary>
        private IContainer components;
        private MenuStrip menuStrip;
        private ToolStrip toolStrip;
        private StatusStrip statusStrip;
        private ToolStripSeparator menuSeparatorSave;
        private ToolStripSeparator menuSeparatorRecentFiles;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem menuItemAbout;
        private ToolStripMenuItem menuItemFile;
        private ToolStripMenuItem menuItemNew;
        private ToolStripMenuItem menuItemOpen;
        private ToolStripMenuItem menuItemSave;
        private ToolStripMenuItem menuItemSaveAs;
        private ToolStripMenuItem menuItemExit;
        private ToolStripMenuItem menuItemEdit;
        private ToolStripMenuItem menuItemCut;
        private ToolStripMenuItem menuItemCopy;
        private ToolStripMenuItem menuItemPaste;
        private ToolStripMenuItem menuItemView;
        private ToolStripMenuItem menuItemWindows;
        private ToolStripMenuItem menuItemCloseAll;
        private ToolStripMenuItem menuItemHelp;

        private ToolStripButton toolStripItemNew;
        private ToolStripButton toolStripItemOpen;
        private ToolStripButton toolStripItemSave;

        private ToolTip toolTip;
        private ToolStripMenuItem menuItemParameterExplorer;
        private ToolStripMenuItem menuItemEventLog;
        private ToolStripMenuItem menuItemMeasurementList;
        private ToolStripStatusLabel toolStripStatusLabel_DAQState;
        private ToolStripMenuItem menuItemRecentFiles;
        private ToolStripSeparator menuSeparatorExit;
        /// <summary>
        /// Context menu shown at the drop point; each of its items creates a different kind of
        /// window from the dropped data.
        /// </summary>
        private ContextMenuStrip cmsDragDrop;
        private ToolStripMenuItem contextMenuItemCalibration;
        private ToolStripMenuItem contextMenuItemNumeric;
        private ToolStripMenuItem contextMenuItemMeasurement;
        /// <summary>
        /// Progress bar placed on the status strip, hidden from the start by InitializeComponent.
        /// </summary>
        private ToolStripProgressBar tspbProgressBar;
        private ToolStripMenuItem contextMenuItemGraph;
        private ToolStripMenuItem contextMenuItemMatrix;
        private ToolStripMenuItem contextMenuItemRms;
        private ToolStripMenuItem menuItemDevice;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem menuItemAdd;
        private ToolStripMenuItem menuItemUpdate;
        private ToolStripMenuItem menuItemConnectionStatus;
        private ToolStripMenuItem menuItemConfigurationMode;
        private ToolStripMenuItem menuItemStandard;
        private ToolStripMenuItem menuItemAdvanced;
        private ToolStripMenuItem menuItemMeasurements;
        private ToolStripMenuItem menuItemStart;
        private ToolStripMenuItem menuItemStop;
        private ToolStripMenuItem menuItemSaveBuffers;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripMenuItem menuItemTools;
        private ToolStripMenuItem menuItemOptions;
        /// <summary>
        /// Placeholder entry in the recent files submenu. It is dropped when
        /// MenuItemFile_DropDownOpened rebuilds the submenu's items.
        /// </summary>
        private ToolStripMenuItem blahToolStripMenuItem;

        /// <summary>
        /// Tool strip separator that LoadStandardMode removes together with the New, Open and Save
        /// buttons and LoadAdvancedMode adds back.
        /// </summary>
        private ToolStripSeparator toolStripSeparatorFile;
        /// <summary>
        /// Checkable Buffer To Disk item. Its Checked state is copied into the measurement service
        /// whenever it changes and again on entering advanced mode.
        /// </summary>
        private ToolStripMenuItem menuItemBufferToFile;
        /// <summary>
        /// Export and Import items, shown only in standard mode and only while at least one device
        /// exists; see SetDatabaseMenuItemsState.
        /// </summary>
        private ToolStripMenuItem menuItemSaveAll;
        private ToolStripMenuItem menuItemRestoreAll;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellWindow"/> class.
        /// </summary>
        /// <param name="fileService">File service</param>
        [ImportingConstructor]
        internal ShellWindow(
            IFileService fileService,
            IOptionsService optionsService,
            IConnectionService connectionService,
            IDeviceService deviceService,
            IMeasurementService measurementService,
            INavigationService navigationService,
            IDisplayTypeProvider displayTypeProvider,
            BelbeZa.MotionBench.Standard.Controllers.IDatabaseController databaseWriter)
        {
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext.Current);

            this.fileService = fileService;
            this.optionsService = optionsService;
            this.connectionService = connectionService;
            this.deviceService = deviceService;
            this.measurementService = measurementService;
            this.navigationService = navigationService;
            this.displayTypeProvider = displayTypeProvider;
            databaseController = databaseWriter;
            // Only the options service and the display type provider are touched, not controls, so
            // this can run before InitializeComponent.
            this.UpdateDisplayType();

            // Set up the Window.
            this.InitializeComponent();
            // Replaces the icon that InitializeComponent assigned with one built from the resource
            // bitmap's icon handle.
            this.Icon = System.Drawing.Icon.FromHandle(Resources.MotionBenchIcon32better.GetHicon());

            // Set up the Title Bar.
            this.UpdateTitlebar();

            // Set up the Measurement Status.
            this.measurementStatus = new ToolStripStatusLabel();
            // The label shows only its image, at native size and right-aligned on the status
            // strip, with the running text as its tool tip.
            this.measurementStatus.Image = Resources.start16;
            this.measurementStatus.ImageScaling = ToolStripItemImageScaling.None;
            this.measurementStatus.ToolTipText = Resources.LabelMeasurementsRunning;
            this.measurementStatus.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.measurementStatus.Alignment = ToolStripItemAlignment.Right;

            // Attach event handlers
            this.fileService.PropertyChanged += (s, e) =>
            {
                // Only a change of the active document refreshes the title. Other file service
                // properties are ignored here.
                if (e.PropertyName == "ActiveDocument")
                {
                    this.UpdateTitlebar();
                }
            };

            // Start, Stop and buffer menu states follow the service's IsRunning flag. The next
            // line casts Measurements to INotifyCollectionChanged so those items also track how
            // many measurements exist; the cast throws if the collection does not implement that
            // interface. InitializeDockingManager comes after InitializeComponent because it needs
            // the status strip.
            this.measurementService.PropertyChanged += this.MeasurementService_PropertyChanged;
            ((System.Collections.Specialized.INotifyCollectionChanged)this.measurementService.Measurements).CollectionChanged += this.Measurements_CollectionChanged;

            // Set up docking.
            this.InitializeDockingManager();

            // Start in standard mode.
            this.RemoveItem(this.toolStripSeparatorFile);
            // The form starts in standard mode, which has no workspace file commands, so the New,
            // Open and Save buttons and their separator leave the tool strip. LoadAdvancedMode
            // puts them back with AddCommandItem.
            this.RemoveItem(this.toolStripItemNew);
            this.RemoveItem(this.toolStripItemOpen);
            this.RemoveItem(this.toolStripItemSave);
            // The new left padding is the old left plus 6. The right padding is set to the old
            // left value, and top and bottom are kept; for a left of 1 this gives left 7 and right
            // 1.
            this.statusStrip.Padding = new Padding(
                this.statusStrip.Padding.Left + 6,
                this.statusStrip.Padding.Top,
                this.statusStrip.Padding.Left,
                this.statusStrip.Padding.Bottom);

            // Setting IsMdiContainer in InitializeComponent added an MdiClient to Controls. Only
            // the first one found receives the logo painting, the repaint on resize and
            // DoubleBuffered, which has to be set through reflection because it is not public.
            foreach (Control ctl in this.Controls)
            {
                if (ctl is MdiClient)
                {
                    // Handle MDI backdrop image & event
                    ctl.Paint += this.MdiClient_Paint;
                    // The logo is drawn relative to the bottom-right corner, so every resize
                    // invalidates the whole client to redraw it in its new place.
                    ctl.Resize += (a, b) => ctl.Invalidate();

                    // Optimal graphics performance
                    ctl.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ctl, true, null);

                    break;
                }
            }

            // Subscribed last and unsubscribed in ShellWindow_FormClosing. Its handler uses
            // Invoke, which needs the form's handle to still exist.
            this.deviceService.PropertyChanged += this.DeviceService_PropertyChanged;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Adds a status bar item to the container form.
        /// </summary>
        /// <param name="item">Item to add</param>
        public void AddStatusItem(object item)
        {
            // Calls from another thread are queued with BeginInvoke and return at once. The item
            // is added later, and the null check with its exception then runs on the UI thread,
            // not in the caller.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.AddStatusItem(item)));
                return;
            }

            // A null item throws. A non-null object that is not a ToolStripItem is ignored without
            // error.
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            ToolStripItem tsi = item as ToolStripItem;
            if (tsi != null)
            {
                this.statusStrip.Items.Add(tsi);
            }
        }

        /// <summary>
        /// Removes a status bar or tool bar item from the container form.
        /// </summary>
        /// <param name="item">Item to remove</param>
        public void RemoveItem(object item)
        {
            // Same marshalling as AddStatusItem: off-thread callers return before the removal
            // happens.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.RemoveItem(item)));
                return;
            }

            if (item == null)
            {
                throw new ArgumentNullException();
            }

            ToolStripItem tsi = item as ToolStripItem;
            if (tsi != null)
            {
                // The caller does not say which strip holds the item, so it is removed from both.
                // Removing from a strip that does not hold it changes nothing.
                this.statusStrip.Items.Remove(tsi);
                this.toolStrip.Items.Remove(tsi);
            }
        }

        /// <summary>
        /// Adds a command item to the tool strip of the container form
        /// </summary>
        /// <param name="item">Item to add</param>
        public void AddCommandItem(object item)
        {
            // Off-thread calls are queued to the UI thread; null throws there, and
            // non-ToolStripItem objects are ignored.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.AddCommandItem(item)));
                return;
            }

            if (item == null)
            {
                throw new ArgumentNullException();
            }

            ToolStripItem tsi = item as ToolStripItem;
            if (tsi != null)
            {
                // Items are appended, so LoadAdvancedMode's calls put the separator first,
                // followed by New, Open and Save.
                this.toolStrip.Items.Add(tsi);
            }
        }

        /// <summary>
        /// Create a new service
        /// </summary>
        public void New()
        {
            // Resets measurements and the missing-data list, disposes every window and builds the
            // default tool windows, all between SuspendDrawing and ResumeDrawing.
            this.SuspendDrawing();

            this.measurementService.Reset();
            // Clearing this keeps a later Open warning from counting entries left over from the
            // previous workspace.
            this.allMissingData.Clear();

            this.ClearWindows();

            this.CreateAdvancedWindows();

            this.ResumeDrawing();
        }

        /// <summary>
        /// Saves a service
        /// </summary>
        /// <param name="stream">Stream to save to</param>
        public void Save(Stream stream)
        {
            // Build the document
            XmlDocument doc = new XmlDocument();
            // Root element of the workspace document. The devices, measurement and application
            // sections are appended under it in that order.
            doc.LoadXml("<LORREVEXProject/>");

            // One device element per connected device, holding only its name. Open compares these
            // names against the connected devices and refuses the file if any name is missing.
            XmlNode devices = doc.DocumentElement.AppendChild(doc.CreateElement("devices"));
            foreach (var device in this.deviceService.Devices)
            {
                XmlElement item = doc.CreateElement("device");
                devices.AppendChild(item);

                XmlElement deviceName = (XmlElement)item.AppendChild(doc.CreateElement("name"));
                deviceName.InnerText = device.Name;
            }

            XmlElement measurement = doc.CreateElement("measurement");
            doc.DocumentElement.AppendChild(measurement);

            XmlNode items = measurement.AppendChild(doc.CreateElement("items"));
            // Each legacy measurement item writes itself into its own item element. Every entry in
            // LegacyMeasurements must be of this item type, or the foreach cast throws.
            foreach (LORREVEX.RT.LORREVEX_RTMeasurementItem item in this.measurementService.LegacyMeasurements)
            {
                XmlElement element = doc.CreateElement("item");
                items.AppendChild(element);
                item.SaveToXML(element);
            }

            XmlElement application = doc.CreateElement("application");
            doc.DocumentElement.AppendChild(application);

            // Write the line layout to the document.
            foreach (BaseWindow child in this.childWindows)
            {
                // Each child window writes its state into a form element, in childWindows order.
                // Open expects every form element to contain a className child naming a type that
                // Type.GetType can resolve.
                XmlElement xmlWindow = doc.CreateElement("form");
                application.AppendChild(xmlWindow);
                child.StoreState(xmlWindow);
            }

            this.SuspendDrawing();

            // The docking manager's layout is stored as the inner XML of dockingWindows. Open
            // reads that inner XML back and feeds it to LoadConfigFromArray.
            XmlElement windows = doc.CreateElement("dockingWindows");
            application.AppendChild(windows);

            // The layout is produced as an ASCII byte array and read back as text, so it sits in
            // the document as child markup and not as escaped text.
            using (Stream dmStream = new MemoryStream(this.dockingManager.SaveConfigToArray(Encoding.ASCII)))
            using (StreamReader sr = new StreamReader(dmStream))
            {
                windows.InnerXml = sr.ReadToEnd();
            }

            // Drawing was suspended only around reading the docking configuration. It resumes
            // before the document is written to the caller's stream.
            this.ResumeDrawing(true);

            doc.Save(stream);
        }

        /// <summary>
        /// Opens a service
        /// </summary>
        /// <param name="stream">Stream to load from</param>
        public bool Open(Stream stream)
        {
            #region Verify Device State
            // Collects item elements whose LoadFromXML returned false. They are later added to
            // allMissingData for the warning in OpenMenuItem_Click.
            List<XmlNode> nodesToRemove = new List<XmlNode>();

            // Load the document
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here, before the current workspace has been touched.
            doc.Load(stream);

            // Load the devices
            foreach (XmlNode item in doc.DocumentElement.SelectNodes("devices/*"))
            {
                // Every listed device name must match a connected device, and the file is refused
                // before any state is cleared. A file listing A and B with only A connected
                // returns false and leaves the open workspace as it was. Each device element needs
                // a name child, and SingleOrDefault throws if two connected devices share a name.
                XmlElement deviceName = (XmlElement)item.SelectSingleNode("name");
                if (this.deviceService.Devices.SingleOrDefault(x => x.Name == deviceName.InnerText) == null)
                {
                    return false;
                }
            }
            #endregion

            // Free the current service.
            this.SuspendDrawing();

            nodesToRemove.Clear();
            // From here on the previous workspace is gone: measurements are reset, the
            // missing-data list is emptied and every window is disposed.
            this.measurementService.Reset();
            this.allMissingData.Clear();

            this.ClearWindows();

            // Load the measurements
            XmlElement measurements = doc.DocumentElement.SelectSingleNode("measurement") as XmlElement;

            // Each item is loaded against the device named in its device child. Single needs
            // exactly one connected device with that name, and the earlier check covers only the
            // names listed under devices.
            foreach (XmlElement item in measurements.SelectNodes("items/item"))
            {
                LORREVEX.RT.LORREVEX_RTMeasurementItem measurementItem = new LORREVEX.RT.LORREVEX_RTMeasurementItem();
                // New items take their physical or profile-specific display from the current
                // display type provider, not from the file.
                measurementItem.DisplayPhysical = this.displayTypeProvider.DisplayType == DisplayType.Physical;
                string deviceName = item.SelectSingleNode("device").InnerText.Trim();
                if (measurementItem.LoadFromXML(item, this.deviceService.Devices.Single(x => x.Name == deviceName).BaseDevice) == true)
                {
                    // Items that load go into the measurement service. Items that fail are set
                    // aside as missing data and not added.
                    this.measurementService.LegacyMeasurements.Add(measurementItem);
                }
                else
                {
                    nodesToRemove.Add(item);
                }
            }

            // Distinct compares XmlNode references here. Duplicates that differ only by object are
            // merged later, when OpenMenuItem_Click builds the warning text.
            this.allMissingData.AddRange(nodesToRemove.Distinct().ToList());

            // Load the windows
            XmlElement application = doc.DocumentElement.SelectSingleNode("application") as XmlElement;

            foreach (XmlNode item in application.SelectNodes("form"))
            {
                #region Create Window
                // The stored class name is resolved with Type.GetType, and the service locator
                // builds the window. The type must be resolvable from here and registered with the
                // locator.
                string className = item.SelectSingleNode("className").InnerText.Trim();
                Type type = Type.GetType(className);
                BaseWindow window = (BaseWindow)ServiceLocator.Current.GetInstance(type);
                #endregion

                #region Load Window State
                // The window is first numbered and added to the docking manager and childWindows
                // through AddWindow as floating. Only then is its saved state applied, with layout
                // suspended.
                this.AddWindow(window);
                window.SuspendLayout();
                window.LoadState(item);

                // Calibration windows report the parameters they could not restore, and these join
                // the same missing-data list as the failed measurement items.
                if (window is CalibrationWindow)
                {
                    this.allMissingData.AddRange((window as CalibrationWindow).MissingDataList.Distinct().ToList());
                }

                window.ResumeLayout();
                #endregion
            }

            // Load the docking information
            XmlElement windows = application.SelectSingleNode("dockingWindows") as XmlElement;

            using (MemoryStream mStream = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(mStream, Encoding.ASCII))
            {
                sw.Write(windows.InnerXml);
                // StreamWriter buffers its output, so without Flush the memory stream could still
                // be empty or partial when ToArray runs.
                sw.Flush();

                // The layout is loaded after every window from the file has been recreated and
                // added to the docking manager.
                this.dockingManager.LoadConfigFromArray(mStream.ToArray());
            }

            // Resume normal behaviour.
            this.ResumeDrawing(true);

            // True means the workspace was loaded. False is returned only by the device name check
            // above.
            return true;
        }

        /// <summary>
        /// Opens a non-droppable calibration window with one column per element of an array
        /// characteristic. A null characteristic, a missing runtime characteristic or a NumX of 0
        /// or less opens nothing.
        /// </summary>
        public void AddArrayCharacteristicWindow(LORREVEX.DB.LORREVEX_DBCharacteristic characteristic, DataViewElement.ViewType view)
        {
            if (characteristic != null)
            {
                // The runtime characteristic is looked up by name in the runtime device that
                // belongs to the characteristic's database device.
                LORREVEX.RT.LORREVEX_RTCharacteristic rtCharacteristic = characteristic.DbDevice.rtDevice.rtCharacteristics[characteristic.name];

                if ((rtCharacteristic != null) && (rtCharacteristic.NumX > 0))
                {
                    CalibrationWindow form = new CalibrationWindow(this.deviceService, this.displayTypeProvider);
                    form.ViewType = DataViewElement.ViewType.ArrayElementsView;
                    form.IsDroppable = false;
                    // The window is added to the docking manager before its elements are filled
                    // in.
                    this.AddWindow(form);

                    // One AddCharacteristic call per element index: NumX 3 adds indexes 0, 1 and
                    // 2.
                    for (int i = 0; i < rtCharacteristic.NumX; i++)
                    {
                        form.AddCharacteristic(rtCharacteristic, i);
                    }

                    form.Show();
                }
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Initialize Docking Manager.
        /// </summary>
        private void InitializeDockingManager()
        {
            // Needs the status strip created by InitializeComponent, so the constructor calls it
            // only after that.
            this.dockingManager = new DockingManager(this, VisualStyle.IDE);
            this.dockingManager.OuterControl = this.statusStrip;
            this.dockingManager.ResizeBarColor = Color.MediumBlue;
            this.dockingManager.ActiveColor = Color.MediumBlue;
            this.dockingManager.BackColor = Color.LightSteelBlue;
        }

        /// <summary>
        /// Add new window.
        /// </summary>
        /// <param name="window">Form to add as docking window</param>
        /// <returns>New window</returns>
        private WindowContent AddWindow(BaseWindow window)
        {
            // Overload that adds the window as floating, used for windows created from drops and
            // for windows restored by Open.
            return this.AddWindow(window, State.Floating, null);
        }

        /// <summary>
        /// Add new window.
        /// </summary>
        /// <param name="window">Form to add as docking window</param>
        /// <param name="state">Initial location on screen</param>
        /// <returns>New window</returns>
        private WindowContent AddWindow(BaseWindow window, State state)
        {
            // Overload that places the window in the given docking state, in a new container.
            return this.AddWindow(window, state, null);
        }

        /// <summary>
        /// Add new window.
        /// </summary>
        /// <param name="window">Form to add as docking window</param>
        /// <param name="state">Initial location on screen</param>
        /// <param name="windowContent">Containing tab window</param>
        /// <returns>New window</returns>
        private WindowContent AddWindow(BaseWindow window, State state, WindowContent windowContent)
        {
            // The three tool windows are treated as independent: they keep their title without a
            // number and are not closed when hidden, so FocusWindow can show them again and Close
            // All leaves them alone.
            bool independant =
                window.GetType() == typeof(ParameterExplorerWindow) ||
                window.GetType() == typeof(MeasurementListWindow) ||
                window.GetType() == typeof(EventLogWindow);

            if (!independant)
            {
                // Numbers the new window with the smallest unused index, found by one pass over
                // childWindows in list order. With Graph 0 and Graph 1 present the result is Graph
                // 2; with Graph 0 and Graph 2 it is Graph 1. Every same-type child's title must
                // end in a number after a space, or Convert.ToInt32 throws.
                int index = 0;
                foreach (BaseWindow child in this.childWindows)
                {
                    if (child.GetType() == window.GetType() && index == Convert.ToInt32(child.Text.Split(' ').Last()))
                    {
                        index += 1;
                    }
                }

                window.Text = string.Format("{0} {1}", window.Text, index);
            }

            // The content's title is the numbered window text.
            Content content = this.dockingManager.Contents.Add(window, window.Text);
            // Numbered windows are closed when hidden, and the three tool windows only hide.
            content.CloseOnHide = !independant;
            // Disposing the window runs DockingContent_Disposed, which removes it from
            // childWindows. This keeps the list in step with the live windows.
            content.Control.Disposed += this.DockingContent_Disposed;
            content.Icon = window.Icon;
            content.DisplaySize = window.Size;
            content.FloatingSize = window.Size;
            // Moving or resizing this content marks the active workspace document as modified.
            content.PropertyChanged += this.Content_OnPropertyChanged;

            // With no container given, the content gets a new placement in the requested state.
            // Otherwise it is added as a tab to the given container, which is how the Event Log
            // joins the Measurement List.
            if (windowContent == null)
            {
                windowContent = this.dockingManager.AddContentWithState(content, state);
            }
            else
            {
                windowContent = this.dockingManager.AddContentToWindowContent(content, windowContent);
            }

            // Columns are fitted once the calibration window sits in its docking container.
            if (window.GetType() == typeof(CalibrationWindow))
            {
                (window as CalibrationWindow).FitColumns();
            }

            // The window is added to childWindows only after the numbering scan, so it never
            // counts itself.
            this.childWindows.Add(window);
            this.dockingManager.ShowContent(content);

            // The container is returned so that callers can tab later windows into it.
            return windowContent;
        }

        /// <summary>
        /// Clears all the windows.
        /// </summary>
        private void ClearWindows()
        {
            // Iterates backward because each Dispose runs DockingContent_Disposed, which removes
            // that window from childWindows. Going backward keeps the remaining indexes valid.
            for (int i = this.childWindows.Count - 1; i >= 0; i--)
            {
                this.childWindows[i].Dispose();
            }

            // Also removes contents whose windows are not in childWindows.
            this.dockingManager.Contents.Clear();

            // Also closes plain MDI children, such as the standard-mode MainWindow.
            foreach (Form form in this.MdiChildren)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Builds the default advanced layout: Parameter Explorer docked left, with Measurement
        /// List and Event Log sharing one tabbed container at the bottom.
        /// </summary>
        private void CreateAdvancedWindows()
        {
            // Create windows
            // Create Parameter Explorer Window.
            this.UpdateDisplayType();
            BaseWindow windowParameterExplorer = ServiceLocator.Current.GetInstance<ParameterExplorerWindow>();
            this.AddWindow(windowParameterExplorer, State.DockLeft);

            // Create Measurement List Window.
            BaseWindow windowMeasurementList = ServiceLocator.Current.GetInstance<MeasurementListWindow>();
            WindowContent windowContent = this.AddWindow(windowMeasurementList, State.DockBottom);

            // Create Event Log Window.
            BaseWindow windowEventLog = ServiceLocator.Current.GetInstance<EventLogWindow>();
            // Passing the Measurement List's container puts the Event Log in it as a second tab.
            this.AddWindow(windowEventLog, State.DockBottom, windowContent);
        }

        /// <summary>
        /// Focuses the specified window type.
        /// </summary>
        /// <param name="windowType">The type of window to focus.</param>
        private void FocusWindow(Type windowType)
        {
            // Matches the exact control type, not subclasses. Each match is shown, brought to the
            // front of its tab group and has its first child control selected, so the window needs
            // at least one child control.
            foreach (Content content in this.dockingManager.Contents)
            {
                if (content.Control.GetType() == windowType)
                {
                    this.dockingManager.ShowContent(content);
                    WindowContentTabbed windowContent = content.ParentWindowContent as WindowContentTabbed;
                    if (windowContent != null)
                    {
                        windowContent.BringContentToFront(content);
                    }

                    ((BaseWindow)content.Control).Controls[0].Select();
                }
            }
        }

        /// <summary>
        /// Attaches the current document name to the title bar.
        /// </summary>
        private void UpdateTitlebar()
        {
            // The file name goes into the title only in advanced mode, where menuItemStandard is
            // enabled, and only when the active document has a rooted path. For a document at
            // C:\work\rig.xml the prefix is "rig - ".
            string fileName = string.Empty;
            if (this.menuItemStandard.Enabled &&
                this.fileService.ActiveDocument != null &&
                Path.IsPathRooted(this.fileService.ActiveDocument.FileName))
            {
                fileName = Path.GetFileNameWithoutExtension(this.fileService.ActiveDocument.FileName) + " - ";
            }

            // The description setting is appended after the product title unless it is null, empty
            // or "Default".
            if (Settings.Default.Description != null && Settings.Default.Description != string.Empty && Settings.Default.Description != "Default")
            {
                this.Text = fileName + "DRARIRO MotionBench" + " - " + Settings.Default.Description;
            }
            else
            {
                this.Text = fileName + "DRARIRO MotionBench";
            }
        }

        /// <summary>
        /// Loads the standard mode
        /// </summary>
        private void LoadStandardMode(string landingPageName)
        {
            // Switches the shell into standard mode. Its workspace and measurement menus and
            // buttons are hidden, advanced windows are disposed, drag-drop is turned off and a
            // maximized MainWindow is shown with its menu merged in.
            Slf.LoggerService.GetLogger().Info("Loading standard mode");

            // Set the state.
            this.menuItemStandard.Enabled = false;
            // Menu enabled states encode the active mode: menuItemStandard disabled means standard
            // mode. UpdateTitlebar, SetDatabaseMenuItemsState, Measurements_CollectionChanged,
            // MenuItemFile_DropDownOpened and Settings_PropertyChanged all test this.
            this.menuItemAdvanced.Enabled = true;

            this.menuItemWindows.Visible = false;
            this.menuItemMeasurements.Visible = false;

            this.menuItemNew.Visible = false;
            this.menuItemOpen.Visible = false;
            this.menuItemSave.Visible = false;
            this.menuItemSaveAs.Visible = false;
            this.menuItemRecentFiles.Visible = false;

            this.menuSeparatorSave.Visible = false;
            this.menuSeparatorRecentFiles.Visible = false;
            this.menuSeparatorExit.Visible = false;

            // The workspace buttons leave the tool strip. Removing items that are already gone has
            // no effect.
            this.RemoveItem(this.toolStripSeparatorFile);
            this.RemoveItem(this.toolStripItemNew);
            this.RemoveItem(this.toolStripItemOpen);
            this.RemoveItem(this.toolStripItemSave);

            this.SuspendDrawing();

            // Disposes the advanced windows and closes any earlier MDI child before the new
            // MainWindow is created.
            this.ClearWindows();
            // Removing a handler that is not attached does nothing, so this is harmless when
            // standard mode is loaded again.
            this.DragDrop -= this.ShellWindow_DragDrop;
            this.DragEnter -= this.ShellWindow_DragEnter;
            this.DragOver -= this.ShellWindow_DragOver;

            this.measurementService.Reset();
            // Buffering to disk is switched off in standard mode. LoadAdvancedMode restores it
            // from the checkbox.
            this.measurementService.BufferToFile = false;

            this.UpdateDisplayType();

            // With devices present but none active, the first one becomes active before the main
            // window is built.
            if (this.deviceService.ActiveDevice == null && this.deviceService.Devices.Count > 0)
            {
                this.deviceService.ActiveDevice = this.deviceService.Devices[0];
            }

            // menuItemAdvanced is already enabled at this point, so Export and Import become
            // visible when at least one device exists.
            this.SetDatabaseMenuItemsState();

            // Create window
            MainWindow form = ServiceLocator.Current.GetInstance<MainWindow>();
            // Kept so LoadAdvancedMode can undo the menu merge and the Device menu can forward its
            // opening event.
            this.currentMdiChild = form;
            form.MdiParent = this;
            form.Show();
            // The window is maximized after Show, inside the MDI client.
            form.WindowState = FormWindowState.Maximized;

            this.UpdateTitlebar();
            this.ResumeDrawing(true);

            // Passing null (the menu and Authority paths) hands the navigation service a null
            // name. ShellWindow_Load passes the page chosen in the quick start wizard.
            this.navigationService.SelectNodeByName(landingPageName);

            // The child's menu strip is merged into the shell's. LoadAdvancedMode reverts this
            // merge.
            ToolStripManager.Merge(form.MainMenuStrip, MainMenuStrip);
        }

        /// <summary>
        /// Loads the advanced mode
        /// </summary>
        private void LoadAdvancedMode()
        {
            // Switches the shell into advanced mode: workspace file commands and measurement menus
            // appear, drag-drop is turned on, the standard menu merge is undone and the file
            // service's New command runs.
            Slf.LoggerService.GetLogger().Info("Loading advanced mode");

            // Set the state.
            this.menuItemStandard.Enabled = true;
            // menuItemAdvanced disabled marks advanced mode. From now on SetDatabaseMenuItemsState
            // leaves Export and Import alone, which keeps them hidden.
            this.menuItemAdvanced.Enabled = false;

            this.menuItemMeasurements.Visible = true;
            this.menuItemWindows.Visible = true;

            this.menuItemNew.Visible = true;
            this.menuItemOpen.Visible = true;
            this.menuItemSave.Visible = true;
            this.menuItemSaveAs.Visible = true;
            this.menuItemRecentFiles.Visible = true;

            this.menuSeparatorSave.Visible = true;
            this.menuSeparatorRecentFiles.Visible = true;
            this.menuSeparatorExit.Visible = true;
            // Added back in this order, after any items already on the tool strip.
            this.AddCommandItem(this.toolStripSeparatorFile);
            this.AddCommandItem(this.toolStripItemNew);
            this.AddCommandItem(this.toolStripItemOpen);
            this.AddCommandItem(this.toolStripItemSave);

            this.menuItemRestoreAll.Visible = false;
            this.menuItemSaveAll.Visible = false;

            // Attached without first detaching. Settings_PropertyChanged detaches before calling
            // this again, so its reload does not double the handlers.
            this.DragDrop += this.ShellWindow_DragDrop;
            this.DragEnter += this.ShellWindow_DragEnter;
            this.DragOver += this.ShellWindow_DragOver;

            this.UpdateDisplayType();

            if (this.currentMdiChild != null)
            {
                // The merge is undone while the MainWindow reference is still held; it is cleared
                // at the end.
                ToolStripManager.RevertMerge(this.MainMenuStrip, this.currentMdiChild.MainMenuStrip);
            }

            // The file service's New command runs, so advanced mode starts with a fresh workspace.
            this.fileService.NewCommand.Execute(null);

            // The buffering choice shown by the checkbox is applied again, after standard mode had
            // forced it off.
            this.measurementService.BufferToFile = this.menuItemBufferToFile.Checked;

            this.currentMdiChild = null;
        }

        private void UpdateDisplayType()
        {
            // Developer mode is on exactly when the description setting is "Developer". It selects
            // physical display values; every other value selects profile-specific values.
            this.optionsService.IsDeveloperMode = Settings.Default.Description == "Developer";

            if (this.optionsService.IsDeveloperMode)
            {
                this.displayTypeProvider.DisplayType = DisplayType.Physical;
            }
            else
            {
                this.displayTypeProvider.DisplayType = DisplayType.ProfileSpecific;
            }
        }
        #endregion Private Methods

        #region Event Methods

        /// <summary>
        /// Devices can change off the UI thread. Invoke runs the menu update synchronously on the
        /// UI thread, and requires the form's handle to exist.
        /// </summary>
        private void DeviceService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Devices")
            {
                this.Invoke(new Action(() =>
                {
                    this.SetDatabaseMenuItemsState();
                }));
            }
        }

        /// <summary>
        /// Acts only in standard mode: Export and Import are visible when at least one device
        /// exists and hidden when none does. In advanced mode their visibility is left as
        /// LoadAdvancedMode set it.
        /// </summary>
        private void SetDatabaseMenuItemsState()
        {
            if (this.menuItemAdvanced.Enabled)
            {
                if (this.deviceService.Devices.Count >= 1)
                {
                    this.menuItemSaveAll.Visible = true;
                    this.menuItemRestoreAll.Visible = true;
                }
                else
                {
                    this.menuItemSaveAll.Visible = false;
                    this.menuItemRestoreAll.Visible = false;
                }
            }
        }

        private void MenuItemAdvanced_Click(object sender, EventArgs e)
        {
            this.LoadAdvancedMode();
        }

        private void MenuItemStandard_Click(object sender, EventArgs e)
        {
            // Null means no landing page is selected after switching.
            this.LoadStandardMode(null);
        }

        private void AddDeviceMenuItem_Click(object sender, EventArgs e)
        {
            this.connectionService.AddCommand.Execute(null);
        }

        private void UpdateDeviceMenuItem_Click(object sender, EventArgs e)
        {
            this.connectionService.UpdateCommand.Execute(null);
        }

        private void ConnectionStatusMenuItem_Click(object sender, EventArgs e)
        {
            this.connectionService.DetailsCommand.Execute(null);
        }

        /// <summary>
        /// "New" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void NewMenuItem_Click(object sender, EventArgs e)
        {
            this.fileService.NewCommand.Execute(null);
        }

        /// <summary>
        /// "Open" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void OpenMenuItem_Click(object sender, EventArgs e)
        {
            // The file name before the Open command is kept so the warning appears only when a
            // different document was loaded.
            string savedFileName = string.Empty;
            if (this.fileService.ActiveDocument != null)
                savedFileName = this.fileService.ActiveDocument.FileName;

            // Open workspace
            this.fileService.OpenCommand.Execute(null);

            // If new workspace doesn't contain some connected devices, inform user
            if (allMissingData.Count > 0 && savedFileName != this.fileService.ActiveDocument.FileName && this.fileService.ActiveDocument != null)
            {
                List<string> missing = new List<string>();

                // Create list of missing data (remove duplicates)
                foreach (var node in allMissingData)
                {
                    // Each entry becomes a line of the form "- device: name"; duplicates are
                    // dropped, so the count shown is the number of distinct lines.
                    string missingValue = "- " + node.SelectSingleNode("device").InnerText.Trim() + ": " + node.SelectSingleNode("name").InnerText.Trim();
                    if (!missing.Contains(missingValue))
                    {
                        missing.Add(missingValue);
                    }
                }

                // Lines are joined with a comma and a newline for the details section.
                string missingText = string.Join(",\n", missing);

                // Create a messagebox with a show details option
                TaskDialog taskDialog = new TaskDialog();
                taskDialog.Caption = "Warning";
                // The wording is singular for one line and plural for more, and the same rule
                // picks the details text.
                taskDialog.Text = string.Format(CultureInfo.CurrentCulture, missing.Count > 1 ? "{0} parameters in the workspace file couldn't be restored." : "{0} parameter in the workspace file couldn't be restored.", missing.Count);
                taskDialog.Icon = TaskDialogStandardIcon.Warning;
                // The dialog cannot be cancelled and starts with its details collapsed.
                taskDialog.Cancelable = false;

                taskDialog.DetailsExpanded = false;
                taskDialog.DetailsCollapsedLabel = "Show Details";
                taskDialog.DetailsExpandedLabel = "Hide Details";
                taskDialog.DetailsExpandedText = missing.Count > 1 ? "The following workspace parameters don't exist in the device tree:\n" + missingText : "The following workspace parameter doesn't exist in the device tree:\n" + missingText;
                taskDialog.Show();
            }
        }

        /// <summary>
        /// "Save" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void SaveMenuItem_Click(object sender, EventArgs e)
        {
            // Saves only when the command accepts the active document.
            if (this.fileService.SaveCommand.CanExecute(this.fileService.ActiveDocument))
            {
                this.fileService.SaveCommand.Execute(this.fileService.ActiveDocument);
            }
        }

        /// <summary>
        /// "Save As" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void SaveAsMenuItem_Click(object sender, EventArgs e)
        {
            if (this.fileService.SaveAsCommand.CanExecute(this.fileService.ActiveDocument))
            {
                this.fileService.SaveAsCommand.Execute(this.fileService.ActiveDocument);
                // Save As can change the file name, so the title is refreshed after it.
                this.UpdateTitlebar();
            }
        }

        /// <summary>
        /// "Exit" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// "Copy" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            // Every MatrixWindow among the children is asked to copy its selection; other window
            // types are skipped.
            foreach (BaseWindow window in this.childWindows)
            {
                MatrixWindow matrixWindow = window as MatrixWindow;

                if (matrixWindow != null)
                {
                    matrixWindow.CopySelectionToClipboard();
                }
            }
        }

        /// <summary>
        /// "Parameter Explorer" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ParameterExplorerMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the tool window even if it was hidden, since these tool windows hide without
            // being closed.
            this.FocusWindow(typeof(ParameterExplorerWindow));
        }

        /// <summary>
        /// "Event Log" click handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void EventLogMenuItem_Click(object sender, EventArgs e)
        {
            this.FocusWindow(typeof(EventLogWindow));
        }

        /// <summary>
        /// "Measurement List" click handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void MeasurementListMenuItem_Click(object sender, EventArgs e)
        {
            this.FocusWindow(typeof(MeasurementListWindow));
        }

        /// <summary>
        /// "Start" click handler.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void StartMenuItem_Click(object sender, EventArgs e)
        {
            // Acts only while the Measurements menu is visible, which is true only in advanced
            // mode.
            if (this.menuItemMeasurements.Visible)
            {
                this.Cursor = Cursors.WaitCursor;
                // The message boxes appear only when showErrors is true. With false, as set here,
                // every exception from Start is caught and discarded, and the cursor is still
                // restored.
                bool showErrors = false;
                try
                {
                    this.measurementService.Start();
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsNoResponseException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Device is not connected properly", "Start Measurement Failed");
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsRequestIgnoredException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Device is unresponsive", "Start Measurement Failed");
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsMessageLengthException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Incorrect response message", "Start Measurement Failed");
                    }
                }
                catch
                {
                    if (showErrors)
                    {
                        MessageBox.Show("An exception was thrown", "Start Measurement Failed");
                    }
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// "Stop" click handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void StopMenuItem_Click(object sender, EventArgs e)
        {
            // Same structure as Start: only in advanced mode, with every exception from Stop
            // caught and no message while showErrors is false.
            if (this.menuItemMeasurements.Visible)
            {
                this.Cursor = Cursors.WaitCursor;
                bool showErrors = false;
                try
                {
                    this.measurementService.Stop();
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsNoResponseException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Device is not connected properly", "Stop Measurement Failed");
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsRequestIgnoredException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Device is unresponsive", "Stop Measurement Failed");
                    }
                }
                catch (LORREVEX.RT.LORREVEX_RTCommsMessageLengthException)
                {
                    if (showErrors)
                    {
                        MessageBox.Show("Incorrect response message", "Stop Measurement Failed");
                    }
                }
                catch
                {
                    if (showErrors)
                    {
                        MessageBox.Show("An exception was thrown", "Stop Measurement Failed");
                    }
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// "Close All" click handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void CloseAllMenuItem_Click(object sender, EventArgs e)
        {
            // Walks backward because contents are removed during the loop. Only numbered windows
            // (CloseOnHide) are removed; the three tool windows stay.
            for (int i = this.dockingManager.Contents.Count - 1; i >= 0; i--)
            {
                if (this.dockingManager.Contents[i].CloseOnHide)
                {
                    BaseWindow window = this.dockingManager.Contents[i].Control as BaseWindow;
                    this.dockingManager.Contents.Remove(this.dockingManager.Contents[i]);
                    if (window != null)
                    {
                        // Disposal runs DockingContent_Disposed, which removes the window from
                        // childWindows.
                        window.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// "About" click handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        private void OptionsMenuItem_Click(object sender, EventArgs e)
        {
            OptionsDialog options = new OptionsDialog(this.optionsService);
            options.ShowDialog();
        }

        private void SaveBuffersMenuItem_Click(object sender, EventArgs e)
        {
            // Both dialogs are disposed when the using block ends. The save dialog offers only
            // .tdms files and starts in the user's Personal folder.
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            using (SaveBuffersDialog saveBuffersDialog = new SaveBuffersDialog(this.measurementService))
            {
                saveBuffersDialog.FileDlgInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                saveDialog.AddExtension = true;
                saveDialog.Filter = "National Instruments TDMS Files (.tdms)|*.tdms";
                saveDialog.DereferenceLinks = true;

                // The ShowDialog overload from the dialog extender namespace shows the save dialog
                // together with the buffers dialog.
                if (saveDialog.ShowDialog(saveBuffersDialog, this) == DialogResult.OK)
                {
                    // The progress box runs this work with its own worker arguments. The buffers
                    // dialog writes to the chosen file name.
                    DoWorkEventHandler doWork = (s, ev) =>
                    {
                        saveBuffersDialog.Save(s, ev, saveDialog.FileName);
                    };

                    DialogResult result = ProgressBox.Show(this, doWork, true, false);

                    // Abort from the progress box is shown as a failed write, with the file name
                    // in the message.
                    if (result == DialogResult.Abort)
                    {
                        MessageBox.Show(
                            this,
                            string.Format(Resources.ErrorFailedToWriteBuffersText, saveDialog.FileName),
                            Resources.ErrorFailedToWriteBuffersTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// "Numeric" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemNumeric_Click(object sender, EventArgs e)
        {
            // GetData gives null when the data holds no measurement item, and then no window is
            // created.
            LORREVEX.RT.LORREVEX_RTMeasurementItem measurementItem = (LORREVEX.RT.LORREVEX_RTMeasurementItem)this.dragDropData.GetData(typeof(LORREVEX.RT.LORREVEX_RTMeasurementItem));
            if (measurementItem != null)
            {
                NumericWindow window = ServiceLocator.Current.GetInstance<NumericWindow>();
                this.AddWindow(window);
                window.AddMeasurementItem(measurementItem, null, true);
            }
        }

        /// <summary>
        /// "Calibration" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemCalibration_Click(object sender, EventArgs e)
        {
            // Two sources are accepted. An existing data view element is taken out of its old
            // window and moved into the new one. Otherwise a tree node is expected whose database
            // object is a characteristic.
            DataViewElement calibrationElement = this.dragDropData.GetData(typeof(DataViewElement)) as DataViewElement;

            // Is it a calibration parameter?
            if (calibrationElement != null)
            {
                CalibrationWindow form = ServiceLocator.Current.GetInstance<CalibrationWindow>();

                form.ViewType = DataViewElement.ViewType.FullView;
                form.IsDroppable = true;
                // The element leaves its old window before it is added to the new one.
                calibrationElement.RemoveFromWindow();
                form.AddDataView(calibrationElement);

                this.AddWindow(form);
            }
            else
            {
                // Is all data from a get_rt_parm request calibration?
                LORREVEX_TreeNodeObject treeNode = (LORREVEX_TreeNodeObject)this.dragDropData.GetData(typeof(LORREVEX_TreeNodeObject));
                LORREVEX.DB.LORREVEX_DBCharacteristic calibrationParameter = treeNode.dbObject as LORREVEX.DB.LORREVEX_DBCharacteristic;

                if (calibrationParameter != null)
                {
                    LORREVEX.RT.LORREVEX_RTCharacteristic rtCharacteristic = calibrationParameter.DbDevice.rtDevice.rtCharacteristics[calibrationParameter.name];

                    if (rtCharacteristic != null)
                    {
                        CalibrationWindow form = ServiceLocator.Current.GetInstance<CalibrationWindow>();

                        form.ViewType = DataViewElement.ViewType.FullView;
                        form.IsDroppable = true;
                        form.AddCharacteristic(rtCharacteristic);

                        this.AddWindow(form);
                    }
                }
            }
        }

        /// <summary>
        /// "Measurement" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemMeasurement_Click(object sender, EventArgs e)
        {
            // A dropped characteristic becomes a new legacy measurement item, and the Measurement
            // List is brought to the front to show it. Other tree node objects are ignored.
            LORREVEX_TreeNodeObject treeNode = (LORREVEX_TreeNodeObject)this.dragDropData.GetData(typeof(LORREVEX_TreeNodeObject));
            LORREVEX.DB.LORREVEX_DBCharacteristic characteristic = treeNode.dbObject as LORREVEX.DB.LORREVEX_DBCharacteristic;

            if (characteristic != null)
            {
                LORREVEX.RT.LORREVEX_RTMeasurementItem item = new LORREVEX.RT.LORREVEX_RTMeasurementItem(characteristic.DbDevice.rtDevice.rtCharacteristics[characteristic.name]);
                // The item's display mode follows the current display type provider.
                item.DisplayPhysical = this.displayTypeProvider.DisplayType == DisplayType.Physical;
                this.measurementService.LegacyMeasurements.Add(item);

                this.FocusWindow(typeof(MeasurementListWindow));
            }
        }

        /// <summary>
        /// "Graph" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemGraph_Click(object sender, EventArgs e)
        {
            // The stored drop arguments are replayed into the new window's own drop handler, so it
            // takes in the data as if dropped on it directly.
            GraphWindow window = ServiceLocator.Current.GetInstance<GraphWindow>();
            this.AddWindow(window);
            window.Form_DragDrop(sender, this.dragEventArgs);
        }

        /// <summary>
        /// "Matrix" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemMatrix_Click(object sender, EventArgs e)
        {
            // Same replay as Graph, through the matrix window's drop handler.
            MatrixWindow window = ServiceLocator.Current.GetInstance<MatrixWindow>();
            this.AddWindow(window);
            window.MatrixWindow_DragDrop(sender, this.dragEventArgs);
        }

        /// <summary>
        /// "RMS" event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ContextMenuItemRms_Click(object sender, EventArgs e)
        {
            // Same replay as Graph, through the RMS window's drop handler.
            var window = ServiceLocator.Current.GetInstance<RmsWindow>();
            this.AddWindow(window);
            window.Form_DragDrop(sender, this.dragEventArgs);
        }

        private void Content_OnPropertyChanged(Content obj, Content.Property prop)
        {
            // Only changes to display location or size mark the workspace as modified, and only
            // when there is an active document.
            if (prop == Content.Property.DisplayLocation ||
                prop == Content.Property.DisplaySize)
            {
                if (this.fileService.ActiveDocument != null)
                {
                    this.fileService.ActiveDocument.Modified = true;
                }
            }
        }

        /// <summary>
        /// Form load event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ShellWindow_Load(object sender, EventArgs e)
        {
            string landingPageName = null;

            // Subscribed at load, so settings changes can update the title or reload the current
            // mode.
            Settings.Default.PropertyChanged += this.Settings_PropertyChanged;

            // With the startup setting on, the Add command runs first. The quick start wizard
            // follows only if a device then exists and its own setting is on.
            if (Settings.Default.StartupConnectionWizard)
            {
                this.connectionService.AddCommand.Execute(null);

                if (this.deviceService.Devices.Count > 0 && Settings.Default.StartupQuickStart)
                {
                    QuickStartWizard quickStart = new QuickStartWizard();
                    if (quickStart.ShowDialog(this) == DialogResult.OK)
                    {
                        // Only OK passes the chosen page on; any other result leaves the landing
                        // page null.
                        landingPageName = quickStart.SelectedLinkPageName;
                    }
                }
            }

            // The application always starts in standard mode.
            this.LoadStandardMode(landingPageName);
        }

        /// <summary>
        /// Form closing event handler
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ShellWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Measurements stop before the form closes. Device events are unsubscribed so their
            // Invoke is not tried against a closing form.
            this.measurementService.Stop();
            this.deviceService.PropertyChanged -= this.DeviceService_PropertyChanged;
        }

        /// <summary>
        /// Handle drag drop over event
        /// </summary>
        /// <param name="sender">object that the event came from</param>
        /// <param name="e">event args</param>
        private void ShellWindow_DragDrop(object sender, DragEventArgs e)
        {
            // Each context item is available only if its window type accepts the dropped data, so
            // the menu lists only usable targets.
            this.contextMenuItemCalibration.Available = CalibrationWindow.DragDroppable(e);
            this.contextMenuItemNumeric.Available = NumericWindow.DragDroppable(e);
            this.contextMenuItemMeasurement.Available = MeasurementListWindow.DragDroppable(e);
            this.contextMenuItemGraph.Available = GraphWindow.DragDroppable(e);
            this.contextMenuItemMatrix.Available = MatrixWindow.DragDroppable(e);
            this.contextMenuItemRms.Available = RmsWindow.DragDroppable(e);

            // DragEventArgs coordinates are screen coordinates, which is what this Show overload
            // expects.
            this.cmsDragDrop.Show(e.X, e.Y);

            // Stored for the context menu handlers, which run only when the user picks an item
            // after this handler has returned.
            this.dragEventArgs = e;
            this.dragDropData = e.Data;
        }

        /// <summary>
        /// Handle drag enter event
        /// </summary>
        /// <param name="sender">object that the event came from</param>
        /// <param name="e">event args</param>
        private void ShellWindow_DragEnter(object sender, DragEventArgs e)
        {
            // Effect stays None unless some window type accepts the data. Since effect is still
            // None when a branch runs, every branch keeps the effect the drag source offered.
            DragDropEffects effect = DragDropEffects.None;

            if (CalibrationWindow.DragDroppable(e))
            {
                effect = e.Effect;
            }
            else if (NumericWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (MeasurementListWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (GraphWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (MatrixWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (RmsWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }

            e.Effect = effect;
        }

        /// <summary>
        /// Handle drag over event
        /// </summary>
        /// <param name="sender">object that the event came from</param>
        /// <param name="e">event args</param>
        private void ShellWindow_DragOver(object sender, DragEventArgs e)
        {
            // Same rule as DragEnter, checked again on every move over the form.
            DragDropEffects effect = DragDropEffects.None;

            if (CalibrationWindow.DragDroppable(e))
            {
                effect = e.Effect;
            }
            else if (NumericWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (MeasurementListWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (GraphWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (MatrixWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }
            else if (RmsWindow.DragDroppable(e))
            {
                effect = e.Effect | effect;
            }

            e.Effect = effect;
        }

        /// <summary>
        /// Handle Docking Content Disposed event.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Sender event</param>
        private void DockingContent_Disposed(object sender, EventArgs e)
        {
            // Keeps childWindows in step with the live windows, so Save, numbering and
            // ClearWindows see no disposed ones.
            BaseWindow window = sender as BaseWindow;
            if (window != null)
            {
                window.Close();
                this.childWindows.Remove(window);
            }
        }

        /// <summary>
        /// MDI Parent client mouse painting event.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event</param>
        private void MdiClient_Paint(object sender, PaintEventArgs e)
        {
            MdiClient client = (MdiClient)sender;

            // The using block disposes the bitmap obtained for this paint once it is drawn.
            using (Bitmap backgroundImage = Resources.BelbeZa)
            {
                // Drawn at 30% size with a 10-pixel margin from the bottom-right. A 500x200 image
                // is drawn as 150x60 with its top-left at (width-160, height-70).
                const float SCALE = 0.3f;
                int width = (int)(backgroundImage.Width * SCALE);
                int height = (int)(backgroundImage.Height * SCALE);

                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                e.Graphics.DrawImage(
                    backgroundImage,
                    client.ClientSize.Width - (width + 10),
                    client.ClientSize.Height - (height + 10),
                    width,
                    height);
            }
        }

        /// <summary>
        /// Runs when the measurement service changes status.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void MeasurementService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsRunning changes matter here. The check runs before marshalling, so other
            // changes never reach the UI thread.
            if (e.PropertyName != "IsRunning")
            {
                return;
            }

            if (this.InvokeRequired)
            {
                // Runs the handler again synchronously on the UI thread with the same sender and
                // arguments.
                this.Invoke(new PropertyChangedEventHandler(this.MeasurementService_PropertyChanged), sender, e);
                return;
            }

            // With no devices every measurement item is disabled, whatever the running state.
            if (this.deviceService.Devices.Count > 0)
            {
                if (this.measurementService.IsRunning)
                {
                    this.menuItemStart.Enabled = false;
                    this.menuItemSaveBuffers.Enabled = false;
                    this.menuItemBufferToFile.Enabled = false;
                    this.menuItemStop.Enabled = true;

                    // While running, the status icon is shown and the first device's link
                    // heartbeat drives DeviceLink_Heartbeat.
                    this.AddStatusItem(this.measurementStatus);

                    // Attach heartbeat event
                    this.deviceService.Devices[0].BaseDevice.rtLink.EventRTLinkHeartBeatProcessorThread += new LORREVEX.RT.LinkBase.RTLinkHeartBeat(this.DeviceLink_Heartbeat);
                }
                else
                {
                    // After stopping, Start, Save Buffers and Buffer To Disk are enabled only if
                    // measurements exist.
                    if (this.measurementService.Measurements.Count > 0)
                    {
                        this.menuItemStart.Enabled = true;
                        this.menuItemSaveBuffers.Enabled = true;
                        this.menuItemBufferToFile.Enabled = true;
                    }
                    else
                    {
                        this.menuItemStart.Enabled = false;
                        this.menuItemSaveBuffers.Enabled = false;
                        this.menuItemBufferToFile.Enabled = false;
                    }

                    this.menuItemStop.Enabled = false;
                    this.RemoveItem(this.measurementStatus);

                    // Detach heartbeat event
                    this.deviceService.Devices[0].BaseDevice.rtLink.EventRTLinkHeartBeatProcessorThread -= new LORREVEX.RT.LinkBase.RTLinkHeartBeat(this.DeviceLink_Heartbeat);
                }
            }
            else
            {
                this.menuItemStart.Enabled = false;
                this.menuItemSaveBuffers.Enabled = false;
                this.menuItemStop.Enabled = false;
                this.menuItemBufferToFile.Enabled = false;
            }
        }

        /// <summary>
        /// Runs when the measurement collection changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void Measurements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only in advanced mode. The three items follow whether any measurements exist,
            // whatever the running state.
            if (this.menuItemStandard.Enabled)
            {
                if (this.measurementService.Measurements.Count > 0)
                {
                    this.menuItemStart.Enabled = true;
                    this.menuItemSaveBuffers.Enabled = true;
                    this.menuItemBufferToFile.Enabled = true;
                }
                else
                {
                    this.menuItemStart.Enabled = false;
                    this.menuItemSaveBuffers.Enabled = false;
                    this.menuItemBufferToFile.Enabled = false;
                }
            }
        }

        private void DeviceLink_Heartbeat()
        {
            // The heartbeat arrives on a link processor thread. Invoke blocks that thread until
            // the poll has run on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.DeviceLink_Heartbeat));
                return;
            }

            // Every device's link is polled. Any exception is discarded, so none reaches the
            // heartbeat thread.
            try
            {
                foreach (var device in this.deviceService.Devices)
                {
                    device.BaseDevice.rtLink.PollUpdateMeasurements();
                }
            }
            catch
            {
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing is done while a settings upgrade is pending.
            if (!Settings.Default.IsUpgradeNeeded)
            {
                if (e.PropertyName == "Description")
                {
                    this.UpdateTitlebar();
                }
                else if (e.PropertyName == "Authority")
                {
                    // An Authority change reloads the current mode. In advanced mode the drag
                    // handlers are detached first, because LoadAdvancedMode attaches them again.
                    if (this.menuItemStandard.Enabled)
                    {
                        this.DragDrop -= this.ShellWindow_DragDrop;
                        this.DragEnter -= this.ShellWindow_DragEnter;
                        this.DragOver -= this.ShellWindow_DragOver;

                        this.measurementService.Reset();
                        this.LoadAdvancedMode();
                    }
                    else
                    {
                        this.LoadStandardMode(null);
                    }
                }
            }
        }

        /// <summary>
        /// Handle About to Show Event to add recently used files
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void MenuItemFile_DropDownOpened(object sender, EventArgs e)
        {
            // The recent files submenu is rebuilt each time the File menu opens, only in advanced
            // mode and only when recent files exist. Otherwise the submenu and its separator are
            // hidden.
            if (this.fileService.RecentFileList.RecentFiles.Any() && this.menuItemStandard.Enabled)
            {
                this.menuSeparatorRecentFiles.Visible = true;
                this.menuItemRecentFiles.Visible = true;

                this.menuItemRecentFiles.DropDownItems.Clear();

                for (int i = 0; i < this.fileService.RecentFileList.RecentFiles.Count; i++)
                {
                    RecentFile recentFile = this.fileService.RecentFileList.RecentFiles[i];

                    // The first nine entries get access keys &1 to &9, the tenth gets 1&0, and
                    // later ones a plain space. The third file shows as "&3 " plus its shortened
                    // path.
                    string accelText = " ";
                    if (i >= 0 && i < 9)
                    {
                        accelText = "&" + (i + 1);
                    }
                    else if (i == 9)
                    {
                        accelText = 1 + "&" + 0;
                    }

                    // The full path stays in the tool tip. The menu text uses the shortened form
                    // returned by NativeMethods.PathCompact with 40 as the length.
                    string fileName = NativeMethods.PathCompact(recentFile.Path, 40);

                    ToolStripItem newItem = new ToolStripMenuItem();
                    newItem.ToolTipText = recentFile.Path;
                    newItem.Text = accelText + " " + fileName;
                    // recentFile is declared inside the loop, so each handler captures its own
                    // file path.
                    newItem.Click += (s, ev) =>
                    {
                        this.fileService.OpenCommand.Execute(recentFile.Path);
                    };

                    this.menuItemRecentFiles.DropDownItems.Add((ToolStripMenuItem)newItem);
                }
            }
            else
            {
                this.menuSeparatorRecentFiles.Visible = false;
                this.menuItemRecentFiles.Visible = false;
            }
        }

        private void MenuItemBufferToFile_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the checkbox immediately. CheckOnClick toggles it on each click.
            this.measurementService.BufferToFile = this.menuItemBufferToFile.Checked;
        }

        private void MenuItemDevice_DropDownOpening(object sender, EventArgs e)
        {
            // In standard mode the Device menu's opening is passed to the MainWindow, whose items
            // are merged into this menu.
            if (this.currentMdiChild != null)
            {
                this.currentMdiChild.OnDropDownOpening(sender, e);
            }
        }
        #endregion Event Methods

        protected override void WndProc(ref Message m)
        {
            // The custom message brings this instance forward. Every message still goes on to the
            // base handler.
            if (m.Msg == NativeMethods.WM_SHOW_RUNNING_INSTANCE)
            {
                this.ShowRunningInstance();
            }

            base.WndProc(ref m);
        }

        private void ShowRunningInstance()
        {
            // A minimized window is restored first. Setting TopMost true and then back to its old
            // value raises the window above others without leaving it topmost.
            if (this.WindowState == FormWindowState.Minimized)
            {
                NativeMethods.ShowWindow(this.Handle, NativeMethods.SW_RESTORE);
            }

            var topMost = this.TopMost;
            this.TopMost = true;
            this.TopMost = topMost;
        }

        private void SaveAllConfigurationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Devices are copied to an array, so the dialog and the default command work from one
            // snapshot.
            BelbeZa.MotionBench.Devices.Domain.Device[] devices = this.deviceService.Devices.ToArray();

            using (SaveAllToFileDialog form = new SaveAllToFileDialog(devices))
            {
                // Target for %Configurations%: a folder under the common application data folder.
                string configPath =
                    Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "BelbeZa\\MotionBench\\Configurations");

                // Only the default export path has %Configurations% replaced. A path the user has
                // changed is used as stored.
                string exportPath = Settings.Default.ExportPath;
                object exportPathDefault = Settings.Default.Properties["ExportPath"].DefaultValue;
                if (exportPath.Equals(exportPathDefault))
                {
                    exportPath = exportPath.Replace("%Configurations%", configPath);
                }

                string postExportCommand = Settings.Default.PostExportCommand;
                object postExportCommandDefault = Settings.Default.Properties["PostExportCommand"].DefaultValue;
                // A default command gets %Configurations% replaced and a quoted list of 1-based
                // device numbers appended. With three devices that adds " \"1,2,3\"". A changed
                // command is left as stored.
                if (postExportCommand.Equals(postExportCommandDefault))
                {
                    postExportCommand = postExportCommand.Replace("%Configurations%", configPath);
                    postExportCommand += " \"" + string.Join(",", devices.ToList().Select((x, i) => i + 1).ToArray()) + "\"";
                }

                form.LoadSettings(this.saveAllToFileSettings, exportPath, postExportCommand);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // On OK the dialog's choices are remembered for next time, and the path and
                    // command are written to the settings.
                    this.saveAllToFileSettings = form.DeviceExportSettingList;
                    Settings.Default.ExportPath = form.FileName;
                    Settings.Default.PostExportCommand = form.CommandText;

                    // If the export fails, the post-export command does not run.
                    if (!this.databaseController.ExportAll(this, form.DatabaseExportSettingList))
                    {
                        return;
                    }

                    this.RunCommand(form.CommandText);
                }
            }
        }

        private void RestoreAllConfigurationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BelbeZa.MotionBench.Devices.Domain.Device[] devices = this.deviceService.Devices.ToArray();

            using (RestoreAllFromFileDialog form = new RestoreAllFromFileDialog(devices))
            {
                string configPath =
                       Path.Combine(
                           Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                           "BelbeZa\\MotionBench\\Configurations");

                string exportPath = Settings.Default.ImportPath;
                // Only the default import path has %Configurations% replaced.
                object exportPathDefault = Settings.Default.Properties["ImportPath"].DefaultValue;
                if (exportPath.Equals(exportPathDefault))
                {
                    exportPath = exportPath.Replace("%Configurations%", configPath);
                }

                // replace %Configurations%
                string preRestoreCommand = Settings.Default.PreImportCommand;
                object preRestoreCommandDefault = Settings.Default.Properties["PreImportCommand"].DefaultValue;
                // A default pre-import command gets %Configurations% replaced and the device names
                // appended as one quoted list. Devices A and B add " \"A,B\"".
                if (preRestoreCommand.Equals(preRestoreCommandDefault))
                {
                    preRestoreCommand = preRestoreCommand.Replace("%Configurations%", configPath);
                    preRestoreCommand += " \"" + string.Join(",", devices.ToList().Select(x => x.Name).ToArray()) + "\"";
                }

                form.LoadSettings(this.restoreAllFromFileSettings, exportPath, preRestoreCommand);

                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.restoreAllFromFileSettings = form.SelectedDeviceNames;
                    Settings.Default.ImportPath = form.FileName;
                    Settings.Default.PreImportCommand = form.CommandText;

                    // The pre-import command runs and is waited on before the import, with the
                    // chosen file and device mapping.
                    this.RunCommand(form.CommandText);
                    this.databaseController.ImportAll(this, form.DeviceSelectedDeviceNameMap, form.FileName);
                }
            }
        }

        private void RunCommand(string command)
        {
            // An empty or null command runs nothing. Otherwise cmd.exe runs it through /c with the
            // whole command quoted, so "copy a b" becomes /c "copy a b". WaitForExit blocks the
            // calling thread until the command ends.
            if (!string.IsNullOrEmpty(command))
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "cmd.exe";
                psi.Arguments = "/c \"" + command + "\"";
                Process process = Process.Start(psi);
                process.WaitForExit();
            }
        }

        #region InitializeComponent
        /// <summary>
        /// Builds the menus, strips and drag-drop context menu and wires their handlers. The form
        /// starts in the standard-mode state: Advanced disabled; Edit, Measurements, Windows,
        /// Export and Import hidden; Start and Stop disabled; drops allowed; and IsMdiContainer
        /// set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShellWindow));

            this.toolTip = new ToolTip(this.components);
            this.cmsDragDrop = new ContextMenuStrip(this.components);
            this.contextMenuItemCalibration = new ToolStripMenuItem();
            this.contextMenuItemNumeric = new ToolStripMenuItem();
            this.contextMenuItemMeasurement = new ToolStripMenuItem();
            this.contextMenuItemGraph = new ToolStripMenuItem();
            this.contextMenuItemMatrix = new ToolStripMenuItem();
            this.contextMenuItemRms = new ToolStripMenuItem();
            this.statusStrip = new StatusStrip();
            this.toolStripStatusLabel_DAQState = new ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.tspbProgressBar = new ToolStripProgressBar();
            this.toolStrip = new ToolStrip();
            this.toolStripItemNew = new ToolStripButton();
            this.toolStripItemOpen = new ToolStripButton();
            this.toolStripItemSave = new ToolStripButton();
            this.toolStripSeparatorFile = new ToolStripSeparator();
            this.menuStrip = new MenuStrip();
            this.menuItemFile = new ToolStripMenuItem();
            this.menuItemNew = new ToolStripMenuItem();
            this.menuItemOpen = new ToolStripMenuItem();
            this.menuSeparatorSave = new ToolStripSeparator();
            this.menuItemSave = new ToolStripMenuItem();
            this.menuItemSaveAs = new ToolStripMenuItem();
            this.menuItemRestoreAll = new ToolStripMenuItem();
            this.menuItemSaveAll = new ToolStripMenuItem();
            this.menuSeparatorRecentFiles = new ToolStripSeparator();
            this.menuItemRecentFiles = new ToolStripMenuItem();
            this.blahToolStripMenuItem = new ToolStripMenuItem();
            this.menuSeparatorExit = new ToolStripSeparator();
            this.menuItemExit = new ToolStripMenuItem();
            this.menuItemDevice = new ToolStripMenuItem();
            this.menuItemConfigurationMode = new ToolStripMenuItem();
            this.menuItemStandard = new ToolStripMenuItem();
            this.menuItemAdvanced = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.menuItemAdd = new ToolStripMenuItem();
            this.menuItemUpdate = new ToolStripMenuItem();
            this.menuItemConnectionStatus = new ToolStripMenuItem();
            this.menuItemView = new ToolStripMenuItem();
            this.menuItemParameterExplorer = new ToolStripMenuItem();
            this.menuItemMeasurementList = new ToolStripMenuItem();
            this.menuItemEventLog = new ToolStripMenuItem();
            this.menuItemEdit = new ToolStripMenuItem();
            this.menuItemCut = new ToolStripMenuItem();
            this.menuItemCopy = new ToolStripMenuItem();
            this.menuItemPaste = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.menuItemMeasurements = new ToolStripMenuItem();
            this.menuItemStart = new ToolStripMenuItem();
            this.menuItemStop = new ToolStripMenuItem();
            this.menuItemBufferToFile = new ToolStripMenuItem();
            this.menuItemSaveBuffers = new ToolStripMenuItem();
            this.menuItemWindows = new ToolStripMenuItem();
            this.menuItemCloseAll = new ToolStripMenuItem();
            this.menuItemTools = new ToolStripMenuItem();
            this.menuItemOptions = new ToolStripMenuItem();
            this.menuItemHelp = new ToolStripMenuItem();
            this.menuItemAbout = new ToolStripMenuItem();
            this.cmsDragDrop.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();

            // cmsDragDrop
            this.cmsDragDrop.Items.AddRange(new ToolStripItem[] {
            this.contextMenuItemCalibration,
            this.contextMenuItemNumeric,
            this.contextMenuItemMeasurement,
            this.contextMenuItemGraph,
            this.contextMenuItemMatrix,
            this.contextMenuItemRms});
            this.cmsDragDrop.Name = "cmsDragDrop";
            this.cmsDragDrop.Size = new Size(274, 136);

            // contextMenuItemCalibration
            this.contextMenuItemCalibration.Name = "contextMenuItemCalibration";
            this.contextMenuItemCalibration.Size = new Size(273, 22);
            this.contextMenuItemCalibration.Text = "Show in new Calibration Window";
            this.contextMenuItemCalibration.Click += new EventHandler(this.ContextMenuItemCalibration_Click);

            // contextMenuItemNumeric
            this.contextMenuItemNumeric.Name = "contextMenuItemNumeric";
            this.contextMenuItemNumeric.Size = new Size(273, 22);
            this.contextMenuItemNumeric.Text = "Show in new Numeric Window";
            this.contextMenuItemNumeric.Click += new EventHandler(this.ContextMenuItemNumeric_Click);

            // contextMenuItemMeasurement
            this.contextMenuItemMeasurement.Name = "contextMenuItemMeasurement";
            this.contextMenuItemMeasurement.Size = new Size(273, 22);
            this.contextMenuItemMeasurement.Text = "Show in Measurement Window";
            this.contextMenuItemMeasurement.Click += new EventHandler(this.ContextMenuItemMeasurement_Click);

            // contextMenuItemGraph
            this.contextMenuItemGraph.Name = "contextMenuItemGraph";
            this.contextMenuItemGraph.Size = new Size(273, 22);
            this.contextMenuItemGraph.Text = "Show in new Graph Window";
            this.contextMenuItemGraph.Click += new EventHandler(this.ContextMenuItemGraph_Click);

            // contextMenuItemMatrix
            this.contextMenuItemMatrix.Name = "contextMenuItemMatrix";
            this.contextMenuItemMatrix.Size = new Size(273, 22);
            this.contextMenuItemMatrix.Text = "Show in new Numeric Matrix Window";
            this.contextMenuItemMatrix.Click += new EventHandler(this.ContextMenuItemMatrix_Click);

            // contextMenuItemRms
            this.contextMenuItemRms.Name = "contextMenuItemRms";
            this.contextMenuItemRms.Size = new Size(273, 22);
            this.contextMenuItemRms.Text = "Show in RMS Window";
            this.contextMenuItemRms.Click += new EventHandler(this.ContextMenuItemRms_Click);

            // statusStrip
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel_DAQState,
            this.toolStripStatusLabel1,
            this.tspbProgressBar});
            this.statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new Point(0, 708);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.ShowItemToolTips = true;
            this.statusStrip.Size = new Size(1008, 22);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";

            // toolStripStatusLabel_DAQState
            this.toolStripStatusLabel_DAQState.Name = "toolStripStatusLabel_DAQState";
            this.toolStripStatusLabel_DAQState.Size = new Size(0, 17);

            // toolStripStatusLabel1
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(0, 17);

            // tspbProgressBar
            this.tspbProgressBar.Name = "tspbProgressBar";
            this.tspbProgressBar.Size = new Size(100, 16);
            this.tspbProgressBar.Visible = false;

            // toolStrip
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripItemNew,
            this.toolStripItemOpen,
            this.toolStripItemSave,
            this.toolStripSeparatorFile});
            this.toolStrip.Location = new Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new Padding(12, 0, 1, 0);
            this.toolStrip.Size = new Size(1008, 25);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "ToolStrip";

            // toolStripItemNew
            this.toolStripItemNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripItemNew.Image = ((Image)(resources.GetObject("toolStripItemNew.Image")));
            this.toolStripItemNew.ImageTransparentColor = Color.Black;
            this.toolStripItemNew.Name = "toolStripItemNew";
            this.toolStripItemNew.Size = new Size(23, 22);
            this.toolStripItemNew.Text = "New Workspace (Ctrl+N)";
            this.toolStripItemNew.Click += new EventHandler(this.NewMenuItem_Click);

            // toolStripItemOpen
            this.toolStripItemOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripItemOpen.Image = ((Image)(resources.GetObject("toolStripItemOpen.Image")));
            this.toolStripItemOpen.ImageTransparentColor = Color.Black;
            this.toolStripItemOpen.Name = "toolStripItemOpen";
            this.toolStripItemOpen.Size = new Size(23, 22);
            this.toolStripItemOpen.Text = "Open Workspace (Ctrl+O)";
            this.toolStripItemOpen.Click += new EventHandler(this.OpenMenuItem_Click);

            // toolStripItemSave
            this.toolStripItemSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripItemSave.Image = ((Image)(resources.GetObject("toolStripItemSave.Image")));
            this.toolStripItemSave.ImageTransparentColor = Color.Black;
            this.toolStripItemSave.Name = "toolStripItemSave";
            this.toolStripItemSave.Size = new Size(23, 22);
            this.toolStripItemSave.Text = "Save Workspace (Ctrl+S)";
            this.toolStripItemSave.Click += new EventHandler(this.SaveMenuItem_Click);

            // toolStripSeparatorFile
            this.toolStripSeparatorFile.Name = "toolStripSeparatorFile";
            this.toolStripSeparatorFile.Size = new Size(6, 25);

            // menuStrip
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.menuItemFile,
            this.menuItemDevice,
            this.menuItemView,
            this.menuItemEdit,
            this.menuItemMeasurements,
            this.menuItemWindows,
            this.menuItemTools,
            this.menuItemHelp});
            this.menuStrip.Location = new Point(0, 0);
            this.menuStrip.MdiWindowListItem = this.menuItemWindows;
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.ShowItemToolTips = true;
            this.menuStrip.Size = new Size(1008, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";

            // menuItemFile
            this.menuItemFile.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemNew,
            this.menuItemOpen,
            this.menuSeparatorSave,
            this.menuItemSave,
            this.menuItemSaveAs,
            this.menuItemRestoreAll,
            this.menuItemSaveAll,
            this.menuSeparatorRecentFiles,
            this.menuItemRecentFiles,
            this.menuSeparatorExit,
            this.menuItemExit});
            this.menuItemFile.ImageTransparentColor = SystemColors.ActiveBorder;
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new Size(37, 20);
            this.menuItemFile.Text = "&File";
            this.menuItemFile.DropDownOpened += new EventHandler(this.MenuItemFile_DropDownOpened);

            // menuItemNew
            this.menuItemNew.Image = ((Image)(resources.GetObject("menuItemNew.Image")));
            this.menuItemNew.ImageTransparentColor = Color.Black;
            this.menuItemNew.Name = "menuItemNew";
            this.menuItemNew.ShortcutKeys = Keys.N | Keys.Control;
            this.menuItemNew.Size = new Size(180, 22);
            this.menuItemNew.Text = "&New";
            this.menuItemNew.Click += new EventHandler(this.NewMenuItem_Click);

            // menuItemOpen
            this.menuItemOpen.Image = ((Image)(resources.GetObject("menuItemOpen.Image")));
            this.menuItemOpen.ImageTransparentColor = Color.Black;
            this.menuItemOpen.Name = "menuItemOpen";
            this.menuItemOpen.ShortcutKeys = Keys.O | Keys.Control;
            this.menuItemOpen.Size = new Size(180, 22);
            this.menuItemOpen.Text = "&Open";
            this.menuItemOpen.Click += new EventHandler(this.OpenMenuItem_Click);

            // menuSeparatorSave
            this.menuSeparatorSave.Name = "menuSeparatorSave";
            this.menuSeparatorSave.Size = new Size(177, 6);

            // menuItemSave
            this.menuItemSave.Image = ((Image)(resources.GetObject("menuItemSave.Image")));
            this.menuItemSave.ImageTransparentColor = Color.Black;
            this.menuItemSave.Name = "menuItemSave";
            this.menuItemSave.ShortcutKeys = Keys.S | Keys.Control;
            this.menuItemSave.Size = new Size(180, 22);
            this.menuItemSave.Text = "&Save";
            this.menuItemSave.Click += new EventHandler(this.SaveMenuItem_Click);

            // menuItemSaveAs
            this.menuItemSaveAs.Name = "menuItemSaveAs";
            this.menuItemSaveAs.Size = new Size(180, 22);
            this.menuItemSaveAs.Text = "Save &As";
            this.menuItemSaveAs.Click += new EventHandler(this.SaveAsMenuItem_Click);

            // menuItemRestoreAll
            this.menuItemRestoreAll.Name = "menuItemRestoreAll";
            this.menuItemRestoreAll.Size = new Size(180, 22);
            this.menuItemRestoreAll.Text = "Import...";
            this.menuItemRestoreAll.Visible = false;
            this.menuItemRestoreAll.Click += new EventHandler(this.RestoreAllConfigurationsToolStripMenuItem_Click);

            // menuItemSaveAll
            this.menuItemSaveAll.Name = "menuItemSaveAll";
            this.menuItemSaveAll.Size = new Size(180, 22);
            this.menuItemSaveAll.Text = "Export...";
            this.menuItemSaveAll.Visible = false;
            this.menuItemSaveAll.Click += new EventHandler(this.SaveAllConfigurationsToolStripMenuItem_Click);

            // menuSeparatorRecentFiles
            this.menuSeparatorRecentFiles.Name = "menuSeparatorRecentFiles";
            this.menuSeparatorRecentFiles.Size = new Size(177, 6);

            // menuItemRecentFiles
            this.menuItemRecentFiles.DropDownItems.AddRange(new ToolStripItem[] {
            this.blahToolStripMenuItem});
            this.menuItemRecentFiles.Name = "menuItemRecentFiles";
            this.menuItemRecentFiles.Size = new Size(180, 22);
            this.menuItemRecentFiles.Text = "Recent &Files";

            // blahToolStripMenuItem
            this.blahToolStripMenuItem.Name = "blahToolStripMenuItem";
            this.blahToolStripMenuItem.Size = new Size(97, 22);
            this.blahToolStripMenuItem.Text = "Blah";

            // menuSeparatorExit
            this.menuSeparatorExit.Name = "menuSeparatorExit";
            this.menuSeparatorExit.Size = new Size(177, 6);

            // menuItemExit
            this.menuItemExit.Name = "menuItemExit";
            this.menuItemExit.Size = new Size(180, 22);
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new EventHandler(this.ExitMenuItem_Click);

            // menuItemDevice
            this.menuItemDevice.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemConfigurationMode,
            this.toolStripSeparator4,
            this.menuItemAdd,
            this.menuItemUpdate,
            this.menuItemConnectionStatus});
            this.menuItemDevice.Name = "menuItemDevice";
            this.menuItemDevice.Size = new Size(54, 20);
            this.menuItemDevice.Text = "&Device";
            this.menuItemDevice.DropDownOpening += new EventHandler(this.MenuItemDevice_DropDownOpening);

            // menuItemConfigurationMode
            this.menuItemConfigurationMode.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemStandard,
            this.menuItemAdvanced});
            this.menuItemConfigurationMode.Name = "menuItemConfigurationMode";
            this.menuItemConfigurationMode.Size = new Size(196, 22);
            this.menuItemConfigurationMode.Text = "Configuration &Mode";

            // menuItemStandard
            this.menuItemStandard.Name = "menuItemStandard";
            this.menuItemStandard.Size = new Size(127, 22);
            this.menuItemStandard.Text = "&Standard";
            this.menuItemStandard.Click += new EventHandler(this.MenuItemStandard_Click);

            // menuItemAdvanced
            this.menuItemAdvanced.Enabled = false;
            this.menuItemAdvanced.Name = "menuItemAdvanced";
            this.menuItemAdvanced.Size = new Size(127, 22);
            this.menuItemAdvanced.Text = "&Advanced";
            this.menuItemAdvanced.Click += new EventHandler(this.MenuItemAdvanced_Click);

            // toolStripSeparator4
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(193, 6);

            // menuItemAdd
            this.menuItemAdd.Image = Resources.driveAdd16;
            this.menuItemAdd.Name = "menuItemAdd";
            this.menuItemAdd.ShortcutKeys = Keys.F8;
            this.menuItemAdd.Size = new Size(196, 22);
            this.menuItemAdd.Text = "&Add...";
            this.menuItemAdd.Click += new EventHandler(this.AddDeviceMenuItem_Click);

            // menuItemUpdate
            this.menuItemUpdate.Image = Resources.firmwareUpdate16;
            this.menuItemUpdate.Name = "menuItemUpdate";
            this.menuItemUpdate.ShortcutKeys = Keys.F9;
            this.menuItemUpdate.Size = new Size(196, 22);
            this.menuItemUpdate.Text = "&Update...";
            this.menuItemUpdate.Click += new EventHandler(this.UpdateDeviceMenuItem_Click);

            // menuItemConnectionStatus
            this.menuItemConnectionStatus.Image = Resources.driveStatus16;
            this.menuItemConnectionStatus.Name = "menuItemConnectionStatus";
            this.menuItemConnectionStatus.ShortcutKeys = Keys.F10;
            this.menuItemConnectionStatus.Size = new Size(196, 22);
            this.menuItemConnectionStatus.Text = "Connection &Status";
            this.menuItemConnectionStatus.Click += new EventHandler(this.ConnectionStatusMenuItem_Click);

            // menuItemView
            this.menuItemView.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemParameterExplorer,
            this.menuItemMeasurementList,
            this.menuItemEventLog});
            this.menuItemView.Name = "menuItemView";
            this.menuItemView.Size = new Size(44, 20);
            this.menuItemView.Text = "&View";

            // menuItemParameterExplorer
            this.menuItemParameterExplorer.Image = Resources.explore16;
            this.menuItemParameterExplorer.Name = "menuItemParameterExplorer";
            this.menuItemParameterExplorer.Size = new Size(173, 22);
            this.menuItemParameterExplorer.Text = "Parameter Explorer";
            this.menuItemParameterExplorer.Click += new EventHandler(this.ParameterExplorerMenuItem_Click);

            // menuItemMeasurementList
            this.menuItemMeasurementList.Image = Resources.list16;
            this.menuItemMeasurementList.Name = "menuItemMeasurementList";
            this.menuItemMeasurementList.Size = new Size(173, 22);
            this.menuItemMeasurementList.Text = "Measurement List";
            this.menuItemMeasurementList.Click += new EventHandler(this.MeasurementListMenuItem_Click);

            // menuItemEventLog
            this.menuItemEventLog.Image = Resources.events16;
            this.menuItemEventLog.Name = "menuItemEventLog";
            this.menuItemEventLog.Size = new Size(173, 22);
            this.menuItemEventLog.Text = "Event Log";
            this.menuItemEventLog.Click += new EventHandler(this.EventLogMenuItem_Click);

            // menuItemEdit
            this.menuItemEdit.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemCut,
            this.menuItemCopy,
            this.menuItemPaste,
            this.toolStripSeparator7});
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Size = new Size(39, 20);
            this.menuItemEdit.Text = "&Edit";
            this.menuItemEdit.Visible = false;

            // menuItemCut
            this.menuItemCut.Image = ((Image)(resources.GetObject("menuItemCut.Image")));
            this.menuItemCut.ImageTransparentColor = Color.Black;
            this.menuItemCut.Name = "menuItemCut";
            this.menuItemCut.ShortcutKeys = Keys.X | Keys.Control;
            this.menuItemCut.Size = new Size(144, 22);
            this.menuItemCut.Text = "Cu&t";

            // menuItemCopy
            this.menuItemCopy.Image = ((Image)(resources.GetObject("menuItemCopy.Image")));
            this.menuItemCopy.ImageTransparentColor = Color.Black;
            this.menuItemCopy.Name = "menuItemCopy";
            this.menuItemCopy.ShortcutKeys = Keys.C | Keys.Control;
            this.menuItemCopy.Size = new Size(144, 22);
            this.menuItemCopy.Text = "&Copy";
            this.menuItemCopy.Click += new EventHandler(this.CopyMenuItem_Click);

            // menuItemPaste
            this.menuItemPaste.Image = ((Image)(resources.GetObject("menuItemPaste.Image")));
            this.menuItemPaste.ImageTransparentColor = Color.Black;
            this.menuItemPaste.Name = "menuItemPaste";
            this.menuItemPaste.ShortcutKeys = Keys.V | Keys.Control;
            this.menuItemPaste.Size = new Size(144, 22);
            this.menuItemPaste.Text = "&Paste";

            // toolStripSeparator7
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(141, 6);

            // menuItemMeasurements
            this.menuItemMeasurements.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemStart,
            this.menuItemStop,
            this.menuItemBufferToFile,
            this.menuItemSaveBuffers});
            this.menuItemMeasurements.Name = "menuItemMeasurements";
            this.menuItemMeasurements.Size = new Size(97, 20);
            this.menuItemMeasurements.Text = "Measurements";
            this.menuItemMeasurements.Visible = false;

            // menuItemStart
            this.menuItemStart.Enabled = false;
            this.menuItemStart.Image = Resources.start16;
            this.menuItemStart.Name = "menuItemStart";
            this.menuItemStart.ShortcutKeys = Keys.F5;
            this.menuItemStart.Size = new Size(149, 22);
            this.menuItemStart.Text = "Start";
            this.menuItemStart.Click += new EventHandler(this.StartMenuItem_Click);

            // menuItemStop
            this.menuItemStop.Enabled = false;
            this.menuItemStop.Image = Resources.stop16;
            this.menuItemStop.Name = "menuItemStop";
            this.menuItemStop.ShortcutKeys = Keys.F5 | Keys.Shift;
            this.menuItemStop.Size = new Size(149, 22);
            this.menuItemStop.Text = "Stop";
            this.menuItemStop.Click += new EventHandler(this.StopMenuItem_Click);

            // menuItemBufferToFile
            this.menuItemBufferToFile.CheckOnClick = true;
            this.menuItemBufferToFile.Enabled = false;
            this.menuItemBufferToFile.Name = "menuItemBufferToFile";
            this.menuItemBufferToFile.Size = new Size(149, 22);
            this.menuItemBufferToFile.Text = "Buffer To Disk";
            this.menuItemBufferToFile.CheckedChanged += new EventHandler(this.MenuItemBufferToFile_CheckedChanged);

            // menuItemSaveBuffers
            this.menuItemSaveBuffers.Enabled = false;
            this.menuItemSaveBuffers.Image = Resources.saveTable16;
            this.menuItemSaveBuffers.Name = "menuItemSaveBuffers";
            this.menuItemSaveBuffers.Size = new Size(149, 22);
            this.menuItemSaveBuffers.Text = "Save Buffers...";
            this.menuItemSaveBuffers.Click += new EventHandler(this.SaveBuffersMenuItem_Click);

            // menuItemWindows
            this.menuItemWindows.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemCloseAll});
            this.menuItemWindows.Name = "menuItemWindows";
            this.menuItemWindows.Size = new Size(68, 20);
            this.menuItemWindows.Text = "&Windows";
            this.menuItemWindows.Visible = false;

            // menuItemCloseAll
            this.menuItemCloseAll.Name = "menuItemCloseAll";
            this.menuItemCloseAll.Size = new Size(120, 22);
            this.menuItemCloseAll.Text = "C&lose All";
            this.menuItemCloseAll.Click += new EventHandler(this.CloseAllMenuItem_Click);

            // menuItemTools
            this.menuItemTools.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemOptions});
            this.menuItemTools.Name = "menuItemTools";
            this.menuItemTools.Size = new Size(47, 20);
            this.menuItemTools.Text = "&Tools";

            // menuItemOptions
            this.menuItemOptions.Name = "menuItemOptions";
            this.menuItemOptions.Size = new Size(125, 22);
            this.menuItemOptions.Text = "&Options...";
            this.menuItemOptions.Click += new EventHandler(this.OptionsMenuItem_Click);

            // menuItemHelp
            this.menuItemHelp.DropDownItems.AddRange(new ToolStripItem[] {
            this.menuItemAbout});
            this.menuItemHelp.Name = "menuItemHelp";
            this.menuItemHelp.Size = new Size(44, 20);
            this.menuItemHelp.Text = "&Help";

            // menuItemAbout
            this.menuItemAbout.Name = "menuItemAbout";
            this.menuItemAbout.Size = new Size(107, 22);
            this.menuItemAbout.Text = "&About";
            this.menuItemAbout.Click += new EventHandler(this.AboutMenuItem_Click);

            // ShellWindow
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1008, 730);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.DoubleBuffered = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "ShellWindow";
            this.Text = "DRARIRO MotionBench";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.ShellWindow_FormClosing);
            this.Load += new EventHandler(this.ShellWindow_Load);
            this.cmsDragDrop.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent
    }
}
