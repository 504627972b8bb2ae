// Stand-in for NationalInstruments.UI.WindowsForms' tool strip parts (not served as a package): a tool strip
// for instrument controls and a button that edits a property of an object (for a collection, each item)
// in a property grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NationalInstruments.UI.WindowsForms
{
    public class InstrumentControlStrip : ToolStrip
    {
    }

    public class ToolStripPropertyEditor : ToolStripButton
    {
        private PropertyEditorSource source;
        private PropertyEditorDisplayMode displayMode = PropertyEditorDisplayMode.NameAndValue;

        public PropertyEditorSource Source
        {
            get { return source; }
            set
            {
                source = value;
                UpdateText();
            }
        }

        public PropertyEditorDisplayMode DisplayMode
        {
            get { return displayMode; }
            set
            {
                displayMode = value;
                UpdateText();
            }
        }

        /// <summary>Kept for the designer; the editor is always drawn by the tool strip's renderer.</summary>
        public PropertyEditorRenderMode RenderMode { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (source == null)
            {
                return;
            }
            using (Form editor = CreateEditor(source))
            {
                editor.ShowDialog(Owner == null ? null : Owner.FindForm());
            }
            UpdateText();
        }

        private void UpdateText()
        {
            if (source == null)
            {
                return;
            }
            object value = source.Value;
            ICollection items = value as ICollection;
            string valueText = items != null ? "(" + items.Count + ")" : Convert.ToString(value);
            Text = displayMode == PropertyEditorDisplayMode.Value ? valueText : source.PropertyName + " " + valueText;
        }

        /// <summary>A dialog with the items of the value on the left and the chosen one's properties on the right.</summary>
        private static Form CreateEditor(PropertyEditorSource source)
        {
            object value = source.Value;
            List<object> items = new List<object>();
            if (value is IEnumerable && !(value is string))
            {
                foreach (object item in (IEnumerable)value)
                {
                    items.Add(item);
                }
            }
            else
            {
                items.Add(value);
            }

            Form form = new Form
            {
                Text = source.PropertyName,
                Size = new Size(520, 420),
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false
            };
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
            ListBox list = new ListBox { Dock = DockStyle.Left, Width = 150, IntegralHeight = false };
            for (int i = 0; i < items.Count; i++)
            {
                list.Items.Add(items[i] == null ? "(none)" : items[i].GetType().Name + " " + (i + 1));
            }
            list.SelectedIndexChanged += (sender, e) => grid.SelectedObject = list.SelectedIndex < 0 ? null : items[list.SelectedIndex];
            form.Controls.Add(grid);
            form.Controls.Add(list);
            if (items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
            return form;
        }
    }
}
