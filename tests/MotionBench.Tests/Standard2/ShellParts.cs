using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System;
using BelbeZa.MotionBench.Common.Presentation.Views;
using MotionBench.Tests.Devices;
using MotionBench.Tests.Standard;

namespace MotionBench.Tests.Standard2
{
    /// <summary>Answers the next modal dialog (not a progress box) that the code under test shows.</summary>
    internal static class Dialogs
    {
        /// <param name="folder">For a folder browser, the folder chosen.</param>
        public static void Answer(DialogResult result, string folder = null)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && !(x is ProgressBox));
                if (form != null)
                {
                    timer.Dispose();
                    if (form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) is FolderBrowserDialog browser)
                    {
                        browser.SelectedPath = folder;
                    }
                    form.DialogResult = result;
                }
            };
            timer.Start();
        }
    }

    /// <summary>What the shell window does while measurements run: on each heartbeat of the drive's link it polls the link's measurements on the UI thread.</summary>
    internal static class Shell
    {
        public static void PollMeasurements(DriveBench bench, PageHost host)
        {
            var link = bench.Device.BaseDevice.rtLink;
            link.EventRTLinkHeartBeatProcessorThread += () =>
            {
                try
                {
                    host.Form.BeginInvoke(new Action(link.PollUpdateMeasurements));
                }
                catch (InvalidOperationException)
                {
                }
            };
        }
    }
}
