/*
 * Shows a navigation tree of the navigation service's page nodes on the left and the page for the
 * selected node on the right. A tree click sets the service's SelectedNode. The service's
 * "SelectedNode" change notification then calls RefreshPage, which disposes the old page, builds
 * the new one by reflection and, for an online device, starts and activates it on a background
 * worker through ProgressBox. The selectingNode flag lets BeforeSelect reject tree selections made
 * while AfterSelect is still running. Guided configuration entries come from the service's user
 * states, and clicking one sets the configuration context and shows or hides the previous/next
 * buttons. Closing the form unsubscribes every handler and clears the service selection and active
 * device.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Models;
using BelbeZa.MotionBench.Standard.Applications.Services;
using BelbeZa.MotionBench.Standard.Models;
using BelbeZa.MotionBench.Standard.Properties;
using LORREVEX.RT;
using Slf;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Represents the main application window.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class MainWindow : Form
    {
        /// <summary>
        /// Set in the constructor from the thread that builds the form. It is static, so every
        /// instance shares it and the last one built wins. EnablePage installs it on its worker
        /// thread.
        /// </summary>
        private static SynchronizationContext context;
        private readonly IShellService shellService;
        private readonly IConnectionService connectionService;
        private readonly IParameterAccessService parameterAccessService;
        private readonly IOptionsService optionsService;
        private readonly INavigationService navigationService;
        private readonly TreeViewBinding treeViewBinding;
        private readonly IDeviceService deviceService;
        /// <summary>
        /// True only while TreeView_AfterSelect runs. TreeView_BeforeSelect cancels any selection
        /// attempted meanwhile, for example the Guid lookup in RefreshPage when it runs from inside
        /// AfterSelect.
        /// </summary>
        private bool selectingNode = false;
        private ToolStripSeparator toolstripSeparator1;
        private ToolStripButton buttonPageRefresh;
        private ToolStripSeparator toolstripSeparator3;
        private ToolStripButton buttonNext;
        private ToolStripButton buttonPrevious;

        private IContainer components;
        private SplitContainer splitContainer1;
        private ContextMenuStrip nodeContextMenu;
        private TreeView treeView1;
        public MenuStrip menuStrip1;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem navigationTreeToolStripMenuItem;
        public ToolStrip toolStrip;
        private LinkLabel linkLabelAdd;
        private Label labelNotAvailable;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem deviceToolStripMenuItem;
        private ToolStripMenuItem guidedConfigurationToolStripMenuItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        /// <param name="shellService">The shell service.</param>
        /// <param name="connectionService">The connection service.</param>
        /// <param name="parameterAccessService">The parameter access service.</param>
        /// <param name="optionsService">The options service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="deviceService">The device service.</param>
        [ImportingConstructor]
        public MainWindow(IShellService shellService, IConnectionService connectionService, IParameterAccessService parameterAccessService, IOptionsService optionsService, INavigationService navigationService, IDeviceService deviceService)
        {
            // Store the reference to the shell service.
            this.shellService = shellService;
            this.connectionService = connectionService;
            this.parameterAccessService = parameterAccessService;
            this.optionsService = optionsService;
            this.navigationService = navigationService;
            this.deviceService = deviceService;

            // Captured before any control exists, so the constructor must run on the UI thread for
            // the worker's context to be the UI one.
            context = SynchronizationContext.Current;

            InitializeComponent();
            //Make indent between treeview and swidgets bigger
            splitContainer1.SplitterDistance = (labelNotAvailable.Width + 18);

            
            // A one-image list with the blank image at index 0, so every node shows the same blank
            // icon.
            treeView1.ImageList = new ImageList();
            treeView1.ImageList.Images.Add(Properties.Resources.blank16);

            treeView1.ImageIndex = 0;
            // Create the binding between the navigation service and the tree view control.
            this.treeViewBinding = new TreeViewBinding(navigationService.PageNodes, this.treeView1);

            // Get notified of any changes to the page nodes.
            ((INotifyCollectionChanged)navigationService.PageNodes).CollectionChanged += this.PageNode_CollectionChanged;

            // Get notified of any changes to the selected node.
            this.navigationService.PropertyChanged += this.NavigationService_PropertyChanged;


            // Only the refresh separator and button go to the shell now. The previous/next buttons
            // and their separator are added only when a guided configuration other than the first
            // entry is chosen.
            this.toolstripSeparator1 = new ToolStripSeparator();
            this.buttonPageRefresh = new ToolStripButton() { Text = Resources.LabelRefreshPage + " (F5)", DisplayStyle = ToolStripItemDisplayStyle.Image, Image = Properties.Resources.refresh16 };
            this.buttonPageRefresh.Click += RefreshPageMenuItem_Clicked;
            shellService.AddCommandItem(this.toolstripSeparator1);
            shellService.AddCommandItem(this.buttonPageRefresh);
            this.buttonPrevious = new ToolStripButton() { Text = Resources.LabelPreviousPage, DisplayStyle = ToolStripItemDisplayStyle.Image, Image = Properties.Resources.page_previous };
            this.buttonPrevious.Click += PreviousButton_Clicked;
            this.buttonNext = new ToolStripButton() { Text = Resources.LabelNextPage, DisplayStyle = ToolStripItemDisplayStyle.Image, Image = Properties.Resources.page_next };
            this.buttonNext.Click += NextButton_Clicked;
            this.toolstripSeparator3 = new ToolStripSeparator();
            // CollectionChanged reports only later changes, so the placeholder is set once from
            // the current node count.
            UpdateNotAvailable();

            // Set the callbacks to implement the tree view behaviour
            this.treeView1.BeforeSelect += TreeView_BeforeSelect;
            // BeforeSelect is wired before AfterSelect so the selectingNode guard is in place for
            // every selection made from here on.
            this.treeView1.AfterSelect += TreeView_AfterSelect;

            // Handle mouse clicks in the tree view (rather than just add echo node).
            this.treeView1.NodeMouseClick += (sender, args) => this.treeView1.SelectedNode = args.Node;

            // if Shown event is fired then refresh page
            this.Shown += (s, e) => this.RefreshPage();

            //Status of ActiveDevice changed
            if (deviceService.ActiveDevice != null)
                ((NotificationObject)deviceService.ActiveDevice).PropertyChanged += new PropertyChangedEventHandler(ActiveDevice_PropertyChanged);

            //ParameterAccessService has lost synchronization
            //Error message will be shown an the device switched offline (status will be set to offline by the ParameterAccessService)
            parameterAccessService.SynchronizationLost += ParameterAccessService_SynchronizationLost;

            //ContextMenuStrip contains specific user configurations
            guidedConfigurationToolStripMenuItem.DropDownItemClicked += ContextMenuStrip_ItemClicked;
        }

        /// <summary>
        /// Builds tree context menues for events related to active devices and service configurations
        /// </summary>
        public void OnDropDownOpening(object sender, EventArgs e)
        {
            // Rebuilds the guided configuration submenu each time the Device menu opens. When a
            // node is selected, the item is disabled first and re-enabled only if user states
            // exist and the opening menu holds the item.
            if (navigationService.SelectedNode != null)
            {
                List<object> userStates = navigationService.GetUserStates(navigationService.SelectedNode.Device).ToList();
                guidedConfigurationToolStripMenuItem.Enabled = false;
                
                if (userStates != null && userStates.Count > 0)
                {
                    ToolStripMenuItem senderMenu = sender as ToolStripMenuItem;
                    // The submenu is filled only when the menu that raised the event actually
                    // contains the guided configuration item.
                    if (senderMenu != null && senderMenu.DropDownItems.Contains(guidedConfigurationToolStripMenuItem))
                    {
                        guidedConfigurationToolStripMenuItem.Enabled = true;
                        guidedConfigurationToolStripMenuItem.DropDownItems.Clear();
                        foreach (object userStateVal in userStates)
                        {
                            //Only one drive is supported for gantry guidied configuration yet, so exclude this feature if multiple drives are present
                            if (!userStateVal.ToString().Equals(Properties.Resources.GantryGuidedConfigContextName) || deviceService.Devices.Count == 1)
                            {
                                // Tag keeps the user state object. ContextMenuStrip_ItemClicked
                                // uses its string as the context and passes it to RefreshCommand.
                                ToolStripMenuItem tMenu = new ToolStripMenuItem(userStateVal.ToString()) { Tag = userStateVal };
                                guidedConfigurationToolStripMenuItem.DropDownItems.Add(tMenu);
                            }
                        }
                    }
                }
            }
        }

        private void ActiveDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A write access change rebuilds the root node context menu, marshalled to the UI
            // thread when raised elsewhere.
            if (e.PropertyName == "WriteAccess")
            {
                if (!this.IsDisposed)
                {
                    /* Memo request received when the object is disposed; treeView1 gets disposed over
                     * time so trying to use it results in an exception thrown.
                     
                     * Now check for !this.IsDisposed before doing anything
                     */

                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() => UpdateContextMenu()));
                    }
                    else
                    {
                        UpdateContextMenu();
                    }
                }
            }
            else if (e.PropertyName == "IsOnline")
            {
                if (!this.IsDisposed)
                {
                    // Invoke blocks the raising thread until the title is reset to the bare node
                    // text. Unlike AfterSelect, no configuration suffix is added.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        if (this.treeView1.SelectedNode != null)
                        {
                            this.Text = treeView1.SelectedNode.Text;
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Only a root node (no parent) gets a context menu, listing the selected device's user
        /// states with the same gantry filter as the Device menu.
        /// </summary>
        private void UpdateContextMenu()
        {
            //context menu items not needed for drive-specific guided configuration, i.e. "Power saving configuration" or "Gantry guided configuration"
            //only add context menuu items if axis is selected (treeControlInitializer.Init(device) has nodes without parent, i.e. root node)
            if (treeView1.SelectedNode != null)
            {
                //do not remove this context menu for root node as the user will loose context menu for all events available for this device
                //remove item is however only enabled if there are user states added by modules with IEnableDriveConfiguration instance
                if (treeView1.SelectedNode.Parent == null)
                {
                    // A new strip replaces the node's previous one on each call, and the click
                    // handler is attached to the new strip only.
                    treeView1.SelectedNode.ContextMenuStrip = new ContextMenuStrip();
                    treeView1.SelectedNode.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
                    if (navigationService.SelectedNode != null)
                    {
                        List<object> userStates = navigationService.GetUserStates(navigationService.SelectedNode.Device).ToList();
                        if (userStates != null && userStates.Count > 0)
                        {
                            foreach (object userStateVal in userStates)
                            {
                                //Only one drive is supported for gantry guidied configuration yet, so exclude this feature if multiple drives are present
                                if (!userStateVal.ToString().Equals(Properties.Resources.GantryGuidedConfigContextName) || deviceService.Devices.Count == 1)
                                {
                                    ToolStripMenuItem tMenu = new ToolStripMenuItem(userStateVal.ToString()) { Tag = userStateVal };
                                    treeView1.SelectedNode.ContextMenuStrip.Items.Add(tMenu);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first control of the page panel. If it is a Page, it is stopped and then
        /// disposed. Clear removes every control in the panel, not just the page.
        /// </summary>
        void ClearPage()
        {
            if (this.splitContainer1.Panel2.Controls.Count > 0)
            {
                var control = this.splitContainer1.Panel2.Controls[0];
                Page currentPage = control as Page;
                if (currentPage != null)
                {
                    // Stop runs through ProgressBox while the page is still in the panel. Disposal
                    // waits until after the panel is cleared.
                    ProgressBox.Show((s, ev) => currentPage.Stop(), false, false);
                }

                this.splitContainer1.Panel2.Controls.Clear();
                if (currentPage != null)
                {
                    currentPage.Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes the page according to the NavigationService.SelectedNode data
        /// </summary>
        void RefreshPage()
        {
            // Calls from other threads are queued with BeginInvoke and return at once, so the
            // refresh happens later on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(RefreshPage));
                return;
            }
            
            // The old page is removed even when no node is selected, so a null selection leaves
            // the panel empty.
            ClearPage();
            PageNode node = this.navigationService.SelectedNode;
            if (node == null)
            {
                return;
            }

            // Keeps the tree in step with the service by finding the tree node whose key is the
            // node's Guid string, at any depth. If nothing matches, the tree selection is left as
            // it is.
            if (treeView1.SelectedNode == null || treeView1.SelectedNode.Tag != node)
            {
                string pageKey = this.navigationService.SelectedNode.Guid.ToString();
                TreeNode[] foundNodes = treeView1.Nodes.Find(pageKey, true);
                if (foundNodes.Length > 0)
                {
                    treeView1.SelectedNode = foundNodes[0];
                }
            }

            try
            {
                LoggerService.GetLogger().Info(string.Format("Loading {0} page ({1})", node.Text, node.Device.Name));

                // The node's Type must derive from Page and have a public parameterless
                // constructor.
                Page page = Activator.CreateInstance(node.Type) as Page;
                page.Device = node.Device;
                // Drive is null when the node's device is not a Drive.
                page.Drive = node.Device as Drive;
                page.ParameterAccessService = this.parameterAccessService;
                page.NavigationService = this.navigationService;
                page.DefaultAuthority = this.optionsService.Authority;

                page.Dock = DockStyle.Fill;

                // Paired with ResumeDrawing in the finally block, so drawing resumes after early
                // returns and exceptions too.
                this.splitContainer1.Panel2.SuspendDrawing();

                this.splitContainer1.Panel2.Controls.Add(page);

                // Pumping messages can run a queued RefreshPage, such as one posted by
                // BeginInvoke, which clears and disposes this page. That is why the IsDisposed
                // check follows.
                Application.DoEvents();

                // A nested RefreshPage has replaced and disposed this page.
                if (page.IsDisposed)
                {
                    return;
                }

                // For an offline device the page stays in the panel but is never started or
                // activated.
                if (!node.Device.IsOnline)
                {
                    return;
                }
                // EnablePage receives the new page as its DoWork argument.
                ProgressBox.Show(this, new DoWorkEventHandler(EnablePage), page, true, true);
            }
            catch (LORREVEX_RTCommsException)
            {
                LoggerService.GetLogger().Error("Failed to load page due to a communication issue");
                MessageBox.Show(this, Properties.Resources.ErrorCommunicationFailedText,
                    Properties.Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (InvalidOperationException ex)
            {
                LoggerService.GetLogger().Error(string.Format("Failed to load page due to an exception: {0}", ex.Message));
                MessageBox.Show(this, ex.Message,
                    Properties.Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.splitContainer1.Panel2.ResumeDrawing();
            }
        }

        private void EnablePage(object sender, DoWorkEventArgs e)
        {
            // Runs as DoWork of the BackgroundWorker passed as sender. The captured UI context is
            // installed on this worker thread before the page starts.
            BackgroundWorker bw = sender as BackgroundWorker;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                object argument = e.Argument;
                Page newPage = argument as Page;
                if (newPage != null)
                {
                    // After Start, a pending cancellation marks the work cancelled and skips
                    // activation. Otherwise Activate and Enabled run synchronously on the page's
                    // own thread.
                    newPage.Start(bw, e);
                    if (bw.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    newPage.Invoke(new Action(() =>
                    {
                        newPage.Activate();
                        newPage.Enabled = true;
                    }));
                }
            }
            catch (LORREVEX_RTCommsException)
            {
                LoggerService.GetLogger().Error("Failed to enable page due to a communication issue");
                // The error box is posted to the form's thread, so the worker does not wait for
                // the user.
                BeginInvoke(new Action(() => MessageBox.Show(this, Properties.Resources.ErrorCommunicationFailedText,
                                                             Properties.Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
            catch (InvalidOperationException ex)
            {
                LoggerService.GetLogger().Error(string.Format("Failed to enable page due to an exception: {0}", ex.Message));
                BeginInvoke(new Action(() => MessageBox.Show(this, ex.Message,
                                                             Properties.Resources.ErrorCommunicationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
        }

        /// <summary>
        /// The placeholder label and add link are visible exactly when there are no page nodes.
        /// Calls from other threads are posted back to the UI thread.
        /// </summary>
        void UpdateNotAvailable()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(UpdateNotAvailable));
            }
            else
            {
                if (this.navigationService.PageNodes.Count == 0)
                {
                    labelNotAvailable.Visible = true;
                    linkLabelAdd.Visible = true;
                }
                else
                {
                    labelNotAvailable.Visible = false;
                    linkLabelAdd.Visible = false;
                }
            }
        }

        private void ParameterAccessService_SynchronizationLost(object sender, MessagedEventArgs e)
        {
            // The service's message is shown asynchronously on the UI thread.
            this.BeginInvoke(new Action(() => MessageBox.Show(this, e.Message,
                                                             Properties.Resources.ErrorParameterSyncTitle, MessageBoxButtons.OK, MessageBoxIcon.Error)));
        }

        private void PageNode_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateNotAvailable();
        }

        private void NavigationService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedNode")
            {
                // Removing before adding keeps exactly one subscription on the current active
                // device, even when it was already subscribed.
                if (deviceService.ActiveDevice != null)
                {
                    ((NotificationObject)deviceService.ActiveDevice).PropertyChanged -= ActiveDevice_PropertyChanged;
                    ((NotificationObject)deviceService.ActiveDevice).PropertyChanged += new PropertyChangedEventHandler(ActiveDevice_PropertyChanged);
                }
                RefreshPage();
            }
        }

        /// <summary>
        /// Refreshes the page
        /// </summary>
        private void RefreshPageMenuItem_Clicked(object sender, EventArgs e)
        {
            RefreshPage();
        }
        private void NextButton_Clicked(object sender, EventArgs e)
        {
            // Moves to the next sibling, or into the first child when there is no next sibling.
            // Example: a root with children A and B goes root to A, then A to B, and stops at B if
            // B has no children.
            if (this.treeView1.SelectedNode.NextNode == null && this.treeView1.SelectedNode.Nodes.Count > 0)
                this.treeView1.SelectedNode = this.treeView1.SelectedNode.Nodes[0];
            else if (this.treeView1.SelectedNode.NextNode != null)
                this.treeView1.SelectedNode = this.treeView1.SelectedNode.NextNode;
        }
        private void PreviousButton_Clicked(object sender, EventArgs e)
        {
            // Moves to the previous sibling, or up to the parent from a first child, so it mirrors
            // the Next button.
            if (this.treeView1.SelectedNode.PrevNode != null)
                this.treeView1.SelectedNode = this.treeView1.SelectedNode.PrevNode;
            else if(this.treeView1.SelectedNode.Parent != null)
                this.treeView1.SelectedNode = this.treeView1.SelectedNode.Parent;
        }

        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                ToolStripMenuItem item = (ToolStripMenuItem)menuStrip1.Items[0];
            }
            ));

            // The toolbar items are removed through the MDI parent's shell service rather than the
            // one injected in the constructor.
            var shellService = MdiParent as IShellService;
            shellService.RemoveItem(this.buttonPageRefresh);
            shellService.RemoveItem(this.toolstripSeparator1);
            shellService.RemoveItem(this.toolstripSeparator3);
            shellService.RemoveItem(this.buttonPrevious);
            shellService.RemoveItem(this.buttonNext);

            //Status of ActiveDevice changed
            if (deviceService.ActiveDevice != null)
                ((NotificationObject)deviceService.ActiveDevice).PropertyChanged -= ActiveDevice_PropertyChanged;

            //Unsubscribe event handlers
            this.parameterAccessService.SynchronizationLost -= ParameterAccessService_SynchronizationLost;
            ((INotifyCollectionChanged)this.navigationService.PageNodes).CollectionChanged -= this.PageNode_CollectionChanged;
            // Handlers are detached before SelectedNode is set to null, so clearing the selection
            // does not start a refresh on this closing form.
            this.navigationService.PropertyChanged -= this.NavigationService_PropertyChanged;
            ClearPage();
            this.navigationService.SelectedNode = null;
            this.deviceService.ActiveDevice = null;
        }

        /// <summary>
        /// Every tree node's Tag must hold a PageNode for these casts to work.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                this.selectingNode = true;
                // A node with no page type that has children hands the selection to its first
                // child. The flag is cleared first so BeforeSelect allows the change, the nested
                // AfterSelect does the work, and this call returns. A childless node without a
                // type falls through and is selected.
                if (((PageNode)treeView1.SelectedNode.Tag).Type == null)
                {
                    if(e.Node.FirstNode != null)
                    {
                        this.selectingNode = false;
                        treeView1.SelectedNode = e.Node.FirstNode;
                        return;
                    }
                }
                this.Text = GetTitleText(e.Node.Text);
                // This assignment triggers RefreshPage through the service's change notification.
                // Its tree lookup is cancelled by BeforeSelect while the flag is still set.
                this.navigationService.SelectedNode = e.Node.Tag as PageNode;

                UpdateContextMenu();
            }
            finally
            {
                this.selectingNode = false;
            }
        }

        /// <summary>
        /// Serves both the root node context menus and the guided configuration submenu, since a
        /// ContextMenuStrip is itself a ToolStripDropDownMenu.
        /// </summary>
        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStrip parentToolStrip = e.ClickedItem.GetCurrentParent();
            if (parentToolStrip is ToolStripDropDownMenu)
            {
                // The entry at index 0 is applied without asking and removes the previous/next
                // buttons. Any other entry asks for confirmation first and, on Yes, adds them.
                // Example: with entries X and Y, clicking X applies directly, while clicking Y
                // prompts.
                bool firstItemClicked = ((parentToolStrip as ToolStripDropDownMenu).Items.IndexOf(e.ClickedItem) == 0);

                if (e.ClickedItem != null)
                {
                    if (firstItemClicked
                        || MessageBox.Show(this, Properties.Resources.GuiedConfigMessage, Properties.Resources.QuestionRefreshPageTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        if (firstItemClicked)
                        {
                            shellService.RemoveItem(this.toolstripSeparator3);
                            shellService.RemoveItem(this.buttonPrevious);
                            shellService.RemoveItem(this.buttonNext);
                        }
                        else
                        {
                            shellService.AddCommandItem(this.toolstripSeparator3);
                            shellService.AddCommandItem(this.buttonPrevious);
                            shellService.AddCommandItem(this.buttonNext);
                        }

                        // The context string is set before the refresh command runs, so
                        // GetTitleText sees it on the next selection.
                        this.navigationService.GuidedConfigurationContext = e.ClickedItem.Tag.ToString();
                        this.navigationService.RefreshCommand.Execute(e.ClickedItem.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Appends " - ", the context, a space and the ConfigurationTitle resource when the context
        /// exists and its text is not empty. Otherwise the title is returned unchanged.
        /// </summary>
        private string GetTitleText(string title)
        {
            string ConfigurationText = string.Empty;
            if (this.navigationService.GuidedConfigurationContext != null && !string.IsNullOrEmpty(this.navigationService.GuidedConfigurationContext.ToString()))
            {
                ConfigurationText = " - " + this.navigationService.GuidedConfigurationContext.ToString() + " " + Resources.ConfigurationTitle;
            }

            return title + ConfigurationText;
        }

        /// <summary>
        /// Rejects any selection attempted while AfterSelect is running.
        /// </summary>
        private void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (this.selectingNode)
            {
                e.Cancel = true;
            }
        }

        private void TreeVisibleMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Collapses the tree panel when the menu item is unchecked. CheckOnClick with the F11
            // shortcut toggles it.
            this.splitContainer1.Panel1Collapsed = !this.navigationTreeToolStripMenuItem.Checked;
        }

        private void TreeViewPanel_Resize(object sender, EventArgs e)
        {
            // Centres the label horizontally and puts it just above the vertical middle, with the
            // link just below. Example for a 225 by 743 panel: label x = 112 - 99 = 13 and y = 371
            // - 7 = 364; link x = 112 - 35 = 77 and y = 371 + 6 = 377.
            labelNotAvailable.Location = new Point(splitContainer1.Panel1.Width / 2 - labelNotAvailable.Width / 2, splitContainer1.Panel1.Height / 2 - (labelNotAvailable.Height - 6));
            linkLabelAdd.Location = new Point(splitContainer1.Panel1.Width / 2 - linkLabelAdd.Width / 2, splitContainer1.Panel1.Height / 2 + (linkLabelAdd.Height - 7));

        }

        private void AddDeviceLink_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Runs the connection service's add command with no parameter.
            this.connectionService.AddCommand.Execute(null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls. The splitter distance of 225 is overridden in the constructor, and
        /// the page panel's tool strip and menu strip start hidden. On menu merge, the Device item
        /// merges only into a matching target item, the View item replaces the one at index 1, and
        /// Navigation Tree is inserted at index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainWindow));
            this.splitContainer1 = new SplitContainer();
            this.linkLabelAdd = new LinkLabel();
            this.labelNotAvailable = new Label();
            this.treeView1 = new TreeView();
            this.toolStrip = new ToolStrip();
            this.menuStrip1 = new MenuStrip();
            this.deviceToolStripMenuItem = new ToolStripMenuItem();
            this.guidedConfigurationToolStripMenuItem = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.navigationTreeToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.nodeContextMenu = new ContextMenuStrip(this.components);
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.linkLabelAdd);
            this.splitContainer1.Panel1.Controls.Add(this.labelNotAvailable);
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Resize += new EventHandler(this.TreeViewPanel_Resize);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip);
            this.splitContainer1.Panel2.Controls.Add(this.menuStrip1);
            this.splitContainer1.Size = new Size(946, 743);
            this.splitContainer1.SplitterDistance = 225;
            this.splitContainer1.TabIndex = 3;
            // 
            // linkLabelAdd
            // 
            this.linkLabelAdd.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.linkLabelAdd.AutoSize = true;
            this.linkLabelAdd.BackColor = SystemColors.ControlLightLight;
            this.linkLabelAdd.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelAdd.LinkColor = Color.FromArgb(102, 102, 204);
            this.linkLabelAdd.Location = new Point(77, 378);
            this.linkLabelAdd.Name = "linkLabelAdd";
            this.linkLabelAdd.Size = new Size(70, 13);
            this.linkLabelAdd.TabIndex = 10;
            this.linkLabelAdd.TabStop = true;
            this.linkLabelAdd.Text = "Add a device";
            this.linkLabelAdd.LinkClicked += new LinkLabelLinkClickedEventHandler(this.AddDeviceLink_Clicked);
            // 
            // labelNotAvailable
            // 
            this.labelNotAvailable.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.labelNotAvailable.AutoSize = true;
            this.labelNotAvailable.BackColor = SystemColors.ControlLightLight;
            this.labelNotAvailable.Location = new Point(13, 352);
            this.labelNotAvailable.Name = "labelNotAvailable";
            this.labelNotAvailable.Size = new Size(199, 13);
            this.labelNotAvailable.TabIndex = 9;
            this.labelNotAvailable.Text = "There are currently no devices available.";
            // 
            // treeView1
            // 
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.Indent = 15;
            this.treeView1.ItemHeight = 20;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(225, 743);
            this.treeView1.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(727, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "ToolStrip";
            this.toolStrip.Visible = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.deviceToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(727, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Visible = false;
            // 
            // deviceToolStripMenuItem
            // 
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.guidedConfigurationToolStripMenuItem});
            this.deviceToolStripMenuItem.MergeAction = MergeAction.MatchOnly;
            this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
            this.deviceToolStripMenuItem.Size = new Size(54, 20);
            this.deviceToolStripMenuItem.Text = "&Device";
            this.deviceToolStripMenuItem.DropDownOpening += new EventHandler(this.OnDropDownOpening);
            // 
            // guidedConfigurationToolStripMenuItem
            // 
            this.guidedConfigurationToolStripMenuItem.Enabled = false;
            this.guidedConfigurationToolStripMenuItem.Name = "guidedConfigurationToolStripMenuItem";
            this.guidedConfigurationToolStripMenuItem.Size = new Size(189, 22);
            this.guidedConfigurationToolStripMenuItem.Text = "Guided Configuration";
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.navigationTreeToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripMenuItem1});
            this.viewToolStripMenuItem.MergeAction = MergeAction.Replace;
            this.viewToolStripMenuItem.MergeIndex = 1;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // navigationTreeToolStripMenuItem
            // 
            this.navigationTreeToolStripMenuItem.Checked = true;
            this.navigationTreeToolStripMenuItem.CheckOnClick = true;
            this.navigationTreeToolStripMenuItem.CheckState = CheckState.Checked;
            this.navigationTreeToolStripMenuItem.MergeAction = MergeAction.Insert;
            this.navigationTreeToolStripMenuItem.MergeIndex = 0;
            this.navigationTreeToolStripMenuItem.Name = "navigationTreeToolStripMenuItem";
            this.navigationTreeToolStripMenuItem.ShortcutKeys = Keys.F11;
            this.navigationTreeToolStripMenuItem.Size = new Size(182, 22);
            this.navigationTreeToolStripMenuItem.Text = "Navigation Tree";
            this.navigationTreeToolStripMenuItem.CheckedChanged += new EventHandler(this.TreeVisibleMenuItem_CheckedChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(179, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Image = ((Image)(resources.GetObject("toolStripMenuItem1.Image")));
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = Keys.F5;
            this.toolStripMenuItem1.Size = new Size(182, 22);
            this.toolStripMenuItem1.Text = "Refresh Page";
            this.toolStripMenuItem1.Click += new EventHandler(this.RefreshPageMenuItem_Clicked);
            // 
            // nodeContextMenu
            // 
            this.nodeContextMenu.Name = "nodeContextMenu";
            this.nodeContextMenu.Size = new Size(61, 4);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new Size(946, 743);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainWindow";
            this.Text = "Main Window";
            this.FormClosing += new FormClosingEventHandler(this.MainWindow_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }

}
