using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Infrastructure;
using Csv;
using Newtonsoft.Json;
using Slf;

namespace BelbeZa.MotionBench.ExportPlugin
{
	[FieldBus(FieldBusType.CoE, FieldBusType.SoE)]
	public class XmlExportPlugin : SoeExportPlugin
	{
		string deviceConfigName;

		[ImportingConstructor]
		public XmlExportPlugin([Import("Device")] Device device)
			: base(device)
		{
		}

		#region IExportPlugin Members

		public override string FileExtension
		{
			get { return "xml"; }
		}

		public override bool ExportFile (Control owner, List<ParameterConfiguration> items, string fileName, bool showWarningMsg = true)
		{
			return ExportFile(new Interaction(owner), items, fileName, showWarningMsg);
		}

		public override int ImportFromFile (Control owner, string fileName)
		{
			return ImportFromFile(new Interaction(owner), fileName);
		}

		public int ImportFromFile(Control owner, string fileName, string deviceName, bool confirmSelection = true)
		{
			return ImportFromFile (new Interaction(owner), fileName, deviceName, confirmSelection);
		}

		#endregion
		public void PrepareExportSilent(string name)
		{
			deviceConfigName = name;
		}

		public override bool PrepareExport(Control owner) {
			using (SaveToFileDialog dialog = new SaveToFileDialog ()) {
				dialog.DeviceName = Device.Name;
				if (dialog.ShowDialog () == System.Windows.Forms.DialogResult.Cancel)
					return false;
				deviceConfigName = dialog.DeviceName;
			}
			return true;
		}

		bool ExportFile(IInteraction interaction, List<ParameterConfiguration> items, string fileName, bool showWarningMsg = true)
		{
			var logger = LoggerService.GetLogger ();
			logger.Info ("Exporting " + items.Count + " parameters to " + fileName);

			var newConfiguration = new SystemConfiguration();
			var configurationExists = false;

			if (File.Exists(fileName))
			using (TextReader textReader = new StreamReader(fileName))
			using (XmlReader reader = new XmlTextReader(textReader) { XmlResolver = null })
			{
                    try
                    {
						var serializer = new DataContractSerializer(typeof(SystemConfiguration));
						newConfiguration = (SystemConfiguration) serializer.ReadObject(reader);
                    }
                    catch
                    {
						LoggerService.GetLogger().Error ("Failed XML export: Could not deserialize " + fileName);
                        return false;
                    }
			}

			items.ForEach(x => x.Value = ParameterConverter.ConvertToString(x.Value));
			var deviceConfiguration = new DeviceConfiguration {
				Name = deviceConfigName,
				ParameterList = items
			};

			var index = newConfiguration.DeviceList.Select(x => x.Name).ToList().IndexOf(deviceConfiguration.Name);

			if (index >= 0)
			{
					newConfiguration.DeviceList [index] = deviceConfiguration;
					configurationExists = true;
			}
			else
			{
					newConfiguration.DeviceList.Add(deviceConfiguration);
			}
			
			if (configurationExists & showWarningMsg)
			{
					if (!interaction.DisplayOverwriteConfirmationMessage())
					{
						LoggerService.GetLogger().Info("Cancelled XML export");
						return false;
					}
			}
			
			var xmlWriterSettings = new XmlWriterSettings { Indent = true };

			using (XmlWriter writer = XmlWriter.Create(fileName, xmlWriterSettings))
			{
				var serializer = new DataContractSerializer(typeof(SystemConfiguration));
				serializer.WriteStartObject(writer, newConfiguration);
				writer.WriteAttributeString("xmlns", "s", null, "http://www.w3.org/2001/XMLSchema");
				writer.WriteAttributeString("xmlns", "a", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
				serializer.WriteObjectContent(writer, newConfiguration);
				serializer.WriteEndObject(writer);
				return true;
			}
		}

		int ImportFromFile(IInteraction interaction, string fileName, string deviceName = null, bool confirmSelection = true)
		{
		    var logger = LoggerService.GetLogger();
		    logger.Info("Importing parameters from " + fileName);

		    var newConfiguration = new SystemConfiguration();

			if (File.Exists(fileName))
                using (TextReader textReader = new StreamReader(fileName))
                using (XmlReader reader = new XmlTextReader(textReader) { XmlResolver = null })
              {
                    try
                    {
						var serializer = new DataContractSerializer(typeof(SystemConfiguration));
                        newConfiguration = (SystemConfiguration) serializer.ReadObject(reader);
                    }
                    catch
                    {
                        LoggerService.GetLogger().Error("Failed XML import: Could not deserialize " + fileName);
                        return -1;
                    }
                }

			var deviceNames = newConfiguration.DeviceList.Select(x => x.Name).ToArray();
		    var count = deviceNames.Count();
		    if (count == 0)
		    {
		        interaction.NoPartNotification();
                return -1;
		    }

		    deviceName = deviceName ?? deviceNames.FirstOrDefault(x => x == Device.Name);
         	if (confirmSelection && deviceNames.Count() > 1 || deviceName == null)
                deviceName = interaction.GetDeviceName(deviceNames, deviceName);

		    var deviceConfiguration = newConfiguration.DeviceList.FirstOrDefault(x => x.Name == deviceName);
            if (deviceConfiguration != null)
			{
				deviceConfiguration.ParameterList.ForEach(x =>
				{
					var p = new DeviceParameter(new Parameter(Device.GetParameterName(x.Identifier), null, null), Device);
				
					x.Value = ParameterConverter.ConvertToValue((string)x.Value, p);
				});
				
				if (WriteParameters(deviceConfiguration.ParameterList))
				   return deviceConfiguration.ParameterList.Count;
			}
						
			return -1;
		}
	}

  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  public enum EtherCATMailboxCoEInitCmdTransition {
      
      /// <remarks/>
      PS,
      
      /// <remarks/>
      SO,
      
      /// <remarks/>
      SP,
      
      /// <remarks/>
      OP,
      
      /// <remarks/>
      OS,
  }

  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  public enum EtherCATMailboxSoEInitCmdTransition {
      
      /// <remarks/>
      PS,
      
      /// <remarks/>
      SO,
      
      /// <remarks/>
      SP,
      
      /// <remarks/>
      OP,
      
      /// <remarks/>
      OS,
  }  
}
