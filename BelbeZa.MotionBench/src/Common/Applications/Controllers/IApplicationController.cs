namespace BelbeZa.MotionBench.Common.Applications.Controllers
{
    /// <summary>
    /// Provides a contract for getting the initial state of the data-binding
    /// and navigation engine up-and-running.
    /// </summary>
    /// <remarks>
    /// The plug-in exports one or more classes which implements this interface.
    /// </remarks>
    public interface IApplicationController
    {
        #region Public Methods
        /// <summary>
        /// Specifies a contract for initializing the controller instance.
        /// </summary>
        /// <remarks>
        /// Called by the bootstrapper application to initialize the controller instance.
        /// </remarks>
        void Initialize();

        /// <summary>
        /// Specifies a contract for processing of the controller instance.
        /// </summary>
        /// <remarks>
        /// Called by the bootstrapper application to run the controller instance.
        /// </remarks>
        void Run();
        #endregion
    }
}
