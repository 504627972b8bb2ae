/*
 * Settings reads the assembly's own .config file when constructed, collecting the
 * applicationSettings entries for this class's full type name, followed by every connection
 * string, into one list. The indexer looks names up in that list first. Connection strings return
 * their connectionString attribute, and setting elements return their inner text, or a
 * StringCollection when the XML holds an ArrayOfString. Names not found fall back to the base
 * settings store. Writes always go to the base store, so a later read of a name found in the list
 * still returns the file's value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Connections.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance for thread-safe access; its constructor
        /// reads the config file once.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Holds SettingElement and ConnectionStringSettings items together; stays empty if the
        /// file has no matching sections.
        /// </summary>
        private List<ConfigurationElement> list = new List<ConfigurationElement>();

        public Settings()
        {
            ReadConfiguration();
        }

        public override object this[string propertyName]
        {
            get
            {
                // The match is case-sensitive and the first one wins, so a setting shares its name
                // with a connection string only by shadowing it, since settings are listed first.
                var element = list.Where(item => Convert.ToString(item.ElementInformation.Properties["name"].Value) == propertyName)
                            .FirstOrDefault();

                if (element != null)
                {
                    if (element.ElementInformation.Type == typeof(ConnectionStringSettings))
                        return element.ElementInformation.Properties["connectionString"].Value;
                    else if (element.ElementInformation.Type == typeof(SettingElement))
                    {
                        SettingValueElement settingValue = (SettingValueElement)element.ElementInformation.Properties["value"].Value;
                        // A plain substring test on the raw inner XML decides the collection path.
                        if (settingValue.ValueXml.InnerXml.Contains("ArrayOfString"))
                        {
                            // 1.5.3 - Needed to properly read StringCollection connectionStrings values, as they are now stored in ArrayOfString format
                            XmlSerializer sr = new XmlSerializer(typeof(string[]));
                            // Parsing with XmlNodeType.Element lets the reader take the inner XML
                            // string as a fragment.
                            using (XmlTextReader xtr = new XmlTextReader(settingValue.ValueXml.InnerXml, XmlNodeType.Element, null))
                            {
                                string[] arOfStr = (string[])sr.Deserialize(xtr);
                                var objToRet = new global::System.Collections.Specialized.StringCollection();
                                objToRet.AddRange(arOfStr);
                                return objToRet;
                            }                            
                        }
                        // For a value element such as <value>abc</value>, this returns "abc".
                        return settingValue.ValueXml.InnerText;
                    }
                }
                return base[propertyName];
            }
            set
            {
                base[propertyName] = value;
            }
        }

        /// <summary>
        /// Reads the executing assembly's .config file into the application settings
        /// </summary>
        private void ReadConfiguration()
        {
            var uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            string assemblyPath = uri.LocalPath;

            string settingsName = Path.GetFileNameWithoutExtension(assemblyPath);
            string sectionGroupName = "applicationSettings";
            string sectionName = this.GetType().FullName;

            string fileLocation = assemblyPath + ".config";

            var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(
                            new ExeConfigurationFileMap { ExeConfigFilename = fileLocation }, 
                            ConfigurationUserLevel.None);

            var sectionGroup = config.GetSectionGroup(sectionGroupName);

            if (sectionGroup != null)
            {
                // A missing section gives null, but a section of another type would fail this
                // cast.
                var settingsSection = (ClientSettingsSection)sectionGroup.Sections[sectionName];

                if (settingsSection != null)
                    list = settingsSection.Settings.OfType<ConfigurationElement>().ToList();
            }

            // Only a section whose exact type is ConnectionStringsSection counts, and only the
            // first one.
            var connectionsSection = config.Sections.OfType<ConfigurationSection>()
                                        .Where(section => section.GetType() == typeof(ConnectionStringsSection))
                                        .FirstOrDefault() as ConnectionStringsSection;

            if (connectionsSection != null)
            {
                // Appended after the settings, which gives settings priority in lookups.
                list.AddRange(connectionsSection.ConnectionStrings.Cast<ConfigurationElement>());
            }
        }

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }


        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastGateway
        {
            get
            {
                // The cast needs the indexer to return a string; a non-string value from the file
                // would throw here.
                return ((string)(this["LastGateway"]));
            }
            set
            {
                this["LastGateway"] = value;
            }
        }
    }
}
