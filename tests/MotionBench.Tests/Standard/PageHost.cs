using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using CommonServiceLocator;
using MotionBench.Tests.Devices;

namespace MotionBench.Tests.Standard
{
    /// <summary>
    /// Shows a page the way the main window does: created from its type, handed the device, the
    /// drive and the authority, Start run on the worker of a progress box with the window's
    /// synchronization context, then Activate and Enabled on the UI thread; Stop before removal.
    /// The program's service locator is stood in by one over the bench's MEF container.
    /// </summary>
    internal sealed class PageHost : IDisposable
    {
        public PageHost(DriveBench bench, Type pageType)
        {
            ServiceLocator.SetLocatorProvider(() => new ContainerLocator(bench.Container));
            Form = new Form { Width = 1000, Height = 700 };
            Form.Show();
            var context = SynchronizationContext.Current;

            // As the shell does while measuring: each heartbeat of the link hands the newest
            // samples to the measurements on the UI thread.
            link = bench.Device.BaseDevice.rtLink;
            heartbeat = () => Form.BeginInvoke(new Action(link.PollUpdateMeasurements));
            link.EventRTLinkHeartBeatProcessorThread += heartbeat;

            Page = Activator.CreateInstance(pageType) as Page;
            Page.Device = bench.Device;
            Page.Drive = bench.Device;
            Page.DefaultAuthority = 1;
            Page.Dock = DockStyle.Fill;
            Form.Controls.Add(Page);
            Application.DoEvents();

            Exception error = null;
            ProgressBox.Show(Form, (s, e) =>
            {
                var bw = (BackgroundWorker)s;
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    Page.Start(bw, e);
                    Page.Invoke(new Action(() =>
                    {
                        Page.Activate();
                        Page.Enabled = true;
                    }));
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }, null, true, true);
            Xunit.Assert.Null(error);
            Application.DoEvents();
        }

        private readonly LORREVEX.RT.LORREVEX_RTLink link;
        private readonly LORREVEX.RT.LinkBase.RTLinkHeartBeat heartbeat;

        public Form Form { get; }

        public Page Page { get; }

        /// <summary>Finds a control of the page by name.</summary>
        public T Find<T>(string name) where T : Control => (T)Page.Controls.Find(name, true).Single();

        public void Dispose()
        {
            link.EventRTLinkHeartBeatProcessorThread -= heartbeat;
            Page.Stop();
            Form.Dispose();
        }

        internal sealed class ContainerLocator : ServiceLocatorImplBase
        {
            private readonly CompositionContainer container;

            public ContainerLocator(CompositionContainer container)
            {
                this.container = container;
            }

            protected override object DoGetInstance(Type serviceType, string key) =>
                container.GetExportedValue<object>(key ?? AttributedModelServices.GetContractName(serviceType));

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) =>
                container.GetExportedValues<object>(AttributedModelServices.GetContractName(serviceType));
        }
    }
}
