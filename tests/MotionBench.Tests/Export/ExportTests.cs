using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Infrastructure;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Export
{
    /// <summary>
    /// Saving and restoring a stand-in drive's parameters through the export plug-ins as the
    /// discovery service composes them for the drive. In the drive benches' collection, which share
    /// the firmware cache file.
    /// </summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class ExportTests : IDisposable
    {
        private const string Scaling = "ECSOESC__s16Scale_Velocity_Exp";
        private const string Recalc = "ECSOESC_biRecalcScaling_ProcCmd";
        private const string Limit = "VCONT__s16Vdcb_Limit_Low";
        private const string Store = "OSNVP_biCommand_Write_ProcCmd";
        private const string Selected = "OSNVP_au16OperationalDataList_Selected";

        /// <summary>A .db section of another device, logical id 12.</summary>
        private const string OtherSection = "#region MotionBench generated device 12\n*12.32779.ds_opdata : 1\n#endregion\n";

        private static readonly string[] Names = { Scaling, Limit, "NC_en16OperatingMode_Primary", "DSM__boEnableStandaloneRun", Selected };

        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void DiscoveryOffersThePluginsOfTheDriveFieldBus()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var plugins = new ExportPluginDiscoveryService(bench.Device).GetExportPlugins();
                Assert.Equal(new[] { "csv", "db", "json", "xml" }, plugins.Select(x => x.FileExtension).OrderBy(x => x));
                Assert.All(plugins, x => Assert.Same(bench.Device, ((SoeExportPlugin)x).Device));
            }

            using (var bench = new DriveBench("CoEDrive.xml"))
            {
                Assert.IsType<XmlExportPlugin>(new ExportPluginDiscoveryService(bench.Device).GetExportPlugins().Single());
            }
        }

        [Fact]
        public void SaveWritesEachDeviceSectionAndKeepsTheOthers()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var db = Path.Combine(folder, "p.db");
                File.WriteAllText(db, OtherSection);

                foreach (var plugin in new ExportPluginDiscoveryService(bench.Device).GetExportPlugins())
                {
                    var file = Path.Combine(folder, "p." + plugin.FileExtension);
                    // The .db file already holds the other device's section.
                    Assert.True(plugin is DbExportPlugin || Save(plugin, bench.Device, file, "Other drive"));
                    Assert.True(Save(plugin, bench.Device, file, bench.Device.Name));

                    var text = File.ReadAllText(file);
                    if (plugin is DbExportPlugin)
                    {
                        Assert.StartsWith(OtherSection, text);
                        Assert.Contains("*1.ds_phase2_parameter_list : 46\n", text);
                        Assert.Contains("*1.ds_phase3_parameter_list : 32779,32,32788,33001\n", text);
                        Assert.Contains("*1.32779.ds_opdata : 4000\n", text);
                    }
                    else
                    {
                        Assert.Contains("Other drive", text);
                        Assert.Contains(bench.Device.Name, text);
                        Assert.Contains("32779", text);
                        Assert.Contains("4000", text);
                    }
                }
            }
        }

        [Theory]
        [InlineData("SoEDrive.xml")]
        [InlineData("CoEDrive.xml")]
        public void RestoreWritesScalingThenRecalculatesThenTheRestThenStores(string description)
        {
            using (var bench = new DriveBench(description))
            {
                // The drive's connection under a device that notes each parameter write in order.
                var device = new RecordingDevice(bench.Monitored);
                // Scaling first is told by SoE IDNs: on CoE the scaling follows the recalculation with the rest.
                var soe = device.FieldBusType == FieldBusType.SoE;
                var selected = bench.Drive.ReadRaw(Selected, 1);
                // A profile id the drive does not know is dropped from the selected list.
                bench.Drive.WriteRaw(Selected, 7, 0);
                var plugins = new ExportPluginDiscoveryService(device).GetExportPlugins().ToList();
                var saved = Names.Select(x => bench.Drive.ReadRaw(x)).ToArray();
                plugins.ForEach(x => Assert.True(Save(x, device, Path.Combine(folder, "p." + x.FileExtension), device.Name, Names)));

                foreach (var plugin in plugins)
                {
                    Array.ForEach(Names, x => bench.Drive.WriteRaw(x, 1));
                    device.Writes.Clear();

                    Assert.Equal(Names.Length, Restore(plugin, Path.Combine(folder, "p." + plugin.FileExtension), new TestInteraction { LogicalId = 1 }));

                    Assert.Equal((soe ? new[] { Scaling, Recalc, Recalc } : new[] { Recalc, Recalc, Scaling }).Concat(Names.Skip(1)).Concat(new[] { Store, Store }), device.Writes);
                    Assert.Equal(saved.Take(Names.Length - 1), Names.Take(Names.Length - 1).Select(x => bench.Drive.ReadRaw(x)));
                    Assert.Equal(selected, bench.Drive.ReadRaw(Selected, 0));
                }
            }
        }

        [Fact]
        public void RestoreOfAnUnreadableFileOrOneWithoutThisDeviceWritesNothing()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var plugins = new ExportPluginDiscoveryService(bench.Device).GetExportPlugins().ToList();
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                plugins.Where(x => !(x is DbExportPlugin)).ToList().ForEach(x => Save(x, bench.Device, Path.Combine(folder, "other." + x.FileExtension), "Other drive"));
                File.WriteAllText(Path.Combine(folder, "other.db"), OtherSection);
                Array.ForEach(Names, x => bench.Drive.WriteRaw(x, 1));

                foreach (var plugin in plugins)
                {
                    var broken = Path.Combine(folder, "broken." + plugin.FileExtension);
                    File.WriteAllText(broken, "not a parameter file\nnot,a,parameter,file\n");
                    var interaction = new TestInteraction { LogicalId = -1 };

                    Assert.Equal(-1, Restore(plugin, broken, interaction));
                    Assert.Equal(-1, Restore(plugin, Path.Combine(folder, "other." + plugin.FileExtension), interaction, bench.Device.Name));

                    Assert.All(Names, x => Assert.Equal(1, bench.Drive.ReadRaw(x)));
                    if (plugin is DbExportPlugin)
                    {
                        Assert.Equal(1, interaction.NoPartNotifications);
                        Assert.Equal(new[] { 12 }, interaction.OfferedIds);
                    }
                }
            }
        }

        /// <summary>Reads the parameters from the drive and saves them as the section of the given name.</summary>
        private static bool Save(IExportPlugin plugin, Device device, string file, string name, string[] names = null)
        {
            var parameters = (names ?? Names).Select(x => new DeviceParameter(new Parameter(x), device)).ToList();
            using (var reader = device.CreateReader())
            {
                Assert.True(reader.Read(parameters));
            }

            switch (plugin)
            {
                case XmlExportPlugin xml: xml.PrepareExportSilent(name); break;
                case CsvExportPlugin csv: csv.PrepareExportSilent(name); break;
                case JsonExportPlugin json: json.PrepareExportSilent(name); break;
            }

            return plugin.ExportFile(null, new ParameterConverter(device).ConvertToExport(parameters), file);
        }

        /// <summary>Restores a file; the .db plug-in asks the interaction for the section, the others take the named one.</summary>
        private static int Restore(IExportPlugin plugin, string file, TestInteraction interaction, string deviceName = null)
        {
            switch (plugin)
            {
                case DbExportPlugin db: return db.ImportFromFile(interaction, file);
                case XmlExportPlugin xml when deviceName != null: return xml.ImportFromFile(null, file, deviceName, false);
                case CsvExportPlugin csv when deviceName != null: return csv.ImportFromFile(null, file, deviceName, false);
                case JsonExportPlugin json when deviceName != null: return json.ImportFromFile(null, file, deviceName, false);
                default: return plugin.ImportFromFile(null, file);
            }
        }

        /// <summary>A device on the drive's connection that notes the name of each parameter its writers write.</summary>
        private sealed class RecordingDevice : Device
        {
            public RecordingDevice(IMonitoredDevice monitoredDevice)
                : base(monitoredDevice)
            {
                InitialiseParameterList(monitoredDevice.BaseDevice);
            }

            public List<string> Writes { get; } = new List<string>();

            public override IParameterWriter CreateWriter() => new RecordingWriter(base.CreateWriter(), Writes);
        }

        private sealed class RecordingWriter : IParameterWriter
        {
            private readonly IParameterWriter writer;
            private readonly List<string> writes;

            public RecordingWriter(IParameterWriter writer, List<string> writes)
            {
                this.writer = writer;
                this.writes = writes;
            }

            public bool Write(Parameter parameter) => Write(parameter, parameter.Value);

            public bool Write(Parameter parameter, object value)
            {
                writes.Add(parameter.Name);
                return writer.Write(parameter, value);
            }

            public bool TryWrite(IEnumerable<Parameter> parameters)
            {
                writes.AddRange(parameters.Select(x => x.Name));
                return writer.TryWrite(parameters);
            }

            public bool TryWrite(Parameter[] parameters, object[] values) => throw new NotSupportedException();

            public bool WriteDefault(IEnumerable<Parameter> parameters) => throw new NotSupportedException();

            public bool WriteAll(IEnumerable<Parameter> parameters) => throw new NotSupportedException();

            public bool WriteAll(Parameter[] parameters, object[] values) => throw new NotSupportedException();

            public void Dispose() => writer.Dispose();
        }

        private sealed class TestInteraction : IInteraction
        {
            public int LogicalId { get; set; }

            public int NoPartNotifications { get; private set; }

            public int[] OfferedIds { get; private set; }

            public bool DisplayOverwriteConfirmationMessage() => true;

            public void NoPartNotification() => NoPartNotifications++;

            public int GetLogicalDeviceId(int[] ids)
            {
                OfferedIds = ids;
                return LogicalId;
            }

            public string GetDeviceName(string[] names, string selectedName = null) => throw new InvalidOperationException("not asked here");
        }
    }
}
