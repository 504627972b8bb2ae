/*
 * Lets the user move a drive's parameter values between the drive and a file through export
 * plug-ins, open dialogs that store or restore the drive's non-volatile memory, and reset
 * parameters to firmware defaults. OnLoad binds the page's Device as a Drive and subscribes to its
 * change events. Refresh then decides which actions are enabled, hidden or explained by a tooltip;
 * it runs on activation and, through BeginInvoke, whenever the drive's IsEnabled or write access
 * changes. Saving to file picks a plug-in from the dialog's filter index, reads the writable
 * profile parameters, drops excluded and default-valued ones, and hands the converted list to the
 * plug-in. Reset To Defaults uses the same exclusion list, loaded from an XML file. Drive work
 * runs inside ProgressBox.Show with runAsync: false, and each handler reads the flags set in that
 * callback once Show returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParameters;
using CommonServiceLocator;
using Slf;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public class LoadSaveParametersPage : Page
    {
        /// <summary>
        /// Device cast to Drive, assigned once in OnLoad and null until then; Refresh, the click
        /// handlers and the export read all dereference it.
        /// </summary>
        private Drive drive;

        public LoadSaveParametersPage()
        {
            // The designer sets fixed write-access tooltips on three of the writing actions;
            // Refresh replaces them only when it has a reason text.
            InitializeComponent();
        }

        /// <summary>
        /// Sets the enabled state and the tooltips of the actions. The writing actions are enabled
        /// only while the drive is disabled and write access is not ReadOnly; Save To File is not
        /// touched here. Refresh dereferences drive, so it must not run before OnLoad has set it.
        /// </summary>
        public void Refresh()
        {
            // state
            var enableButtons = drive.WriteAccess != DriveWriteAccess.None && drive.IsEnabled == false;
            // An enabled drive takes precedence: when the drive is both enabled and read-only,
            // only the must-be-disabled text is shown.
            string disabledTooltipText = null;
            if (drive.IsEnabled)
            {
                disabledTooltipText = Properties.Resources.LabelDeviceMustBeDisabled;
            }
            else if (drive.WriteAccess == DriveWriteAccess.None)
            {
                disabledTooltipText = Properties.Resources.LabelWriteAccessRequired;
            }

            // Restore From File is never hidden by Refresh, so its pair always follows
            // enableButtons directly.
            linkLabelRestoreFromFile.Enabled = enableButtons;
            pictureBoxRestoreFromFile.Enabled = enableButtons;
			
			// For CoE, panel1 and panel2 (the Save To Drive and Restore From Drive rows) are
			// hidden.
			if (Device.FieldBusType == FieldBusType.CoE)
			{
				// Export to Drive is not supported for CoE drives.
				linkLabelSaveToDrive.Enabled = false;
				pictureBoxSaveToDrive.Enabled = false;
				panel1.Visible = false;
				panel2.Visible = false;
			}
			else
			{
				// For other field buses, Save To Drive is gated like the other writing actions.
				linkLabelSaveToDrive.Enabled = enableButtons;
				pictureBoxSaveToDrive.Enabled = enableButtons;
			}
			
			// A null gateway takes the same path as a gateway whose name does not match.
			var discoveryService = ServiceLocator.Current.GetInstance<IDiscoveryService>();
			// The gateway is looked up again on every Refresh call, not cached on the page.
			var gateway = discoveryService.GetGatewayOfEndPoint(Device.EndPoint);
			
			// For a gateway whose name contains "AMCore", the drive-memory rows and the reset row
			// are hidden, and their enabled state is left unchanged. No branch sets Visible back
			// to true, so a hidden row stays hidden for the life of the page.
			if (gateway != null && gateway.Name.Contains("AMCore"))
			{
				panel1.Visible = false;
				panel2.Visible = false;	
				panel5.Visible = false;
			}
			else
			{
				// This branch also runs for a CoE drive whose gateway is not AMCore, so the
				// Restore From Drive pair still gets its enabled state set even though its row was
				// hidden above.
				linkLabelRestoreFromDrive.Enabled = enableButtons;
				pictureBoxRestoreFromDrive.Enabled = enableButtons;
				linkLabelResetToDefaults.Enabled = enableButtons;
				pictureBoxResetToDefaults.Enabled = enableButtons;
			}	

            // When no reason applies, SetToolTip is not called, so any text set earlier, by the
            // designer or by a previous Refresh, stays on the now-enabled controls.
            if (disabledTooltipText != null)
            {
                toolTipDisabled.SetToolTip(linkLabelRestoreFromFile, disabledTooltipText);
                toolTipDisabled.SetToolTip(pictureBoxRestoreFromFile, disabledTooltipText);

                toolTipDisabled.SetToolTip(linkLabelSaveToDrive, disabledTooltipText);
                toolTipDisabled.SetToolTip(pictureBoxSaveToDrive, disabledTooltipText);

                toolTipDisabled.SetToolTip(linkLabelRestoreFromDrive, disabledTooltipText);
                toolTipDisabled.SetToolTip(pictureBoxRestoreFromDrive, disabledTooltipText);

                toolTipDisabled.SetToolTip(linkLabelResetToDefaults, disabledTooltipText);
                toolTipDisabled.SetToolTip(pictureBoxResetToDefaults, disabledTooltipText);
            }
        }

        /// <summary>
        /// Rejects any device that is not a Drive and subscribes to the drive's change events;
        /// OnClosing removes both handlers.
        /// </summary>
        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs ev)
        {
            // The base load runs first; the Device it leaves in place is what is cast below.
            base.OnLoad(worker, ev);

            drive = Device as Drive;
            if (drive == null)
            {
                // The message is built from the runtime type name, so a subclass reports its own
                // name.
                throw new Exception(String.Format("{0} only works with Drive's", GetType().ToString()));
            }

            // From here on, each raised event queues a Refresh; the handlers marshal through
            // BeginInvoke, which needs the page's window handle to exist.
            drive.WriteAccessChanged += Drive_WriteAccessChanged;
            drive.PropertyChanged += Drive_PropertyChanged;
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            // The state is evaluated again on every activation, not only when a drive event
            // arrives, so changes made while the page was inactive are shown too.
            Refresh();
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            // drive is still null if OnLoad threw or never ran, and in that case nothing was
            // subscribed.
            if (drive != null)
            {
                drive.WriteAccessChanged -= Drive_WriteAccessChanged;
                drive.PropertyChanged -= Drive_PropertyChanged;
            }
        }

        /// <summary>
        /// Reads the writable, non-signal, non-excluded profile parameters from the drive and
        /// converts those whose value differs from the default into export entries. If the read
        /// fails, it shows an error and returns null. The code after ProgressBox.Show uses
        /// parameters and result, which relies on runAsync: false finishing the work before Show
        /// returns.
        /// </summary>
        private List<ParameterConfiguration> GetParameterExportEntryList()
        {
            // Loaded once before the progress box, so the same array filters every parameter; when
            // the file is missing the array is empty and nothing is excluded.
            var excludedParameterIdentifiers = CreateExcludedParameterList();

            // Both locals are written inside the ProgressBox callback and read after Show returns.
            var result = false;
            IEnumerable<DeviceParameter> parameters = null;

            // Read the values from the drive.
            ProgressBox.Show((s, ev) =>
                      {
                          // ToArray fixes the DeviceParameter instances, so the objects handed to
                          // the reader are the same ones checked against their defaults
                          // afterwards. Left lazy, each enumeration would build new objects from
                          // the names. Signals, read-only parameters, excluded ids and parameters
                          // with a null or zero Identifier are skipped.
                          parameters = drive.GetProfileParameterNames()                              .Select(x => new DeviceParameter(new Parameter(x), drive))
                              .Where(x => (x.IsSignal == false)
                                          && (x.Identifier != null)
                                          && (x.Identifier != 0)
                                          && (!excludedParameterIdentifiers.Contains(x.Identifier))
                                          && (x.RTCharacteristic.dbCharacteristic.IsReadOnly == false))
                              .ToArray();

                          // The using block disposes the reader before the callback ends, whether
                          // Read returns or throws.
                          using (var reader = drive.CreateReader())
                          {
                              result = reader.Read(parameters);
                          }
                      },
                      closeOnFinished: false,
                      runAsync: false);

            // A failed read stops the save before any plug-in is asked to write.
            if (result == false)
            {
                // The message is shown after the progress box has returned, owned by the page.
                MessageBox.Show(this, "An error was encountered whilst attempting to read parameter values.", "Save To File",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // A null result, not an empty list, marks the failure; LinkLabelSaveToFile_Click
                // checks for null and then skips the plug-in.
                return null;
            }
			
			// Decides whether a read value still equals its default. A null Value counts as
			// changed, so that parameter is kept for export. double[] values are compared element
			// by element because Equals on two arrays compares references: a read {1.0, 2.0}
			// against a separate default {1.0, 2.0} would otherwise count as changed.
			Func<DeviceParameter, bool> isDefault =             (p) =>
            {
                if (p.Value != null)
                {
                    if (p.ParameterType == typeof (double[]))
                    {
                        return ((double[]) p.Value).SequenceEqual((double[]) p.DefaultValue);
                    }
                    // For a ParameterType of Enum[], both Value and DefaultValue are read as
                    // string[] and compared element by element.
                    if (p.ParameterType == typeof (Enum[]))
                    {
                        return ((string[]) p.Value).SequenceEqual((string[]) p.DefaultValue);
                    }

                    // Other types use Equals on the read value. For example, a boxed int 5 against
                    // a boxed default 5 counts as default and is dropped, while a non-null value
                    // against a null default counts as changed.
                    return p.Value.Equals(p.DefaultValue);
                }
                return false;
            };
            
            // Parameters still at their default value are left out of the export.
            parameters = parameters.Where(x => !isDefault(x)).ToArray(); 

            // Convert to export parameters.
            var source = parameters.ToList();
            // The converter works from Device, and the length of the list it returns is the count
            // shown in the save message.
            var parameterConverter = new ParameterConverter(Device);
            return parameterConverter.ConvertToExport(source);
        }

        /// <summary>
        /// e.PropertyName is compared with Equals, so the event is expected to carry a non-null
        /// name.
        /// </summary>
        private void Drive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEnabled changes affect the buttons. BeginInvoke queues Refresh onto the
            // thread that owns the control's handle, so the event may be raised from any thread.
            if (e.PropertyName.Equals("IsEnabled"))
            {
                BeginInvoke((Action) (() => Refresh()));
            }
        }

        /// <summary>
        /// Refresh is queued on the UI thread, as in Drive_PropertyChanged.
        /// </summary>
        private void Drive_WriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            BeginInvoke((Action) (() => Refresh()));
        }

        /// <summary>
        /// Expands the CoE exclusion ids. An entry containing '-' is a range "index.from-to" that
        /// gives one ProfileId per subindex, both ends included. For example, "10.1-3" yields
        /// (10,1), (10,2) and (10,3), and a reversed range such as "10.5-3" yields none. Other
        /// entries go through ProfileId.Parse and are dropped when it returns null. int.Parse
        /// throws FormatException on text that is not an integer, and that exception reaches the
        /// caller.
        /// </summary>
        private List<ProfileId> CreateCoEExcludedParameterList(string[] ids)
        {
            // Duplicates are kept: the same id listed twice, or covered by two ranges, is added
            // twice, which Contains in the callers ignores.
            var excludedList = new List<ProfileId>();

            foreach (var id in ids)
            {
                if (id.Contains("-"))
                {
                    // These stay 0 unless parsing below succeeds, which decides what a malformed
                    // range turns into.
                    var index = 0;
                    var subIndexFrom = 0;
                    var subIndexTo = 0;
                    var parts = id.Split('-');
                    // An id with more than one '-', such as "1.1-2-3", splits into three parts, so
                    // all three values stay 0 and the loop adds the single ProfileId(0, 0).
                    if ((parts != null) && (parts.Length == 2))
                     {
                         var left = parts[0];
                         var indexParts = left.Split('.');
                         // A left side without exactly one '.', such as in "7-3", leaves index and
                         // subIndexFrom at 0 while subIndexTo still parses to 3, giving (0,0)
                         // through (0,3).
                         if ((indexParts != null) && (indexParts.Length == 2))
                         {
                             index = int.Parse(indexParts[0]);
                             subIndexFrom = int.Parse(indexParts[1]);
                         }
                         subIndexTo = int.Parse(parts[1]);
                     }

                    // The loop runs subIndexTo - subIndexFrom + 1 times when that is positive, for
                    // example three times for subindices 1 to 3.
                    for (var subIndex = subIndexFrom; subIndex <= subIndexTo; ++subIndex)
                    {
                        excludedList.Add(new ProfileId(index, subIndex));
                    }
                }
                else
                {
                    // Entries without '-' take the same parse-and-drop path as the SoE ids.
                    var profileId = ProfileId.Parse(id);
                    if (profileId != null)
                    {
                        excludedList.Add(profileId);
                    }
                }
            }

            return excludedList;
        }

        /// <summary>
        /// Loads the excluded ids for the device's field bus from an XML file under the common
        /// application data folder, named by Settings.Default.ExcludedParameters. A missing file is
        /// logged at Info and gives an empty list; no other exception is caught here. Field bus
        /// types other than CoE and SoE also get an empty list.
        /// </summary>
        private ProfileId[] CreateExcludedParameterList()
        {
            // An empty array rather than null, so both callers can call Contains without a check;
            // it is also the result for other field buses and for a missing file.
            var excludedParameters = new ProfileId[0];

            // CommonApplicationData is the machine-wide folder, so every user of the machine reads
            // the same exclusion file.
            var xmlFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "BelbeZa", "MotionBench",
                Settings.Default.ExcludedParameters);
            try
            {
                var serializer = new XmlSerializer(typeof(BelbeZa.MotionBench.Standard.Domain.ExcludedParameters));
                BelbeZa.MotionBench.Standard.Domain.ExcludedParameters serializerData = null;

                // Opening a file that does not exist throws FileNotFoundException here, which the
                // catch below handles.
                using (var reader = XmlReader.Create(xmlFilePath))
                {
                    serializerData =  (BelbeZa.MotionBench.Standard.Domain.ExcludedParameters)serializer.Deserialize(reader);
                    if (serializerData != null)
                    {
                        // Only the section for the device's own field bus is used; the other
                        // section in the same file is ignored.
                        switch(Device.FieldBusType)
                        {
                            case FieldBusType.CoE:
                                var excludedParametersCoE = serializerData.GetExcludedParametersCoE();
                                if (excludedParametersCoE != null)
                                {
                                // CoE ids may hold subindex ranges, which
                                // CreateCoEExcludedParameterList expands into single entries.
                                excludedParameters = this.CreateCoEExcludedParameterList(excludedParametersCoE.Ids.Id).ToArray();       
                                }
                                break;
                            case FieldBusType.SoE:
                                var excludedParametersSoE = serializerData.GetExcludedParametersSoE();
                                if (excludedParametersSoE != null)
                                {
                                    var excludedParametersList = new List<ProfileId>();
                                    // SoE ids are parsed one at a time, and a '-' range gets no
                                    // special handling here. Ids that ProfileId.Parse returns null
                                    // for are dropped.
                                    foreach (var id in excludedParametersSoE.Ids.Id)
                                    {
                                        var profileId = ProfileId.Parse(id);
                                        if (profileId != null)
                                        {
                                            excludedParametersList.Add(profileId);
                                        }
                                    }
                                    excludedParameters = excludedParametersList.ToArray();
                                }
                                break;
                        }
                    }
                }

            }
            catch (FileNotFoundException sax)
            {
                // Only the message is logged, and excludedParameters keeps its empty initial
                // value.
                LoggerService.GetLogger().Info(sax.Message);
            }

            return excludedParameters;
        }

        private void LinkLabelSaveToFile_Click(object sender, EventArgs e)
        {
            // A new discovery service is created on each click, so the plug-in list is fetched
            // again every time.
            var exportPluginDiscoveryService = new ExportPluginDiscoveryService(Device);

            // The list order is also the filter order built below, which lets FilterIndex select
            // the plug-in.
            var exportPlugins = exportPluginDiscoveryService.GetExportPlugins().ToList();

            if (exportPlugins == null || exportPlugins.Count == 0)
            {
                MessageBox.Show(this, "No parameter export plug-ins available.", "Export parameters",
                                MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                IExportPlugin selectedExportPlugin = null;

                using (var saveFileDialog = new SaveFileDialog())
                {
                    // filters
                    var filter = string.Empty;
                    foreach (var plugin in exportPlugins)
                    {
                        filter += string.Format("{0} (*.{1})|*.{2}|", plugin.Name,
                            plugin.FileExtension, plugin.FileExtension);
                    }

                    // Drops the trailing '|' so the filter stays in description/pattern pairs.
                    // With plug-ins described as "XML" and "CSV", this gives "XML
                    // (*.xml)|*.xml|CSV (*.csv)|*.csv". The plug-in list is non-empty in this
                    // branch, so there is always a character to remove.
                    saveFileDialog.Filter = filter.Remove(filter.Length - 1);
                    // The suggested name has no extension; with the dialog's default AddExtension,
                    // the extension of the selected filter is appended.
                    saveFileDialog.FileName = "parameters";
                    // The dialog does not ask before an existing file is chosen; the path goes to
                    // the plug-in as is.
                    saveFileDialog.OverwritePrompt = false;
                    saveFileDialog.Title = "Export parameters";
                    // Passing the page as owner makes the dialog modal to the page's window.
                    if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    // package parameters
                    if (saveFileDialog.FilterIndex - 1 < exportPlugins.Count)
                    {
                        // FilterIndex is one-based, so the first filter pair (FilterIndex 1) maps
                        // to exportPlugins[0].
                        selectedExportPlugin = exportPlugins[saveFileDialog.FilterIndex - 1];
                    }
                    else
                    {
                        // After a miss, only a log line is written; the drive is still read below,
                        // and the null plug-in then skips the export without a message.
                        LoggerService.GetLogger().Error("Selected ExportPlugin {0} not found", saveFileDialog.FilterIndex);
                    }

                    // The drive is read only after the user has chosen a file, so cancelling the
                    // dialog never reads the drive.
                    var exportParameters = GetParameterExportEntryList();
                    if (exportParameters != null)
                    {
                        // A false result from either PrepareExport or ExportFile ends the save
                        // without a message.
                        if (selectedExportPlugin != null && selectedExportPlugin.PrepareExport(this))
                        {
                            // The plug-in receives the full path, while the message shows only the
                            // file name; for example, a folder path ending in parameters.xml is
                            // reported as parameters.xml.
                            if (selectedExportPlugin.ExportFile(this, exportParameters, saveFileDialog.FileName))
                            {
                                MessageBox.Show(this,
                                                String.Format("{0} parameters were saved to {1}.",
                                                              exportParameters.Count, 
                                                              System.IO.Path.GetFileName(saveFileDialog.FileName)),
                                                "Save To File",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information,
                                                MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores values from a file through the plug-in that matches the chosen filter. Only an
        /// InvalidOperationException from the import is turned into the error message here.
        /// </summary>
        private void LinkLabelRestoreFromFile_Click(object sender, EventArgs e)
        {
            var exportPluginDiscoveryService = new ExportPluginDiscoveryService(Device);

            var exportPlugins = exportPluginDiscoveryService.GetExportPlugins().ToList();

            if (exportPlugins == null || exportPlugins.Count == 0)
            {
                MessageBox.Show(this, "No parameter export plug-ins available.", "Export parameters",
                                MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    // filters
                    var filter = string.Empty;
                    foreach (var plugin in exportPlugins)
                    {
                        filter += string.Format("{0} (*.{1})|*.{2}|", plugin.Name,
                            plugin.FileExtension, plugin.FileExtension);
                    }

                    // This is the same filter string as in LinkLabelSaveToFile_Click, so
                    // FilterIndex maps to a plug-in the same way.
                    openFileDialog.Filter = filter.Remove(filter.Length - 1);
                    openFileDialog.FileName = "parameters";
                    // With OpenFileDialog's default CheckFileExists, the dialog returns only a
                    // file that exists.
                    openFileDialog.Title = "Import parameters";
                    if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    IExportPlugin selectedExportPlugin = null;
                    if ((openFileDialog.FilterIndex - 1) < exportPlugins.Count)
                    {
                        // One-based FilterIndex, as in the save handler; after a miss the whole
                        // restore ends with only the log line.
                        selectedExportPlugin = exportPlugins[openFileDialog.FilterIndex - 1];
                    }
                    else
                    {
                        LoggerService.GetLogger().Error("Selected ExportPlugin {0} not found", openFileDialog.FilterIndex);
                    }

                    if (selectedExportPlugin != null)
                    {
                        // Both locals are written in the callback and read after Show returns,
                        // which runAsync: false allows.
                        var importCount = 0;
                        var result = false;
                        ProgressBox.Show((s, ev) =>
                                             {
                                                 try
                                                 {
                                                     // The return value of ImportFromFile is the count
                                                     // reported to the user; result turns true only if
                                                     // the call returns without throwing.
                                                     importCount = selectedExportPlugin.ImportFromFile(this,
                                                                                                        openFileDialog
                                                                                                            .
                                                                                                            FileName);
                                                     result = true;
                                                 }
                                                 catch (InvalidOperationException)
                                                 {
                                                     result = false;
                                                 }
                                             },
                                         closeOnFinished: false,
                                         runAsync: false);

                        if (result == false)
                        {
                            MessageBox.Show(this,
                                            "An error was encountered whilst attempting to restore parameter values.",
                                            "Restore From File",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // A negative count from the plug-in ends the restore without a message.
                        if (importCount >= 0)
                        {
                            // For example, a return of 12 shows "12 parameters were restored
                            // successfully."; a return of 0 still shows the message.
                            MessageBox.Show(this,
                                            String.Format("{0} parameters were restored successfully.", importCount),
                                            "Restore From File",
                                            MessageBoxButtons.OK, MessageBoxIcon.Information,
                                            MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        private void LinkLabelSaveToDrive_Click(object sender, EventArgs e)
        {
            // The dialog gets the same drive instance, and this handler does not look at its
            // result.
            var dialog = new SaveToDriveDialog(drive);
            dialog.ShowDialog(this);
        }

        private void LinkLabelRestoreFromDrive_Click(object sender, EventArgs e)
        {
            // As with Save To Drive, the dialog result is not used.
            var dialog = new RestoreFromDriveDialog(drive);
            dialog.ShowDialog(this);
        }
		
        /// <summary>
        /// Writes firmware defaults to the writable, non-signal, non-excluded profile parameters
        /// once the user confirms. The result message depends on runAsync: false having completed
        /// the work before Show returns.
        /// </summary>
        private void LinkLabelResetToDefaults_Click(object sender, EventArgs e)
        {
            // Confirm
            if (MessageBox.Show(this,
                "All parameter values will be reset to firmware defaults, current values will be lost. Continue?",
                "Reset To Defaults",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return; // User clicked No
            }

            // Reset
            var result = false;
            ProgressBox.Show((s, ev) =>
                                 {
                                     // The list is built inside the callback here, while the
                                     // export path builds it before its progress box; both use the
                                     // same file and the same field-bus rules.
                                     var excludedParameterIdentifiers = CreateExcludedParameterList();

                                     // Get writeable profile parameters
                                     var parameters = drive.GetProfileParameterNames()
                                         .Select(x => new DeviceParameter(new Parameter(x), drive))
                                         .Where(x => x.IsSignal == false
                                                    && (x.Identifier != 0)
                                                    && (!excludedParameterIdentifiers.Contains(x.Identifier))
                                                    && (x.RTCharacteristic.dbCharacteristic.IsReadOnly == false));

                                     // And then use the default write mechanics.
                                     using (var writer = drive.CreateWriter())
                                     {
                                         // The parameter query is not materialised, so the names
                                         // are fetched and the filter is applied while
                                         // WriteDefault enumerates it.
                                         result = writer.WriteDefault(parameters);

                                         if (result == true)
                                         {
                                             // Name must be unique
                                             Device.Name = string.Empty;
                                         }
                                     }

                                     // Runs whether or not WriteDefault succeeded.
                                     var profilehasHomedClear = new ProcedureCommand(Device,
                                         "MCFO__biIsAligned_Clear_ProcCmd");
                                     // This command runs after the writer has been disposed,
                                     // inside the same progress callback; an exception here ends
                                     // the callback.
                                     profilehasHomedClear.Execute();
                                 },
                                 closeOnFinished: false,
                                 runAsync: false);

            // result stays false if WriteDefault failed or if the callback threw before assigning
            // it.
            if (result == true)
            {
                MessageBox.Show(this,
                                "Firmware defaults have been restored successfully.",
                                "Reset To Defaults",
                                MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                // Only Cancel is tested; Retry also falls through to the end of the handler.
                if (MessageBox.Show(this,
                    "An error was encountered whilst attempting to restore firmware defaults.",
                    "Reset To Defaults",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) ==
                    DialogResult.Cancel)
                {
                    return; // User clicked Cancel
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for designer components created with it, such as imageList1, so that Dispose
        /// can release them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposing the container disposes every component added to it before the base
                // control is disposed.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParametersPage));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this.pictureBoxSaveToDrive = new System.Windows.Forms.PictureBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
			this.linkLabelSaveToFile = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			this.pictureBoxSaveToFile = new System.Windows.Forms.PictureBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
			this.linkLabelRestoreFromFile = new System.Windows.Forms.LinkLabel();
			this.label5 = new System.Windows.Forms.Label();
			this.pictureBoxRestoreFromFile = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.linkLabelSaveToDrive = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			this.linkLabelRestoreFromDrive = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBoxRestoreFromDrive = new System.Windows.Forms.PictureBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
			this.linkLabelResetToDefaults = new System.Windows.Forms.LinkLabel();
			this.label6 = new System.Windows.Forms.Label();
			this.pictureBoxResetToDefaults = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaveToDrive)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.flowLayoutPanel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaveToFile)).BeginInit();
			this.panel4.SuspendLayout();
			this.flowLayoutPanel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestoreFromFile)).BeginInit();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestoreFromDrive)).BeginInit();
			this.panel5.SuspendLayout();
			this.flowLayoutPanel6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxResetToDefaults)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "add15.bmp");
			this.imageList1.Images.SetKeyName(1, "remove15.bmp");
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.Padding = new System.Windows.Forms.Padding(12, 24, 0, 24);
			this.label3.Size = new System.Drawing.Size(499, 61);
			this.label3.TabIndex = 6;
			this.label3.Text = "Persist parameter values in the non-volatile memory of the drive, to file, or rese" +
		"t values to their defaults.";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBoxSaveToDrive
			// 
			this.pictureBoxSaveToDrive.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxSaveToDrive.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxSaveToDrive.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.driveSave32;
			this.pictureBoxSaveToDrive.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxSaveToDrive.MinimumSize = new System.Drawing.Size(32, 32);
			this.pictureBoxSaveToDrive.Name = "pictureBoxSaveToDrive";
			this.pictureBoxSaveToDrive.Size = new System.Drawing.Size(32, 60);
			this.pictureBoxSaveToDrive.TabIndex = 7;
			this.pictureBoxSaveToDrive.TabStop = false;
			this.toolTipDisabled.SetToolTip(this.pictureBoxSaveToDrive, "Write access other than Read-Only is required to perform this operation.");
			this.pictureBoxSaveToDrive.Click += new System.EventHandler(this.LinkLabelSaveToDrive_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.panel3);
			this.flowLayoutPanel1.Controls.Add(this.panel4);
			this.flowLayoutPanel1.Controls.Add(this.panel1);
			this.flowLayoutPanel1.Controls.Add(this.panel2);
			this.flowLayoutPanel1.Controls.Add(this.panel5);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 61);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(24, 0, 0, 0);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(783, 589);
			this.flowLayoutPanel1.TabIndex = 12;
			// 
			// panel3
			// 
			this.panel3.AutoSize = true;
			this.panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel3.Controls.Add(this.flowLayoutPanel4);
			this.panel3.Controls.Add(this.pictureBoxSaveToFile);
			this.panel3.Location = new System.Drawing.Point(27, 3);
			this.panel3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(432, 47);
			this.panel3.TabIndex = 15;
			// 
			// flowLayoutPanel4
			// 
			this.flowLayoutPanel4.AutoSize = true;
			this.flowLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel4.Controls.Add(this.linkLabelSaveToFile);
			this.flowLayoutPanel4.Controls.Add(this.label4);
			this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel4.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel4.Location = new System.Drawing.Point(32, 0);
			this.flowLayoutPanel4.MaximumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel4.MinimumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel4.Name = "flowLayoutPanel4";
			this.flowLayoutPanel4.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
			this.flowLayoutPanel4.Size = new System.Drawing.Size(400, 47);
			this.flowLayoutPanel4.TabIndex = 8;
			// 
			// linkLabelSaveToFile
			// 
			this.linkLabelSaveToFile.AutoSize = true;
			this.linkLabelSaveToFile.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelSaveToFile.Location = new System.Drawing.Point(9, 3);
			this.linkLabelSaveToFile.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.linkLabelSaveToFile.Name = "linkLabelSaveToFile";
			this.linkLabelSaveToFile.Size = new System.Drawing.Size(67, 13);
			this.linkLabelSaveToFile.TabIndex = 0;
			this.linkLabelSaveToFile.TabStop = true;
			this.linkLabelSaveToFile.Text = "Save To File";
			this.linkLabelSaveToFile.Click += new System.EventHandler(this.LinkLabelSaveToFile_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(9, 22);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(284, 13);
			this.label4.TabIndex = 1;
			this.label4.Text = "Save all non-default parameter values on the drive to a file.";
			// 
			// pictureBoxSaveToFile
			// 
			this.pictureBoxSaveToFile.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxSaveToFile.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxSaveToFile.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.save32;
			this.pictureBoxSaveToFile.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxSaveToFile.MinimumSize = new System.Drawing.Size(32, 32);
			this.pictureBoxSaveToFile.Name = "pictureBoxSaveToFile";
			this.pictureBoxSaveToFile.Size = new System.Drawing.Size(32, 47);
			this.pictureBoxSaveToFile.TabIndex = 7;
			this.pictureBoxSaveToFile.TabStop = false;
			this.pictureBoxSaveToFile.Click += new System.EventHandler(this.LinkLabelSaveToFile_Click);
			// 
			// panel4
			// 
			this.panel4.AutoSize = true;
			this.panel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel4.Controls.Add(this.flowLayoutPanel5);
			this.panel4.Controls.Add(this.pictureBoxRestoreFromFile);
			this.panel4.Location = new System.Drawing.Point(27, 59);
			this.panel4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(432, 47);
			this.panel4.TabIndex = 16;
			// 
			// flowLayoutPanel5
			// 
			this.flowLayoutPanel5.AutoSize = true;
			this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel5.Controls.Add(this.linkLabelRestoreFromFile);
			this.flowLayoutPanel5.Controls.Add(this.label5);
			this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel5.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel5.Location = new System.Drawing.Point(32, 0);
			this.flowLayoutPanel5.MaximumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel5.MinimumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel5.Name = "flowLayoutPanel5";
			this.flowLayoutPanel5.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
			this.flowLayoutPanel5.Size = new System.Drawing.Size(400, 47);
			this.flowLayoutPanel5.TabIndex = 8;
			// 
			// linkLabelRestoreFromFile
			// 
			this.linkLabelRestoreFromFile.AutoSize = true;
			this.linkLabelRestoreFromFile.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelRestoreFromFile.Location = new System.Drawing.Point(9, 3);
			this.linkLabelRestoreFromFile.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.linkLabelRestoreFromFile.Name = "linkLabelRestoreFromFile";
			this.linkLabelRestoreFromFile.Size = new System.Drawing.Size(89, 13);
			this.linkLabelRestoreFromFile.TabIndex = 0;
			this.linkLabelRestoreFromFile.TabStop = true;
			this.linkLabelRestoreFromFile.Text = "Restore From File";
			this.linkLabelRestoreFromFile.Click += new System.EventHandler(this.LinkLabelRestoreFromFile_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(9, 22);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(284, 13);
			this.label5.TabIndex = 1;
			this.label5.Text = "Overwrite drive parameter values with those stored in a file.";
			// 
			// pictureBoxRestoreFromFile
			// 
			this.pictureBoxRestoreFromFile.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxRestoreFromFile.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxRestoreFromFile.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.open32;
			this.pictureBoxRestoreFromFile.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxRestoreFromFile.MinimumSize = new System.Drawing.Size(32, 32);
			this.pictureBoxRestoreFromFile.Name = "pictureBoxRestoreFromFile";
			this.pictureBoxRestoreFromFile.Size = new System.Drawing.Size(32, 47);
			this.pictureBoxRestoreFromFile.TabIndex = 7;
			this.pictureBoxRestoreFromFile.TabStop = false;
			this.pictureBoxRestoreFromFile.Click += new System.EventHandler(this.LinkLabelRestoreFromFile_Click);
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel1.Controls.Add(this.flowLayoutPanel2);
			this.panel1.Controls.Add(this.pictureBoxSaveToDrive);
			this.panel1.Location = new System.Drawing.Point(27, 115);
			this.panel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(432, 60);
			this.panel1.TabIndex = 13;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel2.Controls.Add(this.linkLabelSaveToDrive);
			this.flowLayoutPanel2.Controls.Add(this.label1);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(32, 0);
			this.flowLayoutPanel2.MaximumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel2.MinimumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
			this.flowLayoutPanel2.Size = new System.Drawing.Size(400, 60);
			this.flowLayoutPanel2.TabIndex = 8;
			// 
			// linkLabelSaveToDrive
			// 
			this.linkLabelSaveToDrive.AutoSize = true;
			this.linkLabelSaveToDrive.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelSaveToDrive.Location = new System.Drawing.Point(9, 3);
			this.linkLabelSaveToDrive.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.linkLabelSaveToDrive.Name = "linkLabelSaveToDrive";
			this.linkLabelSaveToDrive.Size = new System.Drawing.Size(76, 13);
			this.linkLabelSaveToDrive.TabIndex = 0;
			this.linkLabelSaveToDrive.TabStop = true;
			this.linkLabelSaveToDrive.Text = "Save To Drive";
			this.toolTipDisabled.SetToolTip(this.linkLabelSaveToDrive, "Write access other than Read-Only is required to perform this operation.");
			this.linkLabelSaveToDrive.Click += new System.EventHandler(this.LinkLabelSaveToDrive_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(388, 26);
			this.label1.TabIndex = 1;
			this.label1.Text = "Store a selection of parameter values in the non-volatile memory of the drive. The" +
	" drive will start with these values after power up.";
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Controls.Add(this.flowLayoutPanel3);
			this.panel2.Controls.Add(this.pictureBoxRestoreFromDrive);
			this.panel2.Location = new System.Drawing.Point(27, 184);
			this.panel2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(432, 60);
			this.panel2.TabIndex = 14;
			// 
			// flowLayoutPanel3
			// 
			this.flowLayoutPanel3.AutoSize = true;
			this.flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel3.Controls.Add(this.linkLabelRestoreFromDrive);
			this.flowLayoutPanel3.Controls.Add(this.label2);
			this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel3.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel3.Location = new System.Drawing.Point(32, 0);
			this.flowLayoutPanel3.MaximumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel3.MinimumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			this.flowLayoutPanel3.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
			this.flowLayoutPanel3.Size = new System.Drawing.Size(400, 60);
			this.flowLayoutPanel3.TabIndex = 8;
			// 
			// linkLabelRestoreFromDrive
			// 
			this.linkLabelRestoreFromDrive.AutoSize = true;
			this.linkLabelRestoreFromDrive.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelRestoreFromDrive.Location = new System.Drawing.Point(9, 3);
			this.linkLabelRestoreFromDrive.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.linkLabelRestoreFromDrive.Name = "linkLabelRestoreFromDrive";
			this.linkLabelRestoreFromDrive.Size = new System.Drawing.Size(98, 13);
			this.linkLabelRestoreFromDrive.TabIndex = 0;
			this.linkLabelRestoreFromDrive.TabStop = true;
			this.linkLabelRestoreFromDrive.Text = "Restore From Drive";
			this.toolTipDisabled.SetToolTip(this.linkLabelRestoreFromDrive, "Write access other than Read-Only is required to perform this operation.");
			this.linkLabelRestoreFromDrive.Click += new System.EventHandler(this.LinkLabelRestoreFromDrive_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(387, 26);
			this.label2.TabIndex = 1;
			this.label2.Text = "Override current parameter values with those stored in the non-volatile memory of" +
	" the drive.";
			// 
			// pictureBoxRestoreFromDrive
			// 
			this.pictureBoxRestoreFromDrive.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxRestoreFromDrive.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxRestoreFromDrive.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.driveOpen32;
			this.pictureBoxRestoreFromDrive.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxRestoreFromDrive.MinimumSize = new System.Drawing.Size(32, 32);
			this.pictureBoxRestoreFromDrive.Name = "pictureBoxRestoreFromDrive";
			this.pictureBoxRestoreFromDrive.Size = new System.Drawing.Size(32, 60);
			this.pictureBoxRestoreFromDrive.TabIndex = 7;
			this.pictureBoxRestoreFromDrive.TabStop = false;
			this.toolTipDisabled.SetToolTip(this.pictureBoxRestoreFromDrive, "Write access other than Read-Only is required to perform this operation.");
			this.pictureBoxRestoreFromDrive.Click += new System.EventHandler(this.LinkLabelRestoreFromDrive_Click);
			// 
			// panel5
			// 
			this.panel5.AutoSize = true;
			this.panel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel5.Controls.Add(this.flowLayoutPanel6);
			this.panel5.Controls.Add(this.pictureBoxResetToDefaults);
			this.panel5.Location = new System.Drawing.Point(27, 253);
			this.panel5.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(432, 47);
			this.panel5.TabIndex = 14;
			// 
			// flowLayoutPanel6
			// 
			this.flowLayoutPanel6.AutoSize = true;
			this.flowLayoutPanel6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel6.Controls.Add(this.linkLabelResetToDefaults);
			this.flowLayoutPanel6.Controls.Add(this.label6);
			this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel6.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel6.Location = new System.Drawing.Point(32, 0);
			this.flowLayoutPanel6.MaximumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel6.MinimumSize = new System.Drawing.Size(400, 0);
			this.flowLayoutPanel6.Name = "flowLayoutPanel6";
			this.flowLayoutPanel6.Padding = new System.Windows.Forms.Padding(6, 0, 0, 12);
			this.flowLayoutPanel6.Size = new System.Drawing.Size(400, 47);
			this.flowLayoutPanel6.TabIndex = 8;
			// 
			// linkLabelResetToDefaults
			// 
			this.linkLabelResetToDefaults.AutoSize = true;
			this.linkLabelResetToDefaults.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelResetToDefaults.Location = new System.Drawing.Point(9, 3);
			this.linkLabelResetToDefaults.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.linkLabelResetToDefaults.Name = "linkLabelResetToDefaults";
			this.linkLabelResetToDefaults.Size = new System.Drawing.Size(93, 13);
			this.linkLabelResetToDefaults.TabIndex = 0;
			this.linkLabelResetToDefaults.TabStop = true;
			this.linkLabelResetToDefaults.Text = "Reset To Defaults";
			this.toolTipDisabled.SetToolTip(this.linkLabelResetToDefaults, "Write access other than Read-Only is required to perform this operation.");
			this.linkLabelResetToDefaults.Click += new System.EventHandler(this.LinkLabelResetToDefaults_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(9, 22);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(266, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "Set all drive parameters to their firmware default values.";
			// 
			// pictureBoxResetToDefaults
			// 
			this.pictureBoxResetToDefaults.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxResetToDefaults.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxResetToDefaults.Image = global::BelbeZa.MotionBench.Standard.Properties.Resources.driveUndo32;
			this.pictureBoxResetToDefaults.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxResetToDefaults.MinimumSize = new System.Drawing.Size(32, 32);
			this.pictureBoxResetToDefaults.Name = "pictureBoxResetToDefaults";
			this.pictureBoxResetToDefaults.Size = new System.Drawing.Size(32, 47);
			this.pictureBoxResetToDefaults.TabIndex = 7;
			this.pictureBoxResetToDefaults.TabStop = false;
			this.toolTipDisabled.SetToolTip(this.pictureBoxResetToDefaults, "Write access other than Read-Only is required to perform this operation.");
			this.pictureBoxResetToDefaults.Click += new System.EventHandler(this.LinkLabelResetToDefaults_Click);
			// 
			// LoadSaveParametersPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.label3);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "LoadSaveParametersPage";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaveToDrive)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.flowLayoutPanel4.ResumeLayout(false);
			this.flowLayoutPanel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSaveToFile)).EndInit();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.flowLayoutPanel5.ResumeLayout(false);
			this.flowLayoutPanel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestoreFromFile)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRestoreFromDrive)).EndInit();
			this.panel5.ResumeLayout(false);
			this.panel5.PerformLayout();
			this.flowLayoutPanel6.ResumeLayout(false);
			this.flowLayoutPanel6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxResetToDefaults)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// label3 is the page's description text, docked at the top above flowLayoutPanel1.
		/// </summary>
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Each action has a link label and a picture box wired to the same Click handler, so
		/// Refresh always enables or disables both members of a pair together.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxSaveToDrive;
		/// <summary>
		/// flowLayoutPanel1 stacks the five action rows top-down; a row made invisible is skipped
		/// by the layout, so the rows below it move up.
		/// </summary>
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		/// <summary>
		/// panel1 holds the Save To Drive row; Refresh hides it for CoE drives and for AMCore
		/// gateways.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.LinkLabel linkLabelSaveToDrive;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// panel2 holds the Restore From Drive row and is hidden under the same conditions as
		/// panel1.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private System.Windows.Forms.LinkLabel linkLabelRestoreFromDrive;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBoxRestoreFromDrive;
		/// <summary>
		/// panel3 holds the Save To File row, which Refresh neither hides nor disables.
		/// </summary>
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
		private System.Windows.Forms.LinkLabel linkLabelSaveToFile;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PictureBox pictureBoxSaveToFile;
		/// <summary>
		/// panel4 holds the Restore From File row; Refresh enables or disables its pair but never
		/// hides it.
		/// </summary>
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
		private System.Windows.Forms.LinkLabel linkLabelRestoreFromFile;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.PictureBox pictureBoxRestoreFromFile;
		/// <summary>
		/// panel5 holds the Reset To Defaults row; Refresh hides it only for an AMCore gateway, not
		/// for CoE.
		/// </summary>
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
		private System.Windows.Forms.LinkLabel linkLabelResetToDefaults;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.PictureBox pictureBoxResetToDefaults;

        #endregion
    }
}
