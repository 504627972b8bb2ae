/*
 * Adds the connection module's toolbar buttons and status indicator to the application shell and
 * opens its modal dialogs. The constructor creates three commands and stores them both in fields
 * and on the shared ConnectionService, so toolbar clicks and any other holder of the service run
 * the same handlers. Initialize places buttons that execute those commands, plus a status control
 * built on the same service, into the shell. Each handler creates a wizard or dialog around the
 * injected services and shows it modally. Shutdown clears the service's devices.
 */
namespace BelbeZa.MotionBench.Connections.Applications.Controllers
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Presentation.Controls;
    using BelbeZa.MotionBench.Connections.Presentation.Views;
    using BelbeZa.MotionBench.Connections.Properties;
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Common.Applications.Services;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using System.Collections.Generic;
    using Domain;

    [Export(typeof(IModuleController))]
    internal class ConnectionController : IModuleController
    {
        /// <summary>
        /// The concrete type is needed here because the constructor sets its command properties,
        /// and IConnectionService exposes those only as getters.
        /// </summary>
        private readonly ConnectionService connectionService;
        private readonly IDiscoveryService discoveryService;
        private readonly IFirmwareValidationService firmwareValidationService;
        private readonly IShellService shellService;

        /// <summary>
        /// These are created once in the constructor and are also handed to connectionService, so
        /// the toolbar and other users of the service share the same instances.
        /// </summary>
        private ICommand addCommand;
        private ICommand updateCommand;
        private ICommand detailsCommand;

        public void Initialize()
        {
            System.Windows.Forms.ToolStripButton addButton = new System.Windows.Forms.ToolStripButton();
            addButton.Text = Properties.Resources.LabelAddDeviceShortcut;
            addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            addButton.Image = Properties.Resources.driveAdd16;
            addButton.Click += (e, i) => { this.addCommand.Execute(null); };
            this.shellService.AddCommandItem(addButton);

            System.Windows.Forms.ToolStripButton updateButton = new System.Windows.Forms.ToolStripButton();
            updateButton.Text = Properties.Resources.LabelUpdateDeviceShortcut;
            updateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            updateButton.Image = Properties.Resources.firmwareUpdate16;
            // The toolbar passes null as the context, so the firmware wizard opened from here
            // starts with no gateway or device preselected.
            updateButton.Click += (e, i) => { this.updateCommand.Execute(null); };
            this.shellService.AddCommandItem(updateButton);

            System.Windows.Forms.ToolStripButton detailsButton = new System.Windows.Forms.ToolStripButton();
            detailsButton.Text = Properties.Resources.LabelConnectionStatusShortcut;
            detailsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            detailsButton.Image = Properties.Resources.driveStatus16;
            detailsButton.Click += (e, i) => { this.detailsCommand.Execute(null); };
            this.shellService.AddCommandItem(detailsButton);

            // The status notification control receives the same connectionService instance the
            // dialogs use. Right alignment puts it at the far end of the shell's status strip.
            System.Windows.Forms.ToolStripControlHost toolStripHost = new System.Windows.Forms.ToolStripControlHost(new ConnectionStatusNotification(this.connectionService));
            toolStripHost.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.shellService.AddStatusItem(toolStripHost);
        }

        [ImportingConstructor]
        public ConnectionController(ConnectionService connectionService, IDiscoveryService discoveryService, IShellService shellService, IFirmwareValidationService firmwareValidationService)
        {
            this.connectionService = connectionService;
            this.discoveryService = discoveryService;
            this.shellService = shellService;
            this.firmwareValidationService = firmwareValidationService;

            // Each command wraps one of the dialog methods below. Only ShowFirmwareWizard declares
            // a parameter.
            this.addCommand = new DelegateCommand(this.ShowConnectionWizard);
            this.updateCommand = new DelegateCommand(this.ShowFirmwareWizard);
            this.detailsCommand = new DelegateCommand(this.ShowConnectionStatus);

            // Publishing the commands on the service lets code that holds only the service open
            // the same dialogs as the toolbar buttons.
            this.connectionService.AddCommand = this.addCommand;
            this.connectionService.UpdateCommand = this.updateCommand;
            this.connectionService.DetailsCommand = this.detailsCommand;
        }

        public void Run()
        {
        }

        public void Shutdown()
        {
            // Removes every device the service tracks when the module stops.
            this.connectionService.RemoveAllDevices();
        }

        public void ShowConnectionWizard()
        {
            using (ConnectionWizard wizard = new ConnectionWizard(this.connectionService, this.discoveryService, this.firmwareValidationService))
            {
                // The first form in Application.OpenForms becomes the owner, so at least one form
                // must be open. The using block disposes the wizard once the modal dialog returns.
                wizard.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);
            }
        }

        public void ShowFirmwareWizard(object context)
        {
            using (FirmwareWizard wizard = new FirmwareWizard(this.connectionService, this.discoveryService))
            {
                // A (gateway, devices) tuple preselects a gateway and its device list. A lone
                // DeviceInformation preselects one device. Any other value, null included, matches
                // neither test and leaves nothing preselected.
                if (context is ValueTuple<GatewayInformation, IEnumerable<DeviceInformation>>)
                {
                    var preselectedInfos = (ValueTuple<GatewayInformation, IEnumerable<DeviceInformation>>)context;
                    wizard.PreselectedGateway = preselectedInfos.Item1;
                    wizard.PreselectedDevices = preselectedInfos.Item2;
                }
                else if (context is DeviceInformation deviceInfo)
                {
                    wizard.PreselectedDevice = deviceInfo;
                }
                wizard.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);
            }
        }

        public void ShowConnectionStatus()
        {
            using (ConnectionStatusDialog dialog = new ConnectionStatusDialog(this.connectionService, this.discoveryService))
            {
                dialog.ShowDialog(System.Windows.Forms.Application.OpenForms[0]);
            }
        }
    }
}
