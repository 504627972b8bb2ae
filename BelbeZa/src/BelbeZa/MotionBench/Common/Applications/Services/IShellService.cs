using System.IO;

namespace BelbeZa.MotionBench.Common.Applications.Services
{
    /// <summary>
    /// The main window as the modules see it: they put their tool-strip items into its command
    /// and status bars; the workspace document has it reset, save and load the workspace.
    /// </summary>
    public interface IShellService
    {
        void AddCommandItem(object item);

        void AddStatusItem(object item);

        void RemoveItem(object item);

        void New();

        void Save(Stream stream);

        bool Open(Stream stream);
    }
}
