using System.ComponentModel;

namespace BelbeZa.MotionBench.Common.Domain
{
    /// <summary>
    /// Provides a contract for a document object.
    /// This interface cannot be inherited.
    /// </summary>
    /// <remarks>
    /// This interface is used in conjunction with <see cref="FileDialog"/>
    /// instances to provide restoration of the dialog state.
    /// </remarks>
    public interface IDocument : INotifyPropertyChanged
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether anything in the
        /// document has been modified since the last save operation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the document has been modified);
        ///   otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property is used to controlled the title bar text
        /// and behavior when closing the parent application. Currently
        /// this is only intended for root level objects.
        /// </remarks>
        bool Modified { get; set; }
        #endregion
    }
}
