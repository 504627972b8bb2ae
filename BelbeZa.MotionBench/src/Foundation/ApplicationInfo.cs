using System.Diagnostics;
using System.Reflection;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// The program's name and versions, read from the attributes of its entry assembly.
    /// </summary>
    internal static class ApplicationInfo
    {
        private static Assembly Assembly
        {
            get { return Assembly.GetEntryAssembly() ?? typeof(ApplicationInfo).Assembly; }
        }

        public static string ProductName
        {
            get
            {
                var attribute = (AssemblyProductAttribute)System.Attribute.GetCustomAttribute(Assembly, typeof(AssemblyProductAttribute));
                return attribute != null ? attribute.Product : string.Empty;
            }
        }

        public static string Company
        {
            get
            {
                var attribute = (AssemblyCompanyAttribute)System.Attribute.GetCustomAttribute(Assembly, typeof(AssemblyCompanyAttribute));
                return attribute != null ? attribute.Company : string.Empty;
            }
        }

        public static string InformationalVersion
        {
            get
            {
                var attribute = (AssemblyInformationalVersionAttribute)System.Attribute.GetCustomAttribute(Assembly, typeof(AssemblyInformationalVersionAttribute));
                return attribute != null ? attribute.InformationalVersion : Assembly.GetName().Version.ToString();
            }
        }

        public static string FileVersion
        {
            get { return FileVersionInfo.GetVersionInfo(Assembly.Location).FileVersion; }
        }
    }
}
