using System.Windows.Input;

namespace BelbeZa.MotionBench.Common.Applications.Services
{
    /// <summary>
    /// Program options shared between the modules.
    /// </summary>
    public interface IOptionsService
    {
        ICommand OpenCommand { get; }

        ICommand SetDefaultsCommand { get; }

        /// <summary>
        /// The user's authority flags, stamped on measurements and pages.
        /// </summary>
        int Authority { get; set; }

        bool IsDeveloperMode { get; set; }
    }
}
