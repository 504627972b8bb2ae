namespace BelbeZa.MotionBench.Devices.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The parameters a drive saves when full write access is taken and writes back when it
        /// is given up: the operating modes, which Enable sets and Disable leaves.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3." +
            "org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>NC_en16OperatingMode_Primary</string>\r\n  <string>NC_en16OperatingMode_Secondary1</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection ParametersToBackup {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ParametersToBackup"]));
            }
        }
    }
}
