using System;
using System.ComponentModel;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{   
    /// <summary>
    /// This interface is to abstract the concept of downloading from devices connected to a gateway.
    /// </summary>
    public interface IGatewayDownloadService : IGatewayService, IDisposable
    {                
        /// <summary>
        /// This event is triggered when the download progress has changed.
        /// </summary>      
        event EventHandler<ProgressChangedEventArgs> DownloadProgressChanged;

        /// <summary>
        /// This event is triggered when the download completes.
        /// </summary>    
        event EventHandler<AsyncCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// Downloads the specified download units.
        /// </summary>
        /// <param name="downloadUnits">The download units.</param>        
        void Download(params DownloadUnit[] downloadUnits);

        /// <summary>
        /// Downloads the specified download units asynchronously.
        /// </summary>
        /// <param name="downloadUnits">The download units.</param>        
        void DownloadAsync(params DownloadUnit[] downloadUnits);
    }    
}
