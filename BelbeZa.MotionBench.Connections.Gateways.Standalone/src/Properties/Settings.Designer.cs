namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Properties
{
    #region Using Directives

    using System.CodeDom.Compiler;
    using System.Configuration;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    #endregion
    
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        #region Class Member Declarations

        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        #endregion

        #region Properties

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("BelbeZa EtherCAT Master")]
        public string MasterServiceName
        {
            get
            {
                return (string)this["MasterServiceName"];
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool AlwaysUseAdapter
        {
            get
            {
                return (bool)this["AlwaysUseAdapter"];
            }

            set
            {
                this["AlwaysUseAdapter"] = value;
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        public System.Collections.Specialized.StringCollection Setting
        {
            get
            {
                return (System.Collections.Specialized.StringCollection)this["Setting"];
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("AmECATMaster.exe")]
        public string MasterServicePath
        {
            get
            {
                return (string)this["MasterServicePath"];
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string SerialNameMap
        {
            get
            {
                return (string)this["SerialNameMap"];
            }

            set
            {
                this["SerialNameMap"] = value;
            }
        }

        /// <summary>
        /// Address of the standalone adapter on this machine, the source of the ping that fills
        /// the ARP cache before a drive is pinged.
        /// </summary>
        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("127.0.0.1")]
        public string StandaloneAdapterAddress
        {
            get
            {
                return (string)this["StandaloneAdapterAddress"];
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("AMD2000x6.xml")]
        public string MasterXml
        {
            get
            {
                return (string)this["MasterXml"];
            }
        }
        #endregion
    }
}
