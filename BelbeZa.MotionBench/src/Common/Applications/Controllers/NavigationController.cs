/*
 * Keeps the navigation tree in step with the device service's device list. A device added to the
 * list gets a page node whose children come from every imported page provider, and a removed
 * device loses its node. Selecting a node makes that node's device the active device, and name or
 * online changes relabel the device's node. The constructor wires every subscription, and the
 * refresh command rebuilds the active device's node with a user state that is passed to each
 * provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Common.Presentation;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Models;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using BelbeZa.MotionBench.Standard.Properties;
using Slf;
using Resources = BelbeZa.MotionBench.Standard.Properties.Resources;

namespace BelbeZa.MotionBench.Common.Applications.Controllers
{
#pragma warning disable 1591

    /// <summary>
    /// MEF builds this class through the importing constructor, which supplies every exported
    /// IPageProvider as pageProviders.
    /// </summary>
    [Export]
    internal class NavigationController
    {
        #region Fields

        private readonly NavigationService navigationService;
        private readonly IDeviceService deviceService;
        private readonly IEnumerable<IPageProvider> pageProviders;
        private readonly DelegateCommand refreshCommand;
        private readonly Image driveImage;

        #endregion

        #region Class Constructor

        [ImportingConstructor]
        public NavigationController(NavigationService navigationService, IDeviceService deviceService, [ImportMany]IEnumerable<IPageProvider> pageProviders)
        {
            this.navigationService = navigationService;
            this.deviceService = deviceService;
            this.pageProviders = pageProviders;

            // The navigation service exposes this command, so running it from the navigation side
            // calls RefreshCommand here.
            refreshCommand = new DelegateCommand(RefreshCommand);
            this.navigationService.RefreshCommand = refreshCommand;
            this.navigationService.PropertyChanged += NavigationService_PropertyChanged;

            // The `as` cast yields null if the resource is not an Image. The same image is then
            // the icon of every device node.
            driveImage = Resources.ResourceManager.GetObject("drive16") as Image;
            ((INotifyCollectionChanged)this.deviceService.Devices).CollectionChanged += Devices_CollectionChanged;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles navigation service property changes.
        /// </summary>
        private void NavigationService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null selection is ignored, so clearing the selection, as Device_ResetPerformed
            // does briefly, leaves the active device as it was.
            if (e.PropertyName == "SelectedNode" && navigationService.SelectedNode != null)
            {
                deviceService.ActiveDevice = navigationService.SelectedNode.Device;
            }
        }

        /// <summary>
        /// Handles device collection changes.
        /// </summary>
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Only the first entry of NewItems is read. Handlers are attached before
                        // the node is added, so later renames and resets of this device reach the
                        // tree.
                        var device = e.NewItems[0] as Device;
                        device.ResetPerformed += Device_ResetPerformed;
                        device.PropertyChanged += Device_PropertyChanged;
                        navigationService.AddPageNode(CreateDeviceNode(device));
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        var device = e.OldItems[0] as Device;
                        // Detaching stops a removed device from relabelling or reselecting nodes.
                        // SingleOrDefault throws if more than one node carries this device.
                        device.ResetPerformed -= Device_ResetPerformed;
                        device.PropertyChanged -= Device_PropertyChanged;
                        var pageNode = navigationService.PageNodes.SingleOrDefault(x => x.Device == device);
                        if (pageNode != null)
                        {
                            navigationService.RemovePageNode(pageNode);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles device properties change.
        /// </summary>
        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" || e.PropertyName == "IsOnline")
            {
                var device = sender as Device;
                // Single throws if no node, or more than one node, carries this device.
                var pageNode = navigationService.PageNodes.Single(x => x.Device == device);
                pageNode.Text = GetDeviceNodeName(device);
            }
        }

        /// <summary>
        /// Handles device reset.
        /// </summary>
        private void Device_ResetPerformed(object sender, EventArgs e)
        {
            // Setting null and then the same node again makes the selection change twice, where
            // assigning the same node alone might not count as a change.
            var pageNode = navigationService.SelectedNode;
            navigationService.SelectedNode = null;
            navigationService.SelectedNode = pageNode;
        }

        #endregion

        /// <summary>
        /// Gets the display name of a device page node.
        /// </summary>
        private string GetDeviceNodeName(Device device)
        {
            string label = device.IsOnline ? Resources.LabelOnline : Resources.LabelOffline;
            // For a device named X1 that is online, this gives "X1 (" followed by the LabelOnline
            // text and ")".
            return string.Format("{0} ({1})", device.Name, label);
        }

        /// <summary>
        /// Creates a new device page node.
        /// </summary>
        private PageNode CreateDeviceNode(Device device, object userState = null)
        {
            var pageNodes = new List<PageNode>();

            // A user state equal to the DefaultState resource is treated the same as having no
            // user state.
            if (userState != null && userState.Equals(BelbeZa.MotionBench.Properties.Resources.DefaultState))
            {
                userState = null;
            }

            LoggerService.GetLogger().Info(string.Format("Adding pages for {0}", device.Name));
            // Create children
            foreach (var pageProvider in pageProviders)
            {
                // Child nodes follow the order of pageProviders, with each provider's pages kept
                // together.
                var pages = pageProvider.GetPages(device, userState);
                pageNodes.AddRange(pages);
            }

            // The root node opens DeviceOverviewPage, and its text uses the same format that
            // Device_PropertyChanged applies later.
            var pageNode = new PageNode(GetDeviceNodeName(device), driveImage, typeof(DeviceOverviewPage), pageNodes.ToArray());
            SetPageNodeDevice(pageNode, device);
            return pageNode;
        }

        /// <summary>
        /// Stamps the device on the node and, recursively, on all its descendants. Removal and
        /// relabelling find nodes by Device, so every node in the subtree must carry it. A null
        /// node ends that branch.
        /// </summary>
        private void SetPageNodeDevice(PageNode pageNode, Device device)
        {
            if (pageNode == null)
            {
                return;
            }

            pageNode.Device = device;
            foreach (var node in pageNode.Nodes)
            {
                SetPageNodeDevice(node, device);
            }
        }

        /// <summary>
        /// Handles refreshing the page list.
        /// </summary>
        private void RefreshCommand(object parameter)
        {
            // With no active device, nothing happens.
            var device = deviceService.ActiveDevice;
            if (device != null)
            {
                foreach (var pageProvider in pageProviders)
                {
                    // Each provider receives the new state before CreateDeviceNode calls GetPages
                    // with that same parameter.
                    pageProvider.SetUserState(device, parameter);
                }

                navigationService.AddPageNode(CreateDeviceNode(device, parameter));
            }
        }
    }
}
