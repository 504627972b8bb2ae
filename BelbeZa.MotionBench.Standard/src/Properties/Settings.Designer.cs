namespace BelbeZa.MotionBench.Standard.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Motors")]
        public string MotorRepository {
            get {
                return ((string)(this["MotorRepository"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FxTrigger.amf")]
        public string DcsFunctionTriggerConfig {
            get {
                return ((string)(this["DcsFunctionTriggerConfig"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ExcludedParameters.xml")]
        public string ExcludedParameters {
            get {
                return ((string)(this["ExcludedParameters"]));
            }
            set {
                this["ExcludedParameters"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GuidedConfigurationMenu.xml")]
        public string ContextMenuGuidedConfig {
            get {
                return ((string)(this["ContextMenuGuidedConfig"]));
            }
            set {
                this["ContextMenuGuidedConfig"] = value;
            }
        }
    }
}
