using System;
using System.ComponentModel.Composition;

namespace BelbeZa.MotionBench.Standard.Applications.Services
{
    /// <summary>
    /// The parameter access handed to the Standard mode pages; the main window shows the message
    /// of SynchronizationLost.
    /// </summary>
    [Export(typeof(IParameterAccessService))]
    internal class ParameterAccessService : IParameterAccessService
    {
        public event EventHandler<MessagedEventArgs> SynchronizationLost;
    }
}
