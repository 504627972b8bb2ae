using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace MotionBench.Tests.Standard
{
    /// <summary>
    /// Answers the modal forms shown on this thread while it lives: each message box with the
    /// given result (its text is kept), other forms by the given steps in turn (a step returns
    /// false for a form it does not take).
    /// </summary>
    internal sealed class MessageBoxes : List<string>, IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly Queue<Func<Form, bool>> steps;
        private readonly HashSet<Form> handled = new HashSet<Form>();

        private MessageBoxes(DialogResult result, Func<Form, bool>[] steps)
        {
            this.steps = new Queue<Func<Form, bool>>(steps);
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !handled.Contains(f)).ToList())
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        handled.Add(form);
                        // Mono's message box draws its text; it keeps it in a field.
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                        Add(form.Text + ": " + text);
                        form.DialogResult = result;
                    }
                    else if (this.steps.Count > 0 && this.steps.Peek()(form))
                    {
                        handled.Add(form);
                        this.steps.Dequeue();
                    }
                    else if (form.GetType().Name == "ProgressBox" && form.Controls.OfType<Button>().Any(b => b.Text == "Close" && b.Visible))
                    {
                        // A progress box left open by a failure: its message is kept too.
                        handled.Add(form);
                        Add(form.Text + ": " + string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text)));
                        form.DialogResult = DialogResult.Abort;
                    }
                }
            };
            timer.Start();
        }

        public static MessageBoxes Watch(DialogResult result = DialogResult.OK, params Func<Form, bool>[] steps) => new MessageBoxes(result, steps);

        /// <summary>A step for a file dialog: the file name and the file type, then Save or Open.</summary>
        public static Func<Form, bool> FileDialog(string fileName, int filterIndex = 0) => form =>
        {
            if (!form.GetType().FullName.Contains("CommonDialog"))
            {
                return false;
            }

            var combos = All(form).OfType<ComboBox>().ToList();
            combos.Single(c => c.Items.Cast<object>().Any(i => i.ToString().Contains("(*."))).SelectedIndex = filterIndex;
            combos.Single(c => c.Text == "parameters").Text = fileName;
            All(form).OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            return true;
        };

        /// <summary>A step for a form of the given type: the action, then nothing more.</summary>
        public static Func<Form, bool> Form<T>(Action<T> action) where T : Form => form =>
        {
            if (!(form is T))
            {
                return false;
            }

            // Run after this tick, as the action may open another modal form.
            form.BeginInvoke(new Action(() => action((T)form)));
            return true;
        };

        /// <summary>A step that presses the named button of a form of the given type.</summary>
        public static Func<Form, bool> Press<T>(string button) where T : Form =>
            Form<T>(f => ((Button)f.Controls.Find(button, true).Single()).PerformClick());

        private static IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public void Dispose() => timer.Dispose();
    }
}
