using BelbeZa.MotionBench.Common.Domain;
using BelbeZa.MotionBench.Foundation;
using System.ComponentModel;
using System.Windows.Input;
namespace BelbeZa.MotionBench.Common.Applications.Services
{
    /// <summary>
    /// Provides a contract for handling file I/O within the application.
    /// This interface cannot be inherited.
    /// </summary>
    /// <remarks>
    /// This application service makes an assumption that is is setup before views
    /// which execute file I/O have been initialized. This allows for the views to
    /// acquire references to all of the <see cref="ICommand"/> instances provided
    /// and for commands to subscribe to changes on the selected file.
    /// </remarks>
    public interface IFileService : INotifyPropertyChanged
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the document to operate on.
        /// </summary>
        /// <value>The document instance currently select.</value>
        /// <remarks>
        /// This property is used internally by the file commands to manage the
        /// <see cref="ICommand"/> enabled-states.
        /// </remarks>
        IDocument ActiveDocument { get; set; }

        /// <summary>
        /// Gets the recent file list.
        /// </summary>
        /// <value>The recent file list.</value>
        RecentFileList RecentFileList { get; }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the command used to create a new file.
        /// </summary>
        /// <value>File new command.</value>
        /// <remarks>
        /// The recipient of this command is the aggregating controller. This allows
        /// for the controller to delegate that action to the correct recipient.
        /// </remarks>
        ICommand NewCommand { get; }

        /// <summary>
        /// Gets the command used to open a selected file.
        /// </summary>
        /// <value>File open command.</value>
        /// <remarks>
        /// The recipient of this command is the aggregating controller. This allows
        /// for the controller to delegate that action to the correct recipient.
        /// </remarks>
        ICommand OpenCommand { get; }

        /// <summary>
        /// Gets the command used to save the active file.
        /// </summary>
        /// <value>File save command.</value>
        /// <remarks>
        /// The recipient of this command is the aggregating controller. This allows
        /// for the controller to delegate that action to the correct recipient.
        /// </remarks>
        ICommand SaveCommand { get; }

        /// <summary>
        /// Gets the command used to save the active file with a new name.
        /// </summary>
        /// <value>File save-as command.</value>
        /// <remarks>
        /// The recipient of this command is the aggregating controller. This allows
        /// for the controller to delegate that action to the correct recipient.
        /// </remarks>
        ICommand SaveAsCommand { get; }
        #endregion
    }
}
