using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Views;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid
{
    /// <summary>
    /// Picks, in a drop-down, the digital input (and its polarity) that triggers a standalone
    /// function; the choice is written to the drive when the drop-down closes.
    /// </summary>
    public class DigitalInputSelectionUIEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var function = value as DigitalInputFuntion;
            var editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (function == null || editorService == null)
            {
                return value;
            }

            using (var selection = new DigitalInputSelection())
            {
                selection.Initialize(function);
                if (function.Index != -1)
                {
                    // The selection shows the polarity of the input that triggers the function now.
                    var name = (function.Polarity == Polarity.ActiveLow ? "radioButtonActiveLow" : "radioButtonActiveHigh") + (function.Index + 1);
                    foreach (var button in selection.Controls.Find(name, true).OfType<RadioButton>())
                    {
                        button.Checked = true;
                    }
                }

                editorService.DropDownControl(selection);

                int index;
                Polarity polarity;
                if (GetSelection(selection, out index, out polarity) && (index != function.Index || polarity != function.Polarity))
                {
                    function.Assign(index, polarity);
                }
            }

            return value;
        }

        /// <summary>
        /// The checked input (radioButton_DigitalInputN) and its polarity (radioButtonActiveLowN).
        /// </summary>
        internal static bool GetSelection(Control selection, out int index, out Polarity polarity)
        {
            index = -1;
            polarity = Polarity.ActiveHigh;
            for (int i = 1; i <= 10; i++)
            {
                var input = selection.Controls.Find("radioButton_DigitalInput" + i, true).OfType<RadioButton>().FirstOrDefault();
                if (input != null && input.Checked)
                {
                    index = i - 1;
                    var low = selection.Controls.Find("radioButtonActiveLow" + i, true).OfType<RadioButton>().FirstOrDefault();
                    polarity = low != null && low.Checked ? Polarity.ActiveLow : Polarity.ActiveHigh;
                }
            }

            return index != -1;
        }
    }
}
