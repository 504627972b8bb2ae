using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Models
{
    /// <summary>
    /// The guided configurations of the menu file (Settings.ContextMenuGuidedConfig, beside the
    /// program): each a menu item with the pages of its tree, the parameter values it writes and
    /// the product codes it does not support.
    /// </summary>
    public class UserStatesData
    {
        private readonly Device device;
        private readonly string fileName;

        public UserStatesData(Device device, string fileName)
        {
            this.device = device;
            this.fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public IEnumerable<object> GetUserStates()
        {
            GuidedConfigurationMenu menu;
            using (var stream = File.OpenRead(this.fileName))
            {
                menu = (GuidedConfigurationMenu)new XmlSerializer(typeof(GuidedConfigurationMenu)).Deserialize(stream);
            }

            return menu == null || menu.MenuItem == null ? Enumerable.Empty<object>() : menu.MenuItem;
        }
    }

    /// <summary>
    /// The root of the guided configuration menu file.
    /// </summary>
    [XmlRoot("GuidedConfigurationMenu")]
    public class GuidedConfigurationMenu
    {
        [XmlElement("MenuItem")]
        public MenuItem[] MenuItem { get; set; }
    }

    /// <summary>
    /// A guided configuration: its text, the page tree shown while it is chosen, the parameters it
    /// writes when chosen and the product codes it is not offered for.
    /// </summary>
    public class MenuItem
    {
        [XmlAttribute]
        public string Text { get; set; }

        [XmlElement("TreeItem")]
        public TreeItem[] TreeItem { get; set; }

        [XmlElement("Parameter")]
        public MenuItemParameter[] Parameter { get; set; }

        [XmlElement("Unsupported")]
        public MenuItemUnsupported[] Unsupported { get; set; }

        /// <summary>
        /// The item's parameters with their values, in the types the device gives them.
        /// </summary>
        public List<DeviceParameter> GetParameterList(Device device)
        {
            if (this.Parameter == null)
            {
                return null;
            }

            return this.Parameter.Select(x =>
            {
                var parameter = new DeviceParameter(new Devices.Domain.Parameter(x.Name), device);
                if (parameter.ParameterType == typeof(double))
                {
                    parameter.Value = double.Parse(x.Value, CultureInfo.InvariantCulture);
                }
                else if (parameter.ParameterType == typeof(bool))
                {
                    parameter.Value = bool.Parse(x.Value);
                }
                else
                {
                    parameter.Value = x.Value;
                }

                return parameter;
            }).ToList();
        }

        public override string ToString()
        {
            return this.Text;
        }
    }

    /// <summary>
    /// A parameter a guided configuration writes: its name and value (invariant culture; the label
    /// for an enumerated parameter).
    /// </summary>
    public class MenuItemParameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// A product code a guided configuration is not offered for.
    /// </summary>
    public class MenuItemUnsupported
    {
        [XmlAttribute]
        public int Value { get; set; }
    }

    /// <summary>
    /// A page of a guided configuration's tree: its text, image (a resource name) and page type
    /// (full name); an item with TreeItem1 children groups them.
    /// </summary>
    public class TreeItem
    {
        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlAttribute]
        public string Image { get; set; }

        [XmlElement("TreeItem")]
        public TreeItem[] TreeItem1 { get; set; }
    }
}
