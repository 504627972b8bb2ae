namespace BelbeZa.MotionBench.Connections.Gateways.AMCore.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    [CompilerGenerated]
    internal class Resource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    var temp = new ResourceManager(
                        "BelbeZa.MotionBench.Connections.Gateways.AMCore.Properties.Resource",
                        typeof(Resource).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AMCoreGateway/AmCoreGateway.exe.
        /// </summary>
        internal static string AmCoreGatewayProcessPath
        {
            get
            {
                return ResourceManager.GetString("AmCoreGatewayProcessPath", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AMCore.
        /// </summary>
        internal static string PluginName
        {
            get
            {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
    }
}
