using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MotionBench.Tests.Standard
{
    /// <summary>
    /// Collects the texts of the message boxes shown on this thread and answers each with the
    /// given result (its first button when there is no such result).
    /// </summary>
    internal sealed class MessageBoxes : List<string>, IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 50 };

        private MessageBoxes(DialogResult result)
        {
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox") && f.Visible).ToList())
                {
                    Add(string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).Concat(new[] { box.Text })));
                    box.DialogResult = result;
                }
            };
            timer.Start();
        }

        public static MessageBoxes Watch(DialogResult result = DialogResult.OK) => new MessageBoxes(result);

        public void Dispose() => timer.Dispose();
    }
}
