/*
 * Downloads files to devices through IMasterService one unit after another, and reports overall
 * progress and completion through events. Download runs on the caller's thread and raises its
 * events there. DownloadAsync runs the same RunDownload on a thread-pool thread through the
 * delegate's BeginInvoke and marshals events through an AsyncOperation to the context captured at
 * the call. The first unit that fails stops the remaining ones.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Models;

    public class DownloadService : IGatewayDownloadService
    {
        private readonly IMasterService masterService;
        private bool disposed = false;

        [ImportingConstructor]
        public DownloadService(IMasterService masterService)
        {
            this.masterService = masterService ?? throw new ArgumentNullException("masterService");
        }

        private delegate void WorkerEventHandler(DownloadUnit[] downloadUnits, AsyncOperation asyncOp);

        public event EventHandler<ProgressChangedEventArgs> DownloadProgressChanged;

        public event EventHandler<AsyncCompletedEventArgs> DownloadCompleted;

        public void Download(params DownloadUnit[] downloadUnits)
        {
            downloadUnits = downloadUnits ?? throw new ArgumentNullException("downloadUnits");
            this.RunDownload(downloadUnits, null);
        }

        public void DownloadAsync(params DownloadUnit[] downloadUnits)
        {
            // Captures the current synchronization context, so events sent via Post reach, for
            // example, the UI thread that called this method.
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(null);
            var workerDelegate = new WorkerEventHandler(this.RunDownload);
            workerDelegate.BeginInvoke(
                downloadUnits,
                asyncOp,
                ar =>
                {
                    try
                    {
                        // EndInvoke rethrows any exception from RunDownload, which is then
                        // reported as the Error of DownloadCompleted; a null array ends up here as
                        // well.
                        workerDelegate.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        asyncOp.PostOperationCompleted(
                            s => this.DownloadCompleted?.Invoke(this, s as AsyncCompletedEventArgs),
                            new AsyncCompletedEventArgs(ex, false, false));
                    }
                },
                null);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.masterService.Dispose();
                }

                this.disposed = true;
            }
        }

        private void RunDownload(DownloadUnit[] downloadUnits, AsyncOperation asyncOp)
        {
            bool success = true;
            for (int i = 0; i < downloadUnits.Length; ++i)
            {
                // A unit whose endpoint context is not a DeviceInformation counts as failed, and
                // no download is attempted for it.
                var device = downloadUnits[i].DeviceEndPoint.Context as DeviceInformation;
                if (device == null
                    || !this.masterService.FileDownload(device, downloadUnits[i].FileName, (progress) =>
                    {
                        // Each unit gets an equal share of the overall percentage. If progress
                        // counts 0 to 100 per file, then with 4 units, progress 50 on the second
                        // unit (i = 1) gives (100 + 50) / 4 = 37.5, which rounds to 38.
                        int percentComplete = (int)Math.Round((((double)100 * i) + progress) / downloadUnits.Length);
                        if (asyncOp == null)
                        {
                            this.DownloadProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percentComplete, null));
                        }
                        else
                        {
                            // invokation of GUI code must be invoked on dispatch thread
                            asyncOp.Post(s => this.DownloadProgressChanged?.Invoke(this, s as ProgressChangedEventArgs), new ProgressChangedEventArgs(percentComplete, null));
                        }
                    }))
                {
                    success = false;
                    break;
                }
            }

            //// done/cleanup. Runs on the UI thread.
            if (asyncOp != null)
            {
                // Completion carries Cancelled false and the success flag as UserState. It is
                // raised even when a unit failed, because a failed unit is not reported as an
                // exception.
                asyncOp.PostOperationCompleted(
                    s => this.DownloadCompleted?.Invoke(this, s as AsyncCompletedEventArgs),
                    new AsyncCompletedEventArgs(null, false, success));
            }
            else
            {
                this.DownloadCompleted?.Invoke(this, new AsyncCompletedEventArgs(null, false, success));
            }
        }
    }
}
