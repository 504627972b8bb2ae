namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    using BelbeZa.MotionBench.Advanced.Presentation.Views;
    using LORREVEX.DB;

    /// <summary>
    /// Dialogs on database objects.
    /// </summary>
    public static class LORREVEX_DB_UI_Utils
    {
        /// <summary>
        /// Shows the object's edit dialog and returns when it is closed; a characteristic of a
        /// connected device has its value edited on the device.
        /// </summary>
        public static void Show_DBObj_EditDialog_Modal(LORREVEX_DBObject dbObject)
        {
            using (Form_EditCharacteristic form = new Form_EditCharacteristic())
            {
                form.ShowDialog(dbObject, false);
            }
        }
    }
}
